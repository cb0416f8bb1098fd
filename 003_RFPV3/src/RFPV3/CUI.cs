/*
 * Turns a command-line argument array into a process-wide set of settings and a list of requested
 * operations. CommandLinAnalyze first rejects some combinations of the dlm and initialize options
 * with other operation options, then reads the arguments through one shared cursor. Each "/name"
 * token is looked up in a table of handlers; a handler takes its own values from the same cursor
 * and stores them in properties. A bare token with an .rpj extension becomes the project path. Any
 * ArgumentException stops parsing and gives false, and values stored before the failure stay in
 * place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;


namespace RFPV3
{
    public class CUI
    {
        /// <summary>
        /// Backing field for both Instance and InstanceTest, so an object assigned through
        /// InstanceTest is the one Instance returns afterwards.
        /// </summary>
        private static CUI _instance = null;
        /// <summary>
        /// Empty means no /log option was seen; Command_log uses this to refuse a second /log.
        /// </summary>
        public string LogfilePath { get; set; } = "";
        /// <summary>
        /// UTF-8 unless /encoding selects another encoding.
        /// </summary>
        public Encoding LogEncoding { get; set; } = Encoding.UTF8;

        public string ProjectPath { get; set; } = "";
        /// <summary>
        /// Each /file appends one absolute path; repeated or identical paths are all kept, in
        /// order.
        /// </summary>
        public List<string> ProgramPath { get; set; } = new List<string>();
        /// <summary>
        /// Each /bin appends one offset and path pair, in the order given.
        /// </summary>
        public List<OffsetFile> BinaryPath { get; } = new List<OffsetFile>();

        /// <summary>
        /// Stored upper-cased by /tool, so "ab12" and "AB12" end up equal.
        /// </summary>
        public string ToolSerialNo { get; set; } = "";

        /// <summary>
        /// Keyed by the numeric UnlockType value; Dictionary.Add throws on a repeated key, so
        /// giving the same key type twice makes parsing fail.
        /// </summary>
        public Dictionary<uint, byte[]> AuthIDCode { get; } = new Dictionary<uint, byte[]>();

        /// <summary>
        /// Operations in the order they were requested; most handlers refuse a type that is already
        /// present.
        /// </summary>
        public List<Constants.OperationType> OperationList { get; } = new List<Constants.OperationType>();

        //Readとbitモードでパース結果を格納
        //read
        public Constants.ReadType ReadFileFormat { get; set; } = Constants.ReadType.SRecord;
        /// <summary>
        /// Only /read sets this; /read32 leaves it unchanged and sets the format to Show instead.
        /// </summary>
        public string ReadOutputFile { get; set; } = "";
        //write32
        public List<ReadModifyWriteInfo> ReadModifyWrite = new List<ReadModifyWriteInfo>();
        /// <summary>
        /// Maps a sector index to the absolute path of a key file; a repeated index makes parsing
        /// fail.
        /// </summary>
        public Dictionary<uint, string> UserKeys { get; } = new Dictionary<uint, string>();

        /// <summary>
        /// Empty means no /tracelog was seen; Command_tracelog refuses a second one.
        /// </summary>
        public string TraceLogPath { get; set; } = "";
        /// <summary>
        /// Starts at 5; IsEnableDebugLog compares it with 10.
        /// </summary>
        public int LogLevel { get; set; } = DefaultLogLevel;


        #region コンストラクタ
        /// <summary>
        /// Public, so a separate instance can be built and installed through InstanceTest.
        /// </summary>
        public CUI() { }
        #endregion

        #region プロパティ
        public static CUI Instance
        {
            get
            {
                // The instance is created on the first read and reused after that.
                if (_instance == null)
                {
                    _instance = new CUI();
                }
                return _instance;
            }
        }
        //テストプロジェクト専用
        public static CUI InstanceTest
        {
            get
            {
                // Does not create an instance, so this returns null until Instance or this setter
                // has run.
                return _instance;
            }
            set
            {
                _instance = value;
            }
        }

        /// <summary>
        /// Set by /silent or /console, and cleared at the end of parsing when no project path was
        /// given.
        /// </summary>
        public bool IsSilentMode { get; set; }
        public bool IsConsoleMode { get; set; }
        /// <summary>
        /// Set by /force, but CommandLinAnalyze clears it again in several cases at the end.
        /// </summary>
        public bool IsForceMode { get; set; }

        /// <summary>
        /// True for "/blankcheck notblank", false for "/blankcheck blank".
        /// </summary>
        public bool CheckNotblank { get; set; }

        /// <summary>
        /// Shared by /read and /read32; only one Read_Memory operation is accepted, so only one of
        /// them can set these.
        /// </summary>
        public uint ReadAddress { get; set; }
        public uint ReadSize { get; set; }

        public bool IsDebugMode { get; set; }
        public bool IsInternalMode { get; set; }

        public uint LangCode { get; set; }
        public bool IsSkipFwUpdate { get; set; }


        #endregion

        #region static func
        /// <summary>
        /// With the default level 5 this is false; a /loglevel of 10 or more makes it true.
        /// </summary>
        public bool IsEnableDebugLog
        {
            get
            {
                return LogLevel >= DebugLogLevel;
            }
        }
        public static int DefaultLogLevel
        {
            get
            {
                return 5;
            }
        }
        public static int DebugLogLevel
        {
            get
            {
                return 10;
            }
        }
        #endregion
        #region func

        /// <summary>
        /// Returns "" for null or blank input and returns absolute paths unchanged. Relative paths
        /// go through Path.GetFullPath, which resolves them against the current working directory,
        /// so "a.mot" run from folder X becomes X\a.mot.
        /// </summary>
        private string GetFileFullPath(string filePath)
        {
            if (String.IsNullOrWhiteSpace(filePath))
            {
                return "";
            }
            if (Utility.IsAbsolutePath(filePath))
            {
                return filePath;
            }
            return Path.GetFullPath(filePath);
        }
        #endregion


        #region CommandHandle            
        /// <summary>
        /// Forward-only cursor over the argument array. Handlers take their values through it, so
        /// the main loop picks up right after the last value a handler consumed.
        /// </summary>
        private class CommandArgs
        {
            private String[] cmdarray;
            private uint nextindex;
            public CommandArgs(String[] cmds)
            {
                nextindex = 0;
                cmdarray = cmds;
            }
            /// <summary>
            /// Validation in CheckNext runs before the index moves, so a failing call does not
            /// advance the cursor.
            /// </summary>
            public string GetNext()
            {
                string ret = CheckNext();
                nextindex++;
                return ret;
            }
            /// <summary>
            /// Looks at the current token without consuming it. It throws when the array is
            /// exhausted or the token is blank, which also keeps the later [0] indexing from
            /// failing on an empty string.
            /// </summary>
            public string CheckNext()
            {
                if (!HasNext())
                {
                    throw new ArgumentException();
                }
                string ret = cmdarray[nextindex];
                if (string.IsNullOrWhiteSpace(ret))
                {
                    throw new ArgumentException();
                }
                return ret;
            }
            /// <summary>
            /// Rejects a value that starts with '/', so a missing value is caught. For example,
            /// "/log /silent" fails instead of creating a log file named "/silent".
            /// </summary>
            public string GetNextOptionData()
            {
                string ret = GetNext();
                if (ret[0] == '/')
                {
                    throw new ArgumentException();
                }
                return ret;
            }
            /// <summary>
            /// Collects values up to the next '/' token or the end of the array; the list can be
            /// empty. A blank token still throws through CheckNext.
            /// </summary>
            public List<string> GetNextOptionList()
            {
                List<string> ret = new List<string>();
                while (HasNext())
                {
                    if (CheckNext()[0] == '/')
                    {
                        return ret;
                    }
                    ret.Add(GetNext());
                }
                return ret;
            }

            public bool HasNext()
            {
                return (nextindex < cmdarray.Length);
            }
        }


        private void Command_silent(CommandArgs args)
        {
            IsSilentMode = true;

        }

        /// <summary>
        /// Console mode always implies silent mode.
        /// </summary>
        private void Command_console(CommandArgs args)
        {
            IsSilentMode = true;
            IsConsoleMode = true;
        }

        private void Command_file(CommandArgs args)
        {
            string filepath = args.GetNextOptionData();
            ProgramPath.Add(GetFileFullPath(filepath));
        }

        //format: /bin OFFSET FILEPATH
        private void Command_bin(CommandArgs args)
        {
            // The offset is read as hex. A parse failure, including a failing path lookup, becomes
            // an ArgumentException so the caller returns false.
            string sOffset = args.GetNextOptionData();
            string filepath = args.GetNextOptionData();

            OffsetFile Property = default(OffsetFile);
            try
            {
                Property.Offset = Utility.HexStringToUint32(sOffset);
                Property.FilePath = GetFileFullPath(filepath);
            }
            catch
            {
                throw new ArgumentException();
            }
            BinaryPath.Add(Property);
        }

        private void Command_log(CommandArgs args)
        {
            string filepath = args.GetNextOptionData();
            // The value is consumed before this check, but the exception ends parsing anyway.
            if (!String.IsNullOrEmpty(LogfilePath))
            {
                throw new ArgumentException();
            }
            LogfilePath = GetFileFullPath(filepath);
        }

        private void Command_force(CommandArgs args)
        {
            IsForceMode = true;
        }

        private void Command_debug(CommandArgs args)
        {
            // Any value other than "enable" is consumed and ignored without an error.
            if (args.GetNextOptionData() == "enable")
            {
                IsDebugMode = true;
            }
        }

        private void Command_internal(CommandArgs args)
        {
            IsInternalMode = true;
        }

        private void Command_lang(CommandArgs args)
        {
            // Unknown language values fall back to automatic selection instead of failing.
            switch (args.GetNextOptionData().ToLowerInvariant())
            {
                case "en":
                    LangCode = TypeCodeRFP.RFPLANG_EN;
                    break;
                case "jp":
                    LangCode = TypeCodeRFP.RFPLANG_JP;
                    break;
                default:
                    LangCode = TypeCodeRFP.RFPLANG_AUTO;
                    break;
            }
        }
        private void Command_tracelog(CommandArgs args)
        {
            string filepath = args.GetNextOptionData();
            if (!String.IsNullOrEmpty(TraceLogPath))
            {
                throw new ArgumentException();
            }
            TraceLogPath = GetFileFullPath(filepath);
        }

        private void Command_encoding(CommandArgs args)
        {
            // "utf8" uses Encoding.UTF8, which writes a byte order mark; "utf8n" uses a
            // UTF8Encoding built with false and writes none. Unknown names fail.
            switch (args.GetNextOptionData().ToLowerInvariant())
            {
                case "utf8":
                    LogEncoding = Encoding.UTF8;
                    break;
                case "utf8n":
                    LogEncoding = new UTF8Encoding(false);
                    break;
                case "ascii":
                    LogEncoding = Encoding.GetEncoding("shift_jis");
                    break;
                default:
                    throw new ArgumentException();
            }
        }

        private void Command_tool(CommandArgs args)
        {
            string serial = args.GetNextOptionData();
            ToolSerialNo = serial.ToUpperInvariant();
        }

        private void Command_auth(CommandArgs args)
        {
            // Needs exactly one colon. "id:0011" splits into "id" and "0011"; "id:a:b" or a value
            // with no colon is rejected.
            string[] idcode = args.GetNextOptionData().Split(':');
            if (idcode.Length != 2)
            {
                throw new ArgumentException();
            }
            try
            {
                string type = idcode[0].ToLowerInvariant();
                uint KeyType = 0;
                // "cid" and "cida" map to the same key, so giving both fails on the dictionary Add
                // below.
                switch (type)
                {
                    case "id":
                        KeyType = (uint)Constants.UnlockType.ID;
                        break;
                    case "cfpw":
                        KeyType = (uint)Constants.UnlockType.CFPW;
                        break;
                    case "dfpw":
                        KeyType = (uint)Constants.UnlockType.DFPW;
                        break;
                    case "oid":
                        KeyType = (uint)Constants.UnlockType.OID;
                        break;
                    case "cid":
                        KeyType = (uint)Constants.UnlockType.CIDA;
                        break;
                    case "cida":
                        KeyType = (uint)Constants.UnlockType.CIDA;
                        break;
                    case "cidb":
                        KeyType = (uint)Constants.UnlockType.CIDB;
                        break;
                    case "cidc":
                        KeyType = (uint)Constants.UnlockType.CIDC;
                        break;
                    case "ctid":
                        KeyType = (uint)Constants.UnlockType.CTID;
                        break;
                    case "sifid":
                        KeyType = (uint)Constants.UnlockType.SID;
                        break;
                    case "dfid":
                        KeyType = (uint)Constants.UnlockType.DID;
                        break;
                    case "seckey":
                        KeyType = (uint)Constants.UnlockType.SecKey;
                        break;
                    case "nonseckey":
                        KeyType = (uint)Constants.UnlockType.NonSecKey;
                        break;
                    case "rmakey":
                        KeyType = (uint)Constants.UnlockType.ROtpKey;
                        break;
                    case "al2key":
                        KeyType = (uint)Constants.UnlockType.AL2AKey;
                        break;
                    case "al1key":
                        KeyType = (uint)Constants.UnlockType.AL1AKey;
                        break;
                    default:
                        throw new ArgumentException();
                }
                byte[] id = CommonFunction.ConvertStringToByteArray(idcode[1]);
                // An empty byte array is rejected even if the conversion itself succeeded.
                if (id.Length == 0)
                {
                    throw new ArgumentException();
                }
                AuthIDCode.Add(KeyType, id);
            }
            catch
            {
                // Every failure, including the duplicate-key exception from Add, is reported as an
                // ArgumentException.
                throw new ArgumentException();
            }
        }
        private void Command_blankcheck(CommandArgs args)
        {
            string mode = args.GetNextOptionData();
            // Only one /blankcheck is allowed; its value is consumed before this check.
            if (OperationList.Contains(Constants.OperationType.Blank_Check))
            {
                throw new ArgumentException();
            }
            switch (mode.ToLowerInvariant())
            {
                case "blank":
                    CheckNotblank = false;
                    break;
                case "notblank":
                    CheckNotblank = true;
                    break;
                default:
                    throw new ArgumentException();
            }
            OperationList.Add(Constants.OperationType.Blank_Check);
        }
        private void Command_read(CommandArgs args)
        {
            string filetype = args.GetNextOptionData();
            string strAddress = args.GetNextOptionData();
            string strSize = args.GetNextOptionData();
            string filepath = args.GetNextOptionData();
            // /read and /read32 both add Read_Memory, so each excludes the other as well as
            // itself.
            if (OperationList.Contains(Constants.OperationType.Read_Memory))
            {
                throw new ArgumentException();
            }

            switch (filetype.ToLowerInvariant())
            {
                case "srec":
                    ReadFileFormat = Constants.ReadType.SRecord;
                    break;
                case "hex":
                    ReadFileFormat = Constants.ReadType.IntelHex;
                    break;
                case "bin":
                    ReadFileFormat = Constants.ReadType.Binary;
                    break;
                default:
                    throw new ArgumentException();
            }
            try
            {
                ReadAddress = Utility.HexStringToUint32(strAddress);
                // The address is read as hex and the size as decimal, so "256" means the value
                // 256, not 0x256.
                ReadSize = uint.Parse(strSize);
                ReadOutputFile = GetFileFullPath(filepath);
                if (ReadSize == 0)
                {
                    throw new ArgumentException();
                }
                if (string.IsNullOrWhiteSpace(ReadOutputFile))
                {
                    throw new ArgumentException();
                }
            }
            catch
            {
                throw new ArgumentException();
            }
            OperationList.Add(Constants.OperationType.Read_Memory);
        }
        //セキュリティ設定用readコマンド
        private void Command_read32(CommandArgs args)
        {
            string strAddress = args.GetNextOptionData();
            string strSize = args.GetNextOptionData();
            if (OperationList.Contains(Constants.OperationType.Read_Memory))
            {
                throw new ArgumentException();
            }
            // Set before validation, so a rejected /read32 still leaves Show here, although
            // parsing then returns false.
            ReadFileFormat = Constants.ReadType.Show;
            try
            {
                ReadAddress = Utility.HexStringToUint32(strAddress);
                ReadSize = uint.Parse(strSize);
                if (ReadSize == 0)
                {
                    throw new ArgumentException();
                }
                // Size must be a multiple of 4 from 4 to 1024: 8 passes, 6 fails and 1028 fails,
                // so at most 256 words.
                if (ReadSize % 4 != 0)
                {
                    throw new ArgumentException();
                }
                if (ReadSize > 1024)
                {
                    throw new ArgumentException();
                }
            }
            catch
            {
                throw new ArgumentException();
            }

            OperationList.Add(Constants.OperationType.Read_Memory);
        }

        //セキュリティ設定用コマンド
        private void Command_write32(CommandArgs args)
        {
            string strAddress = args.GetNextOptionData();
            // Takes every following value up to the next option, so "/write32 addr 1 2 /silent"
            // takes two data words.
            List<string> DataList = args.GetNextOptionList();
            ReadModifyWriteInfo Info = default(ReadModifyWriteInfo);
            try
            {
                Info.BitMode = false;
                Info.Address = Utility.HexStringToUint32(strAddress);

                // Each word is read as hex, and Size counts 4 bytes per word, so three values give
                // Size 12. An empty list or more than 64 words (256 bytes) is rejected.
                Info.DataList = DataList.Select(s => Utility.HexStringToUint32(s)).ToArray();
                Info.Size = 4 * (uint)Info.DataList.Length;
                if (!Info.DataList.Any())
                {
                    throw new ArgumentException();
                }
                if (Info.DataList.Length > 64)
                {
                    throw new ArgumentException();
                }
            }
            catch
            {
                throw new ArgumentException();
            }
            ReadModifyWrite.Add(Info);
            // Repeated /write32 and /writebit are accepted; each one adds its own ReadModifyWrite
            // entry.
            OperationList.AddUniqueItem(Constants.OperationType.ReadModifyWrite);
        }



        //セキュリティ設定用コマンド
        private void Command_writebit(CommandArgs args)
        {
            string strAddress = args.GetNextOptionData();
            string strMSB = args.GetNextOptionData();
            string strBinData = args.GetNextOptionData();



            ReadModifyWriteInfo Info = default(ReadModifyWriteInfo);
            try
            {
                // MSB is decimal, and the bit string's length sets the field width, which ends at
                // LSB. For MSB 7 and "101", BitLen is 3 and LSB is 5; for MSB 1 and "101", LSB is
                // -1 and the value is rejected.
                int MSB = int.Parse(strMSB);
                int BitLen = strBinData.Length;
                int LSB = MSB - (BitLen - 1);
                if ((BitLen < 1) || (BitLen > 32))
                {
                    throw new ArgumentException();
                }
                if ((MSB < 0) || (MSB > 31))
                {
                    throw new ArgumentException();
                }
                if (LSB < 0)
                {
                    throw new ArgumentException();
                }
                // The shift is done on long so that a 32-bit field works: (1L<<32)-1 is
                // 0xFFFFFFFF, while an int shift by 32 would wrap to a shift of 0. For BitLen 3
                // the mask is 7, and after the shift by LSB 5 it becomes 0xE0.
                uint Mask = (uint)(((1L << BitLen) - 1L) & 0xffffffff);
                uint Data = Utility.BinStringToUint32(strBinData);
                Info.BitMode = true;
                Info.Address = Utility.HexStringToUint32(strAddress);
                Info.BitMask = Mask << LSB;
                // The data is shifted by the same LSB, so it lines up under the mask within the
                // one 32-bit word that Size 4 describes.
                Info.BitData = Data << LSB;
                Info.Size = 4;
            }
            catch
            {
                throw new ArgumentException();
            }
            ReadModifyWrite.Add(Info);
            OperationList.AddUniqueItem(Constants.OperationType.ReadModifyWrite);
        }

        private void Command_userkey(CommandArgs args)
        {
            string strSectorIndex = args.GetNextOptionData();
            string userkeyFilePath = args.GetNextOptionData();
            try
            {
                // The sector index is read as hex. A repeated index makes UserKeys.Add throw, and
                // that is turned into a parse failure.
                uint sectorIndex = Utility.HexStringToUint32(strSectorIndex);
                string fullpath = GetFileFullPath(userkeyFilePath);
                UserKeys.Add(sectorIndex, fullpath);
            }
            catch
            {
                throw new ArgumentException();
            }
        }

        //dlmコマンドチェック
        private void Command_dlm(CommandArgs args)
        {
            // The parsed value goes straight into the TransitState field of TempData.Instance, not
            // into this object; a value that does not convert fails parsing.
            if (!Utility.TryConvertToEnum(args.GetNextOptionData(), out TempData.Instance.TransitState))
            {
                throw new ArgumentException();
            }
            OperationList.Add(Constants.OperationType.TransitState);
        }

        private void Command_initialize(CommandArgs args)
        {
            // Neither /dlm nor /initialize is checked for duplicates here; only the pre-check in
            // CommandLinAnalyze limits them.
            OperationList.Add(Constants.OperationType.Initialize);
        }

        private void Command_command(CommandArgs args)
        {
            // Each letter adds one operation in order: "epv" adds Erase, Program and Verify. A
            // repeated letter, a letter already given by an earlier /command, or an unknown letter
            // fails.
            string buf = args.GetNextOptionData().ToLowerInvariant();
            for (int i = 0; i < buf.Length; i++)
            {
                char c = buf[i];
                Constants.OperationType type;
                switch (c)
                {
                    case 'e':
                        type = Constants.OperationType.Erase;
                        break;
                    case 'p':
                        type = Constants.OperationType.Program;
                        break;
                    case 'v':
                        type = Constants.OperationType.Verify;
                        break;
                    case 'o':
                        type = Constants.OperationType.Program_Option;
                        break;
                    case 'y':
                        type = Constants.OperationType.Verify_Option;
                        break;
                    case 's':
                        type = Constants.OperationType.Checksum;
                        break;
                    default:
                        throw new ArgumentException();
                }
                if (OperationList.Contains(type))
                {
                    throw new ArgumentException();
                }
                OperationList.Add(type);
            }
        }

        private void Command_skipfwupdate(CommandArgs args)
        {
            IsSkipFwUpdate = true;
        }

        private void Command_loglevel(CommandArgs args)
        {
            // A value that is not a number is consumed and ignored, and the level stays unchanged.
            if (int.TryParse(args.GetNextOptionData(), out int loglevel))
            {
                LogLevel = loglevel;
            }
        }
        #endregion

        #region コマンドライン解析
        /// <summary>
        /// Returns true when every token parsed; afterwards the properties hold the results.
        /// </summary>
        public bool CommandLinAnalyze(string[] cmds)
        {

            #region CommandHandleTable            
            // Keys are lower-case names without the slash, and lookups lower-case the token, so
            // "/SILENT" and "/silent" are the same.
            var CommandTable = new Dictionary<string, Action<CommandArgs>>()
            {
                {"silent", Command_silent},
                {"console", Command_console},
                {"log", Command_log },
                {"tracelog", Command_tracelog },
                {"encoding", Command_encoding},

                {"file", Command_file},
                {"bin", Command_bin},

                {"tool", Command_tool},
                {"auth", Command_auth},
                {"blankcheck", Command_blankcheck},
                {"read", Command_read},
                {"read32", Command_read32},
                {"write32", Command_write32},
                {"writebit", Command_writebit},
                {"userkey", Command_userkey},

                {"dlm", Command_dlm},
                {"initialize", Command_initialize},
                {"command", Command_command},

                {"force", Command_force},
                {"skip-fwupdate", Command_skipfwupdate},

                {"debug", Command_debug},
                {"loglevel", Command_loglevel},

                //一部RFP用
                {"internal", Command_internal},
                {"lang", Command_lang},
            };

            #endregion


            bool hasProject = false;
            #region linArg解析
            // Empty strings are skipped so that s[0] cannot throw here.
            List<string> linOrders = cmds.ToList().FindAll(s => (s != "") && (s[0] == '/'));
            //dlm scriptコマンド及び/initializeとそれ以外と併用はエラー
            if (linOrders.Count >= 2)
            {
                // Runs before any handler, so a rejection changes no state. "/dlm X /read ..."
                // counts two operation options and returns false, while "/dlm X /silent" counts
                // one and passes.
                if (linOrders.Select(s => s.Substring(1).ToLowerInvariant()).Any(s => ((s == "dlm") || (s == "initialize"))))//dlmあるのにそれ以外コマンドある
                {
                    if (linOrders.Select(s => s.Substring(1).ToLowerInvariant()).Count(s => ((s == "dlm") || (s == "initialize") || (s == "blankcheck") || (s == "read") || (s == "read32") || (s == "write32") || (s == "writebit") || (s == "command")))>= 2)
                    {
                        return false;
                    }
                }
            }                    
            #endregion
 
            try
            {
                CommandArgs iCmds = new CommandArgs(cmds);
                while (iCmds.HasNext())
                {
                    string cmd = iCmds.GetNext();
                    // GetNext has already rejected blank tokens, so cmd[0] exists.
                    if (cmd[0] != '/')
                    {
                        // After an .rpj project has been seen, any further bare token fails.
                        // Before that, bare tokens without .rpj are skipped silently. Values
                        // consumed by handlers never reach this branch.
                        if (hasProject)
                        {
                            throw new ArgumentException();
                        }
                        if (Path.GetExtension(cmd).ToLowerInvariant() == ".rpj")
                        {
                            ProjectPath = GetFileFullPath(cmd);
                            hasProject = true;
                        }
                        continue;
                    }
                    string commandname = cmd.Substring(1).ToLowerInvariant();
                    if (!CommandTable.ContainsKey(commandname))
                    {
                        throw new ArgumentException();
                    }
                    // The handler advances the shared cursor past its own values before the loop
                    // continues.
                    CommandTable[commandname]?.Invoke(iCmds);
                }
            }
            catch (ArgumentException)
            {
                // Only ArgumentException is turned into false; other exception types propagate to
                // the caller.
                return false;
            }
            if (!hasProject)
            {
                // Silent or console mode is kept only when a project path was given.
                IsSilentMode = false;
            }            
            if (IsSilentMode || (!hasProject) || File.Exists(ProjectPath))
            {
                // Force stays set only when the run is not silent, a project was given and that
                // project file does not yet exist.
                IsForceMode = false;
            }
            return true;
        }
        #endregion

        public struct OffsetFile
        {
            public UInt32 Offset;
            public String FilePath;
        }

        /// <summary>
        /// BitMode chooses which fields apply: true uses BitMask and BitData on one word with Size
        /// 4, false uses DataList with Size equal to 4 times the word count.
        /// </summary>
        public struct ReadModifyWriteInfo
        {
            public uint Address;
            public uint Size;
            //bitmode
            public bool BitMode;
            public uint BitMask;
            public uint BitData;
            //datalist
            public uint[] DataList;
        }
    }
}
