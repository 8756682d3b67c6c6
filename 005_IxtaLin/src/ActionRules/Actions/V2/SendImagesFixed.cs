/*
 * Models an action that mails images to an SmtpExtended recipient. The recipient is kept in a
 * field, and the other eight settings are kept as text in the inherited Parameters. The Recipient
 * override exposes that field, so the recipient never passes through Parameters. String settings
 * are read and written on Parameters directly, while integer settings go through the base GetValue
 * and the int overload of SetValue. The internal constructor receives the recipient separately
 * from the collection and passes each of the eight keys to the base SetValue.
 */
namespace IxtaLin.ActionRules.Actions.V2
{
    using Telvonex.Core.Contracts;
    using IxtaLin.ActionRules.Recipients;
    using System;
    using System.Collections.Specialized;

    public class SendImagesFixed : Actions.Action
    {
        /// <summary>
        /// Set once by either constructor and never changed; Recipient returns it.
        /// </summary>
        private readonly SmtpExtended smtpExtended;

        public SendImagesFixed(
            SmtpExtended smtpExtended, string name, int imagesPerMail, int preDuration, int maxImages,
            string fileName, int qualityOfService, int maxSequenceNumber, string streamOptions, int postDuration) :
            base(null, name)
        {
            // Durations, maximum image count and maximum sequence number must be zero or more,
            // while imagesPerMail and qualityOfService are not range-checked.
            smtpExtended.RequiresNotNull();
            streamOptions.RequiresNotNullOrWhiteSpace();
            fileName.RequiresNotNullOrWhiteSpace();
            Parameter.Requires(preDuration >= 0, "Pre buffer duration must be positive.");
            Parameter.Requires(postDuration >= 0, "Post buffer duration must be positive.");
            Parameter.Requires(maxImages >= 0, "Max images must be positive");
            Parameter.Requires(maxSequenceNumber >= 0, "Max sequence number must be positive.");
            this.smtpExtended = smtpExtended;
            this.MaxImages = maxImages;
            this.FileName = fileName;
            this.MaxSequenceNumber = maxSequenceNumber;
            this.StreamOptions = streamOptions;
            this.ImagesPerMail = imagesPerMail;
            this.PreBufferDuration = preDuration;
            this.QualityOfService = qualityOfService;
            this.PostBufferDuration = postDuration;
        }

        internal SendImagesFixed(string id, string name, SmtpExtended recipient, NameValueCollection parameters)
            : base(id, name)
        {
            parameters.RequiresNotNull();
            recipient.RequiresNotNull();

            // The recipient is assigned before the keys are handed over, and it comes from its own
            // argument, not from the collection.
            this.smtpExtended = recipient;
            this.SetValue("images_per_mail", parameters);
            this.SetValue("pre_duration", parameters);
            this.SetValue("max_images", parameters);
            this.SetValue("filename", parameters);
            this.SetValue("qos", parameters);
            this.SetValue("max_sequence_number", parameters);
            this.SetValue("stream_options", parameters);
            this.SetValue("post_duration", parameters);
        }

        public override Recipient Recipient
        {
            get
            {
                return this.smtpExtended;
            }
        }

        public string StreamOptions
        {
            get
            {
                return this.Parameters.Get("stream_options");
            }

            private set
            {
                this.Parameters.Set("stream_options", value);
            }
        }

        public int QualityOfService
        {
            get
            {
                // Delegates to the base GetValue instead of parsing here, unlike StreamOptions and
                // FileName, which return raw text.
                return this.GetValue("qos");
            }

            private set
            {
                this.SetValue("qos", value);
            }
        }

        public int PreBufferDuration
        {
            get
            {
                return this.GetValue("pre_duration");
            }

            private set
            {
                // The int overload of SetValue is used here, not the collection-based one that the
                // internal constructor calls.
                this.SetValue("pre_duration", value);
            }
        }

        public int PostBufferDuration
        {
            get
            {
                return this.GetValue("post_duration");
            }

            private set
            {
                this.SetValue("post_duration", value);
            }
        }

        public int MaxImages
        {
            get
            {
                return this.GetValue("max_images");
            }

            private set
            {
                this.SetValue("max_images", value);
            }
        }

        public string FileName
        {
            get
            {
                // Stored under the lowercase key "filename"; the text is returned as it was set.
                return this.Parameters.Get("filename");
            }

            private set
            {
                this.Parameters.Set("filename", value);
            }
        }

        public int MaxSequenceNumber
        {
            get
            {
                return this.GetValue("max_sequence_number");
            }

            private set
            {
                this.SetValue("max_sequence_number", value);
            }
        }

        public int ImagesPerMail
        {
            get
            {
                return this.GetValue("images_per_mail");
            }

            private set
            {
                this.SetValue("images_per_mail", value);
            }
        }

        public static string TemplateId
        {
            get
            {
                // Identifies the fixed send-images-over-SMTP template.
                return "com.telvonex.action.fixed.send_images.smtp";
            }
        }

        public override string TemplateType
        {
            get
            {
                return TemplateId;
            }
        }
    }
}
