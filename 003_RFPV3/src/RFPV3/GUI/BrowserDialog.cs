/*
 * Wraps either FolderBrowserDialog or OpenFileDialog, chosen once by the constructor's type,
 * behind settable properties. ShowDialog copies Title and the paths into a fresh dialog, shows it
 * and disposes it. It copies the choice back into SelectedPath or FileName only when the result is
 * OK.
 */
using System.IO;
using System.Windows.Forms;

namespace RFPV3.GUI
{
    /// <summary>
    /// One dialog for choosing a file to open (OpenFileDialog) or a folder (FolderBrowserDialog).
    /// </summary>
    public class BrowserDialog
    {
        public enum DialogType
        {
            Open,
            Folder,
        }

        private readonly DialogType type;

        public BrowserDialog(DialogType type)
        {
            this.type = type;
        }

        public string Title { get; set; } = "";
        public string InitialDirectory { get; set; } = "";
        /// <summary> The file shown as selected when the dialog opens (Open only). </summary>
        public string SelectFile { get; set; } = "";
        public string Filter { get; set; } = "";
        public string SelectedPath { get; set; } = "";
        public string FileName { get; set; } = "";

        public DialogResult ShowDialog()
        {
            // Folder mode uses only Title and InitialDirectory; Filter and SelectFile are ignored.
            if (type == DialogType.Folder)
            {
                using (FolderBrowserDialog dialog = new FolderBrowserDialog())
                {
                    dialog.Description = Title;
                    dialog.SelectedPath = InitialDirectory;
                    DialogResult result = dialog.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        SelectedPath = dialog.SelectedPath;
                    }
                    return result;
                }
            }

            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = Title;
                // An empty Filter leaves the dialog's own default filter in place.
                if (!string.IsNullOrEmpty(Filter))
                {
                    dialog.Filter = Filter;
                }
                dialog.InitialDirectory = InitialDirectory;
                // SelectFile overrides InitialDirectory when its folder exists and names the
                // preselected file. For proj\app.hex the dialog opens in proj with app.hex filled
                // in; the name is set even when the folder is missing.
                if (!string.IsNullOrEmpty(SelectFile))
                {
                    string folder = Path.GetDirectoryName(SelectFile);
                    if (Directory.Exists(folder))
                    {
                        dialog.InitialDirectory = folder;
                    }
                    dialog.FileName = Path.GetFileName(SelectFile);
                }
                DialogResult result = dialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    FileName = dialog.FileName;
                }
                return result;
            }
        }
    }
}
