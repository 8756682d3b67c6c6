/*
 * Drives a device's MQTT client over a JSON CGI. Every method checks the device for null and then
 * posts one named operation to the same path with API version 1.0. Configure sends a
 * ConfigureClientProperty body, activate and deactivate send none, and the two queries return the
 * response's Data. Each reply passes through ThrowIfError, so an error reply becomes
 * BranenorMqttErrorCodeException and data is returned only from successful replies.
 */
using Telvonex.Core.Contracts;
using IxtaLin.Cgi.JsonCgi;
using IxtaLin.Mqtt.Properties;
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Mqtt.Private
{
    /// <summary>
    /// Implementation of <see cref="IMqttClient"/>
    /// </summary>
    internal class MqttClient : IMqttClient
    {
        private const string MqttPath = "telvonex-cgi/mqtt/client.cgi";
        /// <summary>
        /// This version is sent with every operation, so changing it changes every request this
        /// class makes.
        /// </summary>
        private const string Version = "1.0";

        private readonly IJsonCgiClient jsonCgiClient;

        public MqttClient(IJsonCgiClient jsonCgiClient)
        {
            // The JSON client is checked at construction, so later calls never meet a null field.
            Parameter.RequiresNotNull(jsonCgiClient, nameof(jsonCgiClient));

            this.jsonCgiClient = jsonCgiClient;
        }

        /// <inheritdoc cref="IMqttClient"/>
        public async Task ConfigureClientAsync(BranenorDevice device, ConfigureClientProperty property, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            // With object as the result type, any returned data is ignored and only the error part
            // matters.
            var jsonCgiResult = await this.jsonCgiClient.PostOperationAsync<ConfigureClientProperty, object>(device, MqttPath, Version, Operation.ConfigureClient, property, ct);

            ThrowIfError(jsonCgiResult);
        }

        /// <inheritdoc cref="IMqttClient"/>
        public async Task ActivateClientAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            // Activate and deactivate differ only in the operation name, and neither passes a
            // parameters object.
            var jsonCgiResult = await this.jsonCgiClient.PostOperationAsync<object>(device, MqttPath, Version, Operation.ActivateClient, ct);

            ThrowIfError(jsonCgiResult);
        }

        /// <inheritdoc cref="IMqttClient"/>
        public async Task DeactivateClientAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            var jsonCgiResult = await this.jsonCgiClient.PostOperationAsync<object>(device, MqttPath, Version, Operation.DeactivateClient, ct);

            ThrowIfError(jsonCgiResult);
        }

        /// <inheritdoc cref="IMqttClient"/>
        public async Task<GetClientStatusResponse> GetClientStatusAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            var jsonCgiResult = await this.jsonCgiClient.PostOperationAsync<GetClientStatusResponse>(device, MqttPath, Version,
                Operation.GetClientStatus, ct);

            ThrowIfError(jsonCgiResult);

            // Data is returned only when ThrowIfError found no error.
            return jsonCgiResult.Data;
        }

        /// <inheritdoc cref="IMqttClient"/>
        public async Task<GetSupportedVersionsResponse> GetSupportedVersionsAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            var jsonCgiResult = await this.jsonCgiClient.PostOperationAsync<GetSupportedVersionsResponse>(device, MqttPath,
                Version, Operation.GetSupportedVersions,ct);

            ThrowIfError(jsonCgiResult);

            return jsonCgiResult.Data;
        }

        /// <summary>
        /// Turns a failed JSON result into a BranenorMqttErrorCodeException; returns silently when
        /// there is no error.
        /// </summary>
        private static void ThrowIfError<T>(JsonCgiResult<T> jsonCgiResult)
        {
            if(!jsonCgiResult.HasError)
            {
                return;
            }

            // The numeric code is cast first and then checked. If, say, 9999 is not one of the
            // enum's values, it becomes MqttErrorCode.Unknown, while the device's message is kept
            // as is.
            var code = (MqttErrorCode) jsonCgiResult.Error.Code;

            if (!Enum.IsDefined(typeof(MqttErrorCode), code))
            {
                code = MqttErrorCode.Unknown;
            }

            throw new BranenorMqttErrorCodeException(code, jsonCgiResult.Error.Message);
        }

        /// <summary>
        /// These are the method names sent as the operation of each request. They must match what
        /// the device accepts, so changing a constant's value breaks that call.
        /// </summary>
        internal static class Operation
        {
            public const string ConfigureClient = "configureClient";
            public const string ActivateClient = "activateClient";
            public const string DeactivateClient = "deactivateClient";
            public const string GetClientStatus = "getClientStatus";
            public const string GetSupportedVersions = "getSupportedVersions";
        }
    }
}
