/*
 * Holds the container-level metadata of one request as settable properties, which
 * SwiftContextParser fills from container, object and user headers. Most string values are
 * URL-decoded, and a missing header becomes an empty string. The trigger times are UTC DateTimes
 * converted from epoch seconds, and Status is parsed into an enum.
 */
using Telvonex.BodyWorn.Swift.SwiftInterfaces;
using System;

namespace Telvonex.BodyWorn.Swift.SwiftCore
{
    internal class SwiftContainerDto : ISwiftContainerDto
    {
        public string RecordingContainerId { get; set; }

        public string UserId { get; set; }

        public string UserName { get; set; }

        public string DeviceName { get; set; }

        public string BwcSerialNumber { get; set; }

        public string BwcModel { get; set; }

        public string Category { get; set; }

        public string ScuSerialNumber { get; set; }

        public string Transferred { get; set; }

        public string Trigger { get; set; }
        /// <summary>
        /// Is DateTime.MinValue when the header is missing or is not an integer.
        /// </summary>
        public DateTime TriggerOnTime { get; set; }

        public DateTime TriggerOffTime { get; set; }

        public string TriggerOn { get; set; }

        public string TriggerOff { get; set; }

        public string TriggerOnLocation { get; set; }

        public string TriggerOffLocation { get; set; }

        public string AssignedTo { get; set; }

        public SwiftContainerStatus Status { get; set; }

        public bool IsActive { get; set; }

        public string OriginalContainerId { get; set; }

        public string RejectionReason { get; set; }

        public string ObjectOriginalContainerId { get; set; }

        public string RejectedContentTime { get; set; }
    }
}
