/*
 * Holds a rotation in degrees together with a quad-view support flag and an active flag. Equality
 * compares all three values and only matches objects of exactly the same runtime type. The
 * operators go through object.Equals, which handles nulls before calling the override.
 */
namespace IxtaLin.VideoOutput
{
    public class Rotation
    {
        public Rotation(int degrees, bool quadViewSupport, bool isActive)
        {
            Degrees = degrees;
            HasQuadViewSupport = quadViewSupport;
            IsActive = isActive;
        }

        public int Degrees { get; }

        public bool HasQuadViewSupport { get; }

        public bool IsActive { get; }

        #region Equality

        public static bool operator ==(Rotation left, Rotation right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(Rotation left, Rotation right)
        {
            return !Equals(left, right);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            return obj.GetType() == GetType() && Equals((Rotation)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // For 90, true and false: 90*397=35730, xor 1 gives 35731, then
                // 35731*397=14185207, xor 0 stays 14185207. Unchecked lets larger products wrap
                // instead of throwing.
                var hashCode = Degrees;
                hashCode = (hashCode * 397) ^ HasQuadViewSupport.GetHashCode();
                hashCode = (hashCode * 397) ^ IsActive.GetHashCode();
                return hashCode;
            }
        }

        protected bool Equals(Rotation other)
        {
            return Degrees == other.Degrees && HasQuadViewSupport == other.HasQuadViewSupport && IsActive == other.IsActive;
        }

        #endregion
    }
}
