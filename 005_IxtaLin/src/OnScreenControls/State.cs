/*
 * Describes one state by five strings, nice name, info, value, match and path, that are set in the
 * constructor and cannot change afterwards.
 */
namespace IxtaLin.OnScreenControls
{
    public class State
    {
        public State(string niceName, string info, string value, string match, string path)
        {
            NiceName = niceName;
            Info = info;
            Value = value;
            Match = match;
            Path = path;
        }

        public string NiceName { get; }

        public string Info { get; }

        public string Value { get; }

        public string Match { get; }

        public string Path { get; }
    }
}
