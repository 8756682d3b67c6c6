/*
 * Models an action that stops an audio clip. The public constructor sets only id and name, while
 * the internal one also passes an "audiodevice" key to the base SetValue; no property here reads
 * that key back.
 */
namespace IxtaLin.ActionRules.Actions.V2
{
    using System;
    using System.Collections.Specialized;
    using Telvonex.Core.Contracts;

    public class StopAudioClipFixed : Actions.Action
    {
        /// <summary>
        /// Unlike the other public constructors here, this one takes an id and passes it to the
        /// base.
        /// </summary>
        public StopAudioClipFixed(string id, string name)
            : base(id, name)
        {
        }

        internal StopAudioClipFixed(string id, string name, NameValueCollection parameters)
            : base(id, name)
        {
            parameters.RequiresNotNull("parameters");
            this.SetValue("audiodevice", parameters);
        }

        public static string TemplateId
        {
            get
            {
                return "com.telvonex.action.fixed.stop.audioclip";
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
