/*
 * Holds a zip stream profile name paired with its maximum level. Two profiles are equal only when
 * they share the exact runtime type, the name and the level.
 */
namespace IxtaLin.ZipStream
{
	public class ZipStreamProfile
	{
		public ZipStreamProfile(ProfileName name, int maxLevel)
		{
			Name = name;
			MaxLevel = maxLevel;
		}

		public ProfileName Name { get; }

		public int MaxLevel { get; }

		public override bool Equals(object obj)
		{
			if (obj == null || this.GetType() != obj.GetType())
			{
				return false;
			}

			return (this.Name == ((ZipStreamProfile)obj).Name) && (this.MaxLevel == ((ZipStreamProfile)obj).MaxLevel);
		}

		public override int GetHashCode()
		{
			return Name.GetHashCode() + MaxLevel.GetHashCode();
		}
	}
}
