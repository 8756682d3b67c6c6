/*
 * Holds the object-level data parsed from one request: file and object type, file name, the
 * request's input stream, and four times that are DateTime.MinValue when missing. It also holds
 * category, tags and description, plus the JSON-decoded bookmark or recording events, each set
 * only for its object type.
 */
using Telvonex.BodyWorn.Swift.SwiftInterfaces;
using System;
using System.Collections.Generic;
using System.IO;

namespace Telvonex.BodyWorn.Swift.SwiftCore
{
    internal class SwiftObjectDto : ISwiftObjectDto
    {
        public SwiftFileType FileType { get; set; }
        public SwiftObjectType ObjectType { get; set; }
        public String FileName { get; set; }
        public string Metadata { get; set; }
        public Stream RequestStream { get; set; }
        public string ContentType { get; set; }
        public DateTime StartTimeIso { get; set; }
        public DateTime StopTimeIso { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime StopTime { get; set; }
        public String CategoryName { get; set; }
        public string Description { get; set; }
        public string CategoryId { get; set; }
        public string Tags { get; set; }
        public RalnonoBookmarkDto RalnonoBookmark { get; set; }
        public IReadOnlyList<RecordingEventDto> RecordingEvents { get; set; }
    }
}
