using System;
using System.Globalization;
using Telvonex.Core.Logging.Loggers;
using Telvonex.Core.Logging.Private;
using Telvonex.Core.Contracts;

namespace Telvonex.Core.Logging
{
    internal class LogWrapper : ILog
    {
        private static readonly CultureInfo LogCultureInfo;

        private readonly ILogger logger;

        /// <summary>
        /// Built once per AppDomain, so every formatted message uses the same culture whatever the
        /// current thread culture is.
        /// </summary>
        static LogWrapper()
        {
            //need to set the logging culture info i.e., for formatted values to not have dot (.) as group separator
            var cloneForDate = (DateTimeFormatInfo)CultureInfo.InvariantCulture.DateTimeFormat.Clone();
            // The clone is needed because the invariant culture's format info is read-only and
            // assigning a pattern to it would throw. With this pattern, a date formatted with
            // "{0:d}" comes out as year-month-day with dashes.
            cloneForDate.ShortDatePattern = "yyyy-MM-dd";

            // Invariant culture uses a comma as the group separator and a dot as the decimal
            // point, so "{0:N1}" of 1234.5 always logs as "1,234.5".
            LogCultureInfo = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            // The culture is assigned the writable date clone; the culture itself is cloned first
            // for the same read-only reason.
            LogCultureInfo.DateTimeFormat = cloneForDate;
        }

        public LogWrapper(ILogger logger)
        {
            this.logger = logger;
        }

        #region Trace

        /// <summary>
        /// Write trace log
        /// </summary>
        /// <param name="messageFunc">Log message function</param>
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        public void Trace(Func<string> messageFunc, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            // The delegate is checked even when Trace is disabled, so a null delegate fails at
            // every level setting, not only when tracing is on.
            Parameter.RequiresNotNull(messageFunc);

            Log(LogLevel.Trace, sourceFilePath, sourceLineNumber, memberName, messageFunc);
        }

        /// <summary>
        /// Write trace log
        /// </summary>
        /// <param name="message">Log message</param>
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Trace(FormattableString message, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            // The format and arguments are split out and formatted again with the log culture, not
            // the caller's culture.
            Log(LogLevel.Trace, sourceFilePath, sourceLineNumber, memberName, message);
        }

        /// <summary>
        /// Write trace log
        /// </summary>
        /// <param name="value">Log message</param>
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Trace(object value, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            // Exceptions are passed through the configured decorator; any other value is written
            // through ToString, and null becomes an empty message.
            Log(LogLevel.Trace, sourceFilePath, sourceLineNumber, memberName, value);
        }

        /// <summary>
        /// Write trace log
        /// </summary>
        /// <param name="format">Log message with format</param>
        /// <param name="value1">Values to format</param>        
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Trace(string format, object value1, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            // The format is applied only when Trace is enabled, so argument formatting costs
            // nothing otherwise. A trailing Exception argument is replaced by its decorated form
            // before formatting.
            Log(LogLevel.Trace, sourceFilePath, sourceLineNumber, memberName, format, value1);
        }

        /// <summary>
        /// Write trace log
        /// </summary>
        /// <param name="format">Log message with format</param>
        /// <param name="value1">First values to format</param>
        /// <param name="value2">Second values to format</param>                
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Trace(string format, object value1, object value2, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            Log(LogLevel.Trace, sourceFilePath, sourceLineNumber, memberName, format, value1, value2);
        }

        /// <summary>
        /// Write trace log
        /// </summary>
        /// <param name="format">Log message with format</param>
        /// <param name="value1">First values to format</param>
        /// <param name="value2">Second values to format</param>
        /// <param name="value3">Third values to format</param>        
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Trace(string format, object value1, object value2, object value3, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            Log(LogLevel.Trace, sourceFilePath, sourceLineNumber, memberName, format, value1, value2, value3);
        }

        /// <summary>
        /// Write trace log
        /// </summary>
        /// <param name="format">Log message with format</param>
        /// <param name="value1">First values to format</param>
        /// <param name="value2">Second values to format</param>
        /// <param name="value3">Third values to format</param>
        /// <param name="value4">Fourth values to format</param>        
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>                
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Trace(string format, object value1, object value2, object value3, object value4, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            Log(LogLevel.Trace, sourceFilePath, sourceLineNumber, memberName, format, value1, value2, value3, value4);
        }

        /// <summary>
        /// Write trace log
        /// </summary>
        /// <param name="format">Log message with format</param>
        /// <param name="value1">First values to format</param>
        /// <param name="value2">Second values to format</param>
        /// <param name="value3">Third values to format</param>
        /// <param name="value4">Fourth values to format</param>
        /// <param name="value5">Fifth values to format</param>
        /// <param name="memberName">trace info</param>        
        /// <param name="sourceFilePath">trace info</param>        
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Trace(string format, object value1, object value2, object value3, object value4, object value5, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            Log(LogLevel.Trace, sourceFilePath, sourceLineNumber, memberName, format, value1, value2, value3, value4, value5);
        }

        #endregion Trace

        #region Debug

        /// <summary>
        /// Write debug log
        /// </summary>
        /// <param name="messageFunc">Log message function</param>
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        public void Debug(Func<string> messageFunc, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            // As with Trace, the null check runs before the level check.
            Parameter.RequiresNotNull(messageFunc);

            Log(LogLevel.Debug, sourceFilePath, sourceLineNumber, memberName, messageFunc);
        }

        /// <summary>
        /// Write debug log
        /// </summary>
        /// <param name="message">Log message</param>
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Debug(FormattableString message, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            // Formatted with the log culture; a trailing Exception argument is decorated.
            Log(LogLevel.Debug, sourceFilePath, sourceLineNumber, memberName, message);
        }

        /// <summary>
        /// Write debug log
        /// </summary>
        /// <param name="value">Log message</param>
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Debug(object value, DummyParameter dummy = default,string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            // A null value logs as an empty message.
            Log(LogLevel.Debug, sourceFilePath, sourceLineNumber, memberName, value);
        }

        /// <summary>
        /// Write debug log
        /// </summary>
        /// <param name="format">Log message with format</param>
        /// <param name="value1">Values to format</param>        
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Debug(string format, object value1, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            // Placeholder indices must stay below the number of values passed, otherwise
            // string.Format throws when Debug is enabled.
            Log(LogLevel.Debug, sourceFilePath, sourceLineNumber, memberName, format, value1);
        }

        /// <summary>
        /// Write debug log
        /// </summary>
        /// <param name="format">Log message with format</param>
        /// <param name="value1">First values to format</param>
        /// <param name="value2">Second values to format</param>        
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Debug(string format, object value1, object value2, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            Log(LogLevel.Debug, sourceFilePath, sourceLineNumber, memberName, format, value1, value2);
        }

        /// <summary>
        /// Write debug log
        /// </summary>
        /// <param name="format">Log message with format</param>
        /// <param name="value1">First values to format</param>
        /// <param name="value2">Second values to format</param>
        /// <param name="value3">Third values to format</param>        
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Debug(string format, object value1, object value2, object value3, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            Log(LogLevel.Debug, sourceFilePath, sourceLineNumber, memberName, format, value1, value2, value3);
        }

        /// <summary>
        /// Write debug log
        /// </summary>
        /// <param name="format">Log message with format</param>
        /// <param name="value1">First values to format</param>
        /// <param name="value2">Second values to format</param>
        /// <param name="value3">Third values to format</param>
        /// <param name="value4">Fourth values to format</param>
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Debug(string format, object value1, object value2, object value3, object value4, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            Log(LogLevel.Debug, sourceFilePath, sourceLineNumber, memberName, format, value1, value2, value3, value4);
        }

        /// <summary>
        /// Write debug log
        /// </summary>
        /// <param name="format">Log message with format</param>
        /// <param name="value1">First values to format</param>
        /// <param name="value2">Second values to format</param>
        /// <param name="value3">Third values to format</param>
        /// <param name="value4">Fourth values to format</param>
        /// <param name="value5">Fifth values to format</param>
        /// <param name="memberName">trace info</param>        
        /// <param name="sourceFilePath">trace info</param>        
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Debug(string format, object value1, object value2, object value3, object value4, object value5, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            Log(LogLevel.Debug, sourceFilePath, sourceLineNumber, memberName, format, value1, value2, value3, value4, value5);
        }

        #endregion Debug

        #region Info

        /// <summary>
        /// Write info log
        /// </summary>
        /// <param name="messageFunc">Log message function</param>
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        public void Info(Func<string> messageFunc, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            // The null check runs whether or not Info is enabled.
            Parameter.RequiresNotNull(messageFunc);

            Log(LogLevel.Info, sourceFilePath, sourceLineNumber, memberName, messageFunc);
        }

        /// <summary>
        /// Write info log
        /// </summary>
        /// <param name="message">Log message</param>
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Info(FormattableString message, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            // Formatted with the log culture rather than the current culture.
            Log(LogLevel.Info, sourceFilePath, sourceLineNumber, memberName, message);
        }

        /// <summary>
        /// Write info log
        /// </summary>
        /// <param name="value">Log message</param>
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Info(object value, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            // An Exception value is decorated before ToString is applied.
            Log(LogLevel.Info, sourceFilePath, sourceLineNumber, memberName, value);
        }

        /// <summary>
        /// Write info log
        /// </summary>
        /// <param name="format">Log message with format</param>
        /// <param name="value1">Values to format</param>        
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Info(string format, object value1, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            // Only the last value is checked for an Exception, so an exception should be passed as
            // the final value to be decorated.
            Log(LogLevel.Info, sourceFilePath, sourceLineNumber, memberName, format, value1);
        }

        /// <summary>
        /// Write info log
        /// </summary>
        /// <param name="format">Log message with format</param>
        /// <param name="value1">First values to format</param>
        /// <param name="value2">Second values to format</param>        
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Info(string format, object value1, object value2, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            Log(LogLevel.Info, sourceFilePath, sourceLineNumber, memberName, format, value1, value2);
        }

        /// <summary>
        /// Write info log
        /// </summary>
        /// <param name="format">Log message with format</param>
        /// <param name="value1">First values to format</param>
        /// <param name="value2">Second values to format</param>
        /// <param name="value3">Third values to format</param>        
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Info(string format, object value1, object value2, object value3, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            Log(LogLevel.Info, sourceFilePath, sourceLineNumber, memberName, format, value1, value2, value3);
        }

        /// <summary>
        /// Write info log
        /// </summary>
        /// <param name="format">Log message with format</param>
        /// <param name="value1">First values to format</param>
        /// <param name="value2">Second values to format</param>
        /// <param name="value3">Third values to format</param>
        /// <param name="value4">Fourth values to format</param>        
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Info(string format, object value1, object value2, object value3, object value4, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            Log(LogLevel.Info, sourceFilePath, sourceLineNumber, memberName, format, value1, value2, value3, value4);
        }

        /// <summary>
        /// Write info log
        /// </summary>
        /// <param name="format">Log message with format</param>
        /// <param name="value1">First values to format</param>
        /// <param name="value2">Second values to format</param>
        /// <param name="value3">Third values to format</param>
        /// <param name="value4">Fourth values to format</param>
        /// <param name="value5">Fifth values to format</param>
        /// <param name="memberName">trace info</param>        
        /// <param name="sourceFilePath">trace info</param>        
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Info(string format, object value1, object value2, object value3, object value4, object value5, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            Log(LogLevel.Info, sourceFilePath, sourceLineNumber, memberName, format, value1, value2, value3, value4, value5);
        }

        #endregion Info

        #region Warn

        /// <summary>
        /// Write warn log
        /// </summary>
        /// <param name="messageFunc">Log message function</param>
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        public void Warn(Func<string> messageFunc, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            // The null check runs whether or not Warn is enabled.
            Parameter.RequiresNotNull(messageFunc);

            Log(LogLevel.Warn, sourceFilePath, sourceLineNumber, memberName, messageFunc);
        }

        /// <summary>
        /// Write warn log
        /// </summary>
        /// <param name="message">Log message</param>
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Warn(FormattableString message, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            // Formatted with the log culture; a trailing Exception argument is decorated.
            Log(LogLevel.Warn, sourceFilePath, sourceLineNumber, memberName, message);
        }

        /// <summary>
        /// Write warn log
        /// </summary>
        /// <param name="value">Log message</param>
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Warn(object value, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            // A null value logs as an empty message.
            Log(LogLevel.Warn, sourceFilePath, sourceLineNumber, memberName, value);
        }

        /// <summary>
        /// Write warn log
        /// </summary>
        /// <param name="format">Log message with format</param>
        /// <param name="value1">Values to format</param>        
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Warn(string format, object value1, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            // Only the last value is checked for an Exception to decorate.
            Log(LogLevel.Warn, sourceFilePath, sourceLineNumber, memberName, format, value1);
        }

        /// <summary>
        /// Write warn log
        /// </summary>
        /// <param name="format">Log message with format</param>
        /// <param name="value1">First values to format</param>
        /// <param name="value2">Second values to format</param>        
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Warn(string format, object value1, object value2, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            Log(LogLevel.Warn, sourceFilePath, sourceLineNumber, memberName, format, value1, value2);
        }

        /// <summary>
        /// Write warn log
        /// </summary>
        /// <param name="format">Log message with format</param>
        /// <param name="value1">First values to format</param>
        /// <param name="value2">Second values to format</param>
        /// <param name="value3">Third values to format</param>                
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Warn(string format, object value1, object value2, object value3, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            Log(LogLevel.Warn, sourceFilePath, sourceLineNumber, memberName, format, value1, value2, value3);
        }

        /// <summary>
        /// Write warn log
        /// </summary>
        /// <param name="format">Log message with format</param>
        /// <param name="value1">First values to format</param>
        /// <param name="value2">Second values to format</param>
        /// <param name="value3">Third values to format</param>
        /// <param name="value4">Fourth values to format</param>        
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Warn(string format, object value1, object value2, object value3, object value4, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            Log(LogLevel.Warn, sourceFilePath, sourceLineNumber, memberName, format, value1, value2, value3, value4);
        }

        /// <summary>
        /// Write warn log
        /// </summary>
        /// <param name="format">Log message with format</param>
        /// <param name="value1">First values to format</param>
        /// <param name="value2">Second values to format</param>
        /// <param name="value3">Third values to format</param>
        /// <param name="value4">Fourth values to format</param>
        /// <param name="value5">Fifth values to format</param>
        /// <param name="memberName">trace info</param>        
        /// <param name="sourceFilePath">trace info</param>        
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Warn(string format, object value1, object value2, object value3, object value4, object value5, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            Log(LogLevel.Warn, sourceFilePath, sourceLineNumber, memberName, format, value1, value2, value3, value4, value5);
        }

        #endregion Warn

        #region Error

        /// <summary>
        /// Write error log
        /// </summary>
        /// <param name="messageFunc">Log message function</param>
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        public void Error(Func<string> messageFunc, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            // The null check runs whether or not Error is enabled.
            Parameter.RequiresNotNull(messageFunc);

            Log(LogLevel.Error, sourceFilePath, sourceLineNumber, memberName, messageFunc);
        }

        /// <summary>
        /// Write error log
        /// </summary>
        /// <param name="message">Log message</param>
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Error(FormattableString message, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            // Formatted with the log culture; a trailing Exception argument is decorated.
            Log(LogLevel.Error, sourceFilePath, sourceLineNumber, memberName, message);
        }

        /// <summary>
        /// Write error log
        /// </summary>
        /// <param name="value">Log message</param>
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Error(object value, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            // An Exception passed alone is decorated before ToString is applied.
            Log(LogLevel.Error, sourceFilePath, sourceLineNumber, memberName, value);
        }

        /// <summary>
        /// Write error log
        /// </summary>
        /// <param name="format">Log message with format</param>
        /// <param name="value1">Values to format</param>        
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Error(string format, object value1, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            // Putting the exception last means "Failed: {0}" with an exception writes the
            // decorated text.
            Log(LogLevel.Error, sourceFilePath, sourceLineNumber, memberName, format, value1);
        }

        /// <summary>
        /// Write error log
        /// </summary>
        /// <param name="format">Log message with format</param>
        /// <param name="value1">First values to format</param>
        /// <param name="value2">Second values to format</param>        
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Error(string format, object value1, object value2, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            Log(LogLevel.Error, sourceFilePath, sourceLineNumber, memberName, format, value1, value2);
        }

        /// <summary>
        /// Write error log
        /// </summary>
        /// <param name="format">Log message with format</param>
        /// <param name="value1">First values to format</param>
        /// <param name="value2">Second values to format</param>
        /// <param name="value3">Third values to format</param>                
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Error(string format, object value1, object value2, object value3, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            Log(LogLevel.Error, sourceFilePath, sourceLineNumber, memberName, format, value1, value2, value3);
        }

        /// <summary>
        /// Write error log
        /// </summary>
        /// <param name="format">Log message with format</param>
        /// <param name="value1">First values to format</param>
        /// <param name="value2">Second values to format</param>
        /// <param name="value3">Third values to format</param>
        /// <param name="value4">Fourth values to format</param>        
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Error(string format, object value1, object value2, object value3, object value4, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            Log(LogLevel.Error, sourceFilePath, sourceLineNumber, memberName, format, value1, value2, value3, value4);
        }

        /// <summary>
        /// Write error log
        /// </summary>
        /// <param name="format">Log message with format</param>
        /// <param name="value1">First values to format</param>
        /// <param name="value2">Second values to format</param>
        /// <param name="value3">Third values to format</param>
        /// <param name="value4">Fourth values to format</param>
        /// <param name="value5">Fifth values to format</param>
        /// <param name="memberName">trace info</param>        
        /// <param name="sourceFilePath">trace info</param>        
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Error(string format, object value1, object value2, object value3, object value4, object value5, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            Log(LogLevel.Error, sourceFilePath, sourceLineNumber, memberName, format, value1, value2, value3, value4, value5);
        }

        #endregion Error

        #region Fatal

        /// <summary>
        /// Write fatal log
        /// </summary>
        /// <param name="messageFunc">Log message function</param>
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        public void Fatal(Func<string> messageFunc, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            // The null check runs whether or not Fatal is enabled.
            Parameter.RequiresNotNull(messageFunc);

            Log(LogLevel.Fatal, sourceFilePath, sourceLineNumber, memberName, messageFunc);
        }

        /// <summary>
        /// Write fatal log
        /// </summary>
        /// <param name="message">Log message</param>
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Fatal(FormattableString message, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            // Formatted with the log culture; a trailing Exception argument is decorated.
            Log(LogLevel.Fatal, sourceFilePath, sourceLineNumber, memberName, message);
        }

        /// <summary>
        /// Write fatal log
        /// </summary>
        /// <param name="value">Log message</param>
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Fatal(object value, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            // A null value logs as an empty message.
            Log(LogLevel.Fatal, sourceFilePath, sourceLineNumber, memberName, value);
        }

        /// <summary>
        /// Write fatal log
        /// </summary>
        /// <param name="format">Log message with format</param>
        /// <param name="value1">Values to format</param>        
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Fatal(string format, object value1, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            // Only the last value is checked for an Exception to decorate.
            Log(LogLevel.Fatal, sourceFilePath, sourceLineNumber, memberName, format, value1);
        }

        /// <summary>
        /// Write fatal log
        /// </summary>
        /// <param name="format">Log message with format</param>
        /// <param name="value1">First values to format</param>
        /// <param name="value2">Second values to format</param>        
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Fatal(string format, object value1, object value2, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            Log(LogLevel.Fatal, sourceFilePath, sourceLineNumber, memberName, format, value1, value2);
        }

        /// <summary>
        /// Write fatal log
        /// </summary>
        /// <param name="format">Log message with format</param>
        /// <param name="value1">First values to format</param>
        /// <param name="value2">Second values to format</param>
        /// <param name="value3">Third values to format</param>                
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Fatal(string format, object value1, object value2, object value3, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            Log(LogLevel.Fatal, sourceFilePath, sourceLineNumber, memberName, format, value1, value2, value3);
        }

        /// <summary>
        /// Write fatal log
        /// </summary>
        /// <param name="format">Log message with format</param>
        /// <param name="value1">First values to format</param>
        /// <param name="value2">Second values to format</param>
        /// <param name="value3">Third values to format</param>
        /// <param name="value4">Fourth values to format</param>        
        /// <param name="memberName">trace info</param>
        /// <param name="sourceFilePath">trace info</param>
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Fatal(string format, object value1, object value2, object value3, object value4, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            Log(LogLevel.Fatal, sourceFilePath, sourceLineNumber, memberName, format, value1, value2, value3, value4);
        }

        /// <summary>
        /// Write fatal log
        /// </summary>
        /// <param name="format">Log message with format</param>
        /// <param name="value1">First values to format</param>
        /// <param name="value2">Second values to format</param>
        /// <param name="value3">Third values to format</param>
        /// <param name="value4">Fourth values to format</param>
        /// <param name="value5">Fifth values to format</param>
        /// <param name="memberName">trace info</param>        
        /// <param name="sourceFilePath">trace info</param>        
        /// <param name="sourceLineNumber">trace info</param>
        /// <param name="dummy">Parameter to avoid match clash with other overload </param>
        public void Fatal(string format, object value1, object value2, object value3, object value4, object value5, DummyParameter dummy = default, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            Log(LogLevel.Fatal, sourceFilePath, sourceLineNumber, memberName, format, value1, value2, value3, value4, value5);
        }

        #endregion Fatal

        /// <summary>
        /// The delegate runs only when the level is enabled, so expensive message building is
        /// skipped otherwise.
        /// </summary>
        private void Log(LogLevel logLevel, string sourceFilePath, int sourceLineNumber, string memberName, Func<string> messageFunc)
        {
            if (logger.IsEnabledFor(logLevel))
            {
                // The returned text goes on as a format with no arguments, so it is written
                // verbatim: braces in it are not parsed and cannot throw.
                FormatMessageAndAddLoggingEvent(logLevel, sourceFilePath, sourceLineNumber, memberName, messageFunc(), Array.Empty<object>());
            }
        }

        private void Log(LogLevel logLevel, string sourceFilePath, int sourceLineNumber, string memberName, object value)
        {
            if (logger.IsEnabledFor(logLevel))
            {
                // Decoration happens before ToString, so the decorator's result decides the
                // written text.
                if (value is Exception ex)
                {
                    value = LogConfig.ExceptionDecoraterFunc(ex);
                }

                var message = value?.ToString() ?? "";

                // Passed with no arguments, so braces in the value's text are written as they are.
                FormatMessageAndAddLoggingEvent(logLevel, sourceFilePath, sourceLineNumber, memberName, message, Array.Empty<object>());
            }
        }

        private void Log(LogLevel logLevel, string sourceFilePath, int sourceLineNumber, string memberName, FormattableString formattableMessage)
        {
            if (logger.IsEnabledFor(logLevel))
            {
                // The FormattableString must not be null when the level is enabled, because Format
                // is read from it here.
                FormatMessageAndAddLoggingEvent(logLevel, sourceFilePath, sourceLineNumber, memberName, formattableMessage.Format, formattableMessage.GetArguments());
            }
        }

        /// <summary>
        /// All the one-to-five-value overloads arrive here, so args always has at least one element
        /// on those paths.
        /// </summary>
        private void Log(LogLevel logLevel, string sourceFilePath, int sourceLineNumber, string memberName, string format, params object[] args)
        {
            if (logger.IsEnabledFor(logLevel))
            {
                FormatMessageAndAddLoggingEvent(logLevel, sourceFilePath, sourceLineNumber, memberName, format, args);
            }
        }

        /// <summary>
        /// This method sits at a fixed stack depth below the public log calls. SubPathProvider
        /// counts frames from its own call to find the caller, so changing how this method is
        /// reached shifts which frame it inspects.
        /// </summary>
        private void FormatMessageAndAddLoggingEvent(LogLevel logLevel, string sourceFilePath, int sourceLineNumber, string memberName, string format, object[] args)
        {
            // The path is resolved before formatting, while the stack still has the layout
            // SubPathProvider expects.
            var subFilePath = SubPathProvider.GetSubFilePath(sourceFilePath);
            // Changes args in place, so the array handed in holds the decorated value afterwards.
            CheckForExceptionAndDecorate(args);
            // With no arguments the format is returned untouched, which keeps messages that
            // already hold braces from being parsed.
            var message = args.Length > 0 ? string.Format(LogCultureInfo, format, args) : format;

            logger.AddLoggingEvent(logLevel, subFilePath, sourceLineNumber, memberName, message);
        }

        private static void CheckForExceptionAndDecorate(object[] args)
        {
            // Only the final argument is checked; an exception in any other position is formatted
            // by its own ToString.
            if (args.Length > 0 && args[args.Length - 1] is Exception ex)
            {
                args[args.Length - 1] = LogConfig.ExceptionDecoraterFunc(ex);
            }
        }
    }
}
