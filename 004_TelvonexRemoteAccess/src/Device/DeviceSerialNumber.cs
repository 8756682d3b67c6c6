using System;
using System.Text;
using System.Text.RegularExpressions;
using Telvonex.Core.Contracts;

namespace Telvonex.RemoteAccess.Device
{
    /// <summary>
    /// The serial number of a device.
    /// </summary>
    public struct DeviceSerialNumber
    {
        /// <summary>
        /// The value of a serial number with no value.
        /// </summary>
        public static readonly DeviceSerialNumber Empty;

        /// <summary>
        /// ToString returns this value for a default instance, so Empty and an explicit all-zero
        /// serial compare equal.
        /// </summary>
        private const string EmptySerialsNumber = "000000000000";
        private const int SerialNumberLength = 12;
        private static readonly Regex OnlyHexadecimalCharactersRegex = new Regex("^[a-fA-F0-9]+$");
        private readonly string serialNumber;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceSerialNumber" /> struct.
        /// </summary>
        /// <param name="serialNumber">The serial number of the camera device.</param>
        public DeviceSerialNumber(string serialNumber)
        {
            // A valid serial is exactly 12 hexadecimal characters in either case; anything else is
            // rejected here.
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            Parameter.Requires(serialNumber.Length == SerialNumberLength);
            Parameter.Requires(IsOnlyHexadecimalCharacters(serialNumber));

            this.serialNumber = serialNumber;
        }

        /// <summary>
        /// Gets a value indicating whether the value of the instance is equal to Empty.
        /// </summary>
        public bool IsEmpty => ToString() == EmptySerialsNumber;

        /// <summary>
        /// Implicit conversion from <see cref="DeviceSerialNumber" /> to string.
        /// </summary>
        /// <param name="deviceSerialNumber">The seriel number to convert.</param>
        public static implicit operator string(DeviceSerialNumber deviceSerialNumber)
        {
            // The resulting string is always uppercase.
            return deviceSerialNumber.ToString();
        }

        /// <summary>
        /// Returns whether or not the specified parameter is equal to the CameraSerialNumber instance.
        /// </summary>
        /// <param name="first">A serial number.</param>
        /// <param name="second">The serial number that the first one should be compared to.</param>
        /// <returns>
        /// True if the value of the 'first' is equal to the 'CameraSerialNumberToCompare'; otherwise, false.
        /// </returns>
        public static bool operator ==(DeviceSerialNumber first, DeviceSerialNumber second)
        {
            // Compares the uppercase forms, so serials that differ only in case are equal.
            return first.ToString() == second.ToString();
        }

        /// <summary>
        /// Returns whether or not the specified parameter is non-equal to the CameraSerialNumber instance.
        /// </summary>
        /// <param name="first">A serial number.</param>
        /// <param name="second">The serial number that the first one should be compared to.</param>
        /// <returns>
        /// True if the value of the 'first' is non equal to the 'CameraSerialNumberToCompare'; otherwise, false.
        /// </returns>
        public static bool operator !=(DeviceSerialNumber first, DeviceSerialNumber second)
        {
            return !(first == second);
        }

        /// <summary>
        /// Returns whether or not the specified parameter is equal to the CameraSerialNumber instance.
        /// </summary>
        /// <param name="obj">The object to compare with the CameraSerialNumber instance.</param>
        /// <returns>
        /// True if the value of the 'obj' is equal to the CameraSerialNumber; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Compares against obj.ToString(), so a string holding the same uppercase serial also
            // counts as equal.
            return obj != null && ToString() == obj.ToString();
        }

        /// <summary>
        /// Gets the hashcode for this instance.
        /// </summary>
        /// <returns>
        /// The hashcode for this instance.
        /// </returns>
        public override int GetHashCode()
        {
            // Uses the first four bytes of the UTF-8 text; serials with the same first four
            // characters share a hash code.
            return BitConverter.ToInt32(Encoding.UTF8.GetBytes(ToString()), 0);
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents this camera serial number.
        /// </returns>
        public override string ToString()
        {
            // A default struct has a null field and reports the all-zero serial.
            return serialNumber?.ToUpperInvariant() ?? EmptySerialsNumber;
        }

        /// <summary>
        /// Determines if the text argument only contains hexadecimal characters (A-F, 0-9)
        /// </summary>
        /// <param name="cameraSerialNumber">The camera serial number.</param>
        /// <returns>
        /// True if the camera serial number only contains hexadecimal characters; otherwise, false.
        /// </returns>
        private static bool IsOnlyHexadecimalCharacters(string cameraSerialNumber)
        {
            return OnlyHexadecimalCharactersRegex.IsMatch(cameraSerialNumber);
        }
    }
}
