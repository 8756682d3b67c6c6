namespace IxtaLin.ActionRules.Actions.V1
{
    using Telvonex.Core.Contracts;
    using IxtaLin.ActionRules.Recipients;
    using System.Collections.Specialized;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;

    /// <summary>
    ///     Send video clip to recipient.
    /// </summary>
    public class SendVideoClip : Action
    {
        /// <summary>
        /// The recipient is held outside Parameters, as in SendImages.
        /// </summary>
        private readonly Recipient recipient;

        /// <summary>
        ///     Initializes a new instance of the <see cref="SendVideoClip"/> class.
        /// </summary>
        /// <param name="name">Action display name.</param>
        /// <param name="recipient">Recipient for clip.</param>
        /// <param name="streamOptions">Stream options in the form 'ex: WxH'.</param>
        /// <param name="preBufferDuration">Pre buffer duration in milliseconds.</param>
        /// <param name="postBufferDuration">Post buffer duration in milliseconds.</param>
        /// <param name="isRunningAsLongAsActive">Denotes whether to send the clip as long as the rule is active.</param>
        /// <param name="creatingFolderWithName">Name to use when creating folder.</param>
        /// <param name="fileName">Filename invoke the action with.</param>
        /// <param name="maxSequenceNumber">Max sequence number. Must be between 1-32.</param>
        /// <param name="maxFileSize">Max file size in KiB.</param>
        /// <param name="maxDuration">Max duration in milliseconds.</param>
        public SendVideoClip(
            string name,
            Recipient recipient,
            string streamOptions,
            int preBufferDuration,
            int postBufferDuration,
            bool isRunningAsLongAsActive,
            string creatingFolderWithName,
            string fileName,
            int maxSequenceNumber,
            int maxFileSize,
            int maxDuration)
            : base(null, name)
        {
            // Zero is accepted for every numeric value below; only negatives are rejected.
            Parameter.RequiresNotNull(recipient, nameof(recipient));
            Parameter.RequiresNotNullOrWhiteSpace(streamOptions, nameof(streamOptions));
            Parameter.Requires(preBufferDuration >= 0, "Pre-buffer duration must be positive.");
            Parameter.Requires(postBufferDuration >= 0, "Post-buffer duration must be positive.");
            Parameter.RequiresNotNullOrWhiteSpace(creatingFolderWithName, nameof(creatingFolderWithName));
            Parameter.RequiresNotNullOrWhiteSpace(fileName, nameof(fileName));
            // The documented range of 1-32 is not enforced; zero and larger values pass.
            Parameter.Requires(maxSequenceNumber >= 0, "Max sequence number must be positive.");
            Parameter.Requires(maxFileSize >= 0, "Max file size must be positive.");
            // This action has no SMTP-only fields, so no validation depends on the recipient's
            // protocol.
            Parameter.Requires(maxDuration >= 0, "Max duration must be positive.");

            // Every setter stores invariant-culture text in Parameters, and the getters parse it
            // back on each read.
            this.recipient = recipient;
            this.StreamOptions = streamOptions;
            this.PreBufferDuration = preBufferDuration;
            this.PostBufferDuration = postBufferDuration;
            this.IsRunningAsLongAsActive = isRunningAsLongAsActive;
            this.CreatingFolderWithName = creatingFolderWithName;
            this.FileName = fileName;
            this.MaxSequenceNumber = maxSequenceNumber;
            this.MaxFileSize = maxFileSize;
            this.MaxDuration = maxDuration;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SendVideoClip"/> class.
        /// </summary>
        /// <param name="id">Action id.</param>
        /// <param name="name">Action display name.</param>
        /// <param name="recipient">Recipient for images.</param>
        /// <param name="parameters">Action parameters.</param>
        internal SendVideoClip(string id, string name, Recipient recipient, NameValueCollection parameters)
            : base(id, name)
        {
            Parameter.RequiresNotNull(parameters, nameof(parameters));

            // All numeric keys are checked before any value is copied, so a bad value throws
            // before the instance holds parameters.
            ThrowIfNotInteger(parameters.Get("pre_duration"));
            ThrowIfNotInteger(parameters.Get("post_duration"));
            ThrowIfNotInteger(parameters.Get("max_sequence_number"));
            ThrowIfNotInteger(parameters.Get("max_file_size"));
            ThrowIfNotInteger(parameters.Get("max_duration"));
            // The recipient is checked after the integers, so a malformed number is reported
            // first.
            ThrowIfRecipientIsNull(recipient);

            this.recipient = recipient;

            // Only the keys listed here are copied from the source parameters.
            this.SetValue("stream_options", parameters);
            this.SetValue("pre_duration", parameters);
            this.SetValue("post_duration", parameters);
            this.SetValue("as_long_as_active", parameters);
            this.SetValue("create_folder", parameters);
            this.SetValue("filename", parameters);
            this.SetValue("max_sequence_number", parameters);
            this.SetValue("max_file_size", parameters);
            this.SetValue("max_duration", parameters);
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
        ///     Gets a value indicating whether to send the clip as long as the rule is active.
        /// </summary>
        public bool IsRunningAsLongAsActive
        {
            // Only the exact string "1" means true; any other text or a missing key reads as
            // false.
            get { return this.Parameters.Get("as_long_as_active") == "1"; }
            private set
            {
                string boolAsString = value ? "1" : "0";
                this.Parameters.Set("as_long_as_active", boolAsString);
            }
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
            get { return int.Parse(this.Parameters.Get("max_sequence_number"), CultureInfo.InvariantCulture); }
            private set { this.Parameters.Set("max_sequence_number", value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        ///     Gets the max file size in KiB.
        /// </summary>
        public int MaxFileSize
        {
            // Parsed on every read. Throws if the stored text is not an integer.
            get { return int.Parse(this.Parameters.Get("max_file_size"), CultureInfo.InvariantCulture); }
            private set { this.Parameters.Set("max_file_size", value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        ///     Gets the max duration in milliseconds.
        /// </summary>
        public int MaxDuration
        {
            get { return int.Parse(this.Parameters.Get("max_duration"), CultureInfo.InvariantCulture); }
            private set { this.Parameters.Set("max_duration", value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <inheritdoc />
        public override string TemplateType
        {
            get { return TemplateId(this.Recipient); }
        }

        /// <summary>
        ///     Gets the template id for given recipient.
        /// </summary>
        /// <param name="recipient">Recipient.</param>
        /// <returns>Template id.</returns>
        public static string TemplateId(Recipient recipient)
        {
            // Any protocol other than Http, Ftp, Smtp or NetworkShare gets the https template.
            switch (recipient.ProtocolType)
            {
                case ProtocolType.Http:
                    return "com.telvonex.action.send_videoclip.http";
                case ProtocolType.Ftp:
                    return "com.telvonex.action.send_videoclip.ftp";
                case ProtocolType.Smtp:
                    return "com.telvonex.action.send_videoclip.smtp";
                case ProtocolType.NetworkShare:
                    return "com.telvonex.action.send_videoclip.networkshare";
                default:
                    return "com.telvonex.action.send_videoclip.https";
            }
        }
    }
}
