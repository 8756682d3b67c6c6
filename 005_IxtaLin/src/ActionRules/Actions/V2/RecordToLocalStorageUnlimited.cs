/*
 * Models the unlimited form of recording to local storage, keeping stream_options, pre_duration,
 * post_duration and storage_id as text in the inherited Parameters. One constructor validates
 * typed values and converts them through private setters. The other requires a non-null
 * collection, checks the two buffer values with ThrowIfNotInteger and passes all four keys to the
 * base SetValue. Buffer getters parse the text again with the invariant culture each time they are
 * read.
 */
namespace IxtaLin.ActionRules.Actions.V2
{
    using System;
    using System.Collections.Specialized;
    using System.Globalization;
    using Telvonex.Core.Contracts;

    public class RecordToLocalStorageUnlimited : Actions.Action
    {
        public RecordToLocalStorageUnlimited(string name, string streamOptions, int preBuffer, int postBuffer, string storageId)
            : base(null, name)
        {
            streamOptions.RequiresNotNullOrWhiteSpace("streamOptions");
            // Only negative buffers fail; 0 passes both checks.
            Parameter.Requires(preBuffer >= 0, "preBuffer must be positive");
            Parameter.Requires(postBuffer >= 0, "postBuffer must be positive");
            storageId.RequiresNotNullOrWhiteSpace("storageId");

            this.StreamOptions = streamOptions;
            this.PreBuffer = preBuffer;
            this.PostBuffer = postBuffer;
            this.StorageId = storageId;
        }

        internal RecordToLocalStorageUnlimited(string id, string name, NameValueCollection parameters)
            : base(id, name)
        {
            parameters.RequiresNotNull("parameters");
            // The two integer keys are checked first, before any value is handed to SetValue.
            ThrowIfNotInteger(parameters.Get("pre_duration"));
            ThrowIfNotInteger(parameters.Get("post_duration"));

            this.SetValue("stream_options", parameters);
            this.SetValue("pre_duration", parameters);
            this.SetValue("post_duration", parameters);
            this.SetValue("storage_id", parameters);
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

        public int PreBuffer
        {
            get
            {
                // Reads the "pre_duration" key, the same key the internal constructor hands over.
                return Int32.Parse(this.Parameters.Get("pre_duration"), CultureInfo.InvariantCulture);
            }

            private set
            {
                this.Parameters.Set("pre_duration", value.ToString(CultureInfo.InvariantCulture));
            }
        }

        public int PostBuffer
        {
            get
            {
                return Int32.Parse(this.Parameters.Get("post_duration"), CultureInfo.InvariantCulture);
            }

            private set
            {
                this.Parameters.Set("post_duration", value.ToString(CultureInfo.InvariantCulture));
            }
        }

        public string StorageId
        {
            get
            {
                return this.Parameters.Get("storage_id");
            }

            private set
            {
                this.Parameters.Set("storage_id", value);
            }
        }

        public static string TemplateId
        {
            get
            {
                // The identifier is the only difference from the fixed variant.
                return "com.telvonex.action.unlimited.recording.storage";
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
