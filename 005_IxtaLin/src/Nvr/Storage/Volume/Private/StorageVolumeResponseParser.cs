namespace IxtaLin.Nvr.Storage.Volume.Private
{
    using System.Collections.Generic;
    using System.Globalization;
    using Telvonex.Core.Contracts;
    using IxtaLin.Cgi;
    using IxtaLin.Common.Xml;
    using IxtaLin.Nvr.Storage.Volume;

    /// <summary>
    /// Turns raw response text into results. Any outcome other than success is thrown, never
    /// returned.
    /// </summary>
    internal static class StorageVolumeResponseParser
    {
        /// <summary>
        /// Parses response from cgi client for create, update, delete
        /// </summary>
        /// <param name="response">Response from cgi client</param>
        /// <returns>General Nvr storage volume response</returns>
        /// <exception cref="BranenorProtocolException">Thrown when there is problem parsing response</exception>
        public static NvrResponse<NvrDiskResult> ParseGeneralStorageVolumeResponse(string response)
        {
            Parameter.RequiresNotNull(response);
            // A blank body is treated as a protocol fault, not as a recorder error code.
            if (string.IsNullOrWhiteSpace(response)) { throw new BranenorProtocolException("Empty response received"); }
            var errorCode = ResponseParser.ParseGeneralResponse(response);
            // Known error codes throw with the enum name added. Any other code throws with the
            // whole response text, so unknown replies are still fully diagnosable.
            switch (errorCode)
            {
                // GeneralSuccess comes back as the success code 0.
                case ResponseConstants.SuccessCode:
                case (int)NvrDiskResult.Success:
                    return new NvrResponse<NvrDiskResult>(NvrDiskResult.Success);
                case (int)NvrDiskResult.VolumeDoesNotExist:
                case (int)NvrDiskResult.UnknownVideoSourceType:
                case (int)NvrDiskResult.NvrVideoSourcesEmpty:
                case (int)NvrDiskResult.NoVacantDiskAvailableInArray:
                case (int)NvrDiskResult.NoArrayFound:
                    throw new BranenorException(string.Format(CultureInfo.InvariantCulture, "NVR returned error code {0} {1}", errorCode, ((NvrDiskResult)errorCode).ToString()));
                default: throw new BranenorException(string.Format(CultureInfo.InvariantCulture, "Unknown error in response when contacting NVR: {0}", response));
            }
        }

        /// <summary>
        /// Parses response from cgi client for list storage volumes
        /// </summary>
        /// <param name="response">Response from cgi client</param>
        /// <returns>List storage volumes response</returns>
        /// <exception cref="BranenorProtocolException">Thrown when there is problem parsing response</exception>
        public static NvrResponse<NvrDiskResult, IEnumerable<NvrStorageVolume>> ParseListStorageVolumesResponse(string response)
        {
            Parameter.RequiresNotNull(response);
            if (string.IsNullOrWhiteSpace(response)) { throw new BranenorProtocolException("Empty response received"); }
            var root = ResponseParser.GetDocumentRoot(response);
            // Success is recognised only by the ListVolumesSuccess element. Anything else counts
            // as an error, even well-formed XML.
            if (!ResponseParser.IsNodePresent(root, "ListVolumesSuccess"))
            {
                var error = ResponseParser.TryParseErrorResponse(root);
                throw new BranenorException("Failed to list storage volumes: " + error);
            }
            else
            {
                // The document is parsed a second time here instead of reusing root. Each Volume
                // element gives one entry, and a success reply with no Volume elements yields an
                // empty sequence.
                IEnumerable<NvrStorageVolume> listResult = ResponseParser.GetElementValues(ResponseParser.GetDocumentRoot(response), "Volume", element => new NvrStorageVolume(ResponseParser.GetElementValueAsString(element, "StorageId"), ResponseParser.GetElementValueAsNumber(element, "MaxAge")));
                return new NvrResponse<NvrDiskResult, IEnumerable<NvrStorageVolume>>(NvrDiskResult.Success, listResult);
            }
        }
    }
}
