// Example for 005_IxtaLin: reads a device's basic information, one parameter group and a snapshot.
// Against the camera stand-in: dotnet run --project stubs/camera -- 18080
//                              dotnet run --project examples/005_IxtaLin -- 127.0.0.1 18080 root pass
using System.Net;
using IxtaLin;
using IxtaLin.BasicDeviceInformation;
using IxtaLin.DependencyInjection;
using IxtaLin.Image;
using IxtaLin.Param;
using Microsoft.Extensions.DependencyInjection;
using Telvonex.DependencyInjection;

string address = args.Length > 0 ? args[0] : "127.0.0.1";
int port = args.Length > 1 ? int.Parse(args[1]) : 18080;
var credentials = new NetworkCredential(args.Length > 2 ? args[2] : "root", args.Length > 3 ? args[3] : "pass");
var device = new BranenorDevice(address, port, credentials, BranenorSecurityMode.HttpBasic);

// A wrong password or an unreachable device ends in the part's exception: its message on one line, exit code 1.
try
{
    var info = await BasicDeviceInformationClientProvider.Provide().GetAllPropertiesAsync(device, CancellationToken.None);
    Console.WriteLine($"{info.Brand} {info.ProductFullName}, serial {info.SerialNumber}, firmware {info.FirmwareVersion}");

    var parameters = await ParamClientProvider.Provide().GetParametersAsync(device, UserGroup.Admin, new[] { "Image.I0.Appearance" }, CancellationToken.None);
    foreach (string name in parameters.AllKeys)
    {
        Console.WriteLine($"{name}={parameters[name]}");
    }

    // The image client comes from the container, as the program builds it.
    var builder = new ContainerBuilder();
    builder.RegisterAllTypesInAssemblies(typeof(IImageClient).Assembly);
    builder.PopulateFromServiceCollection(new ServiceCollection().AddBranenorServices());
    using var container = builder.Build();
    byte[] snapshot = await container.Resolve<IImageClient>().GetSnapshotAsync(new BranenorVideoSource(address, port, credentials, 0, BranenorSecurityMode.HttpBasic), new SnapshotOptions(resolution: "640x480"), CancellationToken.None);
    Console.WriteLine($"Snapshot: {snapshot.Length} bytes");
}
catch (BranenorException exception)
{
    Console.Error.WriteLine(exception.Message.ReplaceLineEndings(" "));
    return 1;
}

return 0;
