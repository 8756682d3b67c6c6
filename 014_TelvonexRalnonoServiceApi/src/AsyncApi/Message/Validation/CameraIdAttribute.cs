namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;

/// <summary>
/// Indicates that the property is used to identify a camera entity by ID.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class CameraIdAttribute : EntityIdAttribute
{
}
