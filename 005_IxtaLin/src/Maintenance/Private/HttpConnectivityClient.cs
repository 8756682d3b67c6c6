/*
 * Probes a device by asking the parameter client, as the admin group, for its serial number and
 * boot-protocol parameters, and turns the outcome into an HttpConnectivity record. The public
 * overload can add a deadline by linking a cancellation source to the caller's token. The private
 * overload maps each handled exception to flags: digest, credential and trust failures still count
 * as a response, and where the exception carries a serial number, that number is kept. Lost
 * contact and cancellation count as no response.
 */
namespace IxtaLin.Maintenance.Private
{
    using Telvonex.Core.Contracts;
    using IxtaLin.Param;

    using System;
    using System.Threading;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Threading.Tasks;

    public class HttpConnectivityClient
        : IHttpConnectivityClient
    {
        private readonly IParamClient paramClient;

        public HttpConnectivityClient(IParamClient paramClient)
        {
            this.paramClient = paramClient;
        }

        public async Task<HttpConnectivity> GetConnectivityAsync(BranenorDevice device, TimeSpan timeout, CancellationToken ct)
        {
            using (CancellationTokenSource tokenSource = CancellationTokenSource.CreateLinkedTokenSource(ct))
            {
                // A zero timeout means no deadline, and the caller's token is used unchanged.
                if (timeout != TimeSpan.Zero)
                {
                    tokenSource.CancelAfter(timeout);
                    ct = tokenSource.Token;
                }

                // The task is awaited inside the using block so that the linked source, and its
                // timer, stay alive until the request finishes.
                return await this.GetConnectivityAsync(device, ct);
            }
        }

        private async Task<HttpConnectivity> GetConnectivityAsync(BranenorDevice device, CancellationToken ct)
        {
            Boolean gotResponse = false;
            Boolean supportsDigestAuthentication = false;
            Boolean dhcpEnabled = false;
            Boolean missingTrust = false;
            String serialNumber = null;

            try
            {
                String serialNumberParam = Parameters.Properties.System.SerialNumber;
                String dhcpParam = Parameters.Network.BootProto;

                List<String> parameters = new List<String>();
                parameters.Add(serialNumberParam);
                parameters.Add(dhcpParam);

                NameValueCollection response = await this.paramClient.GetParametersAsync(device, UserGroup.Admin, parameters, ct);
                gotResponse = true;
                // DHCP counts as enabled whenever the boot-protocol parameter appears in the
                // response at all, whatever its value.
                dhcpEnabled = response[dhcpParam] != null;

                serialNumber = response[serialNumberParam];

            }
            catch (DigestNotSupportedException exception)
            {
                gotResponse = true;
                supportsDigestAuthentication = true;
                serialNumber = exception.SerialNumber;
            }
            catch (InvalidCredentialsException exception)
            {
                gotResponse = true;
                serialNumber = exception.SerialNumber;
            }
            catch (NoTrustException)
            {
                gotResponse = true;
                missingTrust = true;
            }
            catch (NoContactException)
            {
                gotResponse = false;
            }
            catch (OperationCanceledException)
            {
                gotResponse = false;
            }

            if (serialNumber != null)
            {
                // Upper-casing uses the invariant culture, so for example abc1 becomes ABC1 on any
                // locale.
                serialNumber = serialNumber.ToUpperInvariant();
            }

            return new HttpConnectivity(
                serialNumber, gotResponse, missingTrust, dhcpEnabled, supportsDigestAuthentication);
        }

    }
}
