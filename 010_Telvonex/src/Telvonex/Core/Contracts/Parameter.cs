/*
 * Checks arguments and turns a failed check into a logged error and a thrown ParameterException.
 * Each public overload tests its value first and calls the private Fail only on failure, so
 * formatting, boxing of values and name lookup cost nothing when the check passes. Fail builds the
 * text with ContractMessage from the caller's file, line and member, which the compiler fills in
 * at the call site. The lambda overloads recover a parameter name and forward to the named
 * overload, passing the caller info along.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;
using Telvonex.Core.Contracts.Private;
using Telvonex.Core.Logging;

namespace Telvonex.Core.Contracts
{
    /// <summary>
    /// Argument checks. A failed check logs its message as an error, then throws <see cref="ParameterException"/>.
    /// </summary>
    public static class Parameter
    {
        /// <summary>
        /// ContractAnnotation tells JetBrains analysis that a false condition does not return, so
        /// code after the call is analysed as if the condition held.
        /// </summary>
        [ContractAnnotation("condition:false => halt")]
        public static void Requires(bool condition,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            // No parameter name is known here, so the exception's ParamName stays null.
            if (!condition)
                Fail(null, sourceFilePath, sourceLineNumber, memberName, "Failed parameter check.");
        }

        [ContractAnnotation("condition:false => halt")]
        [StringFormatMethod("errorMessage")]
        public static void Requires(bool condition, string errorMessage,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            // A null message becomes empty; with no values, ContractMessage uses it as it stands
            // without string.Format, so braces such as "{x}" stay literal instead of being read as
            // placeholders.
            if (!condition)
                Fail(null, sourceFilePath, sourceLineNumber, memberName, errorMessage ?? "");
        }

        [ContractAnnotation("condition:false => halt")]
        [StringFormatMethod("messageFormat")]
        public static void Requires<TArg1>(bool condition, string messageFormat, TArg1 value1,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            if (!condition)
                Fail(null, sourceFilePath, sourceLineNumber, memberName, messageFormat ?? "", value1);
        }

        [ContractAnnotation("condition:false => halt")]
        [StringFormatMethod("messageFormat")]
        public static void Requires<TArg1, TArg2>(bool condition, string messageFormat, TArg1 value1, TArg2 value2,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            // The format is applied with the invariant culture, so a value such as 1.5 prints as
            // "1.5" whatever the current culture.
            if (!condition)
                Fail(null, sourceFilePath, sourceLineNumber, memberName, messageFormat ?? "", value1, value2);
        }

        [ContractAnnotation("condition:false => halt")]
        [StringFormatMethod("messageFormat")]
        public static void Requires<TArg1, TArg2, TArg3>(bool condition, string messageFormat, TArg1 value1, TArg2 value2, TArg3 value3,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            if (!condition)
                Fail(null, sourceFilePath, sourceLineNumber, memberName, messageFormat ?? "", value1, value2, value3);
        }

        [ContractAnnotation("condition:false => halt")]
        [StringFormatMethod("messageFormat")]
        public static void Requires<TArg1, TArg2, TArg3, TArg4>(bool condition, string messageFormat, TArg1 value1, TArg2 value2, TArg3 value3, TArg4 value4,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            if (!condition)
                Fail(null, sourceFilePath, sourceLineNumber, memberName, messageFormat ?? "", value1, value2, value3, value4);
        }

        /// <summary>
        /// NoEnumeration tells JetBrains analysis that a sequence passed in is not enumerated here.
        /// </summary>
        [ContractAnnotation("value:null => halt")]
        public static void RequiresNotNull<T>([NoEnumeration] T value,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            // For a non-nullable value type, value == null is always false, so the check never
            // fails; a Nullable<T> without a value does fail.
            if (value == null)
                Fail(null, sourceFilePath, sourceLineNumber, memberName, "Parameter must not be null.");
        }

        [ContractAnnotation("value:null => halt")]
        public static void RequiresNotNull<T>([NoEnumeration] T value, [InvokerParameterName] string parameterName,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            // parameterName goes both into the message's {0} and into the exception's ParamName.
            if (value == null)
                Fail(parameterName, sourceFilePath, sourceLineNumber, memberName, "Parameter '{0}' must not be null.", parameterName);
        }

        [ContractAnnotation("value:null => halt")]
        public static void RequiresNotNull<T>([NoEnumeration] T value, Expression<Func<T>> parameter,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            // The lambda is only inspected once the value is known to be null. The caller info is
            // passed on explicitly, behind an explicit DummyParameter, so the reported location
            // stays the original call rather than this method.
            if (value == null)
                RequiresNotNull(value, NameOf(parameter), default(DummyParameter), memberName, sourceFilePath, sourceLineNumber);
        }

        [ContractAnnotation("value:null => halt")]
        public static void RequiresNotNullOrWhiteSpace(string value,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            // Fails for null, "" and text made only of white space such as "  "; "a b" passes.
            if (string.IsNullOrWhiteSpace(value))
                Fail(null, sourceFilePath, sourceLineNumber, memberName, "Parameter must not be null, empty or white space.");
        }

        [ContractAnnotation("value:null => halt")]
        public static void RequiresNotNullOrWhiteSpace(string value, [InvokerParameterName] string parameterName,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            if (string.IsNullOrWhiteSpace(value))
                Fail(parameterName, sourceFilePath, sourceLineNumber, memberName, "Parameter '{0}' must not be null, empty or white space.", parameterName);
        }

        [ContractAnnotation("value:null => halt")]
        public static void RequiresNotNullOrWhiteSpace(string value, Expression<Func<string>> parameter,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            // Forwards to the named overload only on failure, keeping the original caller's
            // location.
            if (string.IsNullOrWhiteSpace(value))
                RequiresNotNullOrWhiteSpace(value, NameOf(parameter), default(DummyParameter), memberName, sourceFilePath, sourceLineNumber);
        }

        /// <summary>
        /// For () =&gt; input the body is a member access and "input" is returned; for () =&gt;
        /// order.Id it is "Id". Other bodies fall back to their ToString text, and a null lambda
        /// gives null.
        /// </summary>
        private static string NameOf<T>(Expression<Func<T>> parameter) =>
            (parameter?.Body as MemberExpression)?.Member.Name ?? parameter?.Body.ToString();

        /// <summary>Logs the failed check as an error, then throws it.</summary>
        private static void Fail(string parameterName, string sourceFilePath, int sourceLineNumber, string memberName, string format, params object[] args)
        {
            // Fail takes file path and line before member name, the order ContractMessage.Create
            // expects, unlike the public methods.
            var exceptionMessage = ContractMessage.Create(sourceFilePath, sourceLineNumber, memberName, format, args);
            // The error is logged before the throw, so the failure is recorded even when a caller
            // catches the exception.
            Log.Error(exceptionMessage);
            // ParameterException derives from ArgumentException, so handlers for ArgumentException
            // catch these failures too.
            throw new ParameterException(exceptionMessage, parameterName);
        }
    }
}
