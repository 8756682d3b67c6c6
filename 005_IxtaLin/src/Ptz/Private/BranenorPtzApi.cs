/*
 * Holds the fixed strings for pan, tilt and zoom requests: two CGI paths, command and parameter
 * names, move directions, text fragments that name commands, and regular expressions that read
 * key=value lines from responses. Every member is a compile-time constant, so the class has no
 * state and nothing to initialize.
 */
using JetBrains.Annotations;


namespace IxtaLin.Ptz.Private
{
	internal static class BranenorPtzApi
	{
		internal const string Position         = "position";
		internal const string PtzCgiPath       = "telvonex-cgi/com/ptz.cgi";
		internal const string PtzConfigCgiPath = "telvonex-cgi/com/ptzconfig.cgi";
		internal const string PtzInfo          = "info";
		internal const string PtzAuxiliary     = "auxiliary";

		internal const string PtzQuery = "query";

		internal const string PtzMove                    = "move";
		internal const string PtzCenter                  = "center";
		internal const string PtzRZoom                   = "rzoom";
		internal const string PtzPan                     = "pan";
		internal const string PtzTilt                    = "tilt";
		internal const string PtzGotoServerPresetName    = "gotoserverpresetname";
		internal const string PtzGotoServerPresetNumber  = "gotoserverpresetno";
		internal const string PtzGotoServerPresetNo      = "gotoserverpresetno";

		internal const string PtzSetServerPresetName      = "setserverpresetname";
		internal const string PtzRemoveServerPresetName   = "removeserverpresetname";
		internal const string PtzGetPresetNames           = "query";
		internal const string PtzGetPresetNamesParameter  = "presetposcam";
		internal const string AddPresetParameter          = "setserverpresetname";
		internal const string RemovePresetParameter       = "removeserverpresetname";
		internal const string RemovePresetParameterByNumber = "removeserverpresetno";

		internal const string PtzImageWidth = "imagewidth";
		internal const string PtzImageHeight = "imageheight";

		/// <summary>
		/// Values for the move command: four sides and four diagonals, with each diagonal written
		/// as a single word.
		/// </summary>
		internal const string PtzMoveUp = "up";
		internal const string PtzMoveDown = "down";
		internal const string PtzMoveLeft = "left";
		internal const string PtzMoveRight = "right";
		internal const string PtzMoveUpLeft = "upleft";
		internal const string PtzMoveUpRight = "upright";
		internal const string PtzMoveDownLeft = "downleft";
		internal const string PtzMoveDownRight = "downright";
		internal const string Camera = "camera";

		/// <summary>
		/// Reads one key=value line ending in \r\n and drops an optional root. prefix. For
		/// root.presetposno1=Home\r\n, param is presetposno1 and value is Home. The value group is
		/// optional, so x=\r\n still matches with no value. When a value is present, its last
		/// character is neither CR nor LF.
		/// </summary>
		internal const string PtzPresetRegResponsePattern =
			@"^(root\.)?(?<param>[^=\r\n]*)=(?<value>.*[^\r\n])?\r\n";

		/// <summary>
		/// Same shape as the pattern above, for responses whose lines end in a bare \n rather than
		/// \r\n.
		/// </summary>
		internal const string AlternativePtzPresetRegResponsePattern =
			@"^(root\.)?(?<param>[^=\r\n]*)=(?<value>.*[^\n])?\n";

		/// <summary>
		/// The line end is optional here, so a last line with nothing after it still matches. For
		/// pan=12.5\r\n, param is pan and value is 12.5.
		/// </summary>
		internal const string PtzPositionResponsePattern =
			@"^(root\.)?(?<param>[^=]*)=(?<value>.*[^\r\n])?(\r\n)?";

		internal const string PtzSupportedPattern           = "Available commands";

		/// <summary>
		/// Absolute form with a value n. The relative form below, with an r prefix, takes an offset
		/// instead, and focus and iris follow the same pairing.
		/// </summary>
		internal const string ZoomSupportedPattern          = @"zoom=[n]";

		internal const string RelativeZoomSupportedPattern  = @"rzoom=[offset]";

		internal const string FocusSupportedPattern         = @"focus=[n]";

		internal const string RelativeFocusSupportedPattern = @"rfocus=[offset]";

		internal const string IrisSupportedPattern          = @"iris=[n]";

		internal const string RelativeIrisSupportedPattern  = @"riris=[offset]";

		internal const string TraverseSupportedPattern      = @"continuoustraverse";

		internal const string ContinuousZoomMove            = @"continuouszoommove";

		internal const string ContinuousPanTiltMove         = @"continuouspantiltmove";

		/// <summary>
		/// Available for supported cameras.
		/// </summary>
		internal const string PtzContinuousTraverse = @"continuoustraverse";

		/// <summary>
		/// Available for supported cameras.
		/// </summary>
		internal const string PtzContinuousFocus = @"continuousfocusmove";

		/// <summary>
		/// Available for supported cameras.
		/// </summary>
		internal const string PtzContinuousZoom = @"continuouszoommove";

		/// <summary>
		/// Available for supported cameras
		/// Can also be represented as arearouter - depending on product
		/// </summary>
		internal const string PtzZoomToArea = @"areazoom";

		internal const string BrightnessKey = "brightness";

		internal const string AutofocusKey = "autofocus";

		internal const string AutoirisKey = "autoiris";

		internal const string FocusKey = "focus";

		internal const string ZoomKey = "zoom";

		internal const string PtzRFocus = "rfocus";

		internal const string On = "on";

		internal const string Off = "off";
	}
}
