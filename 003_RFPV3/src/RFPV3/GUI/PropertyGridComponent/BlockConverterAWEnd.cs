/*
 * Gives the property grid a fixed list of the blocks that support AW, sorted by end address, and
 * has the base converter show each block as its end address and block name.
 */
using System.Linq;
using System.ComponentModel;

namespace RFPV3.GUI.PropertyGridComponent
{
    /// <summary>
    /// ブロック指定用コンバータ(自己書き換え用終了アドレス)
    /// </summary>
    public class BlockConverterAWEnd : BlockConverterBase
    {
        public BlockConverterAWEnd()
            : base()
        {
            // Makes ValueToDisplay format a block by its EndAddress instead of its StartAddress.
            base.ShowEndAddress = true;
        }
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(
            System.ComponentModel.ITypeDescriptorContext context)
        {
            // Only block numbers go in the list, and the base ConvertTo turns each one into
            // display text.
            return new StandardValuesCollection(ProjectData.Instance.DeviceInfo.ListBlock
                .Where(b => b.SupportAW)
                .OrderBy(b => b.EndAddress)
                .Select(b => b.Num)
                .ToList());
        }
    }
}
