/*
 * Abstraction for drawing a random integer bounded by a given maximum, marked SingleInstance.
 */
namespace Telvonex.Web.OAuth.Private
{
    using Telvonex.Core.DependencyInjection;


    [SingleInstance]
    internal interface IRandomGenerator
    {
        int GetNext(int maximum);
    }
}
