namespace Telvonex.Web.DynamicDns.Private
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Web.OAuth;
    using Telvonex.Web.Threading;

    /// <summary>
    /// Wraps the dynamic DNS web service: it validates input, logs each item, then hands one
    /// service call to the async call handler.
    /// </summary>
    internal class DynamicDnsClient : IDynamicDnsClient
    {
        private readonly IDynamicDnsServiceProvider provider;
        private readonly IAsyncCallHandler asyncCallHandler;

        public DynamicDnsClient(IDynamicDnsServiceProvider provider, IAsyncCallHandler asyncCallHandler)
        {
            this.provider = provider;
            this.asyncCallHandler = asyncCallHandler;
        }

        /// <summary>Registers one or more devices with a hostname in the dynamic DNS.</summary>
        /// <param name="devices">The devices to register.</param>
        /// <param name="credentials">The credentials to use for the service call.</param>
        /// <param name="ct">A cancellation token used to cancel an ongoing operation.</param>
        /// <returns>A task, where the <see cref="Task{TResult}.Result"/> property upon successful completion will
        /// contain the result of the registering of the device.</returns>
        public async Task<IEnumerable<DnsRegisterResult>> RegisterAsync(IEnumerable<DnsDevice> devices, TokenCredentials credentials, CancellationToken ct)
        {
            Parameter.RequiresNotNull(devices);
            // An empty sequence fails this precondition. The sequence is enumerated several times
            // below, so it should yield the same items each time.
            Parameter.Requires(devices.Any());
            Parameter.RequiresNotNull(credentials);

            foreach (var device in devices)
            {
                Log.Info("Register hostname {0} for {1}", device.HostName, device.SerialNumber);
            }

            // Deferred projection that runs only when the lambda calls ToArray, so the devices are
            // read at call time, not here.
            var requestDevices = devices.Select(d => new Private.WebService.DnsDevice
            {
                HostName = d.HostName,
                SerialNumber = d.SerialNumber,
            });
            var dnsRegisterResults = await this.asyncCallHandler.CallAsync(
                credentials,
                client => client.Register(requestDevices.ToArray()),
                this.provider.Provide,
                ct);

            // Lazy: each service result is converted when the caller enumerates, and again on
            // every further enumeration.
            return dnsRegisterResults.Select(DynamicDnsConverter.ConvertToDnsRegisterResult);
        }

        /// <summary>Resolves one or more serial numbers to hostname.</summary>
        /// <param name="serialNumbers">Serial numbers to resolve.</param>
        /// <param name="credentials">The credentials to use for the service call.</param>
        /// <param name="ct">A cancellation token used to cancel an ongoing operation.</param>
        /// <returns>A task, where the <see cref="Task{TResult}.Result"/> property upon successful completion will
        /// contain the resolve results.</returns>
        public async Task<IEnumerable<DnsResolveResult>> ResolveAsync(IEnumerable<string> serialNumbers, TokenCredentials credentials, CancellationToken ct)
        {
            Parameter.RequiresNotNull(serialNumbers);
            // An empty sequence fails here. The serial numbers are enumerated again for logging
            // and inside the call.
            Parameter.Requires(serialNumbers.Any());
            Parameter.RequiresNotNull(credentials);

            foreach (var serialNumber in serialNumbers)
            {
                Log.Info("Resolve serial number {0} to hostname", serialNumber);
            }

            var resolveResults = await this.asyncCallHandler.CallAsync(
                credentials,
                client => client.Resolve(serialNumbers.ToArray()),
                this.provider.Provide,
                ct);

            // Lazy, like the register result.
            return resolveResults.Select(DynamicDnsConverter.ConvertToDnsResolveResult);
        }
    }
}
