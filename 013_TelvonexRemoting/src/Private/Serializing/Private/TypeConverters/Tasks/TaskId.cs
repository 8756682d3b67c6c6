/*
 * Id type keying remote tasks; optional id text goes to the Id base.
 */
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Private.Serializing.Private.TypeConverters.Tasks
{
	internal class TaskId : Id
	{
		public TaskId(string idText = null) : base(idText) { }
	}
}
