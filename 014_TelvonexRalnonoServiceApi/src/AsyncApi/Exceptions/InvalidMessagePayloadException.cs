/*
 * Carries the validation results that made a payload invalid and builds the exception message from
 * them.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using JetBrains.Annotations;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Exceptions;

public class InvalidMessagePayloadException : AsyncApiException
{
    public IList<ValidationResult> ValidationResults { get;}
    
    public InvalidMessagePayloadException(string message) : base(message)
    {
        ValidationResults = new List<ValidationResult>();
    }
        
    /// <summary>
    /// The message comes from a static helper because it must exist before the base constructor
    /// runs.
    /// </summary>
    public InvalidMessagePayloadException(IList<ValidationResult> validationResults) : base(CreateValidationResultMessage(validationResults))
    {
        ValidationResults = validationResults;
    }
        
    private static string CreateValidationResultMessage([NotNull] IList<ValidationResult> validationResults)
    {
        if (validationResults is null)
        {
            throw new System.ArgumentNullException(nameof(validationResults));
        }

        // Example: one result "Name is required." on members Name and Id gives "Name is required.
        // Affected properties: Name,Id". Results are joined with "; ", and an empty list falls
        // back to a fixed text.
        var message = string.Join("; ", validationResults
            .Select(r => r.ErrorMessage + " Affected properties: " + string.Join(",", r.MemberNames)));
        if (string.IsNullOrWhiteSpace(message))
        {
            message = "Missing validation result";
        }

        return message;
    }
}
