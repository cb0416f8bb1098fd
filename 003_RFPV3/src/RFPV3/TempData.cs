/*
 * Holds one shared set of working values: save-file name and type, a memory range and its options,
 * four per-block integer lists, device options and keys, a transit state and a unique-ID flag.
 * Callers reach the shared object through Instance, and Initialize resets every field to its
 * default value.
 */
using System.Collections.Generic;

namespace RFPV3
{
    public class TempData
    {
        static TempData _instance;

        // 파일 데이터
        public string SaveFileName;
        public Constants.ReadType SaveFileType;

        // 메모리 정보
        public Constants.AreaType MemInfoArea;
        public uint MemInfoStartAddr;
        public uint MemInfoEndAddr;
        public bool MemInfoSkipBlankArea;
        public int OpbtExSize;

        // Security
        public List<int> BlockInfoNotBlank;
        public List<int> BlockInfoLockbit;
        public List<int> BlockInfoOTP;
        public List<int> BlockInfoAW;

        // Other data
        public ProjectData.DeviceOptionTabData DeviceOption;
        public List<uint> DeviceKeys;

        public Constants.DlmStateType TransitState;
        public bool UseUniqueID;

        public TempData()
        {
            BlockInfoNotBlank = new List<int>();
            BlockInfoLockbit = new List<int>();
            BlockInfoOTP = new List<int>();
            BlockInfoAW = new List<int>();
            DeviceOption = new ProjectData.DeviceOptionTabData();
            DeviceKeys = new List<uint>();

            // Initialize must run after the lists and DeviceOption are created, because it calls
            // Clear and DeviceOption.Initialize on them.
            Initialize();
        }

        public static TempData Instance
        {
            get
            {
                // The object is created on first access, and later reads return that same object.
                if (_instance == null)
                {
                    _instance = new TempData();
                }
                return _instance;
            }
        }

        public void Initialize()
        {
            SaveFileName = "";
            SaveFileType = Constants.ReadType.SRecord;

            MemInfoArea = Constants.AreaType.AREA_CHIP;
            MemInfoStartAddr = 0;
            MemInfoEndAddr = 0;
            MemInfoSkipBlankArea = false;
            OpbtExSize = 0;

            // The lists are cleared in place rather than replaced, so any reference already held
            // to one of them still sees the reset contents.
            BlockInfoNotBlank.Clear();
            BlockInfoLockbit.Clear();
            BlockInfoOTP.Clear();
            BlockInfoAW.Clear();

            DeviceOption.Initialize();
            DeviceKeys.Clear();

            TransitState = Constants.DlmStateType.SSD;
            UseUniqueID = false;
        }
    }
}
