namespace Nes3D.UI
{
    /// <summary>
    /// Character filters for InputField.onValidateInput: each returns the typed character to keep
    /// it, or '\0' to drop it.
    /// </summary>
    public static class Validator
    {
        /// <summary>
        /// Digits only.
        /// </summary>
        public static char PositiveInterger(string text, int charIndex, char addedChar)
        {
            return addedChar >= '0' && addedChar <= '9' ? addedChar : '\0';
        }

        /// <summary>
        /// Digits, one '.' and a leading '-', so "-1.5" passes and "1.2.3" or "1-" do not.
        /// </summary>
        public static char RealNumber(string text, int charIndex, char addedChar)
        {
            if (addedChar >= '0' && addedChar <= '9')
                return addedChar;
            if (addedChar == '.' && !text.Contains("."))
                return addedChar;
            if (addedChar == '-' && charIndex == 0 && !text.Contains("-"))
                return addedChar;
            return '\0';
        }
    }
}
