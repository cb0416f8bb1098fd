/*
 * Backs a property grid that edits a device's hexadecimal ID codes, flash passwords and DLM keys,
 * plus on/off switches for the optional IDs. Each property carries PropertyValueChangedNotice, and
 * ProcessPropertyValueChanged is the handler this class supplies for
 * IPropertyValueChangedNoticeProcessor. UpdateBrowsableProperty reads the current device data from
 * the ProjectData singleton and shows only the fields that device has. UpdateReadOnlyProperty
 * locks or unlocks the value fields from the boolean switches. When a value changes, the handler
 * first re-applies the read-only rules. It then fits hex text to the byte size the device reports
 * for that kind of field.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using CaltaTor.FlashProgrammer.Forms.PropertyGridComponent;
using CaltaTor.MicomTool.ComponentModel;

namespace RFPV3.GUI.PropertyGridComponent
{
    /// <summary>
    /// Property grid object for ID codes, passwords and authentication keys.
    /// </summary>
    public class IDCodeProperty : PropertyGridBase, IPropertyValueChangedNoticeProcessor
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="propertyGrid">The property grid that shows this object.</param>
        public IDCodeProperty(PropertyGrid propertyGrid)
        {
            BindPropertyGird(propertyGrid);
        }

        /// <summary>
        /// Whether authentication is performed automatically.
        /// </summary>
        [Category("General")]
        [CategoryOrder(0)]
        [PropertyOrder(0)]
        [PropertyValueChangedNotice]
        [TypeConverter(typeof(BooleanYesNoConverter))]
        [ReadOnly(false)]
        [DefaultValue(false)]
        public bool AutoAuthen { get; set; }

        /// <summary>
        /// ID code.
        /// </summary>
        [Category("IDCode")]
        [CategoryOrder(10)]
        [PropertyOrder(1)]
        [PropertyValueChangedNotice]
        [Editor(typeof(HexadecimalEditor), typeof(UITypeEditor))]
        [ReadOnly(false)]
        [DefaultValue("")]
        public string IDCode { get; set; }

        /// <summary>
        /// Code flash password.
        /// </summary>
        [Category("IDCode")]
        [PropertyOrder(2)]
        [PropertyValueChangedNotice]
        [Editor(typeof(HexadecimalEditor), typeof(UITypeEditor))]
        [ReadOnly(false)]
        [DefaultValue("")]
        public string CodeFlashPWD { get; set; }

        /// <summary>
        /// Data flash password.
        /// </summary>
        [Category("IDCode")]
        [PropertyOrder(3)]
        [PropertyValueChangedNotice]
        [Editor(typeof(HexadecimalEditor), typeof(UITypeEditor))]
        [ReadOnly(false)]
        [DefaultValue("")]
        public string DataFlashPWD { get; set; }

        /// <summary>
        /// Whether the data flash ID is used.
        /// </summary>
        [Category("DataFlashID")]
        [CategoryOrder(20)]
        [PropertyOrder(0)]
        [PropertyValueChangedNotice]
        [TypeConverter(typeof(BooleanAuthNoauthConverter))]
        [ReadOnly(false)]
        [DefaultValue(false)]
        public bool SetDataFlashID { get; set; }

        /// <summary>
        /// Data flash ID.
        /// </summary>
        [Category("DataFlashID")]
        [PropertyOrder(1)]
        [PropertyValueChangedNotice]
        [Editor(typeof(HexadecimalEditor), typeof(UITypeEditor))]
        [ReadOnly(false)]
        [DefaultValue("")]
        public string DataFlashID { get; set; }

        /// <summary>
        /// Whether the customer ID is used.
        /// </summary>
        [Category("CustomerID")]
        [CategoryOrder(21)]
        [PropertyOrder(0)]
        [PropertyValueChangedNotice]
        [TypeConverter(typeof(BooleanAuthNoauthConverter))]
        [ReadOnly(false)]
        [DefaultValue(false)]
        public bool SetCustomerID { get; set; }

        /// <summary>
        /// Customer ID.
        /// </summary>
        [Category("CustomerID")]
        [PropertyOrder(1)]
        [PropertyValueChangedNotice]
        [Editor(typeof(HexadecimalEditor), typeof(UITypeEditor))]
        [ReadOnly(false)]
        [DefaultValue("")]
        public string CustomerID { get; set; }

        /// <summary>
        /// Whether the customer ID B is used.
        /// </summary>
        [Category("CustomerIDB")]
        [CategoryOrder(22)]
        [PropertyOrder(0)]
        [PropertyValueChangedNotice]
        [TypeConverter(typeof(BooleanAuthNoauthConverter))]
        [ReadOnly(false)]
        [DefaultValue(false)]
        public bool SetCustomerIDB { get; set; }

        /// <summary>
        /// Customer ID B.
        /// </summary>
        [Category("CustomerIDB")]
        [PropertyOrder(1)]
        [PropertyValueChangedNotice]
        [Editor(typeof(HexadecimalEditor), typeof(UITypeEditor))]
        [ReadOnly(false)]
        [DefaultValue("")]
        public string CustomerIDB { get; set; }

        /// <summary>
        /// Whether the customer ID C is used.
        /// </summary>
        [Category("CustomerIDC")]
        [CategoryOrder(23)]
        [PropertyOrder(0)]
        [PropertyValueChangedNotice]
        [TypeConverter(typeof(BooleanAuthNoauthConverter))]
        [ReadOnly(false)]
        [DefaultValue(false)]
        public bool SetCustomerIDC { get; set; }

        /// <summary>
        /// Customer ID C.
        /// </summary>
        [Category("CustomerIDC")]
        [PropertyOrder(1)]
        [PropertyValueChangedNotice]
        [Editor(typeof(HexadecimalEditor), typeof(UITypeEditor))]
        [ReadOnly(false)]
        [DefaultValue("")]
        public string CustomerIDC { get; set; }

        /// <summary>
        /// Whether the OCD ID is used.
        /// </summary>
        [Category("OCDID")]
        [CategoryOrder(24)]
        [PropertyOrder(0)]
        [PropertyValueChangedNotice]
        [TypeConverter(typeof(BooleanAuthNoauthConverter))]
        [ReadOnly(false)]
        [DefaultValue(false)]
        public bool SetOCDID { get; set; }

        /// <summary>
        /// OCD ID.
        /// </summary>
        [Category("OCDID")]
        [PropertyOrder(1)]
        [PropertyValueChangedNotice]
        [Editor(typeof(HexadecimalEditor), typeof(UITypeEditor))]
        [ReadOnly(false)]
        [DefaultValue("")]
        public string OCDID { get; set; }

        /// <summary>
        /// Whether the RHSIF ID is used.
        /// </summary>
        [Category("RHSIFID")]
        [CategoryOrder(25)]
        [PropertyOrder(0)]
        [PropertyValueChangedNotice]
        [TypeConverter(typeof(BooleanAuthNoauthConverter))]
        [ReadOnly(false)]
        [DefaultValue(false)]
        public bool SetRHSIFID { get; set; }

        /// <summary>
        /// RHSIF ID.
        /// </summary>
        [Category("RHSIFID")]
        [PropertyOrder(1)]
        [PropertyValueChangedNotice]
        [Editor(typeof(HexadecimalEditor), typeof(UITypeEditor))]
        [ReadOnly(false)]
        [DefaultValue("")]
        public string RHSIFID { get; set; }

        /// <summary>
        /// Whether the CTEST ID is used.
        /// </summary>
        [Category("CTESTID")]
        [CategoryOrder(26)]
        [PropertyOrder(0)]
        [PropertyValueChangedNotice]
        [TypeConverter(typeof(BooleanAuthNoauthConverter))]
        [ReadOnly(false)]
        [DefaultValue(false)]
        public bool SetCTESTID { get; set; }

        /// <summary>
        /// CTEST ID.
        /// </summary>
        [Category("CTESTID")]
        [PropertyOrder(1)]
        [PropertyValueChangedNotice]
        [Editor(typeof(HexadecimalEditor), typeof(UITypeEditor))]
        [ReadOnly(false)]
        [DefaultValue("")]
        public string CTESTID { get; set; }

        /// <summary>
        /// SEC key.
        /// </summary>
        [Category("DLMKeys")]
        [CategoryOrder(30)]
        [PropertyOrder(1)]
        [PropertyValueChangedNotice]
        [Editor(typeof(HexadecimalEditor), typeof(UITypeEditor))]
        [ReadOnly(false)]
        [DefaultValue("")]
        public string SECKey { get; set; }

        /// <summary>
        /// NSEC key.
        /// </summary>
        [Category("DLMKeys")]
        [PropertyOrder(2)]
        [PropertyValueChangedNotice]
        [Editor(typeof(HexadecimalEditor), typeof(UITypeEditor))]
        [ReadOnly(false)]
        [DefaultValue("")]
        public string NSECKey { get; set; }

        /// <summary>
        /// AL2 key.
        /// </summary>
        [Category("DLMKeys")]
        [PropertyOrder(3)]
        [PropertyValueChangedNotice]
        [Editor(typeof(HexadecimalEditor), typeof(UITypeEditor))]
        [ReadOnly(false)]
        [DefaultValue("")]
        public string AL2Key { get; set; }

        /// <summary>
        /// AL1 key.
        /// </summary>
        [Category("DLMKeys")]
        [PropertyOrder(4)]
        [PropertyValueChangedNotice]
        [Editor(typeof(HexadecimalEditor), typeof(UITypeEditor))]
        [ReadOnly(false)]
        [DefaultValue("")]
        public string AL1Key { get; set; }

        /// <summary>
        /// RMA key.
        /// </summary>
        [Category("DLMKeys")]
        [PropertyOrder(5)]
        [PropertyValueChangedNotice]
        [Editor(typeof(HexadecimalEditor), typeof(UITypeEditor))]
        [ReadOnly(false)]
        [DefaultValue("")]
        public string RMAKey { get; set; }

        /// <summary>
        /// Show only the properties that the current device supports.
        /// </summary>
        public void UpdateBrowsableProperty()
        {
            // A size of zero means the device has no field of that kind, so the related properties
            // are hidden. The capability checks and TrustZone flags below come from the same
            // ProjectData.Instance, so the grid always reflects the device currently loaded there.
            bool hasIDCode = ProjectData.Instance.DeviceInfo.IDSize > 0;
            bool hasPassword = ProjectData.Instance.DeviceInfo.PasswordSize > 0;
            bool supportsRHID = ProjectData.Instance.IsSupportRHID();
            bool supportsMultipleCustomerID = ProjectData.Instance.IsSupportMultipleCustomerID();
            bool supportsRHSIFID = ProjectData.Instance.IsSupportRHSIFID();
            bool hasTrustZoneType1 = ProjectData.Instance.DeviceInfo.HasTrustZoneType1;
            bool hasTrustZoneType2 = ProjectData.Instance.DeviceInfo.HasTrustZoneType2;

            // Each Set* switch and its value field share one condition, so a switch is never shown
            // without its field. For example, a device with IDSize 0 and a nonzero PasswordSize
            // hides IDCode but shows CodeFlashPWD and DataFlashPWD. AutoAuthen is never passed
            // here, so its visibility is not changed by this method.
            SetBrowsableProperty("IDCode", hasIDCode);
            SetBrowsableProperty("CodeFlashPWD", hasPassword);
            SetBrowsableProperty("DataFlashPWD", hasPassword);
            SetBrowsableProperty("SetDataFlashID", supportsRHID);
            SetBrowsableProperty("DataFlashID", supportsRHID);
            SetBrowsableProperty("SetCustomerID", supportsRHID);
            SetBrowsableProperty("CustomerID", supportsRHID);
            // Customer IDs B and C depend on multiple-customer-ID support, while CustomerID itself
            // follows the broader RHID check. A device can therefore show CustomerID alone.
            SetBrowsableProperty("SetCustomerIDB", supportsMultipleCustomerID);
            SetBrowsableProperty("CustomerIDB", supportsMultipleCustomerID);
            SetBrowsableProperty("SetCustomerIDC", supportsMultipleCustomerID);
            SetBrowsableProperty("CustomerIDC", supportsMultipleCustomerID);
            SetBrowsableProperty("SetOCDID", supportsRHID);
            SetBrowsableProperty("OCDID", supportsRHID);
            SetBrowsableProperty("SetRHSIFID", supportsRHSIFID);
            SetBrowsableProperty("RHSIFID", supportsRHSIFID);
            SetBrowsableProperty("SetCTESTID", supportsRHID);
            SetBrowsableProperty("CTESTID", supportsRHID);
            // SEC and NSEC keys belong to TrustZone type 1, and AL2 and AL1 keys to type 2. RMAKey
            // is shown when either type is present. The non-short-circuit | gives the same result
            // as || for two plain bools.
            SetBrowsableProperty("SECKey", hasTrustZoneType1);
            SetBrowsableProperty("NSECKey", hasTrustZoneType1);
            SetBrowsableProperty("AL2Key", hasTrustZoneType2);
            SetBrowsableProperty("AL1Key", hasTrustZoneType2);
            SetBrowsableProperty("RMAKey", hasTrustZoneType1 | hasTrustZoneType2);

            // The grid is redrawn only once, after all visibility changes, so it does not repaint
            // for each property.
            _propertyGrid.Refresh();
        }

        /// <summary>
        /// Make the properties read-only when the setting that enables them is off.
        /// </summary>
        public void UpdateReadOnlyProperty()
        {
            // IDCode, both passwords and all five DLM keys are editable only while AutoAuthen is
            // true. Each optional ID value instead follows its own Set* switch, for example
            // DataFlashID is locked while SetDataFlashID is false. The switches themselves and
            // AutoAuthen are never passed here, so this method never changes whether they can be
            // edited.
            SetReadOnlyProperty("IDCode", !AutoAuthen);
            SetReadOnlyProperty("CodeFlashPWD", !AutoAuthen);
            SetReadOnlyProperty("DataFlashPWD", !AutoAuthen);
            SetReadOnlyProperty("DataFlashID", !SetDataFlashID);
            SetReadOnlyProperty("CustomerID", !SetCustomerID);
            SetReadOnlyProperty("CustomerIDB", !SetCustomerIDB);
            SetReadOnlyProperty("CustomerIDC", !SetCustomerIDC);
            SetReadOnlyProperty("OCDID", !SetOCDID);
            SetReadOnlyProperty("RHSIFID", !SetRHSIFID);
            SetReadOnlyProperty("CTESTID", !SetCTESTID);
            SetReadOnlyProperty("SECKey", !AutoAuthen);
            SetReadOnlyProperty("NSECKey", !AutoAuthen);
            SetReadOnlyProperty("AL2Key", !AutoAuthen);
            SetReadOnlyProperty("AL1Key", !AutoAuthen);
            SetReadOnlyProperty("RMAKey", !AutoAuthen);
        }

        /// <summary>
        /// Called when a property value has changed.
        /// Hexadecimal values are fitted to the size the device requires.
        /// </summary>
        /// <param name="descriptor">The descriptor of the changed property.</param>
        /// <param name="component">The component that holds the property.</param>
        /// <param name="oldValue">The value before the change.</param>
        /// <param name="newValue">The value after the change.</param>
        public void ProcessPropertyValueChanged(DynamicPropertyDescriptor descriptor, object component, object oldValue, object newValue)
        {
            // This runs before the size lookup and for every property, including the bool
            // switches. As a result, flipping a switch locks or unlocks its value field at once,
            // even though the switch has no size and the rest of the method does nothing for it.
            UpdateReadOnlyProperty();

            // Zero stays the result for any name outside the three lists, such as AutoAuthen or
            // SetOCDID. That skips the hex normalization below.
            int size = 0;
            string[] idProperties = new string[] { "IDCode", "DataFlashID", "CustomerID", "CustomerIDB", "CustomerIDC", "OCDID", "RHSIFID", "CTESTID" };
            string[] passwordProperties = new string[] { "CodeFlashPWD", "DataFlashPWD" };
            string[] keyProperties = new string[] { "SECKey", "NSECKey", "AL2Key", "AL1Key", "RMAKey" };

            // The three name lists do not overlap, so at most one of these branches assigns size.
            // For example, "CustomerIDB" takes IDSize, "DataFlashPWD" takes PasswordSize, and
            // "RMAKey" takes AuthenticationKeySize.
            if (idProperties.Contains(descriptor.Name))
            {
                size = ProjectData.Instance.DeviceInfo.IDSize;
            }
            if (passwordProperties.Contains(descriptor.Name))
            {
                size = ProjectData.Instance.DeviceInfo.PasswordSize;
            }
            if (keyProperties.Contains(descriptor.Name))
            {
                size = ProjectData.Instance.DeviceInfo.AuthenticationKeySize;
            }

            // When the device reports zero for the matching kind, the typed value is kept as
            // entered. For example, this happens for an ID field when IDSize is 0. Such a field is
            // also hidden by UpdateBrowsableProperty.
            if (size > 0)
            {
                // The as cast yields null for any non-string value, and the method then leaves the
                // value unchanged.
                string text = newValue as string;
                if (text != null)
                {
                    // Blank input is checked before the hex test, so clearing a field is never
                    // treated as invalid hex and reverted.
                    if (Extentions.IsNullOrWhiteSpace(text))
                    {
                        // An empty input clears the value.
                        descriptor.SetValueDirect(component, "");
                        // Returning here keeps the restore of oldValue at the end from overwriting
                        // the cleared value.
                        return;
                    }
                    // The value is written back through SetValueDirect with the size chosen above,
                    // so the same text can end up a different length for an ID, a password or a
                    // key.
                    if (Extentions.IsHexString(text))
                    {
                        // Pad with 'F' or cut to the required size.
                        descriptor.SetValueDirect(component, Extentions.GetClampedHexString(text, size, 'F'));
                        // Returning here keeps the normalized value from being replaced by
                        // oldValue. Only text that is neither blank nor hex reaches the restore
                        // below.
                        return;
                    }
                    // An invalid input restores the previous value.
                    descriptor.SetValueDirect(component, oldValue);
                }
            }
        }
    }
}
