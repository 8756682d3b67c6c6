/*
 * Immutable pairing of an integer index with a name; both are set only through the constructor.
 */
namespace IxtaLin.PrivacyMasks
{
    public class PrivacyMaskName
    {
        public PrivacyMaskName(int index, string name)
        {
            Index = index;
            Name = name;
        }

        public int Index { get; private set; }

        public string Name { get; private set; }
    }
}
