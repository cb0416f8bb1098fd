using System;
using System.Globalization;
using System.Windows.Forms;

namespace RFPV3 {
    namespace GUI {
        namespace TextBoxComponent {
            /// <summary>
            /// Represents the NumericTextBox component.
            /// </summary>
            public class NumericTextBox : TextBox {
                /// <summary>
                /// Define numeric mode types.
                /// </summary>
                public enum NumericType {
                    /// <summary>
                    /// Decimal numbers (0, 1, 2) or point (.).
                    /// </summary>
                    Decimal,
                    /// <summary>
                    /// Hexadecimal numbers.
                    /// </summary>
                    Hex,
                    /// <summary>
                    /// Integer numbers only (0, 1, 2).
                    /// </summary>
                    Integer
                }

                /// <summary>
                /// Sets the numeric mode.
                /// </summary>
                public NumericType Mode { get; set; } = NumericType.Hex;

                /// <summary>
                /// Handles the KeyPress event.
                /// </summary>
                /// <param name="e">A KeyPressEventArgs that contains the event data.</param>
                protected override void OnKeyPress(KeyPressEventArgs e) {
                    // The separator follows the current culture at the moment of each key press,
                    // for example "," in de-DE. It is compared as a whole string against one typed
                    // character.
                    string decimalSeper = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    string currKey = e.KeyChar.ToString();

                    // This starts as refused, so any Mode value without a case below blocks every
                    // ordinary key.
                    bool isValidEntry = false;

                    // allow \b sequence
                    if (e.KeyChar == '\b') {
                        isValidEntry = true;
                    } else if ((ModifierKeys & Keys.Control) == Keys.Control) {
                        isValidEntry = true;
                    } else {
                        switch (Mode) {
                            case NumericType.Decimal:
                                // Char.IsDigit also accepts non-ASCII decimal digits. Repeated
                                // separators are not blocked.
                                if (Char.IsDigit(e.KeyChar) || (currKey.Equals(decimalSeper)))
                                    isValidEntry = true;
                                break;
                            case NumericType.Integer:
                                if (Char.IsDigit(e.KeyChar))
                                    isValidEntry = true;
                                break;
                            case NumericType.Hex:
                                // Both letter cases of a-f pass.
                                if (Uri.IsHexDigit(e.KeyChar))
                                    isValidEntry = true;
                                break;
                        }
                    }
                    // if not valid entry prevent data entry
                    if (!isValidEntry) {
                        // Setting Handled suppresses the character, so it is never inserted into
                        // the text.
                        e.Handled = true;
                    }
                    base.OnKeyPress(e);
                }
            }
        }
    }
}
