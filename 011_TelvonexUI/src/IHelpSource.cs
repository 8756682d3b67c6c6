namespace Telvonex.UI
{
  /// <summary>
  /// Defines context oriented help source for an UI.
  /// </summary>
  public interface IHelpSource
  {
    /// <summary>
    /// Gets the help identifier.
    /// </summary>
    /// <value>
    /// The help identifier.
    /// </value>
    string HelpIdentifier { get; }
  }
}
