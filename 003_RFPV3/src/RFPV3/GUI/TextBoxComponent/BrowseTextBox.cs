/*
 * A user control that pairs a read-only path box with a "..." button and lets the user choose one
 * file, either from an open dialog or by dragging it onto the control. Both routes end in
 * InternalRegisterFile, where a RegisterFileEvent subscriber can refuse the path before it is
 * shown. RelativeMode decides whether the path goes through Utility.TryGetProjectRelativePath when
 * it is stored and through Utility.GetAbsolutePath when FileFullPath is read. The control's own
 * TextChanged event is routed to the inner text box, so subscribers see changes to the path.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace RFPV3.GUI.TextBoxComponent
{
    public partial class BrowseTextBox : UserControl {
        #region BrowseTextBoxのプロパティ

        /// <summary>
        /// Passed unchanged as the dialog's Filter on each browse.
        /// </summary>
        [Browsable(true), Category("表示")]
        [DefaultValue("")]
        public string FileFilter { get; set; } = "";

        /// <summary>
        /// Passed unchanged as the dialog's Title on each browse.
        /// </summary>
        [Browsable(true), Localizable(true), Category("表示")]
        [DefaultValue("")]
        public string BrowseTitle { get; set; } = "";

        /// <summary>
        /// Hidden from the designer; a non-blank value replaces the documents folder as the
        /// dialog's starting directory.
        /// </summary>
        [Browsable(false)]
        public string BrowseInitializeDirectory { get; set; } = "";
        #endregion


        public BrowseTextBox()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Returns whether the given path is accepted; false leaves the displayed path as it was.
        /// </summary>
        public delegate bool RegisterFileEventHandler(string filePath);
        /// <summary>
        /// With no subscriber, every dialog or drop result is accepted.
        /// </summary>
        public event RegisterFileEventHandler RegisterFileEvent;
        /// <summary>
        /// Raised first in each browse click, before any dialog property is read, so a handler can
        /// still change BrowseInitializeDirectory, BrowseTitle or FileFilter for that dialog.
        /// </summary>
        public event Action BrowseButtonClick;

        /// <summary>
        /// TextBoxの文字列が変更さえる際に発生します。
        /// </summary>
        [Browsable(true)]
        public new event EventHandler TextChanged
        {
            // Hides UserControl.TextChanged: handlers attach to the inner text box, not to the
            // control's own Text.
            add
            {
                this.textBoxFilePath.TextChanged += value;
            }
            remove
            {
                this.textBoxFilePath.TextChanged -= value;
            }
        }

        public enum RelativeModeType
        {
            /// <summary>
            /// そのまま
            /// </summary>
            None,
            /// <summary>
            /// プロジェクトファイルからの相対パスにする
            /// </summary>
            ProjectFile
        }

        /// <summary>
        /// Read on every FilePath set and FileFullPath get; changing it later does not convert text
        /// already stored.
        /// </summary>
        [Browsable(true), Category("動作")]
        [DefaultValue(RelativeModeType.None)]
        public RelativeModeType RelativeMode { get; set; }


        [Browsable(true), Localizable(true), Category("表示")]
        [DefaultValue("...")]
        public string ButtonText
        {
            get { return this.buttonBrowse.Text; }
            set
            {
                this.buttonBrowse.Text = value;
                // Refits the text box beside the resized button: width = control width − button
                // width − 7, e.g. 200 − 23 − 7 = 170, the designer size; a longer caption widens
                // the auto-sized button and the text box shrinks by the same amount.
                this.textBoxFilePath.Width = this.Width - this.buttonBrowse.Width - 7;
            }
        }

        /// <summary>
        /// Empties the path directly, without asking RegisterFileEvent.
        /// </summary>
        public void Clear()
        {
            this.textBoxFilePath.Text = "";
        }

        /// <summary>
        /// Returns the text as displayed, which is relative in ProjectFile mode; the setter also
        /// skips RegisterFileEvent.
        /// </summary>
        public string FilePath {
            get { return this.textBoxFilePath.Text; }
            set
            {
                if (this.RelativeMode == RelativeModeType.ProjectFile)
                    this.textBoxFilePath.Text = Utility.TryGetProjectRelativePath(value);
                else
                    this.textBoxFilePath.Text = value;
            }
        }

        public string FileFullPath
        {
            get
            {
                // Turns the displayed path back into a full path with Utility.GetAbsolutePath.
                if (this.RelativeMode == RelativeModeType.ProjectFile)
                {
                    return Utility.GetAbsolutePath(this.textBoxFilePath.Text);
                }
                else
                {
                    return this.textBoxFilePath.Text;
                }
            }
        }

        /// <summary>
        /// ファイルを登録する
        /// </summary>
        /// <param name="filePath">登録するファイルのパス</param>
        private void InternalRegisterFile(string filePath)
        {
            bool ok;  // 登録可否判定
            // The handler's answer decides the result; with no subscriber the path is accepted.
            if (this.RegisterFileEvent != null)
                ok = this.RegisterFileEvent(filePath);
            else
                ok = true;

            // 受け入れるなら、表示更新
            if (ok) this.FilePath = filePath;
        }

        #region イベントハンドラ

        /// <summary>
        /// "..."ボタンのクリック
        /// </summary>
        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            if (this.BrowseButtonClick != null)
                this.BrowseButtonClick();

            BrowserDialog dialog = new BrowserDialog(BrowserDialog.DialogType.Open);
            // Starts in the user's documents folder unless BrowseInitializeDirectory overrides it
            // below.
            dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            if (!string.IsNullOrWhiteSpace(this.BrowseInitializeDirectory))
                dialog.InitialDirectory = this.BrowseInitializeDirectory;

            // The current displayed text, which may be relative, preselects the file.
            dialog.SelectFile = this.FilePath;
            dialog.Title = this.BrowseTitle;
            dialog.Filter = this.FileFilter;

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                this.InternalRegisterFile(dialog.FileName);
            }
        }

        /// <summary>
        /// Accepts only file-drop data holding exactly one path; two or more files, or other data,
        /// give false and an empty path.
        /// </summary>
        private bool AllowedDragFile(DragEventArgs e, out string filePath)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] filePaths = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (filePaths.Count() == 1)
                {
                    filePath = filePaths[0];
                    return true;
                }
            }
            filePath = "";
            return false;
        }

        private void BrowseTextBox_DragDrop(object sender, DragEventArgs e) {
            string filePath;
            // Checked again on drop because DragEnter only sets the cursor effect.
            if (this.AllowedDragFile(e, out filePath) == true)
                this.InternalRegisterFile(filePath);
        }

        private void BrowseTextBox_DragEnter(object sender, DragEventArgs e) {
            string filePath;
            // Shows the link cursor only for a single dropped file; anything else gets None.
            e.Effect =
                this.AllowedDragFile(e, out filePath) == true ?
                DragDropEffects.Link : DragDropEffects.None;
        }
        #endregion
    }
}
