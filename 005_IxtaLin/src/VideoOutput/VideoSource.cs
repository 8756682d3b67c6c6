/*
 * Holds a video source's name, id and active flag, and compares by value. Two sources are equal
 * when name (ordinal), id and active all match, and a subclass instance can match as well. No ==
 * operator is defined, so == still compares references.
 */
using System;

namespace IxtaLin.VideoOutput
{
    public class VideoSource
    {
        public VideoSource(string name, int id, bool active)
        {
            Name = name;
            Id = id;
            Active = active;
        }

        public string Name { get; }

        public int Id { get; }

        public bool Active { get; }
        
        public override bool Equals(object obj)
        {
            if (!(obj is VideoSource other)) return false;
            return string.Equals(Name, other.Name, StringComparison.Ordinal)
                   && Id == other.Id 
                   && Active == other.Active;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = Id;
                // A null name contributes 0 to the hash.
                hashCode = (hashCode * 397) ^ (Name != null ? Name.GetHashCode(StringComparison.InvariantCulture) : 0);
                hashCode = (hashCode * 397) ^ Active.GetHashCode();
                return hashCode;
            }
        }
    }
}
