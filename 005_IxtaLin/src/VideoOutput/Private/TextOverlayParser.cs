/*
 * Converts the text overlay section of a response, already split by ResponseParser into elements
 * keyed by local name, into a TextOverlay. Each of seven named settings is looked up directly. Its
 * CurrentValue, plus AvailableValues for the colour and position settings, is converted with one
 * of the private converters below. Unknown enum text is logged and replaced by a fixed fallback
 * instead of failing, while bad boolean text is passed to ExceptionHelper.
 */
namespace IxtaLin.VideoOutput.Private
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    using Telvonex.Core.Contracts;
    using IxtaLin.Common;
    using IxtaLin.Private;

    internal static class TextOverlayParser
    {
         public static TextOverlay Parse(Dictionary<string, XElement> textOverlayContainer)
        {
            Parameter.RequiresNotNull(textOverlayContainer);

            // The response returns all the text overlay values in a set of dictionaries/objects with the same structure
            var backgroundColorContainer = textOverlayContainer["BGColor"];
            // If any of the seven keys is missing, the dictionary indexer throws
            // KeyNotFoundException before anything is parsed.
            var clockContainer = textOverlayContainer["ClockEnabled"];
            var colorContainer = textOverlayContainer["Color"];
            var dateContainer = textOverlayContainer["DateEnabled"];
            var positionContainer = textOverlayContainer["Position"];
            var textContainer = textOverlayContainer["String"];
            var textEnabledContainer = textOverlayContainer["TextEnabled"];

            var activeBackgroundColor = backgroundColorContainer            
                .ParseElementValue(VideoOutputXmlNames.CurrentValue, ParseBackgroundColorEnum);

            // The same converter is handed to ParseElementListValue, so any available value it
            // converts falls back in the same way as the current value.
            var availableBackgroundColors = backgroundColorContainer
                .ParseElementListValue(VideoOutputXmlNames.AvailableValues, ParseBackgroundColorEnum);

            var activeTextColor = colorContainer
                .ParseElementValue(VideoOutputXmlNames.CurrentValue, ParseTextColorEnum);

            var availableTextColors = colorContainer
                .ParseElementListValue(VideoOutputXmlNames.AvailableValues, ParseTextColorEnum);
        
            var activePosition= positionContainer
                .ParseElementValue(VideoOutputXmlNames.CurrentValue, ParsePositionEnum);

            var availablePositions= positionContainer
                .ParseElementListValue(VideoOutputXmlNames.AvailableValues, ParsePositionEnum);

            var clockIsEnabled = clockContainer
                .ParseElementValue(VideoOutputXmlNames.CurrentValue, ParseBool);

            var dateIsEnabled = dateContainer
                .ParseElementValue(VideoOutputXmlNames.CurrentValue, ParseBool);

            var textIsEnabled = textEnabledContainer
                .ParseElementValue(VideoOutputXmlNames.CurrentValue, ParseBool);

            // The overlay text is passed through unchanged by the identity converter.
            var text = textContainer
                .ParseElementValue(
                    VideoOutputXmlNames.CurrentValue,
                    value => value);

            return new TextOverlay(
                activeBackgroundColor,
                activeTextColor,
                clockIsEnabled,
                dateIsEnabled,
                activePosition,
                text,
                textIsEnabled,
                availableBackgroundColors,
                availableTextColors,
                availablePositions);
        }

        /// <summary>
        /// Unlike the enum converters, there is no fallback: text other than true or false, in any
        /// case, goes to ExceptionHelper.ThrowProtocolException.
        /// </summary>
        private static bool ParseBool(string value)
        {
            bool result;
            if (!bool.TryParse(value, out result))
            {
                ExceptionHelper.ThrowProtocolException("Could not parse bool {0}", value);
            }

            return result;
        }

        /// <summary>
        /// Matching ignores case and also accepts numeric strings. Unrecognised text logs a warning
        /// and becomes Transparent, so a device reporting an unknown colour still yields an
        /// overlay.
        /// </summary>
        private static OverlayBackgroundColor ParseBackgroundColorEnum(string text)
        {
            OverlayBackgroundColor result;
            if (!System.Enum.TryParse(text, true, out result))
            {
                Telvonex.Core.Logging.Log.Warn("Unsupported background colour recieved from camera - {0}", text);
                result = OverlayBackgroundColor.Transparent;
            }

            return result;
        }

        /// <summary>
        /// Follows the same rule as the background colour, with Black as the fallback.
        /// </summary>
        private static OverlayTextColor ParseTextColorEnum(string text)
        {
            OverlayTextColor result;
            if (!System.Enum.TryParse(text, true, out result))
            {
                Telvonex.Core.Logging.Log.Warn("Unsupported text colour recieved from camera - {0}", text);
                result = OverlayTextColor.Black;
            }

            return result;
        }

        /// <summary>
        /// Follows the same rule again, falling back to Top.
        /// </summary>
        private static OverlayPosition ParsePositionEnum(string text)
        {
            OverlayPosition result;
            if (!System.Enum.TryParse(text, true, out result))
            {
                Telvonex.Core.Logging.Log.Warn("Unsupported position recieved from camera - {0}", text);
                result = OverlayPosition.Top;
            }

            return result;
        }
    }
}
