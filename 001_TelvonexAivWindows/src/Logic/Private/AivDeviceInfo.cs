/*
 * Pairs a node identifier string with a device object; callers can only read both values, and no
 * shown code changes them after construction.
 */
namespace Telvonex.Aiv.Windows.Logic.Private
{
    #region Using Directives

    using IxtaLin;

    #endregion

    internal class AivDeviceInfo
    {
        #region Construction

        /// <summary>
        /// Stores both arguments as given, without null checks.
        /// </summary>
        public AivDeviceInfo(string myNodeId, BranenorDevice myBranenorDevice)
        {
            this.MyNodeId = myNodeId;
            this.MyBranenorDevice = myBranenorDevice;
        }

        #endregion

        #region Properties

        public string MyNodeId { get; private set; }

        public BranenorDevice MyBranenorDevice { get; private set; }

        #endregion
    }
}
