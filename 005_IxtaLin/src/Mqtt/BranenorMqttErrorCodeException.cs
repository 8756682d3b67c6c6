namespace IxtaLin.Mqtt
{
    using System;
    using System.Reflection;

    /// <summary>
    /// Represents an API error when communicating with Telvonex Branenor devices.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class BranenorMqttErrorCodeException : BranenorErrorCodeException<MqttErrorCode>
    {
        /// <summary>
        /// Adds nothing to the base class. It fixes the generic argument to MqttErrorCode.
        /// </summary>
        public BranenorMqttErrorCodeException(MqttErrorCode errorCode, string errorMessage = null, Exception innerException = null) : base(errorCode, errorMessage, innerException)
        {
        }
    }
}
