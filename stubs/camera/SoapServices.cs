// Camera stand-in: the SOAP web services at /branenor/services (SOAP 1.2 over HTTP): it reads
// the operation from the body's first element, answers it from the in-memory SoapDeviceState, and
// answers an unknown item or operation with a SOAP fault. Part of the camera stand-in (stubs/camera).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace Telvonex.Stubs.Camera;

/// <summary>A SOAP fault to send back (Sender: the request named something the device lacks).</summary>
public sealed class SoapFault : Exception
{
    public SoapFault(string message) : base(message) { }
}

public static class SoapServices
{
    public static readonly XNamespace Soap = "http://www.w3.org/2003/05/soap-envelope";

    private static readonly Dictionary<XName, Func<XElement, SoapDeviceState, XElement>> Operations = new();

    /// <summary>Adds the operations of one service; each answers with the response element.</summary>
    public static void Register(XNamespace ns, string operation, Func<XElement, SoapDeviceState, XElement> handler)
        => Operations[ns + operation] = handler;

    static SoapServices()
    {
        SoapAccessControl.Register();
        SoapDeviceServices.Register();
        SoapActionRules.Register();
        SoapDeviceCertificates.Register();
    }

    public static void Map(WebApplication app)
    {
        var camera = app.Services.GetRequiredService<CameraState>();
        camera.Feature<SoapDeviceState>().Clock = camera.Feature<AdminState>();
        app.MapPost("/branenor/services", context => HandleAsync(context, camera.Feature<SoapDeviceState>()));
    }

    private static async Task HandleAsync(HttpContext context, SoapDeviceState state)
    {
        var request = await XDocument.LoadAsync(context.Request.Body, LoadOptions.None, context.RequestAborted);
        var operation = request.Root?.Element(Soap + "Body")?.Elements().FirstOrDefault();
        XElement answer;
        try
        {
            if (operation == null || !Operations.TryGetValue(operation.Name, out var handler))
            {
                throw new SoapFault("Unknown operation " + operation?.Name);
            }

            lock (state)
            {
                answer = handler(operation, state);
            }
        }
        catch (SoapFault fault)
        {
            context.Response.StatusCode = 500;
            answer = new XElement(Soap + "Fault",
                new XElement(Soap + "Code", new XElement(Soap + "Value", "s:Sender")),
                new XElement(Soap + "Reason", new XElement(Soap + "Text", new XAttribute(XNamespace.Xml + "lang", "en"), fault.Message)));
        }

        context.Response.ContentType = "application/soap+xml; charset=utf-8";
        var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap.NamespaceName), new XElement(Soap + "Body", answer));
        await context.Response.WriteAsync(envelope.ToString(SaveOptions.DisableFormatting));
    }

    /// <summary>The text of the request's child element of this local name, or null.</summary>
    public static string Value(this XElement element, string localName)
        => element.Elements().FirstOrDefault(e => e.Name.LocalName == localName)?.Value;

    /// <summary>The texts of every child element of this local name.</summary>
    public static IEnumerable<string> Values(this XElement element, string localName)
        => element.Elements().Where(e => e.Name.LocalName == localName).Select(e => e.Value);

    /// <summary>The first child element of this local name, or null.</summary>
    public static XElement Child(this XElement element, string localName)
        => element.Elements().FirstOrDefault(e => e.Name.LocalName == localName);
}
