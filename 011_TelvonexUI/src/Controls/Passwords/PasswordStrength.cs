namespace Telvonex.UI.Controls.Passwords
{
  /// <summary>
  /// Defines the password strength.
  /// </summary>
  public enum PasswordStrength
  {
    /// <summary>
    /// No password data available.
    /// </summary>
    NoPassword,


    /// <summary>
    /// Password is weak.
    /// </summary>
    Weak,


    /// <summary>
    /// Password strength is medium.
    /// </summary>
    Medium,


    /// <summary>
    /// Password is good.
    /// </summary>
    Good,


    /// <summary>
    /// Password is strong.
    /// </summary>
    Strong
  }
}
