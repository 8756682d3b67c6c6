using System;
using System.Collections.Generic;
using Telvonex.Core.Logging;
using IxtaLin.Param.ParameterDefinitions;

namespace IxtaLin.Param.Private
{
    internal static class ParameterTreeHelper
    {
        /// <summary>
        /// Prints out a parameter tree as it is defined in the responses from the cgi command to the log. It is to be used for debugging purposes only.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="indentationLevel"></param>
        public static void Print(Node node, int indentationLevel)
        {
            // Logs one line per node, giving name, depth and group flag; children are logged depth
            // first below their group.
            Log.Info(node.Name + " " + indentationLevel + " " + node.GroupNode);

            if (node.GroupNode)
            {
                // GroupNode is trusted as the type flag, so a node flagged as a group that is not
                // a Group throws InvalidCastException.
                foreach (var child in ((Group)node).Children)
                {
                    Print(child, indentationLevel + 1);
                }
            }
        }

        /// <summary>
        /// Walks the whole tree and returns leaf parameters in tree order; a null filter returns
        /// all of them.
        /// </summary>
        public static IList<Parameter> Parameters(string filter, Group rootNode)
        {
            var allParameters = new List<Parameter>();
            GetParameters(allParameters, rootNode, filter);

            return allParameters;
        }

        private static void GetParameters(ICollection<Parameter> paramList, Group @group, string filter)
        {
            foreach (var node in @group.Children)
            {
                if (node.GroupNode)
                {
                    GetParameters(paramList, (Group)node, filter);
                }
                else
                {
                    // Matches anywhere in FullName, ignoring case, so "time" matches both
                    // "Time.NTP" and "Image.Overlay.Time".
                    if (filter == null || node.FullName.Contains(filter, StringComparison.OrdinalIgnoreCase))
                    {
                        paramList.Add((Parameter)node);
                    }
                }
            }
        }
    }
}
