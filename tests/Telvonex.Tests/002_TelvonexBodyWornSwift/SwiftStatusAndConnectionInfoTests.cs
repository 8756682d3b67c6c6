using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;
using Telvonex.BodyWorn.Swift;
using Telvonex.BodyWorn.Swift.SwiftCACore;
using Telvonex.BodyWorn.Swift.SwiftCACore.Private;
using Telvonex.BodyWorn.Swift.SwiftCore;
using Telvonex.DependencyInjection;
using Xunit;

namespace Telvonex.Tests.BodyWornSwift;

public class SwiftStatusAndConnectionInfoTests
{
    [Fact]
    public async Task BlockedPortsAreSentOnceOverUdp()
    {
        // The part's types resolved as SwiftContainer registers them; the event goes to loopback instead of broadcast.
        var builder = new ContainerBuilder();
        builder.RegisterAllTypesInAssemblyOf<SwiftListener>();
        using var container = builder.Build();
        ((SwiftUdpBroadcaster)container.Resolve<ISwiftUdpBroadcaster>()).TargetAddress = IPAddress.Loopback;
        var sender = container.Resolve<ISwiftServerStartupStatusSenderService>();
        using var receiver = new UdpClient(new IPEndPoint(IPAddress.Loopback, new SwiftServerStatusEventConfig().UdpPort));

        sender.ReportBlockedPorts([8443, 8080]);
        sender.ReportBlockedPorts([8443, 8080]);
        sender.ReportBlockedPorts([9000]);

        var first = JObject.Parse(Encoding.UTF8.GetString((await receiver.ReceiveAsync().WaitAsync(TimeSpan.FromSeconds(5))).Buffer));
        var second = JObject.Parse(Encoding.UTF8.GetString((await receiver.ReceiveAsync().WaitAsync(TimeSpan.FromSeconds(5))).Buffer));
        Assert.Equal([8443, 8080], first["Ports"]!.Values<int>());
        Assert.Equal([9000], second["Ports"]!.Values<int>());
    }

    [Fact]
    public void ConnectionInfoFileHoldsTheConnectionInfo()
    {
        var info = new SwiftConnectionFileInfo
        {
            ApplicationName = "Body worn upload", AuthenticationTokenUri = [new Uri("http://127.0.0.1:8080/ralnono/bodyworn/auth/v1.0/")],
            BlobApiUserName = "officer", ContainerType = "mkv", SiteName = "Site 1", WantEncryption = true
        };

        var file = JObject.Parse(new SwiftConnectionInfoHelper().GetConnectionInfoFile(info));

        Assert.Equal("http://127.0.0.1:8080/ralnono/bodyworn/auth/v1.0/", file["AuthenticationTokenUri"]![0]!.Value<string>());
        Assert.Equal("officer", file["BlobApiUserName"]!.Value<string>());
        Assert.True(file["WantEncryption"]!.Value<bool>());
    }
}
