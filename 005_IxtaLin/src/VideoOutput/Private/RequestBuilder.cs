/*
 * Builds the query parameter sets for the video output CGI requests, with a get and set pair per
 * setting plus schema-version, supported and active-mode queries. Every method except the
 * schema-versions query carries schemaversion=1.3. Get methods return the shared static collection
 * directly, while set methods create a new collection, copy that entry in, then add the setting's
 * own values. Int values use the invariant culture and booleans become lowercase true/false, so
 * the text never depends on the machine's culture. Only quad view and rotation check their
 * arguments.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using Telvonex.Core.Contracts;
using IxtaLin.Cgi.Private;

namespace IxtaLin.VideoOutput.Private
{
    internal class RequestBuilder : IRequestBuilder
    {
        private const string SchemaVersion = "1.3";

        /// <summary>
        /// Get methods return this instance as-is, so any change a caller makes to a returned
        /// collection would carry into every later request that uses it.
        /// </summary>
        private static readonly System.Collections.Specialized.NameValueCollection SchemaVersionParameter = new System.Collections.Specialized.NameValueCollection { { "schemaversion", SchemaVersion } };

        /// <summary>
        /// This call asks for the schema versions themselves, so it sends no schemaversion and
        /// returns a fresh empty collection.
        /// </summary>
        public System.Collections.Specialized.NameValueCollection MakeGetSchemaVersionsCgiParameters()
        {
            return new System.Collections.Specialized.NameValueCollection();
        }

        public System.Collections.Specialized.NameValueCollection MakeGetVideoSourcesCgiParameters()
        {
            return SchemaVersionParameter;
        }

        public System.Collections.Specialized.NameValueCollection MakeSetVideoSourceCgiParameters(int id)
        {
            // Putting a NameValueCollection inside the initializer calls Add(NameValueCollection),
            // which copies its schemaversion entry into the new collection and leaves the shared
            // instance unchanged.
            return new System.Collections.Specialized.NameValueCollection
            {
                SchemaVersionParameter,
                { "id", ToStringInvariant(id) }
            };
        }

        public System.Collections.Specialized.NameValueCollection MakeGetMirroringCgiParameters()
        {
            return SchemaVersionParameter;
        }

        public System.Collections.Specialized.NameValueCollection MakeSetMirroringCgiParameters(bool enabled)
        {
            return new System.Collections.Specialized.NameValueCollection
            {
                SchemaVersionParameter,
                { "mirroringenabled", ToLowerStringInvariant(enabled) }
            };
        }

        public System.Collections.Specialized.NameValueCollection MakeGetSequenceCgiParameters()
        {
            return SchemaVersionParameter;
        }

        /// <summary>
        /// Ids and durations go out as two parallel comma-separated lists in list order, so
        /// position i in each belongs to the same entry. For example, (1, 10) and (2, 20) give
        /// id=1,2 and duration=10,20. An empty list gives two empty values.
        /// </summary>
        public System.Collections.Specialized.NameValueCollection MakeSetSequenceCgiParameters(IReadOnlyList<VideoSourceSequenceDuration> videoSourceSequenceDurations)
        {
            return new System.Collections.Specialized.NameValueCollection
            {
                SchemaVersionParameter,
                { "id", string.Join(",", videoSourceSequenceDurations.Select(sd => sd.Id)) },
                { "duration", string.Join(",", videoSourceSequenceDurations.Select(sd => sd.Duration)) }
            };
        }

        public System.Collections.Specialized.NameValueCollection MakeGetQuadViewCgiParameters()
        {
            return SchemaVersionParameter;
        }

        public System.Collections.Specialized.NameValueCollection MakeSetQuadViewCgiParameters(IReadOnlyList<uint> videoSourceIds)
        {
            // Exactly four source ids are accepted, and they are sent in list order, for example
            // id=1,2,3,4.
            Parameter.Requires(videoSourceIds.Count == 4);
            return new System.Collections.Specialized.NameValueCollection
            {
                SchemaVersionParameter,
                { "id", string.Join(",", videoSourceIds) }
            };
        }

        public System.Collections.Specialized.NameValueCollection MakeGetRotationCgiParameters()
        {
            return SchemaVersionParameter;
        }

        public System.Collections.Specialized.NameValueCollection MakeSetRotationCgiParameters(int rotationDegrees)
        {
            // Negative degrees are rejected. Values above 360 are reduced modulo 360, but 360
            // itself is sent unchanged: 450 becomes 90, 720 becomes 0 and 360 stays 360.
            Parameter.Requires(rotationDegrees >= 0);
            return new System.Collections.Specialized.NameValueCollection
            {
                SchemaVersionParameter,
                { "rotation", ToStringInvariant(rotationDegrees > 360 ? rotationDegrees % 360 : rotationDegrees) }
            };
        }

        public System.Collections.Specialized.NameValueCollection MakeGetTextOverlayCgiParameters()
        {
            return SchemaVersionParameter;
        }

        /// <summary>
        /// Only the selected values are sent, and the overlay's Available lists are not part of the
        /// request. Colors and position use their own ToString(), and the text goes out as given
        /// under the key string.
        /// </summary>
        public System.Collections.Specialized.NameValueCollection MakeSetTextOverlayCgiParameters(TextOverlay overlay)
        {
            return new System.Collections.Specialized.NameValueCollection
            {
                SchemaVersionParameter,
                { "bgcolor", overlay.SelectedBackgroundColor.ToString() },
                { "clockenabled", ToLowerStringInvariant(overlay.ClockEnabled) },
                { "color", overlay.SelectedTextColor.ToString() },
                { "dateenabled", ToLowerStringInvariant(overlay.DateEnabled) },
                { "position", overlay.Position.ToString() },
                { "string",  overlay.OverlayText },
                { "textenabled", ToLowerStringInvariant(overlay.TextEnabled) }
            };
        }

        public System.Collections.Specialized.NameValueCollection MakeGetImageOverlayCgiParameters()
        {
            return SchemaVersionParameter;
        }

        public System.Collections.Specialized.NameValueCollection MakeSetImageOverlayCgiParameters(ImageOverlay overlay)
        {
            return new System.Collections.Specialized.NameValueCollection
            {
                SchemaVersionParameter,
                { "enabled", ToLowerStringInvariant(overlay.Enabled) },
                { "xpos", ToStringInvariant(overlay.XPosition) },
                { "ypos", ToStringInvariant(overlay.YPosition) },
                { "overlayPath", overlay.ImagePath }
            };
        }

        public System.Collections.Specialized.NameValueCollection MakeGetSourceSettingsEnabledCgiParameters()
        {
            return SchemaVersionParameter;
        }

        public System.Collections.Specialized.NameValueCollection MakeSetSourceSettingsEnabledCgiParameters(int id, bool enabled)
        {
            return new System.Collections.Specialized.NameValueCollection
            {
                SchemaVersionParameter,
                { "id", ToStringInvariant(id) },
                { "enabled", ToLowerStringInvariant(enabled) }
            };
        }

        public System.Collections.Specialized.NameValueCollection MakeGetSupportedCgiParameters()
        {
            return SchemaVersionParameter;
        }

        public System.Collections.Specialized.NameValueCollection MakeGetActiveModeCgiParameters()
        {
            return SchemaVersionParameter;
        }

        [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "At no point will we need to make a round trip.This warning is for ToLowerInvariant, which fires due to the possibility of not being able to convert back to the original text properly")]
        public System.Collections.Specialized.NameValueCollection MakeSetActiveModeCgiParameters(VideoOutputMode outputMode)
        {
            // The mode name is lowercased with the invariant culture, so the result does not
            // follow the current culture's casing rules.
            return new System.Collections.Specialized.NameValueCollection
            {
                SchemaVersionParameter,
                { "mode", outputMode.ToString().ToLowerInvariant() }
            };
        }

        private static string ToStringInvariant(int i)
        {
            return i.ToString(CultureInfo.InvariantCulture);
        }
        
        /// <summary>
        /// Returns literal lowercase text, because bool.ToString() would give True or False.
        /// </summary>
        private static string ToLowerStringInvariant(bool enabledValue)
        {
            return enabledValue ? "true" : "false";
        }
    }
}
