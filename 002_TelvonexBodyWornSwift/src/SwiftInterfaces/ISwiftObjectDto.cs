namespace Telvonex.BodyWorn.Swift.SwiftInterfaces
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using Telvonex.BodyWorn.Swift.SwiftCore;

    /// <summary>
    /// The Swift object DTO interface.
    /// Since this is not part of IDL, it have been implemented as an interface following the Swift SDK code without polluting the IDL base class
    /// </summary>
    public interface ISwiftObjectDto
    {
        /// <summary>
        /// Get or set the file type.
        /// </summary>
        SwiftFileType FileType { get; set; }

        /// <summary>
        /// Get or set the object type.
        /// </summary>
        SwiftObjectType ObjectType { get; set; }

        /// <summary>
        /// Get or set file name.
        /// </summary>
        string FileName { get; set; }

        /// <summary>
        /// Get or set the metadata.
        /// </summary>
        string Metadata { get; set; }

        /// <summary>
        /// Get or set the request stream.
        /// </summary>
        Stream RequestStream { get; set; }

        /// <summary>
        /// Get or set the content type.
        /// </summary>
        string ContentType { get; set; }

        /// <summary>
        /// Get or set the ISO start of the time range.
        /// </summary>
        DateTime StartTimeIso { get; set; }

        /// <summary>
        /// Get or set the ISO end of the time range.
        /// </summary>
        DateTime StopTimeIso { get; set; }

        /// <summary>
        /// Get or set the current date time when the ISO format is not used of the time range.
        /// </summary>
        DateTime StartTime { get; set; }

        /// <summary>
        /// Get or set the current date time when the ISO format is not used of the time range.
        /// </summary>
        DateTime StopTime { get; set; }

        /// <summary>
        /// Get or set the category for the recording when no RALNONO information is available.
        /// </summary>
        string CategoryName { get; set; }

        /// <summary>
        /// Get or set the category id for the recording when no RALNONO information is available.
        /// </summary>
        string CategoryId { get; set; }

        /// <summary>
        /// Get or set the description of the object.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Gets or sets the tags in the format "key1=value1, key2=value2".
        /// </summary>
        string Tags { get; set; }

        /// <summary>
        /// Get or set the RALNONO Bookmark info.
        /// </summary>
        RalnonoBookmarkDto RalnonoBookmark { get; set; }

        /// <summary>
        /// Get or sets the recording events info.
        /// </summary>
        IReadOnlyList<RecordingEventDto> RecordingEvents { get; set; }
    }
}
