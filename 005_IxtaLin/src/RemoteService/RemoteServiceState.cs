/*
 * Remote service states with fixed numbers; Enabled is 0, so it is the default value.
 */
namespace IxtaLin.RemoteService
{
	public enum RemoteServiceState
	{
		Enabled   = 0,
		Disabled  = 1,
		OneClick  = 2
	}
}
