/*
 * Edits the authentication settings in ProjectData.Instance.ConnectOptionTab through a
 * PropertyGrid bound to an IDCodeProperty. Load copies each stored value into that object. OK
 * copies the values back, and Cancel writes nothing because it has no handler. How much OK writes
 * depends on AutoAuthen. When it is on, every value goes back. When it is off, only the ID code,
 * the two passwords and the five key strings are blanked, and the RHID enable flags and IDs keep
 * their stored values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RFPV3.GUI.PropertyGridComponent;

namespace RFPV3.GUI
{
    public partial class IDCodeSettingDlg : TestableForm
    {
        /// <summary>
        /// Created in Load, not in the constructor, so buttonOK_Click relies on Load having run
        /// first.
        /// </summary>
        private IDCodeProperty _idCode;

        public IDCodeSettingDlg()
        {
            this.InitializeComponent();
            this.Icon = AppInfo.GetIconResource();
        }

        private void IDCodeSettingDlg_Load(object sender, EventArgs e)
        {

            // The object is given the grid that shows it.
            _idCode = new IDCodeProperty(propertyGridControl);

            // PropertyGridControlを初期化
            propertyGridControl.SelectedObject = _idCode;

            // IDコードタブのデータを整理する
            _idCode.AutoAuthen = ProjectData.Instance.ConnectOptionTab.AutoAuthen;
            // Each grid property takes one stored field. The Set* flags pair with the RHID enable
            // fields and their ID values, and the five key properties take the AuthKey strings.
            _idCode.IDCode = ProjectData.Instance.ConnectOptionTab.IdCodeAuthen;
            _idCode.CodeFlashPWD = ProjectData.Instance.ConnectOptionTab.CodeFlashPWDAuthen;
            _idCode.DataFlashPWD = ProjectData.Instance.ConnectOptionTab.DataFlashPWDAuthen;
            _idCode.SetDataFlashID = ProjectData.Instance.ConnectOptionTab.RHID_DataFlashIdEnable;
            _idCode.DataFlashID = ProjectData.Instance.ConnectOptionTab.RHID_DataFlashId;
            _idCode.SetCustomerID = ProjectData.Instance.ConnectOptionTab.RHID_CustomerIdEnable;
            _idCode.CustomerID = ProjectData.Instance.ConnectOptionTab.RHID_CustomerId;
            _idCode.SetCustomerIDB = ProjectData.Instance.ConnectOptionTab.RHID_CustomerIdBEnable;
            _idCode.CustomerIDB = ProjectData.Instance.ConnectOptionTab.RHID_CustomerIdB;
            _idCode.SetCustomerIDC = ProjectData.Instance.ConnectOptionTab.RHID_CustomerIdCEnable;
            _idCode.CustomerIDC = ProjectData.Instance.ConnectOptionTab.RHID_CustomerIdC;
            _idCode.SetOCDID = ProjectData.Instance.ConnectOptionTab.RHID_OcdIdEnable;
            _idCode.OCDID = ProjectData.Instance.ConnectOptionTab.RHID_OcdId;
            _idCode.SetRHSIFID = ProjectData.Instance.ConnectOptionTab.RHID_RHSIFIdEnable;
            _idCode.RHSIFID = ProjectData.Instance.ConnectOptionTab.RHID_RHSIFId;
            _idCode.SetCTESTID = ProjectData.Instance.ConnectOptionTab.RHID_CTestIdEnable;
            _idCode.CTESTID = ProjectData.Instance.ConnectOptionTab.RHID_CTestId;
            _idCode.SECKey = ProjectData.Instance.ConnectOptionTab.AuthKeySECDBG;
            _idCode.NSECKey = ProjectData.Instance.ConnectOptionTab.AuthKeyNONSECDBG;
            _idCode.AL2Key = ProjectData.Instance.ConnectOptionTab.AuthKeyAL2;
            _idCode.AL1Key = ProjectData.Instance.ConnectOptionTab.AuthKeyAL1;
            _idCode.RMAKey = ProjectData.Instance.ConnectOptionTab.AuthKeyRMA;
            // Called only after all values are in place, so any visibility or read-only state
            // these compute uses the loaded values, not defaults.
            _idCode.UpdateBrowsableProperty();
            _idCode.UpdateReadOnlyProperty();
        }

        /// <summary>
        /// The button's DialogResult is OK, so the dialog closes after this copy-back.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Written in both branches, before the branch is chosen.
            ProjectData.Instance.ConnectOptionTab.AutoAuthen = _idCode.AutoAuthen;
            if (_idCode.AutoAuthen == true)
            {
                // Mirrors the mapping in IDCodeSettingDlg_Load field for field, so a property
                // added there must be added here too.
                ProjectData.Instance.ConnectOptionTab.IdCodeAuthen = _idCode.IDCode;
                ProjectData.Instance.ConnectOptionTab.CodeFlashPWDAuthen = _idCode.CodeFlashPWD;
                ProjectData.Instance.ConnectOptionTab.DataFlashPWDAuthen = _idCode.DataFlashPWD;
                ProjectData.Instance.ConnectOptionTab.RHID_DataFlashIdEnable = _idCode.SetDataFlashID;
                ProjectData.Instance.ConnectOptionTab.RHID_DataFlashId = _idCode.DataFlashID;
                ProjectData.Instance.ConnectOptionTab.RHID_CustomerIdEnable = _idCode.SetCustomerID;
                ProjectData.Instance.ConnectOptionTab.RHID_CustomerId = _idCode.CustomerID;
                ProjectData.Instance.ConnectOptionTab.RHID_CustomerIdBEnable = _idCode.SetCustomerIDB;
                ProjectData.Instance.ConnectOptionTab.RHID_CustomerIdB = _idCode.CustomerIDB;
                ProjectData.Instance.ConnectOptionTab.RHID_CustomerIdCEnable = _idCode.SetCustomerIDC;
                ProjectData.Instance.ConnectOptionTab.RHID_CustomerIdC = _idCode.CustomerIDC;
                ProjectData.Instance.ConnectOptionTab.RHID_OcdIdEnable = _idCode.SetOCDID;
                ProjectData.Instance.ConnectOptionTab.RHID_OcdId = _idCode.OCDID;
                ProjectData.Instance.ConnectOptionTab.RHID_RHSIFIdEnable = _idCode.SetRHSIFID;
                ProjectData.Instance.ConnectOptionTab.RHID_RHSIFId = _idCode.RHSIFID;
                ProjectData.Instance.ConnectOptionTab.RHID_CTestIdEnable = _idCode.SetCTESTID;
                ProjectData.Instance.ConnectOptionTab.RHID_CTestId = _idCode.CTESTID;
                ProjectData.Instance.ConnectOptionTab.AuthKeySECDBG = _idCode.SECKey;
                ProjectData.Instance.ConnectOptionTab.AuthKeyNONSECDBG = _idCode.NSECKey;
                ProjectData.Instance.ConnectOptionTab.AuthKeyAL2 = _idCode.AL2Key;
                ProjectData.Instance.ConnectOptionTab.AuthKeyAL1 = _idCode.AL1Key;
                ProjectData.Instance.ConnectOptionTab.AuthKeyRMA = _idCode.RMAKey;
            }
            else
            {
                // 自動認証が無効の場合はキーデータなしとする
                ProjectData.Instance.ConnectOptionTab.IdCodeAuthen = "";
                // Example: with AutoAuthen off, IdCodeAuthen becomes "" even if the grid held a
                // value. RHID_OcdIdEnable and RHID_OcdId keep what was stored, and grid edits to
                // them are dropped.
                ProjectData.Instance.ConnectOptionTab.CodeFlashPWDAuthen = "";
                ProjectData.Instance.ConnectOptionTab.DataFlashPWDAuthen = "";
                ProjectData.Instance.ConnectOptionTab.AuthKeySECDBG = "";
                ProjectData.Instance.ConnectOptionTab.AuthKeyNONSECDBG = "";
                ProjectData.Instance.ConnectOptionTab.AuthKeyRMA = "";
                ProjectData.Instance.ConnectOptionTab.AuthKeyAL2 = "";
                ProjectData.Instance.ConnectOptionTab.AuthKeyAL1 = "";
            }
        }
    }
}
