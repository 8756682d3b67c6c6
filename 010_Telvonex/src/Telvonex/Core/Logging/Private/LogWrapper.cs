/*
 * Implements ILog on top of an ILogger. Each level-named method packs its arguments and forwards
 * them, with the level and caller details, to a private Log overload. Every Log overload first
 * asks the logger whether that level is enabled and does no further work when it is not, so
 * message delegates, ToString calls and formatting are skipped for disabled levels. Enabled calls
 * reach FormatMessageAndAddLoggingEvent, which decorates a trailing exception argument through
 * LogConfig, formats with a fixed invariant-based culture, replaces line breaks, and passes the
 * text to the logger's AddLoggingEvent.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.CompilerServices;
using Telvonex.Core.Contracts;
using Telvonex.Core.Contracts.Private;
using Telvonex.Core.Logging.Loggers;
using JetBrains.Annotations;

namespace Telvonex.Core.Logging.Private
{
    internal class LogWrapper : ILog
    {
        /// <summary>
        /// Culture used for every string.Format in this class. It is an invariant culture whose
        /// short date pattern is four-digit year, month and day joined by dashes, so DateTime
        /// arguments print their date part the same way on every machine.
        /// </summary>
        private static readonly CultureInfo LogCultureInfo;
        /// <summary>
        /// Target of every call. It is asked IsEnabledFor before any formatting, and it receives
        /// the finished text through AddLoggingEvent. The constructor stores it without a null
        /// check.
        /// </summary>
        private readonly ILogger logger;

        /// <summary>
        /// CultureInfo.InvariantCulture and its DateTimeFormat are read-only, so setting
        /// ShortDatePattern on them directly would throw. Both are cloned first, because a clone is
        /// writable.
        /// </summary>
        static LogWrapper()
        {
            var dtInfo = (DateTimeFormatInfo)CultureInfo.InvariantCulture.DateTimeFormat.Clone();
            // ShortDatePattern feeds the "d" format and the date half of the general "G" format
            // that DateTime.ToString uses by default, so a plain {0} DateTime placeholder shows
            // the date in this pattern.
            dtInfo.ShortDatePattern = "yyyy-MM-dd";
            LogCultureInfo = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            // The edited format info must be put on the cloned culture, not on InvariantCulture,
            // or the custom pattern would never reach string.Format.
            LogCultureInfo.DateTimeFormat = dtInfo;
        }

        public LogWrapper(ILogger logger) => this.logger = logger;

        /// <summary>
        /// String to use as a substitute for the "\r\n" characters in the log message.
        /// </summary>
        public static string LineBreakReplacement { get; } = "↵";

        public void Trace(Func<string> messageFunc, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            // The null check runs before the level test, so a null delegate is rejected even when
            // Trace is disabled. The delegate itself is invoked only inside Log, after the level
            // check passes.
            Parameter.RequiresNotNull(messageFunc);

            // The forwarding order is file path, line number, member name, which differs from the
            // public parameter order; every Log overload expects this order.
            Log(LogLevel.Trace, sourceFilePath, sourceLineNumber, memberName, messageFunc);
        }

        /// <summary>
        /// Unlike the delegate overload, this one does no null check. The FormattableString is
        /// split into its composite format and argument array only after the level check.
        /// </summary>
        public void Trace(FormattableString message, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Trace, sourceFilePath, sourceLineNumber, memberName, message);

        /// <summary>
        /// A lone value is logged through ToString and is never treated as a format string, so a
        /// string such as "{x}" is written unchanged. An Exception passed here is decorated first.
        /// </summary>
        public void Trace(object value, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Trace, sourceFilePath, sourceLineNumber, memberName, value);

        /// <summary>
        /// The DummyParameter is never read. It sits between the value arguments and the
        /// caller-info parameters. The one-element array is built before the level test, so it is
        /// allocated even when Trace is disabled.
        /// </summary>
        public void Trace(string format, object value1, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Trace, sourceFilePath, sourceLineNumber, memberName, format, new object[] {value1});

        /// <summary>
        /// The values are collected into an object array and sent down the params path. The number
        /// of values must cover every placeholder index in the format; for example, "{0} {1} {2}"
        /// with only two values makes string.Format throw once the level is enabled.
        /// </summary>
        public void Trace(string format, object value1, object value2, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Trace, sourceFilePath, sourceLineNumber, memberName, format, new[] {value1, value2});

        public void Trace(string format, object value1, object value2, object value3, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Trace, sourceFilePath, sourceLineNumber, memberName, format, new[] {value1, value2, value3});

        public void Trace(string format, object value1, object value2, object value3, object value4, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Trace, sourceFilePath, sourceLineNumber, memberName, format, new[] {value1, value2, value3, value4});
        
        /// <summary>
        /// Five values is the largest fixed arity. Longer argument lists need the FormattableString
        /// or delegate overloads.
        /// </summary>
        public void Trace(string format, object value1, object value2, object value3, object value4, object value5, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Trace, sourceFilePath, sourceLineNumber, memberName, format, new[] {value1, value2, value3, value4, value5});

        //
        // DEBUG
        //

        public void Debug(Func<string> messageFunc, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            // The same pre-check applies as for Trace: a null delegate is caught whether or not
            // Debug is enabled.
            Parameter.RequiresNotNull(messageFunc);

            Log(LogLevel.Debug, sourceFilePath, sourceLineNumber, memberName, messageFunc);
        }

        /// <summary>
        /// Interpolated text reaches this point as a FormattableString. Its holes are formatted
        /// later with the shared culture, and its last argument gets the same exception decoration
        /// as explicit arguments.
        /// </summary>
        public void Debug(FormattableString message, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Debug, sourceFilePath, sourceLineNumber, memberName, message);

        /// <summary>
        /// A null value is logged as an empty message, not skipped. The Log overload turns null
        /// into string.Empty and still emits an event.
        /// </summary>
        public void Debug(object value, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Debug, sourceFilePath, sourceLineNumber, memberName, value);

        public void Debug(string format, object value1, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Debug, sourceFilePath, sourceLineNumber, memberName, format, new object[] {value1});

        public void Debug(string format, object value1, object value2, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Debug, sourceFilePath, sourceLineNumber, memberName, format, new[] {value1, value2});

        public void Debug(string format, object value1, object value2, object value3, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Debug, sourceFilePath, sourceLineNumber, memberName, format, new[] {value1, value2, value3});

        public void Debug(string format, object value1, object value2, object value3, object value4, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Debug, sourceFilePath, sourceLineNumber, memberName, format, new[] {value1, value2, value3, value4});
        
        public void Debug(string format, object value1, object value2, object value3, object value4, object value5, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Debug, sourceFilePath, sourceLineNumber, memberName, format, new[] {value1, value2, value3, value4, value5});

        //
        // INFO
        //

        public void Info(Func<string> messageFunc, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            // The delegate is only checked here; it runs later and only if Info is enabled, so
            // costly message building is skipped at lower verbosity.
            Parameter.RequiresNotNull(messageFunc);

            Log(LogLevel.Info, sourceFilePath, sourceLineNumber, memberName, messageFunc);
        }

        public void Info(FormattableString message, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Info, sourceFilePath, sourceLineNumber, memberName, message);

        /// <summary>
        /// In this class, the struct, Exception and generic format overloads exist only for Trace
        /// and Debug. Info calls on a LogWrapper-typed reference with a struct or an exception
        /// therefore bind here, box the value, and still get exception decoration inside Log.
        /// </summary>
        public void Info(object value, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Info, sourceFilePath, sourceLineNumber, memberName, value);

        /// <summary>
        /// The object array is created eagerly, before IsEnabledFor is consulted, which differs
        /// from the generic Trace and Debug variants.
        /// </summary>
        public void Info(string format, object value1, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Info, sourceFilePath, sourceLineNumber, memberName, format, new object[] {value1});

        public void Info(string format, object value1, object value2, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Info, sourceFilePath, sourceLineNumber, memberName, format, new[] {value1, value2});

        public void Info(string format, object value1, object value2, object value3, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Info, sourceFilePath, sourceLineNumber, memberName, format, new[] {value1, value2, value3});

        public void Info(string format, object value1, object value2, object value3, object value4, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Info, sourceFilePath, sourceLineNumber, memberName, format, new[] {value1, value2, value3, value4});

        public void Info(string format, object value1, object value2, object value3, object value4, object value5, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Info, sourceFilePath, sourceLineNumber, memberName, format, new[] {value1, value2, value3, value4, value5});

        //
        // WARN
        //

        public void Warn(Func<string> messageFunc, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            // The null check comes before the level check, as in the other delegate overloads.
            Parameter.RequiresNotNull(messageFunc);

            Log(LogLevel.Warn, sourceFilePath, sourceLineNumber, memberName, messageFunc);
        }

        public void Warn(FormattableString message, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Warn, sourceFilePath, sourceLineNumber, memberName, message);

        /// <summary>
        /// The value's ToString is called only when Warn is enabled, so side effects or costs of
        /// ToString are skipped for disabled levels.
        /// </summary>
        public void Warn(object value, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Warn, sourceFilePath, sourceLineNumber, memberName, value);

        public void Warn(string format, object value1, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Warn, sourceFilePath, sourceLineNumber, memberName, format, new object[] {value1});

        public void Warn(string format, object value1, object value2, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Warn, sourceFilePath, sourceLineNumber, memberName, format, new[] {value1, value2});

        public void Warn(string format, object value1, object value2, object value3, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Warn, sourceFilePath, sourceLineNumber, memberName, format, new[] {value1, value2, value3});

        public void Warn(string format, object value1, object value2, object value3, object value4, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Warn, sourceFilePath, sourceLineNumber, memberName, format, new[] {value1, value2, value3, value4});

        public void Warn(string format, object value1, object value2, object value3, object value4, object value5, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Warn, sourceFilePath, sourceLineNumber, memberName, format, new[] {value1, value2, value3, value4, value5});

        //
        // ERROR
        //

        public void Error(Func<string> messageFunc, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            // The delegate's result is used as the final message text and is never passed to
            // string.Format, so braces in it need no escaping.
            Parameter.RequiresNotNull(messageFunc);

            Log(LogLevel.Error, sourceFilePath, sourceLineNumber, memberName, messageFunc);
        }

        public void Error(FormattableString message, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Error, sourceFilePath, sourceLineNumber, memberName, message);

        /// <summary>
        /// An Exception typed as object is still found here. The Log overload tests the runtime
        /// type and runs LogConfig.ExceptionDecoraterFunc before calling ToString.
        /// </summary>
        public void Error(object value, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Error, sourceFilePath, sourceLineNumber, memberName, value);

        /// <summary>
        /// Only the last argument is checked for an exception. With a single value, that value is
        /// the last, so Error("failed: {0}", ex) decorates ex.
        /// </summary>
        public void Error(string format, object value1, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Error, sourceFilePath, sourceLineNumber, memberName, format, new object[] {value1});

        /// <summary>
        /// With two or more values, only value2 is a candidate for exception decoration.
        /// Error("{0}: {1}", ex, name) formats ex without decoration.
        /// </summary>
        public void Error(string format, object value1, object value2, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Error, sourceFilePath, sourceLineNumber, memberName, format, new[] {value1, value2});

        public void Error(string format, object value1, object value2, object value3, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Error, sourceFilePath, sourceLineNumber, memberName, format, new[] {value1, value2, value3});

        public void Error(string format, object value1, object value2, object value3, object value4, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Error, sourceFilePath, sourceLineNumber, memberName, format, new[] {value1, value2, value3, value4});

        public void Error(string format, object value1, object value2, object value3, object value4, object value5, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Error, sourceFilePath, sourceLineNumber, memberName, format, new[] {value1, value2, value3, value4, value5});

        //
        // FATAL
        //

        public void Fatal(Func<string> messageFunc, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            // As with the other levels, this check guards the later call to messageFunc, which
            // happens only when Fatal is enabled.
            Parameter.RequiresNotNull(messageFunc);

            Log(LogLevel.Fatal, sourceFilePath, sourceLineNumber, memberName, messageFunc);
        }

        public void Fatal(FormattableString message, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Fatal, sourceFilePath, sourceLineNumber, memberName, message);

        /// <summary>
        /// Fatal has only the object-based overloads here, so value types are boxed at the call
        /// site before the level is known.
        /// </summary>
        public void Fatal(object value, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Fatal, sourceFilePath, sourceLineNumber, memberName, value);

        public void Fatal(string format, object value1, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Fatal, sourceFilePath, sourceLineNumber, memberName, format, new object[] {value1});

        public void Fatal(string format, object value1, object value2, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Fatal, sourceFilePath, sourceLineNumber, memberName, format, new[] {value1, value2});

        public void Fatal(string format, object value1, object value2, object value3, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Fatal, sourceFilePath, sourceLineNumber, memberName, format, new[] {value1, value2, value3});

        public void Fatal(string format, object value1, object value2, object value3, object value4, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Fatal, sourceFilePath, sourceLineNumber, memberName, format, new[] {value1, value2, value3, value4});

        /// <summary>
        /// Fatal behaves like every other level; only the LogLevel value passed to Log differs.
        /// </summary>
        public void Fatal(string format, object value1, object value2, object value3, object value4, object value5, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) =>
            Log(LogLevel.Fatal, sourceFilePath, sourceLineNumber, memberName, format, new[] {value1, value2, value3, value4, value5});

        /// <summary>
        /// These overloads declare the compiler's caller-info attributes, so member name, file path
        /// and line number are filled in at each call site. Because this overload takes Exception,
        /// it binds more closely than the object overload for exception arguments. A null exception
        /// still produces an event with an empty message.
        /// </summary>
        public void Trace(Exception exception, DummyParameter dummy = default, [ CallerMemberName ] string memberName = "", [ CallerFilePath ] string sourceFilePath = "", [ CallerLineNumber ] int sourceLineNumber = 0) =>
            Log(LogLevel.Trace, sourceFilePath, sourceLineNumber, memberName, exception);

        /// <summary>
        /// The struct constraint lets a value type reach the generic Log&lt;T&gt; without boxing at
        /// the call. The value is turned into text only after the level check passes. No exception
        /// test is needed, because a struct cannot be an Exception.
        /// </summary>
        public void Trace<T>(T value, DummyParameter dummy = default, [ CallerMemberName ] string memberName = "", [ CallerFilePath ] string sourceFilePath = "", [ CallerLineNumber ] int sourceLineNumber = 0)
            where T : struct =>
            Log(LogLevel.Trace, sourceFilePath, sourceLineNumber, memberName, value);

        /// <summary>
        /// Generic arguments are passed through unboxed. The boxing and the params array allocation
        /// happen only inside FormatMessageAndAddLoggingEvent, after IsEnabledFor has returned
        /// true. StringFormatMethod lets JetBrains tooling check the placeholders against the
        /// values.
        /// </summary>
        [ StringFormatMethod("format") ]
        public void Trace<TArg1>(string format, TArg1 value1, DummyParameter dummy = default, [ CallerMemberName ] string memberName = "", [ CallerFilePath ] string sourceFilePath = "", [ CallerLineNumber ] int sourceLineNumber = 0) =>
            Log(LogLevel.Trace, sourceFilePath, sourceLineNumber, memberName, format, value1);

        /// <summary>
        /// Two generic values follow the same path, and value2, as the last one, is the only one
        /// eligible for exception decoration.
        /// </summary>
        [ StringFormatMethod("format") ]
        public void Trace<TArg1, TArg2>(string format, TArg1 value1, TArg2 value2, DummyParameter dummy = default, [ CallerMemberName ] string memberName = "", [ CallerFilePath ] string sourceFilePath = "", [ CallerLineNumber ] int sourceLineNumber = 0) =>
            Log(LogLevel.Trace, sourceFilePath, sourceLineNumber, memberName, format, value1, value2);

        [ StringFormatMethod("format") ]
        public void Trace<TArg1, TArg2, TArg3>(string format, TArg1 value1, TArg2 value2, TArg3 value3, DummyParameter dummy = default, [ CallerMemberName ] string memberName = "", [ CallerFilePath ] string sourceFilePath = "", [ CallerLineNumber ] int sourceLineNumber = 0) =>
            Log(LogLevel.Trace, sourceFilePath, sourceLineNumber, memberName, format, value1, value2, value3);

        [ StringFormatMethod("format") ]
        public void Trace<TArg1, TArg2, TArg3, TArg4>(string format, TArg1 value1, TArg2 value2, TArg3 value3, TArg4 value4, DummyParameter dummy = default, [ CallerMemberName ] string memberName = "", [ CallerFilePath ] string sourceFilePath = "", [ CallerLineNumber ] int sourceLineNumber = 0) =>
            Log(LogLevel.Trace, sourceFilePath, sourceLineNumber, memberName, format, value1, value2, value3, value4);

        /// <summary>
        /// This is the widest generic arity; it maps one-to-one onto Log with five type parameters.
        /// </summary>
        [ StringFormatMethod("format") ]
        public void Trace<TArg1, TArg2, TArg3, TArg4, TArg5>(string format, TArg1 value1, TArg2 value2, TArg3 value3, TArg4 value4, TArg5 value5, DummyParameter dummy = default, [ CallerMemberName ] string memberName = "", [ CallerFilePath ] string sourceFilePath = "", [ CallerLineNumber ] int sourceLineNumber = 0) =>
            Log(LogLevel.Trace, sourceFilePath, sourceLineNumber, memberName, format, value1, value2, value3, value4, value5);

        /// <summary>
        /// Debug mirrors the Trace exception overload. The exception is decorated, or logged as
        /// empty text when it is null.
        /// </summary>
        public void Debug(Exception exception, DummyParameter dummy = default, [ CallerMemberName ] string memberName = "", [ CallerFilePath ] string sourceFilePath = "", [ CallerLineNumber ] int sourceLineNumber = 0) =>
            Log(LogLevel.Debug, sourceFilePath, sourceLineNumber, memberName, exception);

        /// <summary>
        /// Debug mirrors the Trace struct overload. Formatting of the value is deferred until Debug
        /// is known to be enabled.
        /// </summary>
        public void Debug<T>(T value, DummyParameter dummy = default, [ CallerMemberName ] string memberName = "", [ CallerFilePath ] string sourceFilePath = "", [ CallerLineNumber ] int sourceLineNumber = 0)
            where T : struct =>
            Log(LogLevel.Debug, sourceFilePath, sourceLineNumber, memberName, value);

        /// <summary>
        /// Debug mirrors the Trace generic format overload. Arguments stay unboxed until after the
        /// level check.
        /// </summary>
        [ StringFormatMethod("format") ]
        public void Debug<TArg1>(string format, TArg1 value1, DummyParameter dummy = default, [ CallerMemberName ] string memberName = "", [ CallerFilePath ] string sourceFilePath = "", [ CallerLineNumber ] int sourceLineNumber = 0) =>
            Log(LogLevel.Debug, sourceFilePath, sourceLineNumber, memberName, format, value1);

        [ StringFormatMethod("format") ]
        public void Debug<TArg1, TArg2>(string format, TArg1 value1, TArg2 value2, DummyParameter dummy = default, [ CallerMemberName ] string memberName = "", [ CallerFilePath ] string sourceFilePath = "", [ CallerLineNumber ] int sourceLineNumber = 0) =>
            Log(LogLevel.Debug, sourceFilePath, sourceLineNumber, memberName, format, value1, value2);

        [ StringFormatMethod("format") ]
        public void Debug<TArg1, TArg2, TArg3>(string format, TArg1 value1, TArg2 value2, TArg3 value3, DummyParameter dummy = default, [ CallerMemberName ] string memberName = "", [ CallerFilePath ] string sourceFilePath = "", [ CallerLineNumber ] int sourceLineNumber = 0) =>
            Log(LogLevel.Debug, sourceFilePath, sourceLineNumber, memberName, format, value1, value2, value3);

        [ StringFormatMethod("format") ]
        public void Debug<TArg1, TArg2, TArg3, TArg4>(string format, TArg1 value1, TArg2 value2, TArg3 value3, TArg4 value4, DummyParameter dummy = default, [ CallerMemberName ] string memberName = "", [ CallerFilePath ] string sourceFilePath = "", [ CallerLineNumber ] int sourceLineNumber = 0) =>
            Log(LogLevel.Debug, sourceFilePath, sourceLineNumber, memberName, format, value1, value2, value3, value4);

        /// <summary>
        /// This is the five-value generic Debug overload; it has the same placeholder-count rule as
        /// the object-array overloads.
        /// </summary>
        [ StringFormatMethod("format") ]
        public void Debug<TArg1, TArg2, TArg3, TArg4, TArg5>(string format, TArg1 value1, TArg2 value2, TArg3 value3, TArg4 value4, TArg5 value5, DummyParameter dummy = default, [ CallerMemberName ] string memberName = "", [ CallerFilePath ] string sourceFilePath = "", [ CallerLineNumber ] int sourceLineNumber = 0) =>
            Log(LogLevel.Debug, sourceFilePath, sourceLineNumber, memberName, format, value1, value2, value3, value4, value5);

        //
        // LOG EXECUTION
        //

        private void Log(LogLevel logLevel, string sourceFilePath, int sourceLineNumber, string memberName, Func<string> messageFunc)
        {
            // messageFunc runs only inside this test. Its result goes down the no-argument path,
            // so it is used verbatim apart from line-break replacement.
            if (logger.IsEnabledFor(logLevel))
                FormatMessageAndAddLoggingEvent(logLevel, sourceFilePath, sourceLineNumber, memberName, messageFunc());
        }

        private void Log(LogLevel logLevel, string sourceFilePath, int sourceLineNumber, string memberName, Exception exception)
        {
            if (logger.IsEnabledFor(logLevel))
            {
                // The guard keeps null away from the decorator. A null exception falls through to
                // the empty-string case below.
                if (exception != null)
                    exception = LogConfig.ExceptionDecoraterFunc(exception);

                // The exception text is passed as the format with no arguments.
                // FormatMessageAndAddLoggingEvent then skips string.Format, so braces in an
                // exception message cannot cause a FormatException.
                FormatMessageAndAddLoggingEvent(logLevel, sourceFilePath, sourceLineNumber, memberName, exception?.ToString() ?? string.Empty);
            }
        }

        private void Log(LogLevel logLevel, string sourceFilePath, int sourceLineNumber, string memberName, object value)
        {
            if (logger.IsEnabledFor(logLevel))
            {
                // A pattern match on the runtime type, so an exception passed as object is
                // decorated exactly like one passed through the Exception overload.
                if (value is Exception exception)
                    value = LogConfig.ExceptionDecoraterFunc(exception);

                // null becomes string.Empty. Any other value's ToString result is used as literal
                // text, with no composite formatting.
                FormatMessageAndAddLoggingEvent(logLevel, sourceFilePath, sourceLineNumber, memberName, value?.ToString() ?? string.Empty);
            }
        }

        private void Log<T>(LogLevel logLevel, string sourceFilePath, int sourceLineNumber, string memberName, T value)
        {
            if (logger.IsEnabledFor(logLevel))
            {
                // This is reached from the struct overloads, so value is never null here in
                // practice. Its ToString runs with the current thread culture, not LogCultureInfo,
                // because string.Format is not used on this path.
                FormatMessageAndAddLoggingEvent(logLevel, sourceFilePath, sourceLineNumber, memberName, value?.ToString() ?? string.Empty);
            }
        }

        private void Log(LogLevel logLevel, string sourceFilePath, int sourceLineNumber, string memberName, FormattableString formattableMessage)
        {
            // GetArguments yields the interpolation holes as an array. If there are none, the
            // array is empty and the format text is used as it stands.
            if (logger.IsEnabledFor(logLevel))
                FormatMessageAndAddLoggingEvent(logLevel, sourceFilePath, sourceLineNumber, memberName, formattableMessage.Format, formattableMessage.GetArguments());
        }

        /// <summary>
        /// This is the first point where the generic argument is boxed: passing arg1 to the params
        /// overload wraps it in a new object array.
        /// </summary>
        private void Log<TArg1>(LogLevel logLevel, string sourceFilePath, int sourceLineNumber, string memberName, string format, TArg1 arg1)
        {
            if (logger.IsEnabledFor(logLevel))
                FormatMessageAndAddLoggingEvent(logLevel, sourceFilePath, sourceLineNumber, memberName, format, arg1);
        }

        /// <summary>
        /// Two generic arguments are boxed into one array; the last of them is the one checked for
        /// an exception.
        /// </summary>
        private void Log<TArg1, TArg2>(LogLevel logLevel, string sourceFilePath, int sourceLineNumber, string memberName, string format, TArg1 arg1, TArg2 arg2)
        {
            if (logger.IsEnabledFor(logLevel))
                FormatMessageAndAddLoggingEvent(logLevel, sourceFilePath, sourceLineNumber, memberName, format, arg1, arg2);
        }

        private void Log<TArg1, TArg2, TArg3>(LogLevel logLevel, string sourceFilePath, int sourceLineNumber, string memberName, string format, TArg1 arg1, TArg2 arg2, TArg3 arg3)
        {
            if (logger.IsEnabledFor(logLevel))
                FormatMessageAndAddLoggingEvent(logLevel, sourceFilePath, sourceLineNumber, memberName, format, arg1, arg2, arg3);
        }

        private void Log<TArg1, TArg2, TArg3, TArg4>(LogLevel logLevel, string sourceFilePath, int sourceLineNumber, string memberName, string format, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4)
        {
            if (logger.IsEnabledFor(logLevel))
                FormatMessageAndAddLoggingEvent(logLevel, sourceFilePath, sourceLineNumber, memberName, format, arg1, arg2, arg3, arg4);
        }

        /// <summary>
        /// This is the five-argument generic path; it reaches the same formatting routine as the
        /// array overloads.
        /// </summary>
        private void Log<TArg1, TArg2, TArg3, TArg4, TArg5>(LogLevel logLevel, string sourceFilePath, int sourceLineNumber, string memberName, string format, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, TArg5 arg5)
        {
            if (logger.IsEnabledFor(logLevel))
                FormatMessageAndAddLoggingEvent(logLevel, sourceFilePath, sourceLineNumber, memberName, format, arg1, arg2, arg3, arg4, arg5);
        }

        /// <summary>
        /// This overload serves the object-array calls and is preferred over the one-type-parameter
        /// generic Log because non-generic methods win ties. The array is passed through as it is,
        /// not copied.
        /// </summary>
        private void Log(LogLevel logLevel, string sourceFilePath, int sourceLineNumber, string memberName, string format, params object[] args)
        {
            if (logger.IsEnabledFor(logLevel))
                FormatMessageAndAddLoggingEvent(logLevel, sourceFilePath, sourceLineNumber, memberName, format, args);
        }

        /// <summary>
        /// This is the single funnel for every enabled call. It derives the class name, formats,
        /// sanitizes, and then emits exactly one event.
        /// </summary>
        private void FormatMessageAndAddLoggingEvent(LogLevel logLevel, string sourceFilePath, int sourceLineNumber, string memberName, string format, params object[] args)
        {
            // The class name is computed from the source path by SubPathProvider. With an empty
            // path, as from the overloads without caller-info attributes, whatever TrimFilePath
            // returns for an empty string is logged.
            var className = SubPathProvider.TrimFilePath(sourceFilePath);

            string formatted;
            // Zero arguments means the text is already final and must not go through
            // string.Format, which would reinterpret or reject its braces.
            if (args.Length > 0)
            {
                // Decoration runs before formatting, so the string built for an exception
                // placeholder is the decorated exception's ToString.
                CheckForExceptionAndDecorate(args);
                // LogCultureInfo fixes number and date formatting. For example, a double 1.5
                // prints as "1.5" regardless of the machine's culture, and DateTime uses the
                // year-month-day short date.
                formatted = string.Format(LogCultureInfo, format, args);
            }
            else
            {
                formatted = format;
            }
            // Sanitizing after formatting covers the format text and every argument's text alike,
            // including multi-line exception stack traces.
            formatted = SanitizeMessageFromLogInjection(formatted);

            // The logger receives the derived class name in place of the raw file path, along with
            // the line, member and finished single-line text.
            logger.AddLoggingEvent(logLevel, className, sourceLineNumber, memberName, formatted);
        }

        /// <summary>
        /// The array is changed in place: only its last slot is replaced, so an exception in any
        /// earlier position is formatted undecorated.
        /// </summary>
        private static void CheckForExceptionAndDecorate(object[] args)
        {
            if (args.Length > 0)
            {
                // args.Length - 1 is the last index. For a three-element array, only index 2 is
                // tested.
                if (args[ args.Length - 1 ] is Exception exception)
                {
                    args[ args.Length - 1 ] = LogConfig.ExceptionDecoraterFunc(exception);
                }
            }
        }

        /// <summary>
        /// The carriage return is removed first so that a "\r\n" pair becomes one marker rather
        /// than two. For example, "a\r\nb" and "a\nb" both become "a↵b", while "a\rb" becomes "ab".
        /// Each logged event thus stays on a single line.
        /// </summary>
        private static string SanitizeMessageFromLogInjection(string format)
        {
            return format
                .Replace("\r", "", StringComparison.Ordinal)
                .Replace("\n", LineBreakReplacement, StringComparison.Ordinal);
        }
    }
}
