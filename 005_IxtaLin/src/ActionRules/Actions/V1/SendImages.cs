namespace IxtaLin.ActionRules.Actions.V1
{
    using Telvonex.Core.Contracts;
    using IxtaLin.ActionRules.Recipients;
    using System.Collections.Specialized;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;

    /// <summary>
    ///     Send pre/post alarm images to recipient.
    /// </summary>
    public class SendImages : Action
    {
        /// <summary>
        /// The recipient is held in a field rather than in Parameters, so it is the only state not
        /// written through the Parameters collection.
        /// </summary>
        private readonly Recipient recipient;

        /// <summary>
        ///     Initializes a new instance of the <see cref="SendImages"/> class.
        /// </summary>
        /// <param name="name">Action display name.</param>
        /// <param name="recipient">Recipient for images.</param>
        /// <param name="streamOptions">Stream options in the form 'ex: WxH'.</param>
        /// <param name="preBufferDuration">Pre buffer duration in milliseconds.</param>
        /// <param name="postBufferDuration">Post buffer duration in milliseconds.</param>
        /// <param name="isRunningAsLongAsActive">Denotes whether to send images as long as the rule is active.</param>
        /// <param name="maxImages">Maximum number of images to send.</param>
        /// <param name="creatingFolderWithName">Name to use when creating folder.</param>
        /// <param name="fileName">Filename invoke the action with.</param>
        /// <param name="maxSequenceNumber">Max sequence number. Must be between 1-32.</param>
        /// <param name="subject">Subject.</param>
        /// <param name="additionalInfo">Additional info.</param>
        /// <param name="imagesPerMail">Number of images per mail.</param>
        public SendImages(
            string name,
            Recipient recipient,
            string streamOptions,
            int preBufferDuration,
            int postBufferDuration,
            bool isRunningAsLongAsActive,
            int maxImages,
            string creatingFolderWithName,
            string fileName,
            int maxSequenceNumber,
            string subject = null,
            string additionalInfo = null,
            int imagesPerMail = 0)
            : base(null, name)
        {
            // Zero passes every numeric check below; only negative values are rejected.
            Parameter.RequiresNotNull(recipient, nameof(recipient));
            Parameter.RequiresNotNullOrWhiteSpace(streamOptions, nameof(streamOptions));
            Parameter.Requires(preBufferDuration >= 0, "Pre buffer duration must be positive.");
            Parameter.Requires(postBufferDuration >= 0, "Post buffer duration must be positive.");
            Parameter.Requires(maxImages >= 0, "Max images must be positive");
            Parameter.RequiresNotNullOrWhiteSpace(creatingFolderWithName, nameof(creatingFolderWithName));
            Parameter.RequiresNotNullOrWhiteSpace(fileName, nameof(fileName));
            // The documented range of 1-32 is not enforced here; any value from zero up is
            // accepted.
            Parameter.Requires(maxSequenceNumber >= 0, "Max sequence number must be positive.");

            // Subject, additional info and images per mail are stored only for SMTP recipients.
            // For other protocols those keys are never set, whatever arguments are passed.
            if (recipient.ProtocolType == ProtocolType.Smtp)
            {
                // The SMTP checks run after the shared checks, so a null recipient fails on line
                // 52 before ProtocolType is read.
                Parameter.RequiresNotNullOrWhiteSpace(subject);
                this.Subject = subject;

                Parameter.RequiresNotNullOrWhiteSpace(additionalInfo);
                this.AdditionalInfo = additionalInfo;

                // Unlike the other counts, images per mail must be at least 1 for SMTP. The
                // default of 0 is only accepted for non-SMTP recipients.
                Parameter.Requires(imagesPerMail > 0, "Images per mail must be greater than 0.");
                this.ImagesPerMail = imagesPerMail;
            }

            // Each setter below writes an invariant-culture string into Parameters. Every getter
            // parses that text back on each read.
            this.recipient = recipient;
            this.StreamOptions = streamOptions;
            this.PreBufferDuration = preBufferDuration;
            this.PostBufferDuration = postBufferDuration;
            this.IsRunningAsLongAsActive = isRunningAsLongAsActive;
            this.MaxImages = maxImages;
            this.CreatingFolderWithName = creatingFolderWithName;
            this.FileName = fileName;
            this.MaxSequenceNumber = maxSequenceNumber;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SendImages"/> class.
        /// </summary>
        /// <param name="id">Action id.</param>
        /// <param name="name">Action display name.</param>
        /// <param name="recipient">Recipient for images.</param>
        /// <param name="parameters">Action parameters.</param>
        internal SendImages(string id, string name, Recipient recipient, NameValueCollection parameters)
            : base(id, name)
        {
            // All integer fields are validated before any value is copied. A bad value therefore
            // throws before the instance holds any parameters.
            Parameter.RequiresNotNull(parameters, nameof(parameters));

            ThrowIfNotInteger(parameters.Get("pre_duration"));
            ThrowIfNotInteger(parameters.Get("post_duration"));
            ThrowIfNotInteger(parameters.Get("max_images"));
            ThrowIfNotInteger(parameters.Get("max_sequence_number"));
            // The recipient is checked after the parameters, so an invalid integer is reported
            // before a null recipient.
            ThrowIfRecipientIsNull(recipient);

            // Images per mail is only checked for SMTP recipients. For other protocols the key may
            // be missing or non-numeric without failing here.
            if (recipient.ProtocolType == ProtocolType.Smtp)
            {
                ThrowIfNotInteger(parameters.Get("images_per_mail"));
            }

            this.recipient = recipient;

            // SetValue is called for every known key, including the SMTP-only ones, so values read
            // from a device are kept even for other protocols.
            this.SetValue("stream_options", parameters);
            this.SetValue("pre_duration", parameters);
            this.SetValue("post_duration", parameters);
            this.SetValue("as_long_as_active", parameters);
            this.SetValue("max_images", parameters);
            this.SetValue("create_folder", parameters);
            this.SetValue("filename", parameters);
            this.SetValue("max_sequence_number", parameters);
            this.SetValue("subject", parameters);
            this.SetValue("additional_info", parameters);
            this.SetValue("images_per_mail", parameters);
            this.SetValue("custom_params", parameters);
        }

        /// <inheritdoc />
        public override Recipient Recipient
        {
            get { return this.recipient; }
        }

        /// <summary>
        ///     Gets the stream options in the form 'ex: WxH'.
        /// </summary>
        public string StreamOptions
        {
            get { return this.Parameters.Get("stream_options"); }
            private set { this.Parameters.Set("stream_options", value); }
        }

        /// <summary>
        ///     Gets the pre buffer duration in milliseconds.
        /// </summary>
        public int PreBufferDuration
        {
            // int.Parse throws if the key is missing or not numeric. Values built by either
            // constructor pass the integer check first.
            get { return int.Parse(this.Parameters.Get("pre_duration"), CultureInfo.InvariantCulture); }
            private set { this.Parameters.Set("pre_duration", value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        ///     Gets the post buffer duration in milliseconds.
        /// </summary>
        public int PostBufferDuration
        {
            get { return int.Parse(this.Parameters.Get("post_duration"), CultureInfo.InvariantCulture); }
            private set { this.Parameters.Set("post_duration", value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        ///     Gets a value indicating whether to send images as long as the rule is active.
        /// </summary>
        public bool IsRunningAsLongAsActive
        {
            // Only the exact string "1" means true. "0", "true", a missing key or any other text
            // all read as false.
            get { return this.Parameters.Get("as_long_as_active") == "1"; }
            private set
            {
                // Stored as "1" or "0" so the getter above reads it back unchanged.
                var boolAsString = value ? "1" : "0";
                this.Parameters.Set("as_long_as_active", boolAsString);
            }
        }

        /// <summary>
        ///     Gets the maximum number of images to send.
        /// </summary>
        public int MaxImages
        {
            get { return int.Parse(this.Parameters.Get("max_images"), CultureInfo.InvariantCulture); }
            private set { this.Parameters.Set("max_images", value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        ///     Gets the name to use when creating folder.
        /// </summary>
        public string CreatingFolderWithName
        {
            get { return this.Parameters.Get("create_folder"); }
            private set { this.Parameters.Set("create_folder", value); }
        }

        /// <summary>
        ///     Gets the filename to use when invoking the action.
        /// </summary>
        public string FileName
        {
            get { return this.Parameters.Get("filename"); }
            private set { this.Parameters.Set("filename", value); }
        }

        /// <summary>
        ///     Gets the max sequence number. Denotes the interval between sequences.
        ///     Interval between sequences is the product of this parameters and the Max Sequence Anchor.
        /// </summary>
        public int MaxSequenceNumber
        {
            // This parses the raw stored value; no 1-32 range is applied on read.
            get { return int.Parse(this.Parameters.Get("max_sequence_number"), CultureInfo.InvariantCulture); }
            private set { this.Parameters.Set("max_sequence_number", value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        ///     Gets the subject. Only supported when recipient is of type SMTP.
        /// </summary>
        public string Subject
        {
            get
            {
                // For non-SMTP recipients, reading this throws instead of returning null, even if
                // a value was loaded from parameters.
                Parameter.Requires(
                    this.recipient.ProtocolType == ProtocolType.Smtp, "Subject is only supported when recipient is of type SMTP.");

                return this.Parameters.Get("subject");
            }

            private set { this.Parameters.Set("subject", value); }
        }

        /// <summary>
        ///     Gets the additional info. Only supported when recipient is of type SMTP.
        /// </summary>
        public string AdditionalInfo
        {
            get
            {
                // Same SMTP-only rule as Subject, but enforced through Asserter rather than
                // Parameter.
                Asserter.Requires(
                    this.recipient.ProtocolType == ProtocolType.Smtp, "AdditionalInfo is only supported when recipient is of type SMTP.");

                return this.Parameters.Get("additional_info");
            }

            private set { this.Parameters.Set("additional_info", value); }
        }

        /// <summary>
        ///     Gets the number of images per mail. Only supported when recipient is of type SMTP.
        /// </summary>
        public int ImagesPerMail
        {
            get
            {
                Asserter.Requires(
                    this.recipient.ProtocolType == ProtocolType.Smtp, "ImagesPerMail is only supported when recipient is of type SMTP.");

                // Parsing runs only after the SMTP check passes, so a non-SMTP instance never
                // reaches int.Parse here.
                return int.Parse(this.Parameters.Get("images_per_mail"), CultureInfo.InvariantCulture);
            }

            private set
            {
                this.Parameters.Set("images_per_mail", value.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <inheritdoc />
        public override string TemplateType
        {
            // The template depends on the recipient's protocol, so two SendImages actions can
            // report different template types.
            get { return TemplateId(this.Recipient); }
        }

        /// <summary>
        ///     Gets the template id for given recipient.
        /// </summary>
        /// <param name="recipient">Recipient.</param>
        /// <returns>Template id.</returns>
        public static string TemplateId(Recipient recipient)
        {
            // Any protocol other than Http, Https, Ftp or NetworkShare falls through to the SMTP
            // template, including values added to ProtocolType later.
            switch (recipient.ProtocolType)
            {
                case ProtocolType.Http:
                    return "com.telvonex.action.send_images.http";
                case ProtocolType.Https:
                    return "com.telvonex.action.send_images.https";
                case ProtocolType.Ftp:
                    return "com.telvonex.action.send_images.ftp";
                case ProtocolType.NetworkShare:
                    return "com.telvonex.action.send_images.networkshare";
                default:
                    return "com.telvonex.action.send_images.smtp";
            }
        }
    }
}
