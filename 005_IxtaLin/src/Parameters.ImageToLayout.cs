namespace IxtaLin {
    using Telvonex.Core.Contracts;

    public static partial class Parameters {
        public partial class _Image {
            /// <summary>
            /// Gets the parameter group for the image with the given index.
            /// </summary>
            public _I I(int index) {
                // Negative indexes are refused before any name is built, so a name like "I-1" is
                // never produced. Zero is allowed.
                Parameter.Requires(index >= 0, "index must be greater than or zero");
                // The index is written without padding, so index 7 yields "I7" and index 12 yields
                // "I12".
                return new _I(this.root, index.ToString());
            }

            /// <summary>
            /// Gets the parameter group for all images.
            /// </summary>
            public _I I_All => new _I(this.root, "*");

            /// <summary>
            /// Parameter group for Image I.
            /// </summary>
            public class _I {
                /// <summary>
                /// Holds the full dotted prefix of this image group, ending in ".". Every member
                /// name is appended to it.
                /// </summary>
                private readonly string root;
                
                /// <summary>
                /// The template is either a decimal index or "*". A numeric template gets the "I"
                /// prefix, so index 2 under a parent root "Image." gives "Image.I2.". The "*"
                /// template drops the prefix and gives "Image.*.", a wildcard that matches every
                /// image group at once. The trailing dot lets members append their own names
                /// directly.
                /// </summary>
                internal _I(string parentRoot, string template) {
                    // Only an exact "*" selects the wildcard form. Any other text, including an
                    // empty string, is prefixed with "I".
                    string index = template.Equals("*") ? string.Empty : "I";
                    this.root = $"{parentRoot}{index}{template}.";
                }
                
                /// <summary>
                /// Specifies whether or not the video source is enabled. It is not possible to disable the last video
                /// source/channel.  
                /// </summary>
                public string Enabled => this.root + "Enabled";
                
                /// <summary>
                /// A user defined name for the image/video stream.  
                /// </summary>
                public string Name => this.root + "Name";
                
                /// <summary>
                /// The image source for which the parameters are to be applied.  
                /// </summary>
                public string Source => this.root + "Source";

                /// <summary>
                /// Gets the Appearance parameter group.
                /// </summary>
                public _Appearance Appearance => new _Appearance(this.root);

                /// <summary>
                /// Gets the MPEG parameter group.
                /// </summary>
                public _MPEG MPEG => new _MPEG(this.root);

                /// <summary>
                /// Gets the Overlay parameter group.
                /// </summary>
                public _Overlay Overlay => new _Overlay(this.root);

                /// <summary>
                /// Gets the RateControl parameter group.
                /// </summary>
                public _RateControl RateControl => new _RateControl(this.root);

                /// <summary>
                /// Gets the SizeControl parameter group.
                /// </summary>
                public _SizeControl SizeControl => new _SizeControl(this.root);

                /// <summary>
                /// Gets the Stream parameter group.
                /// </summary>
                public _Stream Stream => new _Stream(this.root);

                /// <summary>
                /// Gets the Text parameter group.
                /// </summary>
                public _Text Text => new _Text(this.root);

                /// <summary>
                /// Gets the TriggerData parameter group.
                /// </summary>
                public _TriggerData TriggerData => new _TriggerData(this.root);

                /// <summary>
                /// Gets the Layers parameter group.
                /// </summary>
                public _Layers Layers => new _Layers(this.root);
                
                /// <summary>
                /// Builds names under "&lt;image root&gt;Appearance.". For example, "Image.I0."
                /// gives "Image.I0.Appearance.Compression".
                /// </summary>
                public class _Appearance {
                    private readonly string root;
                    
                    /// <summary>
                    /// The parent root must already end with "." because no separator is inserted
                    /// here. Every root built in this file ends that way.
                    /// </summary>
                    internal _Appearance(string parentRoot) {
                        this.root = $"{parentRoot}Appearance.";
                    }
                    
                    /// <summary>
                    /// Specifies whether or not auto rotation (EXIF tag) should be included in the jpeg image header.   
                    /// </summary>
                    public string AutoRotationEnabled => this.root + "AutoRotationEnabled";
                    
                    /// <summary>
                    /// Specifies whether or not color image should be delivered (true) or black&amp;white (false).  
                    /// </summary>
                    public string ColorEnabled => this.root + "ColorEnabled";
                    
                    /// <summary>
                    /// Image compression relative to maximum quality. (0=max quality, 100=min quality).  
                    /// </summary>
                    public string Compression => this.root + "Compression";
                    
                    /// <summary>
                    /// Specifies whether or not to mirror image horizontally.  
                    /// </summary>
                    public string MirrorEnabled => this.root + "MirrorEnabled";
                    
                    /// <summary>
                    /// Specifies whether or not overlays should be included in the snapshot.  
                    /// </summary>
                    public string Overlays => this.root + "Overlays";
                    
                    /// <summary>
                    /// Image resolution.  
                    /// </summary>
                    public string Resolution => this.root + "Resolution";
                    
                    /// <summary>
                    /// Specifies whether or not to rotate image 180 degrees (0 or 180) – deprecated parameter, use RotationDegree instead
                    /// </summary>
                    public string Rotation => this.root + "Rotation";
                    
                    /// <summary>
                    /// Specifies whether or not square pixel correction should be applied, in this way 4:3 video is displayed in 4:3 in UI and regardless of video monitor (PAL:4:3 or NTSC:4:3, make non square pixels).  
                    /// </summary>
                    public string SquarePixelEnabled => this.root + "SquarePixelEnabled";
                }
                
                /// <summary>
                /// Builds names under "&lt;image root&gt;MPEG.". The codec subgroups nest one level
                /// deeper, as in "Image.I0.MPEG.H264.Profile".
                /// </summary>
                public class _MPEG {
                    private readonly string root;
                    
                    internal _MPEG(string parentRoot) {
                        this.root = $"{parentRoot}MPEG.";
                    }
                    
                    /// <summary>
                    /// Specifies the length of the complexity history.   
                    /// </summary>
                    public string Complexity => this.root + "Complexity";
                    
                    /// <summary>
                    /// Duration between config headers in seconds.   
                    /// </summary>
                    public string ConfigHeaderInterval => this.root + "ConfigHeaderInterval";
                    
                    /// <summary>
                    /// Specifies whether or not a filter should be used to remove frames when there is not enough bit budget.   
                    /// </summary>
                    public string FrameSkipMode => this.root + "FrameSkipMode";
                    
                    /// <summary>
                    /// Distance between two GOP1 I-frames. -1 equals one GOP-only at startup.   
                    /// </summary>
                    public string ICount => this.root + "ICount";
                    
                    /// <summary>
                    /// Number of P- or B-frames in a GOP, usually this has the value 0.   
                    /// </summary>
                    public string PCount => this.root + "PCount";
                    
                    /// <summary>
                    /// Specifies whether or not user defined data should be included in the video stream.   
                    /// </summary>
                    public string UserDataEnabled => this.root + "UserDataEnabled";
                    
                    /// <summary>
                    /// Duration between user defined data in seconds.   
                    /// </summary>
                    public string UserDataInterval => this.root + "UserDataInterval";
                    
                    /// <summary>
                    /// Specifies whether chroma QP shall be lowered for low complexity areas.   
                    /// </summary>
                    public string ZChromaQPMode => this.root + "ZChromaQPMode";
                    
                    /// <summary>
                    /// Specifies if the frame rate should be allowed to decrease if needed, for bandwidth efficiency.   
                    /// </summary>
                    public string ZFpsMode => this.root + "ZFpsMode";
                    
                    /// <summary>
                    /// Specifies if the codec should be allowed to dynamically change gop length according to the scene content.   
                    /// </summary>
                    public string ZGopMode => this.root + "ZGopMode";
                    
                    /// <summary>
                    /// Max gop-length when using automatic gop-mode.   
                    /// </summary>
                    public string ZMaxGopLength => this.root + "ZMaxGopLength";
                    
                    /// <summary>
                    /// Least frame rate that the codec may lower to when using automatic fps-mode.   
                    /// </summary>
                    public string ZMinFps => this.root + "ZMinFps";
                    
                    /// <summary>
                    /// Target profile.   
                    /// </summary>
                    public string ZProfile => this.root + "ZProfile";
                    
                    /// <summary>
                    /// Target level.   
                    /// </summary>
                    public string ZProfileLevel => this.root + "ZProfileLevel";
                    
                    /// <summary>
                    /// Strength of removal of background from the maskmap, valid range is from 0 to 3 where 0 means no background removal and 3 means maximum background removal.   
                    /// </summary>
                    public string ZStrength => this.root + "ZStrength";

                    /// <summary>
                    /// Gets the H264 parameter group.
                    /// </summary>
                    public _H264 H264 => new _H264(this.root);

                    /// <summary>
                    /// Gets the H265 parameter group.
                    /// </summary>
                    public _H265 H265 => new _H265(this.root);

                    /// <summary>
                    /// Gets the SignedVideo parameter group.
                    /// </summary>
                    public _SignedVideo SignedVideo => new _SignedVideo(this.root);
                    
                    /// <summary>
                    /// Builds names under "&lt;MPEG root&gt;H264.".
                    /// </summary>
                    public class _H264 {
                        private readonly string root;
                        
                        internal _H264(string parentRoot) {
                            this.root = $"{parentRoot}H264.";
                        }
                        
                        /// <summary>
                        /// Specifies whether or not multi-picture reference should be used/active.   
                        /// </summary>
                        public string PSEnabled => this.root + "PSEnabled";
                        
                        /// <summary>
                        /// Specifies the selected profile.   
                        /// </summary>
                        public string Profile => this.root + "Profile";
                    }
                    
                    /// <summary>
                    /// Builds names under "&lt;MPEG root&gt;H265.".
                    /// </summary>
                    public class _H265 {
                        private readonly string root;
                        
                        internal _H265(string parentRoot) {
                            this.root = $"{parentRoot}H265.";
                        }
                        
                        /// <summary>
                        /// Specifies whether or not multi-picture reference should be used/active.   
                        /// </summary>
                        public string PSEnabled => this.root + "PSEnabled";
                    }
                    
                    /// <summary>
                    /// Builds names under "&lt;MPEG root&gt;SignedVideo.".
                    /// </summary>
                    public class _SignedVideo {
                        private readonly string root;
                        
                        internal _SignedVideo(string parentRoot) {
                            this.root = $"{parentRoot}SignedVideo.";
                        }
                        
                        /// <summary>
                        /// Specifies whether or not proprietary video signing technology should be included in the video stream.   
                        /// </summary>
                        public string Enabled => this.root + "Enabled";
                    }
                }
                
                /// <summary>
                /// Builds names under "&lt;image root&gt;Overlay.". Indexed masks sit below it in
                /// MaskWindows.
                /// </summary>
                public class _Overlay {
                    private readonly string root;
                    
                    internal _Overlay(string parentRoot) {
                        this.root = $"{parentRoot}Overlay.";
                    }
                    
                    /// <summary>
                    /// Specifies whether or not masked area coloring or down scaling is enabled.  
                    /// </summary>
                    public string Enabled => this.root + "Enabled";
                    
                    /// <summary>
                    /// Specifies the offset for privacy mask polygon in the x direction relative to the video stream.  
                    /// </summary>
                    public string XPos => this.root + "XPos";
                    
                    /// <summary>
                    /// Specifies the offset for privacy mask polygon in the Y direction relative to the video stream.  
                    /// </summary>
                    public string YPos => this.root + "YPos";

                    /// <summary>
                    /// Gets the MaskWindows parameter group.
                    /// </summary>
                    public _MaskWindows MaskWindows => new _MaskWindows(this.root);
                    
                    /// <summary>
                    /// Builds names under "&lt;overlay root&gt;MaskWindows.". Individual masks are
                    /// reached through M(index) or M_All.
                    /// </summary>
                    public class _MaskWindows {
                        private readonly string root;
                        
                        internal _MaskWindows(string parentRoot) {
                            this.root = $"{parentRoot}MaskWindows.";
                        }
                        
                        /// <summary>
                        /// Specifies the color of masked areas. Allowed value is grey or a HEX color value.  
                        /// </summary>
                        public string Color => this.root + "Color";
                        
                        /// <summary>
                        /// Specifies the mosaic scale factor.  
                        /// </summary>
                        public string MosaicScale => this.root + "MosaicScale";

                        /// <summary>
                        /// Gets the parameter group for the mask with the given index.
                        /// </summary>
                        public _M M(int index) {
                            // Negative mask indexes are refused, the same rule the image index
                            // follows.
                            Parameter.Requires(index >= 0, "index must be greater than or zero");
                            // Index 3 gives "…MaskWindows.M3.".
                            return new _M(this.root, index.ToString());
                        }

                        /// <summary>
                        /// Gets the parameter group for all masks.
                        /// </summary>
                        public _M M_All => new _M(this.root, "*");
                        
                        /// <summary>
                        /// Parameter group for MaskWindows M.
                        /// </summary>
                        public class _M {
                            /// <summary>
                            /// Holds the mask prefix ending in ".". For the wildcard form it holds
                            /// "…MaskWindows.*.".
                            /// </summary>
                            private readonly string root;
                            
                            internal _M(string parentRoot, string template) {
                                // This is the same prefix rule as the image group, using the
                                // letter "M" here. A numeric template is prefixed with the letter,
                                // and "*" stands alone.
                                string index = template.Equals("*") ? string.Empty : "M";
                                this.root = $"{parentRoot}{index}{template}.";
                            }
                            
                            /// <summary>
                            /// Specifies whether or not the mask is enabled.  
                            /// </summary>
                            public string Enabled => this.root + "Enabled";
                            
                            /// <summary>
                            /// Specifies the height of the mask.  
                            /// </summary>
                            public string Height => this.root + "Height";
                            
                            /// <summary>
                            /// Specifies the name of the mask.  
                            /// </summary>
                            public string Name => this.root + "Name";
                            
                            /// <summary>
                            /// The polygon of type pt-polygon that describes this window.  
                            /// </summary>
                            public string PtPolygon => this.root + "PtPolygon";
                            
                            /// <summary>
                            /// Specifies the width of the mask.  
                            /// </summary>
                            public string Width => this.root + "Width";
                            
                            /// <summary>
                            /// Specifies the offset for the mask in the x direction.  
                            /// </summary>
                            public string XPos => this.root + "XPos";
                            
                            /// <summary>
                            /// Specifies the offset for the mask in the y direction.  
                            /// </summary>
                            public string YPos => this.root + "YPos";
                            
                            /// <summary>
                            /// Specifies the zoom level where masking is allowed, if current zoom level is beyond the zoom level for a certain mask that mask is always shown.  
                            /// </summary>
                            public string ZoomLowLimit => this.root + "ZoomLowLimit";
                        }
                    }
                }
                
                /// <summary>
                /// Builds names under "&lt;image root&gt;RateControl.". ABR settings nest one level
                /// deeper.
                /// </summary>
                public class _RateControl {
                    private readonly string root;
                    
                    internal _RateControl(string parentRoot) {
                        this.root = $"{parentRoot}RateControl.";
                    }
                    
                    /// <summary>
                    /// The MaxBitrate that can be configured in the server.  
                    /// </summary>
                    public string MaxBitrate => this.root + "MaxBitrate";
                    
                    /// <summary>
                    /// Specifies the ratecontrol mode used for the video stream.  
                    /// </summary>
                    public string Mode => this.root + "Mode";
                    
                    /// <summary>
                    /// Different ratecontrol mode have different handling in the case when network allocation
                    /// is to small to handle specified video requirements. In the case when bandwidth is low the system
                    /// could be configured to prioritize between framerate and video quality. If motion is priorotized
                    /// the system will maintain a smooth video at the expense of the video quality. If not specified
                    /// according to the ratecontrol mode selected an appropriate default will be used.  
                    /// </summary>
                    public string Priority => this.root + "Priority";
                    
                    /// <summary>
                    /// The TargetBitrate that can be configured in the server.  
                    /// </summary>
                    public string TargetBitrate => this.root + "TargetBitrate";

                    /// <summary>
                    /// Gets the ABR parameter group.
                    /// </summary>
                    public _ABR ABR => new _ABR(this.root);
                    
                    /// <summary>
                    /// Builds names under "&lt;rate control root&gt;ABR.". Its MaxBitrate and
                    /// TargetBitrate are separate names from the ones in the parent group.
                    /// </summary>
                    public class _ABR {
                        private readonly string root;
                        
                        internal _ABR(string parentRoot) {
                            this.root = $"{parentRoot}ABR.";
                        }
                        
                        /// <summary>
                        /// The MaxBitrate that can be configured for ABR ratecontrol mode in the server.  
                        /// </summary>
                        public string MaxBitrate => this.root + "MaxBitrate";
                        
                        /// <summary>
                        /// The time in hours to store data before overwriting it.  
                        /// </summary>
                        public string RetentionTime => this.root + "RetentionTime";
                        
                        /// <summary>
                        /// The TargetBitrate that can be configured for ABR ratecontrol mode in the server.  
                        /// </summary>
                        public string TargetBitrate => this.root + "TargetBitrate";
                    }
                }
                
                /// <summary>
                /// Builds names under "&lt;image root&gt;SizeControl.".
                /// </summary>
                public class _SizeControl {
                    private readonly string root;
                    
                    internal _SizeControl(string parentRoot) {
                        this.root = $"{parentRoot}SizeControl.";
                    }
                    
                    /// <summary>
                    /// Specifies the max I-frame size.  
                    /// </summary>
                    public string MaxFrameSize => this.root + "MaxFrameSize";
                }
                
                /// <summary>
                /// Builds names under "&lt;image root&gt;Stream.".
                /// </summary>
                public class _Stream {
                    private readonly string root;
                    
                    internal _Stream(string parentRoot) {
                        this.root = $"{parentRoot}Stream.";
                    }
                    
                    /// <summary>
                    /// Specifies the stream duration.  
                    /// </summary>
                    public string Duration => this.root + "Duration";
                    
                    /// <summary>
                    /// Specifies max framerate.  
                    /// </summary>
                    public string FPS => this.root + "FPS";
                    
                    /// <summary>
                    /// Specifies the max number of frames to capture.  
                    /// </summary>
                    public string NbrOfFrames => this.root + "NbrOfFrames";
                }
                
                /// <summary>
                /// Builds names under "&lt;image root&gt;Text.".
                /// </summary>
                public class _Text {
                    private readonly string root;
                    
                    internal _Text(string parentRoot) {
                        this.root = $"{parentRoot}Text.";
                    }
                    
                    /// <summary>
                    /// Specifies the background color.  
                    /// </summary>
                    public string BGColor => this.root + "BGColor";
                    
                    /// <summary>
                    /// Specifies whether or not clock/date/text should be displayed, 1 = Enabled, 0 = Disabled.  
                    /// </summary>
                    public string ClockEnabled => this.root + "ClockEnabled";
                    
                    /// <summary>
                    /// Specifies the color.  
                    /// </summary>
                    public string Color => this.root + "Color";
                    
                    /// <summary>
                    /// Specifies whether or not clock/date/text should be displayed, 1 = Enabled, 0 = Disabled.  
                    /// </summary>
                    public string DateEnabled => this.root + "DateEnabled";
                    
                    /// <summary>
                    /// -1 = Automatic, 0 = Top, 1 = Bottom.  
                    /// </summary>
                    public string Position => this.root + "Position";
                    
                    /// <summary>
                    /// User defined text.  
                    /// </summary>
                    public string String => this.root + "String";
                    
                    /// <summary>
                    /// Specifies whether or not clock/date/text should be displayed, 1 = Enabled, 0 = Disabled.  
                    /// </summary>
                    public string TextEnabled => this.root + "TextEnabled";
                    
                    /// <summary>
                    /// Specifies the text size.  
                    /// </summary>
                    public string TextSize => this.root + "TextSize";
                }
                
                /// <summary>
                /// Builds names under "&lt;image root&gt;TriggerData.".
                /// </summary>
                public class _TriggerData {
                    private readonly string root;
                    
                    internal _TriggerData(string parentRoot) {
                        this.root = $"{parentRoot}TriggerData.";
                    }
                    
                    /// <summary>
                    /// Specifies whether or not audio trigger data should be overlaid.  
                    /// </summary>
                    public string AudioEnabled => this.root + "AudioEnabled";
                    
                    /// <summary>
                    /// Specifies whether or not I/O should be overlaid.  
                    /// </summary>
                    public string IOEnabled => this.root + "IOEnabled";
                    
                    /// <summary>
                    /// Specifies whether or not motion detection trigger data should be overlaid.  
                    /// </summary>
                    public string MotionDetectionEnabled => this.root + "MotionDetectionEnabled";
                    
                    /// <summary>
                    /// Specifies whether or not video motion level trigger data should be overlaid.  
                    /// </summary>
                    public string MotionLevelEnabled => this.root + "MotionLevelEnabled";
                    
                    /// <summary>
                    /// Specifies whether or not tampering trigger data should be overlaid.  
                    /// </summary>
                    public string TamperingEnabled => this.root + "TamperingEnabled";
                    
                    /// <summary>
                    /// Defines a list of user triggers  
                    /// </summary>
                    public string UserTriggers => this.root + "UserTriggers";
                    
                    /// <summary>
                    /// Specifies whether or not video loss alarm trigger data should be overlaid.  
                    /// </summary>
                    public string VideoLossEnabled => this.root + "VideoLossEnabled";
                }
                
                /// <summary>
                /// Builds names under "&lt;image root&gt;Layers.".
                /// </summary>
                public class _Layers {
                    private readonly string root;
                    
                    internal _Layers(string parentRoot) {
                        this.root = $"{parentRoot}Layers.";
                    }
                    
                    /// <summary>
                    /// Specifies whether or not the layer is enabled  
                    /// </summary>
                    public string Enabled => this.root + "Enabled";
                }
            }
        }
        
        /// <summary>
        /// Builds names under "&lt;parent root&gt;ImageChannelSet.". This group has no indexed
        /// children.
        /// </summary>
        public class _ImageChannelSet {
            private readonly string root;
            
            internal _ImageChannelSet(string parentRoot) {
                this.root = $"{parentRoot}ImageChannelSet.";
            }
            
            /// <summary>
            /// Specifies the selected image channel set.  
            /// </summary>
            public string Selected => this.root + "Selected";
        }
        
        /// <summary>
        /// Builds names under "&lt;parent root&gt;ImageSource.". Per-source settings are reached
        /// through I(index) or I_All. That _I is a separate type from the image stream _I, even
        /// though it uses the same prefix rule.
        /// </summary>
        public class _ImageSource {
            private readonly string root;
            
            internal _ImageSource(string parentRoot) {
                this.root = $"{parentRoot}ImageSource.";
            }
            
            /// <summary>
            /// Specifies whether or not to enable antialiasing  
            /// </summary>
            public string AntialiasingEnabled => this.root + "AntialiasingEnabled";
            
            /// <summary>
            /// Specifies whether or not to enable motion detection  
            /// </summary>
            public string MotionDetection => this.root + "MotionDetection";
            
            /// <summary>
            /// Specified the max number of sources available. Set by product.  
            /// </summary>
            public string NbrOfSources => this.root + "NbrOfSources";

            /// <summary>
            /// Gets the parameter group for the image source with the given index.
            /// </summary>
            public _I I(int index) {
                // Negative source indexes are refused before the name is built.
                Parameter.Requires(index >= 0, "index must be greater than or zero");
                // Index 1 gives "…ImageSource.I1.".
                return new _I(this.root, index.ToString());
            }

            /// <summary>
            /// Gets the parameter group for all image sources.
            /// </summary>
            public _I I_All => new _I(this.root, "*");
            
            /// <summary>
            /// Parameter group for ImageSource I.
            /// </summary>
            public class _I {
                /// <summary>
                /// Holds the source prefix ending in ".". Every nested group below builds on it.
                /// </summary>
                private readonly string root;
                
                internal _I(string parentRoot, string template) {
                    // A numeric template gets the "I" prefix, and "*" is used bare.
                    string index = template.Equals("*") ? string.Empty : "I";
                    this.root = $"{parentRoot}{index}{template}.";
                }
                
                /// <summary>
                /// Specifies which source to use for autorotation.  
                /// </summary>
                public string AutoRotation => this.root + "AutoRotation";
                
                /// <summary>
                /// Specifies whether or not autorotation should be enabled (true) or disabled (false).  
                /// </summary>
                public string AutoRotationEnabled => this.root + "AutoRotationEnabled";
                
                /// <summary>
                /// Specifies whether or not tilting should be supported.  
                /// </summary>
                public string CameraTiltOrientation => this.root + "CameraTiltOrientation";
                
                /// <summary>
                /// Specifies between what sources in a slot that should have capture frequency applied.  
                /// </summary>
                public string CaptureFrequency => this.root + "CaptureFrequency";
                
                /// <summary>
                /// Specifies the selected imaging scene mode for the image source.  
                /// </summary>
                public string ImagingMode => this.root + "ImagingMode";
                
                /// <summary>
                /// A user defined name for the source.  
                /// </summary>
                public string Name => this.root + "Name";
                
                /// <summary>
                /// Specifies the image rotation. Valid values for rotation 0 and 90.  
                /// </summary>
                public string Rotation => this.root + "Rotation";
                
                /// <summary>
                /// Specifies the sensor profile of the source. A sensor profile is a complete set of factory default sensor settings derived from the quality production tests which are specifically adjusted for this source.  
                /// </summary>
                public string SceneProfile => this.root + "SceneProfile";
                
                /// <summary>
                /// Specifies the source rotation configuration ("FlipAngle", "Ratio", "AspectRatio")  
                /// </summary>
                public string SourceRotation => this.root + "SourceRotation";

                /// <summary>
                /// Gets the Sensor parameter group.
                /// </summary>
                public _Sensor Sensor => new _Sensor(this.root);

                /// <summary>
                /// Gets the DayNight parameter group.
                /// </summary>
                public _DayNight DayNight => new _DayNight(this.root);

                /// <summary>
                /// Gets the DCIris parameter group.
                /// </summary>
                public _DCIris DCIris => new _DCIris(this.root);

                /// <summary>
                /// Gets the Focus parameter group.
                /// </summary>
                public _Focus Focus => new _Focus(this.root);

                /// <summary>
                /// Gets the Video parameter group.
                /// </summary>
                public _Video Video => new _Video(this.root);
                
                /// <summary>
                /// Builds names under "&lt;source root&gt;Sensor.". For example, "ImageSource.I0."
                /// gives "ImageSource.I0.Sensor.WDR".
                /// </summary>
                public class _Sensor {
                    private readonly string root;
                    
                    internal _Sensor(string parentRoot) {
                        this.root = $"{parentRoot}Sensor.";
                    }
                    
                    /// <summary>
                    /// Specifies the aspect ratio.  
                    /// </summary>
                    public string AspectRatio => this.root + "AspectRatio";
                    
                    /// <summary>
                    /// Specifies the Auto IR cut filter hysteresis  
                    /// </summary>
                    public string AutoIrCutFilterHysteresis => this.root + "AutoIrCutFilterHysteresis";
                    
                    /// <summary>
                    /// Specifies the  AutoSlowShutter.  
                    /// </summary>
                    public string AutoSlowShutter => this.root + "AutoSlowShutter";
                    
                    /// <summary>
                    /// Specifies the  BacklightCompensation.  
                    /// </summary>
                    public string BacklightCompensation => this.root + "BacklightCompensation";
                    
                    /// <summary>
                    /// Specifies the blue balance of the source.  
                    /// </summary>
                    public string BlueBalance => this.root + "BlueBalance";
                    
                    /// <summary>
                    /// Specifies the image brightness.  
                    /// </summary>
                    public string Brightness => this.root + "Brightness";
                    
                    /// <summary>
                    /// How the auto shutter mode calculates the shutter time.  
                    /// </summary>
                    public string CaptureMode => this.root + "CaptureMode";
                    
                    /// <summary>
                    /// Specifies the level of color desaturation.  
                    /// </summary>
                    public string ColorDesaturation => this.root + "ColorDesaturation";
                    
                    /// <summary>
                    /// Specifies the color level.  
                    /// </summary>
                    public string ColorLevel => this.root + "ColorLevel";
                    
                    /// <summary>
                    /// Specifies the image contrast.  
                    /// </summary>
                    public string Contrast => this.root + "Contrast";
                    
                    /// <summary>
                    /// The X-coordinate, where X is measured in horizontal counts from the left edge of the Video Motion grid  
                    /// </summary>
                    public string CoordX => this.root + "CoordX";
                    
                    /// <summary>
                    /// The Y-coordinate, where Y is measured in vertical counts from the top edge of the Video Motion grid  
                    /// </summary>
                    public string CoordY => this.root + "CoordY";
                    
                    /// <summary>
                    /// Specifies if Defogging is to be active, Off or Auto. Defogging is intended to be used for removing fog in poor visibility situations and is mostly functional for indoor situations.  
                    /// </summary>
                    public string Defog => this.root + "Defog";
                    
                    /// <summary>
                    /// Percentage strength of the defogging filter. A higher strength value gives a more pronounced effect.  
                    /// </summary>
                    public string DefogEffect => this.root + "DefogEffect";
                    
                    /// <summary>
                    /// Specifies whether or not dynamic contrast should be enabled or not.  
                    /// </summary>
                    public string DynamicContrastEnabled => this.root + "DynamicContrastEnabled";
                    
                    /// <summary>
                    /// Specifies the dynamic contrast level.  
                    /// </summary>
                    public string DynamicContrastLevel => this.root + "DynamicContrastLevel";
                    
                    /// <summary>
                    /// Specifies the exposure value.  
                    /// </summary>
                    public string Exposure => this.root + "Exposure";
                    
                    /// <summary>
                    /// Specifies the exposure priority.  
                    /// </summary>
                    public string ExposurePriority => this.root + "ExposurePriority";
                    
                    /// <summary>
                    /// Specifies the low light exposure priority.  
                    /// </summary>
                    public string ExposurePriorityLowlight => this.root + "ExposurePriorityLowlight";
                    
                    /// <summary>
                    /// Specifies the normal exposure priority.  
                    /// </summary>
                    public string ExposurePriorityNormal => this.root + "ExposurePriorityNormal";
                    
                    /// <summary>
                    /// Specifies how fast the exposure will respond to changes in exposure level.  
                    /// </summary>
                    public string ExposureResponsiveness => this.root + "ExposureResponsiveness";
                    
                    /// <summary>
                    /// Specifies the exposure value.  
                    /// </summary>
                    public string ExposureValue => this.root + "ExposureValue";
                    
                    /// <summary>
                    /// Specifies the exposure weight over defined areas of the image.  
                    /// </summary>
                    public string ExposureWindow => this.root + "ExposureWindow";
                    
                    /// <summary>
                    /// Specifies the Focus Trace Curve configured with in Raindrop/Traffic Intelligence.  
                    /// </summary>
                    public string FocusTraceCurve => this.root + "FocusTraceCurve";
                    
                    /// <summary>
                    /// Specifies the amount of highlights to brighthen up in poor visibility situations. For example wet/icy areas that stand out under street lights or reflections from wet surfaces.  
                    /// </summary>
                    public string HighlightsRecovery => this.root + "HighlightsRecovery";
                    
                    /// <summary>
                    /// Specifies the local contrast.  
                    /// </summary>
                    public string LocalContrast => this.root + "LocalContrast";
                    
                    /// <summary>
                    /// Specifies low latency mode in capture mode automatic, simplifies exposure to reduce FBI time.  
                    /// </summary>
                    public string LowLatencyMode => this.root + "LowLatencyMode";
                    
                    /// <summary>
                    /// Specifies value when using manual gain.  
                    /// </summary>
                    public string ManualGain => this.root + "ManualGain";
                    
                    /// <summary>
                    /// Specifies whether or not manual gain should be enabled.  
                    /// </summary>
                    public string ManualGainControl => this.root + "ManualGainControl";
                    
                    /// <summary>
                    /// Specifies the manual shutter value.  
                    /// </summary>
                    public string ManualShutter => this.root + "ManualShutter";
                    
                    /// <summary>
                    /// Specifies whether or not manual shutter should be enabled.   
                    /// </summary>
                    public string ManualShutterControl => this.root + "ManualShutterControl";
                    
                    /// <summary>
                    /// Specifies the max gain when using auto shutter in low light conditions.  
                    /// </summary>
                    public string MaxAutoGainControlLowlight => this.root + "MaxAutoGainControlLowlight";
                    
                    /// <summary>
                    /// Specifies the max gain when using auto shutter in normal light conditions.  
                    /// </summary>
                    public string MaxAutoGainControlNormal => this.root + "MaxAutoGainControlNormal";
                    
                    /// <summary>
                    /// Specifies the max exposure time.  
                    /// </summary>
                    public string MaxExposureTime => this.root + "MaxExposureTime";
                    
                    /// <summary>
                    /// Specifies the max fast shutter value.  
                    /// </summary>
                    public string MaxFastShutter => this.root + "MaxFastShutter";
                    
                    /// <summary>
                    /// Specifies the max gain.  
                    /// </summary>
                    public string MaxGain => this.root + "MaxGain";
                    
                    /// <summary>
                    /// Specifies the max slow shutter value.  
                    /// </summary>
                    public string MaxSlowShutter => this.root + "MaxSlowShutter";
                    
                    /// <summary>
                    /// Specifies the min exposure time.  
                    /// </summary>
                    public string MinExposureTime => this.root + "MinExposureTime";
                    
                    /// <summary>
                    /// Specifies the gain.  
                    /// </summary>
                    public string MinGain => this.root + "MinGain";
                    
                    /// <summary>
                    /// Specifies the red balance of the source.  
                    /// </summary>
                    public string RedBalance => this.root + "RedBalance";
                    
                    /// <summary>
                    /// Specifies the spatial noise filter level.  
                    /// </summary>
                    public string SNF => this.root + "SNF";
                    
                    /// <summary>
                    /// Specifies the amount of shadows to brighthen up in poor visibility situations. For example subjects moving in dark shadows.  
                    /// </summary>
                    public string ShadowsRecovery => this.root + "ShadowsRecovery";
                    
                    /// <summary>
                    /// Specifies the sharpness of the source.  
                    /// </summary>
                    public string Sharpness => this.root + "Sharpness";
                    
                    /// <summary>
                    /// Specifies the shutter value in ms.  
                    /// </summary>
                    public string Shutter => this.root + "Shutter";
                    
                    /// <summary>
                    /// Specifies whether and how the product image should automatically be stabilized, if it is subjected to vibrations.  
                    /// </summary>
                    public string Stabilizer => this.root + "Stabilizer";
                    
                    /// <summary>
                    /// Specifies the Stabilizer focal length in percent.  
                    /// </summary>
                    public string StabilizerFocalLength => this.root + "StabilizerFocalLength";
                    
                    /// <summary>
                    /// Specifies the Stabilizer margin in percent.  
                    /// </summary>
                    public string StabilizerMargin => this.root + "StabilizerMargin";
                    
                    /// <summary>
                    /// Specifies the temporal noise filter level.  
                    /// </summary>
                    public string TNF => this.root + "TNF";
                    
                    /// <summary>
                    /// Specifies how tones in the image are mapped to the display.  
                    /// </summary>
                    public string ToneMapping => this.root + "ToneMapping";
                    
                    /// <summary>
                    /// Whether or not Wide Dynamic Range should operate to obtain the best video.  
                    /// </summary>
                    public string WDR => this.root + "WDR";
                    
                    /// <summary>
                    /// Specifies the selected white balance.  
                    /// </summary>
                    public string WhiteBalance => this.root + "WhiteBalance";
                    
                    /// <summary>
                    /// Which metering zone to use for white balance metering  
                    /// </summary>
                    public string WhiteBalanceWindow => this.root + "WhiteBalanceWindow";
                    
                    /// <summary>
                    /// Specifies the start pixel offset in horizontal direction of Custom White Balance Window, range 0-255.  
                    /// </summary>
                    public string WhiteBalanceXstart => this.root + "WhiteBalanceXstart";
                    
                    /// <summary>
                    /// Specifies the stop pixel offset in horizontal direction of Custom White Balance Window, range 0-255.  
                    /// </summary>
                    public string WhiteBalanceXstop => this.root + "WhiteBalanceXstop";
                    
                    /// <summary>
                    /// Specifies the start pixel offset in vertical direction of Custom White Balance Window, range 0-255.  
                    /// </summary>
                    public string WhiteBalanceYstart => this.root + "WhiteBalanceYstart";
                    
                    /// <summary>
                    /// Specifies the stop pixel offset in vertical direction of Custom White Balance Window, range 0-255.  
                    /// </summary>
                    public string WhiteBalanceYstop => this.root + "WhiteBalanceYstop";

                    /// <summary>
                    /// Gets the CustomExposureWindow parameter group.
                    /// </summary>
                    public _CustomExposureWindow CustomExposureWindow => new _CustomExposureWindow(this.root);
                    
                    /// <summary>
                    /// Builds names under "&lt;sensor root&gt;CustomExposureWindow.". Individual
                    /// windows are reached through C(index) or C_All.
                    /// </summary>
                    public class _CustomExposureWindow {
                        private readonly string root;
                        
                        internal _CustomExposureWindow(string parentRoot) {
                            this.root = $"{parentRoot}CustomExposureWindow.";
                        }
                        
                        /// <summary>
                        /// Specifies the number of video capture configurations  
                        /// </summary>
                        public string NbrOfConfigs => this.root + "NbrOfConfigs";
                        
                        /// <summary>
                        /// Specifies the window overflow period measured in percent. I.e. how long an overflow can be before it triggers (integer values only).  
                        /// </summary>
                        public string Weight => this.root + "Weight";

                        /// <summary>
                        /// Gets the parameter group for the exposure window with the given index.
                        /// </summary>
                        public _C C(int index) {
                            // Negative window indexes are refused.
                            Parameter.Requires(index >= 0, "index must be greater than or zero");
                            // Index 0 gives "…CustomExposureWindow.C0.".
                            return new _C(this.root, index.ToString());
                        }

                        /// <summary>
                        /// Gets the parameter group for all exposure windows.
                        /// </summary>
                        public _C C_All => new _C(this.root, "*");
                        
                        /// <summary>
                        /// Parameter group for CustomExposureWindow C.
                        /// </summary>
                        public class _C {
                            /// <summary>
                            /// Holds the window prefix ending in ".".
                            /// </summary>
                            private readonly string root;
                            
                            internal _C(string parentRoot, string template) {
                                // A numeric template gets the "C" prefix, and "*" is used bare.
                                string index = template.Equals("*") ? string.Empty : "C";
                                this.root = $"{parentRoot}{index}{template}.";
                            }
                            
                            /// <summary>
                            /// Specifies the lower part of the exposure window.  
                            /// </summary>
                            public string Bottom => this.root + "Bottom";
                            
                            /// <summary>
                            /// Specifies the left side of the exposure window.  
                            /// </summary>
                            public string Left => this.root + "Left";
                            
                            /// <summary>
                            /// Specifies the right side of the exposure window.  
                            /// </summary>
                            public string Right => this.root + "Right";
                            
                            /// <summary>
                            /// Specifies the upper part of the exposure window.  
                            /// </summary>
                            public string Top => this.root + "Top";
                            
                            /// <summary>
                            /// Specifies how the exposure window values should be interpreted.  
                            /// </summary>
                            public string WindowType => this.root + "WindowType";
                        }
                    }
                }
                
                /// <summary>
                /// Builds names under "&lt;source root&gt;DayNight.".
                /// </summary>
                public class _DayNight {
                    private readonly string root;
                    
                    internal _DayNight(string parentRoot) {
                        this.root = $"{parentRoot}DayNight.";
                    }
                    
                    /// <summary>
                    /// Specifies the IR cut filter status  
                    /// </summary>
                    public string IrCutFilter => this.root + "IrCutFilter";
                    
                    /// <summary>
                    /// Specifies the AutoIrCut filter shift level in the unit ED*1000 (irradiance) as 1/10 of EV  
                    /// </summary>
                    public string ShiftLevel => this.root + "ShiftLevel";
                }
                
                /// <summary>
                /// Builds names under "&lt;source root&gt;DCIris.". Lens focal length bounds nest
                /// below it.
                /// </summary>
                public class _DCIris {
                    private readonly string root;
                    
                    internal _DCIris(string parentRoot) {
                        this.root = $"{parentRoot}DCIris.";
                    }
                    
                    /// <summary>
                    /// Specifies whether DC Iris is enabled or not.  
                    /// </summary>
                    public string Enabled => this.root + "Enabled";
                    
                    /// <summary>
                    /// Specifies the DC Iris manual position.  
                    /// </summary>
                    public string Position => this.root + "Position";
                    
                    /// <summary>
                    /// Specifies the lens TypeID.  
                    /// </summary>
                    public string TypeID => this.root + "TypeID";

                    /// <summary>
                    /// Gets the FocalLength parameter group.
                    /// </summary>
                    public _FocalLength FocalLength => new _FocalLength(this.root);
                    
                    /// <summary>
                    /// Builds names under "&lt;DC iris root&gt;FocalLength.", giving names such as
                    /// "…DCIris.FocalLength.Max".
                    /// </summary>
                    public class _FocalLength {
                        private readonly string root;
                        
                        internal _FocalLength(string parentRoot) {
                            this.root = $"{parentRoot}FocalLength.";
                        }
                        
                        /// <summary>
                        /// Specifies the maximum focal lenght in millimeters for the lens  
                        /// </summary>
                        public string Max => this.root + "Max";
                        
                        /// <summary>
                        /// Specifies the minimum focal lenght in millimeters for the lens  
                        /// </summary>
                        public string Min => this.root + "Min";
                    }
                }
                
                /// <summary>
                /// Builds names under "&lt;source root&gt;Focus.".
                /// </summary>
                public class _Focus {
                    private readonly string root;
                    
                    internal _Focus(string parentRoot) {
                        this.root = $"{parentRoot}Focus.";
                    }
                    
                    /// <summary>
                    /// Specifies the imaging scene focus mode for this source.  
                    /// </summary>
                    public string Mode => this.root + "Mode";
                    
                    /// <summary>
                    /// Specifies the lens near focus limit.  
                    /// </summary>
                    public string NearLimit => this.root + "NearLimit";
                    
                    /// <summary>
                    /// Specifies the lens focus position.  
                    /// </summary>
                    public string Pos => this.root + "Pos";
                    
                    /// <summary>
                    /// Specifies the state of the lens temperature correction.  
                    /// </summary>
                    public string TemperatureCorrection => this.root + "TemperatureCorrection";

                    /// <summary>
                    /// Gets the Window parameter group.
                    /// </summary>
                    public _Window Window => new _Window(this.root);
                    
                    /// <summary>
                    /// Builds names under "&lt;focus root&gt;Window.". Unlike the other indexed
                    /// groups, each focus window here is a single parameter name and not a group.
                    /// </summary>
                    public class _Window {
                        private readonly string root;
                        
                        internal _Window(string parentRoot) {
                            this.root = $"{parentRoot}Window.";
                        }

                        /// <summary>
                        /// Gets the focus window parameter with the given index.
                        /// </summary>
                        public string W(int index) {
                            // Negative focus window indexes are refused.
                            Parameter.Requires(index >= 0, "index must be greater than or zero");
                            // Returns a leaf name with no trailing dot. Index 4 gives
                            // "…Focus.Window.W4", and nothing can be appended to it.
                            return this.root + $"W{index.ToString()}";
                        }

                        /// <summary>
                        /// Gets the parameter for all focus windows.
                        /// </summary>
                        public string W_All => this.root + "*";
                    }
                }
                
                /// <summary>
                /// Builds names under "&lt;source root&gt;Video.".
                /// </summary>
                public class _Video {
                    private readonly string root;
                    
                    internal _Video(string parentRoot) {
                        this.root = $"{parentRoot}Video.";
                    }
                    
                    /// <summary>
                    /// Specifies the image brightness.  
                    /// </summary>
                    public string Brightness => this.root + "Brightness";
                    
                    /// <summary>
                    /// Specifies whether or not to capture interlaced or progressive.  
                    /// </summary>
                    public string CaptureMode => this.root + "CaptureMode";
                    
                    /// <summary>
                    /// Specifies the image contrast.  
                    /// </summary>
                    public string Contrast => this.root + "Contrast";
                    
                    /// <summary>
                    /// Specifies deinterlacing mode used to convert source to target standard. Only affecting models with analog input. Used when InputStandard is queried.  
                    /// </summary>
                    public string DeinterlaceMode => this.root + "DeinterlaceMode";
                    
                    /// <summary>
                    /// Auto-detected input signal type. This will be used if the "auto" input signal type is selected at startup and change when the input signal changes.  
                    /// </summary>
                    public string DetectedType => this.root + "DetectedType";
                    
                    /// <summary>
                    /// Specifies the local contrast.  
                    /// </summary>
                    public string LocalContrast => this.root + "LocalContrast";
                    
                    /// <summary>
                    /// Noise reduction level  
                    /// </summary>
                    public string NoiseReduction => this.root + "NoiseReduction";
                    
                    /// <summary>
                    /// Specifies the image saturation.  
                    /// </summary>
                    public string Saturation => this.root + "Saturation";
                    
                    /// <summary>
                    /// Specifies the sharpness of the source.  
                    /// </summary>
                    public string Sharpness => this.root + "Sharpness";
                    
                    /// <summary>
                    /// Set the input termination for the selected video source.  
                    /// </summary>
                    public string VideoTermination => this.root + "VideoTermination";
                    
                    /// <summary>
                    /// Specifies the start pixel offset in horizontal direction, range 0-511  
                    /// </summary>
                    public string XOffset => this.root + "XOffset";
                    
                    /// <summary>
                    /// Specifies the start pixel offset in vertical direction, range 0-243  
                    /// </summary>
                    public string YOffset => this.root + "YOffset";
                }
            }
        }
        
        /// <summary>
        /// Builds names under "&lt;parent root&gt;Information.", with Blade and Rack nested below.
        /// </summary>
        public class _Information {
            private readonly string root;
            
            internal _Information(string parentRoot) {
                this.root = $"{parentRoot}Information.";
            }

            /// <summary>
            /// Gets the Blade parameter group.
            /// </summary>
            public _Blade Blade => new _Blade(this.root);

            /// <summary>
            /// Gets the Rack parameter group.
            /// </summary>
            public _Rack Rack => new _Rack(this.root);
            
            /// <summary>
            /// Builds names under "&lt;information root&gt;Blade.".
            /// </summary>
            public class _Blade {
                private readonly string root;
                
                internal _Blade(string parentRoot) {
                    this.root = $"{parentRoot}Blade.";
                }
                
                /// <summary>
                /// Specifies the number of video channels for the present blade.  
                /// </summary>
                public string NbrOfVideoChannels => this.root + "NbrOfVideoChannels";
                
                /// <summary>
                /// Specifies the present blade video channel number.  
                /// </summary>
                public string VideoChannelNbr => this.root + "VideoChannelNbr";
            }
            
            /// <summary>
            /// Builds names under "&lt;information root&gt;Rack.".
            /// </summary>
            public class _Rack {
                private readonly string root;
                
                internal _Rack(string parentRoot) {
                    this.root = $"{parentRoot}Rack.";
                }
                
                /// <summary>
                /// Specifies whether or not the blade is auto-detected.  
                /// </summary>
                public string AutoDetected => this.root + "AutoDetected";
                
                /// <summary>
                /// Specifies the cabinet type.  
                /// </summary>
                public string Description => this.root + "Description";
                
                /// <summary>
                /// Specifies the cabinet ID of this physical product.  
                /// </summary>
                public string Id => this.root + "Id";
                
                /// <summary>
                /// Specifies the expansion cabinet ID of this physical product.  
                /// </summary>
                public string Model => this.root + "Model";
                
                /// <summary>
                /// Specifies the number of available slots in the chassi.  
                /// </summary>
                public string NbrOfSlots => this.root + "NbrOfSlots";
                
                /// <summary>
                /// Specifies the octal address of this physical product.  
                /// </summary>
                public string SlotNbr => this.root + "SlotNbr";
            }
        }
        
        /// <summary>
        /// Builds names under "&lt;parent root&gt;Input.". This is the top-level input count group,
        /// distinct from the per-port _IOPort._I._Input.
        /// </summary>
        public class _Input {
            private readonly string root;
            
            internal _Input(string parentRoot) {
                this.root = $"{parentRoot}Input.";
            }
            
            /// <summary>
            /// Specifies the number of I/O input ports for the product.  
            /// </summary>
            public string NbrOfInputs => this.root + "NbrOfInputs";
        }
        
        /// <summary>
        /// Builds names under "&lt;parent root&gt;IOPort.". Ports are reached through I(index) or
        /// I_All.
        /// </summary>
        public class _IOPort {
            private readonly string root;

            internal _IOPort(string parentRoot) {
                this.root = $"{parentRoot}IOPort.";
            }

            /// <summary>
            /// Gets the parameter group for the I/O port with the given index.
            /// </summary>
            public _I I(int index) {
                // Negative port indexes are refused.
                Parameter.Requires(index >= 0, "index must be greater than or zero");
                // Index 0 gives "…IOPort.I0.".
                return new _I(this.root, index.ToString());
            }

            /// <summary>
            /// Gets the parameter group for all I/O ports.
            /// </summary>
            public _I I_All => new _I(this.root, "*");

            /// <summary>
            /// Parameter group for IOPort I.
            /// </summary>
            public class _I {
                /// <summary>
                /// Holds the port prefix ending in ".". The Input and Output subgroups build on it.
                /// </summary>
                private readonly string root;
                
                internal _I(string parentRoot, string template) {
                    // A numeric template gets the "I" prefix, and "*" is used bare.
                    string index = template.Equals("*") ? string.Empty : "I";
                    this.root = $"{parentRoot}{index}{template}.";
                }
                
                /// <summary>
                /// If 'yes', configurable port else fixed port.  
                /// </summary>
                public string Configurable => this.root + "Configurable";
                
                /// <summary>
                /// Specifies the direction of the port.  
                /// </summary>
                public string Direction => this.root + "Direction";
                
                /// <summary>
                /// Specifies the internal usage of a port.  
                /// </summary>
                public string Usage => this.root + "Usage";

                /// <summary>
                /// Gets the Input parameter group.
                /// </summary>
                public _Input Input => new _Input(this.root);

                /// <summary>
                /// Gets the Output parameter group.
                /// </summary>
                public _Output Output => new _Output(this.root);
                
                /// <summary>
                /// Builds names under "&lt;port root&gt;Input.". This nested type shadows the outer
                /// _Input inside _I, so the Input property returns this one.
                /// </summary>
                public class _Input {
                    private readonly string root;
                    
                    internal _Input(string parentRoot) {
                        this.root = $"{parentRoot}Input.";
                    }
                    
                    /// <summary>
                    /// The name of the input port.  
                    /// </summary>
                    public string Name => this.root + "Name";
                    
                    /// <summary>
                    /// Specifies whether the port use a trigger to give the input signal.  
                    /// </summary>
                    public string Trig => this.root + "Trig";
                }
                
                /// <summary>
                /// Builds names under "&lt;port root&gt;Output.".
                /// </summary>
                public class _Output {
                    private readonly string root;
                    
                    internal _Output(string parentRoot) {
                        this.root = $"{parentRoot}Output.";
                    }
                    
                    /// <summary>
                    /// Specifies the state of an output  
                    /// </summary>
                    public string Active => this.root + "Active";
                    
                    /// <summary>
                    /// Assign one or more independent button triggers to an output port.  
                    /// </summary>
                    public string Button => this.root + "Button";
                    
                    /// <summary>
                    /// Delay time in milliseconds from falling edge of pulse to change state in output. If you want to change state from active to inactive to state #1 before going to state #0, this has to be done with two different ports.  
                    /// </summary>
                    public string DelayTime => this.root + "DelayTime";
                    
                    /// <summary>
                    /// Specifies how the output reacts on the trigger from input port.  
                    /// </summary>
                    public string Mode => this.root + "Mode";
                    
                    /// <summary>
                    /// User friendly name of the output port.  
                    /// </summary>
                    public string Name => this.root + "Name";
                    
                    /// <summary>
                    /// Pulse time in milliseconds.  
                    /// </summary>
                    public string PulseTime => this.root + "PulseTime";
                }
            }
        }
        
        public partial class _Layout {
            /// <summary>
            /// Holds "&lt;parent root&gt;Layout." and ends in "." like every other root in this
            /// file.
            /// </summary>
            private readonly string root;
            
            internal _Layout(string parentRoot) {
                this.root = $"{parentRoot}Layout.";
            }
            
            /// <summary>
            /// Specifies whether or not Cropguard has been installed.  
            /// </summary>
            public string AACInstallationEnabled => this.root + "AACInstallationEnabled";
            
            /// <summary>
            /// Specifies the media to use for recordings.  
            /// </summary>
            public string AMCRecordMedia => this.root + "AMCRecordMedia";
            
            /// <summary>
            /// Specifies whether or not branding is shown in the GUI.  
            /// </summary>
            public string Telvonex => this.root + "Telvonex";
            
            /// <summary>
            /// Specifies the default joystick mode.  
            /// </summary>
            public string DefaultJoystickMode => this.root + "DefaultJoystickMode";
            
            /// <summary>
            /// Specifies the default stream profile for the product.  
            /// </summary>
            public string DefaultStreamProfile => this.root + "DefaultStreamProfile";
        }
    }
}
