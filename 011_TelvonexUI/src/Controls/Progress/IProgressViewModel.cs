using System;

namespace Telvonex.UI.Controls.Progress;

/// <summary>
/// Defines a view model for a progress dialog.
/// </summary>
/// <remarks>
/// Usage:
/// <code>
/// var progress = new ProgressViewModel();
/// progress.Show();
/// </code>
/// 
/// Using the <see cref="Progress"/> class:
/// <code>
/// var viewModel = new ProgressViewModel();
/// viewModel.AddErrorMessage&lt;SecurityException&gt;(Localization.ProgressViewErrorMessageSecurity);
/// 
/// var progress = new Progress&lt;ProgressValue&gt;();
/// progress.ProgressChanged += (sender, e) => { viewModel.Progress = e.Value; };
/// 
/// var task = CopyFileAsync(@"C:\source.txt", @"C:\target.txt", progress);
/// var result = await task;
/// </code>
/// </remarks>
public interface IProgressViewModel
{
  /// <summary>
  /// Gets or sets the title.
  /// </summary>
  string Title { get; set; }


  /// <summary>
  /// Gets or sets the message
  /// </summary>
  string Message { get; set; }


  /// <summary>
  /// Gets or sets the progress.
  /// </summary>
  /// <remarks>
  /// This should be a maximum value - percentage.
  /// </remarks>
  int? Progress { get; set; }


  /// <summary>
  /// Gets if the dialog can be closed.
  /// </summary>
  bool CanBeClosed { get; }


  /// <summary>
  /// Gets or sets whether exceptions should be re-thrown.
  /// </summary>
  /// <remarks>
  /// <c>true</c> to exceptions be re-thrown; otherwise <c>false</c>.
  /// </remarks>
  bool RethrowExceptions { get; set; }

  /// <summary>
  /// Gets or sets whether enable exception handling is enabled.
  /// </summary>
  /// <remarks>
  /// <c>true</c> to enabled exception handling; otherwise <c>false</c>.
  /// </remarks>
  /// <value>
  /// <c>true</c> if [enable exception handling]; otherwise, <c>false</c>.
  /// </value>
  bool EnableExceptionHandling { get; set; }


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


  /// <summary>
  /// Shows this instance of the dialog.
  /// </summary>
  /// <param name="delay"> The delay. </param>
  void Show(TimeSpan delay);


  /// <summary>
  /// Shows this instance of the dialog.
  /// </summary>
  void Show();


  /// <summary>
  /// Hides this instance of the dialog.
  /// </summary>
  void Hide();
}
