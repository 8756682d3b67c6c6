namespace IxtaLin.ActionRules.Private.Api
{
    using System.Globalization;

    /// <summary>
    /// Builds a concrete-set topic expression, e.g. tns1:UserAlarm/tnsaxis:Recurring/Interval.
    /// </summary>
    internal static class TopicFilter
    {
        internal static string Create(string topic) => topic;

        internal static string CreateOnvif(string topic) => string.Format(CultureInfo.InvariantCulture, "tns1:{0}", topic);

        internal static string CreateTelvonex(string topic) => string.Format(CultureInfo.InvariantCulture, "tnsaxis:{0}", topic);

        /// <summary>The "//." step that takes in every topic below the one before it.</summary>
        internal static string IncludeSubtree() => "/.";

        internal static string Combine(params string[] topics) => string.Join("/", topics);
    }
}
