/*
 * Adapts the plain ActionConversion for SMTP notifications by editing parameters around the base
 * step: V1 to V2 renames address to email_to and adds the mail server fields with defaults, and V2
 * to V1 undoes both. Its rule has only a fixed template and no V1Parameter, so the base picks the
 * fixed template and adds nothing on return.
 */
using System.Collections.Specialized;
using IxtaLin.ActionRules.Actions;

namespace IxtaLin.ActionRules.Private.Conversion
{
    internal class NotificationSmtpActionConversion : ActionConversion
    {
        public NotificationSmtpActionConversion(string v1Action,
                                                string? v2ActionUnlimited = null,
                                                string? v2ActionFixed = null,
                                                string? v1Parameter = null,
                                                string? v1ParameterFixedValue = null,
                                                string? v1ParameterUnlimitedValue = null,
                                                RemoveMode v2RemoveParameter = RemoveMode.Keep)
            : base(v1Action, v2ActionUnlimited, v2ActionFixed, v1Parameter,
                   v1ParameterFixedValue, v1ParameterUnlimitedValue, v2RemoveParameter)
        {
        }

        public override Action ToV1ActionFromV2(string template,
                                                string id,
                                                string name,
                                                NameValueCollection parameters)
        {
            // A missing email_to reads as null, so address is then added with a null value; an
            // address already present gets this value appended rather than replaced.
            parameters.Add("address", parameters["email_to"]);
            parameters.Remove("email_to");

            // Remove the extra v3 parameters.
            parameters.Remove("pop_port");
            parameters.Remove("encryption");
            parameters.Remove("qos");
            parameters.Remove("login");
            parameters.Remove("pop_login");
            parameters.Remove("password");
            parameters.Remove("email_from");
            parameters.Remove("host");
            parameters.Remove("port");
            parameters.Remove("pop_password");
            parameters.Remove("validate_server_cert");
            parameters.Remove("pop_host");

            return base.ToV1ActionFromV2(template, id, name, parameters);
        }

        /// <summary>
        /// All edits happen before the base call, because the base builds an UnknownAction that
        /// copies the collection when constructed.
        /// </summary>
        public override Action ToV2ActionFromV1(string id, string name, NameValueCollection parameters)
        {
            parameters.Add("email_to", parameters["address"]);
            parameters.Remove("address");

            // Defaults: encryption none, port 25, validate_server_cert 0 and the rest empty;
            // email_from stays empty here, unlike the send-images conversion.
            parameters.Add("pop_port", "");
            parameters.Add("encryption", "none");
            parameters.Add("qos", "");
            parameters.Add("login", "");
            parameters.Add("pop_login", "");
            parameters.Add("password", "");
            parameters.Add("email_from", "");
            parameters.Add("host", "");
            parameters.Add("port", "25");
            parameters.Add("pop_password", "");
            parameters.Add("validate_server_cert", "0");
            parameters.Add("pop_host", "");

            return base.ToV2ActionFromV1(id, name, parameters);
        }

    }
}
