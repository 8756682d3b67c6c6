/*
 * Keeps a per-async-flow stack of named log contexts and exposes the text of the innermost one,
 * which loggers print with every event. Push adds a context on top of the current one and Pop
 * restores its parent, so calls must be paired in the same flow. Because the value lives in an
 * AsyncLocal, a flow sees changes made before it began but not later ones made by other flows.
 */
using System;
using System.Globalization;
using System.Threading;

namespace Telvonex.Core.Logging
{
    [Serializable]
    public class StackedLogContext
    {
        private const char ContextSeparator = '.';

        private const char TokenNameSeparator = '-';

        /// <summary>
        /// Shared by all top-level contexts and incremented atomically, so the first top-level
        /// context gets token 0 and no two top-level contexts share one.
        /// </summary>
        private static int latestTopLevelContextToken = -1;

        /// <summary>
        /// Holds the innermost context for the current async flow; null means the stack is empty.
        /// </summary>
        private static readonly AsyncLocal<StackedLogContext> callContextLogicalData = new AsyncLocal<StackedLogContext>();

        /// <summary>
        /// Each context numbers its own children from 0, so sibling sub-contexts get distinct
        /// tokens while cousins may repeat them.
        /// </summary>
        private int latestSubContextToken = -1;

        private StackedLogContext(string customName)
        {
            this.Parent = null;
            var token = Interlocked.Increment(ref latestTopLevelContextToken);
            FullText = GetContextText(customName, token);
        }

        private StackedLogContext(StackedLogContext parent, string fullText)
        {
            Parent = parent;
            FullText = fullText;
        }

        public static string CurrentText
        {
            get
            {
                var currentContext = callContextLogicalData.Value;
                if (currentContext != null)
                {
                    return currentContext.FullText;
                }

                return "";
            }
        }

        private StackedLogContext Parent { get; }

        private string FullText { get; }

        internal static void Push(string name)
        {
            var currentContext = callContextLogicalData.Value;
            // An empty stack starts a new top-level context; otherwise the new context extends the
            // current one's text.
            callContextLogicalData.Value = currentContext == null
                ? new StackedLogContext(name)
                : currentContext.CreateSubContext(name);
        }

        internal static void Pop()
        {
            var currentContext = callContextLogicalData.Value;
            if (currentContext == null)
            {
                throw new InvalidOperationException("Cannot pop from empty log context stack.");
            }

            // Setting the parent, which is null for a top-level context, empties or shortens the
            // stack.
            callContextLogicalData.Value = currentContext.Parent;
        }

        private StackedLogContext CreateSubContext(string customName)
        {
            var token = Interlocked.Increment(ref latestSubContextToken);
            var name = GetContextText(customName, token);
            // A parent "req-0." pushing "db" twice gives "req-0.db-0." and then "req-0.db-1.".
            var fullText = this.FullText + name;
            return new StackedLogContext(this, fullText);
        }

        private static string GetContextText(string name, int token)
        {
            var tokenText = token.ToString(CultureInfo.InvariantCulture);
            if (name != null)
            {
                return string.Concat(name, TokenNameSeparator, tokenText, ContextSeparator);
            }
            // A null name yields just the token, such as "3.".
            return string.Concat(tokenText, ContextSeparator);
        }
    }
}
