/*
 * Builds the two recording parameter names as the parent root plus "Recording." plus a fixed leaf.
 */
namespace IxtaLin
{
    using System;


    public static partial class Parameters
    {
        public class _Recording
        {
            private readonly String root;
            internal _Recording(String parentRoot) { root = String.Format("{0}Recording.", parentRoot); }
            public String DefaultDiskId { get { return root + "DefaultDiskId"; } }
            public String DefaultSplitDuration { get { return root + "DefaultSplitDuration"; } }
        }
    }
}
