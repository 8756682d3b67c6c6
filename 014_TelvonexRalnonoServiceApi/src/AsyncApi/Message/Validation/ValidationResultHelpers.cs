/*
 * Prefixes the member names of validation results with a root path and separator, replacing each
 * list entry in place with a new result.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;

/// <summary>
/// Helper class for handling validation results used by <see cref="ValidateObjectAttribute"/>,
/// <see cref="ValidateEachItemAttribute"/> and <see cref="ValidateEachKeyValuePairAttribute"/>.
/// </summary>
internal static class ValidationResultHelpers
{
    public static void UpdateRootPathPrefixedMemberNames(
        this IList<ValidationResult> validationResults, 
        string memberPathRoot, 
        string pathSeparator)
    {
        for (var i = 0; i < validationResults.Count(); i++)
        {
            var processedItem = validationResults[i];
            // Example: root Items with an empty separator turns name [2] into Items[2]; root
            // Address with a dot turns Street into Address.Street. Results with no member names
            // stay nameless.
            var updatedMemberNames = processedItem.MemberNames
                .Select(memberName => memberPathRoot + pathSeparator + memberName)
                .ToList();
            // Aggregated results keep their type and nested results, which are not renamed here,
            // so FlattenResults still finds them.
            if (processedItem is AggregatedValidationResult aggregatedValidationResult)
            {
                validationResults[i] = new AggregatedValidationResult(
                    aggregatedValidationResult.ErrorMessage,
                    updatedMemberNames,
                    aggregatedValidationResult.Results);
                continue;
            }
            validationResults[i] = new ValidationResult(
                processedItem.ErrorMessage,
                updatedMemberNames);
        }
    }

}
