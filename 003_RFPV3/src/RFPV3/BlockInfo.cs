/*
 * Data record for one numbered memory block with the same capability flags as an area, plus tests
 * that match the block against an address or a range.
 */
namespace RFPV3
{
    public class BlockInfo
    {
        public Constants.AreaType AreaType;
        public int Num;
        public string Name;
        public uint StartAddress;
        public uint Size;
        public bool SupportLockbit;
        public bool SupportOTP;
        public bool SupportAW;
        public bool SupportWrite;
        public bool SupportErase;

        /// <summary>
        /// Inclusive last address, e.g. start 0x1000 and size 0x100 give 0x10FF; with Size 0 the
        /// unsigned sum is StartAddress - 1.
        /// </summary>
        public uint EndAddress
        {
            get { return StartAddress + Size - 1; }
        }

        public BlockInfo()
        {
            AreaType = Constants.AreaType.AREA_CODE1;
            Num = 0;
            Name = "";
            StartAddress = 0;
            Size = 0;
            SupportLockbit = false;
            SupportOTP = false;
            SupportAW = false;
            SupportWrite = false;
            SupportErase = false;
        }

        public bool Contains(uint addr)
        {
            if ((StartAddress <= addr) && (addr <= EndAddress))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the range covers the whole block or either range end falls inside it, so any
        /// overlap counts, e.g. 0x0F00..0x1000 matches block 0x1000..0x10FF.
        /// </summary>
        public bool ContainedIn(uint startAddr, uint endAddr)
        {
            if ((startAddr <= StartAddress) && (EndAddress <= endAddr))
            {
                return true;
            }
            if (Contains(startAddr))
            {
                return true;
            }
            if (Contains(endAddr))
            {
                return true;
            }
            return false;
        }
    }
}
