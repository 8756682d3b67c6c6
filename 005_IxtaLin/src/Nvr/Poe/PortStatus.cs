/*
 * Value type for one PoE port's reported state. Equals(object) filters out null, identity and a
 * different exact type, then delegates to the typed Equals. The typed Equals compares port, status
 * code and both strings exactly, but treats power limits less than 0.1 apart as equal.
 */
namespace IxtaLin.Nvr.Poe
{
    using System;
    using System.Collections.Generic;

    public class PortStatus : IEquatable<PortStatus>
    {
        public PortStatus(
            int portNumber,
            PortStatusCode statusCode,
            string description,
            string extra,
            double classPowerLimit)
        {
            this.PortNumber = portNumber;
            this.StatusCode = statusCode;
            this.Description = description;
            this.Extra = extra;
            this.ClassPowerLimit = classPowerLimit;
        }

        public int PortNumber { get; }

        public PortStatusCode StatusCode { get; }

        public string Description { get; }

        public string Extra { get; }

        public double ClassPowerLimit { get; }

        public bool Equals(PortStatus other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Example: limits of 15.0 and 15.05 differ by 0.05 and compare equal, while 15.0 and
            // 15.25 differ by 0.25 and do not.
            return this.PortNumber == other.PortNumber &&
                   this.StatusCode == other.StatusCode &&
                   this.Description == other.Description &&
                   this.Extra == other.Extra &&
                   Math.Abs(this.ClassPowerLimit - other.ClassPowerLimit) < 0.1;
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Comparing exact runtime types means an instance of a type derived from PortStatus
            // never equals a plain PortStatus through this overload.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return this.Equals((PortStatus)obj);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply-add steps wrap on overflow instead of throwing.
            // ClassPowerLimit is left out, so two statuses that Equals accepts despite slightly
            // different limits still get the same hash.
            unchecked
            {
                var hashCode = 1806182334;
                hashCode = (hashCode * -1521134295) + this.PortNumber.GetHashCode();
                hashCode = (hashCode * -1521134295) + this.StatusCode.GetHashCode();
                hashCode = (hashCode * -1521134295) + EqualityComparer<string>.Default.GetHashCode(this.Description);
                hashCode = (hashCode * -1521134295) + EqualityComparer<string>.Default.GetHashCode(this.Extra);
                return hashCode;
            }
        }
    }
}
