using System.Windows.Forms;

namespace RFPV3.GUI
{
    /// <summary>
    /// Base of the dialogs. Child dialogs are created through NewTestableForm, the one place a
    /// test could take hold of them before they are shown.
    /// </summary>
    public class TestableForm : Form
    {
        public T NewTestableForm<T>(T form) where T : Form
        {
            return form;
        }
    }

    /// <summary> The same for user controls that open dialogs. </summary>
    public class TestableSupportUserControl : UserControl
    {
        public T NewTestableForm<T>(T form) where T : Form
        {
            return form;
        }
    }
}
