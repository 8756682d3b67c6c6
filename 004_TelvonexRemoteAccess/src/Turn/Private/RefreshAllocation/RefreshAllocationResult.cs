/*
 * Carries a single lifetime value, and the constructor stores any int with no range or sign check.
 */
namespace Telvonex.RemoteAccess.Turn.Private.RefreshAllocation
{
    internal class RefreshAllocationResult
    {
        public int Lifetime { get; private set; }

        #region Constructors

        public RefreshAllocationResult(int lifetime)
        {
            this.Lifetime = lifetime;
        }

        #endregion
    }
}
