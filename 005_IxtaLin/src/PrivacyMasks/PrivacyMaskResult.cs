/*
 * Immutable success flag with an optional error message, which stays null unless the constructor
 * is given one.
 */
namespace IxtaLin.PrivacyMasks
{
    public class PrivacyMaskResult
    {
        public PrivacyMaskResult(bool isSuccess, string errorMessage = null)
        {
            IsSuccess = isSuccess;
            ErrorMessage = errorMessage;
        }

        public bool IsSuccess { get; private set; }

        public string ErrorMessage { get; private set; }
    }
}
