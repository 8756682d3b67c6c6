namespace IxtaLin.Param.ParameterDefinitions
{
    /// <summary>
    /// Should not be used directly, use <see cref="Group"/> or <see cref="Parameter"/>.
    /// </summary>
    public class Node
    {
        #region Properties

        public string Name { get; set; }

        /// <summary>
        /// FullName is the path that the filter search in ParameterTreeHelper matches.
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// Tree walkers cast on this flag, so it must be true exactly for Group instances.
        /// </summary>
        public bool GroupNode { get; set; }

        #endregion Properties
    }
}
