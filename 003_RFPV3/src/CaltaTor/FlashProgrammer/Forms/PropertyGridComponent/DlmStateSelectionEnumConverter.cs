/*
 * Supplies the drop-down choices for the DLM state enum in the option property grid. It picks one
 * of two predefined value lists by device protocol. The protocol comes from the edited object when
 * that object implements IGetProtocol, and otherwise falls back to PROT_RA6TZ.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;

using CaltaTor.MicomTool.ComponentModel;



using static RFPV3.Constants;

using System.Collections;

namespace CaltaTor.FlashProgrammer.Forms.PropertyGridComponent
{
    /// <summary>
    /// オプション設定でDLMステート状態の選択を行うEnumのコンバータです。
    /// </summary>
    public class DlmStateSelectionEnumConverter : EnumConverter
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public DlmStateSelectionEnumConverter()
            : base(typeof(DlmStateType))
        {
        }

        /// <summary>
        /// 標準の選択値コレクションを取得します
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Default used when the edited object cannot report a protocol; it leads to the RA6
            // list below.
            uint deviceProtocol = RFPV3.TypeCodeRFP.PROT_RA6TZ;

            // context.Instance is the object shown in the grid; the `as` cast gives null when it
            // does not implement IGetProtocol, so the default stays.
            IGetProtocol protocolCheck = context.Instance as IGetProtocol;
            if (protocolCheck != null)
            {
                deviceProtocol = protocolCheck.GetProtocol();
            }
            // 日付及びライフサイクルマネジメントの設定項目はRA8-Aグループのみ有効
            if ((deviceProtocol == RFPV3.TypeCodeRFP.PROT_RA8_A) ||
                (deviceProtocol == RFPV3.TypeCodeRFP.PROT_RA8_B))
            {
                // Both RA8 protocols share the same RA8 list.
                return new TypeConverter.StandardValuesCollection((ICollection)EnumDefines.FlashOptionDlmStateTypesRA8);
            }

            // Every other protocol, including the PROT_RA6TZ default, gets the RA6 list.
            return new TypeConverter.StandardValuesCollection((ICollection)EnumDefines.FlashOptionDlmStateTypesRA6);
        }
    }
}
