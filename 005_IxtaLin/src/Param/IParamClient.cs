/*
 * Reads, writes, adds and removes a device's parameters for a given user group. Values come back
 * as name/value pairs, either all of them or only the named ones, and the definitions come back as
 * a ParameterTree filtered by a string. Each call takes the device, the user group and a
 * cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;
using IxtaLin.Param.ParameterDefinitions;

namespace IxtaLin.Param
{
    /// <summary>
    /// Reads, sets, adds and removes device parameters through param.cgi.
    /// </summary>
    public interface IParamClient
    {
        Task<NameValueCollection> GetAllParametersAsync(BranenorDevice device, UserGroup userGroup, CancellationToken ct);

        /// <summary>
        /// This is the only read that accepts an optional HTTP timeout.
        /// </summary>
        Task<NameValueCollection> GetParametersAsync(BranenorDevice device, UserGroup userGroup, IList<string> parameters, CancellationToken ct, TimeSpan? httpTimeout = null);

        Task SetParametersAsync(BranenorDevice device, UserGroup userGroup, NameValueCollection parameters, CancellationToken ct);

        /// <summary>
        /// The signature matches SetParametersAsync except that the cancellation token here has a
        /// default.
        /// </summary>
        Task TrySetParametersAsync(BranenorDevice device, UserGroup userGroup, NameValueCollection parameters, CancellationToken cancellationToken = default);

        Task<string> AddParametersAsync(BranenorDevice device, UserGroup userGroup, string parentGroup, string parameterTemplate, NameValueCollection parameters, CancellationToken ct);

        Task RemoveParametersAsync(BranenorDevice device, UserGroup userGroup, IList<string> parameters, CancellationToken ct);

        Task<ParameterTree> GetParameterDefinitionsAsync(BranenorDevice device, UserGroup userGroup, string filter, CancellationToken ct);
    }
}
