/*
 * A fixed-border dialog that shows a read-only file path and takes a hexadecimal address, labelled
 * either as an absolute address or as an offset with a trailing plus sign. The constructor chooses
 * the labels and preloads the address. Callers read Address back after the dialog closes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace RFPV3.GUI
{
    /// <summary> ファイルセット情報をインポートする際の設定画面 </summary>
    public partial class FileAddressDlg : TestableForm
    {
        /// <summary>
        /// Holds the base title so every AdditionalTitleText assignment replaces the suffix: with
        /// base "Import", setting "x" then "y" gives "Import y".
        /// </summary>
        private string originalWindowTitle = "";

        /// <summary>
        /// ウィンドウタイトルに追加する文字列
        /// </summary>
        public string AdditionalTitleText
        {
            set
            {
                this.Text = originalWindowTitle + " " + value;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="filePath">TextBoxに表示するファイルパス</param>
        /// <param name="isOffsetMode">Offsetモードか否か</param>
        /// <param name="address">初期表示するアドレス</param>
        public FileAddressDlg(String filePath, Boolean isOffsetMode, UInt32 address = 0)
        {
            InitializeComponent();
            this.Icon = AppInfo.GetIconResource();
            // Captured after InitializeComponent, which applies the resource title.
            this.originalWindowTitle = this.Text;

            //表示内容をオフセットモードに合わせて切り替えるためのフラグのセット
            //オフセットモードOn
            if (isOffsetMode)
            {
                //オフセット設定ラベルON、アドレス設定ラベルOFF
                this.labelOffset.Visible = true;
                // Offset mode swaps the address label for the offset label and the plus sign.
                this.labelAddress.Visible = false;
                //アドレス表示末端に＋シンボルを表示させる★
                this.labelSymbolPlus.Visible = true;
            }
            //オフセットモードOFF
            else
            {
                //オフセット設定ラベルOFF、アドレス設定ラベルON
                this.labelOffset.Visible = false;
                this.labelAddress.Visible = true;
                //アドレス表示末端に＋シンボルを削除する★
                this.labelSymbolPlus.Visible = false;
            }

            this.textBoxFile.Text = filePath;
            // Goes through the setter, so 0x1A is shown as "0000001A", which fits the box's
            // 8-character limit.
            this.Address = address;
        }

        /// <summary> アドレス入力欄に設定してある値 </summary>
        public UInt32 Address
        {
            get
            {
                UInt32 address;
                // Text that does not parse reads as 0, so callers cannot tell invalid input from
                // an entered zero.
                if (!Utility.TryParseHex(this.textBoxAddress.Text, out address))
                {
                    return 0;
                }
                return address;
            }
            set { this.textBoxAddress.Text = value.ToString("X8"); }
        }

        [ExcludeFromCodeCoverage]
        private void FileAddressDlg_Shown(object sender, EventArgs e)
        {
            // Lets the user type the address as soon as the dialog appears.
            textBoxAddress.Focus();
        }
    }
}
