using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.ComponentTrigger.Common.V1.Models;
