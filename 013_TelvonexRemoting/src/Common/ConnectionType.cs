namespace Telvonex.Remoting.Common
{
	public enum ConnectionType
	{
		Normal = 0,
		MobileSyncGet = 1,
		MobileSyncPost = 2,
	}
}
