/*
 * Builds dotted parameter-name strings for a tree of property groups. Each nested group class
 * stores a root prefix made of its parent's root, its own segment and a trailing dot, and each
 * string property appends one leaf name to that prefix. Callers navigate by chaining getters, and
 * each getter constructs a fresh child object from the current root, so a path such as
 * Image.I(0).H264.Resolution builds its name one segment at a time. Indexed groups take either a
 * non-negative number, which gets a letter prefix, or a wildcard, which inserts a bare asterisk.
 * The only state is these immutable root strings, so objects can be created in any order.
 */
using System;
using Telvonex.Core.Contracts;

namespace IxtaLin
{
    public static partial class Parameters
    {
        public partial class _Properties
        {
            public partial class _API
            {
                // Action to find _Properties.API.RTP
                public _API._RTP RTP
                {
                    // Constructs a new _API._RTP from this _API object's root on every read, so
                    // the child prefix is that root plus RTP and a dot. Nothing is cached, so two
                    // reads give two distinct objects that produce equal strings.
                    get { return new _API._RTP(this.root); }
                }

                // Action to find _Properties.API.Decoder
                public _API._Decoder Decoder
                {
                    // Returns _API._Decoder, not _Audio._Decoder. The qualified type name matters
                    // because both nested classes are called _Decoder, and each appends Decoder to
                    // a different parent prefix.
                    get { return new _API._Decoder(this.root); }
                }

                /// <summary>
                /// Group for names under the HTTP segment. Like the other group classes here, it
                /// holds one immutable prefix and only concatenates strings, so instances can be
                /// shared or thrown away freely.
                /// </summary>
                public class _HTTP
                {
                    /// <summary>
                    /// Always ends in a dot because the constructor's format string adds one, so
                    /// the leaf getters append a bare name with no separator of their own.
                    /// </summary>
                    private readonly string root;

                    /// <summary>
                    /// Appends HTTP and a dot to the parent prefix: for parentRoot P.API. the root
                    /// becomes P.API.HTTP. with its trailing dot. A null parentRoot is formatted by
                    /// string.Format as empty text, giving HTTP followed by a dot.
                    /// </summary>
                    internal _HTTP(string parentRoot) { this.root = string.Format("{0}HTTP.", parentRoot); }

                    // Action to find _Properties.API.HTTP.AdminPath
                    public string AdminPath
                    {
                        // Concatenates afresh on each call; with root P.API.HTTP. the result is
                        // P.API.HTTP.AdminPath.
                        get { return this.root + "AdminPath"; }
                    }

                    // Action to find _Properties.API.HTTP.Version
                    public string Version
                    {
                        // The leaf Version recurs in many groups in this file, and only the prefix
                        // tells them apart, for example P.API.HTTP.Version against
                        // P.API.RTSP.Version.
                        get { return this.root + "Version"; }
                    }
                }

                /// <summary>
                /// Single-leaf group for the AccessControl segment; its one name is Platform under
                /// this prefix.
                /// </summary>
                public class _AccessControl
                {
                    private readonly string root;

                    /// <summary>
                    /// Given P.API. this sets the root to P.API.AccessControl. with a trailing dot,
                    /// ready for leaf concatenation.
                    /// </summary>
                    internal _AccessControl(string parentRoot) { this.root = string.Format("{0}AccessControl.", parentRoot); }

                    // Action to find _Properties.API.AccessControl.Platform
                    public string Platform
                    {
                        // Yields the parent prefix followed by AccessControl.Platform, for example
                        // P.API.AccessControl.Platform.
                        get { return this.root + "Platform"; }
                    }
                }

                /// <summary>
                /// Group for names under the Browser segment, holding three leaf names that share
                /// one prefix.
                /// </summary>
                public class _Browser
                {
                    private readonly string root;

                    /// <summary>
                    /// Sets the root to the parent prefix plus Browser and a dot. The same parent
                    /// passed here and to _HTTP gives sibling prefixes that differ only in this
                    /// segment.
                    /// </summary>
                    internal _Browser(string parentRoot) { this.root = string.Format("{0}Browser.", parentRoot); }

                    // Action to find _Properties.API.Browser.Language
                    public string Language
                    {
                        // Browser.Language here and System.Language in _System share the leaf but
                        // not the prefix, so the two names never collide.
                        get { return this.root + "Language"; }
                    }

                    // Action to find _Properties.API.Browser.RootPwdSetValue
                    public string RootPwdSetValue
                    {
                        // Returns only the name string RootPwdSetValue under the Browser prefix;
                        // this class reads and stores no value.
                        get { return this.root + "RootPwdSetValue"; }
                    }

                    // Action to find _Properties.API.Browser.UserGroup
                    public string UserGroup
                    {
                        // Yields the Browser prefix followed by UserGroup.
                        get { return this.root + "UserGroup"; }
                    }
                }

                /// <summary>
                /// Group whose segment and only leaf are both ClientNotes, a doubled pattern that
                /// many classes in this file repeat.
                /// </summary>
                public class _ClientNotes
                {
                    private readonly string root;

                    /// <summary>
                    /// For parent P.API. the root becomes P.API.ClientNotes. with a trailing dot.
                    /// </summary>
                    internal _ClientNotes(string parentRoot) { this.root = string.Format("{0}ClientNotes.", parentRoot); }

                    // Action to find _Properties.API.ClientNotes.ClientNotes
                    public string ClientNotes
                    {
                        // Because the leaf repeats the segment, the word appears twice:
                        // P.API.ClientNotes.ClientNotes. Dropping either copy would give a
                        // different name.
                        get { return this.root + "ClientNotes"; }
                    }
                }

                /// <summary>
                /// Group for the Metadata segment with two leaves.
                /// </summary>
                public class _Metadata
                {
                    private readonly string root;

                    /// <summary>
                    /// Builds the Metadata prefix from the parent's root and a trailing dot.
                    /// </summary>
                    internal _Metadata(string parentRoot) { this.root = string.Format("{0}Metadata.", parentRoot); }

                    // Action to find _Properties.API.Metadata.Metadata
                    public string Metadata
                    {
                        // A doubled name again: the prefix ends in Metadata. and the leaf is
                        // Metadata, so the result ends in Metadata.Metadata.
                        get { return this.root + "Metadata"; }
                    }

                    // Action to find _Properties.API.Metadata.Version
                    public string Version
                    {
                        // Yields the Metadata prefix plus Version.
                        get { return this.root + "Version"; }
                    }
                }

                /// <summary>
                /// Single-leaf group for OnScreenControls.
                /// </summary>
                public class _OnScreenControls
                {
                    private readonly string root;

                    /// <summary>
                    /// Appends OnScreenControls and a dot to the parent prefix.
                    /// </summary>
                    internal _OnScreenControls(string parentRoot) { this.root = string.Format("{0}OnScreenControls.", parentRoot); }

                    // Action to find _Properties.API.OnScreenControls.OnScreenControls
                    public string OnScreenControls
                    {
                        // The result ends in OnScreenControls.OnScreenControls, the segment
                        // followed by a leaf of the same name.
                        get { return this.root + "OnScreenControls"; }
                    }
                }

                /// <summary>
                /// _API._RTSP is a different class from _WebSocket._RTSP further down. Both append
                /// RTSP, but to different parents, so their names differ by the WebSocket segment.
                /// </summary>
                public class _RTSP
                {
                    private readonly string root;

                    /// <summary>
                    /// For parent P.API. the root becomes P.API.RTSP. with a trailing dot.
                    /// </summary>
                    internal _RTSP(string parentRoot) { this.root = string.Format("{0}RTSP.", parentRoot); }

                    // Action to find _Properties.API.RTSP.AdjustableStreamSettings
                    public string AdjustableStreamSettings
                    {
                        // For that root this yields P.API.RTSP.AdjustableStreamSettings.
                        get { return this.root + "AdjustableStreamSettings"; }
                    }

                    // Action to find _Properties.API.RTSP.RTSPAuth
                    public string RTSPAuth
                    {
                        // The segment and the leaf both start with RTSP but are kept apart by the
                        // dot, giving P.API.RTSP.RTSPAuth.
                        get { return this.root + "RTSPAuth"; }
                    }

                    // Action to find _Properties.API.RTSP.Version
                    public string Version
                    {
                        // Version under the RTSP prefix.
                        get { return this.root + "Version"; }
                    }
                }

                /// <summary>
                /// Group for WebService names. Besides two leaves it exposes a nested ONVIF group,
                /// so its names can reach two segments below this one.
                /// </summary>
                public class _WebService
                {
                    private readonly string root;

                    /// <summary>
                    /// Sets the root to the parent plus WebService and a dot; the ONVIF getter
                    /// passes this root down to its child.
                    /// </summary>
                    internal _WebService(string parentRoot) { this.root = string.Format("{0}WebService.", parentRoot); }

                    // Action to find _Properties.API.WebService.EntryService
                    public string EntryService
                    {
                        // Yields the WebService prefix plus EntryService.
                        get { return this.root + "EntryService"; }
                    }

                    // Action to find _Properties.API.WebService.WebService
                    public string WebService
                    {
                        // A doubled name: the prefix ends in WebService. and the leaf is
                        // WebService.
                        get { return this.root + "WebService"; }
                    }

                    // Action to find _Properties.API.WebService.ONVIF
                    public _WebService._ONVIF ONVIF
                    {
                        // Creates a new _ONVIF from this root on each read; with root
                        // P.API.WebService. the child's root is P.API.WebService.ONVIF. with a
                        // trailing dot.
                        get { return new _WebService._ONVIF(this.root); }
                    }

                    /// <summary>
                    /// Second-level group nested inside _WebService. The outer property named ONVIF
                    /// and the leaf named ONVIF here are different members that share a name.
                    /// </summary>
                    public class _ONVIF
                    {
                        private readonly string root;

                        /// <summary>
                        /// Appends ONVIF and a dot to the WebService prefix it receives.
                        /// </summary>
                        internal _ONVIF(string parentRoot) { this.root = string.Format("{0}ONVIF.", parentRoot); }

                        // Action to find _Properties.API.WebService.ONVIF.ONVIF
                        public string ONVIF
                        {
                            // For the example root this gives P.API.WebService.ONVIF.ONVIF, the
                            // segment followed by a leaf of the same name.
                            get { return this.root + "ONVIF"; }
                        }

                        // Action to find _Properties.API.WebService.ONVIF.Version
                        public string Version
                        {
                            // Version under the nested ONVIF prefix, three segments below the
                            // parent passed to _WebService.
                            get { return this.root + "Version"; }
                        }
                    }
                }

                /// <summary>
                /// Group for WebSocket names. It has no leaf of its own and only leads to the
                /// nested RTSP group.
                /// </summary>
                public class _WebSocket
                {
                    private readonly string root;

                    /// <summary>
                    /// Builds the WebSocket prefix; within this class only the RTSP getter reads
                    /// it.
                    /// </summary>
                    internal _WebSocket(string parentRoot) { this.root = string.Format("{0}WebSocket.", parentRoot); }

                    // Action to find _Properties.API.WebSocket.RTSP
                    public _WebSocket._RTSP RTSP
                    {
                        // Returns _WebSocket._RTSP, not _API._RTSP; the qualified name picks the
                        // nested class. Its prefix therefore includes WebSocket, as in
                        // P.API.WebSocket.RTSP. with a trailing dot.
                        get { return new _WebSocket._RTSP(this.root); }
                    }

                    /// <summary>
                    /// Nested RTSP group under WebSocket. It is distinct from _API._RTSP even
                    /// though both append the same segment.
                    /// </summary>
                    public class _RTSP
                    {
                        private readonly string root;

                        /// <summary>
                        /// Appends RTSP and a dot to the WebSocket prefix.
                        /// </summary>
                        internal _RTSP(string parentRoot) { this.root = string.Format("{0}RTSP.", parentRoot); }

                        // Action to find _Properties.API.WebSocket.RTSP.RTSP
                        public string RTSP
                        {
                            // For the example the result is P.API.WebSocket.RTSP.RTSP.
                            get { return this.root + "RTSP"; }
                        }
                    }
                }

                /// <summary>
                /// Group for SIP names with two leaves.
                /// </summary>
                public class _SIP
                {
                    private readonly string root;

                    /// <summary>
                    /// Sets the root to the parent prefix plus SIP and a dot.
                    /// </summary>
                    internal _SIP(string parentRoot) { this.root = string.Format("{0}SIP.", parentRoot); }

                    // Action to find _Properties.API.SIP.SIP
                    public string SIP
                    {
                        // A doubled name ending in SIP.SIP.
                        get { return this.root + "SIP"; }
                    }

                    // Action to find _Properties.API.SIP.Version
                    public string Version
                    {
                        // Version under the SIP prefix.
                        get { return this.root + "Version"; }
                    }
                }

                /// <summary>
                /// _API._PTZ holds only a nested Presets group. The _PTZ class nested directly in
                /// _Properties is a separate class with leaf names of its own.
                /// </summary>
                public class _PTZ
                {
                    private readonly string root;

                    /// <summary>
                    /// Builds the PTZ prefix under the API parent it is given.
                    /// </summary>
                    internal _PTZ(string parentRoot) { this.root = string.Format("{0}PTZ.", parentRoot); }

                    // Action to find _Properties.API.PTZ.Presets
                    public _PTZ._Presets Presets
                    {
                        // Creates a new _Presets from this root; with API prefix P.API. the child
                        // root becomes P.API.PTZ.Presets. with a trailing dot.
                        get { return new _PTZ._Presets(this.root); }
                    }

                    /// <summary>
                    /// Presets group nested under the API PTZ group.
                    /// </summary>
                    public class _Presets
                    {
                        private readonly string root;

                        /// <summary>
                        /// Appends Presets and a dot to the PTZ prefix.
                        /// </summary>
                        internal _Presets(string parentRoot) { this.root = string.Format("{0}Presets.", parentRoot); }

                        // Action to find _Properties.API.PTZ.Presets.Version
                        public string Version
                        {
                            // For the example this yields P.API.PTZ.Presets.Version.
                            get { return this.root + "Version"; }
                        }
                    }
                }

                /// <summary>
                /// Group reached through the RTP getter at the top of _API.
                /// </summary>
                public class _RTP
                {
                    private readonly string root;

                    /// <summary>
                    /// Appends RTP and a dot to the parent prefix it is given.
                    /// </summary>
                    internal _RTP(string parentRoot) { this.root = string.Format("{0}RTP.", parentRoot); }

                    // Action to find _Properties.API.RTP.OnvifReplayExt
                    public string OnvifReplayExt
                    {
                        // Yields the RTP prefix plus OnvifReplayExt.
                        get { return this.root + "OnvifReplayExt"; }
                    }
                }

                /// <summary>
                /// Group reached through the Decoder getter of _API. _Audio has its own _Decoder
                /// with a different leaf.
                /// </summary>
                public class _Decoder
                {
                    private readonly string root;

                    /// <summary>
                    /// Appends Decoder and a dot to the API prefix.
                    /// </summary>
                    internal _Decoder(string parentRoot) { this.root = string.Format("{0}Decoder.", parentRoot); }

                    // Action to find _Properties.API.Decoder.Decoder
                    public string Decoder
                    {
                        // The result ends in Decoder.Decoder.
                        get { return this.root + "Decoder"; }
                    }
                }
            }

            /// <summary>
            /// Audio group directly inside _Properties, with four leaves, a nested Decoder group
            /// and an indexed Source group.
            /// </summary>
            public class _Audio
            {
                private readonly string root;

                /// <summary>
                /// For a parent prefix Q. the root is Q.Audio. with a trailing dot, and every
                /// getter of this class builds on it.
                /// </summary>
                internal _Audio(string parentRoot) { this.root = string.Format("{0}Audio.", parentRoot); }

                // Action to find _Properties.Audio.Audio
                public string Audio
                {
                    // A doubled name: Q.Audio.Audio for that example.
                    get { return this.root + "Audio"; }
                }

                // Action to find _Properties.Audio.DuplexMode
                public string DuplexMode
                {
                    // Yields the Audio prefix plus DuplexMode.
                    get { return this.root + "DuplexMode"; }
                }

                // Action to find _Properties.Audio.Format
                public string Format
                {
                    // Format appears here, in _Audio._Decoder and in _AudioClip. The prefixes
                    // Q.Audio., Q.Audio.Decoder. and Q.AudioClip. keep the three names apart.
                    get { return this.root + "Format"; }
                }

                // Action to find _Properties.Audio.InputType
                public string InputType
                {
                    // Yields the Audio prefix plus InputType.
                    get { return this.root + "InputType"; }
                }

                // Action to find _Properties.Audio.Decoder
                public _Audio._Decoder Decoder
                {
                    // Creates _Audio._Decoder, qualified so it is not confused with _API._Decoder;
                    // its root becomes Q.Audio.Decoder. with a trailing dot.
                    get { return new _Audio._Decoder(this.root); }
                }

                // Action to find _Properties.Audio.Source
                public _Audio._Source Source
                {
                    // Creates a new _Source from the Audio prefix. Indexing happens one level
                    // further down, in the A members of _Source.
                    get { return new _Audio._Source(this.root); }
                }

                /// <summary>
                /// Decoder group under Audio, holding one leaf.
                /// </summary>
                public class _Decoder
                {
                    private readonly string root;

                    /// <summary>
                    /// Appends Decoder and a dot to the Audio prefix.
                    /// </summary>
                    internal _Decoder(string parentRoot) { this.root = string.Format("{0}Decoder.", parentRoot); }

                    // Action to find _Properties.Audio.Decoder.Format
                    public string Format
                    {
                        // For the example parent this yields Q.Audio.Decoder.Format.
                        get { return this.root + "Format"; }
                    }
                }

                /// <summary>
                /// Source group under Audio. It builds no names itself and only hands its prefix to
                /// indexed _A children.
                /// </summary>
                public class _Source
                {
                    private readonly string root;

                    /// <summary>
                    /// With the Audio prefix Q.Audio. the root becomes Q.Audio.Source. with a
                    /// trailing dot.
                    /// </summary>
                    internal _Source(string parentRoot) { this.root = string.Format("{0}Source.", parentRoot); }

                    // Action to find _Properties.Audio.Source.A where index >= 0
                    public _Audio._Source._A A(int index)
                    {
                        // The condition index >= 0 is passed to Parameter.Requires before the
                        // child is built, so zero is an accepted index.
                        Parameter.Requires(index >= 0, "index must be greater than or zero");
                        // Passes the decimal text of the index as the template, with no padding:
                        // index 2 gives the root Q.Audio.Source.A2. and index 10 gives
                        // Q.Audio.Source.A10.
                        return new _Audio._Source._A(this.root, index.ToString());
                    }

                    // Action to find _Properties.Audio.Source.A*
                    public _Audio._Source._A A_All
                    {
                        // Passes a literal asterisk instead of a number, so there is no index
                        // check. The _A constructor then drops the letter, giving Q.Audio.Source.*
                        // followed by a dot.
                        get { return new _Audio._Source._A(this.root, "*"); }
                    }

                    /// <summary>
                    /// One indexed Source entry. Its prefix is either A plus a number or a bare
                    /// asterisk, and its leaves are appended to that.
                    /// </summary>
                    public class _A
                    {
                        /// <summary>
                        /// Holds either the numbered prefix or the wildcard prefix, fixed at
                        /// construction.
                        /// </summary>
                        private readonly string root;

                        internal _A(string parentRoot, string template)
                        {
                            // Chooses the letter to insert: empty when the template is exactly an
                            // asterisk, otherwise A. The comparison is exact and ordinal, so any
                            // other text, including a number, keeps the letter.
                            var Ared = template.Equals("*") ? string.Empty : "A";
                            // Joins parent, letter and template, then adds a dot. Parent
                            // Q.Audio.Source. with template 3 gives Q.Audio.Source.A3., and the
                            // asterisk gives Q.Audio.Source.* followed by a dot.
                            this.root = string.Format("{0}{1}{2}.", parentRoot, Ared, template);
                        }

                        // Action to find _Properties.Audio.Source.A.Input
                        public string Input
                        {
                            // Yields Q.Audio.Source.A3.Input for index 3, or
                            // Q.Audio.Source.*.Input for the wildcard.
                            get { return this.root + "Input"; }
                        }

                        // Action to find _Properties.Audio.Source.A.Output
                        public string Output
                        {
                            // Output under the same numbered or wildcard prefix as Input.
                            get { return this.root + "Output"; }
                        }
                    }
                }
            }

            /// <summary>
            /// Firmware group with three leaves directly under its prefix.
            /// </summary>
            public class _Firmware
            {
                private readonly string root;

                /// <summary>
                /// Appends Firmware and a dot to the parent prefix.
                /// </summary>
                internal _Firmware(string parentRoot) { this.root = string.Format("{0}Firmware.", parentRoot); }

                // Action to find _Properties.Firmware.BuildDate
                public string BuildDate
                {
                    // Returns a parameter name, not a date value: the Firmware prefix plus
                    // BuildDate.
                    get { return this.root + "BuildDate"; }
                }

                // Action to find _Properties.Firmware.BuildNumber
                public string BuildNumber
                {
                    // Yields the Firmware prefix plus BuildNumber.
                    get { return this.root + "BuildNumber"; }
                }

                // Action to find _Properties.Firmware.Version
                public string Version
                {
                    // Version under the Firmware prefix. It is a different name from
                    // FirmwareManagement.Version despite the similar segment.
                    get { return this.root + "Version"; }
                }
            }

            /// <summary>
            /// GuardTour group with five leaves under one prefix.
            /// </summary>
            public class _GuardTour
            {
                private readonly string root;

                /// <summary>
                /// Builds the GuardTour prefix from the parent's root.
                /// </summary>
                internal _GuardTour(string parentRoot) { this.root = string.Format("{0}GuardTour.", parentRoot); }

                // Action to find _Properties.GuardTour.GuardTour
                public string GuardTour
                {
                    // A doubled name ending in GuardTour.GuardTour.
                    get { return this.root + "GuardTour"; }
                }

                // Action to find _Properties.GuardTour.MaxGuardTours
                public string MaxGuardTours
                {
                    // Returns a name only, not a count: the GuardTour prefix plus MaxGuardTours.
                    get { return this.root + "MaxGuardTours"; }
                }

                // Action to find _Properties.GuardTour.MaxRecordedTours
                public string MaxRecordedTours
                {
                    get { return this.root + "MaxRecordedTours"; }
                }

                // Action to find _Properties.GuardTour.MinGuardTourWaitTime
                public string MinGuardTourWaitTime
                {
                    // Yields the GuardTour prefix plus MinGuardTourWaitTime; no unit or value is
                    // attached here.
                    get { return this.root + "MinGuardTourWaitTime"; }
                }

                // Action to find _Properties.GuardTour.RecordedTour
                public string RecordedTour
                {
                    get { return this.root + "RecordedTour"; }
                }
            }

            /// <summary>
            /// HTTPS group at the _Properties level. It is unrelated to _API._HTTP, whose segment
            /// is HTTP.
            /// </summary>
            public class _HTTPS
            {
                private readonly string root;

                /// <summary>
                /// Appends HTTPS and a dot to the parent prefix.
                /// </summary>
                internal _HTTPS(string parentRoot) { this.root = string.Format("{0}HTTPS.", parentRoot); }

                // Action to find _Properties.HTTPS.HTTPS
                public string HTTPS
                {
                    // A doubled name ending in HTTPS.HTTPS.
                    get { return this.root + "HTTPS"; }
                }
            }

            public class _Image
            {
                private readonly string root;

                /// <summary>
                /// For parent Q. the root is Q.Image. with a trailing dot.
                /// </summary>
                internal _Image(string parentRoot) { this.root = string.Format("{0}Image.", parentRoot); }

                // Action to find _Properties.Image.CodecSpecificResolutions
                public string CodecSpecificResolutions
                {
                    // For that parent this yields Q.Image.CodecSpecificResolutions.
                    get { return this.root + "CodecSpecificResolutions"; }
                }

                // Action to find _Properties.Image.Dewarp
                public string Dewarp
                {
                    get { return this.root + "Dewarp"; }
                }

                // Action to find _Properties.Image.Format
                public string Format
                {
                    // Format under Image; the segment in front keeps it distinct from
                    // Audio.Format.
                    get { return this.root + "Format"; }
                }

                // Action to find _Properties.Image.NbrOfViews
                public string NbrOfViews
                {
                    get { return this.root + "NbrOfViews"; }
                }

                // Action to find _Properties.Image.Resolution
                public string Resolution
                {
                    // Resolution appears here and in _I, _I._H264, _I._H265 and _I._JPEG. Each has
                    // its own prefix, for example Q.Image.Resolution against
                    // Q.Image.I0.Resolution.
                    get { return this.root + "Resolution"; }
                }

                // Action to find _Properties.Image.Rotation
                public string Rotation
                {
                    get { return this.root + "Rotation"; }
                }

                // Action to find _Properties.Image.ShowSuboptimalResolutions
                public string ShowSuboptimalResolutions
                {
                    get { return this.root + "ShowSuboptimalResolutions"; }
                }

                // Action to find _Properties.Image.RateControl
                public _Image._RateControl RateControl
                {
                    // Creates a new _RateControl from the Image prefix; its root becomes
                    // Q.Image.RateControl. with a trailing dot.
                    get { return new _Image._RateControl(this.root); }
                }

                // Action to find _Properties.Image.H264
                public _Image._H264 H264
                {
                    // Creates the group-level _Image._H264. The per-index _I._H264 is a different
                    // nested class, reached through I.
                    get { return new _Image._H264(this.root); }
                }

                // Action to find _Properties.Image.I where index >= 0
                public _Image._I I(int index)
                {
                    // Same check as the Audio source index: the condition index >= 0 goes to
                    // Parameter.Requires before construction, so zero is accepted.
                    Parameter.Requires(index >= 0, "index must be greater than or zero");
                    // Index 0 gives the root Q.Image.I0. and index 12 gives Q.Image.I12.; the
                    // number is used as its plain decimal text.
                    return new _Image._I(this.root, index.ToString());
                }

                // Action to find _Properties.Image.I*
                public _Image._I I_All
                {
                    // Wildcard form: the constructor drops the letter, so the root is Q.Image.*
                    // followed by a dot.
                    get { return new _Image._I(this.root, "*"); }
                }

                // Action to find _Properties.Image.H265
                public _Image._H265 H265
                {
                    // Creates the group-level _Image._H265 with root Q.Image.H265. and a trailing
                    // dot.
                    get { return new _Image._H265(this.root); }
                }

                /// <summary>
                /// Rate control group under Image, holding Version and a nested ABR group.
                /// </summary>
                public class _RateControl
                {
                    private readonly string root;

                    /// <summary>
                    /// Appends RateControl and a dot to the Image prefix.
                    /// </summary>
                    internal _RateControl(string parentRoot) { this.root = string.Format("{0}RateControl.", parentRoot); }

                    // Action to find _Properties.Image.RateControl.Version
                    public string Version
                    {
                        // Yields Q.Image.RateControl.Version.
                        get { return this.root + "Version"; }
                    }

                    // Action to find _Properties.Image.RateControl.ABR
                    public _RateControl._ABR ABR
                    {
                        // Creates a new _ABR from the RateControl prefix; the property and its
                        // leaf share the name ABR.
                        get { return new _RateControl._ABR(this.root); }
                    }

                    /// <summary>
                    /// Third-level group: first Image, then RateControl, then ABR.
                    /// </summary>
                    public class _ABR
                    {
                        private readonly string root;

                        /// <summary>
                        /// For the example this gives Q.Image.RateControl.ABR. with a trailing dot.
                        /// </summary>
                        internal _ABR(string parentRoot) { this.root = string.Format("{0}ABR.", parentRoot); }

                        // Action to find _Properties.Image.RateControl.ABR.ABR
                        public string ABR
                        {
                            // Yields Q.Image.RateControl.ABR.ABR.
                            get { return this.root + "ABR"; }
                        }
                    }
                }

                /// <summary>
                /// Group-level H264 group with one leaf, Profiles.
                /// </summary>
                public class _H264
                {
                    private readonly string root;

                    /// <summary>
                    /// Appends H264 and a dot to the Image prefix.
                    /// </summary>
                    internal _H264(string parentRoot) { this.root = string.Format("{0}H264.", parentRoot); }

                    // Action to find _Properties.Image.H264.Profiles
                    public string Profiles
                    {
                        // Yields Q.Image.H264.Profiles.
                        get { return this.root + "Profiles"; }
                    }
                }

                /// <summary>
                /// One indexed image entry. Like _Audio._Source._A, its prefix is a letter plus a
                /// number, or a bare asterisk for the wildcard.
                /// </summary>
                public class _I
                {
                    private readonly string root;

                    /// <summary>
                    /// The template is either a number's text from I(int) or the literal asterisk
                    /// from I_All.
                    /// </summary>
                    internal _I(string parentRoot, string template)
                    {
                        // Same rule as in _A, with the letter I: only a template exactly equal to
                        // an asterisk leaves the letter out.
                        var Ired = template.Equals("*") ? string.Empty : "I";
                        // Parent Q.Image. with template 1 gives Q.Image.I1.; with the asterisk it
                        // gives Q.Image.* followed by a dot.
                        this.root = string.Format("{0}{1}{2}.", parentRoot, Ired, template);
                    }

                    // Action to find _Properties.Image.I.Mirroring
                    public string Mirroring
                    {
                        // For index 1 this yields Q.Image.I1.Mirroring.
                        get { return this.root + "Mirroring"; }
                    }

                    // Action to find _Properties.Image.I.Resolution
                    public string Resolution
                    {
                        // Per-index Resolution, such as Q.Image.I1.Resolution, separate from the
                        // group-level Q.Image.Resolution.
                        get { return this.root + "Resolution"; }
                    }

                    // Action to find _Properties.Image.I.Rotation
                    public string Rotation
                    {
                        get { return this.root + "Rotation"; }
                    }

                    // Action to find _Properties.Image.I.ShowSuboptimalResolutions
                    public string ShowSuboptimalResolutions
                    {
                        get { return this.root + "ShowSuboptimalResolutions"; }
                    }

                    // Action to find _Properties.Image.I.H264
                    public _Image._I._H264 H264
                    {
                        // Creates the per-index class _Image._I._H264; the full qualification
                        // keeps it from binding to _Image._H264. With root Q.Image.I1. the child
                        // root is Q.Image.I1.H264. with a trailing dot.
                        get { return new _Image._I._H264(this.root); }
                    }

                    // Action to find _Properties.Image.I.H265
                    public _Image._I._H265 H265
                    {
                        // Per-index H265 group, built on the numbered or wildcard prefix.
                        get { return new _Image._I._H265(this.root); }
                    }

                    // Action to find _Properties.Image.I.JPEG
                    public _Image._I._JPEG JPEG
                    {
                        // Creates the per-index JPEG group from this prefix.
                        get { return new _Image._I._JPEG(this.root); }
                    }

                    /// <summary>
                    /// Per-index H264 group with one Resolution leaf. Unlike the group-level _H264,
                    /// it has no Profiles leaf.
                    /// </summary>
                    public class _H264
                    {
                        private readonly string root;

                        /// <summary>
                        /// Appends H264 and a dot to the indexed prefix.
                        /// </summary>
                        internal _H264(string parentRoot) { this.root = string.Format("{0}H264.", parentRoot); }

                        // Action to find _Properties.Image.I.H264.Resolution
                        public string Resolution
                        {
                            // Yields Q.Image.I1.H264.Resolution for index 1, or
                            // Q.Image.*.H264.Resolution for the wildcard.
                            get { return this.root + "Resolution"; }
                        }
                    }

                    /// <summary>
                    /// Per-index H265 group, the same as _I._H264 apart from its segment.
                    /// </summary>
                    public class _H265
                    {
                        private readonly string root;

                        internal _H265(string parentRoot) { this.root = string.Format("{0}H265.", parentRoot); }

                        // Action to find _Properties.Image.I.H265.Resolution
                        public string Resolution
                        {
                            // Yields the indexed prefix plus H265.Resolution.
                            get { return this.root + "Resolution"; }
                        }
                    }

                    /// <summary>
                    /// Per-index JPEG group with one Resolution leaf.
                    /// </summary>
                    public class _JPEG
                    {
                        private readonly string root;

                        internal _JPEG(string parentRoot) { this.root = string.Format("{0}JPEG.", parentRoot); }

                        // Action to find _Properties.Image.I.JPEG.Resolution
                        public string Resolution
                        {
                            // Yields the indexed prefix plus JPEG.Resolution.
                            get { return this.root + "Resolution"; }
                        }
                    }
                }

                /// <summary>
                /// Group-level H265 group, the counterpart of _Image._H264.
                /// </summary>
                public class _H265
                {
                    private readonly string root;

                    internal _H265(string parentRoot) { this.root = string.Format("{0}H265.", parentRoot); }

                    // Action to find _Properties.Image.H265.Profiles
                    public string Profiles
                    {
                        // Yields Q.Image.H265.Profiles.
                        get { return this.root + "Profiles"; }
                    }
                }
            }

            /// <summary>
            /// Motion group with three leaves.
            /// </summary>
            public class _Motion
            {
                private readonly string root;

                /// <summary>
                /// Builds the Motion prefix from the parent's root.
                /// </summary>
                internal _Motion(string parentRoot) { this.root = string.Format("{0}Motion.", parentRoot); }

                // Action to find _Properties.Motion.MaxNbrOfWindows
                public string MaxNbrOfWindows
                {
                    // Returns the name of a maximum, not the number: the Motion prefix plus
                    // MaxNbrOfWindows.
                    get { return this.root + "MaxNbrOfWindows"; }
                }

                // Action to find _Properties.Motion.Motion
                public string Motion
                {
                    // A doubled name ending in Motion.Motion.
                    get { return this.root + "Motion"; }
                }

                // Action to find _Properties.Motion.VMDLite
                public string VMDLite
                {
                    get { return this.root + "VMDLite"; }
                }
            }

            /// <summary>
            /// PTZ group nested in _Properties, with eight leaves and no nested group, unlike
            /// _API._PTZ.
            /// </summary>
            public class _PTZ
            {
                private readonly string root;

                /// <summary>
                /// Appends PTZ and a dot to the parent it receives. Its names do not pass through
                /// _API, so they carry no API segment.
                /// </summary>
                internal _PTZ(string parentRoot) { this.root = string.Format("{0}PTZ.", parentRoot); }

                // Action to find _Properties.PTZ.DigitalPTZ
                public string DigitalPTZ
                {
                    get { return this.root + "DigitalPTZ"; }
                }

                // Action to find _Properties.PTZ.DriverManagement
                public string DriverManagement
                {
                    get { return this.root + "DriverManagement"; }
                }

                // Action to find _Properties.PTZ.DriverModeList
                public string DriverModeList
                {
                    get { return this.root + "DriverModeList"; }
                }

                // Action to find _Properties.PTZ.EmbeddedDrivers
                public string EmbeddedDrivers
                {
                    get { return this.root + "EmbeddedDrivers"; }
                }

                // Action to find _Properties.PTZ.LimitConfiguration
                public string LimitConfiguration
                {
                    get { return this.root + "LimitConfiguration"; }
                }

                // Action to find _Properties.PTZ.PTZ
                public string PTZ
                {
                    // A doubled name ending in PTZ.PTZ.
                    get { return this.root + "PTZ"; }
                }

                // Action to find _Properties.PTZ.PTZOnQuadView
                public string PTZOnQuadView
                {
                    // Yields the PTZ prefix plus PTZOnQuadView; the PTZ at the start of the leaf
                    // gets no separator.
                    get { return this.root + "PTZOnQuadView"; }
                }

                // Action to find _Properties.PTZ.SelectableDriverMode
                public string SelectableDriverMode
                {
                    get { return this.root + "SelectableDriverMode"; }
                }
            }

            /// <summary>
            /// System group with seven leaves.
            /// </summary>
            public class _System
            {
                private readonly string root;

                /// <summary>
                /// Appends System and a dot to the parent prefix.
                /// </summary>
                internal _System(string parentRoot) { this.root = string.Format("{0}System.", parentRoot); }

                // Action to find _Properties.System.Architecture
                public string Architecture
                {
                    // Yields the System prefix plus Architecture.
                    get { return this.root + "Architecture"; }
                }

                // Action to find _Properties.System.TelvonexLimitedAccess
                public string TelvonexLimitedAccess
                {
                    get { return this.root + "TelvonexLimitedAccess"; }
                }

                // Action to find _Properties.System.HardwareID
                public string HardwareID
                {
                    get { return this.root + "HardwareID"; }
                }

                // Action to find _Properties.System.Language
                public string Language
                {
                    // System.Language is a separate name from the Browser group's Language under
                    // _API.
                    get { return this.root + "Language"; }
                }

                // Action to find _Properties.System.LanguageType
                public string LanguageType
                {
                    // Yields the System prefix plus LanguageType, a different leaf from Language
                    // despite the shared start.
                    get { return this.root + "LanguageType"; }
                }

                // Action to find _Properties.System.SerialNumber
                public string SerialNumber
                {
                    // Returns the parameter name SerialNumber under the System prefix, not a
                    // serial number itself.
                    get { return this.root + "SerialNumber"; }
                }

                // Action to find _Properties.System.Soc
                public string Soc
                {
                    // Yields the System prefix plus Soc.
                    get { return this.root + "Soc"; }
                }
            }

            /// <summary>
            /// Tampering group with two leaves.
            /// </summary>
            public class _Tampering
            {
                private readonly string root;

                internal _Tampering(string parentRoot) { this.root = string.Format("{0}Tampering.", parentRoot); }

                // Action to find _Properties.Tampering.ShockDetection
                public string ShockDetection
                {
                    // Yields the Tampering prefix plus ShockDetection.
                    get { return this.root + "ShockDetection"; }
                }

                // Action to find _Properties.Tampering.Tampering
                public string Tampering
                {
                    // A doubled name ending in Tampering.Tampering.
                    get { return this.root + "Tampering"; }
                }
            }

            /// <summary>
            /// Single-leaf group whose segment and leaf are both AlwaysMulticast.
            /// </summary>
            public class _AlwaysMulticast
            {
                private readonly string root;

                internal _AlwaysMulticast(string parentRoot) { this.root = string.Format("{0}AlwaysMulticast.", parentRoot); }

                // Action to find _Properties.AlwaysMulticast.AlwaysMulticast
                public string AlwaysMulticast
                {
                    // The result ends in AlwaysMulticast.AlwaysMulticast.
                    get { return this.root + "AlwaysMulticast"; }
                }
            }

            /// <summary>
            /// Single-leaf group declared beside _API rather than inside it, so its names do not
            /// pass through the API group's prefix.
            /// </summary>
            public class _ApiDiscovery
            {
                private readonly string root;

                internal _ApiDiscovery(string parentRoot) { this.root = string.Format("{0}ApiDiscovery.", parentRoot); }

                // Action to find _Properties.ApiDiscovery.ApiDiscovery
                public string ApiDiscovery
                {
                    // A doubled name ending in ApiDiscovery.ApiDiscovery.
                    get { return this.root + "ApiDiscovery"; }
                }
            }

            /// <summary>
            /// Group with four leaves and a nested RuleEngine group.
            /// </summary>
            public class _EmbeddedDevelopment
            {
                private readonly string root;

                /// <summary>
                /// Builds the EmbeddedDevelopment prefix that the RuleEngine getter passes to its
                /// child.
                /// </summary>
                internal _EmbeddedDevelopment(string parentRoot) { this.root = string.Format("{0}EmbeddedDevelopment.", parentRoot); }

                // Action to find _Properties.EmbeddedDevelopment.CacheSize
                public string CacheSize
                {
                    // Yields the prefix plus CacheSize. DefaultCacheSize is a separate leaf, not
                    // derived from this one.
                    get { return this.root + "CacheSize"; }
                }

                // Action to find _Properties.EmbeddedDevelopment.DefaultCacheSize
                public string DefaultCacheSize
                {
                    get { return this.root + "DefaultCacheSize"; }
                }

                // Action to find _Properties.EmbeddedDevelopment.EmbeddedDevelopment
                public string EmbeddedDevelopment
                {
                    // A doubled name ending in EmbeddedDevelopment.EmbeddedDevelopment.
                    get { return this.root + "EmbeddedDevelopment"; }
                }

                // Action to find _Properties.EmbeddedDevelopment.Version
                public string Version
                {
                    get { return this.root + "Version"; }
                }

                // Action to find _Properties.EmbeddedDevelopment.RuleEngine
                public _EmbeddedDevelopment._RuleEngine RuleEngine
                {
                    // Creates a new _RuleEngine from this prefix, giving
                    // Q.EmbeddedDevelopment.RuleEngine. with a trailing dot for parent Q.
                    get { return new _EmbeddedDevelopment._RuleEngine(this.root); }
                }

                /// <summary>
                /// Second-level group under EmbeddedDevelopment.
                /// </summary>
                public class _RuleEngine
                {
                    private readonly string root;

                    internal _RuleEngine(string parentRoot) { this.root = string.Format("{0}RuleEngine.", parentRoot); }

                    // Action to find _Properties.EmbeddedDevelopment.RuleEngine.MultiConfiguration
                    public string MultiConfiguration
                    {
                        // For the example this yields
                        // Q.EmbeddedDevelopment.RuleEngine.MultiConfiguration.
                        get { return this.root + "MultiConfiguration"; }
                    }
                }
            }

            /// <summary>
            /// Single-leaf group whose Version name differs from Firmware.Version by segment.
            /// </summary>
            public class _FirmwareManagement
            {
                private readonly string root;

                internal _FirmwareManagement(string parentRoot) { this.root = string.Format("{0}FirmwareManagement.", parentRoot); }

                // Action to find _Properties.FirmwareManagement.Version
                public string Version
                {
                    // Yields the FirmwareManagement prefix plus Version.
                    get { return this.root + "Version"; }
                }
            }

            /// <summary>
            /// Geolocation group with two leaves.
            /// </summary>
            public class _Geolocation
            {
                private readonly string root;

                internal _Geolocation(string parentRoot) { this.root = string.Format("{0}Geolocation.", parentRoot); }

                // Action to find _Properties.Geolocation.Geolocation
                public string Geolocation
                {
                    // A doubled name ending in Geolocation.Geolocation.
                    get { return this.root + "Geolocation"; }
                }

                // Action to find _Properties.Geolocation.Version
                public string Version
                {
                    get { return this.root + "Version"; }
                }
            }

            /// <summary>
            /// IO group with one leaf; SupervisedIO further down uses a different segment.
            /// </summary>
            public class _IO
            {
                private readonly string root;

                internal _IO(string parentRoot) { this.root = string.Format("{0}IO.", parentRoot); }

                // Action to find _Properties.IO.ManualTriggerNbr
                public string ManualTriggerNbr
                {
                    // Returns the name ManualTriggerNbr under the IO prefix.
                    get { return this.root + "ManualTriggerNbr"; }
                }
            }

            /// <summary>
            /// Single-leaf group for LEDControl; LightControl further down is a separate segment.
            /// </summary>
            public class _LEDControl
            {
                private readonly string root;

                internal _LEDControl(string parentRoot) { this.root = string.Format("{0}LEDControl.", parentRoot); }

                // Action to find _Properties.LEDControl.LEDControl
                public string LEDControl
                {
                    // A doubled name ending in LEDControl.LEDControl.
                    get { return this.root + "LEDControl"; }
                }
            }

            /// <summary>
            /// PackageManager group with three leaves.
            /// </summary>
            public class _PackageManager
            {
                private readonly string root;

                internal _PackageManager(string parentRoot) { this.root = string.Format("{0}PackageManager.", parentRoot); }

                // Action to find _Properties.PackageManager.FormatListing
                public string FormatListing
                {
                    // Yields the prefix plus FormatListing.
                    get { return this.root + "FormatListing"; }
                }

                // Action to find _Properties.PackageManager.LicenseKeyManagement
                public string LicenseKeyManagement
                {
                    get { return this.root + "LicenseKeyManagement"; }
                }

                // Action to find _Properties.PackageManager.PackageManager
                public string PackageManager
                {
                    // A doubled name ending in PackageManager.PackageManager.
                    get { return this.root + "PackageManager"; }
                }
            }

            /// <summary>
            /// Single-leaf group for RemoteService.
            /// </summary>
            public class _RemoteService
            {
                private readonly string root;

                internal _RemoteService(string parentRoot) { this.root = string.Format("{0}RemoteService.", parentRoot); }

                // Action to find _Properties.RemoteService.RemoteService
                public string RemoteService
                {
                    // A doubled name ending in RemoteService.RemoteService.
                    get { return this.root + "RemoteService"; }
                }
            }

            /// <summary>
            /// Single-leaf group; RTC has no link to the RTP or RTSP groups under _API.
            /// </summary>
            public class _RTC
            {
                private readonly string root;

                internal _RTC(string parentRoot) { this.root = string.Format("{0}RTC.", parentRoot); }

                // Action to find _Properties.RTC.RTC
                public string RTC
                {
                    // A doubled name ending in RTC.RTC.
                    get { return this.root + "RTC"; }
                }
            }

            /// <summary>
            /// Single-leaf group for Serial.
            /// </summary>
            public class _Serial
            {
                private readonly string root;

                internal _Serial(string parentRoot) { this.root = string.Format("{0}Serial.", parentRoot); }

                // Action to find _Properties.Serial.Serial
                public string Serial
                {
                    // A doubled name ending in Serial.Serial. It is a parameter name with no tie
                    // to System.SerialNumber.
                    get { return this.root + "Serial"; }
                }
            }

            /// <summary>
            /// SupervisedIO group with two leaves.
            /// </summary>
            public class _SupervisedIO
            {
                private readonly string root;

                internal _SupervisedIO(string parentRoot) { this.root = string.Format("{0}SupervisedIO.", parentRoot); }

                // Action to find _Properties.SupervisedIO.SupervisedIO
                public string SupervisedIO
                {
                    // A doubled name ending in SupervisedIO.SupervisedIO.
                    get { return this.root + "SupervisedIO"; }
                }

                // Action to find _Properties.SupervisedIO.Version
                public string Version
                {
                    get { return this.root + "Version"; }
                }
            }

            /// <summary>
            /// Single-leaf group for VirtualInput.
            /// </summary>
            public class _VirtualInput
            {
                private readonly string root;

                internal _VirtualInput(string parentRoot) { this.root = string.Format("{0}VirtualInput.", parentRoot); }

                // Action to find _Properties.VirtualInput.VirtualInput
                public string VirtualInput
                {
                    // A doubled name ending in VirtualInput.VirtualInput.
                    get { return this.root + "VirtualInput"; }
                }
            }

            /// <summary>
            /// LightControl group with three leaves.
            /// </summary>
            public class _LightControl
            {
                private readonly string root;

                internal _LightControl(string parentRoot) { this.root = string.Format("{0}LightControl.", parentRoot); }

                // Action to find _Properties.LightControl.LightControl
                public string LightControl
                {
                    // A doubled name ending in LightControl.LightControl.
                    get { return this.root + "LightControl"; }
                }

                // Action to find _Properties.LightControl.LightControl2
                public string LightControl2
                {
                    // A separate leaf, LightControl2, under the same prefix; the digit is part of
                    // the name.
                    get { return this.root + "LightControl2"; }
                }

                // Action to find _Properties.LightControl.LightControlAvailable
                public string LightControlAvailable
                {
                    // Yields the prefix plus LightControlAvailable.
                    get { return this.root + "LightControlAvailable"; }
                }
            }

            /// <summary>
            /// LocalStorage group, the largest leaf-only group here, with twelve names under one
            /// prefix.
            /// </summary>
            public class _LocalStorage
            {
                private readonly string root;

                /// <summary>
                /// Appends LocalStorage and a dot to the parent prefix.
                /// </summary>
                internal _LocalStorage(string parentRoot) { this.root = string.Format("{0}LocalStorage.", parentRoot); }

                // Action to find _Properties.LocalStorage.AutoRepair
                public string AutoRepair
                {
                    get { return this.root + "AutoRepair"; }
                }

                // Action to find _Properties.LocalStorage.ContinuousRecording
                public string ContinuousRecording
                {
                    // ContinuousRecording and NbrOfContinuousRecordingProfiles are different
                    // leaves; the second is not built from the first.
                    get { return this.root + "ContinuousRecording"; }
                }

                // Action to find _Properties.LocalStorage.DiskEncryption
                public string DiskEncryption
                {
                    get { return this.root + "DiskEncryption"; }
                }

                // Action to find _Properties.LocalStorage.DiskHealth
                public string DiskHealth
                {
                    get { return this.root + "DiskHealth"; }
                }

                // Action to find _Properties.LocalStorage.ExportRecording
                public string ExportRecording
                {
                    get { return this.root + "ExportRecording"; }
                }

                // Action to find _Properties.LocalStorage.FailOverRecording
                public string FailOverRecording
                {
                    get { return this.root + "FailOverRecording"; }
                }

                // Action to find _Properties.LocalStorage.LocalStorage
                public string LocalStorage
                {
                    // A doubled name ending in LocalStorage.LocalStorage.
                    get { return this.root + "LocalStorage"; }
                }

                // Action to find _Properties.LocalStorage.NbrOfContinuousRecordingProfiles
                public string NbrOfContinuousRecordingProfiles
                {
                    get { return this.root + "NbrOfContinuousRecordingProfiles"; }
                }

                // Action to find _Properties.LocalStorage.RequiredFileSystem
                public string RequiredFileSystem
                {
                    get { return this.root + "RequiredFileSystem"; }
                }

                // Action to find _Properties.LocalStorage.SDCard
                public string SDCard
                {
                    get { return this.root + "SDCard"; }
                }

                // Action to find _Properties.LocalStorage.StorageLimit
                public string StorageLimit
                {
                    get { return this.root + "StorageLimit"; }
                }

                // Action to find _Properties.LocalStorage.Version
                public string Version
                {
                    // Yields the LocalStorage prefix plus Version.
                    get { return this.root + "Version"; }
                }
            }

            /// <summary>
            /// NetworkShare group with four leaves.
            /// </summary>
            public class _NetworkShare
            {
                private readonly string root;

                internal _NetworkShare(string parentRoot) { this.root = string.Format("{0}NetworkShare.", parentRoot); }

                // Action to find _Properties.NetworkShare.CIFS
                public string CIFS
                {
                    get { return this.root + "CIFS"; }
                }

                // Action to find _Properties.NetworkShare.IPV6
                public string IPV6
                {
                    // Yields the NetworkShare prefix plus IPV6, spelled exactly as the leaf is
                    // written.
                    get { return this.root + "IPV6"; }
                }

                // Action to find _Properties.NetworkShare.NameLookup
                public string NameLookup
                {
                    get { return this.root + "NameLookup"; }
                }

                // Action to find _Properties.NetworkShare.NetworkShare
                public string NetworkShare
                {
                    // A doubled name ending in NetworkShare.NetworkShare.
                    get { return this.root + "NetworkShare"; }
                }
            }

            /// <summary>
            /// PrivacyMask group with six leaves.
            /// </summary>
            public class _PrivacyMask
            {
                private readonly string root;

                internal _PrivacyMask(string parentRoot) { this.root = string.Format("{0}PrivacyMask.", parentRoot); }

                // Action to find _Properties.PrivacyMask.MainSwitch
                public string MainSwitch
                {
                    get { return this.root + "MainSwitch"; }
                }

                // Action to find _Properties.PrivacyMask.MaxNbrOfCorners
                public string MaxNbrOfCorners
                {
                    // The name of a maximum, not a number: the prefix plus MaxNbrOfCorners.
                    get { return this.root + "MaxNbrOfCorners"; }
                }

                // Action to find _Properties.PrivacyMask.MaxNbrOfPrivacyMasks
                public string MaxNbrOfPrivacyMasks
                {
                    get { return this.root + "MaxNbrOfPrivacyMasks"; }
                }

                // Action to find _Properties.PrivacyMask.Polygon
                public string Polygon
                {
                    get { return this.root + "Polygon"; }
                }

                // Action to find _Properties.PrivacyMask.PrivacyMask
                public string PrivacyMask
                {
                    // A doubled name ending in PrivacyMask.PrivacyMask.
                    get { return this.root + "PrivacyMask"; }
                }

                // Action to find _Properties.PrivacyMask.Query
                public string Query
                {
                    // Yields the prefix plus Query; no query is run here.
                    get { return this.root + "Query"; }
                }
            }

            /// <summary>
            /// TemperatureSensor group with four leaves.
            /// </summary>
            public class _TemperatureSensor
            {
                private readonly string root;

                internal _TemperatureSensor(string parentRoot) { this.root = string.Format("{0}TemperatureSensor.", parentRoot); }

                // Action to find _Properties.TemperatureSensor.Fan
                public string Fan
                {
                    // Fan and Heater are leaf names under the TemperatureSensor prefix, not
                    // separate groups.
                    get { return this.root + "Fan"; }
                }

                // Action to find _Properties.TemperatureSensor.Heater
                public string Heater
                {
                    get { return this.root + "Heater"; }
                }

                // Action to find _Properties.TemperatureSensor.TemperatureControl
                public string TemperatureControl
                {
                    get { return this.root + "TemperatureControl"; }
                }

                // Action to find _Properties.TemperatureSensor.TemperatureSensor
                public string TemperatureSensor
                {
                    // A doubled name ending in TemperatureSensor.TemperatureSensor.
                    get { return this.root + "TemperatureSensor"; }
                }
            }

            /// <summary>
            /// VideoOutputControl group with two leaves.
            /// </summary>
            public class _VideoOutputControl
            {
                private readonly string root;

                internal _VideoOutputControl(string parentRoot) { this.root = string.Format("{0}VideoOutputControl.", parentRoot); }

                // Action to find _Properties.VideoOutputControl.OutputType
                public string OutputType
                {
                    // Yields the prefix plus OutputType.
                    get { return this.root + "OutputType"; }
                }

                // Action to find _Properties.VideoOutputControl.VideoOutputControl
                public string VideoOutputControl
                {
                    get { return this.root + "VideoOutputControl"; }
                }
            }

            /// <summary>
            /// Single-leaf ZipStream group.
            /// </summary>
            public class _ZipStream
            {
                private readonly string root;

                internal _ZipStream(string parentRoot) { this.root = string.Format("{0}ZipStream.", parentRoot); }

                // Action to find _Properties.ZipStream.ZipStream
                public string ZipStream
                {
                    // A doubled name ending in ZipStream.ZipStream.
                    get { return this.root + "ZipStream"; }
                }
            }

            /// <summary>
            /// ImageSource group with four leaves plus OpticsSetup and AutoFocus groups.
            /// </summary>
            public class _ImageSource
            {
                private readonly string root;

                /// <summary>
                /// For parent Q. the root is Q.ImageSource. with a trailing dot, a segment distinct
                /// from Image.
                /// </summary>
                internal _ImageSource(string parentRoot) { this.root = string.Format("{0}ImageSource.", parentRoot); }

                // Action to find _Properties.ImageSource.DCIris
                public string DCIris
                {
                    get { return this.root + "DCIris"; }
                }

                // Action to find _Properties.ImageSource.DayNight
                public string DayNight
                {
                    // DayNight here is a different leaf from OpticsSetup.DayNightSwitch.
                    get { return this.root + "DayNight"; }
                }

                // Action to find _Properties.ImageSource.IrisManager
                public string IrisManager
                {
                    get { return this.root + "IrisManager"; }
                }

                // Action to find _Properties.ImageSource.PositionableIris
                public string PositionableIris
                {
                    get { return this.root + "PositionableIris"; }
                }

                // Action to find _Properties.ImageSource.OpticsSetup
                public _ImageSource._OpticsSetup OpticsSetup
                {
                    // Creates a new _OpticsSetup with root Q.ImageSource.OpticsSetup. and a
                    // trailing dot.
                    get { return new _ImageSource._OpticsSetup(this.root); }
                }

                // Action to find _Properties.ImageSource.AutoFocus
                public _ImageSource._AutoFocus AutoFocus
                {
                    // Creates a new _AutoFocus with root Q.ImageSource.AutoFocus. and a trailing
                    // dot.
                    get { return new _ImageSource._AutoFocus(this.root); }
                }

                /// <summary>
                /// OpticsSetup group with seven leaves.
                /// </summary>
                public class _OpticsSetup
                {
                    private readonly string root;

                    /// <summary>
                    /// Appends OpticsSetup and a dot to the ImageSource prefix.
                    /// </summary>
                    internal _OpticsSetup(string parentRoot) { this.root = string.Format("{0}OpticsSetup.", parentRoot); }

                    // Action to find _Properties.ImageSource.OpticsSetup.Calibration
                    public string Calibration
                    {
                        get { return this.root + "Calibration"; }
                    }

                    // Action to find _Properties.ImageSource.OpticsSetup.CamBlockType
                    public string CamBlockType
                    {
                        get { return this.root + "CamBlockType"; }
                    }

                    // Action to find _Properties.ImageSource.OpticsSetup.DayNightSwitch
                    public string DayNightSwitch
                    {
                        get { return this.root + "DayNightSwitch"; }
                    }

                    // Action to find _Properties.ImageSource.OpticsSetup.Focus
                    public string Focus
                    {
                        // Focus and FocusAssistant are separate leaves; the longer name is not
                        // built from the shorter.
                        get { return this.root + "Focus"; }
                    }

                    // Action to find _Properties.ImageSource.OpticsSetup.FocusAssistant
                    public string FocusAssistant
                    {
                        get { return this.root + "FocusAssistant"; }
                    }

                    // Action to find _Properties.ImageSource.OpticsSetup.NonBlockingCGI
                    public string NonBlockingCGI
                    {
                        get { return this.root + "NonBlockingCGI"; }
                    }

                    // Action to find _Properties.ImageSource.OpticsSetup.Zoom
                    public string Zoom
                    {
                        // Yields Q.ImageSource.OpticsSetup.Zoom.
                        get { return this.root + "Zoom"; }
                    }
                }

                /// <summary>
                /// AutoFocus group with one leaf.
                /// </summary>
                public class _AutoFocus
                {
                    private readonly string root;

                    internal _AutoFocus(string parentRoot) { this.root = string.Format("{0}AutoFocus.", parentRoot); }

                    // Action to find _Properties.ImageSource.AutoFocus.FocusWindow
                    public string FocusWindow
                    {
                        // Yields Q.ImageSource.AutoFocus.FocusWindow.
                        get { return this.root + "FocusWindow"; }
                    }
                }
            }

            /// <summary>
            /// Network group with no leaf of its own; it only leads to WLAN.
            /// </summary>
            public class _Network
            {
                private readonly string root;

                internal _Network(string parentRoot) { this.root = string.Format("{0}Network.", parentRoot); }

                // Action to find _Properties.Network.WLAN
                public _Network._WLAN WLAN
                {
                    // Creates a new _WLAN with root Q.Network.WLAN. and a trailing dot.
                    get { return new _Network._WLAN(this.root); }
                }

                /// <summary>
                /// WLAN group under Network.
                /// </summary>
                public class _WLAN
                {
                    private readonly string root;

                    internal _WLAN(string parentRoot) { this.root = string.Format("{0}WLAN.", parentRoot); }

                    // Action to find _Properties.Network.WLAN.WLANScan2
                    public string WLANScan2
                    {
                        // Yields Q.Network.WLAN.WLANScan2, with the digit kept as part of the
                        // leaf.
                        get { return this.root + "WLANScan2"; }
                    }
                }
            }

            /// <summary>
            /// Single-leaf Sensor group.
            /// </summary>
            public class _Sensor
            {
                private readonly string root;

                internal _Sensor(string parentRoot) { this.root = string.Format("{0}Sensor.", parentRoot); }

                // Action to find _Properties.Sensor.PIR
                public string PIR
                {
                    // Yields the Sensor prefix plus PIR.
                    get { return this.root + "PIR"; }
                }
            }

            /// <summary>
            /// LensParams group with two leaves.
            /// </summary>
            public class _LensParams
            {
                private readonly string root;

                internal _LensParams(string parentRoot) { this.root = string.Format("{0}LensParams.", parentRoot); }

                // Action to find _Properties.LensParams.Alignment
                public string Alignment
                {
                    get { return this.root + "Alignment"; }
                }

                // Action to find _Properties.LensParams.LensParams
                public string LensParams
                {
                    // A doubled name ending in LensParams.LensParams.
                    get { return this.root + "LensParams"; }
                }
            }

            /// <summary>
            /// DynamicOverlay group with two leaves.
            /// </summary>
            public class _DynamicOverlay
            {
                private readonly string root;

                internal _DynamicOverlay(string parentRoot) { this.root = string.Format("{0}DynamicOverlay.", parentRoot); }

                // Action to find _Properties.DynamicOverlay.DynamicOverlay
                public string DynamicOverlay
                {
                    get { return this.root + "DynamicOverlay"; }
                }

                // Action to find _Properties.DynamicOverlay.Version
                public string Version
                {
                    // Version under the DynamicOverlay prefix.
                    get { return this.root + "Version"; }
                }
            }

            /// <summary>
            /// SRTP group with five leaves, set apart from the RTP and RTSP groups under _API by
            /// both segment and parent.
            /// </summary>
            public class _SRTP
            {
                private readonly string root;

                internal _SRTP(string parentRoot) { this.root = string.Format("{0}SRTP.", parentRoot); }

                // Action to find _Properties.SRTP.Acceleration
                public string Acceleration
                {
                    get { return this.root + "Acceleration"; }
                }

                // Action to find _Properties.SRTP.Authentication
                public string Authentication
                {
                    get { return this.root + "Authentication"; }
                }

                // Action to find _Properties.SRTP.Encryption
                public string Encryption
                {
                    get { return this.root + "Encryption"; }
                }

                // Action to find _Properties.SRTP.SRTP
                public string SRTP
                {
                    // A doubled name ending in SRTP.SRTP.
                    get { return this.root + "SRTP"; }
                }

                // Action to find _Properties.SRTP.Version
                public string Version
                {
                    get { return this.root + "Version"; }
                }
            }

            /// <summary>
            /// Single-leaf group with segment XYZ.
            /// </summary>
            public class _XYZ
            {
                private readonly string root;

                internal _XYZ(string parentRoot) { this.root = string.Format("{0}XYZ.", parentRoot); }

                // Action to find _Properties.XYZ.LC_Configuration
                public string LC_Configuration
                {
                    // Yields the XYZ prefix plus LC_Configuration, with the underscore kept as
                    // written.
                    get { return this.root + "LC_Configuration"; }
                }
            }

            /// <summary>
            /// AudioClip group. Its segment differs from Audio, so its Format leaf does not collide
            /// with Audio.Format.
            /// </summary>
            public class _AudioClip
            {
                private readonly string root;

                internal _AudioClip(string parentRoot) { this.root = string.Format("{0}AudioClip.", parentRoot); }

                // Action to find _Properties.AudioClip.Format
                public string Format
                {
                    get { return this.root + "Format"; }
                }

                // Action to find _Properties.AudioClip.PlayOptions
                public string PlayOptions
                {
                    get { return this.root + "PlayOptions"; }
                }

                // Action to find _Properties.AudioClip.StopClip
                public string StopClip
                {
                    // Returns the name StopClip; nothing is stopped here.
                    get { return this.root + "StopClip"; }
                }
            }

            /// <summary>
            /// DeviceHousingControl group with two leaves.
            /// </summary>
            public class _DeviceHousingControl
            {
                private readonly string root;

                internal _DeviceHousingControl(string parentRoot) { this.root = string.Format("{0}DeviceHousingControl.", parentRoot); }

                // Action to find _Properties.DeviceHousingControl.IRLED
                public string IRLED
                {
                    get { return this.root + "IRLED"; }
                }

                // Action to find _Properties.DeviceHousingControl.Supported
                public string Supported
                {
                    // Yields the prefix plus Supported.
                    get { return this.root + "Supported"; }
                }
            }

            /// <summary>
            /// Single-leaf Gatekeeper group.
            /// </summary>
            public class _Gatekeeper
            {
                private readonly string root;

                internal _Gatekeeper(string parentRoot) { this.root = string.Format("{0}Gatekeeper.", parentRoot); }

                // Action to find _Properties.Gatekeeper.Gatekeeper
                public string Gatekeeper
                {
                    get { return this.root + "Gatekeeper"; }
                }
            }

            /// <summary>
            /// Single-leaf Orientation group.
            /// </summary>
            public class _Orientation
            {
                private readonly string root;

                internal _Orientation(string parentRoot) { this.root = string.Format("{0}Orientation.", parentRoot); }

                // Action to find _Properties.Orientation.Reporting
                public string Reporting
                {
                    // Yields the Orientation prefix plus Reporting.
                    get { return this.root + "Reporting"; }
                }
            }

            /// <summary>
            /// Single-leaf group for VideoStreamingIndicator.
            /// </summary>
            public class _VideoStreamingIndicator
            {
                private readonly string root;

                internal _VideoStreamingIndicator(string parentRoot) { this.root = string.Format("{0}VideoStreamingIndicator.", parentRoot); }

                // Action to find _Properties.VideoStreamingIndicator.VideoStreamingIndicator
                public string VideoStreamingIndicator
                {
                    get { return this.root + "VideoStreamingIndicator"; }
                }
            }

            /// <summary>
            /// TransformTable group with two leaves.
            /// </summary>
            public class _TransformTable
            {
                private readonly string root;

                internal _TransformTable(string parentRoot) { this.root = string.Format("{0}TransformTable.", parentRoot); }

                // Action to find _Properties.TransformTable.TransformTable
                public string TransformTable
                {
                    // A doubled name ending in TransformTable.TransformTable.
                    get { return this.root + "TransformTable"; }
                }

                // Action to find _Properties.TransformTable.Version
                public string Version
                {
                    get { return this.root + "Version"; }
                }
            }

            public partial class _MemoryZones
            {
                /// <summary>
                /// Prefix for the MemoryZones group. Like the other roots it ends in a dot, so leaf
                /// names can be appended directly.
                /// </summary>
                private readonly string root;

                /// <summary>
                /// Appends MemoryZones and a dot to the parent prefix, the same pattern as every
                /// other group constructor here.
                /// </summary>
                internal _MemoryZones(string parentRoot) { this.root = string.Format("{0}MemoryZones.", parentRoot); }
            }
        }
    }
}
