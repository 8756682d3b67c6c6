/*
 * Audio format tags stored as 16-bit values; the two G.726 rates get separate codes.
 */
namespace Telvonex.MediaStreaming;

internal enum TwoCC : ushort
{
    G711 = 7,
    G726Rate32 = 20,
    G726Rate24 = 64,
    Aac = 255
}
