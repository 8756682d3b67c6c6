namespace IxtaLin.AccessControl
{
    using System.Collections.Generic;

    /// <summary>
    /// Gets the list of access control door configuration.
    /// </summary>
    public class GetDoorConfigurationsResponse
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetDoorConfigurationsResponse"/> class.
        /// </summary>
        /// <param name="doorConfigurations">The list of access control door configurations.</param>
        public GetDoorConfigurationsResponse(IEnumerable<AccessControlDoorConfiguration> doorConfigurations)
        {
            // The sequence is stored by reference and not materialized, so a lazy source is
            // enumerated on every read.
            this.DoorConfigurations = doorConfigurations;
        }

        /// <summary>
        /// Gets the list of access control door configurations.
        /// </summary>
        public IEnumerable<AccessControlDoorConfiguration> DoorConfigurations { get; private set; }
    }
}
