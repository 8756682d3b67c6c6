/*
 * Turns an incoming HttpListenerRequest into a body-worn request DTO. The raw URL is stripped of
 * its API prefix and split into parts: the container segment and the object parts after it.
 * Headers supply the authentication, container and object metadata, and the file and object types
 * decide which parts of the body are read and how. GetSwiftMetadataDtoFromContextRequest drives
 * the whole path through the private builders, which share nothing but the request.
 * ReadRequestHeaders separately produces a printable header dump without the credential headers.
 */
using Telvonex.BodyWorn.Swift.SwiftInterfaces;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace Telvonex.BodyWorn.Swift.SwiftCore
{
    public class SwiftContextParser : ISwiftContextParser
    {
        /// <summary>
        /// These constants are matched against the segment before the first underscore of the last
        /// URL part to choose the object type in ParseSwiftObjectType. The match is case-sensitive.
        /// </summary>
        private const string Bookmark = "bookmark";
        private const string RalnonoBookmark = "RalnonoBookmark";
        private const string RecordingEvents = "RecordingEvents";
        /// <summary>
        /// These two header names are left out of the ReadRequestHeaders dump, compared without
        /// regard to case.
        /// </summary>
        private const string AuthenticationKey= "x-auth-key";
        private const string AuthenticationToken= "x-auth-token";
        private const string BodyWornUrl = "/v1.0/Bodyworn/";
        private const string ApiGatewayBodyWornUrl = "/ralnono/bodyworn/v1.0/Bodyworn/";

        public IBodyWornRequestDto GetSwiftMetadataDtoFromContextRequest(HttpListenerRequest request)
        {
            // The container-type header takes precedence, and the file-type header is used only
            // when the first is null or empty.
            var type = ParseSwiftFileType(request.Headers["X-Object-Meta-Containertype"], request.Headers["X-Object-Meta-Filetype"]);
            var cameraRequireLicenseAsString = request.Headers["X-Object-RequireLicense"];
            var recordingTrigger = request.Headers["X-Object-RecordingTrigger"];
            var qualityLevel = request.Headers["X-Object-QualityLevel"];
            // The parts exclude the container segment, so the last part is the object name that
            // selects the object type.
            var objectParts = GetObjectPartsFromUrl(request.RawUrl).ToList();
            var objectType = ParseSwiftObjectType(objectParts);

            // Building the DTO reads headers and possibly the request body. Any non-fatal
            // exception there is logged and turns the whole result into null rather than a partial
            // DTO. ClientAddress is the remote address mapped to IPv4, or an empty string when
            // there is no endpoint.
            try
            {
                var dto = new BodyWornRequestDto
                {
                    AuthenticationDto = GetAuthenticationDtoFromRequest(request),
                    ObjectParts = objectParts,
                    ContainerDto = GetContainerDtoFromRequest(request),
                    ObjectDto = GetObjectDtoFromRequest(request, type, objectType),
                    CameraRequiresLicense = false,
                    ClientAddress = request.RemoteEndPoint?.Address?.MapToIPv4()?.ToString() ?? string.Empty
                };

                // The three headers are optional. When a value is missing or cannot be parsed, the
                // property keeps its initial value, so CameraRequiresLicense stays false.
                if (bool.TryParse(cameraRequireLicenseAsString, out var cameraRequiresLicenseValue))
                {
                    dto.CameraRequiresLicense = cameraRequiresLicenseValue;
                }

                if (int.TryParse(recordingTrigger, out var recordingTriggerValue))
                {
                    dto.RecordingTrigger = recordingTriggerValue;
                }

                if (int.TryParse(qualityLevel, out var qualityLevelAsInt))
                {
                    dto.QualityLevel = qualityLevelAsInt;
                }

                return dto;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Dispatcher failed to parse body worn request metadata. {ex.Message}. {ex.InnerException?.Message}");
                return null;
            }
        }

        public string ReadRequestHeaders(HttpListenerRequest request)
        {
            // Writes one "name : value" line per header after a leading "Metadata: ". The
            // authentication key and token headers are skipped so that credentials do not end up
            // in the dump.
            var headers = new StringBuilder("Metadata: ");
  
            foreach (string varItem in request.Headers.AllKeys)
            {
                if (!varItem.Equals(AuthenticationKey, StringComparison.OrdinalIgnoreCase) && !varItem.Equals(AuthenticationToken, StringComparison.OrdinalIgnoreCase))
                {
                    headers.AppendLine(varItem + " : " + request.Headers[varItem]);
                }
            }

            return headers.ToString();
        }

        public IEnumerable<string> GetObjectPartsFromUrl(string rawRequest, bool keepContainer = false)
        {
            // The gateway prefix is removed first because it contains the shorter prefix. In the
            // other order, "/ralnono/bodyworn/v1.0/Bodyworn/devices/X1" would become
            // "/ralnono/bodyworndevices/X1". In this order, "/v1.0/Bodyworn/devices/X1" splits
            // into ["devices","X1"], and the default skip of the container segment leaves ["X1"].
            return rawRequest.Replace(ApiGatewayBodyWornUrl, string.Empty).Replace(BodyWornUrl,string.Empty).Split('/').Skip(!keepContainer ? 1 : 0);
        }

        private SwiftObjectDto GetObjectDtoFromRequest(HttpListenerRequest request, SwiftFileType fileType, SwiftObjectType objectType)
        {
            var description = string.Empty;
            RalnonoBookmarkDto ralnono = null;
            IReadOnlyList<RecordingEventDto> recordingEvents = null;

            // Bookmark objects carry a plain-text description, Ralnono bookmarks carry a JSON
            // object, and recording events carry a JSON array. For other object types, Description
            // stays empty and the other two stay null.
            if (objectType == SwiftObjectType.Bookmark)
            {
                description = ReadTextStreamFromRequest(request);
            }

            if (objectType == SwiftObjectType.RalnonoBookmark)
            {
                ralnono = ReadJsonStreamFromRequest<RalnonoBookmarkDto>(request);
            }
            if (objectType == SwiftObjectType.RecordingEvents)
            {
                recordingEvents = ReadJsonStreamFromRequest<List<RecordingEventDto>>(request);
            }

            // FileName is the first part after the container. Each time header falls back to
            // DateTime.MinValue when it is missing or cannot be parsed, and a parsed time is
            // adjusted to UTC.
            return new SwiftObjectDto
            {
                FileType = fileType,
                ObjectType = objectType,
                FileName = this.GetObjectPartsFromUrl(request.RawUrl).FirstOrDefault(),
                RequestStream = request.InputStream,
                ContentType = request.ContentType,
                StartTimeIso = DateTime.TryParse(request.Headers["X-Object-Meta-Starttimeiso"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var sTimeIso) ? sTimeIso : DateTime.MinValue,
                StopTimeIso = DateTime.TryParse(request.Headers["X-Object-Meta-Stoptimeiso"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var eTimeIso) ? eTimeIso : DateTime.MinValue,
                StartTime = DateTime.TryParse(request.Headers["X-Object-Meta-Starttime"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var sTime) ? sTime : DateTime.MinValue,
                StopTime = DateTime.TryParse(request.Headers["X-Object-Meta-Stoptime"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var eTime) ? eTime : DateTime.MinValue,
                Metadata = ReadNonRecordingInputStreamFromRequest(request, fileType),
                CategoryName = WebUtility.UrlDecode(request.Headers["X-Object-Meta-Categoryname"]),
                CategoryId = WebUtility.UrlDecode(request.Headers["X-Object-Meta-Categoryid"]),
                Description = description,
                Tags = WebUtility.UrlDecode(request.Headers["X-Object-Meta-Tags"]),
                RalnonoBookmark = ralnono,
                RecordingEvents = recordingEvents
            };
        }

        private static SwiftAuthenticationDto GetAuthenticationDtoFromRequest(HttpListenerRequest request)
        {
            // Credentials are copied straight from the X-Auth-User, X-Auth-Key and X-Auth-Token
            // headers. A missing header gives null.
            return new SwiftAuthenticationDto
            {
                UserName = request.Headers["X-Auth-User"],
                Password = request.Headers["X-Auth-Key"],
                Token = request.Headers["X-Auth-Token"]
            };
        }

        private SwiftContainerDto GetContainerDtoFromRequest(HttpListenerRequest request)
        {
            // For the "devices" container, the segment after the container is the camera serial
            // number; other containers take it from the container header. For example,
            // "/v1.0/Bodyworn/devices/X1" gives serial "X1".
            var containerName = GetContainerNameFromUrl(request.RawUrl, out var objectId);
            var bwcSerialNumber = containerName.Equals("devices", StringComparison.OrdinalIgnoreCase)
                ? objectId
                : request.Headers["X-Container-Meta-Bwcserialnumber"];
            // The object-level model header wins. The container-level model header is used only
            // when the object-level one is null or empty.
            var model = request.Headers["X-Object-Meta-Model"];

            if (string.IsNullOrEmpty(model))
            {
                model = request.Headers["X-Container-Meta-Bwcmodel"];
            }

            // Most fields pass through DecodeObjectName, so a missing header becomes an empty
            // string rather than null. UserName and DeviceName both come from the same name
            // header. IsActive is true only for "true" in any casing.
            return new SwiftContainerDto
            {
                RecordingContainerId = containerName,
                UserId = GetUserId(request, containerName),
                UserName = DecodeObjectName(request.Headers["X-Object-Meta-Name"]),
                DeviceName = DecodeObjectName(request.Headers["X-Object-Meta-Name"]),
                BwcModel = DecodeObjectName(model),
                BwcSerialNumber = DecodeObjectName(bwcSerialNumber),
                Category = DecodeObjectName(request.Headers["X-Container-Meta-Category"]),
                ScuSerialNumber = DecodeObjectName(request.Headers["X-Container-Meta-Scuserialnumber"]),
                Transferred = DecodeObjectName(request.Headers["X-Container-Meta-Transferred"]),
                Trigger = DecodeObjectName(request.Headers["X-Container-Meta-Trigger"]),
                TriggerOn = DecodeObjectName(request.Headers["X-Container-Meta-Triggeron"]),
                TriggerOff = DecodeObjectName(request.Headers["X-Container-Meta-Triggeroff"]),
                TriggerOnTime = TryParseEpochToDateTime(request.Headers["X-Container-Meta-Triggerontime"]),
                TriggerOffTime = TryParseEpochToDateTime(request.Headers["X-Container-Meta-Triggerofftime"]),
                TriggerOnLocation = DecodeObjectName(request.Headers["X-Container-Meta-Triggeronlocation"]),
                TriggerOffLocation = DecodeObjectName(request.Headers["X-Container-Meta-Triggerofflocation"]),
                AssignedTo = DecodeObjectName(request.Headers["X-Users-Meta-AssignedTo"]),
                Status = ParseSwiftContainerStatus(request.Headers["X-Container-Meta-Status"]),
                IsActive = DecodeObjectName(request.Headers["X-Object-Meta-Active"]).Equals("true",StringComparison.OrdinalIgnoreCase),
                OriginalContainerId = DecodeObjectName(request.Headers["X-Container-Meta-Rejectedcontentoriginalcontainer"]),
                ObjectOriginalContainerId = DecodeObjectName(request.Headers["X-Object-Meta-Rejectedcontentoriginalcontainer"]),
                RejectionReason = DecodeObjectName(request.Headers["X-Container-Meta-Rejectedcontentreason"]),
                RejectedContentTime = DecodeObjectName(request.Headers["X-Container-Meta-Rejectedcontenttime"]),
            };
        }

        private string GetUserId(HttpListenerRequest request, string recordingContainerId)
        {
            // For the "users" container, in any casing, the user ID is the segment after the
            // container. Otherwise it comes from the container header and is null when that header
            // is missing.
            if (recordingContainerId.ToLower(CultureInfo.CurrentCulture).Equals("users", StringComparison.Ordinal))
            {
                return this.GetObjectPartsFromUrl(request.RawUrl).FirstOrDefault();
            }

            return request.Headers["X-Container-Meta-Userid"];
        }

        private static string DecodeObjectName(string name)
        {
            // Maps null or empty to an empty string and URL-decodes anything else. Callers can
            // therefore use the result directly, as in the IsActive comparison.
            return string.IsNullOrEmpty(name) ? string.Empty : WebUtility.UrlDecode(name);
        }

        private static SwiftContainerStatus ParseSwiftContainerStatus(string containerStatusStr)
        {
            // Missing and unrecognised statuses both count as InProgress. Matching ignores case,
            // so "Complete" gives TreeDone.
            if (string.IsNullOrEmpty(containerStatusStr))
            {
                return SwiftContainerStatus.InProgress;
            }

            switch (containerStatusStr.ToLower(CultureInfo.CurrentCulture))
            {
                case "complete":
                    return SwiftContainerStatus.TreeDone;

                case "complete-recording":
                    return SwiftContainerStatus.StoreRecording;

                default:
                    return SwiftContainerStatus.InProgress;
            }
        }

        private static string ReadNonRecordingInputStreamFromRequest(HttpListenerRequest request, SwiftFileType fileType)
        {
            // A JSON body is parsed into a JToken and serialized again; invalid JSON gives null.
            // GPX and text bodies are returned as read. Any other file type, recordings included,
            // returns an empty string without touching the body here.
            switch (fileType)
            {
                case SwiftFileType.Json:
                    return ReadJsonStreamFromRequest<JToken>(request)?.ToString();
                case SwiftFileType.Gpx:
                case SwiftFileType.Txt:
                    return ReadTextStreamFromRequest(request);
                default:
                    return string.Empty;
            }
        }

        private static T ReadJsonStreamFromRequest<T>(HttpListenerRequest request) where T : class
        {
            // Reads the whole body using the encoding the request declares. A JsonException is
            // logged and gives null instead of propagating.
            using (var reader = new StreamReader(request.InputStream, request.ContentEncoding))
            {
                string readStream = reader.ReadToEnd();

                try
                {
                    return JsonConvert.DeserializeObject<T>(readStream);
                }
                catch (JsonException ex)
                {
                    Log.Error($"{ex.Message}. {ex.InnerException?.Message}");
                    return null;
                }
            }
        }

        private static string ReadTextStreamFromRequest(HttpListenerRequest request)
        {
            // Always decodes the body as UTF-8, whatever encoding the request declares.
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                try
                {
                    return reader.ReadToEnd();
                }
                catch (JsonException ex)
                {
                    Log.Error($"{ex.Message}. {ex.InnerException?.Message}");
                    return null;
                }
            }
        }

        private static SwiftFileType ParseSwiftFileType(string type1, string type2)
        {
            // Matching is exact and case-sensitive, with or without a leading dot, so "mkv" and
            // ".mkv" map to Recording while "MKV" gives NaN.
            switch (!string.IsNullOrEmpty(type1) ? type1 : type2)
            {
                case "mkv":
                case ".mkv":
                    return SwiftFileType.Recording;
                case "gpx":
                case ".gpx":
                    return SwiftFileType.Gpx;
                case "json":
                case ".json":
                    return SwiftFileType.Json;
                case "AuditLog":
                case ".AuditLog":
                    return SwiftFileType.Gpx;
                case "txt":
                case ".txt":
                    return SwiftFileType.Txt;
                default:
                    return SwiftFileType.NaN;
            }
        } 

        private static SwiftObjectType ParseSwiftObjectType(IList<string> objectParts)
        {
            // Takes the last part up to its first underscore, so "bookmark_123" gives Bookmark. An
            // empty part list or any other prefix gives NaN.
            return (objectParts.IsEmpty() ?
                string.Empty :
                objectParts.Last().Split('_').First()) switch
            {
                Bookmark => SwiftObjectType.Bookmark,
                RalnonoBookmark => SwiftObjectType.RalnonoBookmark,
                RecordingEvents => SwiftObjectType.RecordingEvents,
                _ => SwiftObjectType.NaN
            };
        }

        private string GetContainerNameFromUrl(string url, out string objectId)
        {
            // The container segment is kept here. The first part is the container name, and the
            // second part, if there is one, is returned as objectId; otherwise objectId is an
            // empty string.
            var urlParts = this.GetObjectPartsFromUrl(url, true).ToList();
            objectId = urlParts.Count > 1 ? urlParts[1] : "";
            return urlParts.FirstOrDefault();
        }

        private static DateTime TryParseEpochToDateTime(string epochTime)
        {
            // A missing or non-numeric epoch header gives DateTime.MinValue.
            if (!long.TryParse(epochTime, out var longEpochTime))
            {
                return DateTime.MinValue;
            }
            return TryParseEpochToDateTime(longEpochTime);
        }

        private static DateTime TryParseEpochToDateTime(long epochTime)
        {
            // The value counts seconds from the Unix epoch in UTC, so 3600 is one hour after the
            // epoch. A value outside DateTime's range makes AddSeconds throw
            // ArgumentOutOfRangeException.
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(epochTime);
        }
    }
}
