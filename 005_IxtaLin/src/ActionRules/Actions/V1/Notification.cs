using System;
using System.Collections.Specialized;
using System.Globalization;
using Telvonex.Core.Contracts;
using IxtaLin.ActionRules.Recipients;

// ReSharper disable InconsistentNaming

namespace IxtaLin.ActionRules.Actions.V1
{
    /// <summary>
    /// A notification action is a type of action that makes the device send a text message to a chosen recipient, 
    /// for example an e-mail recipient, HTTP recipient or a TCP recipient
    /// </summary>
    public class Notification : Action
    {
        private readonly Recipient recipient;

        /// <summary>
        /// Creates an instance of <see cref="Notification"/>.
        /// </summary>
        /// <param name="name">Name of the action</param>
        /// <param name="message">The message passed to the remote point.</param>
        /// <param name="recipient">The recipient of the message</param>
        /// <param name="httpParameters">Optional HTTP parameters for 'HTTP' notifications.</param>
        /// <param name="period">Optional time in milliseconds between reconnects for 'TCP' notifications.</param>
        /// <param name="subject">Optional subject for 'SMTP' notifications.</param>
        public Notification(
            string name,
            string message,
            Recipient recipient,
            string httpParameters = null,
            int period = 0,
            string subject = null) : base(id: null, name: name)
        {
            Parameter.RequiresNotNullOrWhiteSpace(message, nameof (message));
            Parameter.RequiresNotNull<Recipient>(recipient, nameof (recipient));

            // Each protocol sets only its own optional value, so the other keys are never written
            // for this instance.
            if (recipient.ProtocolType == ProtocolType.Http)
            {
                Parameter.RequiresNotNullOrWhiteSpace(httpParameters, nameof (httpParameters));

                this.HttpParameters = httpParameters;
            }

            if (recipient.ProtocolType == ProtocolType.Tcp)
            {
                // Zero, the default, is accepted for the period.
                Parameter.Requires(period >= 0, nameof (period));

                this.Period = period;
            }

            // Any protocol not matched above gets no extra value, yet TemplateId maps it to the
            // SMTP template.
            if (recipient.ProtocolType == ProtocolType.Smtp)
            {
                Parameter.RequiresNotNullOrWhiteSpace(subject, nameof (subject));

                this.Subject = subject;
            }

            Message    = message;
            this.recipient = recipient;
        }

        internal Notification(
            string id,
            string name,
            Recipient recipient,
            NameValueCollection parameters) : base(id, name)
        {
            Parameter.RequiresNotNull<NameValueCollection>(parameters, nameof (parameters));
            // The recipient is required because the protocol-specific getters and TemplateType
            // read it.
            Action.ThrowIfRecipientIsNull(recipient);

            // The period is checked only for TCP, the one protocol whose getter parses it.
            if (recipient.ProtocolType == ProtocolType.Tcp)
            {
                Action.ThrowIfNotInteger(parameters.Get("period"));
            }

            this.recipient = recipient;

            // All four keys are copied whatever the protocol; the getters still refuse to read the
            // ones that do not belong to it.
            SetValue("message", parameters);
            SetValue("parameters", parameters);
            SetValue("period", parameters);
            SetValue("subject", parameters);
        }

        /// <summary>
        /// Gets the message sent to the remote point.
        /// </summary>
        public string Message
        {
            get => Parameters.Get("message");
            private set => Parameters.Set("message", value);
        }

        /// <summary>
        /// Gets the HTTP parameters for HTTP notifications.
        /// </summary>
        public string HttpParameters
        {
            get
            {
                // Reading a value that belongs to a different protocol throws, even when the key
                // is present.
                Parameter.Requires(recipient.ProtocolType == ProtocolType.Http, "Http Parameters is only supported when recipient is of type HTTP.");

                return Parameters.Get("parameters");
            }
            private set => Parameters.Set("parameters", value);
        }

        /// <summary>
        /// Gets the period between reconnects for TCP notifications.
        /// </summary>
        public int Period
        {
            get
            {
                Parameter.Requires(recipient.ProtocolType == ProtocolType.Tcp, "Period is only supported when recipient is of type TCP.");

                return int.Parse(Parameters.Get("period"), CultureInfo.InvariantCulture);
            }
            private set => Parameters.Set("period", value.ToString(CultureInfo.InvariantCulture));
        }


        /// <summary>
        /// Gets the subject for SMTP notifications.
        /// </summary>
        public string Subject
        {
            get
            {
                Parameter.Requires(recipient.ProtocolType == ProtocolType.Smtp, "Subject is only supported when recipient is of type SMTP.");

                return Parameters.Get("subject");
            }
            private set => Parameters.Set("subject", value);
        }

        /// <inheritdoc />
        public override Recipient Recipient => this.recipient;

        /// <inheritdoc />
        public override string TemplateType => TemplateId(this.recipient);

        /// <summary>
        /// Gets the template id of the action.
        /// </summary>
        public static string TemplateId(Recipient recipient)
        {
            // Every protocol other than HTTP and TCP gets the SMTP template id.
            switch (recipient.ProtocolType)
            {
                case ProtocolType.Http: 
                    return "com.telvonex.action.notification.http";

                case ProtocolType.Tcp: 
                    return "com.telvonex.action.notification.tcp";

                default: 
                    return "com.telvonex.action.notification.smtp";
            }
        }
    }
}
