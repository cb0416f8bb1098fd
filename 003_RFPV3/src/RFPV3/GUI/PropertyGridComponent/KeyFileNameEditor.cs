using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace RFPV3.GUI.PropertyGridComponent
{
    /// <summary>
    /// Grid editor of a file path: the "..." button opens a file dialog starting at the current
    /// file (project-relative paths are resolved first) and gives back the chosen path.
    /// </summary>
    public class KeyFileNameEditor : UITypeEditor
    {
        protected virtual string Filter => "Key files (*.key)|*.key|All files (*.*)|*.*";

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            BrowserDialog dialog = new BrowserDialog(BrowserDialog.DialogType.Open);
            dialog.Filter = this.Filter;
            string path = value as string;
            if (!string.IsNullOrEmpty(path))
            {
                dialog.SelectFile = Utility.GetAbsolutePath(path);
            }
            return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : value;
        }
    }
}
