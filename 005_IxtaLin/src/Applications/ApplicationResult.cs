/*
 * Immutable outcome of an application operation: a success flag plus an error type and message,
 * all fixed at construction.
 */
namespace IxtaLin.Applications
{
    public class ApplicationResult
    {
        /// <summary>
        /// Success-only form: the error type defaults to Unknown and the message to an empty
        /// string.
        /// </summary>
        public ApplicationResult(bool isSuccess)
            : this(isSuccess, ApplicationErrorType.Unknown, string.Empty)
        {
        }

        public ApplicationResult(bool isSuccess, ApplicationErrorType errorType, string errorMessage)
        {
            this.IsSuccess = isSuccess;
            this.ErrorType = errorType;
            this.ErrorMessage = errorMessage;
        }

        public bool IsSuccess { get; private set; }

        public string ErrorMessage { get; private set; }

        public ApplicationErrorType ErrorType { get; private set; }
    }
}
