namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Immutable description of the configuration of an application data stream.
    /// </summary>
    public class ApplicationDataConfiguration
    {
        /// <summary>
        /// Creates an application data configuration that corresponds to the specified format.
        /// </summary>
        /// <param name="applicationDataFormat">The format.</param>
        /// <param name="subscriptionFilters">The desired subscription filter for the stream.</param>
        public ApplicationDataConfiguration(ApplicationDataFormat applicationDataFormat, string subscriptionFilters)
        {
            // Both values are stored as given, with no null or format check, so an empty or null
            // filter is kept as is.
            ApplicationDataFormat = applicationDataFormat;
            // The setters are private, so the object cannot change after construction.
            SubscriptionFilters = subscriptionFilters;
        }

        /// <summary>
        /// The format of the application data stream.
        /// This is what decides the payload data to be delivered.
        /// </summary>
        public ApplicationDataFormat ApplicationDataFormat { get; private set; }

      /// <summary>
      /// XPath expression to subscribe on certain data producers or event.
      /// </summary>
      public string SubscriptionFilters { get; private set; }
    }
}
