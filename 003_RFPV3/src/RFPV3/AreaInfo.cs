/*
 * Data record describing one memory area: its type, name, start address, size and which operations
 * (lockbit, OTP, AW, write, erase) it supports. The constructor starts with AREA_CODE1, zeros, an
 * empty name and no support.
 */
namespace RFPV3
{
    public class AreaInfo
    {
        public Constants.AreaType AreaType;
        public string Name;
        public uint StartAddress;
        public uint Size;
        public bool SupportLockbit;
        public bool SupportOTP;
        public bool SupportAW;
        public bool SupportWrite;
        public bool SupportErase;

        public AreaInfo()
        {
            AreaType = Constants.AreaType.AREA_CODE1;
            Name = "";
            StartAddress = 0;
            Size = 0;
            SupportLockbit = false;
            SupportOTP = false;
            SupportAW = false;
            SupportWrite = false;
            SupportErase = false;
        }
    }
}
