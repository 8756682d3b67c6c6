/*
 * Builds dotted names under 'MailLogd.': the constructor appends that segment to the parent root
 * and each getter adds a setting name, so with parent root P, ToEmail yields P +
 * 'MailLogd.ToEmail'.
 */
namespace IxtaLin
{
    using Telvonex.Core;
    using Telvonex.Core.Contracts; using Telvonex.Core.Contracts.Private; using System.CodeDom.Compiler;

    public static partial class Parameters
    {
        public class _MailLogd
        {
            private readonly string root;
            internal _MailLogd(string parentRoot) { this.root = string.Format("{0}MailLogd.", parentRoot); }
            public string LogSendLevel
            {
                get { return this.root + "LogSendLevel"; }
            }
            public string ToEmail
            {
                get { return this.root + "ToEmail"; }
            }
        }
    }
}
