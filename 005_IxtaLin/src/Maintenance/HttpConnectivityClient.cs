/*
 * Probes how far a device can be reached and with what access, turning the outcome of a single
 * read into an HttpConnectivity instead of an exception. One path reads the serial number and boot
 * protocol parameters as a given user group; the other reads basic device information. Both start
 * with every flag false. They then set flags from the successful result or from the type of
 * exception caught, so each handled failure maps to a fixed flag combination.
 */
using IxtaLin.BasicDeviceInformation;
using IxtaLin.Param;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;
using BasicDeviceInformationProperties = IxtaLin.BasicDeviceInformation.BasicDeviceInformationProperties;

namespace IxtaLin.Maintenance
{
    public class HttpConnectivityClient : IHttpConnectivityClient
    {
        private readonly IParamClient paramClient;
        private readonly IBasicDeviceInformationClient basicDeviceInformationClient;

        public HttpConnectivityClient(IParamClient paramClient, IBasicDeviceInformationClient basicDeviceInformationClient)
        {
            this.paramClient = paramClient;
            this.basicDeviceInformationClient = basicDeviceInformationClient;
        }

        /// <summary>
        /// Without a user group, the parameter read is made as UserGroup.Admin.
        /// </summary>
        public Task<HttpConnectivity> GetConnectivityAsync(BranenorDevice device, TimeSpan timeout, CancellationToken ct)
        {
            return GetDeviceConnectivityAsync(device, UserGroup.Admin, timeout, ct);
        }

        public Task<HttpConnectivity> GetConnectivityAsync(BranenorDevice device, UserGroup userGroup, TimeSpan timeout, CancellationToken ct)
        {
            return GetDeviceConnectivityAsync(device, userGroup, timeout, ct);
        }

        public async Task<HttpConnectivity> GetBasicDeviceInformationConnectivityAsync(BranenorDevice device, CancellationToken ct, TimeSpan? timeout = null)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(device, nameof(device));

            bool isAdminAuthorized = false;
            bool isAuthorized = false;
            bool isConnectable = false;
            bool isDigestError = false;
            bool isCertificateError = false;
            bool isUserSetupRequired = false;
            string serialNumber = null;

            // The linked source lets both the caller's token and the optional timeout cancel the
            // read. It is disposed only after the awaited call has finished.
            using (var cts = CancellationTokenSource.CreateLinkedTokenSource(ct))
            {
                // A null or zero timeout leaves the caller's token unchanged, so the read gets no
                // extra time limit.
                if (timeout.HasValue && timeout.Value != TimeSpan.Zero)
                {
                    cts.CancelAfter(timeout.Value);
                    ct = cts.Token;
                }

                try
                {
                    BasicDeviceInformationProperties deviceInformation = await basicDeviceInformationClient.GetAllPropertiesAsync(device, ct);

                    isAdminAuthorized = true;
                    isAuthorized = true;
                    isConnectable = true;
                    serialNumber = deviceInformation.SerialNumber;
                }
                catch (DigestNotSupportedException e)
                {
                    // The device answered with a digest-not-supported error. It still counts as
                    // connectable and authorized, and the serial number carried by the exception
                    // is kept.
                    isConnectable = true;
                    isDigestError = true;
                    isAuthorized = true;
                    serialNumber = e.SerialNumber;
                }
                catch (UserSetupRequiredException)
                {
                    isUserSetupRequired = true;
                    isConnectable = true;
                }
                catch (InvalidCredentialsException e)
                { 
                    // Wrong credentials still prove the device is reachable, so only IsConnectable
                    // is set, along with the serial number from the exception.
                    isConnectable = true;
                    serialNumber = e.SerialNumber;
                }
                catch (NoTrustException)
                {
                    // A certificate trust failure is reported as connectable and authorized, with
                    // IsCertificateError set.
                    isConnectable = true;
                    isAuthorized = true;
                    isCertificateError = true;
                }
                catch (NoContactException)
                { }
                catch (BranenorProtocolException)
                { }
                catch (OperationCanceledException)
                { }
                catch (BranenorException)
                { }
            }

            // Contact, protocol, cancellation (including the timeout) and any other
            // BranenorException failures reach this point with every flag false and no serial
            // number. Exceptions of other types propagate.
            return new HttpConnectivity(serialNumber, isConnectable, isCertificateError, isAuthorized, isAdminAuthorized, isDigestError, isUserSetupRequired);
        }

        /// <summary>
        /// Reads the serial number and boot protocol parameters in one request, using the given
        /// user group and HTTP timeout. It then maps the result or exception the same way as the
        /// basic information path.
        /// </summary>
        private async Task<HttpConnectivity> GetDeviceConnectivityAsync(BranenorDevice device, UserGroup userGroup,
            TimeSpan httpTimeout, CancellationToken ct)
        {
            bool isAdminAuthorized = false;
            bool isAuthorized = false;
            bool isConnectable = false;
            bool isDigestError = false;
            bool isCertificateError = false;
            bool isUserSetupRequired = false;
            string serialNumber = null;

            try
            {
                var parameters = new List<string> { Parameters.Properties.System.SerialNumber, Parameters.Network.BootProto };
                NameValueCollection parameterResult = await this.paramClient.GetParametersAsync(device, userGroup, parameters, ct, httpTimeout);

                // A result without the serial number leaves every flag false, even though no
                // exception was thrown.
                if (parameterResult[Parameters.Properties.System.SerialNumber] != null)
                {
                    isConnectable = true;
                    isAuthorized = true;
                    // Admin access is inferred from whether the boot protocol value came back. A
                    // serial number without boot protocol gives IsAuthorized true and
                    // IsAdminAuthorized false.
                    isAdminAuthorized = parameterResult[Parameters.Network.BootProto] != null;
                    serialNumber = parameterResult[Parameters.Properties.System.SerialNumber];
                }
            }
            catch (DigestNotSupportedException e)
            {
                isConnectable = true;
                isDigestError = true;
                isAuthorized = true;
                serialNumber = e.SerialNumber;
            }
            catch (UserSetupRequiredException) 
            {
                isUserSetupRequired = true;
                isConnectable = true; 
            }
            catch (InvalidCredentialsException e)
            {
                isConnectable = true;
                serialNumber = e.SerialNumber;
            }
            catch (NoTrustException)
            {
                isConnectable = true;
                isAuthorized = true;
                isCertificateError = true;
            }
            catch (NoContactException)
            { }
            catch (BranenorProtocolException)
            { }
            catch (OperationCanceledException)
            { }
            catch (NonParamCgiDeviceException)
            { }


            // This path catches NonParamCgiDeviceException but not BranenorException, so failures
            // outside the listed types propagate. Serial numbers are upper-cased invariantly, so
            // "ab12" becomes "AB12"; the basic information path does not do this.
            serialNumber = serialNumber?.ToUpperInvariant();
            return new HttpConnectivity(serialNumber, isConnectable, isCertificateError, isAuthorized, isAdminAuthorized, isDigestError, isUserSetupRequired);
        }
    }
}
