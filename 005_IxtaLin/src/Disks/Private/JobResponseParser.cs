/*
 * Interprets the device's job replies in two phases: setting up a job, whose reply yields the new
 * job id, and polling it, whose reply yields a progress value. Both public entry points parse the
 * text into a document. Each then delegates to a private step that locates a job element and
 * checks its disk id, action and, for progress, job id against the request. It then maps the
 * result attribute through ParseJobResult and reads the wanted integer.
 */
namespace IxtaLin.Disks.Private
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using IxtaLin.Common;

    /// <summary>
    /// Parses job set-up and job progress replies. Malformed XML becomes a protocol exception; a
    /// job result of ERROR becomes a BranenorException.
    /// </summary>
    internal static class JobResponseParser
    {
        #region Public methods

        /// <summary>
        /// Returns the job id from a successful set-up reply; a later progress query must match
        /// this id.
        /// </summary>
        public static int ParseSetUpJobResponse(string action, string diskId, string response)
        {
            Parameter.RequiresNotNullOrWhiteSpace(action, nameof(action));
            Parameter.RequiresNotNullOrWhiteSpace(diskId, nameof(diskId));
            Parameter.RequiresNotNullOrWhiteSpace(response, nameof(response));

            // Only XmlException is translated here; protocol errors and device errors raised
            // inside ParseSetUpJob pass through unchanged.
            try
            {
                var xmlResponse = XDocument.Parse(response);
                return ParseSetUpJob(action, diskId, xmlResponse);
            }
            catch (XmlException xe)
            {
                throw ExceptionHelper.GetProtocolException(xe, "Failed to parse set up job response: {0}", xe.Message);
            }
        }

        /// <summary>
        /// The argument order differs from ParseSetUpJobResponse: here the response text comes
        /// first.
        /// </summary>
        public static int ParseGetJobProgressResponse(string response, string action, string diskId, int jobId)
        {
            Parameter.RequiresNotNullOrWhiteSpace(response, nameof(response));
            Parameter.RequiresNotNullOrWhiteSpace(action, nameof(action));
            Parameter.RequiresNotNullOrWhiteSpace(diskId, nameof(diskId));

            try
            {
                var xmlResponse = XDocument.Parse(response);
                return ParseJobProgress(jobId, diskId, action, xmlResponse);
            }
            catch (XmlException xe)
            {
                throw ExceptionHelper.GetProtocolException(xe, "Failed to parse get job progress: {0}", xe.Message);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Unlike set-up, this picks the first job whose action matches, then checks disk id and
        /// job id on that one element only. If several jobs share the action, a mismatch on the
        /// first one throws even when a later element would match.
        /// </summary>
        private static int ParseJobProgress(int jobId, string diskId, string action, XContainer response)
        {
            XElement job = response.Descendants(JobXmlNames.Job)
                .FirstOrDefault(j => HasAction(j, action));

            if (job == null)
            {
                throw ExceptionHelper.GetProtocolException(
                    "No jobs with action={0} was returned. Expected with diskId={1}, jobId={2}, got: {3}",
                    action, 
                    diskId,
                    jobId,
                    response);
            }

            if (HasDiskId(job, diskId) && HasJobId(job, jobId))
            {
                JobStatus jobStatus = ParseJobResult(job.Attribute(JobXmlNames.Result));
                switch (jobStatus)
                {
                    case JobStatus.Successful:
                        // A missing or non-numeric progress attribute parses as 0, which JobClient
                        // treats as no progress rather than as an error.
                        return ParseInt(job.Attribute(JobXmlNames.Progress));

                    case JobStatus.Error:
                    {
                        string message = string.Format(
                            CultureInfo.InvariantCulture,
                            "Job status returned as error. Action={0}, diskId={1}, jobId={2}.",
                            action,
                            diskId,
                            jobId);
                        Log.Warn(message);
                        throw new BranenorException(message);
                    }

                    // A missing result attribute, or any value other than OK or ERROR, ends up
                    // here as a protocol error.
                    case JobStatus.Unknown:
                    default:
                        throw ExceptionHelper.GetProtocolException(
                            "Job status did not return as successful. Action={0}, diskId={1}, jobId={2}.",
                            action,
                            diskId,
                            jobId);
                }
            }
            else
            {
                throw ExceptionHelper.GetProtocolException(
                    "Invalid response. Expected job progress action={0}, diskId={1}, jobId={2}, got: {3}.",
                    action,
                    diskId,
                    jobId,
                    response);
            }
        }

        /// <summary>
        /// Set-up takes the first job element whatever its action, then requires both its disk id
        /// and its action to match. No job id check is made, since the id is what this reply
        /// supplies.
        /// </summary>
        private static int ParseSetUpJob(string action, string diskId, XContainer response)
        {
            var job = response.Descendants(JobXmlNames.Job).FirstOrDefault();
            if (job == null)
            {
                throw ExceptionHelper.GetProtocolException(
                    "Invalid response. Expected set up job response for action={0}, no element, got {1}",
                    action, response);
            }

            if (HasDiskId(job, diskId) && HasAction(job, action))
            {
                JobStatus jobStatus = ParseJobResult(job.Attribute(JobXmlNames.Result));
                switch (jobStatus)
                {
                    case JobStatus.Successful:
                        // A missing or unparsable job id yields 0 instead of an error.
                        return ParseInt(job.Attribute(JobXmlNames.JobId));

                    case JobStatus.Error:
                        {
                            string message = string.Format(
                                CultureInfo.InvariantCulture,
                                "Job status returned as error. Action={0}, diskId={1}.",
                                action,
                                diskId);
                            Log.Warn(message);
                            throw new BranenorException(message);
                        }

                    case JobStatus.Unknown:
                    default:
                        throw ExceptionHelper.GetProtocolException(
                            "Job status not received as successful. Action={0}, diskId={1}.",
                            action,
                            diskId);
                }
            }
            else
            {
                throw ExceptionHelper.GetProtocolException(
                    "Invalid response. Expected set up job for action={0}, diskId={1}, got {2}.",
                    action,
                    diskId,
                    response);
            }
        }

        /// <summary>
        /// Matching is case-insensitive through invariant upper-casing, so "ok" counts as
        /// Successful. A missing attribute is logged and treated as Unknown.
        /// </summary>
        private static JobStatus ParseJobResult(XAttribute jobResult)
        {
            if (jobResult == null)
            {
                Log.Error("The job result was null");
                return JobStatus.Unknown;
            }

            string jobStatus = jobResult.Value;
            switch (jobStatus.ToUpperInvariant())
            {
                case JobResultStrings.Ok:
                    return JobStatus.Successful;

                case JobResultStrings.Error:
                    return JobStatus.Error;

                default:
                {
                    Log.Error($"Unknown {nameof(JobStatus)}: {jobStatus}");
                    return JobStatus.Unknown;
                }
            }
        }

        #endregion

        #region Private methods (XML)

        /// <summary>
        /// Action and disk id comparisons are ordinal and ignore case; an element without the
        /// attribute never matches.
        /// </summary>
        private static bool HasAction(XElement job, string action)
        {
            string jobAction = job.Attribute(JobXmlNames.Action)?.Value;
            if (jobAction == null)
            {
                return false;
            }

            return jobAction.Equals(action, StringComparison.OrdinalIgnoreCase);
        }

        private static bool HasDiskId(XElement job, string diskId)
        {
            string jobDiskId = job.Attribute(JobXmlNames.DiskId)?.Value;
            if (jobDiskId == null)
            {
                return false;
            }

            return jobDiskId.Equals(diskId, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Because a missing or malformed job id parses as 0, a request for job 0 matches an
        /// element that has no jobid attribute.
        /// </summary>
        private static bool HasJobId(XElement job, int jobId)
        {
            int jobIdToCheck = ParseInt(job.Attribute(JobXmlNames.JobId));
            return jobId == jobIdToCheck;
        }

        /// <summary>
        /// Falls back to 0 both for a missing attribute and for text that int.TryParse rejects, for
        /// example an empty string or "42%".
        /// </summary>
        private static int ParseInt(XAttribute attribute)
        {
            if (attribute == null)
            {
                return 0;
            }

            bool parsed = int.TryParse(attribute.Value, out var result);
            return parsed ? result : 0;
        }

        #endregion

        /// <summary>
        /// These are compared against upper-cased input, so they must stay upper-case.
        /// </summary>
        private static class JobResultStrings
        {
            public const string Ok = "OK";
            public const string Error = "ERROR";
        }
    }
}
