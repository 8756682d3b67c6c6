/*
 * Holds only the "RemotePort." prefix, built from the parent root, for leaves declared alongside
 * it.
 */
namespace IxtaLin
{
    using System;


    public static partial class Parameters
    {
        public partial class _RemotePort
        {
            private readonly String root;
            internal _RemotePort(String parentRoot) { root = String.Format("{0}RemotePort.", parentRoot); }
        }
    }
}
