/*
 * Lists the blocks that support AW, except block 0, sorted by start address. An all-blocks entry
 * comes first, and each block is shown as its start address and name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.ComponentModel;

namespace RFPV3.GUI.PropertyGridComponent
{
    /// <summary>
    /// ブロック指定用コンバータ(リードプロテクション設定用開始アドレス)
    /// </summary>
    public class BlockConverterRPStart : BlockConverterBase
    {
        public BlockConverterRPStart()
            : base()
        {
            // Makes ValueToDisplay use each block's StartAddress.
            base.ShowEndAddress = false;
        }
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(
            System.ComponentModel.ITypeDescriptorContext context)
        {
            // 全ブロック指定用も追加
            List<int> ret = ProjectData.Instance.DeviceInfo.ListBlock
                .Where(b => b.SupportAW && b.Num != 0)
                .OrderBy(b => b.StartAddress)
                .Select(b => b.Num)
                .ToList();
            // -1 goes first so that the all-blocks entry heads the list, ahead of the sorted block
            // numbers.
            ret.Insert(0, -1);

            return new StandardValuesCollection(ret);
        }
    }
}
