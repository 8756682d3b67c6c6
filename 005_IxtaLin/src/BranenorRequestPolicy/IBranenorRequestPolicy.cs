using System;
using System.Threading.Tasks;
using JetBrains.Annotations;

namespace IxtaLin.BranenorRequestPolicy
{
	/// <summary>
	/// Used to augment a http request so that it is made in a consistent fashion across all library clients.
	/// </summary>
	/// <remarks>
	/// Use this RequestPolicy to configure, for example, retries and copied auth context.It returns either a <see cref="Task" />
	/// object for non-generic requests (like POST / PUT) or a for generic requests, it returns requested object.
	/// </remarks>
	/// <example>
	/// The usage, for example, comes in the <see cref="BranenorClient" />. AsyncPolicy is used internally and it can be accessed after
	/// Execute call.
	/// </example>
	/// <example>
	/// Here is how to augment <see cref="IBranenorRequestPolicy"/> service registration to construct a polly policy that globally retries
	/// requests that result in a HTTP 500 response.
	/// <code>
	/// public void ConfigureServices(IServiceCollection services)
	///		{
	///			services.AddBranenorClient(provider =>
	///				{
	///					var policyBuilder = ResiliencePolicies.AuthPolicy(provider);
	///					policyBuilder
	///						.HandleResult&lt;HttpResponseMessage&gt;(response => response.StatusCode == HttpStatusCode.InternalServerError)
	///						.RetryAsync(3);
	///
	///					return new StatefulRequestPolicy(policyBuilder);
	///				});
	///		}
	/// </code>
	/// </example>
	[PublicAPI]
	public interface IBranenorRequestPolicy
	{
		/// <summary>
		/// Applies augmentations to a request, and then calls the given method to invoke the request.
		/// </summary>
		/// <param name="action">The method to invoke using the requset.</param>
		/// <param name="uri">The HTTP requests uri.</param>
		Task ExecuteAsync(Func<Task> action, Uri uri);

		/// <summary>
		/// Applies augmentations to a request, and then calls the given method to invoke the request.
		/// </summary>
		/// <param name="action">The method to invoke using the requet.</param>
		/// <param name="uri">The HTTP requests uri.</param>
		Task<T> ExecuteAsync<T>(Func<Task<T>> action, Uri uri);
	}
}
