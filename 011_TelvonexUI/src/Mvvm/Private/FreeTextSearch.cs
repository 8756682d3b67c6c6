using System;
using System.Collections.Generic;
using System.Linq;
using Namespace = System.Globalization;


namespace Telvonex.UI.Mvvm.Private
{
    /// <summary>
    /// Class that helps with free text search
    /// </summary>
    internal static class FreeTextSearch
    {
        /// <summary>
        /// Determine if the <paramref name="filterable"/> object contains the specified keyword(s)
        /// </summary>
        /// <param name="keywordText">The text representing the keyword(s), with alternatives seperated by '|' and required keywords seperated by ' '</param>
        /// <param name="filterable"><see cref="IFilterable"/> object to search</param>
        public static bool Search(string keywordText, IFilterable filterable)
        {
            // Empty search text matches every item, and so does a null item.
            if (string.IsNullOrEmpty(keywordText)) return true;
            if (filterable == null) return true;

            // Build the searchable text once so every keyword is checked against the same string.
            string filterableObjectsAsString = ObjectsToString(filterable.GetFilterableObjects());

            string[] OR_Separatedkeywords = keywordText.Split('|');

            //perform OR searches
            foreach (var orClause in OR_Separatedkeywords)
            {
                // An empty alternative is skipped rather than matching everything, so "foo|"
                // behaves like "foo" and "|" alone matches nothing.
                if (orClause.IsEmpty()) continue;

                bool andSearchFailedOnSomeON = false;
                string[] AND_Separatedkeywords = orClause.Split(' ');

                //perform And searches
                foreach (var andClause in AND_Separatedkeywords)
                {
                    // Repeated spaces give empty keywords, which match any non-empty searchable
                    // text.
                    if (!ContainsSubstring(filterableObjectsAsString, andClause))
                    {
                        andSearchFailedOnSomeON = true;
                        break;
                    }
                }
                // The first alternative whose keywords all match decides the result.
                if (!andSearchFailedOnSomeON) return true;
            }
            return false;
        }

        /// <summary>
        /// Determine if <paramref name="text"/> contain the <paramref name="keyword"/>
        /// </summary>
        /// <param name="text">The target text to search in</param>
        /// <param name="keyword">The keyword to search for</param>
        private static bool ContainsSubstring(string text, string keyword)
        {
            // Empty searchable text never matches, even an empty keyword.
            if (string.IsNullOrEmpty(text)) return false;

            // Invariant culture keeps case-insensitive matching the same whatever the user's
            // locale.
            return Namespace.CultureInfo.InvariantCulture.CompareInfo.IndexOf(text, keyword, Namespace.CompareOptions.IgnoreCase) != -1;
        }

        private static string ObjectsToString(IEnumerable<object> objects)
        {
            if (objects != null)
            {
                var objectsAsString = from o in objects where o != null select o.ToString();

                string[] asStrings = objectsAsString.ToArray();

                // The space between values stops a keyword such as "ab" from matching across the
                // values "a" and "b".
                return string.Join(" ", asStrings);
            }
            return string.Empty;
        }
    }
}
