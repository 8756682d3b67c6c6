/*
 * Holds the command-line option name for the main HTTP port and its parsed, nullable value.
 */
namespace Telvonex.BodyWorn.Swift.SwiftCACore
{
    public interface ISwiftCommandLinePortSettings
    {
        string MainHttpPortParameterOption { get; }
        int? MainHttpPortParameterArgument { get; set; }
    }
}
