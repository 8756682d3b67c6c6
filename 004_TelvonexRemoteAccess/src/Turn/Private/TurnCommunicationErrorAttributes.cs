/*
 * Carries an error class, error code and message together as one value that cannot be changed
 * after construction.
 */
namespace Telvonex.RemoteAccess.Turn.Private
{
    internal class TurnCommunicationErrorAttributes
    {
        #region Constructors (1)

        /// <summary>
        /// No values are checked here; any class, code or null message is stored as given.
        /// </summary>
        public TurnCommunicationErrorAttributes(
            int errorClass,
            int errorCode,
            string message)
        {
            ErrorClass = errorClass;
            ErrorCode = errorCode;
            Message = message;
        }

        #endregion Constructors

        #region Properties (3)

        public int ErrorClass { get; private set; }

        public int ErrorCode { get; private set; }

        public string Message { get; private set; }

        #endregion Properties
    }
}
