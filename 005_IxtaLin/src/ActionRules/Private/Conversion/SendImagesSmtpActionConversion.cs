/*
 * Adds renames for the send-images-by-SMTP rule around the base conversion: going to V2, address
 * becomes email_to and additional_info becomes message, and mail server fields are added with
 * defaults; going to V1 reverses them. The base then chooses the template from as_long_as_active
 * and, under AlwaysRemove, drops it going to V2 and restores it going back.
 */
using System.Collections.Specialized;
using IxtaLin.ActionRules.Actions;

namespace IxtaLin.ActionRules.Private.Conversion
{
    internal class SendImagesSmtpActionConversion : ActionConversion
    {
        public SendImagesSmtpActionConversion(string v1Action,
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

        /// <summary>
        /// Example: address X, additional_info hi and as_long_as_active 1 give the unlimited
        /// template with email_to and email_from both X, message hi, port 25, and no
        /// as_long_as_active.
        /// </summary>
        public override Action ToV2ActionFromV1(string id, string name, NameValueCollection parameters)
        {
            parameters.Add("email_to", parameters["address"]);
            parameters.Remove("address");

            parameters.Add("message", parameters["additional_info"]);
            parameters.Remove("additional_info");

            // Add missing v3 parameters
            parameters.Add("pop_port", "");
            parameters.Add("encryption", "none");
            parameters.Add("qos", "");
            parameters.Add("login", "");
            parameters.Add("pop_login", "");
            parameters.Add("password", "");
            // Reads the email_to just set from address, so the sender defaults to the recipient; a
            // missing address leaves both null.
            parameters.Add("email_from", parameters["email_to"]);
            parameters.Add("host", "");
            parameters.Add("port", "25");
            parameters.Add("pop_password", "");
            parameters.Add("validate_server_cert", "0");
            parameters.Add("pop_host", "");

            return base.ToV2ActionFromV1(id, name, parameters);
        }

        /// <summary>
        /// After these edits the base adds as_long_as_active 0 for the fixed template and 1 for the
        /// unlimited one, and throws for any other template.
        /// </summary>
        public override Action ToV1ActionFromV2(string template,
                                                string id,
                                                string name,
                                                NameValueCollection parameters)
        {
            parameters.Add("address", parameters["email_to"]);
            parameters.Remove("email_to");

            parameters.Add("additional_info", parameters["message"]);
            parameters.Remove("message");

            // Remove added v3 parameters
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
    }
}
