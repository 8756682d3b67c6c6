using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using IxtaLin.Param;

namespace IxtaLin.ClientNotes
{
    /// <summary>
    /// Client to interact with devices' ClientNote CGI.
    /// </summary>
    public interface IClientNotesClient
    {
        /// <summary>
        /// Returns if the device has the ClientNote module, and current user has access rights to use them; returns false if not.
        /// </summary>
        /// <param name="device">The device</param>
        /// <param name="userGroup">The wanted user groups access level</param>
        /// <param name="ct">Cancellation Token</param>
        /// <returns>Returns true if device supports ClientNotes for the user group access level, returns false is not</returns>
        Task<bool> SupportsClientNotesAsync(BranenorDevice device, UserGroup userGroup, CancellationToken ct);

        /// <summary>
        /// Stores (or overwrites) a value in ClientNote server.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="group">group to save note in</param>
        /// <param name="key">name/id of note (key)</param>
        /// <param name="value">value to save</param>
        /// <param name="ct">Cancellation Token</param>
        /// <returns>A task that completes when the note has been saved</returns>
        Task StoreNoteAsync(BranenorDevice device, string group, string key, string value, CancellationToken ct);

        /// <summary>
        /// Deletes a value with a key (and group/category) from the ClientNote server.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="group">group that consists key (If left blank and key is set, this will delete from root group "")</param>
        /// <param name="key">name/id of key. If left blank, the whole group will be deleted</param>
        /// <param name="ct">Cancellation Token</param>
        /// <returns>Task with a bool that is true if the operation succeeded or false if the operation failed due to key missing</returns>
        Task<bool> DeleteNoteAsync(BranenorDevice device, string group, string key, CancellationToken ct);

        /// <summary>
        /// Gets value of specified key in specified group on ClientNote server.
        /// </summary>
        /// <param name="device">The device</param>
        /// <param name="group">group to get note from</param>
        /// <param name="key">name/id of note (key)</param>
        /// <param name="ct">Cancellation Token</param>
        /// <returns>A task string that contains note fetched from device</returns>
        /// <exception cref="BranenorException">if server responds with anything other than <see cref="System.Net.HttpStatusCode.OK"/>.</exception>
        Task<string> GetValueAsync(BranenorDevice device, string group, string key, CancellationToken ct);

        /// <summary>
        /// Gets key-value pairs of specified group on ClientNote server.
        /// Note: keys/values with null or empty string as content are parsed into key-value collection, but should not be stored on device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="group">group to get note from</param>
        /// <param name="ct">Cancellation Token</param>
        /// <returns>Task with collection of strings (keys and values) fetched from device</returns>
        /// <exception cref="BranenorException">if server responds with anything other than <see cref="System.Net.HttpStatusCode.OK"/>.</exception>
        Task<IReadOnlyDictionary<string, string>> GetKeyValuePairsAsync(BranenorDevice device, string group, CancellationToken ct);

        /// <summary>
        /// Get list of all available ClientNote groups.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="ct">Cancellation Token</param>
        /// <returns>Task with <see cref="IReadOnlyList{T}"/> of strings with all groups that has been parsed</returns>
        /// <exception cref="BranenorException">if server responds with anything other than <see cref="System.Net.HttpStatusCode.OK"/>.</exception>
        Task<IReadOnlyList<string>> GetGroupsAsync(BranenorDevice device, CancellationToken ct);
    }
}
