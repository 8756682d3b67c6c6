/*
 * Fetches a device's system date and time through the injected web service caller and turns the
 * reply's setting type and both timestamps into the service's own SystemDateAndTime model.
 */
using System;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using IxtaLin.Common;
using IxtaLin.Common.WebServices;

namespace IxtaLin.OnvifDeviceService.Private
{
	internal class OnvifDeviceClient : IOnvifDeviceClient
	{
		private readonly IBranenorWebServiceCaller<Device> branenorWebServiceCaller;

		public OnvifDeviceClient(IBranenorWebServiceCaller<Device> branenorWebServiceCaller)
		{
			this.branenorWebServiceCaller = branenorWebServiceCaller;
		}

		public async Task<SystemDateAndTime> GetSystemDateAndTimeAsync(BranenorDevice device, System.Threading.CancellationToken ct)
		{
			var systemDateAndTime = await branenorWebServiceCaller.CallAsync(m => m.GetSystemDateAndTime(), device, ct).ConfigureAwait(false);
			return new SystemDateAndTime(
				dateTimeType: ToSetDateTimeType(systemDateAndTime.DateTimeType),
				utcDateTime: ToDateTime(systemDateAndTime.UTCDateTime, DateTimeKind.Utc),
				localDateTime: ToDateTime(systemDateAndTime.LocalDateTime, DateTimeKind.Local));
		}

		private static OnvifDeviceService.SetDateTimeType ToSetDateTimeType(SetDateTimeType dateTimeType)
		{
			switch(dateTimeType)
			{
				case SetDateTimeType.Manual: return OnvifDeviceService.SetDateTimeType.Manual;
				case SetDateTimeType.NTP: return OnvifDeviceService.SetDateTimeType.Ntp;
				default:
					// Any value other than Manual or NTP fails instead of being given a default.
					throw Asserter.FailException("Unsupported type: {0}", dateTimeType);
			}
		}

		private static System.DateTime ToDateTime(DateTime dateTime, DateTimeKind dateTimeKind)
		{
			// Joins the reply's separate date and time parts, to whole seconds, and tags the
			// result with the given kind, which only labels the value and does no time-zone
			// conversion.
			return new System.DateTime(dateTime.Date.Year, dateTime.Date.Month, dateTime.Date.Day, dateTime.Time.Hour, dateTime.Time.Minute, dateTime.Time.Second, dateTimeKind);
		}
	}
}
