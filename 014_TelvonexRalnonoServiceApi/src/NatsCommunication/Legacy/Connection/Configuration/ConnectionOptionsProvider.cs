/*
 * Builds NATS connection options around a client certificate that is fetched once and then cached.
 * GetOptionsAsync loads the certificate lazily under a one-slot semaphore and creates fresh
 * options on every call. A renewal notice from the settings provider swaps the cached certificate
 * under the same semaphore. It does so only when a certificate was already loaded and its
 * thumbprint differs, and then raises NewClientCertificate so connections can pick up the new one.
 */
using System.Security.Cryptography.X509Certificates;
using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Configuration.Exceptions;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Connection.Certificate;
using JetBrains.Annotations;
using Microsoft.Extensions.Logging;
using NATS.Client;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Connection.Configuration;

internal class ConnectionOptionsProvider : IConnectionOptionsProvider
{
    private readonly ILogger<ConnectionOptionsProvider> logger;
    private readonly INatsConnectionSettingsProvider natsConnectionSettingsProvider;
    private readonly ICertificateValidator certificateValidator;

    /// <summary>
    /// Stays null until the first GetOptionsAsync call, which lets the renewal handler tell whether
    /// any connection uses a certificate yet.
    /// </summary>
    [CanBeNull] private X509Certificate2 clientCertificate;
    /// <summary>
    /// Acts as a mutex shared by the async loader and the synchronous renewal handler.
    /// </summary>
    private readonly SemaphoreSlim clientCertificateSemaphore = new(1, 1);

    public event EventHandler<NewCertificateEventArgs>? NewClientCertificate;

    public ConnectionOptionsProvider(ILogger<ConnectionOptionsProvider> logger,
        INatsConnectionSettingsProvider natsConnectionSettingsProvider,
        ICertificateValidator certificateValidator)
    {
        this.logger = logger;
        this.natsConnectionSettingsProvider = natsConnectionSettingsProvider;
        this.certificateValidator = certificateValidator;

        this.natsConnectionSettingsProvider.ClientCertificateRenewed += OnClientCertificateRenewed;
    }

    public async Task<Options> GetOptionsAsync(ApplicationInstanceId applicationInstanceId, CancellationToken ct)
    {
        var certificate = await GetClientCertificateAsync(ct);
        return CreateOptions(applicationInstanceId, certificate);
    }

    private async Task<X509Certificate2> GetClientCertificateAsync(CancellationToken ct)
    {
        // The wait sits outside the try block, so a cancelled wait never releases a slot it did
        // not take.
        await clientCertificateSemaphore.WaitAsync(ct);
        try
        {
            if (clientCertificate == null)
            {
                logger.LogInformation("Initializing client certificate");
                clientCertificate = await natsConnectionSettingsProvider.GetClientCertificateAsync(ct);
                logger.LogDebug("Got client certificate with thumbprint '{Thumbprint}'", clientCertificate?.Thumbprint);
            }

            return clientCertificate;
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            // Failures other than cancellation, including those from the settings provider,
            // surface as ConnectionOptionsException, while cancellation passes through unchanged.
            throw new ConnectionOptionsException("Invalid client certificate.", ex);
        }
        finally
        {
            clientCertificateSemaphore.Release();
        }
    }

    private void OnClientCertificateRenewed(object? sender, ClientCertificateRenewedEventArgs e)
    {
        clientCertificateSemaphore.Wait();
        X509Certificate2 updatedCertificate;
        try
        {
            if (clientCertificate == null)
            {
                logger.LogDebug("Client certificate not used in active connection, skipping update");
                return;
            }

            // Equal thumbprints mean the cached certificate already matches the renewal, so no
            // event is raised.
            if (clientCertificate.Thumbprint == e.Thumbprint)
            {
                logger.LogDebug("Client certificate was already updated, skipping informing active connections");
                return;
            }

            clientCertificate = e.GetClientCertificate();
            logger.LogDebug("Received new client certificate with thumbprint '{Thumbprint}'", clientCertificate?.Thumbprint);
            updatedCertificate = clientCertificate;
        }
        finally
        {
            clientCertificateSemaphore.Release();
        }

        // The event is raised after the semaphore is released, so a handler can call
        // GetOptionsAsync without waiting on a slot still held here.
        NewClientCertificate?.Invoke(this, new NewCertificateEventArgs(updatedCertificate));
    }

    private Options CreateOptions(ApplicationInstanceId applicationInstanceId,
        X509Certificate2 certificate)
    {
        // Starting from library defaults on each call keeps options objects separate between
        // connections. SetClientName throws when the instance id is unset.
        Options opts = ConnectionFactory.GetDefaultOptions();
        opts.SetReconnectSettings();
        opts.SetClientName(applicationInstanceId);
        opts.SetServerUri(natsConnectionSettingsProvider.Port);
        opts.SetCertificateSettings(certificate, certificateValidator.Validate);

        return opts;
    }
}
