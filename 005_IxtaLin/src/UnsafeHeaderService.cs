using System;
using System.Globalization;
using System.Reflection;
using Telvonex.Core.Logging;

namespace IxtaLin
{
    /// <summary>
    /// Repeated calls only set the same flag to true again, so calling Start more than once does no
    /// harm.
    /// </summary>
    public class UnsafeHeaderService : IUnsafeHeaderService
    {
        /// <summary>
        /// Failed lookups are logged rather than thrown, so startup continues with strict parsing.
        /// </summary>
        public void Start()
        {
            SetAllowUnsafeHeaderParsing20();
        }

        /// <summary>
        /// Allow proper use of the 'Content-Length' Request Header
        /// </summary>
        private static void SetAllowUnsafeHeaderParsing20()
        {
            //Get the assembly that contains the internal class
            // .NET Framework's System.Net.Configuration is looked up by name: it is absent on .NET (Core), where this logs and returns.
            Assembly aNetAssembly = Type.GetType("System.Net.Configuration.SettingsSection, System")?.Assembly;
            if (aNetAssembly == null)
            {
                Log.Error("Could not get assembly for SettingsSection - could not enable unsafe headers");
                return;
            }

            //Use the assembly in order to get the internal type for the internal class
            Type aSettingsSectionInternalClassType = aNetAssembly.GetType("System.Net.Configuration.SettingsSectionInternal");
            if (aSettingsSectionInternalClassType == null)
            {
                Log.Error("Could not get SettingsSectionInternal type - could not enable unsafe headers");
                return;
            }

            //Use the internal static property to get an instance of the internal settings class.
            //If the static instance isn't created already invoking the property will create it for us.
            object anInstanceObject = aSettingsSectionInternalClassType.InvokeMember("Section",
              BindingFlags.Static | BindingFlags.GetProperty | BindingFlags.NonPublic, null,
              null, new object[] { }, CultureInfo.InvariantCulture);
            // The Section getter creates the shared instance if needed, so null here means the
            // lookup failed; each failed step logs and returns, leaving strict header parsing
            // unchanged.
            if (anInstanceObject == null)
            {
                Log.Error("Could not get instance of Section - could not enable unsafe headers");
                return;
            }

            //Locate the private bool field that tells the framework if unsafe headers are allowed

            FieldInfo anUnsafeHeaderParsingField = aSettingsSectionInternalClassType.GetField("useUnsafeHeaderParsing", BindingFlags.NonPublic | BindingFlags.Instance);
            // The field is found by its private name and set on the shared static instance, so the
            // change affects the whole process, not just this service.
            if (anUnsafeHeaderParsingField == null)
            {
                Log.Error("Could not get field info - could not enable unsafe headers");
                return;
            }

            //Change the value of this field using reflection
            anUnsafeHeaderParsingField.SetValue(anInstanceObject, true);
            Log.Info("Successfully enabled .Net 2.0 unsafe headers.");
        }
    }
}
