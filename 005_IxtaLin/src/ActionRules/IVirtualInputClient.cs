namespace IxtaLin.ActionRules
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Reads which virtual input schema versions a device supports.
    /// </summary>
    public interface IVirtualInputClient
    {
        Task<IReadOnlyList<VirtualInputSchemaVersion>> GetSchemaVersionsAsync(BranenorDevice branenorDevice, CancellationToken ct = default);
    }
}
