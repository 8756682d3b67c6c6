/*
 * Extension forms of the Parameter checks, each forwarding straight to the matching Parameter
 * overload. The caller info is filled at the extension's call site and passed on explicitly, so a
 * failure reports the caller's file, line and member rather than this class.
 */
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
        /// <summary>
        /// T is unconstrained, so this extension is offered on every type; on a non-nullable value
        /// type it never fails.
        /// </summary>
        [ContractAnnotation("value:null => halt")]
        public static void RequiresNotNull<T>([NoEnumeration] this T value,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0) =>
            Parameter.RequiresNotNull(value, dummy, memberName, sourceFilePath, sourceLineNumber);

        /// <summary>
        /// Typical use is arg.RequiresNotNull(nameof(arg)), which puts the name into both the
        /// message and ParamName.
        /// </summary>
        [ContractAnnotation("value:null => halt")]
        public static void RequiresNotNull<T>([NoEnumeration] this T value, [InvokerParameterName] string parameterName,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0) =>
            Parameter.RequiresNotNull(value, parameterName, dummy, memberName, sourceFilePath, sourceLineNumber);

        /// <summary>
        /// On a string both this and RequiresNotNull apply; this one also fails "" and white space.
        /// </summary>
        [ContractAnnotation("value:null => halt")]
        public static void RequiresNotNullOrWhiteSpace(this string value,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0) =>
            Parameter.RequiresNotNullOrWhiteSpace(value, dummy, memberName, sourceFilePath, sourceLineNumber);

        [ContractAnnotation("value:null => halt")]
        public static void RequiresNotNullOrWhiteSpace(this string value, [InvokerParameterName] string parameterName,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0) =>
            Parameter.RequiresNotNullOrWhiteSpace(value, parameterName, dummy, memberName, sourceFilePath, sourceLineNumber);

        /// <summary>
        /// Lets a condition read as (count &gt; 0).Requires("count must be positive"); with no
        /// values the message is used unformatted, so braces in it stay literal.
        /// </summary>
        public static void Requires(this bool condition, string errorMessage,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0) =>
            Parameter.Requires(condition, errorMessage, dummy, memberName, sourceFilePath, sourceLineNumber);
    }
}
