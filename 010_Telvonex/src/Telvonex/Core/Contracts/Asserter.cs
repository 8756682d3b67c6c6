/*
 * Builds assertion failures that record where they happened and then stop the caller. Every public
 * overload takes the caller's member name, file path and line number from compiler-filled
 * caller-info parameters and turns them, with an optional message and up to three format values,
 * into one text through CreateMessage. That text is passed to Log.Error first and then put into an
 * AssertException, which Requires and Fail throw and FailException returns. Requires acts only
 * when its condition is false; Fail and FailException act every time.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using Telvonex.Core.Contracts.Private;
using Telvonex.Core.Logging;
using JetBrains.Annotations;

namespace Telvonex.Core.Contracts
{
    /// <summary>
    /// The overloads differ only in how many format values they accept and whether they test a
    /// condition. Every one places the defaulted dummy parameter after the caller's own arguments,
    /// so a positional argument beyond the declared ones binds to dummy and cannot land in
    /// memberName, sourceFilePath or sourceLineNumber.
    /// </summary>
    public static class Asserter
    {
        /// <summary>
        /// The JetBrains ContractAnnotation tells code analysis that execution does not continue
        /// past this call when condition is false, so later null checks are not flagged. Without a
        /// message, the failure text is only the location plus "Failed assertion.".
        /// </summary>
        [ContractAnnotation("condition:false => halt")]
        public static void Requires(bool condition,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            // When the condition holds, nothing is formatted or logged, so a passing check costs
            // only the test itself.
            if (!condition)
            {
                var exceptionMessage = CreateMessage(sourceFilePath, sourceLineNumber, memberName, "Failed assertion.");
                // Logging comes before the throw so the failure is recorded even if a caller
                // catches and swallows the exception.
                Log.Error(exceptionMessage);
                throw new AssertException(exceptionMessage);
            }
        }

        /// <summary>
        /// A null errorMessage becomes an empty message. The text still goes through string.Format
        /// with no values, so a literal brace in it must be doubled, or formatting throws
        /// FormatException in place of the AssertException.
        /// </summary>
        [ContractAnnotation("condition:false => halt")]
        [StringFormatMethod("errorMessage")]
        public static void Requires(bool condition, string errorMessage,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            if (!condition)
            {
                var exceptionMessage = CreateMessage(sourceFilePath, sourceLineNumber, memberName, errorMessage ?? "");
                Log.Error(exceptionMessage);
                throw new AssertException(exceptionMessage);
            }
        }

        /// <summary>
        /// These object-typed overloads box value-type arguments at the call site even when the
        /// condition holds. The generic Requires overloads further down take them unboxed, and
        /// boxing then happens only inside CreateMessage on failure.
        /// </summary>
        [ContractAnnotation("condition:false => halt")]
        [StringFormatMethod("messageFormat")]
        [Obsolete("Use the generic version instead")]
        public static void Requires(bool condition, string messageFormat, object value1,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            if (!condition)
            {
                var exceptionMessage = CreateMessage(sourceFilePath, sourceLineNumber, memberName, messageFormat ?? "", value1);
                Log.Error(exceptionMessage);
                throw new AssertException(exceptionMessage);
            }
        }

        /// <summary>
        /// Same as the one-value form, with two values for {0} and {1}.
        /// </summary>
        [ContractAnnotation("condition:false => halt")]
        [StringFormatMethod("messageFormat")]
        [Obsolete("Use the generic version instead")]
        public static void Requires(bool condition, string messageFormat, object value1, object value2,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            if (!condition)
            {
                var exceptionMessage = CreateMessage(sourceFilePath, sourceLineNumber, memberName, messageFormat ?? "", value1, value2);
                Log.Error(exceptionMessage);
                throw new AssertException(exceptionMessage);
            }
        }

        /// <summary>
        /// Same as the one-value form, with three values for {0} to {2}.
        /// </summary>
        [ContractAnnotation("condition:false => halt")]
        [StringFormatMethod("messageFormat")]
        [Obsolete("Use the generic version instead")]
        public static void Requires(bool condition, string messageFormat, object value1, object value2, object value3,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            if (!condition)
            {
                var exceptionMessage = CreateMessage(sourceFilePath, sourceLineNumber, memberName, messageFormat ?? "", value1, value2, value3);
                Log.Error(exceptionMessage);
                throw new AssertException(exceptionMessage);
            }
        }

        /// <summary>
        /// Fail halts unconditionally, for code paths that must never be reached; the annotation
        /// "=&gt; halt" lets analysis treat everything after the call as unreachable.
        /// </summary>
        [ContractAnnotation("=> halt")]
        public static void Fail(
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            var exceptionMessage = CreateMessage(sourceFilePath, sourceLineNumber, memberName, "Failed assertion.");
            Log.Error(exceptionMessage);
            throw new AssertException(exceptionMessage);
        }

        /// <summary>
        /// A null errorMessage is replaced by an empty string before formatting, as in Requires.
        /// </summary>
        [ContractAnnotation("=> halt")]
        [StringFormatMethod("errorMessage")]
        public static void Fail(string errorMessage,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            var exceptionMessage = CreateMessage(sourceFilePath, sourceLineNumber, memberName, errorMessage ?? "");
            Log.Error(exceptionMessage);
            throw new AssertException(exceptionMessage);
        }

        /// <summary>
        /// The Fail overloads with values format them into messageFormat exactly as the matching
        /// Requires overloads do.
        /// </summary>
        [ContractAnnotation("=> halt")]
        [StringFormatMethod("messageFormat")]
        public static void Fail(string messageFormat, object value1,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            var exceptionMessage = CreateMessage(sourceFilePath, sourceLineNumber, memberName, messageFormat ?? "", value1);
            Log.Error(exceptionMessage);
            throw new AssertException(exceptionMessage);
        }

        [ContractAnnotation("=> halt")]
        [StringFormatMethod("messageFormat")]
        public static void Fail(string messageFormat, object value1, object value2,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            var exceptionMessage = CreateMessage(sourceFilePath, sourceLineNumber, memberName, messageFormat ?? "", value1, value2);
            Log.Error(exceptionMessage);
            throw new AssertException(exceptionMessage);
        }

        [ContractAnnotation("=> halt")]
        [StringFormatMethod("messageFormat")]
        public static void Fail(string messageFormat, object value1, object value2, object value3,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            var exceptionMessage = CreateMessage(sourceFilePath, sourceLineNumber, memberName, messageFormat ?? "", value1, value2, value3);
            Log.Error(exceptionMessage);
            throw new AssertException(exceptionMessage);
        }

        /// <summary>
        /// FailException builds and logs the same message but returns the exception rather than
        /// throwing it, so the caller writes "throw Asserter.FailException(...)". The compiler then
        /// sees a throw, which satisfies return-path checks, for example in a switch default of a
        /// method that must return a value.
        /// </summary>
        public static Exception FailException(
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            var exceptionMessage = CreateMessage(sourceFilePath, sourceLineNumber, memberName, "Failed assertion.");
            Log.Error(exceptionMessage);
            // The exception is created here but not thrown; if the caller drops it, the failure
            // was still logged.
            return new AssertException(exceptionMessage);
        }

        /// <summary>
        /// With an explicit message, null again becomes an empty string.
        /// </summary>
        [StringFormatMethod("errorMessage")]
        public static Exception FailException(string errorMessage,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            var exceptionMessage = CreateMessage(sourceFilePath, sourceLineNumber, memberName, errorMessage ?? "");
            Log.Error(exceptionMessage);
            return new AssertException(exceptionMessage);
        }

        [StringFormatMethod("messageFormat")]
        public static Exception FailException(string messageFormat, object value1,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            var exceptionMessage = CreateMessage(sourceFilePath, sourceLineNumber, memberName, messageFormat ?? "", value1);
            Log.Error(exceptionMessage);
            return new AssertException(exceptionMessage);
        }

        [StringFormatMethod("messageFormat")]
        public static Exception FailException(string messageFormat, object value1, object value2,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            var exceptionMessage = CreateMessage(sourceFilePath, sourceLineNumber, memberName, messageFormat ?? "", value1, value2);
            Log.Error(exceptionMessage);
            return new AssertException(exceptionMessage);
        }

        [StringFormatMethod("messageFormat")]
        public static Exception FailException(string messageFormat, object value1, object value2, object value3,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            var exceptionMessage = CreateMessage(sourceFilePath, sourceLineNumber, memberName, messageFormat ?? "", value1, value2, value3);
            Log.Error(exceptionMessage);
            return new AssertException(exceptionMessage);
        }

        /// <summary>
        /// The generic overloads keep the arguments typed until the condition fails; only then are
        /// they converted to object for the params array of CreateMessage.
        /// </summary>
        [ContractAnnotation("condition:false => halt")]
        [StringFormatMethod("messageFormat")]
        public static void Requires<TArg1>(bool condition, string messageFormat, TArg1 value1,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            if (!condition)
            {
                var exceptionMessage = CreateMessage(sourceFilePath, sourceLineNumber, memberName, messageFormat ?? "", value1);
                Log.Error(exceptionMessage);
                throw new AssertException(exceptionMessage);
            }
        }

        [ContractAnnotation("condition:false => halt")]
        [StringFormatMethod("messageFormat")]
        public static void Requires<TArg1, TArg2>(bool condition, string messageFormat, TArg1 value1, TArg2 value2,
            DummyParameter dummy = default(DummyParameter),
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            if (!condition)
            {
                var exceptionMessage = CreateMessage(sourceFilePath, sourceLineNumber, memberName, messageFormat ?? "", value1, value2);
                Log.Error(exceptionMessage);
                throw new AssertException(exceptionMessage);
            }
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
            {
                var exceptionMessage = CreateMessage(sourceFilePath, sourceLineNumber, memberName, messageFormat ?? "", value1, value2, value3);
                Log.Error(exceptionMessage);
                throw new AssertException(exceptionMessage);
            }
        }

        private static string CreateMessage(string sourceFilePath, int sourceLineNumber, string memberName, string format, params object[] args)
        {
            // TrimFilePath strips a leading "/_/src/" or, failing that, "/_/"; any other path is
            // kept whole.
            var trimmedFilePath = Logging.Private.SubPathProvider.TrimFilePath(sourceFilePath);
            // The invariant culture keeps numbers and dates the same on every machine. A format
            // that references more values than were passed, such as {1} with one value, makes
            // string.Format throw FormatException here.
            var message = string.Format(CultureInfo.InvariantCulture, format, args);
            return string.Format(CultureInfo.InvariantCulture, "{0}({1}), {2}: {3}", trimmedFilePath, sourceLineNumber, memberName, message);
        }
    }

    /// <summary>
    /// Internal, so code outside this assembly can catch it only as Exception or by type name at
    /// runtime.
    /// </summary>
    [Serializable]
    internal class AssertException : Exception
    {
        /// <summary>
        /// Both parameters default to null, which Exception accepts for message and inner
        /// exception.
        /// </summary>
        public AssertException(string message = null, Exception inner = null)
            : base(message, inner)
        {
        }
    }
}
