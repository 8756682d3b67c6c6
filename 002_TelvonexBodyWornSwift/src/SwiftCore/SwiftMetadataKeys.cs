/*
 * Collects the HTTP header names that carry Swift request metadata: object metadata, container
 * metadata and the authentication exchange. Object and container keys mostly follow the OpenStack
 * Swift X-Object-Meta- and X-Container-Meta- prefixes, while a few keys here use other prefixes.
 * HTTP header names compare case-insensitively, so lower-case tails such as Stoptime still match
 * senders that use other casing.
 */
namespace Telvonex.BodyWorn.Swift.SwiftCore
{
    public static class SwiftMetadataKeys
    {
        /// <summary>
        /// Each time has a plain key and an Iso key. They are separate headers, and neither is
        /// derived from the other here.
        /// </summary>
        public const string MetadataStopTime = "X-Object-Meta-Stoptime";
        public const string MetadataStartTime = "X-Object-Meta-Starttime";
        public const string MetadataStopTimeIso = "X-Object-Meta-Stoptimeiso";
        public const string MetadataStartTimeIso = "X-Object-Meta-Starttimeiso";
        public const string MetadataObjectFileType = "X-Object-Meta-Filetype";
        public const string MetadataContainerType = "X-Object-Meta-Containertype";
        public const string MetadataBwcModel = "X-Object-Meta-Model";
        public const string MetadataName = "X-Object-Meta-Name";
        public const string MetadataActive = "X-Object-Meta-Active";
        public const string BookmarkCategoryName = "X-Object-Meta-Categoryname";
        public const string BookmarkCategoryId = "X-Object-Meta-Categoryid";
        public const string BookmarkTags = "X-Object-Meta-Tags";
        /// <summary>
        /// Unlike the object metadata keys above, these three lack the Meta- segment, so filtering
        /// headers by the X-Object-Meta- prefix does not pick them up.
        /// </summary>
        public const string CameraRequireLicense = "X-Object-RequireLicense";
        public const string RecordingTrigger = "X-Object-RecordingTrigger";
        public const string QualityLevel = "X-Object-QualityLevel";
        /// <summary>
        /// Uses an X-Users-Meta- prefix, distinct from both the object and the container prefixes.
        /// </summary>
        public const string MetadataAssignedTo = "X-Users-Meta-AssignedTo";
        /// <summary>
        /// X-Auth-User and X-Auth-Key are the request headers of Swift 1.0 style authentication.
        /// X-Auth-Token and X-Storage-Url are the headers such an exchange returns.
        /// </summary>
        public const string MetadataAuthenticationKey = "X-Auth-Key";
        public const string MetadataAuthenticationUser = "X-Auth-User";
        public const string MetadataAuthenticationToken = "X-Auth-Token";
        public const string MetadataAuthenticationUrl = "X-Storage-Url";
        /// <summary>
        /// Container-level keys: status, owner, trigger on/off details with times and locations,
        /// serial numbers and the transferred flag travel as X-Container-Meta- headers.
        /// </summary>
        public const string MetadataStatus = "X-Container-Meta-Status";
        public const string MetadataUserId = "X-Container-Meta-Userid";
        public const string MetadataTrigger = "X-Container-Meta-Trigger";
        public const string MetadataCategory = "X-Container-Meta-Category";
        public const string MetadataContainerBwcModel = "X-Container-Meta-Bwcmodel";
        public const string MetadataTriggerOn = "X-Container-Meta-Triggeron";
        public const string MetadataTriggerOff = "X-Container-Meta-Triggeroff";
        public const string MetadataTransferred = "X-Container-Meta-Transferred";
        public const string MetadataTriggerOnTime = "X-Container-Meta-Triggerontime";
        public const string MetadataTriggerOffTime = "X-Container-Meta-Triggerofftime";
        public const string MetadataScuSerialNumber = "X-Container-Meta-Scuserialnumber";
        public const string MetadataBwcSerialNumber = "X-Container-Meta-Bwcserialnumber";
        public const string MetadataTriggerOnLocation = "X-Container-Meta-Triggeronlocation";
        public const string MetadataTriggerOffLocation = "X-Container-Meta-Triggerofflocation";
        /// <summary>
        /// The original-container key exists in a container form and an object form with the same
        /// tail, so a reader must choose the prefix for the level it handles.
        /// </summary>
        public const string MetadataOriginalContainerId = "X-Container-Meta-Rejectedcontentoriginalcontainer";
        public const string MetadataObjectOriginalContainerId = "X-Object-Meta-Rejectedcontentoriginalcontainer";
        public const string MetadataRejectionReason = "X-Container-Meta-Rejectedcontentreason";
        public const string MetadataRejectedContentTime = "X-Container-Meta-Rejectedcontenttime";
    }
}
