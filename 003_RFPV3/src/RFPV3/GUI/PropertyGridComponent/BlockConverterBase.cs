using System;
using System.Linq;
using System.Text;
using System.Resources;
using System.ComponentModel;
using System.Globalization;

namespace RFPV3.GUI.PropertyGridComponent
{
    /// <summary>
    /// Converts between a block number (int) and its display text "0x%08X (name)", with -1 standing
    /// for the localized "all blocks" entry.
    /// </summary>
    public class BlockConverterBase : System.ComponentModel.StringConverter
    {
        /// <summary>
        /// リソースファイル情報を取得する
        /// </summary>
        private ResourceManager _internalResCache = null;
        private ResourceManager Res
        {
            get
            {
                // The resource manager is created on first use and then reused.
                if (_internalResCache == null)
                {
                    _internalResCache = new ResourceManager(typeof(BlockConverterBase));
                }
                return _internalResCache;
            }
        }

        /// <summary>
        /// 文字列リソースを取得する
        /// </summary>
        protected virtual string GetResourceString(string value)
        {
            string ret = value;
            try
            {
                // A missing or unreadable resource leaves the key itself as the returned text.
                ret = Res.GetString(value);
            }
            catch(Exception) { }

            return ret;
        }

        /// <summary>
        /// ブロック番号文字列を番号に変換する
        /// </summary>
        protected static int GetBlockNumFromBlockString(string blockString)
        {
            try
            {
                // Reads the first ten characters, "0x" plus eight hex digits, so it relies on the
                // format GetAddrAndBlockNum produces. For example, "0x00001000 (B1)" gives 0x1000.
                uint addr = Convert.ToUInt32(blockString.Substring(0, 10), 16);
                // Picks the first block whose inclusive range holds the address. Any failure, such
                // as short text, a bad hex value or no matching block, gives 0.
                return ProjectData.Instance.DeviceInfo.ListBlock.First(
                    b => (b.StartAddress <= addr && addr <= b.EndAddress)).Num;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// アドレスとブロック名から表示用文字列を作成する
        /// </summary>
        protected static string GetAddrAndBlockNum(uint addr, string blockName)
        {
            // The address is zero-padded to eight uppercase hex digits, so the text always begins
            // with exactly ten characters.
            return string.Format("0x{0:X8}", addr)
                + " (" + blockName + ")";
        }

        /// <summary>
        /// ブロック番号から、対応する開始アドレス+ブロック名を取得する
        /// </summary>
        protected static string GetStartAddrAndBlockNum(int blockNum)
        {
            try
            {
                BlockInfo b = ProjectData.Instance.DeviceInfo.ListBlock.First(bb => bb.Num == blockNum);
                return GetAddrAndBlockNum(b.StartAddress, b.Name);
            }
            catch
            {
                // An unknown block number gives an empty string.
                return "";
            }
        }

        /// <summary>
        /// ブロック番号から、対応する終了アドレス+ブロック名を取得する
        /// </summary>
        protected static string GetEndAddrAndBlockNum(int blockNum)
        {
            try
            {
                BlockInfo b = ProjectData.Instance.DeviceInfo.ListBlock.First(bb => bb.Num == blockNum);
                return GetAddrAndBlockNum(b.EndAddress, b.Name);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// リストを返すかどうか
        /// </summary>
        public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// リスト以外の入力項目を受け付けるか
        /// </summary>
        public override bool GetStandardValuesExclusive(System.ComponentModel.ITypeDescriptorContext context)
        {
            // True, so only the listed values can be chosen and free text is not accepted.
            return true;
        }

        /// <summary>
        /// 文字列を変換できるか
        /// </summary>
        public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
        {
            // stringからの変換ならtrue
            if (sourceType == typeof(string))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// 文字列に変換できるか
        /// </summary>
        public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destinationType)
        {
            // stringに変換ならtrue
            if (destinationType == typeof(string))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// 文字列をブロック番号に変換する
        /// </summary>
        public virtual int DisplayToValue(string displayString)
        {
            // Compares against the localized text for the current UI culture, so it matches only
            // the string ValueToDisplay produced in that same culture.
            if (displayString == GetResourceString("PermittedAllBlocks"))
            {
                // 全ブロック指定
                return -1;
            }

            return GetBlockNumFromBlockString(displayString);
        }

        /// <summary>
        /// ブロック番号を文字列に変換する
        /// </summary>
        public virtual string ValueToDisplay(int value)
        {
            // -1 is the reserved "all blocks" value and is checked before the block lookup.
            if (value == -1)
            {
                // 全ブロック指定
                return GetResourceString("PermittedAllBlocks");
            }

            // Derived classes set this flag in their constructors to choose between the end and
            // start address.
            if (this.ShowEndAddress)
            {
                return GetEndAddrAndBlockNum(value);
            }

            return GetStartAddrAndBlockNum(value);
        }

        internal bool ShowEndAddress { get; set; }

        /// <summary>
        /// Convert from value to internal data type.
        /// </summary>
        /// <param name="context">A formatter context object that can be used to extract additional information about the environment from which this converter is being invoked.</param>
        /// <param name="culture">The culture to use for the conversion.</param>
        /// <param name="value">The source value to be converted.</param>
        /// <returns>The object to be assigned to the bound object’s bound property.</returns>
        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string str = value as string;

            if (str != null)
            {
                return this.DisplayToValue(str);
            }

            // Non-string input is mapped to block 0, not passed on to the base converter.
            return 0;
        }

        /// <summary>
        /// Converts a value to destination type.
        /// </summary>
        /// <param name="context">A formatter context object that can be used to extract additional information about the environment from which this converter is being invoked.</param>
        /// <param name="culture">The culture to use for the conversion.</param>
        /// <param name="value">The source value to be converted.</param>
        /// <param name="destinationType">The type you want to convert to.</param>
        /// <returns>The converted value.</returns>
        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only int values get block formatting; anything else goes to the StringConverter
            // default.
            if (destinationType == typeof(string) && value is int)
            {
                return this.ValueToDisplay((int)value);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
