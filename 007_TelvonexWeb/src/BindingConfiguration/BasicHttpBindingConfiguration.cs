/*
 * Supplies one WCF BasicHttpBinding, built once in the constructor, with security mode None, a
 * 30-second send timeout and a raised maximum received message size.
 */
namespace Telvonex.Web.BindingConfiguration;

using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

internal class BasicHttpBindingConfiguration : IBindingConfiguration
{
    private static readonly TimeSpan SendTimeout = TimeSpan.FromSeconds(30);

    private readonly Binding binding;

    public BasicHttpBindingConfiguration()
    {
        // 16777216 bytes is 16 × 1024 × 1024, that is 16 MiB, far above the binding's 65536-byte
        // default.
        var httpBinding = new BasicHttpBinding(BasicHttpSecurityMode.None)
        {
            SendTimeout = SendTimeout,
            MaxReceivedMessageSize = 16777216L
        };
        this.binding = httpBinding;
    }

    public Binding Binding => this.binding;
}
