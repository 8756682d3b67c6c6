/*
 * Models a group node in the parameter tree. The constructor sets GroupNode and starts an empty
 * child list that can hold both groups and parameters. ToString gives "Group" followed by the
 * name.
 */
using System.Collections.Generic;
using System.Globalization;

namespace IxtaLin.Param.ParameterDefinitions
{
    public class Group : Node
    {
        #region Constructors

        public Group()
        {
            GroupNode = true;
            Children = new List<Node>();
        }

        #endregion Constructors

        #region Properties

        public IList<Node> Children { get; private set; }

        #endregion Properties

        #region Methods

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture,
                                 "Group {0}", Name);
        }

        #endregion Methods
    }
}
