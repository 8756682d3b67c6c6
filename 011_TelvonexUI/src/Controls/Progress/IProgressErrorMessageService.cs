using System;


namespace Telvonex.UI.Controls.Progress
{
  /// <summary>
  /// Defines a service for showing error messages in the progress dialog.
  /// </summary>
  public interface IProgressErrorMessageService
  {
    /// <summary>
    /// Adds the error message for the specified exception type.
    /// </summary>
    /// <typeparam name="T"> Type of the exception that must inherit the <see cref="Exception"/> type. </typeparam>
    /// <param name="message"> The error message. </param>
    void AddErrorMessage<T>(string message) where T : Exception;


    /// <summary>
    /// Returns an error message based on the exception.
    /// </summary>
    /// <returns>
    /// A string that is the error message, or <see cref="String.Empty"/> if no error message was found.
    /// </returns>
    /// <param name="exception">
    /// An <see cref="Exception"/> that is mapped.
    /// </param>
    string GetErrorMessage(Exception exception);
  }
}
