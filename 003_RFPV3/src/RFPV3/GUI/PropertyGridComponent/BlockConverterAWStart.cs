/*
 * Gives the property grid a fixed list of the blocks that support AW, sorted by start address, and
 * has the base converter show each block as its start address and block name.
 */
using System.Linq;
using System.Resources;
using System.ComponentModel;

namespace RFPV3.GUI.PropertyGridComponent
{
    /// <summary>
    /// ブロック指定用コンバータ(自己書き換え用開始アドレス)
    /// </summary>
    public class BlockConverterAWStart : BlockConverterBase
    {
        public BlockConverterAWStart()
            : base()
        {
            // Makes ValueToDisplay format a block by its StartAddress.
            base.ShowEndAddress = false;
        }
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(
            System.ComponentModel.ITypeDescriptorContext context)
        {
            // Only block numbers go in the list; ConvertFrom maps a chosen entry back by reading
            // its first ten characters as a hex address.
            return new StandardValuesCollection(ProjectData.Instance.DeviceInfo.ListBlock
                .Where(b => b.SupportAW)
                .OrderBy(b => b.StartAddress)
                .Select(b => b.Num)
                .ToList());
        }
    }
}
