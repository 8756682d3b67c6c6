/*
 * Lists disk operation codes with explicit values. None is zero and Success is one, while the
 * error codes are multiples of ten.
 */
namespace IxtaLin.Nvr.Storage;

public enum NvrDiskResult
{
    None = 0,
    Success = 1,
    SystemLevelError = 10,
    InvalidRequest = 140,
    DirectoryAlreadyExist = 160,
    VolumeAlreadyExists = 170,
    VolumeDoesNotExist = 180,
    UnknownVideoSourceType = 190,
    NvrVideoSourcesEmpty = 200,
    NoVacantDiskAvailableInArray = 210,
    NoArrayFound = 220
}
