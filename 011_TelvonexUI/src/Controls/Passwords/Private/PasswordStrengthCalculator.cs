/*
 * Scores a password and maps the score to a PasswordStrength level. Null, empty or whitespace-only
 * input gives NoPassword. Otherwise the score is one point per five characters, plus at most one
 * point each for a symbol, for a digit, and for having both upper- and lowercase letters.
 */
namespace Telvonex.UI.Controls.Passwords.Private
{
    internal static class PasswordStrengthCalculator
    {
        /// <summary>
        /// Gets the <see cref="PasswordStrength"/> of the given password.
        /// </summary>
        /// <param name="newPassword">The password to analyze.</param>
        /// <returns>The <see cref="PasswordStrength"/> for the given password.</returns>
        public static PasswordStrength GetPasswordStrength(string? newPassword)
        {
            if (string.IsNullOrWhiteSpace(newPassword))
            {
                return PasswordStrength.NoPassword;
            }

            var strength = 0;
            var hasUpper = false;
            var hasLower = false;
            var hasMixed = false;
            var hasSpecial = false;

            // Integer division: 4 characters add 0 and 12 characters add 2.
            strength += newPassword.Length / 5;

            foreach (var c in newPassword)
            {
                // Each category counts once. A character whose category is already counted falls
                // through to the later branches, which then match nothing for it.
                if (!hasSpecial && !char.IsLetterOrDigit(c))
                {
                    ++strength;
                    hasSpecial = true;
                }
                else if (!hasMixed && char.IsDigit(c))
                {
                    ++strength;
                    hasMixed = true;
                }
                else if (!hasUpper || !hasLower)
                {
                    if (char.IsUpper(c))
                    {
                        hasUpper = true;
                    }
                    else if (char.IsLower(c))
                    {
                        hasLower = true;
                    }

                    // This is reached only while one letter case is still missing, so the point is
                    // added once, on the character that completes the pair.
                    if (hasUpper && hasLower)
                    {
                        ++strength;
                    }
                }
            }

            // Example: "Abcdef1!" scores 1 for length, 1 at 'b', 1 for '1' and 1 for '!', which is
            // 4, so Strong.
            return strength switch
            {
                0 => PasswordStrength.Weak,
                1 => PasswordStrength.Weak,
                2 => PasswordStrength.Medium,
                3 => PasswordStrength.Good,
                4 => PasswordStrength.Strong,
                _ => PasswordStrength.Strong
            };
        }
    }
}
