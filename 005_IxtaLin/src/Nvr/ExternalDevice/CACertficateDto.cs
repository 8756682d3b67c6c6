/*
 * Holds one CA certificate id, refused at construction if null or blank; GetCACertificatesAsync
 * returns lists of these.
 */
using Telvonex.Core.Contracts;

namespace IxtaLin.Nvr.ExternalDevice
{
    public sealed class CACertficateDto
    {
        public CACertficateDto(string id)
        {
            Parameter.RequiresNotNullOrWhiteSpace(id, nameof(id));

            Id = id;
        }

        public string Id { get; }
    }
}
