/*
 * Holds the storage volume CGI paths, their maxage and id parameter names, and the element names
 * for parsing a volume list response.
 */
namespace IxtaLin.Nvr.Storage.Volume.Private;

internal static class StorageVolumeConstants
{
    public const string CreateVolumeCgiPath = "telvonex-cgi/nvr/disk/createvolume.cgi";
    public const string UpdateVolumeCgiPath = "telvonex-cgi/nvr/disk/updatevolume.cgi";
    public const string DeleteVolumeCgiPath = "telvonex-cgi/nvr/disk/deletevolume.cgi";
    public const string ListVolumesCgiPath = "telvonex-cgi/nvr/disk/listvolumes.cgi";

    public const string MaxAgeParameterName = "maxage";
    /// <summary>
    /// The storage id is sent under the short name id, while its element name is StorageId.
    /// </summary>
    public const string StorageIdParameterName = "id";

    public const string ListVolumesSuccessElementName = "ListVolumesSuccess";
    public const string StorageIdElementName = "StorageId";
    public const string MaxAgeElementName = "MaxAge";
    public const string StorageVolumeElementName = "Volume";
}
