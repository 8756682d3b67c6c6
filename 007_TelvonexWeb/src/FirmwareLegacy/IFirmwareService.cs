/*
 * Older firmware API. Product lists and downloads each come in overloads for OAuth token
 * credentials and for a NetworkCredential; GetProductsAsync is the only method that takes token
 * credentials alone. A download either returns a Stream or writes into a destination stream the
 * caller passes in. Some download overloads also report DownloadTaskProgress through a callback.
 */
using System.Net;
using Telvonex.Web.Net;
using Telvonex.Web.OAuth;

namespace Telvonex.Web.FirmwareLegacy
{
    public interface IFirmwareService
    {
        Task<IEnumerable<Product>> GetAllProductsAsync(TokenCredentials credentials, CancellationToken ct);

        Task<IEnumerable<Product>> GetAllProductsAsync(NetworkCredential credentials, CancellationToken ct);

        /// <summary>
        /// Narrows the product list to the given product names, instead of returning all products.
        /// </summary>
        Task<IEnumerable<Product>> GetProductsAsync(TokenCredentials credentials, IEnumerable<string> productNames, CancellationToken ct);

        Task<Stream> DownloadFirmwareAsync(TokenCredentials credentials, FirmwareInfo firmwareInfo, CancellationToken ct);

        Task<Stream> DownloadFirmwareAsync(TokenCredentials credentials, FirmwareInfo firmwareInfo, Action<DownloadTaskProgress> downloadTaskProgressAction, CancellationToken ct);

        Task<Stream> DownloadFirmwareAsync(NetworkCredential credentials, FirmwareInfo firmwareInfo, Action<DownloadTaskProgress> downloadTaskProgressAction, CancellationToken ct);

        Task<Stream> DownloadFirmwareAsync(NetworkCredential credentials, FirmwareInfo firmwareInfo, CancellationToken ct);

        Task DownloadFirmwareAsync(Stream destinationStream, TokenCredentials credentials, FirmwareInfo firmwareInfo, Action<DownloadTaskProgress> downloadTaskProgressAction, CancellationToken ct);

        Task DownloadFirmwareAsync(Stream destinationStream, NetworkCredential credentials, FirmwareInfo firmwareInfo, Action<DownloadTaskProgress> downloadTaskProgressAction, CancellationToken ct);
    }
}
