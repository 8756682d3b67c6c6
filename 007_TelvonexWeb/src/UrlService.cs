/*
 * Splits a query, with or without a leading URL part, into name/value pairs; names and values are
 * kept as written, with no URL decoding.
 */
using System;
using System.Collections.Specialized;

namespace Telvonex.Web
{
    public class UrlService : IUrlService
    {
        /// <summary>
        /// Parses the query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>A dictionary</returns>
        public NameValueCollection ParseQueryString(string query)
        {
            var dictionary = new NameValueCollection();
            if (query.Contains('?'))
            {
                query = query.Substring(query.IndexOf('?') + 1);
            }

            var tokens = query.Split('&');
            foreach (var token in tokens)
            {
                var items = token.Split('=');
                // A token without exactly one '=' keeps only its name with an empty value, so
                // "k=1=2" yields k mapped to an empty string.
                if (items.Length == 2)
                {
                    dictionary.Add(items[0], items[1]);
                }
                else
                {
                    dictionary.Add(items[0], String.Empty);
                }
            }

            return dictionary;
        }
    }
}
