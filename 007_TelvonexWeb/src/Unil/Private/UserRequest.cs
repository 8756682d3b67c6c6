/*
 * JSON body for the serial-number UNIL user request; UnilService fills every property, and
 * DeviceSignature and ClientPublicKey hold base64 text.
 */
namespace Telvonex.Web.Unil.Private
{
    internal class UserRequest
    {
        public string SerialNumber { get; set; }
        public string Salt { get; set; }
        public string Password { get; set; }
        public string DeviceSignature { get; set; }
        public string ClientPublicKey { get; set; }
    }
}
