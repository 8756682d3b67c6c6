using System.ComponentModel.DataAnnotations;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;

/// <summary>
/// Validates payloads with data annotations.
/// </summary>
internal interface IMessagePayloadValidator
{
    /// <summary>
    ///     Checks if a payload is valid.
    /// </summary>
    /// <returns>True if the validation succeeds, otherwise false.</returns>
    bool Validate<TMessage>(TMessage messagePayload, out IList<ValidationResult>? results)
        where TMessage : class, new();
}
