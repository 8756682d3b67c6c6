/*
 * Forwards ASP.NET Core log calls to the core log for a category and drops levels below a minimum
 * fixed at creation. Scopes from BeginScope go on an async-local immutable stack that all
 * instances share. Each message is prefixed with the scopes visible in the current async flow, and
 * disposing a scope handle pops the top of that stack.
 */
using System.Collections.Immutable;
using Telvonex.Core.Logging;
using Microsoft.Extensions.Logging;

namespace Telvonex.Remoting.Server.Private
{
   internal sealed class AspNetLogger : ILogger
   {
      /// <summary>
      /// AsyncLocal gives each async flow its own scope stack. Values set in a child flow do not
      /// reach the parent; the stack is immutable, so a child flow that inherits it cannot change
      /// it for its parent or its siblings.
      /// </summary>
      private static readonly AsyncLocal<ImmutableStack<string>?> ScopeStack = new();

      private readonly ILog logger;
      private readonly LogLevel minimumLogLevel;

      internal AspNetLogger(string categoryName, LogLevel minimumLogLevel)
      {
         logger = Telvonex.Core.Logging.Log.Create(categoryName);
         this.minimumLogLevel = minimumLogLevel;
      }

      public IDisposable BeginScope<TState>(TState state) where TState : notnull
      {
         // The scope's text is stored rather than the state object. The first scope on a flow
         // starts from an empty stack.
         ScopeStack.Value = (ScopeStack.Value ?? ImmutableStack<string>.Empty).Push(state.ToString()!);
         return new ScopeDisposable();
      }

      public bool IsEnabled(LogLevel logLevel)
      {
         // Relies on LogLevel order: with a minimum of Warning (3), Information (2) is dropped and
         // Error (4) passes. None (6) passes any defined minimum but writes nothing below.
         return logLevel >= minimumLogLevel;
      }

      public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
      {
         if (!IsEnabled(logLevel))
         {
            return;
         }

         // The message is built once here, before the switch, so each delegate below only returns
         // it.
         var message = FormatWithScope(formatter(state, exception));
         switch (logLevel)
         {
            case LogLevel.Trace:
               logger.Trace(() => message);

               break;
            case LogLevel.Debug:
               logger.Debug(() => message);

               break;
            case LogLevel.Information:
               logger.Info(() => message);

               break;
            case LogLevel.Warning:
               logger.Warn(() => message);

               break;
            // Error and Critical also write the exception as a separate entry. Other levels keep
            // only what the formatter put into the message.
            case LogLevel.Error:
               logger.Error(() => message);

               if (exception != null)
               {
                  logger.Error($"Exception: {exception}");
               }

               break;
            case LogLevel.Critical:
               logger.Fatal(() => message);

               if (exception != null)
               {
                  logger.Fatal($"Exception: {exception}");
               }

               break;
            case LogLevel.None:
               break;
            // A value outside the defined LogLevel members throws rather than being dropped.
            default:
               throw new ArgumentOutOfRangeException(nameof(logLevel), logLevel, null);
         }
      }

      private static string FormatWithScope(string message)
      {
         var scopes = ScopeStack.Value;
         if (scopes == null || scopes.IsEmpty) { return message; }
         // The stack enumerates newest first, so scopes "A" then "B" give "[B => A] message".
         return $"[{string.Join(" => ", scopes)}] {message}";
      }

      private sealed class ScopeDisposable : IDisposable
      {
         private bool disposed;

         public void Dispose()
         {
            // A second Dispose does nothing, so one handle cannot pop two scopes.
            if (disposed) { return; }
            disposed = true;
            if (ScopeStack.Value is { IsEmpty: false } scopes) { ScopeStack.Value = scopes.Pop(); }
         }
      }
   }
}
