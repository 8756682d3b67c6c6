/*
 * Extends a validation result with the nested results it summarizes; a null results sequence is
 * rejected at construction, so Results is never null.
 */
using System.ComponentModel.DataAnnotations;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;

internal class AggregatedValidationResult : ValidationResult
{
    public IEnumerable<ValidationResult> Results { get; }

    public AggregatedValidationResult(string errorMessage, IEnumerable<string> memberNames, IEnumerable<ValidationResult> results) : base(errorMessage, memberNames)
    {
        Results = results ?? throw new ArgumentNullException(nameof(results));
    }
}
