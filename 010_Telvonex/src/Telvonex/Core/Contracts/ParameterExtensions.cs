using System.Runtime.CompilerServices;
using JetBrains.Annotations;

namespace Telvonex.Core.Contracts
{
    /// <summary>
    /// The extension form of <see cref="Parameter.RequiresNotNull{T}(T, DummyParameter, string, string, int)"/>,
    /// <c>value.RequiresNotNull()</c>. It stands apart so that <c>using static Parameter</c> still brings in the plain calls.
    /// </summary>
    public static class ParameterExtensions
    {
        [ContractAnnotation("value:null => halt")]
        public static void RequiresNotNull<T>([NoEnumeration] this T value,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0) =>
            Parameter.RequiresNotNull(value, dummy, memberName, sourceFilePath, sourceLineNumber);
    }
}
