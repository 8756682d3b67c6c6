/*
 * Top-level shape of the getNTPInfo reply. The NTP client state sits under the "client" key.
 */
using Newtonsoft.Json;

namespace IxtaLin.Ntp.Private
{
	internal class GetNtpInfoResponse
	{
		public GetNtpInfoResponse(Client client)
		{
			this.Client = client;
		}

		[JsonProperty("client")]
		public Client Client { get; }
	}
}
