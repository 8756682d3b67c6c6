namespace Telvonex.BodyWorn.Swift.SwiftStreaming
{
    using System;
    using System.Net;

    /// <summary>
    /// Builds IWebProxy instances; bypass entries are turned into the regular expressions WebProxy
    /// matches hosts against.
    /// </summary>
    public static class SwiftProxy
    {
        static readonly char[] Separator = new[] { ';' };

        const string RegexpStart = @"((^[a-zA-Z]+://)|(^))";
        const string RegexpAnyPort = @"(:\d+)?";

        /// <summary>
        /// A WebProxy with no address sends requests directly.
        /// </summary>
        public static IWebProxy DisabledProxy => new WebProxy();

        public static IWebProxy IeProxy => WebRequest.GetSystemWebProxy();

        public static IWebProxy GetManualProxy(string address, int port, string bypassList, bool bypassLocal)
        {
            var bypassListRegEx = MakeRegExByPassList(bypassList);

            // address must not already contain a port. For example "proxy", 8080 gives
            // "proxy:8080".
            return new WebProxy(address + ":" + port, bypassLocal, bypassListRegEx);
        }

        private static string[] MakeRegExByPassList(string bypassList)
        {
            // Null or empty means no bypass entries.
            if (string.IsNullOrEmpty(bypassList))
            {
                return new string[0];
            }

            var theResult = bypassList.Split(Separator, StringSplitOptions.RemoveEmptyEntries);

            //We need to modify our list to work with Regex.IsMath:
            //1) Escape in: "." --> "\."
            //2) Manage wildcard: "*" --> ".*"
            //3) Remove the port number so user can use expressions like "local.*" for all ports. --> "local.*(:\d+)?"
            for (var i = 0; i < theResult.Length; ++i)
            {
                // For example "*.local" becomes ".*\.local(:\d+)?$". Only "." and "*" are escaped;
                // other regex characters pass through as they are.
                theResult[i] = theResult[i].Replace(".", @"\.").Replace("*", @".*") + RegexpAnyPort + '$';
                theResult[i] = FixBeginningOfLineExpressions(theResult[i]);
            }

            return theResult;
        }

        private static string FixBeginningOfLineExpressions(string theExpression)
        {
            // theExpression is prepended with any number of any chars at the beginning, e.g. .*foo;..
            // If it does not start with ".*" then this is a good exspression for the codeblock that we need to fix.
            if (!theExpression.StartsWith(".*", StringComparison.Ordinal))
            {
                // Anchors at the start, allowing an optional scheme. For example "host(:\d+)?$"
                // becomes "((^[a-zA-Z]+://)|(^))host(:\d+)?$".
                return RegexpStart + theExpression;
            }

            return theExpression;
        }
    }
}
