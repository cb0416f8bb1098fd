/*
 * Runs the programmer's flash operations through the API singleton: erase, write, verify,
 * checksum, memory and option reads, blank checks, read-modify-write and state transitions. Most
 * methods take their settings from ProjectData and TempData, turn them into action bits, flags or
 * address lists, and return the API's UInt32 status, where 0 means success. Read results are
 * written back into TempData.Instance, which the caller reads afterwards. ReadDeviceInfo,
 * ReadModifyWrite and ModifyData send each status through an APIResultException and catch
 * InvalidOperationException, so an exception ends the remaining steps and the last stored Result
 * is returned.
 */
namespace RFPV3 {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml;

    public class FlashOperation : IFlashOperation {
        /// <summary>
        /// The Flash instance receives this class's console messages, and ReadBlockInfo uses it to
        /// silence per-call output while it runs a series of blank checks.
        /// </summary>
        private Flash _flash;
        public FlashOperation(Flash flash_inst) {
            this._flash = flash_inst;
        }
        /// <summary>
        /// Always returns 0 and does not contact the device.
        /// </summary>
        public UInt32 Signature() {
            return 0;
        }

        /// <summary>
        /// switch operation by command
        /// </summary>
        public UInt32 AutoProcedure(Boolean runErase, Boolean runWrite, Boolean runVerify, Boolean runWriteOption, Boolean runVerifyOption, Boolean runChecksum, bool isChipMode) {
            // Builds one combined API.AutoProcedure call. The boolean arguments choose action
            // bits, OperationSettingTab chooses the flags, and the program/verify block ranges
            // from BlockSettingTab give the address lists. For example, runWrite and runVerify
            // alone give action = Write | Verify, with flags taken from the fill, auto-erase and
            // verify settings.
            List<UInt32> listStartAddr = new List<UInt32>();
            List<UInt32> listEndAddr = new List<UInt32>();
            Utility.GetBlockAddrList(ProjectData.Instance.BlockSettingTab.ListPV, ProjectData.Instance.DeviceInfo.ListBlock, ref listStartAddr, ref listEndAddr);
            // Action starts as None and gets one bit OR'd in for each requested step, so any
            // combination goes to the API in a single call.
            var action = Constants.AutoProcedureActions.None;
            if (runErase) {
                // The block erase (the default) erases the program/verify block ranges.
                switch (ProjectData.Instance.OperationSettingTab.EraseOption) {
                    case Constants.EraseOptionType.EraseChip:
                        action = action | Constants.AutoProcedureActions.EraseChip;
                        break;
                    case Constants.EraseOptionType.EraseAll:
                        action = action | Constants.AutoProcedureActions.EraseAll;
                        break;
                    // Block and range erase share one action, and both use the same start and end
                    // lists built above.
                    case Constants.EraseOptionType.EraseBlock:
                    case Constants.EraseOptionType.EraseRange:
                        action = action | Constants.AutoProcedureActions.EraseRange;
                        break;
                }
            }
            if (runWrite) {
                action = action | Constants.AutoProcedureActions.Write;
            }
            if (runVerify) {
                action = action | Constants.AutoProcedureActions.Verify;
            }
            if (runWriteOption) {
                action = action | Constants.AutoProcedureActions.WriteFlashOptions;
            }
            if (runVerifyOption) {
                action = action | Constants.AutoProcedureActions.VerifyFlashOptions;
            }
            if (runChecksum) {
                action = action | Constants.AutoProcedureActions.ChecksumDevice;
            }
            // The checksum type is passed on every call, even when no checksum action is set.
            Constants.ChecksumOptionType sumtype = ProjectData.Instance.OperationSettingTab.ChecksumOption;
            Constants.AutoProcedureFlags flags = Constants.AutoProcedureFlags.None;
            if (ProjectData.Instance.OperationSettingTab.FillCode) {
                flags |= Constants.AutoProcedureFlags.FillCode;
            }
            if (ProjectData.Instance.OperationSettingTab.FillData) {
                flags |= Constants.AutoProcedureFlags.FillData;
            }

            // Auto-erase before programming is on by default, so the flag is only added when the
            // setting turns it off.
            if (!ProjectData.Instance.OperationSettingTab.EraseBeforeProram) {
                flags |= Constants.AutoProcedureFlags.NoAutoErase;
            }

            if (ProjectData.Instance.OperationSettingTab.VerifyOption == Constants.VerifyOptionType.VerifyOPT_VerifyCommand) {
                flags |= Constants.AutoProcedureFlags.UseVerifyCommand;
            }
            if (ProjectData.Instance.OperationSettingTab.SkipIDCodeVerify) {
                flags |= Constants.AutoProcedureFlags.SkipIDVerify;
            }

            if (ProjectData.Instance.OperationSettingTab.CreateAndWriteHeaders) {
                flags |= Constants.AutoProcedureFlags.WithHeader;
            }
            // Area checksum is used only when a checksum is actually requested and the range-sum
            // setting is off; otherwise the checksum covers the block ranges in the lists.
            if (!ProjectData.Instance.OperationSettingTab.UseRangeSum && runChecksum) {
                flags |= Constants.AutoProcedureFlags.AreaChecksum;
            }
            // In chip mode the IgnoreRange flag is added, although the block lists are still
            // passed.
            if (isChipMode) {
                flags |= Constants.AutoProcedureFlags.IgnoreRange;
            }
            // When no step was requested, the device is never called and 0 is returned as success.
            if (action != Constants.AutoProcedureActions.None) {
                return API.Instance.AutoProcedure(action, listStartAddr.Count(), listStartAddr.ToArray(), listEndAddr.ToArray(), sumtype, flags);
            }
            return 0;
        }

        public UInt32 EraseChip() {
            return API.Instance.Erase(UInt32.MaxValue);
        }

        /// <summary>
        /// Shared body of ChecksumDevice and ChecksumFile, which differ only in the action passed.
        /// With range sum on, the selected program/verify blocks give the ranges. With it off,
        /// empty lists with count 0 are sent together with the AreaChecksum flag.
        /// </summary>
        internal UInt32 ChecksumDeviceAndFile(Constants.AutoProcedureActions actions) {
            List<UInt32> listStartAddr = new List<UInt32>();
            List<UInt32> listEndAddr = new List<UInt32>();
            if (ProjectData.Instance.OperationSettingTab.UseRangeSum) {
                Utility.GetBlockAddrList(ProjectData.Instance.BlockSettingTab.ListPV, ProjectData.Instance.DeviceInfo.ListBlock, ref listStartAddr, ref listEndAddr);
                // Range sum with no selected blocks counts as success, and no checksum is
                // computed.
                if (!listStartAddr.Any()) {
                    return 0;
                }
            }
            Constants.ChecksumOptionType sumtype = ProjectData.Instance.OperationSettingTab.ChecksumOption;
            Constants.AutoProcedureFlags flags = Constants.AutoProcedureFlags.None;
            if (!ProjectData.Instance.OperationSettingTab.UseRangeSum) {
                flags |= Constants.AutoProcedureFlags.AreaChecksum;
            }
            return API.Instance.AutoProcedure(actions, listStartAddr.Count(), listStartAddr.ToArray(), listEndAddr.ToArray(), sumtype, flags);
        }

        public UInt32 ChecksumDevice() {
            return ChecksumDeviceAndFile(Constants.AutoProcedureActions.ChecksumDevice);
        }

        public UInt32 ChecksumFile() {
            return ChecksumDeviceAndFile(Constants.AutoProcedureActions.ChecksumFile);
        }
        /// <summary>
        /// Reads device memory after API.CreateHex. The area and the blank-skipping choice come
        /// from TempData. A chip read passes AREA_ALL, and any other area type reads
        /// MemInfoStartAddr to MemInfoEndAddr.
        /// </summary>
        public UInt32 ReadMemory() {
            UInt32 ret = 0;
            API.Instance.CreateHex();
            UInt32 option = 0;
            if (TempData.Instance.MemInfoSkipBlankArea) {
                // RFLG_PARTIALREAD is the option used when blank areas are to be skipped; 0 reads
                // everything.
                option = TypeCodeRFP.RFLG_PARTIALREAD;
            }
            if (TempData.Instance.MemInfoArea == Constants.AreaType.AREA_CHIP) {
                // A whole-chip read passes AREA_ALL instead of a start and end address.
                ret = API.Instance.Read((uint)Constants.AreaType.AREA_ALL, option);
            }
            else {
                ret = API.Instance.RangeRead(TempData.Instance.MemInfoStartAddr, TempData.Instance.MemInfoEndAddr, option);
            }
            return ret;
        }
        /// <summary>
        /// Fills TempData.BlockInfoNotBlank with the numbers of non-blank blocks, then adds the
        /// lock-bit and OTP block lists when the device supports them. The first non-zero API
        /// status stops the checks and is returned.
        /// </summary>
        public UInt32 ReadBlockInfo() {
            UInt32 ret = 0;
            _flash.OutputMessage("\r\n" + Properties.Resources.ReadBlankInfo, Constants.MessageMode.Normal);
            // Stays true while the blank checks run, so each API call writes no message of its
            // own, and is reset to false after the loops.
            _flash.SuppressOutputMessage = true;
            UInt32 res = 0;
            // RPType2 devices are checked per area, and every block belonging to a non-blank area
            // is marked. Other protocols are checked block by block with a range blank check.
            if (ProjectData.Instance.DeviceInfo.DeviceInfo.protocol == (uint)Constants.SunapiProtocolType.RPType2) {
                foreach (var item in ProjectData.Instance.DeviceInfo.ListArea) {
                    ret = API.Instance.BlankCheck((uint)item.AreaType, ref res);
                    // This break leaves the area loop, so later areas are not checked and the
                    // lock-bit and OTP reads below are skipped.
                    if (ret != 0) {   //api error
                        break;
                    }
                    if (res == 0) { //not blank
                        foreach (var block in ProjectData.Instance.DeviceInfo.ListBlock) {
                            if (block.AreaType == item.AreaType) {
                                TempData.Instance.BlockInfoNotBlank.Add(block.Num);
                            }
                        }
                    }
                }
            }
            else {
                foreach (var item in ProjectData.Instance.DeviceInfo.ListBlock) {
                    // Blocks that support neither erase nor write are skipped entirely.
                    if (item.SupportErase || item.SupportWrite) {
                        // A writable block that cannot be erased is marked not blank without any
                        // device check.
                        if (!item.SupportErase) {
                            TempData.Instance.BlockInfoNotBlank.Add(item.Num);
                        }
                        else {
                            ret = API.Instance.RangeBlankCheck(item.StartAddress, item.EndAddress, ref res);
                            if (ret != 0) {   //api error
                                break;
                            }
                            if (res == 0) { //not blank
                                TempData.Instance.BlockInfoNotBlank.Add(item.Num);
                            }
                        }
                    }
                }
            }
            _flash.SuppressOutputMessage = false;
            // Lock-bit and OTP lists are read only when every blank check succeeded, and OTP only
            // when the lock-bit read also returned 0.
            if (ret == 0 && ProjectData.Instance.DeviceInfo.SupportLockbit) {
                ret = this.GetBlockNumListOfOptionData((uint)Constants.DeviceOptionDataType.DOPT_LOCK, ref TempData.Instance.BlockInfoLockbit);
            }
            if (ret == 0 && ProjectData.Instance.DeviceInfo.SupportOTP) {
                ret = this.GetBlockNumListOfOptionData((uint)Constants.DeviceOptionDataType.DOPT_OTP, ref TempData.Instance.BlockInfoOTP);
            }
            return ret;
        }
        public UInt32 ReadDeviceInfo() {
            // Reads the whole chip, then queries each option the device reports through HasOption
            // and copies the decoded values into TempData.DeviceOption. Each status goes into
            // ret.Result and is overwritten by the next call, so the return value is normally the
            // status of the last call made.
            var ret = new APIResultException();
            try {
                //default setting
                ret.Result = API.Instance.Read((uint)Constants.AreaType.AREA_CHIP, 0);

                if (ProjectData.Instance.DeviceInfo.SupportLockbit && API.Instance.HasOption((uint)Constants.OptionType.OPT_LOCK)) {
                    TempData.Instance.DeviceOption.SetLockbit = true;
                }
                if (ProjectData.Instance.DeviceInfo.SupportOTP && API.Instance.HasOption((uint)Constants.OptionType.OPT_OTP)) {
                    TempData.Instance.DeviceOption.SetOTP = true;
                }
                if (ProjectData.Instance.DeviceInfo.DeviceInfo.support_faw && API.Instance.HasOption((uint)Constants.OptionType.OPT_FAW)) {
                    TempData.Instance.DeviceOption.SetAW = true;
                    // Access-window blocks are decoded into BlockInfoAW the same way as lock-bit
                    // and OTP blocks.
                    ret.Result = this.GetBlockNumListOfOptionData((uint)Constants.OptionType.OPT_FAW, ref TempData.Instance.BlockInfoAW);
                    if (API.Instance.HasOption((uint)Constants.OptionType.OPT_FAWCTRL)) {
                        uint awCtrl;
                        ret.Result = API.Instance.GetOptionUInt((uint)Constants.OptionType.OPT_FAWCTRL, out awCtrl);
                        if (awCtrl.HasFlag((uint)Constants.AWControlFlags.Disable)) {
                            TempData.Instance.DeviceOption.DisableRewritingAW = true;
                        }
                        if (awCtrl.HasFlag((uint)Constants.AWControlFlags.Inside)) {
                            TempData.Instance.DeviceOption.OperationAW = Constants.AccessWindowControlType.Inside;
                        }
                    }
                }
                if (API.Instance.HasOption((uint)Constants.OptionType.OPT_PRGRP)) {
                    uint prgrp;
                    ret.Result = API.Instance.GetOptionUInt((uint)Constants.OptionType.OPT_PRGRP, out prgrp);
                    if (prgrp.HasFlag((uint)Constants.ProgramProtectionFlags.Dislable)) {
                        TempData.Instance.DeviceOption.DisableRewritingRP = true;
                    }
                }

                if (ProjectData.Instance.DeviceInfo.DeviceInfo.opbt_size != 0 && API.Instance.HasOption((uint)Constants.OptionType.OPT_OPBT)) {
                    var opbt = new byte[ProjectData.Instance.DeviceInfo.DeviceInfo.opbt_size];
                    ret.Result = API.Instance.GetOption((uint)Constants.OptionType.OPT_OPBT, ProjectData.Instance.DeviceInfo.DeviceInfo.opbt_size, opbt);
                    // Standard OPBT values are decoded into ListOPBT starting at index 0, and the
                    // extended values below start at index 8.
                    ret.Result = Utility.GetUintInfoFromByteArray(opbt, TempData.Instance.DeviceOption.ListOPBT, 0);
                }

                if (ProjectData.Instance.DeviceInfo.DeviceInfo.opbtex_size != 0) {
                    TempData.Instance.OpbtExSize = (int)API.Instance.GetOptionSize((uint)Constants.OptionType.OPT_OPBTEX);
                    // Extended OPBT is read only when the device tab enables it; a size of 0 skips
                    // the read.
                    if (!ProjectData.Instance.DeviceOptionTab.EnableExtendOPBT) {
                        TempData.Instance.OpbtExSize = 0;
                    }
                    if (TempData.Instance.OpbtExSize != 0) {
                        var opbtex = new byte[TempData.Instance.OpbtExSize];
                        ret.Result = API.Instance.GetOption((uint)Constants.OptionType.OPT_OPBTEX, (uint)TempData.Instance.OpbtExSize, opbtex);
                        ret.Result = Utility.GetUintInfoFromByteArray(opbtex, TempData.Instance.DeviceOption.ListOPBT, 8);
                    }
                }

                if (API.Instance.HasOption((uint)Constants.OptionType.OPT_ICUS2ND)) {
                    uint icusvalue;
                    ret.Result = API.Instance.GetOptionUInt((uint)Constants.OptionType.OPT_ICUS2ND, out icusvalue);
                    if (icusvalue.HasFlag((uint)Constants.ICUSFlags.SmartPkg)) {
                        TempData.Instance.DeviceOption.SetICUS = true;
                    }
                    if (icusvalue.HasFlag((uint)Constants.ICUSFlags.SecurityMode)) {
                        TempData.Instance.DeviceOption.SecurityMode = Constants.SecurityModeType.IDAuthen;
                    }
                    if (icusvalue.HasFlag((uint)Constants.ICUSFlags.DisableReadCmd)) {
                        TempData.Instance.DeviceOption.DisableReadCmd = true;
                    }
                    if (icusvalue.HasFlag((uint)Constants.ICUSFlags.DisableProgramCmd)) {
                        TempData.Instance.DeviceOption.DisableProgramCmd = true;
                    }
                    if (icusvalue.HasFlag((uint)Constants.ICUSFlags.DisableEraseCmd)) {
                        TempData.Instance.DeviceOption.DisableEraseCmd = true;
                    }
                    if (icusvalue.HasFlag((uint)Constants.ICUSFlags.DisableBootProgram)) {
                        TempData.Instance.DeviceOption.DisableBootProgram = true;
                    }
                    if (icusvalue.HasFlag((uint)Constants.ICUSFlags.DisableSerialProgram)) {
                        TempData.Instance.DeviceOption.SetDisableSerialProgram = true;
                    }
                    if (icusvalue.HasFlag((uint)Constants.ICUSFlags.DisableIDAuth)) {
                        TempData.Instance.DeviceOption.DisableInitCmd = true;
                    }
                    if (icusvalue.HasFlag((uint)Constants.ICUSFlags.DisableTestmode)) {
                        TempData.Instance.DeviceOption.DisableTestMode = true;
                    }
                    if (icusvalue.HasFlag((uint)Constants.ICUSFlags.DisableAuthenticationAL1)) {
                        TempData.Instance.DeviceOption.DisableAuthenticationAL1 = true;
                    }
                    if (icusvalue.HasFlag((uint)Constants.ICUSFlags.DisableAuthenticationAL2)) {
                        TempData.Instance.DeviceOption.DisableAuthenticationAL2 = true;
                    }
                    if (icusvalue.HasFlag((uint)Constants.ICUSFlags.DisableLockBootTransition)) {
                        TempData.Instance.DeviceOption.DisableLockBootTransition = true;
                    }
                }

                if (API.Instance.HasOption((uint)Constants.OptionType.OPT_BTBLS)) {
                    var btbls = new byte[1];
                    ret.Result = API.Instance.GetOption((uint)Constants.OptionType.OPT_BTBLS, 1, btbls);
                    TempData.Instance.DeviceOption.BTBLS = CommonFunction.CovertByteArrayToString(btbls);
                    if (API.Instance.HasOption((uint)Constants.OptionType.OPT_BTBLSCTRL)) {
                        uint btblsctrl;
                        ret.Result = API.Instance.GetOptionUInt((uint)Constants.OptionType.OPT_BTBLSCTRL, out btblsctrl);
                        TempData.Instance.DeviceOption.BTBLSProtect = btblsctrl.HasFlag((uint)Constants.BTBLSControlType.Disable);
                    }
                }

                if (ProjectData.Instance.DeviceInfo.IDSize > 0 && API.Instance.HasOption((uint)Constants.OptionType.OPT_IDCODE)) {
                    var idcode = new byte[ProjectData.Instance.DeviceInfo.DeviceInfo.id_size];
                    ret.Result = API.Instance.GetOption((uint)Constants.OptionType.OPT_IDCODE, ProjectData.Instance.DeviceInfo.DeviceInfo.id_size, idcode);
                    TempData.Instance.DeviceOption.IdCode = CommonFunction.CovertByteArrayToString(idcode);
                }
                if (ProjectData.Instance.DeviceInfo.PasswordSize > 0) {
                    // One buffer of pw_size bytes is used for both passwords; each read is turned
                    // into a string before the buffer is filled again.
                    var pw = new byte[ProjectData.Instance.DeviceInfo.DeviceInfo.pw_size];
                    ret.Result = API.Instance.GetOption((uint)Constants.OptionType.OPT_PW_CODE, ProjectData.Instance.DeviceInfo.DeviceInfo.pw_size, pw);
                    TempData.Instance.DeviceOption.CodeFlashPWD = CommonFunction.CovertByteArrayToString(pw);
                    ret.Result = API.Instance.GetOption((uint)Constants.OptionType.OPT_PW_DATA, ProjectData.Instance.DeviceInfo.DeviceInfo.pw_size, pw);
                    TempData.Instance.DeviceOption.DataFlashPWD = CommonFunction.CovertByteArrayToString(pw);
                }
                if (API.Instance.HasOption((uint)Constants.OptionType.OPT_LCST)) {
                    uint statevalue;
                    ret.Result = API.Instance.GetOptionUInt((uint)Constants.OptionType.OPT_LCST, out statevalue);
                    TempData.Instance.DeviceOption.State = (Constants.DlmStateType)statevalue;
                }

                if (API.Instance.HasOption((uint)Constants.OptionType.OPT_BNYBL)) {
                    // The option size in bytes is divided by 4 to get the number of UInt32 values.
                    // For example, 24 bytes gives a count of 6. The first five values are always
                    // copied, and BoundaryDSA only when the count is above 5.
                    uint count = API.Instance.GetOptionSize((uint)Constants.OptionType.OPT_BNYBL) / (uint)sizeof(UInt32);
                    UInt32[] boundary_value;
                    ret.Result = API.Instance.GetOptionUInt((uint)Constants.OptionType.OPT_BNYBL, count, out boundary_value);
                    TempData.Instance.DeviceOption.BoundaryCFS = (int)boundary_value[0];
                    TempData.Instance.DeviceOption.BoundaryCFNSC = (int)boundary_value[1];
                    TempData.Instance.DeviceOption.BoundaryDFS = (int)boundary_value[2];
                    TempData.Instance.DeviceOption.BoundarySRS = (int)boundary_value[3];
                    TempData.Instance.DeviceOption.BoundarySRNSC = (int)boundary_value[4];

                    if (count > 5) {
                        TempData.Instance.DeviceOption.BoundaryDSA = (int)boundary_value[5];
                    }
                }

                //injected keys check
                var checkKeys = GetInjectedKeyTypeList();
                if (checkKeys.Any()) {
                    List<uint> verifiedKeys;
                    GetInjectedKeysInDevice(checkKeys, out verifiedKeys);
                    TempData.Instance.DeviceKeys = verifiedKeys;
                }

                if (API.Instance.HasOption((uint)Constants.OptionType.OPT_AROL)) {
                    uint arolvalue;
                    ret.Result = API.Instance.GetOptionUInt((uint)Constants.OptionType.OPT_AROL, out arolvalue);
                    TempData.Instance.DeviceOption.AntiRollbackUIntValue = arolvalue;
                }

                if (API.Instance.HasOption((uint)Constants.OptionType.OPT_LOCKREG)) {
                    // The lock register option is read with a fixed 18-byte buffer and stored as a
                    // string.
                    var lockbitvalue = new byte[18];
                    ret.Result = API.Instance.GetOption((uint)Constants.OptionType.OPT_LOCKREG, 18, lockbitvalue);
                    TempData.Instance.DeviceOption.LockBitOption = CommonFunction.CovertByteArrayToString(lockbitvalue);
                }
                if (API.Instance.HasOption((uint)Constants.OptionType.OPT_CPU_FLG)) {
                    UInt32 vregoption;
                    ret.Result = API.Instance.GetOptionUInt((uint)Constants.OptionType.OPT_CPU_FLG, out vregoption);
                    if (vregoption.HasFlag((uint)Constants.CpuFlagType.Enable1)) {
                        TempData.Instance.DeviceOption.CpuFlagChangeMasterCpuFrom0To1 = true;
                    }
                    if (vregoption.HasFlag((uint)Constants.CpuFlagType.Couete)) {
                        TempData.Instance.DeviceOption.CpuFlagDisableSecurityExtensionForCpu1 = true;
                    }

                }

            }
            catch (InvalidOperationException) {
            }
            // Returns the last stored status, including when an InvalidOperationException cut the
            // sequence short.
            return ret.Result;
        }

        /// <summary>
        /// Returns the key types to check, in order: the owner public key in internal mode, the set
        /// for TrustZone type 1 or else type 2, then the SHA digest in internal mode. Devices
        /// without TrustZone get an empty list.
        /// </summary>
        private List<UInt32> GetInjectedKeyTypeList() {
            var ret = new List<uint>();
            if (ProjectData.Instance.DeviceInfo.HasTrustZone) {
                if (CUI.Instance.IsInternalMode) {
                    ret.Add((uint)Constants.TrustZoneInjectionKeyType.OwnerAuthPublicKey);
                }

                // When both TrustZone types are reported, only the type 1 keys are added.
                if (ProjectData.Instance.DeviceInfo.HasTrustZoneType1) {
                    ret.Add((uint)Constants.TrustZoneInjectionKeyType.KuFwAuthKeyPairKey);
                    ret.Add((uint)Constants.TrustZoneInjectionKeyType.KuFwAuthKeyPairNonce);
                    ret.Add((uint)Constants.TrustZoneInjectionKeyType.AesKey);
                }
                else if (ProjectData.Instance.DeviceInfo.HasTrustZoneType2) {
                    ret.Add((uint)Constants.TrustZonePKIInjectionKeyType.NonSecurePrivateKey);
                    ret.Add((uint)Constants.TrustZonePKIInjectionKeyType.NonSecureCertificate);
                    ret.Add((uint)Constants.TrustZoneInjectionKeyType.AesKey);
                }

                if (CUI.Instance.IsInternalMode) {
                    ret.Add((uint)Constants.TrustZoneInjectionKeyType.ShaDigest);
                }
            }
            return ret;
        }

        /// <summary>
        /// Keeps, in input order, each key type that the device reports as injected.
        /// </summary>
        private void GetInjectedKeysInDevice(List<UInt32> checkKeys, out List<UInt32> verifiedKeys) {
            verifiedKeys = new List<uint>();
            foreach (var key in checkKeys) {
                if (API.Instance.HasInjectedKeyInDevice(key)) {
                    verifiedKeys.Add(key);
                }
                else {
                    // An absent key clears API.ErrorMsgList, so a failed lookup leaves no error
                    // entries behind for later output.
                    API.Instance.ErrorMsgList.Clear();
                }
            }
        }
        /// <summary>
        /// Blank-checks every device area except AREA_CONFIG1 and prints one Blank or NotBlank line
        /// per area. isblank becomes false if any area is not blank. With no areas, it returns 0
        /// with isblank true.
        /// </summary>
        public UInt32 BlankCheck(out bool isblank) {
            UInt32 ret = 0;
            isblank = true;
            String msg = "";
            foreach (var area in ProjectData.Instance.DeviceInfo.ListArea) {
                UInt32 res = 0;
                if (area.AreaType != Constants.AreaType.AREA_CONFIG1) {
                    // Once a check fails, the remaining areas are not checked, no message is added
                    // and nothing is printed; the failing status is returned.
                    if (ret == 0) {
                        ret = API.Instance.BlankCheck((uint)area.AreaType, ref res);
                    }
                    if (ret == 0) {
                        string line;
                        if (res == 0) {
                            line = String.Format(Properties.Resources.NotBlank, area.Name);
                            isblank = false;
                        }
                        else {
                            line = String.Format(Properties.Resources.Blank, area.Name);
                        }
                        msg = msg + "\r\n" + line;
                    }
                }
            }
            if (ret == 0) {
                _flash.OutputMessage(msg, Constants.MessageMode.Normal);
            }
            return ret;
        }
        
        /// <summary>
        /// flash modify command, read->modify->write
        /// </summary>
        /// <param name="infos">modify targets</param>
        public UInt32 ReadModifyWrite(List<CUI.ReadModifyWriteInfo> infos) {
            // Collects the blocks that each modify target selects through ContainedIn, reads those
            // block ranges from the device, patches the read data with ModifyData, then writes the
            // same ranges back with auto-erase. Read, modify and write run in that order, so the
            // patch applies to the data just read.
            API.Instance.CreateHex();
            List<BlockInfo> blockList = new List<BlockInfo>();
            foreach (var info in infos) {
                UInt32 startAddress = info.Address;
                // The end address is inclusive. For example, Address 0x1000 with Size 0x10 gives
                // an end address of 0x100F.
                UInt32 endAddress = info.Address + info.Size - 1;
                blockList.AddRange(ProjectData.Instance.DeviceInfo.ListBlock.Where(s => s.ContainedIn(startAddress, endAddress)));

            }
            List<UInt32> listStartAddr = new List<UInt32>();
            List<UInt32> listEndAddr = new List<UInt32>();
            foreach (var block in blockList) {
                listStartAddr.Add(block.StartAddress);
                listEndAddr.Add(block.EndAddress);
            }
            var ret = new APIResultException();
            try {
                ret.Result = API.Instance.RangeRead((uint)listStartAddr.Count, listStartAddr.ToArray(), listEndAddr.ToArray(), 0);
                ret.Result = this.ModifyData(infos);
                ret.Result = API.Instance.RangeWrite((uint)listStartAddr.Count, listStartAddr.ToArray(), listEndAddr.ToArray(), (uint)Constants.WriteMode.WithAutoErase);

            }
            catch (InvalidOperationException) {

            }
            return ret.Result;
        }
        public UInt32 SWASRecover() {
            return API.Instance.BootCommand((uint)Constants.SpecialOperationType.SWAS_RECOVER);

        }

        /// <summary>
        /// Reads one device option, fetches its bytes at the size the API reports, and turns them
        /// into block numbers with Utility.GetBlockNumList. It stops at the first non-zero status
        /// and returns it.
        /// </summary>
        internal UInt32 GetBlockNumListOfOptionData(UInt32 optType, ref List<int> blockNumList) {
            UInt32 ret = API.Instance.ReadDeviceOption(optType);
            if (ret == 0) {
                UInt32 opbtSize = API.Instance.GetOptionSize(optType);
                var callbackValue = new byte[opbtSize];
                ret = API.Instance.GetOption(optType, opbtSize, callbackValue);
                if (ret == 0) {
                    ret = Utility.GetBlockNumList(callbackValue, ProjectData.Instance.DeviceInfo.ListBlock, ref blockNumList);
                }
            }
            return ret;
        }

        /// <summary>
        /// Applies each modify target to the read data using the project's endianness. Word mode
        /// writes DataList as Size bytes. Bit mode changes only the masked bits of one 4-byte
        /// value.
        /// </summary>
        internal UInt32 ModifyData(IEnumerable<CUI.ReadModifyWriteInfo> infos) {
            var ret = new APIResultException();
            try {
                foreach (var info in infos) {
                    bool is_big_endian = ProjectData.Instance.OperationTab.Endian == Constants.EndianType.RFLG_ENDIAN_BIG;
                    if (!info.BitMode) {
                        var data = Utility.ConvertUintToByte(info.DataList, is_big_endian);
                        ret.Result = API.Instance.SetData(info.Address, info.Size, data, (uint)RfpModifyFlag.RFP_MODIFY_ZERO);
                    }
                    else {
                        var current = new byte[sizeof(UInt32)];
                        // Bit mode reads the current 4 bytes at the address so that the bits
                        // outside the mask keep their values.
                        ret.Result = API.Instance.GetData(info.Address, sizeof(UInt32), current, 0x400);
                        // Merged value = (current AND NOT mask) OR (BitData AND mask). For
                        // example, current 0x12345678, mask 0x0000FF00 and BitData 0x0000AB00 give
                        // 0x1234AB78.
                        var newdata = Utility.ConvertUintToByte((Utility.ConvertByteToUint(current, is_big_endian) & (~info.BitMask)) | (info.BitData & info.BitMask), is_big_endian);
                        ret.Result = API.Instance.SetData(info.Address, sizeof(UInt32), newdata, (uint)RfpModifyFlag.RFP_MODIFY_ZERO);
                    }
                }
            }
            catch (InvalidOperationException) {
            }
            return ret.Result;
        }
        /// <summary>
        /// Hands the target lifecycle state and the unique-ID choice straight to API.WriteState.
        /// </summary>
        public UInt32 TransitState(Constants.DlmStateType state, bool use_unique_id = false) {
            return API.Instance.WriteState(state, use_unique_id);
        }

    }
}
