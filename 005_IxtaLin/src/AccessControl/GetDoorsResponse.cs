namespace IxtaLin.AccessControl
{
    using System.Collections.Generic;

    /// <summary>
    /// Gets the list of doors.
    /// </summary>
    public class GetDoorsResponse
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetDoorsResponse"/> class.
        /// </summary>
        /// <param name="doors">The list of doors.</param>
        public GetDoorsResponse(IEnumerable<AccessControlDoor> doors)
        {
            // The sequence is stored as given. A null value is possible if the caller passes one.
            this.Doors = doors;
        }

        /// <summary>
        /// Gets the list of doors.
        /// </summary>
        public IEnumerable<AccessControlDoor> Doors { get; private set; }
    }
}
