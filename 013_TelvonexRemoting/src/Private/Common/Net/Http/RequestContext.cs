/*
 * Pairs one request's HTTP listener context with an optional diagnostics Activity.
 */
using System.Diagnostics;
using JetBrains.Annotations;

namespace Telvonex.Remoting.Private.Common.Net.Http
{
	internal class RequestContext
	{
		public IHttpListenerContext HttpContext { get; set; }
		
		[CanBeNull]
		public Activity Activity { get; set; }
	}
}
