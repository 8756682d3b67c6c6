namespace IxtaLin.AccessControl
{
    using System.Collections.Generic;

    /// <summary>
    /// Gets the list available access points.
    /// </summary>
    public class GetAccessPointsResponse
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetAccessPointsResponse"/> class.
        /// </summary>
        /// <param name="accessPoints">The list of access points.</param>
        public GetAccessPointsResponse(IEnumerable<AccessControlPoint> accessPoints)
        {
            // The sequence is stored by reference and not copied. A lazy query is enumerated each
            // time it is read.
            this.AccessPoints = accessPoints;
        }

        /// <summary>
        /// Gets the list of access points.
        /// </summary>
        public IEnumerable<AccessControlPoint> AccessPoints { get; private set; }
    }
}
