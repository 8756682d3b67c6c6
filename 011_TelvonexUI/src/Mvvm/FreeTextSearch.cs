/*
 * Matches a keyword expression against the text of an IFilterable. The filterable's objects are
 * joined into one space-separated string, and the expression is split on '|' into alternatives.
 * Each alternative is split on spaces into keywords, and all of them must appear, ignoring case
 * under the invariant culture. The first alternative whose keywords all match makes the result
 * true.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Telvonex.UI.Mvvm
{
    public static class FreeTextSearch
    {
        public static bool Search(string keywordText, IFilterable? filterable)
        {
            // An empty expression or a null filterable matches everything, so an unset filter
            // hides nothing.
            if (string.IsNullOrEmpty(keywordText))
            {
                return true;
            }

            if (filterable == null)
            {
                return true;
            }
            
            string filterableObjectsString = ObjectsToString(filterable.GetFilterableObjects());

            // Example: "red car|blue" matches text that contains both "red" and "car", or that
            // contains "blue".
            foreach (var orKeywords in keywordText.Split('|'))
            {
                if (orKeywords.IsEmpty())
                {
                    continue;
                }

                // Splitting on single spaces means that doubled or trailing spaces give empty
                // keywords in the list.
                var andKeywords = orKeywords.Split(' ');

                bool hasFilter = true;
                foreach (var keyword in andKeywords)
                {
                    if (!ContainsSubstring(filterableObjectsString, keyword))
                    {
                        hasFilter = false;
                        break;
                    }
                }

                if (hasFilter)
                {
                    return true;
                }
            }

            return false;
        }

        private static bool ContainsSubstring(string text, string keyword)
        {
            // When the filterable yields no text, every keyword fails, so any non-empty expression
            // returns false.
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            return CultureInfo.InvariantCulture.CompareInfo.IndexOf(text, keyword, CompareOptions.IgnoreCase) != -1;
        }

        private static string ObjectsToString(IEnumerable<object>? objects)
        {
            if (objects != null)
            {
                // Linq query qui converti une liste d'objet
                //  de telle sorte que:
                // - On ignore les objet null
                // - On appel ToString() sur les objets
                //      (Ce qui veut dire qu'on gardera les éléments dans le même ordre)
                string?[] strings = objects.Where(o => o != null).Select(o => o.ToString()).ToArray();
                return string.Join(" ", strings);
            }

            return string.Empty;
        }
    }
}
