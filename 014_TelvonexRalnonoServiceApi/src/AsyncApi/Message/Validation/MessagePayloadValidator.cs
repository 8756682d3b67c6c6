/*
 * Validates a payload against its data annotations across all properties and returns the failures
 * as one flat list. Nested results from aggregated results follow their parent, depth-first.
 */
using System.ComponentModel.DataAnnotations;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;

internal class MessagePayloadValidator : IMessagePayloadValidator
{
    public bool Validate<TMessage>(TMessage messagePayload, out IList<ValidationResult> results) where TMessage : class, new()
    {
        var baseResults = new List<ValidationResult>();
        var validationContext = new ValidationContext(messagePayload);
        var isValid = Validator.TryValidateObject(messagePayload, validationContext, baseResults, validateAllProperties: true);
        // A valid object with no results skips flattening and returns the same empty list.
        if (isValid && baseResults.Count == 0)
        {
            // This element is valid but has no sub-attributes and have therefore none to aggregate
            results = baseResults;
            return isValid;
        }

        results = FlattenResults(baseResults).ToList();
        return isValid;
    }

    /// <summary>
    /// Example: an aggregated result for Items holding one for Items[2] yields Items first, then
    /// Items[2], then anything nested under Items[2].
    /// </summary>
    private static IEnumerable<ValidationResult> FlattenResults(IEnumerable<ValidationResult> validationResults)
    {
        foreach (var validationResult in validationResults)
        {
            yield return validationResult;
            if (validationResult is AggregatedValidationResult aggregatedValidationResult)
            {
                foreach (var nested in FlattenResults(aggregatedValidationResult.Results))
                {
                    yield return nested;
                }
            }
        }
    }
}
