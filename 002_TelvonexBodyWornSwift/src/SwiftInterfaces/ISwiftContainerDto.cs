namespace Telvonex.BodyWorn.Swift.SwiftInterfaces
{
    using System;

    /// <summary>
    /// Swift container DTO interface.
    /// Since this is not part of IDL, it has been implemented as an interface following the Swift SDK code without polluting the IDL base class
    /// </summary>
    public interface ISwiftContainerDto
    {
        /// <summary>
        /// Get or set the RecordingContainerId
        /// </summary>
        string RecordingContainerId { get; set; }

        /// <summary>
        /// Get or set the UserId
        /// </summary>
        string UserId { get; set; }

        /// <summary>
        /// Get or set the UserName
        /// </summary>
        string UserName { get; set; }

        /// <summary>
        /// Get or set the DeviceName
        /// </summary>
        string DeviceName { get; set; }

        /// <summary>
        /// Get or set the BwcSerialNumber
        /// </summary>
        string BwcSerialNumber { get; set; }

        /// <summary>
        /// Get or set the BwcModel
        /// </summary>
        string BwcModel { get; set; }

        /// <summary>
        /// Get or set the Category
        /// </summary>
        string Category { get; set; }

        /// <summary>
        /// Get or set the ScuSerialNumber
        /// </summary>
        string ScuSerialNumber { get; set; }

        /// <summary>
        /// Get or set the Transferred
        /// </summary>
        string Transferred { get; set; }

        /// <summary>
        /// Get or set the Trigger
        /// </summary>
        string Trigger { get; set; }

        /// <summary>
        /// Get or set the TriggerOnTime
        /// </summary>
        DateTime TriggerOnTime { get; set; }

        /// <summary>
        /// Get or set the TriggerOffTime
        /// </summary>
        DateTime TriggerOffTime { get; set; }

        /// <summary>
        /// Get or set the TriggerOn
        /// </summary>
        string TriggerOn { get; set; }

        /// <summary>
        /// Get or set the TriggerOff
        /// </summary>
        string TriggerOff { get; set; }

        /// <summary>
        /// Get or set the TriggerOnLocation
        /// </summary>
        string TriggerOnLocation { get; set; }

        /// <summary>
        /// Get or set the TriggerOffLocation
        /// </summary>
        string TriggerOffLocation { get; set; }

        /// <summary>
        /// Get or set the AssignedTo
        /// </summary>
        string AssignedTo { get; set; }

        /// <summary>
        /// Get or set the Status
        /// </summary>
        SwiftContainerStatus Status { get; set; }

        /// <summary>
        /// Get or set the IsActive
        /// </summary>
        bool IsActive { get; set; }

        /// <summary>
        /// Get or set the OriginalContainerId
        /// </summary>
        string OriginalContainerId { get; set; }

        /// <summary>
        /// Get or set the RejectionReason
        /// </summary>
        string RejectionReason { get; set; }

        /// <summary>
        /// Get or set the  ObjectOriginalContainerId
        /// </summary>
        string ObjectOriginalContainerId { get; set; }

        /// <summary>
        /// Get or set the RejectedContentTime
        /// </summary>
        string RejectedContentTime { get; set; }
    }
}
