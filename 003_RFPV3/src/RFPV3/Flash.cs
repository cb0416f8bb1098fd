/*
 * Drives flash programming jobs by calling API.Instance in a fixed order and turning its results
 * into messages, dialogs and worker results. WorkThread runs on a BackgroundWorker: it fills a
 * data buffer from program files and option settings, boots and connects to the device, runs the
 * requested operations, disconnects, and reports OK, NG or cancel. Offline sessions (Open in
 * Offline mode, then Close) serve buffer checks, file checksums, external loader lists and device
 * info reads without hardware. Native callbacks turn progress, authentication prompts and driver
 * traffic into messages, dialogs and a log file. Most steps return a uint where 0 means success,
 * and the first nonzero value skips the steps after it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Resources;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using RFPV3.GUI;
using RFPV3.GUI.IDandPwdDlgComponent;
using CaltaTor.FlashProgrammer.Common;

namespace RFPV3
{
    public class Flash
    {
        /// <summary>
        /// Result codes compared against API results. AbortResult makes WorkThread cancel the
        /// worker. FileDataEncryptedResult starts the password prompt in InternalLoadFile.
        /// AreaOverResult is tested after CheckAreaOver in CreateBufferFromFile. ErrorResult is the
        /// failure this class returns from its own checks, such as a missing program file, an
        /// unsupported file type or an index past the end of the unique code range.
        /// </summary>
        private const uint AbortResult = ErrorCodeRFP.RFPERR_CANCEL;
        private const uint ErrorResult = ErrorCodeRFP.RFP_ERR;
        private const uint FileDataEncryptedResult = ErrorCodeRFP.RFPERR_INVALID_PASSWORD;
        private const uint AreaOverResult = ErrorCodeRFP.RFPERR_AREA_OVER;
        /// <summary>
        /// Notice codes that arrive as param1 with callback type 4 in RFP_InformationProc. Each one
        /// maps to exactly one error or warning message, and any other notice value prints nothing.
        /// </summary>
        private const uint DccComInvalidNotice = 0x83000001;
        private const uint DccComValidNotice = 0x83000003;
        private const uint AlreadyConnectedNotice = 0x83000101;

        /// <summary>
        /// The worker running WorkThread. It is set at the start of a job and cleared at its end,
        /// so RFP_InformationProc forwards progress only while a job runs; outside a job it is null
        /// and callbacks report no progress.
        /// </summary>
        BackgroundWorker _backgroundwork = null;
        ResourceManager _res;
        /// <summary>
        /// Callback delegates created once in the constructor and held in fields, so the same
        /// instances are passed to API.Instance.Open and RegisterDrvProc on every call and stay
        /// referenced for as long as this object lives.
        /// </summary>
        API.RFP_IPROC _myIPROC;
        API.RFP_QPROC _myQPROC;
        API.RFP_DPROC _myDPROC;
        /// <summary>
        /// Last 10% step printed in console mode. RFP_InformationProc resets it on each start event
        /// and whenever a progress value is lower than it.
        /// </summary>
        int _consoleProgress = 0;
        /// <summary>
        /// Driver log writer. It is null unless EnableDriverLog succeeded, and RFP_DriverProc
        /// writes nothing while it is null.
        /// </summary>
        StreamWriter _drvlog = null;
        /// <summary>
        /// Set while GetSignatureMessage builds its lines, so the information callback returns at
        /// once without printing messages or reporting progress.
        /// </summary>
        internal bool SuppressInformationEvent = false;
        /// <summary>
        /// Operation back end built with this instance in the constructor; RunFlashOperation and
        /// ShowFileChecksum call every device operation through it.
        /// </summary>
        internal IFlashOperation flashOperation = null;
        private delegate DialogResult DelegateShow(Form dlg);

        [ExcludeFromCodeCoverage]
        protected virtual DialogResult ShowDialogFromThread(Form dlg)
        {
            // Runs the dialog on the main form's thread through Control.Invoke, which blocks the
            // calling worker thread until the dialog closes, so code on the worker gets the user's
            // choice as an ordinary return value.
            return (DialogResult)MainForm.Instance.Invoke(new DelegateShow(ShowDialogInMainForm), dlg);
        }

        [ExcludeFromCodeCoverage]
        internal DialogResult ShowDialogInMainForm(Form dlg)
        {
            return dlg.ShowDialog();
        }

        /// <summary>
        /// When true, OutputMessage drops every message. PrepareDeviceStateTransition sets it only
        /// around its state read and check and restores it in a finally block.
        /// </summary>
        public bool SuppressOutputMessage { get; set; }

        public Flash()
        {
            // Looks up display text by enum name: BootDevice uses it for tool and interface names,
            // RFP_InformationProc for procedure, option and protection names.
            _res = new ResourceManager("RFPV3.Constants", Assembly.GetExecutingAssembly());
            _myIPROC = new API.RFP_IPROC(RFP_InformationProc);
            _myQPROC = new API.RFP_QPROC(RFP_QueryProc);
            _myDPROC = new API.RFP_DPROC(RFP_DriverProc);
            flashOperation = new FlashOperation(this);
        }

        private static Flash _instance = null;

        public static Flash Instance
        {
            get
            {
                // Creates the shared instance on first access. InstanceTest reads or replaces the
                // same field without creating anything, and a value set there is what Instance
                // returns afterwards.
                if (_instance == null)
                {
                    _instance = new Flash();
                }
                return _instance;
            }
        }

        public static Flash InstanceTest
        {
            get
            {
                return _instance;
            }
            set
            {
                _instance = value;
            }
        }

        public void OutputMessage(string message, Constants.MessageMode mode = Constants.MessageMode.Normal)
        {
            if (SuppressOutputMessage)
            {
                return;
            }

            // Every message goes to the main form's message view with its mode, so each caller
            // picks Normal, Warn or Error; nothing is written while SuppressOutputMessage is set.
            MainForm.Instance.MessageUpdate(message, mode);
        }

        public void OutputMessageById(ErrorMessageType messageType, string additionalMessage = "")
        {
            // Builds 'Title: Message' from the localized text for the error type and prints it in
            // Error mode. additionalMessage is passed into the lookup, and callers here pass file
            // paths or exception text.
            LocalizeMessage.DialogMessageInfo message = LocalizeMessage.GetMessage(messageType, additionalMessage);
            string typeMessage = message.Title + ": " + message.Message;
            OutputMessage(typeMessage, Constants.MessageMode.Error);
        }

        public void OutputMessageById(WarningMessageType messageType)
        {
            // Same 'Title: Message' shape as the error overload, printed in Warn mode, with no
            // extra text passed to the lookup.
            LocalizeMessage.DialogMessageInfo message = LocalizeMessage.GetMessage(messageType, "", false);
            string typeMessage = message.Title + ": " + message.Message;
            OutputMessage(typeMessage, Constants.MessageMode.Warn);
        }

        public void WorkThread(object sender, DoWorkEventArgs e)
        {
            // A nonzero LangCode sets both cultures of the worker thread, so resource strings and
            // number formatting on this thread follow the chosen language instead of the thread's
            // default culture.
            if (CUI.Instance.LangCode != 0)
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo((int)CUI.Instance.LangCode);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo((int)CUI.Instance.LangCode);
            }

            // Stored for RFP_InformationProc, which reports progress through it while this job
            // runs and stops once it is cleared at the end.
            _backgroundwork = (BackgroundWorker)sender;
            var operationList = (List<Constants.OperationType>)e.Argument;
            var skipAlOperations = new []
            {
                Constants.OperationType.Initialize,
                Constants.OperationType.Signature,
                Constants.OperationType.TransitState,
            };
            // Authentication-level flags are left out only when the job is exactly one operation
            // and that operation is Initialize, Signature or TransitState. For example [Signature]
            // gives true, while [Signature, Program] or [Program] gives false. BootDevice then
            // skips the AL1 and AL2 connect options.
            bool skipAL = operationList.Count == 1 && operationList.Any(s => s.IsAny(skipAlOperations));

            uint func;
            // Errors left from an earlier job are cleared, so the NG report at the end lists only
            // the errors collected during this job.
            API.Instance.ErrorMsgList.Clear();

            // Create_New only queries the device and writes a new parameter file; it creates no
            // buffer, loads no files and runs no operations.
            if (operationList[0] == Constants.OperationType.Create_New)
            {
                func = ConnectQuery();
            }
            else
            {
                // Every other job fills the buffer before touching hardware: program files first,
                // then option values from the GUI, so a bad file or option fails the job before
                // the device is connected.
                func = API.Instance.CreateHex();
                bool isImageFile = ProjectData.Instance.OperationTab.IsImageFileSelected;
                if (func == 0)
                {
                    // Files are loaded only when the operation list needs them; passing true also
                    // writes the next unique code into the buffer after the files.
                    if (ProjectData.Instance.ProgramFileRequired(operationList))
                    {
                        func = CreateBufferFromFile(true);
                    }
                    // Option values from the GUI go into the buffer only for Program_Option or
                    // Verify_Option, and never when an image file is selected.
                    if (!isImageFile && func == 0)
                    {
                        if (operationList.Contains(Constants.OperationType.Program_Option) ||
                            operationList.Contains(Constants.OperationType.Verify_Option))
                        {
                            func = CreateBufferFromGUI();
                        }
                    }
                }
                // Each later step runs only while func is still 0, so the first failure skips
                // connection, state transition and operations, and its code becomes the job
                // result.
                if (func == 0)
                {
                    func = ConnectDevice(skipAL);
                }
                if (func == 0)
                {
                    func = PrepareDeviceStateTransition(operationList);
                }
                if (func == 0)
                {
                    func = RunFlashOperation(operationList, isImageFile);
                }
                // On success the device is closed with the configured reset pin level, and read
                // data is saved only after that close succeeds. On any failure it is closed with
                // Close(0), even when the failure happened before the device was opened.
                if (func == 0)
                {
                    func = DisconnectDevice(true);

                    if (func == 0)
                    {
                        if(operationList.Contains(Constants.OperationType.Read_Memory))
                        {
                            func = SaveFile();
                        }
                    }
                }
                else
                {
                    DisconnectDevice(false);
                }
                // The buffer created by CreateHex is deleted on every path of this branch, whether
                // the job succeeded or not.
                API.Instance.DeleteHex();
                if (func == 0)
                {
                    // The unique code index advances only after a successful job that included
                    // Program, so a failed or program-less job reuses the same index next time.
                    if (operationList.Contains(Constants.OperationType.Program))
                    {
                        UCP_UpdateIndex();
                    }
                }
            }

            // Result mapping: AbortResult cancels the worker, 0 gives 'OK', and any other value
            // prints each collected API error with its extra lines and gives 'NG'.
            if (func == AbortResult)
            {
                e.Cancel = true;
            }
            else if (func == 0)
            {
                e.Result = "OK";
            }
            else
            {
                foreach (API.MessageData data in API.Instance.ErrorMsgList)
                {
                    OutputMessage(data.ErrorMessage, Constants.MessageMode.Error);
                    if (data.HasAdditionalMessage)
                    {
                        // Additional text is split into lines, joined again with CRLF, and
                        // followed by one more CRLF so the next message starts on a new line.
                        OutputMessage(string.Join("\r\n", data.AdditionalMessage.SplitToLines()) + "\r\n", Constants.MessageMode.Normal);
                    }
                }
                e.Result = "NG";
            }

            // Cleared so callbacks arriving after this job do not report progress to a finished
            // worker.
            _backgroundwork = null;
        }

        /// <summary>
        /// Runs single-step operations in list order, then at most one AutoProcedure call for all
        /// erase, program, verify, option and checksum flags together, then ReadModifyWrite. Each
        /// call overwrites result.Result, so the returned value comes from the last step that ran.
        /// An InvalidOperationException raised during any step skips the rest and returns whatever
        /// was stored last.
        /// </summary>
        internal uint RunFlashOperation(List<Constants.OperationType> operationList, bool isImageFile)
        {
            var result = new APIResultException();

            try
            {
                bool isErase, isProgram, isVerify, isProgramOption, isVerifyOption, isChecksum;

                foreach (Constants.OperationType operationType in operationList)
                {
                    switch (operationType)
                    {
                        case Constants.OperationType.Signature:
                            result.Result = flashOperation.Signature();
                            break;
                        case Constants.OperationType.Read_Memory:
                            result.Result = flashOperation.ReadMemory();
                            break;
                        case Constants.OperationType.Read_BlockInfo:
                            result.Result = flashOperation.ReadBlockInfo();
                            break;
                        case Constants.OperationType.Read_Option:
                            result.Result = flashOperation.ReadDeviceInfo();
                            break;
                        case Constants.OperationType.Blank_Check:
                            bool blank;
                            result.Result = flashOperation.BlankCheck(out blank);
                            // In silent mode the blank check also fails when its outcome differs
                            // from CheckNotblank. With CheckNotblank false, a blank device passes
                            // (false != false is false), while a non-blank one gives true != false
                            // and the result becomes ErrorResult.
                            if (CUI.Instance.IsSilentMode && CUI.Instance.CheckNotblank != !blank)
                            {
                                result.Result = ErrorResult;
                            }
                            break;
                        case Constants.OperationType.SWAS_Recover:
                            result.Result = flashOperation.SWASRecover();
                            break;
                        case Constants.OperationType.Initialize:
                            result.Result = flashOperation.EraseChip();
                            break;
                        case Constants.OperationType.TransitState:
                            result.Result = flashOperation.TransitState(TempData.Instance.TransitState, TempData.Instance.UseUniqueID);
                            break;
                    }
                }

                isErase = operationList.Contains(Constants.OperationType.Erase);
                isProgram = operationList.Contains(Constants.OperationType.Program);
                isVerify = operationList.Contains(Constants.OperationType.Verify);
                isProgramOption = operationList.Contains(Constants.OperationType.Program_Option);
                isVerifyOption = operationList.Contains(Constants.OperationType.Verify_Option);
                bool isReadModifyWrite = operationList.Contains(Constants.OperationType.ReadModifyWrite);
                isChecksum = operationList.Contains(Constants.OperationType.Checksum);

                // Erase, Program, Verify, the option variants and Checksum are not handled in the
                // switch; they are gathered here so the device gets one combined procedure instead
                // of separate calls.
                bool isFlashingOperation = isErase || isProgram || isVerify || isProgramOption || isVerifyOption || isChecksum;
                // Programming an image file also programs option data, so isProgramOption is
                // forced on. This happens after isFlashingOperation is computed, which already
                // covers isProgram.
                if (isProgram && isImageFile)
                {
                    isProgramOption = true;
                }
                if (isFlashingOperation)
                {
                    result.Result = flashOperation.AutoProcedure(isErase, isProgram,
                                                          isVerify, isProgramOption, isVerifyOption,
                                                          isChecksum, isImageFile);
                }

                // ReadModifyWrite runs after AutoProcedure, and its result replaces the earlier
                // one.
                if (isReadModifyWrite)
                {
                    result.Result = flashOperation.ReadModifyWrite(CUI.Instance.ReadModifyWrite);
                }
            }
            catch (InvalidOperationException)
            {
                // Ignore
            }

            return result.Result;
        }

        internal uint InternalLoadFile(string filePath, uint offsetAddress)
        {
            // Reads size and CRC before loading so the load message can show the CRC, then loads
            // the file with at most one retry after a password prompt.
            uint api_result;
            uint file_size, file_crc;
            api_result = API.Instance.GetFileInfo(filePath, out file_size, out file_crc);
            if (api_result != 0)
            {
                return api_result;
            }
            // Offset text appears only for a nonzero offset: 0x8000 gives ' Offset=00008000'. The
            // CRC always prints as eight hex digits, e.g. ' CRC-32=0000ABCD'.
            string offset = offsetAddress != 0 ? " Offset=" + string.Format("{0:X8}", offsetAddress) : "";
            string crc = " CRC-32=" + string.Format("{0:X8}", file_crc);
            OutputMessage(string.Format(Properties.Resources.LoadFile, filePath) + offset + crc);

            bool isRetry = false;
            // Password loop: any stored password is set before each load. A
            // FileDataEncryptedResult on the first attempt clears the error list and asks for a
            // password; OK retries once. Any other result, a second failure or a cancelled dialog
            // ends the loop and returns the last load result.
            while (true)
            {
                //Set file password
                byte[] passwordData;
                FilePassword.GetPasswordData(out passwordData);
                if (passwordData.Length > 0)
                {
                    API.Instance.SetPassword(passwordData);
                    FilePassword.ClearData(passwordData);
                }

                //Load file
                api_result = API.Instance.LoadFile(filePath, offsetAddress, 0);
                if (isRetry || api_result != FileDataEncryptedResult)
                {
                    break;
                }
                // Cleared so the encrypted-file error is not listed in the NG report if the retry
                // with the entered password succeeds.
                API.Instance.ErrorMsgList.Clear();
                FilePasswordDlg dlg = new FilePasswordDlg(FilePasswordDlg.DialogMode.Input);
                if(ShowDialogFromThread(dlg) != DialogResult.OK)
                {
                    break;
                }                
                isRetry = true;
            }
            return api_result;
        }

        internal uint InternalLoadBinaryFile(string filePath, uint offsetAddress)
        {
            uint file_size, file_crc;
            uint api_result = API.Instance.GetFileInfo(filePath, out file_size, out file_crc);
            if (api_result != 0)
            {
                return api_result;
            }

            string crc = " CRC-32=" + string.Format("{0:X8}", file_crc);
            // Binary loads print path and address together, e.g. 'app.bin/00010000' plus the CRC,
            // and pass RFLG_OVERWRITE to LoadBinary with that address.
            OutputMessage(string.Format(Properties.Resources.LoadFile, filePath + string.Format("/{0:X8}", offsetAddress)) + crc);
            api_result = API.Instance.LoadBinary(offsetAddress, filePath, TypeCodeRFP.RFLG_OVERWRITE);
            return api_result;
        }

        internal uint InternalLoadUserKeys(string filePath, uint address)
        {
            // No size or CRC is read for user key files; only the path and address are printed
            // before LoadUserKey.
            OutputMessage(string.Format(Properties.Resources.LoadFile, filePath + string.Format("/{0:X8}", address)));
            return API.Instance.LoadUserKey(address, filePath);
        }

        internal uint LoadProgramFiles()
        {
            uint api_result = 0;
            bool filedata = false;

            // A pre-check over all files: a single secure-factory or user-key file that the device
            // does not support fails the whole load with ProgramFileIgnored before any file is
            // read.
            foreach (ProjectData.ProgramFileInfo file in ProjectData.Instance.OperationTab.ProgramFiles)
            {
                if ((!ProjectData.Instance.DeviceInfo.IsSupportedSecureFactory && file.FileType.IsSecureFactoryFileType()) ||
                    (!ProjectData.Instance.DeviceInfo.IsSupportedUserKey && file.FileType.IsUserKeyFile()))
                {
                    OutputMessageById(ErrorMessageType.ProgramFileIgnored, file.FilePath);
                    return ErrorResult;
                }
            }

            // Files load grouped by type, hex first, then binary, then user keys, regardless of
            // their order in ProgramFiles. The first failing file ends the load with its result,
            // leaving the files after it unloaded.
            foreach (ProjectData.ProgramFileInfo file in ProjectData.Instance.OperationTab.ProgramFiles.Where(s => s.FileType.IsHexFile()))
            {
                filedata = true;
                api_result = InternalLoadFile(file.FilePath.GetAbsolutePath(), file.Address);
                if (api_result != 0)
                {
                    return api_result;
                }
            }
            foreach (ProjectData.ProgramFileInfo file in ProjectData.Instance.OperationTab.ProgramFiles.Where(s => s.FileType.IsBinaryFile()))
            {
                filedata = true;
                api_result = InternalLoadBinaryFile(file.FilePath.GetAbsolutePath(), file.Address);
                if (api_result != 0)
                {
                    return api_result;
                }
            }
            foreach (ProjectData.ProgramFileInfo file in ProjectData.Instance.OperationTab.ProgramFiles.Where(s => s.FileType.IsUserKeyFile()))
            {
                filedata = true;
                api_result = InternalLoadUserKeys(file.FilePath.GetAbsolutePath(), file.Address);
                if (api_result != 0)
                {
                    return api_result;
                }
            }

            // filedata stays false when the list is empty or holds no hex, binary or user key
            // file, which is reported as no program file specified.
            if (!filedata)
            {
                OutputMessageById(ErrorMessageType.ProgramFileNotSpecified);
                return ErrorResult;
            }
            return api_result;
        }

        /// <summary>
        /// Fills the buffer from the files and, with ucp_enable, the next unique code, then opens
        /// an offline session only to run CheckAreaOver against the loaded data.
        /// </summary>
        internal uint CreateBufferFromFile(bool ucp_enable)
        {
            uint api_result;
            api_result = LoadProgramFiles();
            if (ucp_enable && api_result == 0)
            {
                api_result = UCP_LoadData();
            }
            if (api_result == 0)
            {
                api_result = OpenOfflineSession(true);
                if (api_result == 0)
                {
                    api_result = API.Instance.CheckAreaOver();
                }
                // Area overrun: the API's own text is printed first, then the AreaOverError
                // setting decides whether the job fails with an error or continues with a warning
                // and result 0. GetLastErrorMsg also clears the error list, so this message is not
                // listed again by WorkThread.
                if (api_result == AreaOverResult)
                {
                    OutputMessage(GetLastErrorMsg());
                    if (ProjectData.Instance.OperationSettingTab.AreaOverError)
                    {
                        OutputMessageById(ErrorMessageType.AreaOver);
                    }
                    else
                    {
                        OutputMessageById(WarningMessageType.AreaOver);
                        api_result = 0;
                    }
                }
                // Closed even when opening the session failed, so no offline session outlives this
                // method.
                CloseOfflineSession();
            }
            return api_result;
        }

        /// <summary>
        /// Writes each enabled option from DeviceOptionTab into the buffer in a fixed order. Most
        /// steps run only while api_result is still 0, so the first failure skips the rest and is
        /// returned. An RPD file that cannot be read returns ErrorResult at once.
        /// </summary>
        internal uint CreateBufferFromGUI()
        {
            uint api_result = 0;
            List<byte> areaList;

            if (ProjectData.Instance.DeviceOptionTab.SetLockbit)
            {
                var blockList = new List<byte>();
                // Converts the selected block numbers into the byte list SetOption takes, with the
                // list count as the size argument; the OTP and access window steps below do the
                // same.
                Utility.GetBlockAddrList(ProjectData.Instance.BlockSettingTab.ListLockbit, ProjectData.Instance.DeviceInfo.ListBlock, ref blockList);
                api_result = API.Instance.SetOption(Constants.AL_AreaOption | (uint)Constants.OptionDataType.SET_LOCKBIT, (uint)blockList.Count, blockList.ToArray());
            }
            if (api_result == 0 && ProjectData.Instance.DeviceOptionTab.SetOTP)
            {
                var blockList = new List<byte>();
                Utility.GetBlockAddrList(ProjectData.Instance.BlockSettingTab.ListOTP, ProjectData.Instance.DeviceInfo.ListBlock, ref blockList);
                api_result = API.Instance.SetOption(Constants.AL_AreaOption | (uint)Constants.OptionDataType.SET_OTP, (uint)blockList.Count, blockList.ToArray());
            }
            if (api_result == 0 && ProjectData.Instance.DeviceOptionTab.SetAW)
            {
                areaList = new List<byte>();
                Utility.GetBlockAddrList(ProjectData.Instance.BlockSettingTab.ListAW, ProjectData.Instance.DeviceInfo.ListBlock, ref areaList);
                api_result = API.Instance.SetOption(Constants.AL_AreaOption | (uint)Constants.OptionDataType.SET_ACCESSWIN, (uint)areaList.Count, areaList.ToArray());
                // Access window control: for IsRL78_C, 0x02 marks Inside and 0x01 disables
                // rewriting, so both give 0x03. Devices with HasGenericAccessWindowProtection get
                // only the 0x01 bit. Both are sent only after the window itself was accepted.
                if (api_result == 0 && ProjectData.Instance.IsRL78_C())
                {
                    uint aw_data = 0;
                    if (ProjectData.Instance.DeviceOptionTab.OperationAW == Constants.AccessWindowControlType.Inside)
                    {
                        aw_data |= 0x02;
                    }
                    if (ProjectData.Instance.DeviceOptionTab.DisableRewritingAW)
                    {
                        aw_data |= 0x01;
                    }
                    api_result = API.Instance.SetOptionUInt(Constants.AL_AreaOption | (uint)Constants.OptionDataType.RFLG_MEM_SETTING_AW, aw_data);
                }
                else if (api_result == 0 && ProjectData.Instance.DeviceInfo.HasGenericAccessWindowProtection)
                {
                    uint aw_data = 0;
                    if (ProjectData.Instance.DeviceOptionTab.DisableRewritingAW)
                    {
                        aw_data |= 0x01;
                    }
                    api_result = API.Instance.SetOptionUInt(Constants.AL_AreaOption | (uint)Constants.OptionDataType.RFLG_MEM_SETTING_AW, aw_data);
                }
            }
            if (api_result == 0 && ProjectData.Instance.DeviceOptionTab.SetRP)
            {
                uint[] value = new uint[2];
                // A start or end of -1 sends uint.MaxValue for both bounds. Otherwise the start
                // address of the start block and the end address of the end block are sent, and
                // First requires a block with each Num to exist in ListBlock.
                if (ProjectData.Instance.DeviceOptionTab.StartRP == -1 || ProjectData.Instance.DeviceOptionTab.EndRP == -1)
                {
                    value[0] = uint.MaxValue;
                    value[1] = uint.MaxValue;
                }
                else
                {
                    value[0] = ProjectData.Instance.DeviceInfo.ListBlock.First(b => b.Num == ProjectData.Instance.DeviceOptionTab.StartRP).StartAddress;
                    value[1] = ProjectData.Instance.DeviceInfo.ListBlock.First(b => b.Num == ProjectData.Instance.DeviceOptionTab.EndRP).EndAddress;
                }
                api_result = API.Instance.SetOptionUInt(Constants.AL_ProtectOption | (uint)Constants.ProtectDataType.RFLG_MEM_SETTING_RP, value);
                if (api_result == 0)
                {
                    // The write-enable flag for the protection range is sent as 1 or 0 only after
                    // the range itself was accepted.
                    uint data = (ProjectData.Instance.DeviceOptionTab.DisableRewritingRP) ? (uint)1 : 0;
                    api_result = API.Instance.SetOptionUInt(Constants.AL_ProtectOption | (uint)Constants.ProtectDataType.RFLG_MEM_SETTING_RP_WREN, data);
                }
            }
            if (api_result == 0 && ProjectData.Instance.DeviceOptionTab.SetExtraOption)
            {
                // ExtraOption hex text is sent with a fixed size argument of 13, the byte length
                // InitProjectIDCode fills it to when blank (26 'F' characters).
                api_result = API.Instance.SetOption(Constants.AL_ProtectOption | (uint)Constants.ProtectDataType.RFLG_MEM_SETTING_EXTRAOPTION, 13, ProjectData.Instance.DeviceOptionTab.ExtraOption.ConvertStringToByteArray());
                if (api_result == 0)
                {
                    uint protect = ProjectData.Instance.DeviceOptionTab.ExtraOptionProtect ? (uint)1 : 0;
                    api_result = API.Instance.SetOptionUInt(Constants.AL_ProtectOption | (uint)Constants.ProtectDataType.RFLG_MEM_SETTING_EXTRAOPTION_WREN, protect);
                }
            }
            // The OPBT list is converted to bytes even when SetOPBT is off. The first part goes to
            // SET_OPBT with opbt_size as its size; the extended part is taken from the same list
            // starting at index 32.
            List<byte> databyte = ProjectData.Instance.DeviceOptionTab.ListOPBT.GetByteListFromUintList();
            if (api_result == 0 && ProjectData.Instance.DeviceOptionTab.SetOPBT)
            {
                if (ProjectData.Instance.DeviceInfo.DeviceInfo.opbt_size != 0)
                {
                    api_result = API.Instance.SetOption(Constants.AL_AreaOption | (uint)Constants.OptionDataType.SET_OPBT, ProjectData.Instance.DeviceInfo.DeviceInfo.opbt_size, databyte.ToArray());
                }
            }
            if (api_result == 0 && ProjectData.Instance.DeviceOptionTab.SetOPBT)
            {
                // Extended OPBT is written only when the device reports a nonzero opbtex_size and
                // EnableExtendOPBT is on; GetRange needs the list to hold at least 32 +
                // opbtex_size bytes.
                if (ProjectData.Instance.DeviceInfo.DeviceInfo.opbtex_size != 0 && ProjectData.Instance.DeviceOptionTab.EnableExtendOPBT)
                {
                    List<byte> exdata = databyte.GetRange(32, (int)ProjectData.Instance.DeviceInfo.DeviceInfo.opbtex_size);
                    api_result = API.Instance.SetOption(Constants.AL_AreaOption | (uint)Constants.OptionDataType.SET_OPBTEX, ProjectData.Instance.DeviceInfo.DeviceInfo.opbtex_size, exdata.ToArray());
                }
            }

            if (api_result == 0)
            {
                // Builds one security flag word and writes it only if ICUS, security or serial
                // programming disable is set. The per-command disable bits are added only in Full
                // security mode or on IsRL78_C devices; IDAuthen mode adds just its own bit.
                if (ProjectData.Instance.DeviceOptionTab.SetICUS ||
                    ProjectData.Instance.DeviceOptionTab.SetSecurity ||
                    ProjectData.Instance.DeviceOptionTab.SetDisableSerialProgram)
                {
                    uint flagval = 0;
                    if (ProjectData.Instance.DeviceOptionTab.SetICUS)
                    {
                        flagval |= (uint)Constants.OptionData.SECURITY_SETTING_ICUS;
                    }
                    if (ProjectData.Instance.DeviceOptionTab.SetSecurity)
                    {
                        if (ProjectData.Instance.DeviceOptionTab.SecurityMode == Constants.SecurityModeType.IDAuthen)
                        {
                            flagval |= (uint)Constants.OptionData.SECURITY_SETTING_ID_AUTHEN;
                        }
                        if (ProjectData.Instance.DeviceOptionTab.SecurityMode == Constants.SecurityModeType.Full || ProjectData.Instance.IsRL78_C())
                        {
                            if (ProjectData.Instance.DeviceOptionTab.DisableReadCmd)
                            {
                                flagval |= (uint)Constants.OptionData.SECURITY_SETTING_DIS_READ;
                            }
                            if (ProjectData.Instance.DeviceOptionTab.DisableEraseCmd)
                            {
                                flagval |= (uint)Constants.OptionData.SECURITY_SETTING_DIS_ERASE;
                            }
                            if (ProjectData.Instance.DeviceOptionTab.DisableProgramCmd)
                            {
                                flagval |= (uint)Constants.OptionData.SECURITY_SETTING_DIS_PROGRAM;
                            }
                            if (ProjectData.Instance.DeviceOptionTab.DisableBootProgram)
                            {
                                flagval |= (uint)Constants.OptionData.SECURITY_SETTING_DIS_BOOTPROG;
                            }
                            if (ProjectData.Instance.DeviceOptionTab.DisableInitCmd)
                            {
                                flagval |= (uint)Constants.OptionData.SECURITY_SETTING_DIS_INIT;
                            }
                            if (ProjectData.Instance.DeviceOptionTab.DisableTestMode)
                            {
                                flagval |= (uint)Constants.OptionData.SECURITY_SETTING_DIS_TEST;
                            }
                            if (ProjectData.Instance.DeviceOptionTab.DisableAuthenticationAL1)
                            {
                                flagval |= (uint)Constants.OptionData.SECCURITY_SETTING_DIS_AUTHEN_AL1;
                            }
                            if (ProjectData.Instance.DeviceOptionTab.DisableAuthenticationAL2)
                            {
                                flagval |= (uint)Constants.OptionData.SECCURITY_SETTING_DIS_AUTHEN_AL2;
                            }
                            if (ProjectData.Instance.DeviceOptionTab.DisableLockBootTransition)
                            {
                                flagval |= (uint)Constants.OptionData.SECCURITY_SETTING_LOCK_BOOT_TRANSITION;
                            }
                        }
                    }
                    if (ProjectData.Instance.DeviceOptionTab.SetDisableSerialProgram)
                    {
                        flagval |= (uint)Constants.OptionData.SECURITY_SETTING_SERIAL_PROG;
                    }
                    api_result = API.Instance.SetOptionUInt(Constants.AL_ProtectOption | (uint)Constants.ProtectDataType.RFLG_MEM_SETTING_SECURITY, flagval);
                }
            }
            if (api_result == 0 && ProjectData.Instance.DeviceOptionTab.SetBTBLS)
            {
                // BTBLS is sent as one byte, and its write-enable flag follows only if that
                // succeeded.
                api_result = API.Instance.SetOption(Constants.AL_ProtectOption | (uint)Constants.ProtectDataType.RFLG_MEM_SETTING_BTBLS, 1, ProjectData.Instance.DeviceOptionTab.BTBLS.ConvertStringToByteArray());
                if (api_result == 0)
                {
                    uint protect = ProjectData.Instance.DeviceOptionTab.BTBLSProtect ? (uint)1 : 0;
                    api_result = API.Instance.SetOptionUInt(Constants.AL_ProtectOption | (uint)Constants.ProtectDataType.RFLG_MEM_SETTING_BTBLS_WREN, protect);
                }
            }
            // ID code and both flash passwords are sent with the sizes the device reported; a size
            // of 0 skips that item.
            if (ProjectData.Instance.DeviceOptionTab.SetIDandPWD)
            {
                if (ProjectData.Instance.DeviceInfo.IDSize > 0)
                {
                    if (api_result == 0)
                    {
                        api_result = API.Instance.SetOption(Constants.AL_ProtectOption | (uint)Constants.ProtectDataType.RFLG_MEM_SETTING_SETIDCODE, (uint)ProjectData.Instance.DeviceInfo.IDSize, ProjectData.Instance.DeviceOptionTab.IdCode.ConvertStringToByteArray());
                    }
                }
                if (ProjectData.Instance.DeviceInfo.PasswordSize > 0)
                {
                    if (api_result == 0)
                    {
                        api_result = API.Instance.SetOption(Constants.AL_ProtectOption | (uint)Constants.ProtectDataType.RFLG_MEM_SETTING_CODEFLASH_PWD, (uint)ProjectData.Instance.DeviceInfo.PasswordSize, ProjectData.Instance.DeviceOptionTab.CodeFlashPWD.ConvertStringToByteArray());
                    }
                    if (api_result == 0)
                    {
                        api_result = API.Instance.SetOption(Constants.AL_ProtectOption | (uint)Constants.ProtectDataType.RFLG_MEM_SETTING_DATAFLASH_PWD, (uint)ProjectData.Instance.DeviceInfo.PasswordSize, ProjectData.Instance.DeviceOptionTab.DataFlashPWD.ConvertStringToByteArray());
                    }
                }
            }
            if (api_result == 0 && ProjectData.Instance.DeviceOptionTab.SetState)
            {
                api_result = API.Instance.SetOptionUInt(Constants.AL_ProtectOption | (uint)Constants.ProtectDataType.RFLG_MEM_SETTING_STATE,
                                               (uint)ProjectData.Instance.DeviceOptionTab.State);
            }

            // Keys are handled only when the device reports a key size and SetDLMKeys is on.
            // Devices that accept only direct input get hex strings; others load key files by
            // absolute path and print each path. Blank or whitespace entries are skipped.
            if (ProjectData.Instance.DeviceInfo.DeviceInfo.key_size != 0 && ProjectData.Instance.DeviceOptionTab.SetDLMKeys)
            {
                if (ProjectData.Instance.DeviceInfo.IsOnlySupportsDirectKeyInput)
                {
                    if (api_result == 0 && !string.IsNullOrWhiteSpace(ProjectData.Instance.DeviceOptionTab.KeySECDBG_Hex))
                    {
                        api_result = API.Instance.SetOption(Constants.AL_ProtectOption | (uint)Constants.ProtectDataType.RFLG_MEM_KEY_SECKEY, ProjectData.Instance.DeviceOptionTab.KeySECDBG_Hex.ConvertStringToByteArray());
                    }
                    if (api_result == 0 && !string.IsNullOrWhiteSpace(ProjectData.Instance.DeviceOptionTab.KeyNONSECDBG_Hex))
                    {
                        api_result = API.Instance.SetOption(Constants.AL_ProtectOption | (uint)Constants.ProtectDataType.RFLG_MEM_KEY_NONSECKEY, ProjectData.Instance.DeviceOptionTab.KeyNONSECDBG_Hex.ConvertStringToByteArray());
                    }
                    if (api_result == 0 && !string.IsNullOrWhiteSpace(ProjectData.Instance.DeviceOptionTab.KeyRMA_Hex))
                    {
                        api_result = API.Instance.SetOption(Constants.AL_ProtectOption | (uint)Constants.ProtectDataType.RFLG_MEM_KEY_USER, ProjectData.Instance.DeviceOptionTab.KeyRMA_Hex.ConvertStringToByteArray());
                    }
                }
                else
                {
                    if (api_result == 0 && !string.IsNullOrWhiteSpace(ProjectData.Instance.DeviceOptionTab.KeySECDBG))
                    {
                        string filePath = ProjectData.Instance.DeviceOptionTab.KeySECDBG.GetAbsolutePath();
                        OutputMessage(string.Format(Properties.Resources.LoadFile, filePath));
                        api_result = API.Instance.LoadKey(API.LoadKeyType.SecKey, filePath);
                    }
                    if (api_result == 0 && !string.IsNullOrWhiteSpace(ProjectData.Instance.DeviceOptionTab.KeyNONSECDBG))
                    {
                        string filePath = ProjectData.Instance.DeviceOptionTab.KeyNONSECDBG.GetAbsolutePath();
                        OutputMessage(string.Format(Properties.Resources.LoadFile, filePath));
                        api_result = API.Instance.LoadKey(API.LoadKeyType.NonSecKey, filePath);
                    }
                    if (api_result == 0 && !string.IsNullOrWhiteSpace(ProjectData.Instance.DeviceOptionTab.KeyRMA))
                    {
                        string filePath = ProjectData.Instance.DeviceOptionTab.KeyRMA.GetAbsolutePath();
                        OutputMessage(string.Format(Properties.Resources.LoadFile, filePath));
                        api_result = API.Instance.LoadKey(API.LoadKeyType.RMAKey, filePath);
                    }
                    if (api_result == 0 && !string.IsNullOrWhiteSpace(ProjectData.Instance.DeviceOptionTab.KeyAL1))
                    {
                        string filePath = ProjectData.Instance.DeviceOptionTab.KeyAL1.GetAbsolutePath();
                        OutputMessage(string.Format(Properties.Resources.LoadFile, filePath));
                        api_result = API.Instance.LoadKey(API.LoadKeyType.AL1Key, filePath);
                    }
                    if (api_result == 0 && !string.IsNullOrWhiteSpace(ProjectData.Instance.DeviceOptionTab.KeyAL2))
                    {
                        string filePath = ProjectData.Instance.DeviceOptionTab.KeyAL2.GetAbsolutePath();
                        OutputMessage(string.Format(Properties.Resources.LoadFile, filePath));
                        api_result = API.Instance.LoadKey(API.LoadKeyType.AL2Key, filePath);
                    }
                }
            }
            if (api_result == 0 && ProjectData.Instance.DeviceOptionTab.SetBoundary)
            {
                uint[] boundaryValues;
                // Boundary values come from an RPD file (six values), from six GUI fields on
                // IsRCarW1x devices, or from five GUI fields otherwise.
                if (ProjectData.Instance.DeviceOptionTab.UseRpdFile)
                {
                    OutputMessage(string.Format(Properties.Resources.LoadFile, ProjectData.Instance.DeviceOptionTab.RpdFile));
                    if (!LoadRpdFile(ProjectData.Instance.DeviceOptionTab.RpdFile.GetAbsolutePath(), out boundaryValues))
                    {
                        return ErrorResult;
                    }
                }
                else if (ProjectData.Instance.DeviceInfo.IsRCarW1x)
                {
                    boundaryValues = new uint[]
                    {
                        (uint)ProjectData.Instance.DeviceOptionTab.BoundaryCFS,
                        (uint)ProjectData.Instance.DeviceOptionTab.BoundaryCFNSC,
                        (uint)ProjectData.Instance.DeviceOptionTab.BoundaryDFS,
                        (uint)ProjectData.Instance.DeviceOptionTab.BoundarySRS,
                        (uint)ProjectData.Instance.DeviceOptionTab.BoundarySRNSC,
                        (uint)ProjectData.Instance.DeviceOptionTab.BoundaryDSA,
                    };
                }
                else
                {
                    boundaryValues = new uint[]
                    {
                        (uint)ProjectData.Instance.DeviceOptionTab.BoundaryCFS,
                        (uint)ProjectData.Instance.DeviceOptionTab.BoundaryCFNSC,
                        (uint)ProjectData.Instance.DeviceOptionTab.BoundaryDFS,
                        (uint)ProjectData.Instance.DeviceOptionTab.BoundarySRS,
                        (uint)ProjectData.Instance.DeviceOptionTab.BoundarySRNSC
                    };
                }
                api_result = API.Instance.SetOptionUInt(Constants.AL_ProtectOption | (uint)Constants.ProtectDataType.RFLG_MEM_SETTING_BOUNDARY,
                                                        boundaryValues);
            }
            if (api_result == 0 && ProjectData.Instance.DeviceOptionTab.SetAntiRollbackConfig)
            {
                api_result = API.Instance.SetOptionUInt(Constants.AL_ProtectOption | (uint)Constants.ProtectDataType.RFLG_MEM_SETTING_ANTI_ROLLBACK_CONFIG,
                                              ProjectData.Instance.DeviceOptionTab.AntiRollbackUIntValue);
            }
            if (api_result == 0 && ProjectData.Instance.DeviceOptionTab.SetLockBitOption)
            {
                api_result = API.Instance.SetOption(Constants.AL_ProtectOption | (uint)Constants.ProtectDataType.RFLG_MEM_LOCKBIT_OPTION, 18, ProjectData.Instance.DeviceOptionTab.LockBitOption.ConvertStringToByteArray());
            }

            // Each non-blank OEM root key path is loaded in order 0 to 3, then the protect flag is
            // written as RFLG_MEM_OEMROOTKEY_PROTECT or 0.
            if (ProjectData.Instance.DeviceOptionTab.SetOemRootPublicKey)
            {
                if (api_result == 0 && !string.IsNullOrWhiteSpace(ProjectData.Instance.DeviceOptionTab.OemRootPublicKey0))
                {
                    string filePath = ProjectData.Instance.DeviceOptionTab.OemRootPublicKey0.GetAbsolutePath();
                    OutputMessage(string.Format(Properties.Resources.LoadFile, filePath));
                    api_result = API.Instance.LoadKey(API.LoadKeyType.OemRootKey0, filePath);
                }
                if (api_result == 0 && !string.IsNullOrWhiteSpace(ProjectData.Instance.DeviceOptionTab.OemRootPublicKey1))
                {
                    string filePath = ProjectData.Instance.DeviceOptionTab.OemRootPublicKey1.GetAbsolutePath();
                    OutputMessage(string.Format(Properties.Resources.LoadFile, filePath));
                    api_result = API.Instance.LoadKey(API.LoadKeyType.OemRootKey1, filePath);
                }
                if (api_result == 0 && !string.IsNullOrWhiteSpace(ProjectData.Instance.DeviceOptionTab.OemRootPublicKey2))
                {
                    string filePath = ProjectData.Instance.DeviceOptionTab.OemRootPublicKey2.GetAbsolutePath();
                    OutputMessage(string.Format(Properties.Resources.LoadFile, filePath));
                    api_result = API.Instance.LoadKey(API.LoadKeyType.OemRootKey2, filePath);
                }
                if (api_result == 0 && !string.IsNullOrWhiteSpace(ProjectData.Instance.DeviceOptionTab.OemRootPublicKey3))
                {
                    string filePath = ProjectData.Instance.DeviceOptionTab.OemRootPublicKey3.GetAbsolutePath();
                    OutputMessage(string.Format(Properties.Resources.LoadFile, filePath));
                    api_result = API.Instance.LoadKey(API.LoadKeyType.OemRootKey3, filePath);
                }
                if (api_result == 0)
                {
                    Constants.OemRootKeyFlags protect = ProjectData.Instance.DeviceOptionTab.OemRootPublicKeyProtect ? Constants.OemRootKeyFlags.RFLG_MEM_OEMROOTKEY_PROTECT : 0;
                    api_result = API.Instance.SetOptionUInt(Constants.AL_ProtectOption | (uint)Constants.ProtectDataType.RFLG_MEM_OEMROOTKEY_PROTECT, (uint)protect);
                }
            }
            // Certificates are read as whole files and sent with their byte count; a read failure
            // sets ErrorResult. The key certificate is sent only when
            // CertificateVerificationMethod is 0.
            if (ProjectData.Instance.DeviceOptionTab.SetCertificate)
            {
                if (api_result == 0 && !string.IsNullOrWhiteSpace(ProjectData.Instance.DeviceOptionTab.CodeCertificateFile))
                {
                    byte[] fileData;
                    if (ReadBinaryFile(ProjectData.Instance.DeviceOptionTab.CodeCertificateFile, out fileData))
                    {
                        api_result = API.Instance.SetOption(Constants.AL_ProtectOption | (uint)Constants.ProtectDataType.RFLG_MEM_DLM_CODE_CERTIFICATE,
                            (uint)fileData.Count(),
                            fileData);
                    }
                    else
                    {
                        api_result = ErrorResult;
                    }
                }
                if (api_result == 0 && !string.IsNullOrWhiteSpace(ProjectData.Instance.DeviceOptionTab.KeyCertificateFile) &&
                    ProjectData.Instance.DeviceOptionTab.CertificateVerificationMethod == 0)
                {
                    byte[] fileData;
                    if (ReadBinaryFile(ProjectData.Instance.DeviceOptionTab.KeyCertificateFile, out fileData))
                    {
                        api_result = API.Instance.SetOption(Constants.AL_ProtectOption | (uint)Constants.ProtectDataType.RFLG_MEM_DLM_KEY_CERTIFICATE,
                            (uint)fileData.Count(),
                            fileData);
                    }
                    else
                    {
                        api_result = ErrorResult;
                    }
                }
            }
            if (api_result == 0 && ProjectData.Instance.DeviceOptionTab.SetCpuFlags)
            {
                // Two CPU flags packed into bits: changing the master CPU from 0 to 1 is 1,
                // disabling the security extension for CPU1 is 2, so both set gives 3.
                uint data = (ProjectData.Instance.DeviceOptionTab.CpuFlagChangeMasterCpuFrom0To1 ? 1U : 0)
                            | (ProjectData.Instance.DeviceOptionTab.CpuFlagDisableSecurityExtensionForCpu1 ? 2U : 0);
                api_result = API.Instance.SetOptionUInt(Constants.AL_ProtectOption | (uint)Constants.ProtectDataType.RFLG_MEM_SYNC_PURSUANCE,
                    data);
            }
            // With SetSipFlash the OTP array, status register and PMR are sent in that order with
            // fixed size arguments 65, 1 and 1; a failure in one skips the later ones.
            if (api_result == 0 && ProjectData.Instance.DeviceOptionTab.SetSipFlash)
            {
                api_result = API.Instance.SetOption(Constants.AL_ProtectOption | (uint)Constants.ProtectDataType.RFLG_MEM_SETTING_SFLSH_OTP,
                    65,
                    ProjectData.Instance.DeviceOptionTab.SipFlashOtpArray.ConvertStringToByteArray());
            }
            if (api_result == 0 && ProjectData.Instance.DeviceOptionTab.SetSipFlash)
            {
                api_result = API.Instance.SetOption(Constants.AL_ProtectOption | (uint)Constants.ProtectDataType.RFLG_MEM_SETTING_SFLSH_STSREG,
                    1,
                    ProjectData.Instance.DeviceOptionTab.SipFlashStatusReg.ConvertStringToByteArray());
            }
            if (api_result == 0 && ProjectData.Instance.DeviceOptionTab.SetSipFlash)
            {
                api_result = API.Instance.SetOption(Constants.AL_ProtectOption | (uint)Constants.ProtectDataType.RFLG_MEM_SETTING_SFLSH_PMR,
                    1,
                    ProjectData.Instance.DeviceOptionTab.SipFlashPMR.ConvertStringToByteArray());
            }
            return api_result;
        }

        /// <summary>
        /// Resolves the path, prints it and reads all bytes. Any exception is printed in Error mode
        /// and yields an empty array with false, so callers never receive null.
        /// </summary>
        internal bool ReadBinaryFile(string fileName, out byte[] fileData)
        {
            string filePath = fileName.GetAbsolutePath();
            try
            {
                OutputMessage(string.Format(Properties.Resources.LoadFile, filePath));
                fileData = File.ReadAllBytes(filePath);
                return true;
            }
            catch (Exception ex)
            {
                OutputMessage(ex.Message, Constants.MessageMode.Error);
                fileData = new byte[] {};
                return false;
            }
        }

        /// <summary>
        /// Parses the file as INI text and reads its unnamed head section. Each hex value, with or
        /// without prefix, is divided by 1024: FLASH_S_SIZE 0x8000 becomes 32. FLASH_S_SIZE uses
        /// GetValue, the other five GetValueOrDefault. A read failure reports CannotOpenRpdFile; a
        /// missing section or bad value reports FileExtensionError. boundaryValues is empty on
        /// false.
        /// </summary>
        internal bool LoadRpdFile(string filePath, out uint[] boundaryValues)
        {
            boundaryValues = new uint[] {};
            try
            {
                var rpd = IniFileFormat.LoadFile(File.ReadAllLines(filePath));
                try
                {
                    var rpdHead = IniFileFormat.SplitLines(rpd[""]);
                    boundaryValues = new uint[]
                    {
                        rpdHead.GetValue("FLASH_S_SIZE").ToHexNumberAllowPrefix() / 1024,
                        rpdHead.GetValueOrDefault("FLASH_C_SIZE").ToHexNumberAllowPrefix() / 1024,
                        rpdHead.GetValueOrDefault("DATA_FLASH_S_SIZE").ToHexNumberAllowPrefix() / 1024,
                        rpdHead.GetValueOrDefault("RAM_S_SIZE").ToHexNumberAllowPrefix() / 1024,
                        rpdHead.GetValueOrDefault("RAM_C_SIZE").ToHexNumberAllowPrefix() / 1024,
                        rpdHead.GetValueOrDefault("DATA_FLASH_S_START").ToHexNumberAllowPrefix() / 1024,
                    };
                    return true;
                }
                catch {
                    this.OutputMessageById(ErrorMessageType.FileExtensionError, filePath);
                    return false;
                }
            }
            catch (Exception ex)
            {
                this.OutputMessageById(ErrorMessageType.CannotOpenRpdFile, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// In an offline session, applies the ListPV block selection and the fill code and fill
        /// data flags to the buffer through RangeModifyHex. The external loader is set up only when
        /// external memory operation is enabled, and the session is closed whatever the result.
        /// </summary>
        internal uint ModifyBufferFromGUI()
        {
            bool isExternalOperation = ProjectData.Instance.ExternalMemoryTab.EnableExternalMemoryOperation;
            uint api_result = OpenOfflineSession(isExternalOperation);
            if (api_result == 0)
            {
                List<uint> reflectBlockList = new List<uint>();
                List<uint> startaddrList = new List<uint>();
                // Turns selected block numbers into two parallel lists, block entries and start
                // addresses, whose shared count goes to RangeModifyHex.
                Utility.GetBlockAddrList(ProjectData.Instance.BlockSettingTab.ListPV, ProjectData.Instance.DeviceInfo.ListBlock, ref reflectBlockList, ref startaddrList);

                uint flagval = 0;
                if (ProjectData.Instance.OperationSettingTab.FillCode)
                {
                    flagval |= TypeCodeRFP.RFLG_FILLCODE;
                }
                if (ProjectData.Instance.OperationSettingTab.FillData)
                {
                    flagval |= TypeCodeRFP.RFLG_FILLDATA;
                }
                api_result = API.Instance.RangeModifyHex((uint)reflectBlockList.Count, reflectBlockList.ToArray(), startaddrList.ToArray(), flagval);
            }
            CloseOfflineSession();
            return api_result;
        }

        /// <summary>
        /// Query connection used for Create_New: boots in query mode, sets clock and baud rate,
        /// reads device info, signature and memory areas, and saves a new parameter file. The
        /// session is always closed with Close(0); its result is returned only when every earlier
        /// step succeeded, otherwise the first error is returned.
        /// </summary>
        internal uint ConnectQuery()
        {
            uint api_result = BootDevice(true, true);
            if (api_result == 0)
            {
                api_result = API.Instance.GetClockInfo(ref ProjectData.Instance.DeviceInfo.ClockInfo);
            }
            // When the clock must be set, a dialog asks for it only if the device allows a range.
            // With osc_max equal to osc_min the value osc_max * 1000 is taken without asking, e.g.
            // 8000 gives 8000000. Cancelling the dialog turns into AbortResult.
            if (api_result == 0 && ProjectData.Instance.DeviceInfo.ClockInfo.setup_required != 0)
            {
                SetClockDlg dlg = new SetClockDlg();
                if (ProjectData.Instance.DeviceInfo.ClockInfo.osc_max != ProjectData.Instance.DeviceInfo.ClockInfo.osc_min)
                {
                    if (ShowDialogFromThread(dlg) != DialogResult.OK)
                    {
                        api_result = AbortResult;
                    }
                }
                else
                {
                    dlg.Clock = ProjectData.Instance.DeviceInfo.ClockInfo.osc_max * 1000;
                }
                if (api_result == 0)
                {
                    // Set main clock
                    ProjectData.Instance.ConnectOptionTab.MainClock = dlg.Clock;
                    api_result = API.Instance.SetupClock(ProjectData.Instance.ConnectOptionTab.MainClock, 0, 0);
                }
            }
            if (api_result == 0)
            {
                api_result = API.Instance.GetBaudrateInfo(ref ProjectData.Instance.DeviceInfo.BaudrateInfo, ProjectData.Instance.DeviceInfo.BaudrateArray);
            }
            // The query baud rate comes from GetQueryBaudrate, not from the project's tool speed.
            if (api_result == 0 && ProjectData.Instance.DeviceInfo.BaudrateInfo.setup_required != 0)
            {
                // baudrate setup
                api_result = API.Instance.SetupBaudrate(GetQueryBaudrate());
            }
            if (api_result == 0)
            {
                OutputMessage(Properties.Resources.Query_GetDeviceInfo);
            }
            if (api_result == 0)
            {
                api_result = GetDeviceInfo();
            }

            if (api_result == 0)
            {
                // Runs after GetDeviceInfo so blank ID and password fields are filled with 'F' to
                // the sizes just read.
                InitProjectIDCode();
            }

            if (api_result == 0)
            {
                string[] signatureMessages;
                api_result = GetSignatureMessage(out signatureMessages, CUI.Instance.IsInternalMode);
                foreach (string line in signatureMessages)
                {
                    OutputMessage(line);
                }
            }

            if (api_result == 0 && ProjectData.Instance.IsSupportExternalMemorySetting())
            {
                api_result = API.Instance.SetupExternalLoader(Settings.ExternalMemoryConfigurationFilePath, ProjectData.Instance.ExternalMemoryTab.SelectedTargetName);
            }

            if (api_result == 0)
            {
                api_result = GetAreaInfoBlockInfo(true);
            }

            if (api_result == 0)
            {
                // Parameter file name is the device name plus '.fcf' with invalid file-name
                // characters removed, e.g. 'AB/C' becomes 'ABC.fcf'. It is stored in the project
                // and written at its absolute path.
                string defaultParam = ProjectData.Instance.DeviceInfo.DeviceInfo.name + ".fcf";
                defaultParam = string.Join("", defaultParam.Split(Path.GetInvalidFileNameChars()));
                ProjectData.Instance.ParameterFile = defaultParam;
                api_result = API.Instance.SaveParameter(ProjectData.Instance.ParameterFile.GetAbsolutePath());
            }
            if (api_result == 0)
            {
                // The device's default baud rate becomes the project's tool speed, which
                // ConnectDevice later sends.
                ProjectData.Instance.ConnectOptionTab.ToolSpeed = ProjectData.Instance.DeviceInfo.BaudrateInfo.baud_default;
            }
            uint result = API.Instance.Close(0);
            if (api_result == 0)
            {
                return result;
            }
            return api_result;
        }

        /// <summary>
        /// Collects signature lines without printing them; callers print. Device info strings that
        /// cannot be read become empty and their lines are dropped. Only ReadState and the ALCODE
        /// query store a result, so the return value is the last of those; the information callback
        /// is muted while the lines are built.
        /// </summary>
        public virtual uint GetSignatureMessage(out string[] signatureMessages, bool showHiddenKey = false)
        {
            string GetDeviceInfoOrDefault(uint type)
            {
                string value;
                if (API.Instance.GetDeviceInfo(type, out value) == 0)
                {
                    return value;
                }
                return "";
            }
            string GetDeciceInfoExternalFlashSizeString()
            {
                uint value;
                // External flash size is included only when the query succeeds and the size is
                // nonzero.
                if (API.Instance.GetDeviceInfo(TypeCodeRFP.DEVINFO_EXTFLASH_SIZE, out value) == 0 && value != 0)
                {
                    return Utility.ConvertSizeString(value);
                }
                return "";
            }
            var api = new APIResultException();
            Constants.DlmStateType ReadCurrentState()
            {
                Constants.DlmStateType state;
                api.Result = API.Instance.ReadState(out state);
                return state;
            }

            var outputMessage = new List<string>();
            string prefix = "    ";
            string deviceName = GetDeviceInfoOrDefault(TypeCodeRFP.DEVINFO_NAME);
            string bootFirmware = GetDeviceInfoOrDefault(TypeCodeRFP.DEVINFO_VERSION);
            string deviceUniqueId = GetDeviceInfoOrDefault(TypeCodeRFP.DEVINFO_DEVICEID);
            string deviceCode = GetDeviceInfoOrDefault(TypeCodeRFP.DEVINFO_CODE);
            string externalFlashName = GetDeviceInfoOrDefault(TypeCodeRFP.DEVINFO_EXTFLASH_NAME);
            string externalFlashSize = GetDeciceInfoExternalFlashSizeString();
            string externalManufacturerId = GetDeviceInfoOrDefault(TypeCodeRFP.DEVINFO_EXTFLASH_MANU_ID);
            string externalFlashType = GetDeviceInfoOrDefault(TypeCodeRFP.DEVINFO_EXTFLASH_DEV_TYPE);
            string externalFlashDensity = GetDeviceInfoOrDefault(TypeCodeRFP.DEVINFO_EXTFLASH_DEV_DENS);
            try
            {
                SuppressInformationEvent = true;
                outputMessage.Add("Signature:");
                if (!deviceName.IsNullOrWhiteSpace())
                {
                    outputMessage.Add(prefix + "Device: " + deviceName);
                }
                if (!bootFirmware.IsNullOrWhiteSpace())
                {
                    outputMessage.Add(prefix + "Boot Firmware Version: " + bootFirmware);
                }
                if (!deviceUniqueId.IsNullOrWhiteSpace())
                {
                    outputMessage.Add(prefix + "Device Unique ID: " + deviceUniqueId);
                }
                if (!deviceCode.IsNullOrWhiteSpace())
                {
                    outputMessage.Add(prefix + "Device Code: " + deviceCode);
                }
                // The external flash block and its header line are added only for IsDAProtocol
                // devices; the header appears even when every field under it is blank.
                if (ProjectData.Instance.IsDAProtocol())
                {
                    outputMessage.Add(prefix + "External Flash Info:");
                    if (!externalFlashName.IsNullOrWhiteSpace())
                    {
                        outputMessage.Add(prefix + prefix + "Device name: " + externalFlashName);
                    }
                    if (!externalFlashSize.IsNullOrWhiteSpace())
                    {
                        outputMessage.Add(prefix + prefix + "Size: " + externalFlashSize);
                    }
                    if (!externalManufacturerId.IsNullOrWhiteSpace())
                    {
                        outputMessage.Add(prefix + prefix + "Manufacturer ID: " + externalManufacturerId);
                    }
                    if (!externalFlashType.IsNullOrWhiteSpace())
                    {
                        outputMessage.Add(prefix + prefix + "Device type: " + externalFlashType);
                    }
                    if (!externalFlashDensity.IsNullOrWhiteSpace())
                    {
                        outputMessage.Add(prefix + prefix + "Device density: " + externalFlashDensity);
                    }
                }

                // Type 1 and type 2 devices each print their current state and key injection
                // status; type 2 also prints the authentication level read from DEVINFO_ALCODE.
                if (ProjectData.Instance.DeviceInfo.HasTrustZoneType1)
                {
                    outputMessage.Add(string.Format("{0}Current state: {1}", prefix, ReadCurrentState()));
                    outputMessage.Add(prefix + "SECDBG Key Injection: " + API.Instance.HasInjectedKeyInDevice((uint)Constants.RFP_INJECTION_STATUS.RFP_INJECTION_STATUS_SECKEY).ToYesNoString());
                    outputMessage.Add(prefix + "NONSECDBG Key Injection: " + API.Instance.HasInjectedKeyInDevice((uint)Constants.RFP_INJECTION_STATUS.RFP_INJECTION_STATUS_NONSECKEY).ToYesNoString());
                    outputMessage.Add(prefix + "RMA Key Injection: " + API.Instance.HasInjectedKeyInDevice((uint)Constants.RFP_INJECTION_STATUS.RFP_INJECTION_STATUS_USERKEY).ToYesNoString());
                }
                if (ProjectData.Instance.DeviceInfo.HasTrustZoneType2)
                {
                    uint al;
                    api.Result = API.Instance.GetDeviceInfo(TypeCodeRFP.DEVINFO_ALCODE, out al);
                    var alType = (Constants.AuthenticationLevelType) al;
                    outputMessage.Add(string.Format("{0}Current state: {1}", prefix, ReadCurrentState()));
                    outputMessage.Add(string.Format("{0}Current Authentication Level: {1}", prefix, alType));
                    outputMessage.Add(prefix + "AL2 Key Injection: " + API.Instance.HasInjectedKeyInDevice((uint)Constants.RFP_INJECTION_STATUS.RFP_INJECTION_STATUS_AL2KEY).ToYesNoString());
                    outputMessage.Add(prefix + "AL1 Key Injection: " + API.Instance.HasInjectedKeyInDevice((uint)Constants.RFP_INJECTION_STATUS.RFP_INJECTION_STATUS_AL1KEY).ToYesNoString());
                    outputMessage.Add(prefix + "RMA Key Injection: " + API.Instance.HasInjectedKeyInDevice((uint)Constants.RFP_INJECTION_STATUS.RFP_INJECTION_STATUS_USERKEY).ToYesNoString());
                }
                // Two more key states appear only when showHiddenKey is true; both callers here
                // pass IsInternalMode.
                if (showHiddenKey && ProjectData.Instance.DeviceInfo.HasTrustZone)
                {
                    outputMessage.Add(prefix + "BLANK Key Injection: " + API.Instance.HasInjectedKeyInDevice((uint) Constants.RFP_INJECTION_STATUS.RFP_INJECTION_STATUS_BLANKKEY).ToYesNoString());
                    outputMessage.Add(prefix + "RMA ACK Key Injection: " + API.Instance.HasInjectedKeyInDevice((uint )Constants.RFP_INJECTION_STATUS.RFP_INJECTION_STATUS_USERKEYACK).ToYesNoString());
                }
                // IsRA8x2 devices also list injection status for each of the four OEM root public
                // keys.
                if (ProjectData.Instance.DeviceInfo.IsRA8x2)
                {
                    outputMessage.Add(prefix + "OEM Root Public Key 0 Injection: " + API.Instance.HasInjectedKeyInDevice((uint)Constants.RFP_INJECTION_STATUS.RFP_INJECTION_STATUS_OEMROOTKEY_0).ToYesNoString());
                    outputMessage.Add(prefix + "OEM Root Public Key 1 Injection: " + API.Instance.HasInjectedKeyInDevice((uint)Constants.RFP_INJECTION_STATUS.RFP_INJECTION_STATUS_OEMROOTKEY_1).ToYesNoString());
                    outputMessage.Add(prefix + "OEM Root Public Key 2 Injection: " + API.Instance.HasInjectedKeyInDevice((uint)Constants.RFP_INJECTION_STATUS.RFP_INJECTION_STATUS_OEMROOTKEY_2).ToYesNoString());
                    outputMessage.Add(prefix + "OEM Root Public Key 3 Injection: " + API.Instance.HasInjectedKeyInDevice((uint)Constants.RFP_INJECTION_STATUS.RFP_INJECTION_STATUS_OEMROOTKEY_3).ToYesNoString());
                }
            }
            catch (InvalidOperationException)
            {
                // Ignore
            }
            finally
            {
                SuppressInformationEvent = false;
            }

            signatureMessages = outputMessage.ToArray();
            return api.Result;
        }

        /// <summary>
        /// Opens the tool, loads the parameter file except in query mode, sets authentication data,
        /// prints tool info, sets power and pins, then connects with entry type, speed and option
        /// flags. Each step runs only if all earlier ones returned 0.
        /// </summary>
        internal uint BootDevice(bool isQuery, bool skipAL = false)
        {
            uint api_result = 0;
            string serialNo = null;
            // Serial number: null lets the API choose the tool when ToolNum is 'Tool_AutoSelect'.
            // A serial number given in silent mode overrides the project setting.
            if (ProjectData.Instance.ConnectOptionTab.ToolNum != "Tool_AutoSelect")
            {
                serialNo = ProjectData.Instance.ConnectOptionTab.ToolNum;
            }
            if (CUI.Instance.IsSilentMode && !string.IsNullOrWhiteSpace(CUI.Instance.ToolSerialNo))
            {
                serialNo = CUI.Instance.ToolSerialNo;
            }
            // Open flags: Query mode, reset signal flags for COM port tools and debug logging are
            // ORed together.
            uint flagval = isQuery ? (uint)Constants.OpenMode.Query : (uint)0;

            if (ProjectData.Instance.ConnectOptionTab.Tool == Constants.ToolType.COMMTYPE_COMPORT)
            {
                flagval |= ProjectData.Instance.ConnectOptionTab.ToolResetSignalFlag;
            }
            if (CUI.Instance.IsEnableDebugLog)
            {
                flagval |= (uint)Constants.OpenMode.EnableDebugLog;
            }

            // Open communication
            api_result = API.Instance.Open((uint)ProjectData.Instance.DeviceType, (uint)ProjectData.Instance.ConnectOptionTab.Tool,
                                           serialNo, (uint)ProjectData.Instance.ConnectOptionTab.ToolInterface, flagval, _myIPROC, _myQPROC);
            if (api_result == 0 && !isQuery)
            {
                // A query boot skips the parameter file; ConnectQuery writes a new one with
                // SaveParameter at its end.
                api_result = API.Instance.LoadParameter(ProjectData.Instance.ParameterFile.GetAbsolutePath());
            }

            if (api_result == 0)
            {
                // A query clears all stored ID codes instead of sending them, while a normal boot
                // sends them through SetConnectIDCode.
                if (isQuery)
                {
                    ProjectData.Instance.ClearAllIDCode();
                }
                else
                {
                    // ID Code Authentication setup
                    api_result = SetConnectIDCode();
                }
            }
            if (api_result == 0)
            {
                RFP_CommStatus comst = new RFP_CommStatus();
                // Tool status is read only to print tool name, interface, power and firmware, but
                // a failure here still ends the boot.
                api_result = API.Instance.GetCommStatus(ref comst);
                if (api_result == 0)
                {
                    string display = string.Format(Properties.Resources.Connect_ToolInfo,
                                                    _res.GetString(Enum.GetName(typeof(Constants.ToolType), ProjectData.Instance.ConnectOptionTab.Tool)),
                                                    comst.name,
                                                    _res.GetString(Enum.GetName(typeof(Constants.ToolInterfaceType), ProjectData.Instance.ConnectOptionTab.ToolInterface)));
                    OutputMessage(display);

                    if (ProjectData.Instance.ConnectOptionTab.Tool.HasToolPower())
                    {
                        string msg;
                        // Power text: a positive value prints a voltage, with decimals except on
                        // E2 tools; zero or less prints 'OFF'.
                        if (ProjectData.Instance.ConnectOptionTab.ToolPower > 0)
                        {
                            bool hasDecimal = true;
                            if (ProjectData.Instance.ConnectOptionTab.Tool == Constants.ToolType.COMMTYPE_E2)
                            {
                                hasDecimal = false;
                            }
                            msg = string.Format(Properties.Resources.Connect_ToolPower,
                                                        Utility.GetVoltageString(ProjectData.Instance.ConnectOptionTab.ToolPower, hasDecimal));
                        }
                        else
                        {
                            msg = string.Format(Properties.Resources.Connect_ToolPower, "OFF");
                        }
                        OutputMessage(msg);
                    }
                    // Firmware version is printed only when reported. If the old and new versions
                    // differ both lines are printed, otherwise one.
                    if (comst.version != 0)
                    {
                        string old = Utility.ConvertVersionInfo(comst.version_old);
                        string ver = Utility.ConvertVersionInfo(comst.version);
                        if (old == ver)
                        {
                            string firm = string.Format(Properties.Resources.FirmVersion, old);
                            OutputMessage(firm);
                        }
                        else
                        {
                            string oldFirm = string.Format(Properties.Resources.FirmVersionOld, old);
                            string newFirm = string.Format(Properties.Resources.FirmVersionNew, ver);
                            OutputMessage(oldFirm);
                            OutputMessage(newFirm);
                        }
                    }
                }
            }
            if (api_result == 0 && ProjectData.Instance.ConnectOptionTab.Tool.HasToolPower())
            {
                // Power is sent in tenths, e.g. 5 becomes 50, and 0 sends 0.
                api_result = API.Instance.SetPowerSupply((ushort)(ProjectData.Instance.ConnectOptionTab.ToolPower * 10));
            }
            // Pin levels are sent only in UserSet connect mode and only for tools other than USB
            // and COM port.
            if (api_result == 0 && ProjectData.Instance.ConnectOptionTab.Tool != Constants.ToolType.COMMTYPE_USB &&
                ProjectData.Instance.ConnectOptionTab.Tool != Constants.ToolType.COMMTYPE_COMPORT &&
                ProjectData.Instance.ConnectOptionTab.ToolConnectMode == Constants.ToolConnectModeType.UserSet)
            {
                api_result = API.Instance.SetIO(ProjectData.Instance.ConnectOptionTab.ToolConnectPinLvl,
                                                ProjectData.Instance.ConnectOptionTab.ToolConnectPinOut);
            }
            if (api_result == 0)
            {
                // Entry type starts from the device list and is replaced by ENTRYTYPE_SETINITIAL
                // in UserSet mode. Options start with the wide voltage flag for the RL78 family or
                // the endian flag for RX, then SVR, authentication level and wait flags are ORed
                // in.
                uint flag = 0, speed = 0, opt = 0;

                // Boot Inhibit
                flag = (uint)DeviceListFile.Instance.GetEntryType(ProjectData.Instance.DeviceKey);

                // ToolConnectMode
                if (ProjectData.Instance.ConnectOptionTab.ToolConnectMode == Constants.ToolConnectModeType.UserSet)
                {
                    flag = (uint)Constants.EntryType.ENTRYTYPE_SETINITIAL;
                }
                if (ProjectData.Instance.IsRL78Family())
                {
                    if (ProjectData.Instance.ConnectOptionTab.ToolWideVoltage)
                    {
                        opt = 8;    // FLAG_WIDEVOLT
                    }
                }
                else if (ProjectData.Instance.DeviceType == Constants.DeviceType.DEVTYPE_RX)
                {
                    if (ProjectData.Instance.OperationTab.Endian == Constants.EndianType.RFLG_ENDIAN_BIG)
                    {
                        opt = TypeCodeRFP.RFLG_ENDIAN_BIG;
                    }
                    else
                    {
                        opt = TypeCodeRFP.RFLG_ENDIAN_LITTLE;
                    }
                }
                if (ProjectData.Instance.DeviceInfo.DeviceInfo.support_svr)
                {
                    if (ProjectData.Instance.ConnectOptionTab.SVRMode == Constants.SVRModeType.Disable)
                    {
                        opt |= TypeCodeRFP.RFLG_SVRDISABLE;
                    }
                    else if (ProjectData.Instance.ConnectOptionTab.SVRMode == Constants.SVRModeType.UseFile)
                    {
                        opt |= 0x1000000; // FLAG_SVRFILE
                    }
                }
                // AL2 and AL1 requests apply only to RA devices and are left out when skipAL is
                // true.
                if (!skipAL && ProjectData.Instance.DeviceType == Constants.DeviceType.DEVTYPE_RA)
                {
                    if (ProjectData.Instance.ConnectOptionTab.SetAuthenticationLevel == Constants.SetAuthenticationLevelType.AL2)
                    {
                        opt |= TypeCodeRFP.RFLG_AUTH_AL2;
                    }
                    else if (ProjectData.Instance.ConnectOptionTab.SetAuthenticationLevel == Constants.SetAuthenticationLevelType.AL1)
                    {
                        opt |= TypeCodeRFP.RFLG_AUTH_AL1;
                    }
                }

                if (string.Equals(ProjectData.Instance.DeviceKey, "RL78LPDF", StringComparison.OrdinalIgnoreCase))
                {
                    opt |= 0x20000000; // FLAG_WAIT5S
                }

                // baudrate setup & connect
                speed = GetInitBaudrate();
                // Connect speed: GetInitBaudrate normally, but a normal boot on the RL78 family or
                // SWD uses the stored ToolSpeed.
                if (!isQuery)
                {
                    if (ProjectData.Instance.IsRL78Family() ||
                        ProjectData.Instance.ConnectOptionTab.ToolInterface == Constants.ToolInterfaceType.IFTYPE_SWD)
                    {
                        speed = ProjectData.Instance.ConnectOptionTab.ToolSpeed;
                    }
                }

                api_result = API.Instance.Connect(flag, speed, opt);
            }
            return api_result;
        }

        internal bool IsOperationWithAutoTransitDlm(IList<Constants.OperationType> listOperation)
        {
            // True if any listed operation is erase, program, verify, their option variants,
            // memory read or initialize; these allow the automatic state change in
            // PrepareDeviceStateTransition.
            return listOperation.Any(s => s == Constants.OperationType.Erase ||
                                          s == Constants.OperationType.Program ||
                                          s == Constants.OperationType.Verify ||
                                          s == Constants.OperationType.Program_Option ||
                                          s == Constants.OperationType.Verify_Option ||
                                          s == Constants.OperationType.Read_Memory ||
                                          s == Constants.OperationType.Initialize);
        }

        /// <summary>
        /// For HasTrustZone devices, reads the current state and checks a pending state setting
        /// with output muted. If the device is in CM, the job includes an auto-transit operation
        /// and internal mode is off, it writes the next state: CM for type 1 devices, SSD
        /// otherwise. Other devices return 0.
        /// </summary>
        internal uint PrepareDeviceStateTransition(IList<Constants.OperationType> operationTypes)
        {
            uint api_result = 0;
            if (ProjectData.Instance.DeviceInfo.HasTrustZone)
            {
                Constants.DlmStateType nextState =
                    (ProjectData.Instance.DeviceInfo.HasTrustZoneType1)
                        ? Constants.DlmStateType.CM
                        : Constants.DlmStateType.SSD;
                Constants.DlmStateType currentState;
                try
                {
                    // Output is muted only for the read and the check; SuppressOutputMessage is
                    // restored in finally even if an exception leaves the block.
                    SuppressOutputMessage = true;
                    api_result = API.Instance.ReadState(out currentState);
                    if (api_result == 0 && API.Instance.HasOption(Constants.AL_ProtectOption | (uint)Constants.ProtectDataType.RFLG_MEM_SETTING_STATE))
                    {
                        api_result = API.Instance.WriteDeviceOption(Constants.AL_ProtectOption | (uint)Constants.ProtectDataType.RFLG_MEM_SETTING_STATE,
                            API.WriteDeviceOptionFlag.CheckOnly);
                    }
                }
                finally
                {
                    SuppressOutputMessage = false;
                }

                if (api_result == 0 && currentState == Constants.DlmStateType.CM &&
                    IsOperationWithAutoTransitDlm(operationTypes) &&
                    !CUI.Instance.IsInternalMode)
                {
                    api_result = API.Instance.WriteState(nextState, false);
                }
            }
            return api_result;
        }

        private void fillUnusedIDCode(ref string idcode, int size)
        {
            // A blank or whitespace value becomes 'F' twice per byte, e.g. size 4 gives
            // 'FFFFFFFF'. A non-blank value is kept even if its length differs from size.
            if (string.IsNullOrWhiteSpace(idcode))
            {
                idcode = new string('F', 2 * size);
            }
        }

        private void InitProjectIDCode()
        {
            // ID-type fields use IDSize and password fields use PasswordSize; ExtraOption is
            // filled to 13 bytes. A size of 0 gives an empty string.
            int idSize = ProjectData.Instance.DeviceInfo.IDSize;
            int passwordSize = ProjectData.Instance.DeviceInfo.PasswordSize;
            fillUnusedIDCode(ref ProjectData.Instance.ConnectOptionTab.IdCodeAuthen, idSize);
            fillUnusedIDCode(ref ProjectData.Instance.DeviceOptionTab.IdCode, idSize);
            fillUnusedIDCode(ref ProjectData.Instance.ConnectOptionTab.RHID_OcdId, idSize);
            fillUnusedIDCode(ref ProjectData.Instance.ConnectOptionTab.RHID_CustomerId, idSize);
            fillUnusedIDCode(ref ProjectData.Instance.ConnectOptionTab.RHID_CustomerIdB, idSize);
            fillUnusedIDCode(ref ProjectData.Instance.ConnectOptionTab.RHID_CustomerIdC, idSize);
            fillUnusedIDCode(ref ProjectData.Instance.ConnectOptionTab.RHID_DataFlashId, idSize);
            fillUnusedIDCode(ref ProjectData.Instance.ConnectOptionTab.RHID_CTestId, idSize);
            fillUnusedIDCode(ref ProjectData.Instance.ConnectOptionTab.RHID_RHSIFId, idSize);

            fillUnusedIDCode(ref ProjectData.Instance.ConnectOptionTab.CodeFlashPWDAuthen, passwordSize);
            fillUnusedIDCode(ref ProjectData.Instance.ConnectOptionTab.DataFlashPWDAuthen, passwordSize);
            fillUnusedIDCode(ref ProjectData.Instance.DeviceOptionTab.CodeFlashPWD, passwordSize);
            fillUnusedIDCode(ref ProjectData.Instance.DeviceOptionTab.DataFlashPWD, passwordSize);

            fillUnusedIDCode(ref ProjectData.Instance.DeviceOptionTab.ExtraOption, 13);
        }

        private uint SetConnectIDCode()
        {
            uint api_result = 0;

            // Authentication data is sent only with AutoAuthen or in silent mode. ID code and
            // passwords depend on reported sizes, RHID codes on their enable flags, and all five
            // keys are sent for HasTrustZone devices; the first failure skips the rest.
            if (ProjectData.Instance.ConnectOptionTab.AutoAuthen || CUI.Instance.IsSilentMode)
            {
                if (ProjectData.Instance.DeviceInfo.IDSize > 0)
                {
                    api_result = API.Instance.SetConnectInfo(Constants.RFLG_FUNC_UINITCODE_PROT_ADD_ID_CODE, ProjectData.Instance.ConnectOptionTab.IdCodeAuthen.ConvertStringToByteArray());
                }
                if (ProjectData.Instance.DeviceInfo.PasswordSize > 0)
                {
                    if (api_result == 0)
                    {
                        api_result = API.Instance.SetConnectInfo(Constants.RFLG_FUNC_UINITCODE_PROT_ADD_FLASH_PASS, ProjectData.Instance.ConnectOptionTab.CodeFlashPWDAuthen.ConvertStringToByteArray());
                    }
                    if (api_result == 0)
                    {
                        api_result = API.Instance.SetConnectInfo(Constants.RFLG_FUNC_UINITCODE_PROT_ADD_EEPFLASH_PASS, ProjectData.Instance.ConnectOptionTab.DataFlashPWDAuthen.ConvertStringToByteArray());
                    }
                }
                if (ProjectData.Instance.IsSupportRHID())
                {
                    if (api_result == 0 && ProjectData.Instance.ConnectOptionTab.RHID_OcdIdEnable)
                    {
                        api_result = API.Instance.SetConnectInfo((uint)Constants.RFI_SetInfoType.RFP_CONNECTINFO_RHID_OCDID, ProjectData.Instance.ConnectOptionTab.RHID_OcdId.ConvertStringToByteArray());
                    }
                    if (api_result == 0 && ProjectData.Instance.ConnectOptionTab.RHID_CustomerIdEnable)
                    {
                        api_result = API.Instance.SetConnectInfo((uint)Constants.RFI_SetInfoType.RFP_CONNECTINFO_RHID_CUSTOMERID, ProjectData.Instance.ConnectOptionTab.RHID_CustomerId.ConvertStringToByteArray());
                    }
                    if (api_result == 0 && ProjectData.Instance.ConnectOptionTab.RHID_CustomerIdBEnable)
                    {
                        api_result = API.Instance.SetConnectInfo((uint)Constants.RFI_SetInfoType.RFP_CONNECTINFO_RHID_CUSTOMERID_B, ProjectData.Instance.ConnectOptionTab.RHID_CustomerIdB.ConvertStringToByteArray());
                    }
                    if (api_result == 0 && ProjectData.Instance.ConnectOptionTab.RHID_CustomerIdCEnable)
                    {
                        api_result = API.Instance.SetConnectInfo((uint)Constants.RFI_SetInfoType.RFP_CONNECTINFO_RHID_CUSTOMERID_C, ProjectData.Instance.ConnectOptionTab.RHID_CustomerIdC.ConvertStringToByteArray());
                    }
                    if (api_result == 0 && ProjectData.Instance.ConnectOptionTab.RHID_DataFlashIdEnable)
                    {
                        api_result = API.Instance.SetConnectInfo((uint)Constants.RFI_SetInfoType.RFP_CONNECTINFO_RHID_DF_ID, ProjectData.Instance.ConnectOptionTab.RHID_DataFlashId.ConvertStringToByteArray());
                    }
                    if (api_result == 0 && ProjectData.Instance.ConnectOptionTab.RHID_CTestIdEnable)
                    {
                        api_result = API.Instance.SetConnectInfo((uint)Constants.RFI_SetInfoType.RFP_CONNECTINFO_RHID_CTEST_ID, ProjectData.Instance.ConnectOptionTab.RHID_CTestId.ConvertStringToByteArray());
                    }
                    if (api_result == 0 && ProjectData.Instance.ConnectOptionTab.RHID_RHSIFIdEnable)
                    {
                        api_result = API.Instance.SetConnectInfo((uint)Constants.RFI_SetInfoType.RFP_CONNECTINFO_RHID_RHSIF_ID, ProjectData.Instance.ConnectOptionTab.RHID_RHSIFId.ConvertStringToByteArray());
                    }
                }
                if (ProjectData.Instance.DeviceInfo.HasTrustZone)
                {
                    if (api_result == 0)
                    {
                        api_result = API.Instance.SetConnectInfo((uint)Constants.RFI_SetInfoType.RFP_CONNECTINFO_SECKEY, ProjectData.Instance.ConnectOptionTab.AuthKeySECDBG.ConvertStringToByteArray());
                    }
                    if (api_result == 0)
                    {
                        api_result = API.Instance.SetConnectInfo((uint)Constants.RFI_SetInfoType.RFP_CONNECTINFO_NONSECKEY, ProjectData.Instance.ConnectOptionTab.AuthKeyNONSECDBG.ConvertStringToByteArray());
                    }
                    if (api_result == 0)
                    {
                        api_result = API.Instance.SetConnectInfo((uint)Constants.RFI_SetInfoType.RFP_CONNECTINFO_ACK_RMAKEY, ProjectData.Instance.ConnectOptionTab.AuthKeyRMA.ConvertStringToByteArray());
                    }
                    if (api_result == 0)
                    {
                        api_result = API.Instance.SetConnectInfo((uint)Constants.RFI_SetInfoType.RFP_CONNECTINFO_AL2KEY, ProjectData.Instance.ConnectOptionTab.AuthKeyAL2.ConvertStringToByteArray());
                    }
                    if (api_result == 0)
                    {
                        api_result = API.Instance.SetConnectInfo((uint)Constants.RFI_SetInfoType.RFP_CONNECTINFO_AL1KEY, ProjectData.Instance.ConnectOptionTab.AuthKeyAL1.ConvertStringToByteArray());
                    }
                }
            }

            // Silent mode then sends every command-line authentication entry with API error
            // messages suppressed; the first failure prints one AuthenticationError and stops. The
            // suppress flag is reset after the loop.
            if (api_result == 0 && CUI.Instance.IsSilentMode)
            {
                API.Instance.SuppressErrorMessage = true;
                foreach (var auth in CUI.Instance.AuthIDCode)
                {
                    api_result = API.Instance.SetConnectInfo(auth.Key, auth.Value);
                    if (api_result != 0)
                    {
                        OutputMessageById(ErrorMessageType.AuthenticationError);
                        break;
                    }
                }
                API.Instance.SuppressErrorMessage = false;
            }
            return api_result;
        }

        /// <summary>
        /// Opens without hardware in Offline mode, with the information callback but no query
        /// callback, loads the parameter file, and sets up the external loader when asked and
        /// supported. Callers close it with CloseOfflineSession even when opening failed.
        /// </summary>
        private uint OpenOfflineSession(bool enableExternalMemory)
        {
            uint api_result;
            api_result = API.Instance.Open((uint)ProjectData.Instance.DeviceType,
                                            (uint)ProjectData.Instance.ConnectOptionTab.Tool,
                                            null, (uint)ProjectData.Instance.ConnectOptionTab.ToolInterface, (uint)Constants.OpenMode.Offline, _myIPROC, null);
            if (api_result == 0)
            {
                api_result = API.Instance.LoadParameter(ProjectData.Instance.ParameterFile.GetAbsolutePath());
            }
            if (api_result == 0 && enableExternalMemory && ProjectData.Instance.IsSupportExternalMemorySetting())
            {
                api_result = API.Instance.SetupExternalLoader(Settings.ExternalMemoryConfigurationFilePath, ProjectData.Instance.ExternalMemoryTab.SelectedTargetName);
            }
            return api_result;
        }

        private void CloseOfflineSession()
        {
            // The Close result is ignored.
            API.Instance.Close(0);
        }

        private void ShowCommunicationSpeedMessage()
        {
            // Prints nothing while ToolSpeed is 0.
            if (ProjectData.Instance.ConnectOptionTab.ToolSpeed > 0)
            {
                string speed = string.Format(Properties.Resources.BaudrateInformation,
                                          ProjectData.Instance.ConnectOptionTab.ToolSpeedString);
                OutputMessage(speed);
            }
        }

        /// <summary>
        /// Normal connection for a job: prints the device name, boots with the parameter file and
        /// ID codes, sends the stored clock and baud rate when the device needs them, sets up the
        /// external loader, then prints speed and signature.
        /// </summary>
        internal uint ConnectDevice(bool skipAL)
        {
            // Device
            string device = string.Format(Properties.Resources.Connect_DeviceInfo, ProjectData.Instance.DeviceInfo.DeviceInfo.name);
            OutputMessage("\r\n" + device);

            // Boot up
            uint api_result = BootDevice(false, skipAL);

            if (api_result == 0 && ProjectData.Instance.DeviceInfo.ClockInfo.setup_required != 0)
            {
                // Clock Info
                if (ProjectData.Instance.ConnectOptionTab.MainClock > 0)
                {
                    // Clock is shown in MHz with six decimals, e.g. 16000000 gives '16.000000'. A
                    // clock of 0 is not printed but is still sent to SetupClock.
                    double dClock = ProjectData.Instance.ConnectOptionTab.MainClock / 1000000.0;
                    string sClock = dClock.ToString("F6");
                    sClock = string.Format(Properties.Resources.Connect_ClockInfo, sClock);
                    OutputMessage(sClock);
                }
                api_result = API.Instance.SetupClock(ProjectData.Instance.ConnectOptionTab.MainClock, 0, 0);
            }

            if (api_result == 0 && ProjectData.Instance.DeviceInfo.BaudrateInfo.setup_required != 0)
            {
                // baudrate setup & connect
                api_result = API.Instance.SetupBaudrate(ProjectData.Instance.ConnectOptionTab.ToolSpeed);
            }
            if (api_result == 0 && ProjectData.Instance.IsSupportExternalMemorySetting())
            {
                api_result = API.Instance.SetupExternalLoader(Settings.ExternalMemoryConfigurationFilePath, ProjectData.Instance.ExternalMemoryTab.SelectedTargetName);
            }

            if (api_result == 0)
            {
                ShowCommunicationSpeedMessage();

                string[] signatureMessages;
                api_result = GetSignatureMessage(out signatureMessages, CUI.Instance.IsInternalMode);
                foreach (string line in signatureMessages)
                {
                    OutputMessage(line);
                }
            }
            return api_result;
        }

        /// <summary>
        /// With SetResetPin false, or a reset level other than High, Close(0) is used; only
        /// SetResetPin true together with High uses Close(3).
        /// </summary>
        internal uint DisconnectDevice(bool SetResetPin)
        {
            uint api_result = 0;
            if (!SetResetPin)
            {
                api_result = API.Instance.Close(0);
            }
            else
            {
                if (ProjectData.Instance.ConnectOptionTab.ToolDisconnectReset == Constants.ResetPinLvlType.High)
                {
                    api_result = API.Instance.Close(3);
                }
                else
                {
                    api_result = API.Instance.Close(0);
                }
            }
            return api_result;
        }

        /// <summary>
        /// Reads each device property into ProjectData.DeviceInfo one at a time, storing each
        /// result in api.Result. An InvalidOperationException ends the reads early, and the last
        /// stored result is returned.
        /// </summary>
        private uint GetDeviceInfo()
        {
            var api = new APIResultException();
            try
            {
                api.Result = API.Instance.GetDeviceInfo((uint)Constants.GET_DeviceInfoType.RFI_GET_DEVICE_NAME, out ProjectData.Instance.DeviceInfo.DeviceInfo.name);
                // Trailing whitespace is trimmed; an empty name falls back to the display name
                // from the device list for DeviceKey.
                ProjectData.Instance.DeviceInfo.DeviceInfo.name = ProjectData.Instance.DeviceInfo.DeviceInfo.name.TrimEnd(null);
                if (ProjectData.Instance.DeviceInfo.DeviceInfo.name == "")
                {
                    ProjectData.Instance.DeviceInfo.DeviceInfo.name = DeviceListFile.Instance.GetDisplayName(ProjectData.Instance.DeviceKey);
                }
                api.Result = API.Instance.GetDeviceInfo((uint)Constants.GET_DeviceInfoType.RFI_GET_AREA_NUM, out ProjectData.Instance.DeviceInfo.DeviceInfo.area_num);
                api.Result = API.Instance.GetDeviceInfo((uint)Constants.GET_DeviceInfoType.RFI_GET_PROTOCOL_VERSION, out ProjectData.Instance.DeviceInfo.DeviceInfo.protocol);
                api.Result = API.Instance.GetDeviceInfo((uint)Constants.GET_DeviceInfoType.RFI_GET_ID_SIZE, out ProjectData.Instance.DeviceInfo.DeviceInfo.id_size);
                api.Result = API.Instance.GetDeviceInfo((uint)Constants.GET_DeviceInfoType.RFI_GET_PW_SIZE, out ProjectData.Instance.DeviceInfo.DeviceInfo.pw_size);
                api.Result = API.Instance.GetDeviceInfo((uint)Constants.GET_DeviceInfoType.RFI_GET_INJECTION_SIZE, out ProjectData.Instance.DeviceInfo.DeviceInfo.key_size);
                api.Result = API.Instance.GetDeviceInfo((uint)Constants.GET_DeviceInfoType.RFI_GET_OPBT_SIZE, out ProjectData.Instance.DeviceInfo.DeviceInfo.opbt_size);
                api.Result = API.Instance.GetDeviceInfo((uint)Constants.GET_DeviceInfoType.RFI_GET_OPBTEX_SIZE, out ProjectData.Instance.DeviceInfo.DeviceInfo.opbtex_size);
                api.Result = API.Instance.GetDeviceInfo((uint)Constants.GET_DeviceInfoType.RFI_GET_SECURITY_ID, out ProjectData.Instance.DeviceInfo.DeviceInfo.checksum_flag);
                api.Result = API.Instance.GetDeviceInfo((uint)Constants.GET_DeviceInfoType.RFI_GET_SUPPORT_OPTION, out ProjectData.Instance.DeviceInfo.DeviceInfo.support_option);
                api.Result = API.Instance.GetDeviceInfo((uint)Constants.GET_DeviceInfoType.RFI_GET_SUPPORT_ICUS, out ProjectData.Instance.DeviceInfo.DeviceInfo.support_icus);
                api.Result = API.Instance.GetDeviceInfo((uint)Constants.GET_DeviceInfoType.RFI_GET_SUPPORT_ENDIAN, out ProjectData.Instance.DeviceInfo.DeviceInfo.support_endian);
                api.Result = API.Instance.GetDeviceInfo((uint)Constants.GET_DeviceInfoType.RFI_GET_SUPPORT_FAW, out ProjectData.Instance.DeviceInfo.DeviceInfo.support_faw);
                api.Result = API.Instance.GetDeviceInfo((uint)Constants.GET_DeviceInfoType.RFI_GET_SUPPORT_GENERIC_AWPR, out ProjectData.Instance.DeviceInfo.DeviceInfo.support_generic_awpr);
                api.Result = API.Instance.GetDeviceInfo((uint)Constants.GET_DeviceInfoType.RFI_GET_SUPPORT_SVR, out ProjectData.Instance.DeviceInfo.DeviceInfo.support_svr);
                api.Result = API.Instance.GetDeviceInfo((uint)Constants.GET_DeviceInfoType.RFI_GET_SUPPORT_TM, out ProjectData.Instance.DeviceInfo.DeviceInfo.support_tm);
                api.Result = API.Instance.GetDeviceInfo((uint)Constants.GET_DeviceInfoType.RFI_GET_SUPPORT_TZ, out ProjectData.Instance.DeviceInfo.DeviceInfo.support_tz);
                api.Result = API.Instance.GetDeviceInfo((uint)Constants.GET_DeviceInfoType.RFI_GET_SUPPORT_HEADER, out ProjectData.Instance.DeviceInfo.DeviceInfo.support_header);
                api.Result = API.Instance.GetDeviceInfo((uint)Constants.GET_DeviceInfoType.RFI_GET_SUPPORT_EXTERNAL_MEMORY_AREA, out ProjectData.Instance.DeviceInfo.DeviceInfo.support_external_memory);
                api.Result = API.Instance.GetDeviceInfo((uint)Constants.GET_DeviceInfoType.RFI_GET_HASCMD_BLANKCHECK, out ProjectData.Instance.DeviceInfo.DeviceInfo.hascmd_blankcheck);
                api.Result = API.Instance.GetDeviceInfo((uint)Constants.GET_DeviceInfoType.RFI_GET_HASCMD_VERIFY, out ProjectData.Instance.DeviceInfo.DeviceInfo.hascmd_verify);
                api.Result = API.Instance.GetDeviceInfo((uint)Constants.GET_DeviceInfoType.RFI_GET_HASCMD_READ, out ProjectData.Instance.DeviceInfo.DeviceInfo.hascmd_read);
            }
            catch (InvalidOperationException)
            {
                // Ignore
            }
            return api.Result;
        }

        public string GetAreaName(Constants.AreaType area_type)
        {
            // Product, option and user key areas have fixed names. Other types use the name from
            // ListArea, or the enum name when no area of that type is listed, since First throws
            // in that case.
            if(area_type == Constants.AreaType.AREA_PRODUCT)
            {
                return "Product Info";
            }
            else if(area_type == Constants.AreaType.AREA_OPTION)
            {
                return "Flash Options";
            }
            else if(area_type == Constants.AreaType.AREA_USERKEY)
            {
                return "User Keys";
            }
            try
            {
                return ProjectData.Instance.DeviceInfo.ListArea.First(s => s.AreaType == area_type).Name;
            }
            catch
            {
                return area_type.ToString();
            }
        }

        /// <summary>
        /// Rebuilds ListArea and ListBlock from the memory info the API returns. A count of 0 fails
        /// with ErrorResult and leaves both lists unchanged. Block numbers run on across all areas,
        /// so the second area's blocks continue after the first area's.
        /// </summary>
        private uint GetAreaInfoBlockInfo(bool isQuery)
        {
            uint api_result = 0;
            RFP_MemoryAreaInfo[] areaInfo = new RFP_MemoryAreaInfo[API.Instance.MaxAreaNum];
            // GetMemoryInfo fills the fixed-size array and its return value is used as the count
            // of valid entries.
            byte disc = API.Instance.GetMemoryInfo(areaInfo);
            if (disc != 0)
            {
                ProjectData.Instance.DeviceInfo.ListArea.Clear();
                ProjectData.Instance.DeviceInfo.ListBlock.Clear();

                int blockNum = 0;
                for (byte index = 0; index < disc; index++)
                {
                    // Entries with an area code outside AreaType are skipped before any block is
                    // made, so they use no block numbers.
                    if (!Enum.IsDefined(typeof(Constants.AreaType), areaInfo[index].area))
                    {
                        continue;
                    }

                    AreaInfo areaNew = new AreaInfo();
                    areaNew.AreaType = (Constants.AreaType)areaInfo[index].area;
                    areaNew.Name = areaInfo[index].name;
                    areaNew.StartAddress = areaInfo[index].address;
                    areaNew.Size = areaInfo[index].size;
                    // Lockbit or OTP support on any area sets the device-wide flag; it is never
                    // reset here.
                    areaNew.SupportLockbit = (areaInfo[index].attribute & TypeCodeRFP.MATTR_LOCKBIT) != 0;
                    if (areaNew.SupportLockbit)
                    {
                        ProjectData.Instance.DeviceInfo.SupportLockbit = true;
                    }
                    areaNew.SupportOTP = (areaInfo[index].attribute & TypeCodeRFP.MATTR_OTP) != 0;
                    if (areaNew.SupportOTP)
                    {
                        ProjectData.Instance.DeviceInfo.SupportOTP = true;
                    }
                    // A zero write or erase unit size marks the area as not writable or not
                    // erasable.
                    areaNew.SupportWrite = areaInfo[index].write_unitsize != 0;
                    areaNew.SupportErase = areaInfo[index].erase_unitsize != 0;
                    // Only AREA_CODE1 can have an access window, taken from the device's
                    // support_faw.
                    if (areaNew.AreaType == Constants.AreaType.AREA_CODE1)
                    {
                        areaNew.SupportAW = ProjectData.Instance.DeviceInfo.DeviceInfo.support_faw; // Flash Access Window
                    }
                    else
                    {
                        areaNew.SupportAW = false;
                    }

                    AddAreaToListArea(areaNew);

                    // In query mode each area is printed with name, start, size and erase unit.
                    if (isQuery)
                    {
                        string display = string.Format(Properties.Resources.Query_AreaInfo,
                                                       areaNew.Name,
                                                       areaNew.StartAddress,
                                                       Utility.ConvertSizeString(areaNew.Size),
                                                       Utility.ConvertSizeString(areaInfo[index].erase_unitsize));
                        OutputMessage(display);
                    }

                    // An area with an erase unit is cut into size / erase_unitsize blocks, e.g.
                    // size 0x10000 and unit 0x2000 give 8. With MATTR_DESCORDER block i=0 is the
                    // highest, so at base 0 it starts at 0xE000; otherwise it starts at 0. An area
                    // without an erase unit becomes one block of its full size.
                    if (areaInfo[index].erase_unitsize != 0)
                    {
                        for (uint i = 0; i < areaInfo[index].size / areaInfo[index].erase_unitsize; i++)
                        {
                            BlockInfo blockNew = new BlockInfo();
                            blockNew.AreaType = areaNew.AreaType;
                            blockNew.Num = blockNum;
                            blockNew.Name = "Block" + blockNum.ToString();
                            if ((areaInfo[index].attribute & TypeCodeRFP.MATTR_DESCORDER) != 0)
                            {
                                blockNew.StartAddress = areaInfo[index].address + (areaInfo[index].size - (areaInfo[index].erase_unitsize * (i + 1)));
                            }
                            else
                            {
                                blockNew.StartAddress = areaInfo[index].address + (i * areaInfo[index].erase_unitsize);
                            }
                            blockNew.Size = areaInfo[index].erase_unitsize;
                            blockNew.SupportLockbit = areaNew.SupportLockbit;
                            blockNew.SupportOTP = areaNew.SupportOTP;
                            blockNew.SupportAW = areaNew.SupportAW;
                            blockNew.SupportWrite = areaNew.SupportWrite;
                            blockNew.SupportErase = areaNew.SupportErase;
                            ProjectData.Instance.DeviceInfo.ListBlock.Add(blockNew);
                            blockNum++;
                        }
                    }
                    else
                    {
                        BlockInfo blockNew = new BlockInfo();
                        blockNew.AreaType = areaNew.AreaType;
                        blockNew.Num = blockNum;
                        blockNew.Name = "Block" + blockNum.ToString();
                        blockNew.StartAddress = areaInfo[index].address;
                        blockNew.Size = areaInfo[index].size;
                        blockNew.SupportLockbit = areaNew.SupportLockbit;
                        blockNew.SupportOTP = areaNew.SupportOTP;
                        blockNew.SupportAW = areaNew.SupportAW;
                        blockNew.SupportWrite = areaNew.SupportWrite;
                        blockNew.SupportErase = areaNew.SupportErase;
                        ProjectData.Instance.DeviceInfo.ListBlock.Add(blockNew);
                        blockNum++;
                    }
                }
            }
            else
            {
                api_result = ErrorResult;
            }
            return api_result;
        }

        /// <summary>
        /// Saves the read range from TempData; the size includes both ends, e.g. 0x1000 to 0x100F
        /// gives 16 bytes. Intel Hex and S-record saves take no range, binary takes start and size,
        /// and Show prints the data instead of saving.
        /// </summary>
        private uint SaveFile()
        {
            uint startAddr = TempData.Instance.MemInfoStartAddr;
            uint sumSize = TempData.Instance.MemInfoEndAddr - startAddr + 1;
            uint api_result = 0;
            if (TempData.Instance.SaveFileType == Constants.ReadType.IntelHex)
            {
                api_result = API.Instance.SaveFile(TempData.Instance.SaveFileName, RfpFileType.IHEX, TypeCodeRFP.RFLG_OVERWRITE);
            }
            else if (TempData.Instance.SaveFileType == Constants.ReadType.SRecord)
            {
                api_result = API.Instance.SaveFile(TempData.Instance.SaveFileName, RfpFileType.SREC, TypeCodeRFP.RFLG_OVERWRITE);
            }
            else if (TempData.Instance.SaveFileType == Constants.ReadType.Binary)
            {
                api_result = API.Instance.SaveBinary(TempData.Instance.SaveFileName, startAddr, sumSize, TypeCodeRFP.RFLG_OVERWRITE);
            }
            else if (TempData.Instance.SaveFileType == Constants.ReadType.Show)
            {
                // Show reads the range into memory and prints one 32-bit word per line; for big
                // endian each group of 4 bytes is swapped first. Bytes are printed highest first,
                // so bytes 11 22 33 44 print as 0x44332211.
                byte[] loadData = new byte[sumSize];
                api_result = API.Instance.GetData(startAddr, sumSize, loadData, 0);
                if (api_result == 0)
                {
                    if (ProjectData.Instance.OperationTab.Endian == Constants.EndianType.RFLG_ENDIAN_BIG)
                    {
                        Utility.SwapEndian_4Byte(loadData, sumSize);
                    }

                    StringBuilder builder = new StringBuilder(4096);
                    builder.Append("\r\n");
                    builder.Append("Address       Data      \r\n");
                    for (int oi = 0; oi < (int)sumSize; oi += 4)
                    {
                        string addr = string.Format("0x{0:X8}", startAddr + oi);
                        string bin = string.Format("0x{0:X2}{1:X2}{2:X2}{3:X2}", loadData[oi + 3], loadData[oi + 2], loadData[oi + 1], loadData[oi + 0]);
                        builder.Append(addr + "    " + bin + "\r\n");
                    }
                    OutputMessage(builder.ToString());
                }
            }
            return api_result;
        }
        private uint GetInitBaudrate()
        {
            // RL78 family gives 115200 and SWD gives 1500000; SWD is checked second and wins if
            // both apply, and any other case gives 0.
            uint initSpeed = 0;
            if (ProjectData.Instance.IsRL78Family())
            {
                // RL78 only
                initSpeed = 115200;
            }
            if (ProjectData.Instance.ConnectOptionTab.ToolInterface == Constants.ToolInterfaceType.IFTYPE_SWD)
            {
                // SWD only
                initSpeed = 1500000;
            }
            return initSpeed;
        }

        private uint GetQueryBaudrate()
        {
            // First match wins: RL78 family 115200, then by interface FINE 250000, USB 0, CSI
            // 10000, anything else 9600.
            uint speed = 0;
            if (ProjectData.Instance.IsRL78Family())
            {
                // RL78 only
                speed = 115200;
            }
            else if (ProjectData.Instance.ConnectOptionTab.ToolInterface == Constants.ToolInterfaceType.IFTYPE_FINE)
            {
                speed = 250000;
            }
            else if (ProjectData.Instance.ConnectOptionTab.ToolInterface == Constants.ToolInterfaceType.IFTYPE_USB)
            {
                speed = 0;
            }
            else if (ProjectData.Instance.ConnectOptionTab.ToolInterface == Constants.ToolInterfaceType.IFTYPE_CSI)
            {
                speed = 10000;
            }
            else
            {
                speed = 9600;
            }
            return speed;
        }

        private void AddAreaToListArea(AreaInfo areaNew)
        {
            // Entries with the same AreaType merge: lowest start address, summed size, and support
            // flags taken from the newest entry with nonzero size. Areas at 0x2000 and 0x1000,
            // each of size 0x1000, give one area at 0x1000 of size 0x2000.
            bool existsArea = false;
            foreach (var area in ProjectData.Instance.DeviceInfo.ListArea)
            {
                if (area.AreaType == areaNew.AreaType)
                {
                    if (areaNew.StartAddress < area.StartAddress)
                    {
                        area.StartAddress = areaNew.StartAddress;
                    }
                    area.Size += (areaNew.Size);
                    if (areaNew.Size != 0)
                    {
                        area.SupportAW = areaNew.SupportAW;
                        area.SupportErase = areaNew.SupportErase;
                        area.SupportLockbit = areaNew.SupportLockbit;
                        area.SupportOTP = areaNew.SupportOTP;
                        area.SupportWrite = areaNew.SupportWrite;
                    }
                    existsArea = true;
                    break;
                }
            }
            if (!existsArea)
            {
                ProjectData.Instance.DeviceInfo.ListArea.Add(areaNew);
            }
        }

        private uint UCP_LoadData()
        {
            uint api_result = 0;
            // With unique code enabled, reads the entry at NextIndex from the code file and writes
            // it into the buffer at its address. An index past EndIndex, a failed read or an empty
            // entry gives ErrorResult; Overwrite passes RFP_MODIFY_ZERO to SetData.
            if (ProjectData.Instance.UniqueCodeTab.Enable)
            {
                if (ProjectData.Instance.UniqueCodeTab.NextIndex > ProjectData.Instance.UniqueCodeTab.EndIndex)
                {
                    api_result = ErrorResult;
                    OutputMessage(string.Format(Properties.Resources.UcpWarnEnd, ProjectData.Instance.UniqueCodeTab.EndIndex), Constants.MessageMode.Error);
                }
                else
                {
                    uint index = ProjectData.Instance.UniqueCodeTab.NextIndex;
                    uint addr, count;
                    byte[] data;
                    string code;
                    if (UCP.GetCodeData(ProjectData.Instance.UniqueCodeTab.CodeFile.GetAbsolutePath(),
                                         index, out addr, out count, out data, out code)
                         && (count > 0))
                    {
                        uint flagval = ProjectData.Instance.UniqueCodeTab.Overwrite ? (uint)RfpModifyFlag.RFP_MODIFY_ZERO : 0;
                        api_result = API.Instance.SetData(addr, count, data, flagval);
                        if (api_result == 0)
                        {
                            OutputMessage(string.Format(Properties.Resources.UcpSuccess, index, addr, code), Constants.MessageMode.Warn);
                        }
                        else
                        {
                            OutputMessage(Properties.Resources.UcpErrorOverwrite, Constants.MessageMode.Error);
                        }
                    }
                    else
                    {
                        api_result = ErrorResult;
                        OutputMessage(Properties.Resources.UcpErrorGet, Constants.MessageMode.Error);
                    }
                }
            }
            return api_result;
        }

        private void UCP_UpdateIndex()
        {
            if (ProjectData.Instance.UniqueCodeTab.Enable)
            {
                // NextIndex always advances by one, and reaching EndIndex prints the end warning.
                // Index 10 with EndIndex 10 warns and stores 11, so the next UCP_LoadData fails
                // with the end message.
                uint curIndex = ProjectData.Instance.UniqueCodeTab.NextIndex;
                uint nextIndex = ProjectData.Instance.UniqueCodeTab.NextIndex + 1;
                if (curIndex >= ProjectData.Instance.UniqueCodeTab.EndIndex)
                {
                    OutputMessage(string.Format(Properties.Resources.UcpWarnEnd, curIndex), Constants.MessageMode.Warn);
                }
                else
                {
                    OutputMessage(string.Format(Properties.Resources.UcpWarnIncrement, curIndex, nextIndex), Constants.MessageMode.Warn);
                }
                ProjectData.Instance.UniqueCodeTab.NextIndex = nextIndex;
            }
        }

        /// <summary>
        /// GetBaudrateList(false) leaves its offline session open when it succeeds, so the external
        /// loader and area reads below run in it. It is closed here.
        /// </summary>
        public bool LoadDeviceInfo()
        {
            // flag Connect
            if (GetBaudrateList(false))
            {
                // set External Memory Information
                uint api_result = 0;
                // api_result starts at 0, so the external loader step depends only on
                // IsSupportExternalMemorySetting.
                if (api_result == 0 && ProjectData.Instance.IsSupportExternalMemorySetting())
                {
                    api_result = API.Instance.SetupExternalLoader(Settings.ExternalMemoryConfigurationFilePath, ProjectData.Instance.ExternalMemoryTab.SelectedTargetName);
                }

                if (api_result == 0)
                {
                    api_result = GetAreaInfoBlockInfo(false);
                }

                // flag Close
                CloseOfflineSession();

                return api_result == 0;
            }
            return false;
        }

        /// <summary>
        /// Reads clock, baud rate and device info offline, sending the project's MainClock when the
        /// device needs a clock.
        /// </summary>
        public bool GetBaudrateList(bool close)
        {
            // flag Connect
            uint api_result = OpenOfflineSession(false);

            if (api_result == 0)
            {
                api_result = API.Instance.GetClockInfo(ref ProjectData.Instance.DeviceInfo.ClockInfo);

            }
            if (api_result == 0 && ProjectData.Instance.DeviceInfo.ClockInfo.setup_required != 0)
            {
                // Set main clock
                api_result = API.Instance.SetupClock(ProjectData.Instance.ConnectOptionTab.MainClock, 0, 0);
            }
            if (api_result == 0)
            {
                api_result = API.Instance.GetBaudrateInfo(ref ProjectData.Instance.DeviceInfo.BaudrateInfo, ProjectData.Instance.DeviceInfo.BaudrateArray);
            }
            if (api_result == 0)
            {
                // Get Device Information
                api_result = GetDeviceInfo();
            }

            // flag Close, also after a failure, which LoadDeviceInfo does not go on from
            if(close || api_result != 0)
            {
                CloseOfflineSession();
            }

            return api_result == 0;
        }

        public bool GetProgramFileType(string filePath, out RfpFileType fileType, bool ignoreErrorMessage = false)
        {
            // fileType stays UNKNOWN on failure. With ignoreErrorMessage the check is silent;
            // otherwise a missing file or unsupported type shows a dialog. GetLastErrorMsg is read
            // before the result check, so the error list is cleared either way.
            fileType = RfpFileType.UNKNOWN;

            if (!CheckFileExists(new string[] { filePath }, ignoreErrorMessage))
            {
                return false;
            }

            uint api_result = API.Instance.CheckSupportedFileType(filePath.GetAbsolutePath(), out fileType);
            string lastErrorMsg = GetLastErrorMsg();
            if (api_result != 0)
            {
                if (!ignoreErrorMessage)
                {
                    OutputMessage(lastErrorMsg, Constants.MessageMode.Error);
                    MainForm.Instance.DisplayErrorDialog(ErrorMessageType.FileExtensionError, filePath);
                }
                return false;
            }
            return true;
        }

        public bool CheckFileExists(IEnumerable<string> fileList, bool ignoreErrorMessage = false)
        {
            // Stops at the first missing file, after resolving relative paths; an empty list
            // returns true.
            foreach (string file in fileList)
            {
                string file_abs = file.GetAbsolutePath();
                if (!File.Exists(file_abs))
                {
                    if (!ignoreErrorMessage)
                    {
                        MainForm.Instance.DisplayErrorDialog(ErrorMessageType.ProgramFileNotExists, file_abs);
                    }
                    return false;
                }
            }
            return true;
        }

        public bool CheckProgramFiles()
        {
            return CheckProgramFiles(ProjectData.Instance.OperationTab.ProgramFiles, true);
        }

        public bool CheckProgramFiles(IEnumerable<string> fileList)
        {
            // Plain paths are wrapped with type UNKNOWN and address 0 and reloaded, so their types
            // come from the API.
            return CheckProgramFiles(fileList.Select(s => new ProjectData.ProgramFileInfo() { FilePath = s, Address = 0, FileType = RfpFileType.UNKNOWN }), true);
        }

        /// <summary>
        /// Checks existence first, then types; with reloadFile the API supplies each type, and an
        /// error or UNKNOWN fails. KEY files are left out of the combination rule: a
        /// single-use-only type next to any other file, or two image files, fails with
        /// SetOptionBothError. Two files that are neither pass.
        /// </summary>
        public bool CheckProgramFiles(IEnumerable<ProjectData.ProgramFileInfo> fileList, bool reloadFile)
        {
            if (!CheckFileExists(fileList.Select(s => s.FilePath), false))
            {
                return false;
            }
            var fileTypeList = new List<RfpFileType>();
            foreach (var file in fileList)
            {
                string filepath_abs = file.FilePath.GetAbsolutePath();
                RfpFileType fileType = file.FileType;
                if (reloadFile)
                {
                    if (API.Instance.CheckSupportedFileType(filepath_abs, out fileType) != 0 || fileType == RfpFileType.UNKNOWN)
                    {
                        OutputMessage(GetLastErrorMsg(), Constants.MessageMode.Error);
                        MainForm.Instance.DisplayErrorDialog(ErrorMessageType.FileExtensionError, filepath_abs);
                        return false;
                    }
                }
                fileTypeList.Add(fileType);
            }
            fileTypeList = fileTypeList.Where(s => s != RfpFileType.KEY).ToList();
            if ((fileTypeList.Count() > 1 && fileTypeList.Any(s => s.IsSingleUseOnlyFileType())) ||
                fileTypeList.Count(s => s.IsImageFileType()) > 1)
            {
                MainForm.Instance.DisplayErrorDialog(ErrorMessageType.SetOptionBothError, "");
                return false;
            }

            return true;
        }

        public bool GetProgramFileInfo(string filePath, out uint file_size, out uint file_crc)
        {
            // Both outputs start at 0. A missing file returns false without a message, while an
            // API failure prints its error.
            file_size = 0;
            file_crc = 0;
            if (!File.Exists(filePath))
            {
                return false;
            }
            if (API.Instance.GetFileInfo(filePath, out file_size, out file_crc) != 0)
            {
                OutputMessage(GetLastErrorMsg(), Constants.MessageMode.Error);
                return false;
            }
            return true;
        }

        public bool SaveProgramFileToRPI(string filePath)
        {
            // Builds a buffer like a program job without a device: files without unique code, GUI
            // options, then the ListPV block and fill settings unless a secure file is selected,
            // and saves it as RPI. The buffer is deleted whatever the result.
            API.Instance.ErrorMsgList.Clear();

            if (!CheckProgramFiles())
            {
                return false;
            }
            uint func = API.Instance.CreateHex();

            if (func == 0)
            {
                func = CreateBufferFromFile(false);
            }
            if (func == 0)
            {
                func = CreateBufferFromGUI();
            }
            if (func == 0 && !ProjectData.Instance.OperationTab.IsSecureFileSelected)
            {
                func = ModifyBufferFromGUI();
            }
            if (func == 0)
            {
                func = API.Instance.SaveFile(filePath, RfpFileType.RPI, TypeCodeRFP.RFLG_OVERWRITE);
            }
            API.Instance.DeleteHex();
            return func == 0;
        }

        public bool ShowFileChecksum()
        {
            // Loads program files only, without options or unique code, opens an offline session
            // and lets flashOperation compute the checksum; session and buffer are released on
            // every path.
            API.Instance.ErrorMsgList.Clear();

            if (!CheckProgramFiles())
            {
                return false;
            }

            uint func = API.Instance.CreateHex();
            if (func == 0)
            {
                func = LoadProgramFiles();
            }
            if (func == 0)
            {
                func = OpenOfflineSession(ProjectData.Instance.ExternalMemoryTab.EnableExternalMemoryOperation);
            }

            if (func == 0)
            {
                func = flashOperation.ChecksumFile();
            }

            CloseOfflineSession();
            API.Instance.DeleteHex();
            return func == 0;
        }

        public string GetLastErrorMsg()
        {
            // Returns only the newest message but clears the whole list, so a second call in a row
            // returns null.
            if (API.Instance.ErrorMsgList.Any())
            {
                string msg = API.Instance.ErrorMsgList.Last().ErrorMessage;
                API.Instance.ErrorMsgList.Clear();
                return msg;
            }
            return null;
        }

        public uint SetupExternalAreaInfo(string target_name)
        {
            // The target name is stored first because OpenOfflineSession(true) reads it. Blocks in
            // AREA_EXTERNAL1 that can be erased or written are added to ListPV, and
            // UpdateExternalMemoryArea is set whenever the session opened, even if the area read
            // failed.
            ProjectData.Instance.ExternalMemoryTab.SelectedTargetName = target_name;
            uint api_result = OpenOfflineSession(true);
            if (api_result == 0)
            {
                api_result = GetAreaInfoBlockInfo(false);
                if (api_result == 0)
                {
                    // Check both erase/write, default Checked
                    foreach (var blockInfo in ProjectData.Instance.DeviceInfo.ListBlock)
                    {
                        if (blockInfo.AreaType == Constants.AreaType.AREA_EXTERNAL1)
                        {
                            if (blockInfo.SupportErase || blockInfo.SupportWrite)
                            {
                                ProjectData.Instance.BlockSettingTab.ListPV.Add(blockInfo.Num);
                            }
                        }
                    }
                }
                ProjectData.Instance.UpdateExternalMemoryArea = true;
            }
            CloseOfflineSession();
            return api_result;
        }

        public uint GetExternalLoaderInfomation(string targetName, ref RFP_ExternalLoaderInfo loaderInfo)
        {
            // flag Connect
            uint api_result = OpenOfflineSession(true);
            // Session is opened and closed around the single query; the result of the query or of
            // the open is returned.
            if (api_result == 0)
            {
                api_result = API.Instance.GetExternalLoaderInfo(targetName, ref loaderInfo);
            }
            CloseOfflineSession();
            return api_result;
        }

        public uint GetExternalLoaderInfomations(List<RFP_ExternalLoaderInfo> loaderInfos)
        {
            // flag Connect
            uint api_result = OpenOfflineSession(true);
            if (api_result == 0)
            {
                // A fixed 256-entry buffer is passed with its capacity, and only the first count
                // entries are copied; the returned value is that of the open, not of the list
                // call.
                RFP_ExternalLoaderInfo[] loaderInfo = new RFP_ExternalLoaderInfo[256];
                uint count = API.Instance.GetExternalLoaderList(256u, loaderInfo);
                for (uint i = 0; i < count; ++i)
                {
                    loaderInfos.Add(loaderInfo[i]);
                }
            }
            CloseOfflineSession();
            return api_result;
        }

        /// <summary>
        /// Native information callback. Type 0 starts a procedure, 1 prints an address, 2 updates
        /// progress, 3 describes the area or option being processed, 4 maps notices and 5 prints
        /// log text up to LogLevel. Progress goes to the worker while a job runs; the return value
        /// is 1 while the progress dialog is aborting, else 0.
        /// </summary>
        public uint RFP_InformationProc(IntPtr fash, uint type, uint pid, uint param1, IntPtr param2)
        {
            // Muted callbacks skip progress reporting as well as messages and return 0, even while
            // an abort is pending.
            if (SuppressInformationEvent)
            {
                return 0;
            }
            int progressValue = 0;
            var progress = new ProgressInfo();

            string message = "";
            switch (type)
            {
                case 0: // Start
                    Constants.ProcPid myPid = (Constants.ProcPid)pid;
                    // Connect and setup starts print on the same line; other procedures start with
                    // a blank line. The text comes from the resource named after the ProcPid
                    // value.
                    if (myPid != Constants.ProcPid.RPID_CONNECT && myPid != Constants.ProcPid.RPID_SETUP)
                    {
                        message = "\r\n";
                    }
                    message += _res.GetString(Enum.GetName(typeof(Constants.ProcPid), myPid));
                    progress.ProgressText = Properties.Resources.ProgressText;

                    // param1 0 shows 'No' for abort, any other value 'Yes'.
                    progress.ProgressAbort = param1 == 0 ? "No" : "Yes";
                    progressValue = 0;
                    _consoleProgress = 0;

                    progress.ProgressChange = true;
                    OutputMessage(message);
                    break;
                case 2: // progress
                    progressValue = (int)param1;
                    progress.ProgressChange = true;

                    // Console mode prints each passed 10% step once: starting from 0, a value of
                    // 35 prints 10%, 20% and 30%, then 42 prints 40%. A value below the last step
                    // resets the counter.
                    if (CUI.Instance.IsConsoleMode)
                    {
                        if (progressValue < _consoleProgress)
                            _consoleProgress = 0;
                        while (progressValue >= _consoleProgress + 10)
                        {
                            _consoleProgress += 10;
                            OutputMessage(string.Format("{0}%", _consoleProgress));
                        }
                    }
                    break;
                case 3: // info
                    // param2 points to an InfoAreaData structure; area_type 0 prints nothing.
                    InfoAreaData infoArea = (InfoAreaData)Marshal.PtrToStructure(param2, typeof(InfoAreaData));
                    if (infoArea.area_type == 0) // RDL_KIND_NULL
                    {
                        // NOP
                    }
                    else if (infoArea.area_type == 1) // RDL_KIND_AREA
                    {
                        string topMessage = "";
                        string areaMessage = "";
                        topMessage = GetAreaName((Constants.AreaType)infoArea.target);
                        topMessage = string.Format(Properties.Resources.OperationArea, topMessage);
                        // Range text shows start, end and the inclusive size, e.g. 0x0 to 0xFFF
                        // gives the size string for 0x1000.
                        if (infoArea.addr_type == 2) // ADDR_RANGE
                        {
                            areaMessage = string.Format(Properties.Resources.OperationAddress,
                                                        infoArea.start_addr,
                                                        infoArea.end_addr,
                                                        Utility.ConvertSizeString(infoArea.end_addr - infoArea.start_addr + 1));
                        }
                        else if (infoArea.addr_type == 1) // ADDR_START
                        {
                            areaMessage = string.Format(Properties.Resources.OperationStartAddress,
                                                        infoArea.start_addr);
                        }
                        message = topMessage + areaMessage;
                    }
                    else if (infoArea.area_type == 2) // RDL_KIND_OPTION
                    {
                        message = _res.GetString(Enum.GetName(typeof(Constants.OptionDataType), (Constants.OptionDataType)infoArea.target));
                        message = Properties.Resources.OptionInfo + message;
                    }
                    else if (infoArea.area_type == 3) // RDL_KIND_SECURITY
                    {
                        message = _res.GetString(Enum.GetName(typeof(Constants.ProtectDataType), (Constants.ProtectDataType)infoArea.target));
                        message = Properties.Resources.ProtectInfo + message;
                    }

                    if (infoArea.area_type != 0)
                    {
                        OutputMessage(message);
                    }
                    break;
                case 1: // Address
                    // The address is read as a 32-bit value from param2 only when param2 is not
                    // null.
                    if (param2 != IntPtr.Zero)
                    {
                        message = string.Format("Address : 0x{0:X8}", Marshal.ReadInt32(param2));
                        OutputMessage(message);
                    }
                    break;
                case 4: // Notice
                    if (param1 == DccComInvalidNotice)
                    {
                        OutputMessageById(ErrorMessageType.DccComInvalid);
                    }
                    else if (param1 == DccComValidNotice)
                    {
                        OutputMessageById(WarningMessageType.DccComValid);
                    }
                    else if (param1 == AlreadyConnectedNotice)
                    {
                        OutputMessageById(WarningMessageType.AlreadyConnectedWithTool);
                    }
                    break;
                case 5:  // LogLevel
                    // Log text with a level at or below CUI LogLevel is printed as an ANSI string
                    // read from param2.
                    if (param1 <= CUI.Instance.LogLevel)
                    {
                        message = Marshal.PtrToStringAnsi(param2);
                        OutputMessage(message);
                    }
                    break;
                default: break;
            }
            // Progress is reported for every callback type, with value 0 for all types except 2.
            if (_backgroundwork != null)
            {
                _backgroundwork.ReportProgress(progressValue, progress);
            }

            return (uint)(ProgressDlg.Instance.IsAborting ? 1 : 0);
        }

        /// <summary>
        /// Native query callback for authentication data. The size bytes at data are copied out,
        /// possibly replaced, and written back. Silent mode refuses with 1; otherwise a dialog
        /// sized to size is shown, prefilled with the current bytes. OK stores the value and
        /// AutoAuthen in the project; cancel returns 1. Other query types return 0 with data
        /// unchanged.
        /// </summary>
        public uint RFP_QueryProc(IntPtr fash, uint type, uint id_type, uint size, IntPtr data, ref uint output)
        {
            uint ret = 0;
            byte[] bytes = new byte[size];
            Marshal.Copy(data, bytes, 0, (int)size);

            if (type == (uint)Constants.RFI_SetIdCodeProtectType.RFI_IDCODE_TYPE_AUTH)
            {
                if (CUI.Instance.IsSilentMode)
                {
                    ret = 1;
                }
                else
                {
                    IDCodeAndPwdDlg.DlgType dlgType;
                    switch (id_type)
                    {
                        case Constants.RFLG_FUNC_UINITCODE_PROT_ADD_ID_CODE:
                            dlgType = IDCodeAndPwdDlg.DlgType.ID;
                            break;
                        case Constants.RFLG_FUNC_UINITCODE_PROT_ADD_FLASH_PASS:
                            dlgType = IDCodeAndPwdDlg.DlgType.Code;
                            break;
                        case Constants.RFLG_FUNC_UINITCODE_PROT_ADD_EEPFLASH_PASS:
                            dlgType = IDCodeAndPwdDlg.DlgType.Data;
                            break;
                        case Constants.RFLG_FUNC_UINITCODE_SET_AUTHKEY_RMA: // ACK RMA Key
                            // The RMA acknowledge key dialog type depends on size: 32 bytes gives
                            // ACK_CMAC, any other size ACK_HMAC.
                            dlgType = (size == 32) ? IDCodeAndPwdDlg.DlgType.ACK_CMAC : IDCodeAndPwdDlg.DlgType.ACK_HMAC;
                            break;
                        default: //ID Code will be random type, or other type will be added.
                            dlgType = IDCodeAndPwdDlg.DlgType.Common;
                            break;
                    }
                    var dialog = new IDCodeAndPwdDlg(dlgType, size);
                    dialog.Value = bytes.CovertByteArrayToString();
                    dialog.AutoAuthen = ProjectData.Instance.ConnectOptionTab.AutoAuthen;
                    if (dlgType == IDCodeAndPwdDlg.DlgType.Common)
                    {
                        // Only the Common dialog gets a name from the project for this id_type.
                        dialog.IDName = ProjectData.Instance.GetIDName((uint) id_type);
                    }
                    if (ShowDialogFromThread(dialog) == DialogResult.OK)
                    {
                        bytes = dialog.Value.ConvertStringToByteArray();
                        ProjectData.Instance.ConnectOptionTab.AutoAuthen = dialog.AutoAuthen;   // auto save
                        ProjectData.Instance.SetIDData(id_type, dialog.Value);
                    }
                    else
                    {
                        ret = 1;
                    }
                }
            }

            Marshal.Copy(bytes, 0, data, bytes.Length);
            return ret;
        }

        public void EnableDriverLog(string filename)
        {
            // Appends to the file in LogEncoding with a start marker, then registers the driver
            // callback; any exception leaves _drvlog null, so logging stays off.
            try
            {
                _drvlog = new StreamWriter(filename, true, CUI.Instance.LogEncoding);
                _drvlog.WriteLine("--------------------- Log Start ---------------------");

                API.Instance.RegisterDrvProc(_myDPROC);
            }
            catch
            {
                _drvlog = null;
            }
        }

        public void CloseDriverLog()
        {
            // Unregisters the callback before writing the end marker and disposing, so no driver
            // data reaches a closed writer. Calling it while logging is off does nothing.
            if (_drvlog != null)
            {
                API.Instance.RegisterDrvProc(null);
                _drvlog.WriteLine("--------------------- Log End ---------------------");
                _drvlog.Dispose();
                _drvlog = null;
            }
        }

        [ExcludeFromCodeCoverage]
        private string convertByteToString(byte[] data, int leftspace)
        {
            // Eight bytes per line as hex pairs without spaces; 20 bytes give 3 lines. The first
            // line starts with a '[HH:mm:ss.fff] ' time stamp, and the 15 spaces on later lines
            // match its width; leftspace indents every line after that prefix.
            int count = 8;
            int line = (data.Length + count - 1) / count;
            StringBuilder builder = new StringBuilder(8096);
            for (int li = 0; li < line; li++)
            {
                if (li == 0)
                {
                    var str = DateTime.Now.ToString("HH:mm:ss.fff");
                    builder.AppendFormat("[{0}] ", str);
                }
                else
                {
                    builder.Append("               ");
                }
                builder.Append(' ', leftspace);
                foreach (var c in data.Select(n => n.ToString("X2")).Skip(li * count).Take(count))
                {
                    builder.Append(c);
                }
                builder.AppendLine();
            }
            return builder.ToString();
        }

        [ExcludeFromCodeCoverage]
        public void RFP_DriverProc(IntPtr fash, uint type, uint size, IntPtr data)
        {
            // Only send and receive scan data are logged; sent data starts at column 0 and
            // received data is indented by 20 spaces, which keeps the two directions apart in the
            // log.
            if (type != (uint)Constants.DRV_Type.RFLG_DRV_SCAN_S && type != (uint)Constants.DRV_Type.RFLG_DRV_SCAN_R)
            {
                return;
            }
            if (_drvlog == null)
            {
                return;
            }

            byte[] bytes = new byte[size];
            Marshal.Copy(data, bytes, 0, (int)size);
            if (type == (uint)Constants.DRV_Type.RFLG_DRV_SCAN_S)
            {
                _drvlog.Write(convertByteToString(bytes, 0));
            }
            else if (type == (uint)Constants.DRV_Type.RFLG_DRV_SCAN_R)
            {
                _drvlog.Write(convertByteToString(bytes, 20));
            }
        }
    }
}
