/*
 * Builds category logs and forwards the static logging calls to them. Create() names the category
 * after the class that called it by reading the stack, Create(string) takes the name directly, and
 * both wrap a ConfiguredLogger in a LogWrapper. Each static level method turns the compiler-filled
 * caller file into a category through For, then hands the message and the caller's member, file
 * and line to a new log of that category. ConfiguredLogger asks LogConfig for the real logger on
 * each call until LogConfig reports it is configured, then keeps that logger. Context runs a
 * function or action with a LogContext open and disposes the context when the call ends.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging.Loggers;
using Telvonex.Core.Logging.Private;

namespace Telvonex.Core.Logging
{
    /// <summary>
    /// Entry point of the logging: <see cref="Create()"/> gives a category's <see cref="ILog"/>, the static level
    /// methods log under the caller's file, and <see cref="Context{T}(Func{T})"/> runs code inside a nested log context.
    /// The logger is asked from <see cref="LogConfig"/> when a line is written, so a log made before the
    /// configuration still writes once it is set.
    /// </summary>
    public static class Log
    {
        /// <summary>A log whose category is the calling class.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ILog Create()
        {
            // Frame 0 is Create itself, which NoInlining keeps on the stack, so frame 1 is the
            // method that called it. Passing false skips reading file and line info, which is not
            // needed here. A missing method, or a method with no declaring type, leaves
            // callingType null.
            var callingType = new StackFrame(1, false).GetMethod()?.DeclaringType;
            // FullName includes the namespace, so a class Client in namespace Telvonex.Net yields
            // the category Telvonex.Net.Client. With no type, the category is the empty string
            // rather than null.
            return Create(callingType?.FullName ?? "");
        }

        /// <summary>
        /// Each call builds a new wrapper and a new ConfiguredLogger, so two logs of the same
        /// category share nothing. The LogConfig lookup waits until a line is checked or written.
        /// </summary>
        public static ILog Create(string category) => new LogWrapper(new ConfiguredLogger(category));

        /// <summary>Runs <paramref name="func"/> inside a new nested log context; an async function keeps it in its continuations.</summary>
        public static T Context<T>(Func<T> func) => Context(null, func);

        /// <summary>
        /// The name may be null, which is what the unnamed Context&lt;T&gt; overload passes.
        /// </summary>
        public static T Context<T>(string name, Func<T> func)
        {
            // The check comes before the context opens, so a null function never leaves a context
            // behind.
            Parameter.RequiresNotNull(func);

            // The using disposes the context once func returns or throws, so the nesting unwinds
            // on every path. For a function that returns a Task, func returns when it hands the
            // task back at its first incomplete await, not when the task finishes.
            using (new LogContext(name))
            {
                return func();
            }
        }

        /// <summary>
        /// Works like Context&lt;T&gt; but for code with no result, and opens an unnamed context
        /// through the parameterless LogContext constructor.
        /// </summary>
        public static void Context(Action action)
        {
            Parameter.RequiresNotNull(action);

            using (new LogContext())
            {
                action();
            }
        }

        /// <summary>
        /// Maps the compiler-filled caller path to a category. A null path becomes empty,
        /// TrimFilePath shortens it, and GetFileNameWithoutExtension keeps the last segment without
        /// its extension, so a trimmed path ending in Net/Client.cs gives Client. Every static call
        /// builds a fresh log this way, and nothing is cached per file.
        /// </summary>
        private static ILog For(string sourceFilePath) =>
            Create(Path.GetFileNameWithoutExtension(SubPathProvider.TrimFilePath(sourceFilePath ?? "")));

        /// <summary>
        /// The caller-info defaults are filled in where Log.Trace is called, and each one is passed
        /// on explicitly, so the member, file and line recorded are the caller's rather than this
        /// file's. The message function is handed over without being called.
        /// </summary>
        public static void Trace(Func<string> messageFunc, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Trace(messageFunc, memberName, sourceFilePath, sourceLineNumber);

        /// <summary>
        /// DummyParameter sits between the message and the caller-info parameters. A stray extra
        /// positional argument would have to convert to DummyParameter instead of landing in
        /// memberName or sourceFilePath. Callers never pass it, and it is forwarded as received.
        /// </summary>
        public static void Trace(FormattableString message, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Trace(message, dummy, memberName, sourceFilePath, sourceLineNumber);

        /// <summary>
        /// A single string variable binds here, because a plain string has no conversion to
        /// FormattableString. Exceptions and non-nullable value types go to the more specific Trace
        /// overloads further down.
        /// </summary>
        public static void Trace(object value, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Trace(value, dummy, memberName, sourceFilePath, sourceLineNumber);

        /// <summary>
        /// The object format overloads take one to five values. For Trace and Debug, a call whose
        /// values are not statically typed object resolves to the generic overload further down,
        /// because its identity conversion beats the conversion to object. This one is picked for
        /// object-typed arguments, and for a null literal, from which TArg1 cannot be inferred.
        /// </summary>
        public static void Trace(string format, object value1, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Trace(format, value1, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Trace(string format, object value1, object value2, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Trace(format, value1, value2, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Trace(string format, object value1, object value2, object value3, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Trace(format, value1, value2, value3, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Trace(string format, object value1, object value2, object value3, object value4, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Trace(format, value1, value2, value3, value4, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Trace(string format, object value1, object value2, object value3, object value4, object value5, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Trace(format, value1, value2, value3, value4, value5, dummy, memberName, sourceFilePath, sourceLineNumber);

        /// <summary>
        /// The Debug overloads mirror the Trace ones one for one and differ only in the level
        /// method they call on the log.
        /// </summary>
        public static void Debug(Func<string> messageFunc, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Debug(messageFunc, memberName, sourceFilePath, sourceLineNumber);

        public static void Debug(FormattableString message, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Debug(message, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Debug(object value, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Debug(value, dummy, memberName, sourceFilePath, sourceLineNumber);

        /// <summary>
        /// Debug("id {0}", null) lands here even though a generic Debug&lt;TArg1&gt; exists, since
        /// a null literal gives the compiler no type to infer.
        /// </summary>
        public static void Debug(string format, object value1, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Debug(format, value1, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Debug(string format, object value1, object value2, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Debug(format, value1, value2, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Debug(string format, object value1, object value2, object value3, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Debug(format, value1, value2, value3, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Debug(string format, object value1, object value2, object value3, object value4, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Debug(format, value1, value2, value3, value4, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Debug(string format, object value1, object value2, object value3, object value4, object value5, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Debug(format, value1, value2, value3, value4, value5, dummy, memberName, sourceFilePath, sourceLineNumber);

        /// <summary>
        /// Info, Warn, Error and Fatal have the message, object and object-format overloads but, in
        /// this class, no generic or Exception overloads. A value type passed to them is boxed to
        /// object, and an exception goes through the object overload.
        /// </summary>
        public static void Info(Func<string> messageFunc, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Info(messageFunc, memberName, sourceFilePath, sourceLineNumber);

        /// <summary>
        /// An interpolated string resolves here rather than to Info(object), because
        /// FormattableString converts to object and not the reverse, which makes it the better
        /// target. The FormattableString reaches the log with its text and arguments still
        /// separate.
        /// </summary>
        public static void Info(FormattableString message, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Info(message, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Info(object value, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Info(value, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Info(string format, object value1, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Info(format, value1, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Info(string format, object value1, object value2, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Info(format, value1, value2, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Info(string format, object value1, object value2, object value3, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Info(format, value1, value2, value3, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Info(string format, object value1, object value2, object value3, object value4, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Info(format, value1, value2, value3, value4, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Info(string format, object value1, object value2, object value3, object value4, object value5, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Info(format, value1, value2, value3, value4, value5, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Warn(Func<string> messageFunc, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Warn(messageFunc, memberName, sourceFilePath, sourceLineNumber);

        public static void Warn(FormattableString message, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Warn(message, dummy, memberName, sourceFilePath, sourceLineNumber);

        /// <summary>
        /// A string or any single object given to Warn lands here, with the same dummy and
        /// caller-info forwarding as the other levels.
        /// </summary>
        public static void Warn(object value, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Warn(value, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Warn(string format, object value1, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Warn(format, value1, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Warn(string format, object value1, object value2, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Warn(format, value1, value2, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Warn(string format, object value1, object value2, object value3, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Warn(format, value1, value2, value3, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Warn(string format, object value1, object value2, object value3, object value4, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Warn(format, value1, value2, value3, value4, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Warn(string format, object value1, object value2, object value3, object value4, object value5, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Warn(format, value1, value2, value3, value4, value5, dummy, memberName, sourceFilePath, sourceLineNumber);

        /// <summary>
        /// Error forwards in the same way. The message function, the formattable string and the
        /// format values all reach ILog unformatted.
        /// </summary>
        public static void Error(Func<string> messageFunc, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Error(messageFunc, memberName, sourceFilePath, sourceLineNumber);

        public static void Error(FormattableString message, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Error(message, dummy, memberName, sourceFilePath, sourceLineNumber);

        /// <summary>
        /// Error(object) also receives exceptions, because this class has no Error(Exception)
        /// overload, so how an exception is rendered is decided by the log's Error(object).
        /// </summary>
        public static void Error(object value, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Error(value, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Error(string format, object value1, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Error(format, value1, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Error(string format, object value1, object value2, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Error(format, value1, value2, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Error(string format, object value1, object value2, object value3, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Error(format, value1, value2, value3, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Error(string format, object value1, object value2, object value3, object value4, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Error(format, value1, value2, value3, value4, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Error(string format, object value1, object value2, object value3, object value4, object value5, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Error(format, value1, value2, value3, value4, value5, dummy, memberName, sourceFilePath, sourceLineNumber);

        /// <summary>
        /// Fatal is the highest LogLevel, and its forwarding is the same as for the other levels.
        /// </summary>
        public static void Fatal(Func<string> messageFunc, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Fatal(messageFunc, memberName, sourceFilePath, sourceLineNumber);

        public static void Fatal(FormattableString message, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Fatal(message, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Fatal(object value, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Fatal(value, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Fatal(string format, object value1, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Fatal(format, value1, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Fatal(string format, object value1, object value2, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Fatal(format, value1, value2, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Fatal(string format, object value1, object value2, object value3, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Fatal(format, value1, value2, value3, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Fatal(string format, object value1, object value2, object value3, object value4, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Fatal(format, value1, value2, value3, value4, dummy, memberName, sourceFilePath, sourceLineNumber);

        /// <summary>
        /// No overload takes more than five values, so a longer argument list does not compile. An
        /// interpolated message, which goes to the FormattableString overload, covers that case.
        /// </summary>
        public static void Fatal(string format, object value1, object value2, object value3, object value4, object value5, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Fatal(format, value1, value2, value3, value4, value5, dummy, memberName, sourceFilePath, sourceLineNumber);

        /// <summary>
        /// An exception argument binds here rather than to Trace(object), because Exception is the
        /// more specific parameter type.
        /// </summary>
        public static void Trace(Exception exception, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Trace(exception, dummy, memberName, sourceFilePath, sourceLineNumber);

        /// <summary>
        /// The struct constraint limits this overload to value types, which reach the log as T
        /// without boxing at this call. A nullable value such as int? does not satisfy the
        /// constraint and falls back to Trace(object).
        /// </summary>
        public static void Trace<T>(T value, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) where T : struct =>
            For(sourceFilePath).Trace<T>(value, dummy, memberName, sourceFilePath, sourceLineNumber);

        /// <summary>
        /// StringFormatMethod tells JetBrains tools that format is a composite format string, so
        /// they can check its placeholders against the values. The values stay typed up to the ILog
        /// call.
        /// </summary>
        [StringFormatMethod("format")] public static void Trace<TArg1>(string format, TArg1 value1, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Trace<TArg1>(format, value1, dummy, memberName, sourceFilePath, sourceLineNumber);

        [StringFormatMethod("format")] public static void Trace<TArg1, TArg2>(string format, TArg1 value1, TArg2 value2, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Trace<TArg1, TArg2>(format, value1, value2, dummy, memberName, sourceFilePath, sourceLineNumber);

        [StringFormatMethod("format")] public static void Trace<TArg1, TArg2, TArg3>(string format, TArg1 value1, TArg2 value2, TArg3 value3, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Trace<TArg1, TArg2, TArg3>(format, value1, value2, value3, dummy, memberName, sourceFilePath, sourceLineNumber);

        [StringFormatMethod("format")] public static void Trace<TArg1, TArg2, TArg3, TArg4>(string format, TArg1 value1, TArg2 value2, TArg3 value3, TArg4 value4, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Trace<TArg1, TArg2, TArg3, TArg4>(format, value1, value2, value3, value4, dummy, memberName, sourceFilePath, sourceLineNumber);

        /// <summary>
        /// Five typed values is the upper bound here too, and there is no params fallback, so a
        /// sixth value is a compile error.
        /// </summary>
        [StringFormatMethod("format")] public static void Trace<TArg1, TArg2, TArg3, TArg4, TArg5>(string format, TArg1 value1, TArg2 value2, TArg3 value3, TArg4 value4, TArg5 value5, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Trace<TArg1, TArg2, TArg3, TArg4, TArg5>(format, value1, value2, value3, value4, value5, dummy, memberName, sourceFilePath, sourceLineNumber);

        /// <summary>
        /// Only Trace and Debug have these Exception and generic overloads, and this block mirrors
        /// the Trace block above.
        /// </summary>
        public static void Debug(Exception exception, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Debug(exception, dummy, memberName, sourceFilePath, sourceLineNumber);

        /// <summary>
        /// As with Trace&lt;T&gt;, int? and other nullable values fail the constraint and bind to
        /// Debug(object).
        /// </summary>
        public static void Debug<T>(T value, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) where T : struct =>
            For(sourceFilePath).Debug<T>(value, dummy, memberName, sourceFilePath, sourceLineNumber);

        [StringFormatMethod("format")] public static void Debug<TArg1>(string format, TArg1 value1, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Debug<TArg1>(format, value1, dummy, memberName, sourceFilePath, sourceLineNumber);

        [StringFormatMethod("format")] public static void Debug<TArg1, TArg2>(string format, TArg1 value1, TArg2 value2, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Debug<TArg1, TArg2>(format, value1, value2, dummy, memberName, sourceFilePath, sourceLineNumber);

        [StringFormatMethod("format")] public static void Debug<TArg1, TArg2, TArg3>(string format, TArg1 value1, TArg2 value2, TArg3 value3, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Debug<TArg1, TArg2, TArg3>(format, value1, value2, value3, dummy, memberName, sourceFilePath, sourceLineNumber);

        [StringFormatMethod("format")] public static void Debug<TArg1, TArg2, TArg3, TArg4>(string format, TArg1 value1, TArg2 value2, TArg3 value3, TArg4 value4, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Debug<TArg1, TArg2, TArg3, TArg4>(format, value1, value2, value3, value4, dummy, memberName, sourceFilePath, sourceLineNumber);

        [StringFormatMethod("format")] public static void Debug<TArg1, TArg2, TArg3, TArg4, TArg5>(string format, TArg1 value1, TArg2 value2, TArg3 value3, TArg4 value4, TArg5 value5, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            For(sourceFilePath).Debug<TArg1, TArg2, TArg3, TArg4, TArg5>(format, value1, value2, value3, value4, value5, dummy, memberName, sourceFilePath, sourceLineNumber);

        /// <summary>Passes each call on to the logger that LogConfig gives at that moment.</summary>
        private sealed class ConfiguredLogger : ILogger
        {
            /// <summary>
            /// The category given at construction, passed to LogConfig on every lookup until a
            /// logger is kept.
            /// </summary>
            private readonly string category;
            /// <summary>
            /// Stays null until a lookup happens while LogConfig reports it is configured. Once
            /// set, it is returned without asking LogConfig again.
            /// </summary>
            private ILogger configuredLogger;

            public ConfiguredLogger(string category) => this.category = category;

            /// <summary>
            /// Both members resolve Logger separately. If configuration completes between an
            /// IsEnabledFor check and the AddLoggingEvent that follows, the two calls reach
            /// different loggers.
            /// </summary>
            public bool IsEnabledFor(LogLevel level) => Logger.IsEnabledFor(level);

            public void AddLoggingEvent(LogLevel logLevel, string sourceFilePath, int sourceLineNumber, string memberName, string message) =>
                Logger.AddLoggingEvent(logLevel, sourceFilePath, sourceLineNumber, memberName, message);

            /// <summary>
            /// A provider can be set only once, so the logger it gives is kept; until then the null logger is
            /// asked for again, so that a log made before the configuration writes once it is set.
            /// </summary>
            private ILogger Logger
            {
                get
                {
                    // After configuration this returns at once, with no call to LogConfig.
                    if (configuredLogger != null)
                        return configuredLogger;

                    // IsConfigured is read before GetLogger. If configuration completes between
                    // the two reads, the fetched logger is not kept and the next call asks again.
                    // Reading the flag afterwards could keep, for good, a logger fetched before
                    // configuration.
                    var isConfigured = LogConfig.IsConfigured;
                    // Only the category is given; the first and third arguments are null.
                    var logger = LogConfig.GetLogger(null, category, null);
                    // Before configuration the logger serves this one call only and is not stored.
                    if (isConfigured)
                        configuredLogger = logger;
                    return logger;
                }
            }
        }
    }
}
