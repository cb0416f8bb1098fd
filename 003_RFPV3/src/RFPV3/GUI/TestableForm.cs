using System;
using System.Windows.Forms;

namespace RFPV3.GUI
{
    /// <summary>
    /// Base of the dialogs. Child dialogs are created through NewTestableForm, so a test can see
    /// (and drive) each one before it is shown.
    /// </summary>
    public class TestableForm : Form
    {
        /// <summary> Called with every form passed to NewTestableForm; null outside tests. </summary>
        public static Action<Form> FormCreated;

        public T NewTestableForm<T>(T form) where T : Form
        {
            FormCreated?.Invoke(form);
            return form;
        }
    }

    /// <summary> The same hook for user controls that open dialogs. </summary>
    public class TestableSupportUserControl : UserControl
    {
        public T NewTestableForm<T>(T form) where T : Form
        {
            TestableForm.FormCreated?.Invoke(form);
            return form;
        }
    }
}
