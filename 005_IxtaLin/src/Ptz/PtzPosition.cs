/*
 * An immutable snapshot of zoom, focus and brightness values with autofocus and auto-iris flags.
 * The get-only properties are fixed at construction, and no value range is checked.
 */
namespace IxtaLin.Ptz
{
    public class PtzPosition
    {
        public PtzPosition(int zoom, int focus, int brightness, bool autofocus, bool autoIris)
        {
            Zoom = zoom;
            Focus = focus;
            Brightness = brightness;
            Autofocus = autofocus;
            AutoIris = autoIris;
        }

        public int Zoom { get; }

        public int Focus { get; }

        public int Brightness { get; }

        public bool Autofocus { get; }

        public bool AutoIris { get; }
    }
}
