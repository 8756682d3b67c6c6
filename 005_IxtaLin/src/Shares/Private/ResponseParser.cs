namespace IxtaLin.Shares.Private
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;

    /// <summary>
    /// Parser for Branenor Network share response messages.
    /// </summary>
    internal class ResponseParser : IResponseParser
    {
        /// <summary>
        /// Parses and validates a list network share response from the camera
        /// </summary>
        /// <param name="response">
        /// The response from the camera.
        /// </param>
        /// <returns>
        /// The network shares defined in the camera
        /// </returns>
        public IEnumerable<NetworkShare> ParseListNetworkSharesCommand(string response)
        {
            // Each public Parse method rejects a blank reply before any XML parsing, raising the
            // same protocol exception type that XML errors are turned into.
            if (string.IsNullOrWhiteSpace(response))
            {
                var message = "Failed to list network shares: Empty respone";
                Log.Warn(message);
                throw new BranenorProtocolException(message);
            }

            return ParseListNetworkSharesResponse(response);
        }

        /// <summary>
        /// Parses and validates an add network share response from the camera
        /// </summary>
        /// <param name="response">
        /// The response from the camera.
        /// </param>
        /// <returns>
        /// The id of the created network share.
        /// </returns>
        /// <exception cref="BranenorException">
        /// Throw in case of any error.
        /// </exception>
        public string ParseAddNetworkShareCommand(string response)
        {
            if (string.IsNullOrWhiteSpace(response))
            {
                var message = "Failed add network share: Empty respones";
                Log.Warn("Failed add network share: Empty respones");
                throw new BranenorProtocolException(message);
            }

            return ParseAddNetworkShareResponse(response);
        }

        /// <summary>
        /// Parses and validates a modify network share response from the camera
        /// </summary>
        /// <param name="response">
        /// The response from the camera.
        /// </param>
        /// <param name="shareId">
        /// The id of the share modifies.
        /// </param>
        /// <returns>
        /// The id of the modified network share.
        /// </returns>
        /// <exception cref="BranenorException">
        /// Throw in case of any error.
        /// </exception>
        public string ParseModifyNetworkShareCommand(string response, string shareId)
        {
            if (string.IsNullOrWhiteSpace(response))
            {
                var message = "Failed modify network share: Empty Response";
                Log.Warn("Failed modify network share: Empty Response");
                throw new BranenorProtocolException(message);
            }

            return ParseModifyNetworkShareResponse(response, shareId);
        }

        /// <summary>
        /// Parses and validates a remove network share response from the camera
        /// </summary>
        /// <param name="response">
        /// The response from the camera.
        /// </param>
        /// <param name="shareId">
        /// The id of the share to remove.
        /// </param>
        /// <returns>
        /// The id of the removed network share.
        /// </returns>
        /// <exception cref="BranenorException">
        /// Throw in case of any error.
        /// </exception>
        public string ParseRemoveNetworkShareCommand(string response, string shareId)
        {
            if (string.IsNullOrWhiteSpace(response))
            {
                var message = "Failed remove network share: Empty Response";
                Log.Warn("Failed remove network share: Empty Response");
                throw new BranenorProtocolException(message);
            }

            return ParseRemoveNetworkShareResponse(response, shareId);
        }

        /// <summary>
        /// Parses and validates a bind network share response from the camera
        /// </summary>
        /// <param name="response">
        /// The response from the camera.
        /// </param>
        /// <returns>
        /// The disk id of the bound network share.
        /// </returns>
        /// <exception cref="BranenorException">
        /// Throw in case of any error.
        /// </exception>
        public string ParseBindNetworkShareCommand(string response)
        {
            if (string.IsNullOrWhiteSpace(response))
            {
                var message = "Failed bind network share: Empty Response";
                Log.Warn("Failed bind network share: Empty Response");
                throw new BranenorProtocolException(message);
            }

            return ParseBindNetworkShareResponse(response);
        }

        /// <summary>
        /// Parses and validates a get job progress response from the camera
        /// </summary>
        /// <param name="response">
        /// The response from the camera.
        /// </param>
        /// <param name="jobId">
        /// The id of the job to check
        /// </param>
        /// <returns>
        /// The progress of the job.
        /// </returns>
        /// <exception cref="BranenorException">
        /// Throw in case of any error.
        /// </exception>
        public NetworkShareJobResult ParseGetJobProgressCommand(string response, int jobId)
        {
            if (string.IsNullOrWhiteSpace(response))
            {
                var message = "Failed to check test job progress: Empty response";
                Log.Warn("Failed to check test job progress: Empty response");
                throw new BranenorProtocolException(message);
            }

            return ParseGetJobProgressResponse(jobId, response);
        }

        /// <summary>
        /// Parses and validates a test set up network share response from the camera
        /// </summary>
        /// <param name="response">
        /// The response from the camera.
        /// </param>
        /// <returns>
        /// The id of the job create by the test.
        /// </returns>
        /// <exception cref="BranenorException">
        /// Throw in case of any error.
        /// </exception>
        public int ParseTestNetworkShareCommand(string response)
        {
            if (string.IsNullOrWhiteSpace(response))
            {
                var message = "Failed to execute the test set up network share: Empty response";
                Log.Warn("Failed to execute the test set up network share: Empty response");
                throw new BranenorProtocolException(message);
            }

            return ParseTestNetworkShareResponse(response);
        }

        /// <summary>
        /// Parses and validates a unbind network share response from the camera
        /// </summary>
        /// <param name="response">
        /// The response from the camera.
        /// </param>
        /// <exception cref="BranenorException">
        /// Throw in case of any error.
        /// </exception>
        public void ParseUnbindNetworkShareCommand(string response)
        {
            if (string.IsNullOrWhiteSpace(response))
            {
                // The message text says "bind" although this method handles the unbind reply.
                var message = "Failed to bind network share: Empty response";
                Log.Warn("Failed to bind network share: Empty response");
                throw new BranenorProtocolException(message);
            }

            ParseUnbindNetworkShareResponse(response);
        }

        private static NetworkShareJobResult ParseGetJobProgressResponse(int jobId, string response)
        {
            Parameter.RequiresNotNullOrWhiteSpace(response, "response");
            try
            {
                // XmlException from a malformed reply is converted to BranenorProtocolException, so
                // callers only need to handle that one exception type.
                var xResponse = XDocument.Parse(response);
                return ParseJobProgress(jobId, xResponse);
            }
            catch (XmlException e)
            {
                var message = "Failed to parse get job progress: " + e.Message;
                Log.Warn(message);
                throw new BranenorProtocolException(message);
            }
        }

        private static NetworkShareJobResult ParseJobProgress(int jobId, XDocument response)
        {
            // Everything is read from the first JobSuccess element. The checks run in this order:
            // success first, then error, then progress.
            var success = response.Descendants(JobXmlNames.JobSuccess).FirstOrDefault();

            if (success != null)
            {
                if (success.Element(JobXmlNames.GeneralSuccess) != null)
                {
                    // A finished job reports progress 100 and error code 0.
                    return new NetworkShareJobResult(JobStatus.Successful, 100, 0);
                }

                if (success.Element(JobXmlNames.GeneralError) != null)
                {
                    var error = success.Descendants(JobXmlNames.GeneralError).FirstOrDefault();

                    // An error without an ErrorCode child, or with one that cannot be parsed, is
                    // still reported as Error, with code 0.
                    if (error?.Element(JobXmlNames.ErrorCode) != null)
                    {
                        int errorCode;
                        try
                        {
                            // Convert.ToInt32 returns 0 for a null value. A non-numeric or
                            // out-of-range code is logged and becomes 0 instead of failing the
                            // whole parse.
                            errorCode = Convert.ToInt32(error.Element(JobXmlNames.ErrorCode)?.Value, CultureInfo.InvariantCulture);
                        }
                        catch (FormatException exception)
                        {
                            errorCode = 0;
                            Log.Error("Wrong network share test error code format was returned: {0}", exception);
                        }
                        catch (OverflowException exception)
                        {
                            errorCode = 0;
                            Log.Error("Test network share error code caused overflow: {0}", exception);
                        }

                        return new NetworkShareJobResult(JobStatus.Error, 100, errorCode);
                    }
                    else
                    {
                        return new NetworkShareJobResult(JobStatus.Error, 100, 0);
                    }
                }

                if (success.Element(JobXmlNames.Progress) != null)
                {
                    // Only a numeric progress gives an Ongoing result. A non-numeric Progress
                    // value falls through to the exception below without a specific log entry.
                    if (int.TryParse(success.Element(JobXmlNames.Progress)?.Value, out int progress))
                    {
                        return new NetworkShareJobResult(JobStatus.Ongoing, progress, 0);
                    }
                }
                else
                {
                    Log.Warn("Invalid response from camera: " + response);
                }
            }
            else
            {
                Log.Warn("Invalid response from camera. Expected job progress, success or error from jobId={0}, Got the response {1}.", jobId, response);
            }

            // Reached whenever the reply shows no success, no error and no readable progress.
            throw new BranenorProtocolException("Failed to read the job progress");
        }

        private static int ParseTestNetworkShareResponse(string response)
        {
            Parameter.RequiresNotNullOrWhiteSpace(response, "response");
            try
            {
                var xResponse = XDocument.Parse(response);
                return ParseJob(xResponse);
            }
            catch (XmlException e)
            {
                var message = "Failed to parse set up test job response: " + e.Message;
                Log.Warn(message);
                throw new BranenorProtocolException(message);
            }
        }

        /// <summary>
        /// Reads the job id from the JobId attribute of TestSuccess. A missing or non-numeric
        /// attribute yields 0 instead of an error.
        /// </summary>
        private static int ParseJob(XDocument response)
        {
            var jobSuccess = response.Descendants(JobXmlNames.TestSuccess).FirstOrDefault();
            if (jobSuccess != null)
            {
                return ParseInt(jobSuccess.Attribute(JobXmlNames.JobId));
            }

            var message =
              string.Format(
                  CultureInfo.InvariantCulture,
                  "Invalid response from camera. Expecting a successful job response, but was {0}",
                  response);
            Log.Warn(message);
            throw new BranenorProtocolException(message);
        }

        private static IEnumerable<NetworkShare> ParseListNetworkSharesResponse(string response)
        {
            Parameter.RequiresNotNullOrWhiteSpace(response, "response");
            try
            {
                // Entries with missing required attributes are silently dropped, so a reply with
                // no valid shares gives an empty list. ToList forces parsing inside the try, so
                // XML errors are caught here.
                return
                    XDocument.Parse(response)
                    .Descendants(NetworkShareXmlNames.NetworkShare)
                    .Select(networkShare => new { networkShare, share = ParseNetworkShare(networkShare) })
                    .Where(a => a.share != null)
                    .Select(a => a.share)
                    .ToList();
            }
            catch (XmlException e)
            {
                var message = string.Format(CultureInfo.InvariantCulture, "Failed to parse list network shares response: {0}", e.Message);
                Log.Warn(message);
                throw new BranenorProtocolException(message);
            }
        }

        private static string ParseAddNetworkShareResponse(string response)
        {
            Parameter.RequiresNotNullOrWhiteSpace(response, "response");
            try
            {
                var xResponse = XDocument.Parse(response);

                // A reply that is valid XML but lacks AddSuccess throws a protocol exception that
                // includes the raw reply.
                var addSuccess = xResponse.Descendants(NetworkShareXmlNames.AddSuccess).FirstOrDefault();

                if (addSuccess != null)
                {
                    // If AddSuccess has no ShareId attribute, the method returns null without
                    // throwing.
                    return ParseString(addSuccess.Attribute(NetworkShareXmlNames.ShareId));
                }

                throw new BranenorProtocolException($"Failed to add network share, {response} was returned.");
            }
            catch (XmlException e)
            {
                var message = string.Format(CultureInfo.InvariantCulture, "Failed parse add network share response: {0}", e.Message);
                Log.Warn(message);
                throw new BranenorProtocolException(message);
            }
        }

        private static string ParseModifyNetworkShareResponse(string response, string shareId)
        {
            Parameter.RequiresNotNullOrWhiteSpace(response, "response");
            Parameter.RequiresNotNullOrWhiteSpace(response, "shareId");
            try
            {
                var xResponse = XDocument.Parse(response);

                var modifySuccess = xResponse.Descendants(NetworkShareXmlNames.ModifySuccess).FirstOrDefault();

                if (modifySuccess != null)
                {
                    // No share id is read from the reply; the id that was passed in is returned
                    // once success is seen.
                    return shareId;
                }

                throw new BranenorProtocolException($"Failed to modify network share, response: {response}.");
            }
            catch (XmlException e)
            {
                var message = string.Format(CultureInfo.InvariantCulture, "Failed parse modify network share response: {0}", e.Message);
                Log.Warn(message);
                throw new BranenorProtocolException(message);
            }
        }

        private static string ParseRemoveNetworkShareResponse(string response, string shareId)
        {
            Parameter.RequiresNotNullOrWhiteSpace(response, "response");
            Parameter.RequiresNotNullOrWhiteSpace(response, "shareId");
            try
            {
                var xResponse = XDocument.Parse(response);

                // Removal success is recognized by the same GeneralSuccess element used for
                // modify.
                var modifySuccess = xResponse.Descendants(NetworkShareXmlNames.ModifySuccess).FirstOrDefault();

                if (modifySuccess != null)
                {
                    return shareId;
                }

                throw new BranenorProtocolException($"Failed to remove network share, response: {response}.");
            }
            catch (XmlException e)
            {
                var message = string.Format(CultureInfo.InvariantCulture, "Failed parse remove network share response: {0}", e.Message);
                Log.Warn(message);
                throw new BranenorProtocolException(message);
            }
        }

        private static string ParseBindNetworkShareResponse(string response)
        {
            Parameter.RequiresNotNullOrWhiteSpace(response, "response");
            try
            {
                var xResponse = XDocument.Parse(response);

                var bindSuccess = xResponse.Descendants(NetworkShareXmlNames.BindSuccess).FirstOrDefault();

                if (bindSuccess != null)
                {
                    // If BindSuccess has no DiskId attribute, the method returns null without
                    // throwing.
                    return ParseString(bindSuccess.Attribute(NetworkShareXmlNames.DiskId));
                }

                throw new BranenorProtocolException($"Failed to bind network share, response: {response}.");
            }
            catch (XmlException  e)
            {
                var message = string.Format(CultureInfo.InvariantCulture, "Failed bind modify network share response: {0}", e.Message);
                Log.Warn(message);
                throw new BranenorProtocolException(message);
            }
        }

        private static void ParseUnbindNetworkShareResponse(string response)
        {
            Parameter.RequiresNotNullOrWhiteSpace(response, "response");
            try
            {
                var xResponse = XDocument.Parse(response);

                var modifySuccess = xResponse.Descendants(NetworkShareXmlNames.UnbindSuccess).FirstOrDefault();

                if (modifySuccess != null)
                {
                    return;
                }

                throw new BranenorProtocolException($"Failed to unbind network share, response: {response}.");
            }
            catch (XmlException e)
            {
                var message = string.Format(CultureInfo.InvariantCulture, "Failed unbind modify network share response: {0}", e.Message);
                Log.Warn(message);
                throw new BranenorProtocolException(message);
            }
        }

        private static NetworkShare ParseNetworkShare(XElement networkShare)
        {
            // Returning null for a bad entry lets the list parser skip it instead of failing the
            // whole list.
            if (networkShare == null)
            {
                return null;
            }

            var niceName = ParseString(networkShare.Attribute(NetworkShareXmlNames.NiceName));
            var shareId = ParseString(networkShare.Attribute(NetworkShareXmlNames.ShareId));
            var address = ParseString(networkShare.Attribute(NetworkShareXmlNames.Address));
            var share = ParseString(networkShare.Attribute(NetworkShareXmlNames.Share));
            var user = ParseString(networkShare.Attribute(NetworkShareXmlNames.User));

            // Checked here as well so that NetworkShare's constructor checks never throw during
            // list parsing. The user attribute may be empty but must be present.
            if (string.IsNullOrWhiteSpace(niceName) ||
                string.IsNullOrWhiteSpace(shareId) ||
                string.IsNullOrWhiteSpace(address) ||
                string.IsNullOrWhiteSpace(share) ||
                user == null)
            {
                return null;
            }

            return new NetworkShare(
             niceName,
             shareId,
             address,
             share,
             ParseString(networkShare.Attribute(NetworkShareXmlNames.DiskId)),
             user);
        }

        private static string ParseString(XAttribute attribute)
        {
            // A missing attribute yields null, not an empty string.
            return attribute?.Value;
        }

        private static int ParseInt(XAttribute value)
        {
            if (value == null)
            {
                return 0;
            }

            // Missing, empty or non-numeric values all become 0. Only a strict int parse is
            // accepted.
            return int.TryParse(ParseString(value), out int result) ? result : 0;
        }
    }
}
