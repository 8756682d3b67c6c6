namespace IxtaLin
{
    public static partial class Parameters
    {
        /// <summary>
        /// Container of several paths, not all accessible with readonly permission.
        /// This section provides information about the product properties.
        /// </summary>
        public partial class _Properties
        {
            /// <summary>
            /// This is the dotted prefix for product properties and always ends in "Properties.".
            /// Every capability group below nests under it.
            /// </summary>
            private readonly string root;

            /// <summary>
            /// The parent root must end with a dot, or be empty, because no separator is added
            /// before "Properties".
            /// </summary>
            internal _Properties(string parentRoot)
            {
                // For example, a parent of "Root." gives "Root.Properties.".
                this.root = string.Format("{0}Properties.", parentRoot);
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _API API
            {
                // Every property getter in this class builds a new accessor on each read; this one
                // is rooted at "<properties root>API.".
                get { return new _API(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _Audio Audio
            {
                // This builds a new accessor rooted at "<properties root>Audio.".
                get { return new _Audio(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _Firmware Firmware
            {
                // This builds a new accessor rooted at "<properties root>Firmware.".
                get { return new _Firmware(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _GuardTour GuardTour
            {
                // This builds a new accessor rooted at "<properties root>GuardTour.".
                get { return new _GuardTour(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _HTTPS HTTPS
            {
                // This builds a new accessor rooted at "<properties root>HTTPS.".
                get { return new _HTTPS(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _Image Image
            {
                // This builds a new accessor rooted at "<properties root>Image.".
                get { return new _Image(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _Motion Motion
            {
                // This builds a new accessor rooted at "<properties root>Motion.".
                get { return new _Motion(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _PTZ PTZ
            {
                // This _PTZ is resolved in the scope of _Properties, which is a different nesting
                // from the _PTZ reached through API.
                get { return new _PTZ(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _System System
            {
                // This builds a new accessor rooted at "<properties root>System.".
                get { return new _System(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _Tampering Tampering
            {
                // This builds a new accessor rooted at "<properties root>Tampering.".
                get { return new _Tampering(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _AlwaysMulticast AlwaysMulticast
            {
                // This builds a new accessor rooted at "<properties root>AlwaysMulticast.".
                get { return new _AlwaysMulticast(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _ApiDiscovery ApiDiscovery
            {
                // This builds a new accessor rooted at "<properties root>ApiDiscovery.".
                get { return new _ApiDiscovery(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _EmbeddedDevelopment EmbeddedDevelopment
            {
                // This builds a new accessor rooted at "<properties root>EmbeddedDevelopment.".
                get { return new _EmbeddedDevelopment(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _FirmwareManagement FirmwareManagement
            {
                // This builds a new accessor rooted at "<properties root>FirmwareManagement.".
                get { return new _FirmwareManagement(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _Geolocation Geolocation
            {
                // This builds a new accessor rooted at "<properties root>Geolocation.".
                get { return new _Geolocation(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _IO IO
            {
                // This builds a new accessor rooted at "<properties root>IO.".
                get { return new _IO(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _LEDControl LEDControl
            {
                // This builds a new accessor rooted at "<properties root>LEDControl.".
                get { return new _LEDControl(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _PackageManager PackageManager
            {
                // This builds a new accessor rooted at "<properties root>PackageManager.".
                get { return new _PackageManager(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _RemoteService RemoteService
            {
                // This builds a new accessor rooted at "<properties root>RemoteService.".
                get { return new _RemoteService(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _RTC RTC
            {
                // This builds a new accessor rooted at "<properties root>RTC.".
                get { return new _RTC(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _Serial Serial
            {
                // This builds a new accessor rooted at "<properties root>Serial.".
                get { return new _Serial(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _SupervisedIO SupervisedIO
            {
                // This builds a new accessor rooted at "<properties root>SupervisedIO.".
                get { return new _SupervisedIO(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _VirtualInput VirtualInput
            {
                // This builds a new accessor rooted at "<properties root>VirtualInput.".
                get { return new _VirtualInput(this.root); }
            }
            /// <summary>
            /// This property is not present for cameras without LightControl.
            /// 
            /// enables the light controller part in the web server.
            /// </summary>
            public _LightControl LightControl
            {
                // The path is built whether or not the device has the setting, so a read on a
                // device without it has to be handled by the caller.
                get { return new _LightControl(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _LocalStorage LocalStorage
            {
                // This builds a new accessor rooted at "<properties root>LocalStorage.".
                get { return new _LocalStorage(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _NetworkShare NetworkShare
            {
                // The shared _NetworkShare type is reused here, so share paths become "<properties
                // root>NetworkShare.N<index>.".
                get { return new _NetworkShare(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _PrivacyMask PrivacyMask
            {
                // This builds a new accessor rooted at "<properties root>PrivacyMask.".
                get { return new _PrivacyMask(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _TemperatureSensor TemperatureSensor
            {
                // This builds a new accessor rooted at "<properties root>TemperatureSensor.".
                get { return new _TemperatureSensor(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _VideoOutputControl VideoOutputControl
            {
                // This builds a new accessor rooted at "<properties root>VideoOutputControl.".
                get { return new _VideoOutputControl(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _ZipStream ZipStream
            {
                // This builds a new accessor rooted at "<properties root>ZipStream.".
                get { return new _ZipStream(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _ImageSource ImageSource
            {
                // This builds a new accessor rooted at "<properties root>ImageSource.".
                get { return new _ImageSource(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _Network Network
            {
                // Passing the properties root to _Network places all network paths under
                // "<properties root>Network." and not at the top level.
                get { return new _Network(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _Sensor Sensor
            {
                // This builds a new accessor rooted at "<properties root>Sensor.".
                get { return new _Sensor(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _LensParams LensParams
            {
                // This builds a new accessor rooted at "<properties root>LensParams.".
                get { return new _LensParams(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _DynamicOverlay DynamicOverlay
            {
                // This builds a new accessor rooted at "<properties root>DynamicOverlay.".
                get { return new _DynamicOverlay(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _SRTP SRTP
            {
                // This builds a new accessor rooted at "<properties root>SRTP.".
                get { return new _SRTP(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _XYZ XYZ
            {
                // This builds a new accessor from the properties root for _XYZ.
                get { return new _XYZ(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _AudioClip AudioClip
            {
                // This builds a new accessor rooted at "<properties root>AudioClip.".
                get { return new _AudioClip(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _DeviceHousingControl DeviceHousingControl
            {
                // This builds a new accessor rooted at "<properties root>DeviceHousingControl.".
                get { return new _DeviceHousingControl(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _Gatekeeper Gatekeeper
            {
                // This builds a new accessor rooted at "<properties root>Gatekeeper.".
                get { return new _Gatekeeper(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _Orientation Orientation
            {
                // This builds a new accessor rooted at "<properties root>Orientation.".
                get { return new _Orientation(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _VideoStreamingIndicator VideoStreamingIndicator
            {
                // This builds a new accessor rooted at "<properties
                // root>VideoStreamingIndicator.".
                get { return new _VideoStreamingIndicator(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _TransformTable TransformTable
            {
                // This builds a new accessor rooted at "<properties root>TransformTable.".
                get { return new _TransformTable(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _MemoryZones MemoryZones
            {
                // This builds a new accessor rooted at "<properties root>MemoryZones.".
                get { return new _MemoryZones(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _MultiDevice MultiDevice
            {
                // This builds a new accessor rooted at "<properties root>MultiDevice.".
                get { return new _MultiDevice(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _AutoTracking AutoTracking
            {
                // This builds a new accessor rooted at "<properties root>AutoTracking.".
                get { return new _AutoTracking(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _IndicationLed IndicationLed
            {
                // This builds a new accessor rooted at "<properties root>IndicationLed.".
                get { return new _IndicationLed(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _SirenAndLight SirenAndLight
            {
                // This builds a new accessor rooted at "<properties root>SirenAndLight.".
                get { return new _SirenAndLight(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _StraightenImage StraightenImage
            {
                // This builds a new accessor rooted at "<properties root>StraightenImage.".
                get { return new _StraightenImage(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public partial class _API
            {
                /// <summary>
                /// This is the dotted prefix of the API capability group and always ends in "API.".
                /// </summary>
                private readonly string root;

                /// <summary>
                /// The properties root passed in already ends with a dot.
                /// </summary>
                internal _API(string parentRoot)
                {
                    // For example, "Root.Properties." gives "Root.Properties.API.".
                    this.root = string.Format("{0}API.", parentRoot);
                }

                /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                public _HTTP HTTP
                {
                    // Inside _API, this _HTTP is the type nested in _API, not the notification
                    // _HTTP, so paths fall under "…Properties.API.HTTP.".
                    get { return new _HTTP(this.root); }
                }

                /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                public _AccessControl AccessControl
                {
                    // This builds a new accessor rooted at "<API root>AccessControl.".
                    get { return new _AccessControl(this.root); }
                }

                /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                public _Browser Browser
                {
                    // This builds a new accessor rooted at "<API root>Browser.".
                    get { return new _Browser(this.root); }
                }

                /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                public _ClientNotes ClientNotes
                {
                    // This builds a new accessor rooted at "<API root>ClientNotes.".
                    get { return new _ClientNotes(this.root); }
                }

                /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                public _Metadata Metadata
                {
                    // This builds a new accessor rooted at "<API root>Metadata.".
                    get { return new _Metadata(this.root); }
                }

                /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                public _OnScreenControls OnScreenControls
                {
                    // This builds a new accessor rooted at "<API root>OnScreenControls.".
                    get { return new _OnScreenControls(this.root); }
                }

                /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                public _RTSP RTSP
                {
                    // Inside _API, this _RTSP is the type nested in _API, not the network _RTSP,
                    // so paths fall under "…Properties.API.RTSP.".
                    get { return new _RTSP(this.root); }
                }

                /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                public _WebService WebService
                {
                    // This builds a new accessor rooted at "<API root>WebService.".
                    get { return new _WebService(this.root); }
                }

                /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                public _WebSocket WebSocket
                {
                    // This builds a new accessor rooted at "<API root>WebSocket.".
                    get { return new _WebSocket(this.root); }
                }

                /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                public _SIP SIP
                {
                    // This builds a new accessor rooted at "<API root>SIP.".
                    get { return new _SIP(this.root); }
                }

                /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                public _PTZ PTZ
                {
                    // Inside _API, this _PTZ is the type nested in _API, not the one on
                    // _Properties, so paths fall under "…Properties.API.PTZ.".
                    get { return new _PTZ(this.root); }
                }
            }
        }
    }
}
