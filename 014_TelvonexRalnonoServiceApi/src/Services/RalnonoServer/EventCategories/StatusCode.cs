namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.EventCategories;

///<summary>Defines status codes for Event Category of an event</summary>
public enum StatusCode
{
    /// <summary>
    /// Ok is the default value 0, so an unset status reads as success.
    /// </summary>
    Ok,
    Failed,
    ContainsFailure,
    InvalidParameter
}
