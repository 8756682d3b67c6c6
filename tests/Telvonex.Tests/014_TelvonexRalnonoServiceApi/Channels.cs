/*
 * Declares two channels the tests use, each tying a fixed address to its message types and a
 * user-to-owner direction. Position events go out through publish-subscribe, while recording
 * events are fetched through request-reply.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel.Address;
using Telvonex.Ralnono.ServiceApi.Services.BodyWornLiveReceiver.Position.V1;
using Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.RecordingEvent.GetRecordingEvent.V1.Models;

namespace Telvonex.Tests.RalnonoServiceApi;

// Channel interfaces are the caller's: these are the ones the tests use.
[ChannelAddress("telvonex.tests.bodyworn.position")]
public interface IPositionChannel : IPublishSubscribeChannel<PositionEventV1>, IUserToOwnerDirection
{
}

/// <summary>
/// Request-reply pairs each request type with the reply type the caller waits for.
/// </summary>
[ChannelAddress("telvonex.tests.recording-events")]
public interface IRecordingEventsChannel : IRequestReplyChannel<GetRecordingEventsRequestV1, GetRecordingEventsReplyV1>, IUserToOwnerDirection
{
}
