using System.Windows.Forms;
using System.IO; 

namespace RFPV3
{
    namespace GUI
    {
        namespace TextBoxComponent
        {
            /// <summary>
            /// Represents the PathFileTextBox component.
            /// </summary>
            public class PathFileTextBox : TextBox
            {
                /// <summary>
                /// Define input mode types.
                /// </summary>
                public enum ControlType
                {
                    /// <summary>
                    /// Characters valid in a file name.
                    /// </summary>
                    File,
                    /// <summary>
                    /// Characters valid in a path.
                    /// </summary>
                    Path
                }

                /// <summary>
                /// Initializes a new instance of the PathFileTextBox class.
                /// </summary>
                public PathFileTextBox()
                {
                    // File mode is the default. It is the stricter set, because it also refuses
                    // the directory separators.
                    Mode = ControlType.File;

                    // Both sets are read once per instance and reused on every key press.
                    _invalidFileChar = Path.GetInvalidFileNameChars();
                    _invalidPathChar = Path.GetInvalidPathChars();
                }

                /// <summary>
                /// Sets the filter fileinfo.
                /// </summary>
                private char[] _invalidFileChar;

                /// <summary>
                /// Sets the filter pathinfo.
                /// </summary>
                private char[] _invalidPathChar;

                /// <summary>
                /// Sets the input mode.
                /// </summary>
                public ControlType Mode;

                /// <summary>
                /// Handles the KeyPress event.
                /// </summary>
                /// <param name="e">A KeyPressEventArgs that contains the event data.</param>
                protected override void OnKeyPress(KeyPressEventArgs e)
                {
                    // This is a deny-list: a key passes unless it appears in the chosen array, the
                    // opposite of the numeric boxes.
                    bool isValidEntry = true;
                    char[] arr = null;

                    switch (Mode)
                    {
                        case ControlType.File: arr = _invalidFileChar; break;
                        // Any Mode other than File falls back to the path set.
                        default: arr = _invalidPathChar; break;
                    }

                    // allow \b sequence
                    if (e.KeyChar == '\b')
                    {
                        isValidEntry = true;
                    }
                    else if ((ModifierKeys & Keys.Control) == Keys.Control)
                    {
                        isValidEntry = true;
                    }
                    else
                    {
                        // This is a linear scan over a small array. The first match refuses the
                        // key and stops the scan.
                        foreach (char c in arr)
                        {
                            if (e.KeyChar == c)
                            {
                                isValidEntry = false;
                                break;
                            }
                        }
                    }

                    // if not valid entry prevent data entry
                    if (!isValidEntry)
                    {
                        // Handled suppresses only this one character. Text already in the box is
                        // left as it is.
                        e.Handled = true;
                    }
                }
            }
        }
    }
}
