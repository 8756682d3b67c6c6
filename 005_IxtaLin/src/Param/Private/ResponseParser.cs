/*
 * Turns param.cgi reply text into results for ParamClient. List replies are scanned line by line
 * with the shared name=value regex. Set, add and remove replies count as successful only when they
 * read OK; add also returns the text before OK on its first line. Failed set replies are scanned
 * for quoted parameter names, which are logged with the values that were sent and then either
 * thrown or, in the try variant, accepted. Definition replies go to ListDefinitionsParser.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using IxtaLin.Param.ParameterDefinitions;
using Parameter = Telvonex.Core.Contracts.Parameter;

namespace IxtaLin.Param.Private
{
    internal class ResponseParser: IResponseParser
    {
        #region Methods

        public NameValueCollection ParseGetParameterCommand(string result)
        {
            Parameter.RequiresNotNull(result, nameof(result));

            return ParseGetParameterResponse(result);
        }

        public void ParseSetParameterCommand(string result, NameValueCollection parameters)
        {
            Parameter.RequiresNotNull(result, nameof(result));

            ParseSetParameterResponse(result, parameters);
        }

        public void TryParseSetParameterCommand(string result, NameValueCollection parameters)
        {
            Parameter.RequiresNotNull(result, nameof(result));

            ParseSetParameterResponse(result, parameters, false);
        }

        public string ParseValidateAddParameterCommand(string result)
        {
            Parameter.RequiresNotNull(result, nameof(result));

            return ValidateAddParameterResponse(result);
        }

        public void ParseValidateRemoveParameterCommand(string result)
        {
            Parameter.RequiresNotNull(result, nameof(result));

            ValidateRemoveParameterResponse(result);
        }

        public ParameterTree ParseGetListDefinitionsCommand(string result)
        {
            Parameter.RequiresNotNull(result, nameof(result));

            return ParseGetListDefinitionsResponse(result);
        }

        private static NameValueCollection ParseGetParameterResponse(string response)
        {
            var result = new NameValueCollection();
            var match = BranenorResponseRegex.GetParameterExp.Match(response);

            // NextMatch continues after the previous match, so each newline-terminated name=value
            // line yields one entry.
            while (match.Success)
            {
                var name = match.Result(BranenorResponseRegex.NameMatchPattern);
                var value = match.Result(BranenorResponseRegex.ValueMatchPattern);
                // Values that contain ERROR or WARNING anywhere, in any case, are dropped, so a
                // rejected name is absent from the result; a name seen twice gets its values
                // joined by a comma.
                if (value == null || !IsFailedResponse(value))  //Value will be null for optional parameters.
                {
                    result.Add(name, value);
                }

                match = match.NextMatch();
            }

            return result;
        }

        /// <summary>
        /// requireAllSet chooses between the strict and try behaviors; an OK reply, ignoring
        /// surrounding whitespace and case, returns at once.
        /// </summary>
        private static void ParseSetParameterResponse(string response, NameValueCollection setParameters, bool requireAllSet = true)
        {
            // If all parameters were set the response will only contain "OK".
            if (!ResponseIsOK(response))
            {
                Log.Warn("Failed to set parameters.");
                var failedParametersNames = ParseFailedParametersNames(response);
                // Example: if A.B=x and C.D=y were sent and the reply names A.B, the log shows
                // A.B=x; names are matched exactly, so a key sent with a root. prefix is not
                // found.
                var failedParameters = GetFailedParameters(failedParametersNames, setParameters);

                if (!string.IsNullOrEmpty(failedParameters))
                {
                    Log.Warn("Failed parameters: {0}", failedParameters);
                }

                // RequireAllSet will be true in the ParamClient.SetParametersAsync method, and false in the
                // ParamClient.TrySetParametersAsync method.
                if (failedParametersNames.Any() && requireAllSet)
                {
                    throw new SetParametersException(failedParametersNames, "At least one parameter could not be set");
                }

                // In try mode, a reply that names failures is accepted after logging.
                if(failedParametersNames.Any())
                {
                    return;
                }

                // Reached in both modes when the reply is not OK and no failed name could be
                // parsed from it.
                throw new BranenorProtocolException("Failed to set parameters.");
            }
        }

        private static ParameterTree ParseGetListDefinitionsResponse(string result)
        {
            return new ListDefinitionsParser().Parse(result);
        }

        /// <summary>
        /// Remove has no partial outcome: an empty reply or any reply other than OK throws.
        /// </summary>
        private static void ValidateRemoveParameterResponse(string response)
        {
            // If all parameters was removed the response will only contain "OK".
            if (string.IsNullOrEmpty(response) || !ResponseIsOK(response))
            {
                Log.Warn("Failed to remove parameters: {0}", response);
                throw new BranenorProtocolException("Failed to remove parameters.");
            }
        }

        private static string ValidateAddParameterResponse(string response)
        {
            if (string.IsNullOrWhiteSpace(response))
            {
                throw new BranenorProtocolException("Failed to set parameters. Response: " + response);
            }

            var responses = response.Split("\n".ToCharArray());

            // there can be warnings, which makes the result look like "OK with warnings\nMore response\n"
            var indexOf = responses[0].IndexOf("OK", StringComparison.Ordinal);
            // The ordinal search is case-sensitive and finds the first OK anywhere in the first
            // line, so a line such as "ok" counts as a failure.
            if (indexOf == -1)
            {
                Log.Warn("Failed to Add parameters: {0}", response);
                throw new BranenorProtocolException("Failed to add parameters.");
            }

            // Example: a first line "Group.G1 OK" gives "Group.G1", and a line that starts with OK
            // gives an empty string.
            var group = responses[0].Substring(0, indexOf);
            return group.Trim();
        }
        #endregion Methods

        #region Private methods
        /// <summary>
        /// Case-insensitive substring test that also matches the words inside longer text.
        /// </summary>
        private static bool IsFailedResponse(string responseValue)
        {
            return responseValue.IndexOf("ERROR", StringComparison.OrdinalIgnoreCase) != -1 ||
                   responseValue.IndexOf("WARNING", StringComparison.OrdinalIgnoreCase) != -1;
        }

        /// <summary>
        /// Collects every invalidParam capture across the reply's lines; an empty list means no
        /// line matched the error pattern.
        /// </summary>
        private static IList<string> ParseFailedParametersNames(string response)
        {
            IList<string> failedParameters = new List<string>();

            var match = BranenorResponseRegex.SetInvalidParameterExp.Match(response);
            while (match.Success)
            {
                failedParameters.Add(match.Result(BranenorResponseRegex.InvalidResponseParameterName));
                match = match.NextMatch();
            }

            return failedParameters;
        }

        /// <summary>
        /// Builds the log text of failed pairs in the order of the keys that were sent; it returns
        /// an empty string when none match, which skips the second warning.
        /// </summary>
        private static string GetFailedParameters(IList<string> failedNames, NameValueCollection setParameters)
        {
            var failedParameters = new NameValueCollection();
            foreach (var key in setParameters.AllKeys)
            {
                if (failedNames.Contains(key))
                {
                    failedParameters.Add(key, setParameters[key]);
                }
            }
            return string.Join(", ", failedParameters.AllKeys.Select(p => p + "=" + failedParameters[p]));
        }

        /// <summary>
        /// Trim removes spaces and line breaks, so OK followed by a newline passes while "OK with
        /// warnings" does not.
        /// </summary>
        private static bool ResponseIsOK(string response)
        {
            return response.Trim().Equals("OK", StringComparison.OrdinalIgnoreCase);
        }
        #endregion Private methods
    }
}
