/*
 * Id subtype naming a remoted task; TaskDtoConverter creates one for each task it converts for
 * sending.
 */
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Connection.Serializing.Private.TypeConverters.Tasks
{
   internal class TaskId : Id
   {
      public TaskId(string? idText = null) : base(idText)
      {
      }
   }
}
