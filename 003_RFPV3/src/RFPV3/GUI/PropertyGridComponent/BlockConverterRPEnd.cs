/*
 * Lists the blocks that support AW, except block 0, sorted by end address. An all-blocks entry
 * comes first, and each block is shown as its end address and name.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace RFPV3.GUI.PropertyGridComponent
{
    /// <summary>
    /// ブロック指定用コンバータ(リードプロテクション設定用終了アドレス)
    /// </summary>
    public class BlockConverterRPEnd : BlockConverterBase
    {
        public BlockConverterRPEnd()
            : base()
        {
            // Makes ValueToDisplay use each block's EndAddress.
            base.ShowEndAddress = true;
        }
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(
            System.ComponentModel.ITypeDescriptorContext context)
        {
            // 全ブロック指定用も追加
            List<int> ret = ProjectData.Instance.DeviceInfo.ListBlock
                .Where(b => b.SupportAW && b.Num != 0)
                .OrderBy(b => b.EndAddress)
                .Select(b => b.Num)
                .ToList();
            // -1 is the all-blocks value. The base converter shows it as the PermittedAllBlocks
            // resource string and maps that string back to -1.
            ret.Insert(0, -1);

            return new StandardValuesCollection(ret);
        }
    }
}
