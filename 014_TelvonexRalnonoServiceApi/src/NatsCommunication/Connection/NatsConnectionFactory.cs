/*
 * Produces NatsConnection instances. CreateOptions starts from the NATS defaults and sets the
 * client name from the application instance id, the server URI from the settings provider's port,
 * the certificate callbacks and the reconnect settings. The connection is then opened under a
 * retry-forever policy, and the same Options object is handed to the NatsConnection. Subscribe and
 * request retry policies are also exposed, each treating its own set of NATS exception types as
 * retryable. Policy and connection factories fall back to PolicyFactory and ConnectionFactory when
 * none are supplied.
 */
namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection
{
  using System;
  using System.IO;
  using System.Text;
  using System.Threading;
  using System.Threading.Tasks;
  using AsyncApi;
  using AsyncApi.Connection;
  using AsyncApi.Exceptions;
  using AsyncApi.Policies;
  using global::NATS.Client;
  using Microsoft.Extensions.Logging;
  using Polly;
  using Polly.Retry;

  internal class NatsConnectionFactory : IChannelConnectionFactory
  {
    private readonly ILogger<NatsConnectionFactory> logger;
    private readonly INatsConnectionSettingsProvider natsConnectionSettingsProvider;
    private readonly IPolicyFactory policyFactory;
    private readonly IConnectionFactory connectionFactory;

    public ApplicationInstanceId ApplicationInstanceId { get; }

    public NatsConnectionFactory(
      ApplicationInstanceId applicationInstanceId,
      ILoggerFactory loggerFactory,
      INatsConnectionSettingsProvider natsConnectionSettingsProvider,
      IPolicyFactory? policyFactory = null,
      IConnectionFactory? connectionFactory = null)
    {
      ApplicationInstanceId = applicationInstanceId;
      logger = loggerFactory.CreateLogger<NatsConnectionFactory>();

      this.natsConnectionSettingsProvider = natsConnectionSettingsProvider;
      this.policyFactory = policyFactory ?? new PolicyFactory();
      this.connectionFactory = connectionFactory ?? new ConnectionFactory();
    }

    /// <summary>
    /// Creating the options first and passing the same object on lets NatsConnection attach its
    /// handlers to the options the connection was built from.
    /// </summary>
    async Task<IChannelConnection> IChannelConnectionFactory
      .CreateConnectionAsync(CancellationToken ct)
    {
      var options = CreateOptions();

      var connection = await CreateConnectionAsync(options, ct);

      return new NatsConnection(ApplicationInstanceId, logger, connection, options);
    }

    /// <summary>
    /// Retries without limit on bad-subscription, connection-closed, connection and IO exceptions;
    /// any other exception propagates on the first failure.
    /// </summary>
    public AsyncRetryPolicy GetSubscribeRetryPolicy(Subject subject)
    {
      var context = $"create subscription for subject '{subject}'";

      return policyFactory.CreateRetryForeverPolicy(
        logger,
        exception => exception is NATSBadSubscriptionException or
          NATSConnectionClosedException or NATSConnectionException or IOException,
        context
      );
    }

    /// <summary>
    /// Retries without limit on timeout, no-servers, connection, connection-closed and
    /// slow-consumer exceptions, so an unreachable server keeps the caller waiting until one of
    /// these stops.
    /// </summary>
    public AsyncRetryPolicy GetRequestRetryPolicy(Subject subject)
    {
      var context = $"send request for subject '{subject}'";

      return policyFactory.CreateRetryForeverPolicy(
        logger,
        exception => exception is NATSTimeoutException or NATSNoServersException or
          NATSConnectionException or NATSConnectionClosedException or
          NATSSlowConsumerException,
        context
      );
    }

    /// <summary>
    /// The connect call is synchronous and wrapped in a completed task. The token is given only to
    /// the policy and not to CreateConnection itself.
    /// </summary>
    public async Task<IConnection> CreateConnectionAsync(Options options,
      CancellationToken ct = default)
    {
      return await GetCreateConnectionPolicy().ExecuteAsync(
        _ => Task.FromResult(connectionFactory.CreateConnection(options)),
        ct
      );
    }

    internal Options CreateOptions()
    {
      var options = ConnectionFactory.GetDefaultOptions();

      var clientName = ApplicationInstanceId.InternalValue;
      options.SetClientName(clientName);
      options.SetServerUri(natsConnectionSettingsProvider.Port);
      options.SetCertificateSettings(
        natsConnectionSettingsProvider.GetCertificate, ValidateCertificate
      );
      options.SetReconnectSettings();

      return options;
    }

    /// <summary>
    /// Only no-servers and connection exceptions are retried; for example, a certificate rejection
    /// raising a different exception type ends the attempt immediately.
    /// </summary>
    private AsyncRetryPolicy GetCreateConnectionPolicy()
    {
      return policyFactory.CreateRetryForeverPolicy(
        logger,
        exception => exception is NATSNoServersException or NATSConnectionException,
        "create connection"
      );
    }

    /// <summary>
    /// Accepts the server certificate only when there are no SSL policy errors. Any error, such as
    /// a name mismatch, is logged with its reasons and the certificate is rejected.
    /// </summary>
    private bool ValidateCertificate(
      object sender, System.Security.Cryptography.X509Certificates.X509Certificate? certificate,
      System.Security.Cryptography.X509Certificates.X509Chain? chain,
      System.Net.Security.SslPolicyErrors sslPolicyErrors)
    {
      if (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None)
      {
        logger.LogTrace("Certificate validation succeeded");
        return true;
      }

      var failureReasons = BuildValidationFailureReasons(chain, sslPolicyErrors);
      logger.LogError("Certificate validation failed:\n{Reasons}", failureReasons);

      return false;
    }

    /// <summary>
    /// Builds an indented report with the policy error flags on one line and one line per chain
    /// status as "Status | information". The chain section is left out when no chain is supplied.
    /// </summary>
    private static string BuildValidationFailureReasons(
      System.Security.Cryptography.X509Certificates.X509Chain? chain,
      System.Net.Security.SslPolicyErrors sslPolicyErrors)
    {
      var result = new StringBuilder();

      result.AppendLine("   sslPolicyErrors:");
      result.AppendLine($"     {sslPolicyErrors}");

      if (chain == null)
      {
        return result.ToString();
      }

      result.AppendLine("   X509Chain Statuses");
      foreach (var chainStatus in chain.ChainStatus)
      {
        result.AppendLine($"     {chainStatus.Status} | {chainStatus.StatusInformation}");
      }

      return result.ToString();
    }
  }
}
