/*
 * Builds message content filter strings from simple item name and value pairs, and joins them with
 * and or or.
 */
namespace IxtaLin.ActionRules.Private.Api
{
    using System.Globalization;

    /// <summary>
    /// Builds an item filter on an event message's simple items.
    /// </summary>
    internal static class MessageFilter
    {
        internal static string Create(string name, string value)
            => string.Format(CultureInfo.InvariantCulture, "boolean(//SimpleItem[@Name=\"{0}\" and @Value=\"{1}\"])", name, value);

        /// <summary>
        /// Any operator other than And writes or.
        /// </summary>
        internal static string Combine(string left, MessageFilterOperator filterOperator, string right)
            => string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", left, filterOperator == MessageFilterOperator.And ? "and" : "or", right);
    }

    internal enum MessageFilterOperator
    {
        And,
        Or
    }
}
