/*
 * Recipient that uploads to a network share, with the upload path and share id kept as strings in
 * the inherited parameter collection.
 */
namespace IxtaLin.ActionRules.Recipients
{
    using System.Collections.Specialized;

    public class NetworkShare : Recipient
    {
        /// <summary>
        /// Public construction also sets qos to "0". The internal constructor copies qos only when
        /// the stored parameters contain it.
        /// </summary>
        public NetworkShare(string uploadPath, string shareId)
            : base(ProtocolType.NetworkShare)
        {
            UploadPath = uploadPath;
            ShareId = shareId;
            Parameters.Add("qos", "0");
        }

        internal NetworkShare(NameValueCollection parameters)
            : base(ProtocolType.NetworkShare)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(parameters, nameof(parameters));
            // The stored parameters are copied so UploadPath, ShareId and qos read back as stored.
            this.SetValue("address", parameters);
            this.SetValue("upload_path", parameters);
            this.SetValue("share_id", parameters);
            this.SetValue("qos", parameters);
        }

        public string UploadPath
        {
            // Both properties read the collection directly, so Get returns null when the key was
            // never set.
            get => this.Parameters.Get("upload_path");
            private set => this.Parameters.Set("upload_path", value);
        }

        public string ShareId
        {
            get => this.Parameters.Get("share_id");
            set => this.Parameters.Set("share_id", value);
        }

        public override string TemplateId => "com.telvonex.recipient.networkshare";
    }
}
