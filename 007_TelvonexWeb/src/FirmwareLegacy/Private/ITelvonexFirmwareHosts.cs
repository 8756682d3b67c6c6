/*
 * Supplies host paths for box descriptions, by CGI or OAuth, and for OAuth firmware downloads.
 */
namespace Telvonex.Web.FirmwareLegacy.Private
{
    internal interface ITelvonexFirmwareHosts
    {
        string BoxDescCgiHostPath { get; }

        string BoxDescOAuthHostPath { get; }

        string FirmwareDownloadOAuthHostPath { get; }
    }
}
