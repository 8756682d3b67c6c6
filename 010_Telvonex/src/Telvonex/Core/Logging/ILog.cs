/*
 * Declares the logging calls of one category, one group of overloads per level from Trace to
 * Fatal. Every method ends with the caller's member name, file path and line number, which the
 * compiler fills in at the call site when they are left out. The overloads differ in how the
 * message is given: as a delegate, as a FormattableString, as one object, or as a format with one
 * to five values. Trace and Debug alone add overloads for an exception, a struct and typed format
 * values.
 */
using System;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;
using Telvonex.Core.Contracts;

namespace Telvonex.Core.Logging
{
    /// <summary>
    /// A category's log: the public surface of Private.LogWrapper. The caller-info parameters are filled at the call site.
    /// </summary>
    public interface ILog
    {
        /// <summary>
        /// The message comes as a delegate, so building it lives in the caller's lambda rather than
        /// at the call. Unlike the other shapes this one has no DummyParameter, so a second
        /// positional argument binds to memberName: Trace(() =&gt; text, "x") records "x" as the
        /// member.
        /// </summary>
        void Trace(Func<string> messageFunc, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        /// <summary>
        /// An interpolated string binds here rather than to Trace(object): it converts to both, and
        /// FormattableString is the better target because it converts to object but not the other
        /// way. The format and its arguments therefore arrive apart instead of as finished text.
        /// </summary>
        void Trace(FormattableString message, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        /// <summary>
        /// A single argument that no narrower overload takes lands here, a plain string included:
        /// Trace("ready") passes "ready" as value, since a string is neither an Exception, a struct
        /// nor a delegate.
        /// </summary>
        void Trace(object value, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        /// <summary>
        /// Trace has typed format overloads further down, so this object form gets a null literal,
        /// as in Trace("{0}", null), where no type can be inferred for TArg1, or an argument
        /// already typed object.
        /// </summary>
        void Trace(string format, object value1, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Trace(string format, object value1, object value2, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Trace(string format, object value1, object value2, object value3, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Trace(string format, object value1, object value2, object value3, object value4, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        /// <summary>
        /// Five is the most values any format overload takes; Trace("{0}", a, b, c, d, e, f) with
        /// an ordinary sixth value matches nothing, because that value would have to convert to
        /// DummyParameter.
        /// </summary>
        void Trace(string format, object value1, object value2, object value3, object value4, object value5, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        /// <summary>
        /// Debug repeats the Trace shapes one for one under the same binding rules, so Debug(()
        /// =&gt; text, "x") also puts "x" into memberName.
        /// </summary>
        void Debug(Func<string> messageFunc, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Debug(FormattableString message, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Debug(object value, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Debug(string format, object value1, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        /// <summary>
        /// When both arguments have a type, the generic two-value Debug below wins; this form takes
        /// them when one is a null literal or typed object.
        /// </summary>
        void Debug(string format, object value1, object value2, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Debug(string format, object value1, object value2, object value3, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Debug(string format, object value1, object value2, object value3, object value4, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Debug(string format, object value1, object value2, object value3, object value4, object value5, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        /// <summary>
        /// Info, Warn, Error and Fatal each have only these eight shapes, with no Exception, struct
        /// or typed format overloads, so at these levels an exception or a struct binds to the
        /// object overload and a value-type argument is boxed at the call.
        /// </summary>
        void Info(Func<string> messageFunc, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Info(FormattableString message, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Info(object value, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        /// <summary>
        /// Info("{0} of {1}", done, total) with int arguments binds here and boxes both values,
        /// since Info has no typed two-value overload.
        /// </summary>
        void Info(string format, object value1, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Info(string format, object value1, object value2, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Info(string format, object value1, object value2, object value3, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Info(string format, object value1, object value2, object value3, object value4, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Info(string format, object value1, object value2, object value3, object value4, object value5, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        /// <summary>
        /// Warn has the same eight shapes as Info and the same boxing of value-type arguments.
        /// </summary>
        void Warn(Func<string> messageFunc, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Warn(FormattableString message, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Warn(object value, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Warn(string format, object value1, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Warn(string format, object value1, object value2, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Warn(string format, object value1, object value2, object value3, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Warn(string format, object value1, object value2, object value3, object value4, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Warn(string format, object value1, object value2, object value3, object value4, object value5, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        /// <summary>
        /// Error(ex) with an exception binds to Error(object value) below, as Error has no
        /// Exception overload; the exception arrives typed as object.
        /// </summary>
        void Error(Func<string> messageFunc, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Error(FormattableString message, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Error(object value, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Error(string format, object value1, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Error(string format, object value1, object value2, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Error(string format, object value1, object value2, object value3, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Error(string format, object value1, object value2, object value3, object value4, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        /// <summary>
        /// The largest Error form; a value-type argument here is boxed at the call.
        /// </summary>
        void Error(string format, object value1, object value2, object value3, object value4, object value5, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        /// <summary>
        /// Fatal closes the shapes common to all six levels; every overload after it belongs to
        /// Trace or Debug only.
        /// </summary>
        void Fatal(Func<string> messageFunc, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Fatal(FormattableString message, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Fatal(object value, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Fatal(string format, object value1, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Fatal(string format, object value1, object value2, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Fatal(string format, object value1, object value2, object value3, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Fatal(string format, object value1, object value2, object value3, object value4, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        /// <summary>
        /// Fatal's largest form; value-type arguments are boxed, as Fatal has no typed overloads.
        /// </summary>
        void Fatal(string format, object value1, object value2, object value3, object value4, object value5, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        /// <summary>
        /// An Exception argument binds here rather than to Trace(object), Exception being the more
        /// specific target; a derived type such as InvalidOperationException binds here too.
        /// </summary>
        void Trace(Exception exception, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        /// <summary>
        /// A struct argument binds here through an identity conversion, which beats the boxing
        /// conversion to Trace(object): Trace(42) takes this overload with T = int. The struct
        /// constraint keeps classes, strings and nullable values such as int? out, leaving them to
        /// the object overload.
        /// </summary>
        void Trace<T>(T value, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) where T : struct;
        /// <summary>
        /// StringFormatMethod lets JetBrains analysis check the placeholders in format against the
        /// values given. Each value keeps its own type, so Trace("{0}", 42) binds here with TArg1 =
        /// int instead of boxing through Trace(string, object); an argument typed object ties and
        /// goes to the non-generic overload.
        /// </summary>
        [StringFormatMethod("format")] void Trace<TArg1>(string format, TArg1 value1, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        [StringFormatMethod("format")] void Trace<TArg1, TArg2>(string format, TArg1 value1, TArg2 value2, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        [StringFormatMethod("format")] void Trace<TArg1, TArg2, TArg3>(string format, TArg1 value1, TArg2 value2, TArg3 value3, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        [StringFormatMethod("format")] void Trace<TArg1, TArg2, TArg3, TArg4>(string format, TArg1 value1, TArg2 value2, TArg3 value3, TArg4 value4, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        /// <summary>
        /// The typed counterpart of the five-value object overload; with six values no Trace
        /// overload applies.
        /// </summary>
        [StringFormatMethod("format")] void Trace<TArg1, TArg2, TArg3, TArg4, TArg5>(string format, TArg1 value1, TArg2 value2, TArg3 value3, TArg4 value4, TArg5 value5, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        /// <summary>
        /// As for Trace, an exception argument prefers this overload to Debug(object).
        /// </summary>
        void Debug(Exception exception, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        /// <summary>
        /// Debug(someStruct) binds here without boxing; a value of type int? fails the struct
        /// constraint and goes to Debug(object).
        /// </summary>
        void Debug<T>(T value, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) where T : struct;
        /// <summary>
        /// Debug("{0}", count) binds here with TArg1 taken from count; a null literal leaves TArg1
        /// uninferable and falls back to Debug(string, object).
        /// </summary>
        [StringFormatMethod("format")] void Debug<TArg1>(string format, TArg1 value1, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        [StringFormatMethod("format")] void Debug<TArg1, TArg2>(string format, TArg1 value1, TArg2 value2, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        [StringFormatMethod("format")] void Debug<TArg1, TArg2, TArg3>(string format, TArg1 value1, TArg2 value2, TArg3 value3, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        [StringFormatMethod("format")] void Debug<TArg1, TArg2, TArg3, TArg4>(string format, TArg1 value1, TArg2 value2, TArg3 value3, TArg4 value4, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        /// <summary>
        /// The largest Debug form; together with Trace's five-value form it is the only place five
        /// values keep their own types.
        /// </summary>
        [StringFormatMethod("format")] void Debug<TArg1, TArg2, TArg3, TArg4, TArg5>(string format, TArg1 value1, TArg2 value2, TArg3 value3, TArg4 value4, TArg5 value5, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
    }
}
