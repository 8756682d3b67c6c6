/*
 * Supplies ASP.NET Core loggers that all share one minimum level, read once from a string value
 * under HKEY_LOCAL_MACHINE when the provider is built. A missing or unparseable value, or any
 * exception while reading, falls back to Error. Later registry edits take effect only in a new
 * provider.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Win32;

namespace Telvonex.Remoting.Server.Private
{
   internal sealed class AspNetLogProvider : ILoggerProvider
   {
      private const string RegistryKeyPath = @"SOFTWARE\Telvonex Communications\TELVONEX Camera Station Server";
      private const string RegistryValueName = "AspNetLogLevel";

      private readonly LogLevel minimumLogLevel;

      public AspNetLogProvider()
      {
         minimumLogLevel = ReadLogLevelFromRegistry();
      }

      public LogLevel MinimumLogLevel { get; }

      public ILogger CreateLogger(string categoryName)
      {
         return new AspNetLogger(categoryName, minimumLogLevel);
      }

      public void Dispose()
      {
      }

      private static LogLevel ReadLogLevelFromRegistry()
      {
         try
         {
            using var key = Registry.LocalMachine.OpenSubKey(RegistryKeyPath);
            var value = key?.GetValue(RegistryValueName) as string;
            if (value == null) { return LogLevel.Error; }
            // Parsing ignores case and accepts numeric strings, so "warning" and "3" both give
            // Warning.
            if (Enum.TryParse<LogLevel>(value, ignoreCase: true, out var level)) { return level; }
         }
         catch (Exception)
         {
            // Ignore registry read failures and fall back to defaults
         }

         return LogLevel.Error;
      }
   }
}
