using System;
using System.Globalization;
using System.Windows.Forms;

namespace RFPV3 {
    namespace GUI {
        namespace TextBoxComponent {
            /// <summary>
            /// Represents the NumericComboBox component.
            /// </summary>
            public class NumericComboBox : ComboBox {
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
                /// Initializes a new instance of the NumericComboBox class.
                /// </summary>
                public NumericComboBox() {
                    // Hex is the default, so a box placed without setting Mode accepts only 0-9,
                    // a-f and A-F.
                    Mode = NumericType.Hex;
                }

                /// <summary>
                /// Sets the numeric mode.
                /// </summary>
                public NumericType Mode;

                /// <summary>
                /// Handles the KeyPress event.
                /// </summary>
                /// <param name="e">A KeyPressEventArgs that contains the event data.</param>
                protected override void OnKeyPress(KeyPressEventArgs e) {
                    // The separator comes from the current culture, for example "." in en-US and
                    // "," in de-DE, so the accepted key changes with the user's regional settings.
                    string decimalSeper = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    string currKey = e.KeyChar.ToString();

                    // This is an allow-list: any key not matched below is refused.
                    bool isValidEntry = false;

                    // allow \b sequence
                    if (e.KeyChar == '\b') {
                        isValidEntry = true;
                    } else if ((ModifierKeys & Keys.Control) == Keys.Control) {
                        isValidEntry = true;
                    } else {
                        switch (Mode) {
                            case NumericType.Decimal:
                                // Char.IsDigit accepts any Unicode decimal digit, not only ASCII
                                // 0-9. The separator is not limited to one occurrence, so "1.2.3"
                                // can be typed.
                                if (Char.IsDigit(e.KeyChar) || (currKey.Equals(decimalSeper)))
                                    isValidEntry = true;
                                break;
                            case NumericType.Integer:
                                if (Char.IsDigit(e.KeyChar))
                                    isValidEntry = true;
                                break;
                            case NumericType.Hex:
                                // Uri.IsHexDigit accepts upper- and lower-case letters, so "aF"
                                // and "AF" both pass.
                                if (Uri.IsHexDigit(e.KeyChar))
                                    isValidEntry = true;
                                break;
                        }
                    }
                    // if not valid entry prevent data entry
                    if (!isValidEntry) {
                        // Marking the event handled stops the character from reaching the edit
                        // portion of the combo box.
                        e.Handled = true;
                    }
                    base.OnKeyPress(e);
                }
            }
        }
    }
}
