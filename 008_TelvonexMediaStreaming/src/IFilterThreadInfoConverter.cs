/*
 * Exposes one parameterless Convert method that returns a string.
 */
namespace Telvonex.MediaStreaming;

public interface IFilterThreadInfoConverter
{
    string Convert();
}
