/*
 * Builds the NATS connection options for an application instance. The client TLS options are
 * fetched from the connection settings provider, validated against the instance id, and cached
 * under a one-slot semaphore, so concurrent callers wait and then share the cached result. The
 * cached paths are combined with the client name, a loopback server URI on the configured port, an
 * infinite request timeout and a reconnect wait between one second and two minutes. A failed fetch
 * or validation surfaces as a ConnectionOptionsException and leaves nothing cached, so the next
 * call tries again.
 */
using System.Net.Security;
using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Certificate;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Configuration.Exceptions;
using JetBrains.Annotations;
using Microsoft.Extensions.Logging;
using NATS.Client.Core;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Configuration;

/// <summary>
///     Implementation of <see cref="INatsOptionsProvider" />.
/// </summary>
internal class NatsOptionsProvider : INatsOptionsProvider
{
    private readonly ICertificateValidator certificateValidator;
    private readonly IClientTlsOptionsValidator clientTlsOptionsValidator;
    /// <summary>
    /// Serializes the fetch so that only one caller loads and validates the TLS options at a time.
    /// </summary>
    private readonly SemaphoreSlim clientCertificateSemaphore = new(1, 1);

    private readonly IConnectionSettingsProvider connectionSettingsProvider;
    private readonly ILogger<NatsOptionsProvider> logger;

    /// <summary>
    /// Null until a fetch has passed validation; after that it is returned to every later caller
    /// without fetching or validating again.
    /// </summary>
    [CanBeNull]
    private ClientTlsOptions clientTlsOptions;

    /// <summary>
    ///     Initializes a new instance of the <see cref="NatsOptionsProvider" /> class.
    /// </summary>
    /// <param name="logger">A logger instance.</param>
    /// <param name="connectionSettingsProvider">The messaging connection serverConfiguration reader.</param>
    /// <param name="certificateValidator">A certificateValidator instance.</param>
    /// <param name="clientTlsOptionsValidator">A clientTlsOptionsValidator instance.</param>
    public NatsOptionsProvider(ILogger<NatsOptionsProvider> logger, IConnectionSettingsProvider connectionSettingsProvider, ICertificateValidator certificateValidator
                             , IClientTlsOptionsValidator clientTlsOptionsValidator)
    {
        this.logger = logger;
        this.connectionSettingsProvider = connectionSettingsProvider;
        this.certificateValidator = certificateValidator;
        this.clientTlsOptionsValidator = clientTlsOptionsValidator;
    }

    /// <inheritdoc />
    public async Task<NatsOpts> GetNatsOptionsAsync(ApplicationInstanceId applicationInstanceId, CancellationToken ct)
    {
        var tlsOptions = await GetClientTlsOptionsAsync(applicationInstanceId, ct);
        // Building the client name throws a ConnectionOptionsException when the instance id is the
        // default value.
        return CreateNatsOptions(applicationInstanceId, tlsOptions);
    }

    private async Task<ClientTlsOptions> GetClientTlsOptionsAsync(ApplicationInstanceId applicationInstanceId, CancellationToken ct)
    {
        // The wait happens before the try block, so a cancelled wait throws without releasing a
        // slot it never took.
        await clientCertificateSemaphore.WaitAsync(ct);

        try
        {
            if (clientTlsOptions is not null)
            {
                return clientTlsOptions;
            }

            logger.LogInformation("Initializing client tls options");

            // This overload stores the fetched options in the field rather than returning them, so
            // validation reads the freshly stored value.
            await GetClientTlsOptionsAsync(ct);
            ValidateOptions(clientTlsOptions, applicationInstanceId);

            logger.LogInformation("Successfully received client tls options");

            return clientTlsOptions;
        }
        finally
        {
            clientCertificateSemaphore.Release();
        }
    }

    private async Task GetClientTlsOptionsAsync(CancellationToken ct)
    {
        try
        {
            // Cancellation passes through unchanged; any other failure is wrapped, so callers see
            // a ConnectionOptionsException.
            clientTlsOptions = await connectionSettingsProvider.GetClientTlsOptionsAsync(ct);
        }
        catch (Exception e) when (e is not OperationCanceledException)
        {
            throw new ConnectionOptionsException("Failed receiving client tls options.", e);
        }
    }

    /// <summary>
    ///     Validate Tls options and client name.
    /// </summary>
    /// <param name="tlsOptions">The client tls options.</param>
    /// <param name="applicationInstanceId">The application instance id.</param>
    private void ValidateOptions(ClientTlsOptions tlsOptions, ApplicationInstanceId applicationInstanceId)
    {
        try
        {
            clientTlsOptionsValidator.ValidateClientTlsOptions(tlsOptions, applicationInstanceId);
        }
        catch (Exception e)
        {
            // Clearing the field undoes the store made by the fetch, so an invalid result is never
            // served from the cache and the next call fetches again.
            clientTlsOptions = null;
            throw new ConnectionOptionsException("Invalid client tls options", e);
        }
    }

    /// <summary>
    ///     Create a NatsOpts object from the information extracted from the received parameters.
    /// </summary>
    /// <param name="applicationInstanceId">The application instance id.</param>
    /// <param name="tlsOpts">The client tls options.</param>
    /// <returns>Configuration <see cref="NatsOpts" /> object for NATS client.</returns>
    private NatsOpts CreateNatsOptions(ApplicationInstanceId applicationInstanceId, ClientTlsOptions tlsOpts)
        => NatsOpts.Default with
        {
            Name = NatsOptsParameterHelper.CreateClientName(applicationInstanceId),
            TlsOpts = NatsOptsParameterHelper.CreateTlsOpts(tlsOpts, certificateValidator.Validate),
            Url = NatsOptsParameterHelper.CreateServerUri(connectionSettingsProvider.Port),
            RequestTimeout = Timeout.InfiniteTimeSpan,
            IgnoreAuthErrorAbort = true,
            ReconnectWaitMax = TimeSpan.FromMinutes(2),
            ReconnectWaitMin = TimeSpan.FromSeconds(1)
        };
}
