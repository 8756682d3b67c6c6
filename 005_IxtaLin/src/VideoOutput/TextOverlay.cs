/*
 * Get-only snapshot of a text overlay. It holds the chosen background and text colors, the clock,
 * date and text switches, and the position and text, along with lists of available colors and
 * positions. RequestBuilder sends only the chosen values. Only the text is checked for null, so
 * the lists may be null, and they are stored by reference as passed in.
 */
using System.Collections.Generic;
using Telvonex.Core.Contracts;

namespace IxtaLin.VideoOutput
{
    public class TextOverlay
    {
        public TextOverlay(
            OverlayBackgroundColor backgroundColor, 
            OverlayTextColor textColor, 
            bool clockEnabled,
            bool dateEnabled, 
            OverlayPosition position, 
            string overlayText, 
            bool textEnabled,
            IReadOnlyList<OverlayBackgroundColor> availableBackgroundColors,
            IReadOnlyList<OverlayTextColor> availableTextColors, 
            IReadOnlyList<OverlayPosition> availablePositions)
        {
            // The text becomes the request's string value in RequestBuilder, so null is rejected
            // here at construction.
            Parameter.RequiresNotNull(overlayText);
            SelectedBackgroundColor = backgroundColor;
            SelectedTextColor = textColor;
            ClockEnabled = clockEnabled;
            DateEnabled = dateEnabled;
            Position = position;
            OverlayText = overlayText;
            TextEnabled = textEnabled;
            AvailableBackgroundColors = availableBackgroundColors;
            AvailableTextColors = availableTextColors;
            AvailablePositions = availablePositions;
        }

        public OverlayBackgroundColor SelectedBackgroundColor { get; }

        public OverlayTextColor SelectedTextColor { get; }

        public bool ClockEnabled { get; }

        public bool DateEnabled { get; }

        public OverlayPosition Position { get; }

        public string OverlayText { get; }

        public bool TextEnabled { get; }

        public IReadOnlyList<OverlayBackgroundColor> AvailableBackgroundColors { get; }

        public IReadOnlyList<OverlayTextColor> AvailableTextColors { get; }
        
        public IReadOnlyList<OverlayPosition> AvailablePositions { get; }
    }
}
