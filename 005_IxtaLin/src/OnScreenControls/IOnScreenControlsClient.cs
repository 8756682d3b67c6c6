/*
 * Declares listing a device's on-screen controls as feature groups, triggering one feature, and
 * reading a toggle's current state.
 */
using Telvonex.Services;
using IxtaLin.Exceptions;
using IxtaLin.Extensions;
using IxtaLin.Json;
using IxtaLin.OnScreenControls.Private;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.OnScreenControls;

public interface IOnScreenControlsClient
{
    Task<IList<FeatureGroup>> GetOnScreenControlsAsync(BranenorDevice device, CancellationToken ct);
    Task<OnScreenControlResponse> TriggerOnScreenControlAsync(BranenorDevice device, Feature feature, CancellationToken ct);
    /// <summary>
    /// There are two overloads. One takes and returns a JSON toggle parameter, and the other maps a
    /// ToggleStateDefinition to a State.
    /// </summary>
    Task<JsonToggleStateParameter> GetCurrentStateAsync(BranenorDevice device, JsonToggleStateParameter parameter, CancellationToken ct);
    Task<State> GetCurrentStateAsync(BranenorDevice device, ToggleStateDefinition toggleStateDefinition, CancellationToken ct);
}
