/*
 * Static helpers that drive one command-line flash programming session against a Flash instance,
 * taking their settings from a ProjectData parsed from the command line and printing progress
 * through Terminal. User data flows from the project's hex, binary, raw-data, key and option
 * entries into a HexBuffer. The tool is opened and configured, the device connected and its clock
 * and baudrate set up, and lifecycle state handled. Erase, program, verify, blank check, read,
 * read-modify-write or image output then run over address ranges filtered by the project's include
 * and exclude lists. ConnectToDevice and SetupDeviceClock write defaults back into project.Speed
 * and project.InputClock, so later steps see those values.
 */
using CaltaTor.FlashProgrammer.Api;
using CaltaTor.FlashProgrammer.CommandLine;
using CaltaTor.FlashProgrammer.DataType;
using static CaltaTor.FlashProgrammer.RFP.CLI.CommandLine;

namespace CaltaTor.FlashProgrammer.RFP.CLI;

/// <summary>
/// 書き込み処理出力クラス
/// </summary>
internal static class FlashWriter
{
    /// <summary>
    /// ユーザーデータをロードする
    /// </summary>
    /// <param name="buffer">フラッシュバッファ</param>
    /// <param name="project">コマンドラインで指定された情報</param>
    /// <exception cref="ArgumentException">ファイルまたはオプションの指定が不正</exception>
    public static void LoadUserData(HexBuffer buffer, ProjectData project)
    {
        // The file password goes to the buffer before any file is loaded; a null, empty or
        // whitespace-only password is skipped.
        if (!string.IsNullOrWhiteSpace(project.FilePassword))
        {
            buffer.SetPassword(project.FilePassword);
        }

        /* hexファイル読み込み */
        var fileTypes = project.HexFiles.Select(s => RfpFile.GetFileType(s.FileName));
        // A single-use-only file type must be the only hex file, and at most one image file may
        // appear. For example, an image plus any second file is rejected, and so are two image
        // files. This check runs before anything is loaded.
        if ((fileTypes.Count() > 1 && fileTypes.Any(s => s.IsSingleUseOnlyFileType())) ||
            fileTypes.Count(s => s.IsImageFileType()) > 1)
        {
            throw new ArgumentException("Multiple files cannot be specified with image file");
        }

        // Each hex file is logged with its size and CRC, then loaded at its own offset.
        foreach (var file in project.HexFiles)
        {
            var address = file.Address;
            var info = RfpFile.GetFileInfo(file.FileName);
            // The offset part is printed only for a nonzero address. For example, address 0x1000
            // gives "Offset=0x00001000, Size=…", while address 0 prints only size and CRC.
            Terminal.WriteLine($"Load: {file.FileName.DP()} ({(address > 0 ? $"Offset=0x{address:X8}, " : "")}" +
                               $"Size={info.Size}, CRC={info.Crc:X8})");
            buffer.LoadFile(file.FileName, address);
        }

        // Binary files are refused once a secure file is loaded. The hex loop above decides that
        // state, and it is checked again for each entry.
        foreach (var file in project.BinaryFiles)
        {
            if (buffer.IsSecureFileLoaded)
            {
                throw new ArgumentException(Messages.SecureFileWithUnusedOption("bin"));
            }

            // Unlike the hex log line, this offset is always printed and has no 0x prefix.
            Terminal.WriteLine($"Load: {file.FileName.DP()} (Offset={file.Address:X8})");
            buffer.LoadBinary(file.FileName, file.Address, FileFlags.Trim);
        }

        // Raw data from the command line is written straight into the buffer at its address, under
        // the same secure-file rule as binary files.
        foreach (var data in project.BinaryData)
        {
            if (buffer.IsSecureFileLoaded)
            {
                throw new ArgumentException(Messages.SecureFileWithUnusedOption("data"));
            }

            buffer.Write(data.Address, data.Data);
        }

        // User key files are not subject to the secure-file or image-file checks.
        foreach (var file in project.UserKeyFiles)
        {
            Terminal.WriteLine($"Load: {file.FileName.DP()} (Offset={file.Address:X8})");
            buffer.LoadUserKey(file.FileName, file.Address);
        }

        // Flash options cannot be combined with an image file; the image's own options stay in the
        // buffer.
        foreach (var option in project.FlashOptions)
        {
            if (buffer.IsImageFileLoaded)
            {
                throw new ArgumentException(Messages.ImageFileWithUnusedOption("flashoption"));
            }

            buffer.SetOption(option.Key, option.Value);
        }

        // The secure loader password is set only when both key and MAC passwords are exactly
        // SecureLoaderPasswordSize long. For example, size 16 with a 16-byte key but an 8-byte MAC
        // sets nothing, and raises no error.
        if (project.KeyPassword.Length == project.SecureLoaderPasswordSize
            && project.MacPassword.Length == project.SecureLoaderPasswordSize)
        {
            buffer.SetSecureLoaderPassword(project.SecureLoaderPasswordSize, project.KeyPassword, project.MacPassword);
        }
    }

    /// <summary>
    /// Shared range pipeline: the given areas become address ranges, are limited to the include
    /// list, have the exclude list removed, and are split at the device's memory area borders. An
    /// empty result throws, so callers never get an empty array.
    /// </summary>
    private static AddressRange[] GetFilteredAddressRanges(Flash flash, IEnumerable<MemoryAreaInfo> areas, ProjectData project)
    {
        var filtered = areas.ToAddressRange()
                        .FilterAddress(project.RangeInclude)
                        .RemoveAddress(project.RangeExclude)
                        .SplitByArea(flash.Device.Memory)
                        .ToArray();

        if (filtered.Empty())
        {
            throw new ArgumentException("No range for processing");
        }

        return filtered;
    }

    /// <summary>
    /// コマンドラインで指定されたフラッシュメモリアクセス範囲（書き込み）を取得する
    /// </summary>
    /// <param name="flash">フラッシュインスタンス</param>
    /// <param name="project">コマンドラインで指定された情報</param>
    /// <returns>アドレス範囲情報</returns>
    internal static AddressRange[] GetWriteAddressRanges(Flash flash, ProjectData project)
    {
        // Only areas that support writing are candidates.
        return GetFilteredAddressRanges(flash, flash.Device.Memory.Areas.Where(s => s.SupportsWrite), project);
    }

    /// <summary>
    /// コマンドラインで指定されたフラッシュメモリアクセス範囲（ブランクチェック）を取得する
    /// </summary>
    /// <param name="flash">フラッシュインスタンス</param>
    /// <param name="project">コマンドラインで指定された情報</param>
    /// <returns>アドレス範囲情報</returns>
    internal static AddressRange[] GetBlankCheckAddressRanges(Flash flash, ProjectData project)
    {
        // Only areas that support blank checking are candidates.
        return GetFilteredAddressRanges(flash, flash.Device.Memory.Areas.Where(s => s.SupportsBlankCheck), project);
    }

    /// <summary>
    /// コマンドラインで指定されたフラッシュメモリアクセス範囲（読み出し）を取得する
    /// </summary>
    /// <param name="flash">フラッシュインスタンス</param>
    /// <param name="project">コマンドラインで指定された情報</param>
    /// <returns>アドレス範囲情報</returns>
    internal static AddressRange[] GetReadAddressRanges(Flash flash, ProjectData project)
    {
        // Every memory area is a candidate for reading.
        return GetFilteredAddressRanges(flash, flash.Device.Memory.Areas, project);
    }

    /// <summary>
    /// コマンドラインで指定されたフラッシュメモリアクセス範囲（Read-Modify-Write）を取得する
    /// </summary>
    /// <param name="flash">フラッシュインスタンス</param>
    /// <param name="project">コマンドラインで指定された情報</param>
    /// <returns>アドレス範囲情報</returns>
    internal static AddressRange[] GetReadModifyWriteAddressRanges(Flash flash, ProjectData project)
    {
        // Targets come from the write32 and writebit entries, merged into sorted ranges, instead
        // of from the include and exclude lists. The result is then aligned to the device's write
        // unit and then its erase unit, because the later read and write-back work on those units.
        var filtered = flash.Device.Memory.Areas.Where(s => s.SupportsWrite)
                        .ToAddressRange()
                        .FilterAddress(project.Write32.Select(s => s.AddressRange)
                                         .Concat(project.WriteBit.Select(s => s.AddressRange))
                                         .SortAndMerge())
                        .AlignWriteUnit(flash.Device)
                        .AlignEraseUnit(flash.Device)
                        .ToArray();

        // Thrown when no write32 or writebit target lies inside a writable area.
        if (filtered.Empty())
        {
            throw new ArgumentException("No range for processing");
        }

        return filtered;
    }

    /// <summary>
    /// エミュレータに接続する
    /// </summary>
    /// <param name="flash">フラッシュインスタンス</param>
    /// <param name="project">コマンドラインで指定された情報</param>
    public static void ConnectToTool(Flash flash, ProjectData project)
    {
        // Nothing is opened unless a tool or port was given.
        if (!project.ToolSpecified)
        {
            throw new ArgumentException("Option required: -tool or -port");
        }

        /* ツールへの接続 */
        var flags = OpenFlags.None;
        // DTR and RTS each add at most one reset flag, because each test compares against a single
        // ComPortReset value.
        if (project.DtrReset == ComPortReset.Reset)
        {
            flags |= OpenFlags.DtrReset;
        }

        if (project.DtrReset == ComPortReset.ResetInvert)
        {
            flags |= OpenFlags.DtrResetInvert;
        }

        if (project.RtsReset == ComPortReset.Reset)
        {
            flags |= OpenFlags.RtsReset;
        }

        if (project.RtsReset == ComPortReset.ResetInvert)
        {
            flags |= OpenFlags.RtsResetInvert;
        }

        if (project.SkipFwUpdate)
        {
            flags |= OpenFlags.SkipAutoFwUpdate;
        }

        // Debug logging follows the global setting, not the project.
        if (GlobalSettings.IsEnableDebugLog)
        {
            flags |= OpenFlags.EnableDebugLog;
        }

        // The flash.Tool fields printed below are read only after this Open.
        flash.Open(project.Device, project.Tool, project.ToolName, project.Interface, flags);

        // The serial name is appended in parentheses only when it is not blank.
        if (string.IsNullOrWhiteSpace(flash.Tool.SerialName))
        {
            Terminal.WriteLine("Tool: " + flash.Tool.Name);
        }
        else
        {
            Terminal.WriteLine($"Tool: {flash.Tool.Name} ({flash.Tool.SerialName})");
        }

        if (!string.IsNullOrWhiteSpace(flash.Tool.InterfaceName))
        {
            Terminal.WriteLine("Interface: " + flash.Tool.InterfaceName);
        }

        // After an automatic firmware update, the old-to-new line is printed, followed by the
        // version line when HasVersion is set.
        if (flash.Tool.IsUpdated)
        {
            Terminal.WriteLine("Tool Firmware Update: V" + flash.Tool.OldVersion + " -> V" + flash.Tool.Version);
        }

        if (flash.Tool.HasVersion)
        {
            Terminal.WriteLine("Tool Firmware Version: V" + flash.Tool.Version);
        }

    }

    /// <summary>
    /// エミュレータから切断する
    /// </summary>
    /// <param name="flash">フラッシュインスタンス</param>
    /// <param name="project">コマンドラインで指定された情報</param>
    public static void DisconnectFromTool(Flash flash, ProjectData project)
    {
        // A blank line ends the session output; RunAfterDisconnect selects CloseType.Run,
        // otherwise CloseType.None.
        Terminal.WriteLine();
        flash.Close(project.RunAfterDisconnect ? CloseType.Run : CloseType.None);
    }

    /// <summary>
    /// エミュレータの電源供給を出力する
    /// </summary>
    /// <param name="flash">フラッシュインスタンス</param>
    /// <param name="project">コマンドラインで指定された情報</param>
    public static void OutputPowerSupply(Flash flash, ProjectData project)
    {
        // Tools without a power supply print nothing here. A voltage of zero or less sends no
        // SetPowerSupply call and reports "OFF"; 3.3 reports "3.3V".
        if (flash.Tool.HasPowerSupply)
        {
            var status = "OFF";
            if (project.Voltage > 0)
            {
                flash.SetPowerSupply(project.Voltage);
                status = $"{project.Voltage:0.0}V";
            }

            Terminal.WriteLine("Emulator power supply: " + status);
        }
    }

    /// <summary>
    /// デバイスに接続する
    /// </summary>
    /// <param name="flash">フラッシュインスタンス</param>
    /// <param name="project">コマンドラインで指定された情報</param>
    /// <param name="userloader">セキュアローダー</param>
    public static void ConnectToDevice(Flash flash, ProjectData project, HexBuffer? userloader)
    {
        // Authentication codes are handed over before Connect so they are in place when the
        // connection is made.
        foreach (var codepair in project.Authentication)
        {
            flash.SetConnectInfo(codepair.Key, codepair.Value);
        }

        // The mode pin is driven only when the tool has user I/O and UserIO mode entry was chosen,
        // followed by a 10 ms pause before connecting.
        if (flash.Tool.HasUserIO && project.ModeEntry == ModeEntryType.UserIO)
        {
            flash.SetModePin(project.ModeEntryPort);
            Thread.Sleep(10);
        }

        var connectoptions = ConnectFlags.None;
        if (project.WideVoltage)
        {
            connectoptions |= ConnectFlags.WideVoltageMode;
        }

        // Exactly one endianness flag is always set; any value other than Big selects little
        // endian.
        if (project.Endianness == EndiannessType.Big)
        {
            connectoptions |= ConnectFlags.EndianBig;
        }
        else
        {
            connectoptions |= ConnectFlags.EndianLittle;
        }

        // When both options are given, overwriting the level wins over disabling it.
        if (project.SvrOverwrite)
        {
            connectoptions |= ConnectFlags.OverwriteSvrLevel;
        }
        else if (project.SvrDisable)
        {
            connectoptions |= ConnectFlags.DisableSvrLevel;
        }

        if (project.IsRL78LPDF)
        {
            connectoptions |= ConnectFlags.Rl78LpDeepStandby;
        }

        // When both serial number and ID codes were given, serial authentication wins.
        if (project.Authentication.ContainsKey(SecurityType.SerialNumber))
        {
            connectoptions |= ConnectFlags.AuthenticationSerial;
        }
        else if (project.Authentication.ContainsKey(SecurityType.Id))
        {
            connectoptions |= ConnectFlags.AuthenticationId;
        }

        // Initial speed stays 0 unless the device has a default initial baudrate. A zero
        // project.Speed is replaced by that default and written back. For example, Speed 0 with
        // default 115200 connects at 115200, and SetupDeviceBaudrate then keeps 115200 instead of
        // applying its own default.
        var initialSpeed = 0;
        if (flash.HasDefaultInitialBaudrate())
        {
            if (project.Speed == 0)
            {
                project.Speed = flash.DefaultInitialBaudrate;
            }

            initialSpeed = project.Speed;
        }

        // userloader may be null.
        flash.Connect(project.ModeEntry, initialSpeed, connectoptions, userloader);
    }

    /// <summary>
    /// MCLK入力クロックの設定を行う
    /// </summary>
    /// <param name="flash">フラッシュインスタンス</param>
    /// <param name="project">コマンドラインで指定された情報</param>
    public static void SetupDeviceClock(Flash flash, ProjectData project)
    {
        // Nothing happens unless the device reports that clock setup is required.
        flash.GetClockInfo(out var info);

        if (info.IsSetupRequired)
        {
            // An InputClock of 0 means none was given on the command line. Devices with a clock
            // range ask the user; others take the range minimum.
            if (project.InputClock == 0)
            {
                if (info.HasRangeInputClock)
                {
                    project.InputClock = QueryInputClock(info);
                }
                else
                {
                    project.InputClock = info.InputClock.Min;
                }
            }
            // The clock is shown in MHz, for example 12000000 prints "Main Clock: 12 MHz".
            // SetupClock is called even when no line was printed.
            if (project.InputClock > 0)
            {
                Terminal.WriteLine($"Main Clock: {project.InputClock / 1_000_000.0} MHz");
            }
            flash.SetupClock(project.InputClock, 0, 0);
        }
    }

    /// <summary>
    /// Prompts until the answer lies in the device's input clock range. A blank answer throws a
    /// user-cancel RfpException. The answer is read in MHz and scaled by 1,000,000 to the Hz units
    /// used by the range.
    /// </summary>
    private static int QueryInputClock(ClockInfo info)
    {
        var clock = 0;
        do
        {
            var str = Terminal.Query(
                $"Main clock [MHz] ({info.InputClock.Min / 1000000.0:0.0} - {info.InputClock.Max / 1000000.0:0.0})");
            if (string.IsNullOrWhiteSpace(str))
            {
                throw new RfpException(ApiErrorCode.ApiUserCancel, "User Cancelled");
            }

            clock = ParameterConverter.ToIntegerWithFloatingPoint(str, 1000000);
        } while (!info.InputClock.InRange(clock));

        return clock;
    }

    /// <summary>
    /// 通信速度の設定を行う
    /// </summary>
    /// <param name="flash">フラッシュインスタンス</param>
    /// <param name="project">コマンドラインで指定された情報</param>
    public static void SetupDeviceBaudrate(Flash flash, ProjectData project)
    {
        // A zero speed takes the device's default baudrate and is written back. It stays zero here
        // only if ConnectToDevice left it zero.
        flash.GetBaudrateInfo(out var info);

        if (project.Speed == 0)
        {
            project.Speed = info.DefaultBaudrate;
        }

        // The speed is printed only for tools that have one. The HS2400 interface shows it in Hz,
        // others in bps, with thousands separators, for example "1,500,000 bps".
        if (flash.Tool.HasSpeed)
        {
            if (project.Interface == InterfaceType.HS2400)
            {
                Terminal.WriteLine($"Speed: {project.Speed:#,0} Hz");
            }
            else
            {
                Terminal.WriteLine($"Speed: {project.Speed:#,0} bps");
            }
        }

        // The baudrate is sent to the device only when it says setup is required.
        if (info.IsSetupRequired)
        {
            flash.SetupBaudrate(project.Speed);
        }

        // Device information is fetched after the baudrate step; the name is printed when the
        // device reports one.
        flash.GetDeviceInfo();
        Terminal.WriteLine(string.IsNullOrWhiteSpace(flash.Device.DeviceName)
                               ? "Connected"
                               : "Connected to " + flash.Device.DeviceName);
    }

    /// <summary>
    /// True when any requested action touches device memory through erase, write, verify or read.
    /// </summary>
    private static bool NeedsAutomaticStateTransition(ProjectData project)
    {
        return project.HasActionWithDeviceErase ||
               project.HasActionWithDeviceWrite ||
               project.HasActionWithDeviceVerify ||
               project.HasActionWithDeviceMemoryRead;
    }

    /// <summary>
    /// デバイスのライフサイクルステート遷移を準備する
    /// </summary>
    /// <param name="flash">フラッシュインスタンス</param>
    /// <param name="userloader">ユーザーデータ</param>
    /// <param name="project">コマンドラインで指定された情報</param>
    public static void PrepareDeviceStateTransition(Flash flash, HexBuffer userloader, ProjectData project)
    {
        // Only devices with HasTrustZone are handled. The target state is DebuggingAllowed for
        // type 1 and User for the others.
        if (flash.Device.HasTrustZone)
        {
            var targetstate = flash.Device.HasTrustZoneType1 ? DlmStateType.DebuggingAllowed : DlmStateType.User;
            DlmStateType currentstate;
            try
            {
                // Information events are muted while reading and checking the state, and the
                // finally block restores them even when either call throws.
                flash.SuppressInformationEvent = true;
                currentstate = flash.ReadState();
                // A dry run (CheckOnly) tests the state transition option from the buffer. It runs
                // when a transition was requested explicitly, or when programming with a buffer
                // that holds a DlmStateControl option.
                if (project.TransitionState || (project.Program && userloader.HasOption(OptionDataType.DlmStateControl)))
                {
                    Terminal.Write("Checking whether the state transition is possible: ");
                    flash.WriteDeviceOption(userloader, OptionDataType.DlmStateControl, WriteDeviceOptionFlags.CheckOnly);
                    Terminal.WriteLine("OK");
                }
            }
            finally
            {
                flash.SuppressInformationEvent = false;
            }

            // An automatic move to the target state happens only from SslpMode, only when a memory
            // action is pending, and never in internal mode. It passes false where TransitionState
            // passes project.UseUniqueID.
            if (currentstate == DlmStateType.SslpMode && NeedsAutomaticStateTransition(project) &&
                !GlobalSettings.IsInternalMode)
            {
                flash.WriteState(targetstate, false);
            }
        }
    }

    /// <summary>
    /// デバイスのライフサイクルステートを変更する
    /// </summary>
    /// <param name="flash">フラッシュインスタンス</param>
    /// <param name="project">コマンドラインで指定された情報</param>
    public static void TransitionState(Flash flash, ProjectData project)
    {
        // The explicit transition uses the state and unique-ID choice from the command line.
        flash.WriteState(project.DlmState, project.UseUniqueID);
        Terminal.WriteLine();
    }

    /// <summary>
    /// デバイスのシグニチャを表示する
    /// </summary>
    /// <param name="flash">フラッシュインスタンス</param>
    public static void ShowDeviceSignature(Flash flash)
    {
        // Signature and memory size are printed as separate blocks, each followed by a blank line.
        Terminal.WriteLines(flash.GetSignatureMessage(GlobalSettings.IsInternalMode));
        Terminal.WriteLine();
        Terminal.WriteLines(flash.GetMemorySizeMessage());
        Terminal.WriteLine();
    }

    /// <summary>
    /// ブランクチェックを実行する
    /// </summary>
    /// <param name="flash">フラッシュインスタンス</param>
    /// <param name="project">コマンドラインで指定された情報</param>
    /// <returns>ブランク判定結果（ブランクであればtrue）</returns>
    public static bool BlankCheck(Flash flash, ProjectData project)
    {
        // Stays true only if every checked range or area is blank. All of them are still checked
        // and printed after a non-blank one.
        var result = true;

        var ranges = GetBlankCheckAddressRanges(flash, project);
        Terminal.WriteLine(EventProcessType.BlankCheck.DisplayName());
        flash.SuppressInformationEvent = true;

        // Devices that can blank-check ranges get each filtered range aligned to the write unit.
        // Other devices check every whole area type that the ranges touch.
        if (flash.Device.SupportsRangeBlankCheck)
        {
            foreach (var range in ranges.AlignWriteUnit(flash.Device))
            {
                Terminal.Write($"{Messages.RangeLogMessage(flash, range)}: ");
                flash.BlankCheck(range, out var isblank);
                if (!isblank)
                {
                    result = false;
                }
                Terminal.WriteLine(isblank ? "Blank" : "Not Blank");
            }
        }
        else
        {
            foreach (var areatype in flash.Device.Memory.GetAreaTypes(ranges))
            {
                Terminal.Write($"{Messages.RangeLogMessage(flash, areatype)}: ");
                // The third result from the area blank check is not used here.
                flash.BlankCheck(areatype, out var isblank, out _);
                if (!isblank)
                {
                    result = false;
                }
                Terminal.WriteLine(isblank ? "Blank" : "Not Blank");
            }
        }

        flash.SuppressInformationEvent = false;
        Terminal.WriteLine();
        return result;
    }

    /// <summary>
    /// オートプロシージャを実行する
    /// </summary>
    /// <param name="flash">フラッシュインスタンス</param>
    /// <param name="buffer">ユーザーデータ</param>
    /// <param name="project">コマンドラインで指定された情報</param>
    public static void AutoProcedure(Flash flash, HexBuffer buffer, ProjectData project)
    {
        var actions = AutoProcedureActions.None;
        var flags = AutoProcedureFlags.None;

        // Flash option steps apply only on devices that have flash options, and only when options
        // were given or an image file supplied them.
        var flashoptionvalid = flash.Device.HasFlashOption &&
                               (project.SpecifiedFlashOptions || buffer.IsImageFileLoaded);

        // With SkipErase the erase action is dropped, and the NoOperation flag is added further
        // down.
        if (project.Erase && !project.SkipErase)
        {
            actions |= AutoProcedureActions.Erase;
        }

        // Programming user code needs user hex data. Flash option programming depends only on
        // flashoptionvalid, so it can run alone.
        if (project.Program && project.SpecifiedUserHex)
        {
            actions |= AutoProcedureActions.Program;
        }

        if (project.Program && flashoptionvalid)
        {
            actions |= AutoProcedureActions.ProgramFlashOption;
        }

        if (project.Verify && project.SpecifiedUserHex)
        {
            actions |= AutoProcedureActions.Verify;
        }

        // Flash option verification can be skipped on its own while code is still verified.
        if (project.Verify && flashoptionvalid && !project.SkipVerifyFlashOption)
        {
            actions |= AutoProcedureActions.VerifyFlashOption;
        }

        if (project.CheckSum)
        {
            actions |= AutoProcedureActions.CheckSum;
        }

        if (project.CheckSumFile)
        {
            actions |= AutoProcedureActions.CheckSumFile;
        }

        // Returning before the range lookup means that, with nothing requested, no "No range for
        // processing" error can occur.
        if (actions == AutoProcedureActions.None)
        {
            return;
        }

        var ranges = GetWriteAddressRanges(flash, project);

        // SkipErase also turns on NoOperation.
        if (project.SkipErase)
        {
            flags |= AutoProcedureFlags.NoOperation;
        }

        if (project.FillCodeFlash)
        {
            flags |= AutoProcedureFlags.FillCodeFlash;
        }

        if (project.FillDataFlash)
        {
            flags |= AutoProcedureFlags.FillDataFlash;
        }

        if (project.VerifyByTransfer)
        {
            flags |= AutoProcedureFlags.VerifyByTransfer;
        }

        if (project.SkipVerifyID)
        {
            flags |= AutoProcedureFlags.NoVerifyID;
        }

        if (project.CreateWriteHeader)
        {
            flags |= AutoProcedureFlags.CreateWriteHeader;
        }

        // The device default is kept unless a checksum is requested. CRC selects Type1 and 16-bit
        // additive selects Type5, each only if the device supports it. When both are requested and
        // supported, Type5 wins because it is tested last.
        var sumtype = flash.Device.DefaultChecksumType;
        if (project.CheckSum || project.CheckSumFile)
        {
            if (project.UseCrc && flash.Device.SupportsChecksumTypes.Contains(SumTypes.Type1))
            {
                sumtype = SumTypes.Type1;
            }

            if (project.Use16BitAdditive && flash.Device.SupportsChecksumTypes.Contains(SumTypes.Type5))
            {
                sumtype = SumTypes.Type5;
            }

            // A checksum type that cannot cover a sub-range forces verification over the whole
            // range.
            if (!sumtype.SupportsRangeCheckSum())
            {
                flags |= AutoProcedureFlags.VerifyWholeRange;
            }
        }

        flash.AutoProcedure(actions, buffer, ranges, sumtype, flags);
        Terminal.WriteLine();
    }

    /// <summary>
    /// イメージファイルへの書き込みを実行する
    /// </summary>
    /// <param name="flash">フラッシュインスタンス</param>
    /// <param name="buffer">ユーザーデータ</param>
    /// <param name="project">コマンドラインで指定された情報</param>
    public static void WriteToImageFile(Flash flash, HexBuffer buffer, ProjectData project)
    {
        // The image uses the same write ranges as a device write, so include and exclude apply
        // here too.
        var ranges = GetWriteAddressRanges(flash, project);
        var flags = FlashFlags.None;
        if (project.FillCodeFlash)
        {
            flags |= FlashFlags.FillCodeFlash;
        }

        if (project.FillDataFlash)
        {
            flags |= FlashFlags.FillDataFlash;
        }

        // The rendered image lives in its own buffer, disposed after saving. WriteToHexBuffer
        // fills it instead of writing the device.
        using (var image = new HexBuffer())
        {
            flash.WriteToHexBuffer(buffer, image, ranges, flags);
            Terminal.WriteLine("Write to file: " + project.OutputImageFileName);
            // The output directory is created before saving, and the file is saved in the
            // partition format with trimming.
            FilePath.CreateFileDirectory(project.OutputImageFileName);
            image.SaveFile(project.OutputImageFileName, FileType.RenesasPartition, SaveFileFlags.Trim);
            Terminal.WriteLine();
        }
    }

    /// <summary>
    /// チップイレーズを実行する
    /// </summary>
    /// <param name="flash">フラッシュインスタンス</param>
    public static void EraseChip(Flash flash)
    {
        // AreaType.All erases every area; a blank line follows.
        flash.Erase(AreaType.All);
        Terminal.WriteLine();
    }

    public static void SwasRecover(Flash flash)
    {
        // Forwards to the flash instance, then prints a blank line.
        flash.SwasRecover();
        Terminal.WriteLine();
    }

    /// <summary>
    /// Read-Modfy-Writeを実行する
    /// </summary>
    /// <param name="flash">フラッシュインスタンス</param>
    /// <param name="project">コマンドラインで指定された情報</param>
    public static void ReadModifyWrite(Flash flash, ProjectData project)
    {
        // Read-modify-write: current contents of the aligned ranges are read into a temporary
        // buffer, patched, then written back. Data next to the targets inside those units is kept
        // as read.
        using (var buffer = new HexBuffer())
        {
            var ranges = GetReadModifyWriteAddressRanges(flash, project);
            var isbigendian = project.Endianness == EndiannessType.Big;

            flash.Read(buffer, ranges);

            // Each 32-bit value is converted to bytes in the project's endianness before being
            // placed.
            foreach (var param in project.Write32)
            {
                buffer.Write(param.Address, RfpConvert.UIntToByte(param.Data, isbigendian));
            }

            // Bit edits read the current word, apply the change and store it again. They run after
            // the Write32 entries, so a bit edit on the same address starts from the Write32
            // value.
            foreach (var param in project.WriteBit)
            {
                var data = buffer.ReadUInt(param.Address, isbigendian);
                buffer.WriteUInt(param.Address, param.ApplyBit(data), isbigendian);
            }

            // The ReadModifyWrite flag marks this write as a write-back of read data.
            flash.Write(buffer, ranges, FlashFlags.ReadModifyWrite);
            Terminal.WriteLine();
        }
    }

    /// <summary>
    /// フラッシュメモリからデータを読み出してファイルに保存する
    /// </summary>
    /// <param name="flash">フラッシュインスタンス</param>
    /// <param name="project">コマンドラインで指定された情報</param>
    public static void Read(Flash flash, ProjectData project)
    {
        // The main read runs only when a file name was given. Blank areas are skipped when
        // SkipBlankRead is set.
        if (!string.IsNullOrWhiteSpace(project.ReadFileName))
        {
            using (var buffer = new HexBuffer())
            {
                var ranges = GetReadAddressRanges(flash, project);

                flash.Read(buffer, ranges, project.SkipBlankRead ? ReadFlags.SkipBlankRead : ReadFlags.None);

                Terminal.WriteLine("Save file: " + project.ReadFileName);
                FilePath.CreateFileDirectory(project.ReadFileName);
                // The file is saved in the format chosen on the command line, with trimming.
                buffer.SaveFile(project.ReadFileName, project.Format, SaveFileFlags.Trim);
                Terminal.WriteLine();
            }
        }

        // Each binary read uses its own buffer and range and ignores include and exclude. The
        // range size is cast to int for saving.
        foreach (var entry in project.ReadBinary)
        {
            using (var buffer = new HexBuffer())
            {
                var range = entry.AddressRange;
                flash.Read(buffer, range, ReadFlags.None);
                Terminal.WriteLine("Save file: " + entry.FileName);
                FilePath.CreateFileDirectory(entry.FileName);
                buffer.SaveBinary(entry.FileName, range.Start, (int)range.Size, FileFlags.Trim);
                Terminal.WriteLine();
            }
        }

        // View entries read into a buffer and then dump it to the terminal. SkipValidation lets
        // the raw bytes be taken back out.
        foreach (var entry in project.ReadView)
        {
            using (var buffer = new HexBuffer())
            {
                var range = entry.AddressRange;
                flash.Read(buffer, range, ReadFlags.None);
                var data = buffer.Read(range.Start, (int)range.Size, GetDataFlags.SkipValidation);
                Terminal.WriteLine();
                // The dump uses the project's view size and endianness.
                Terminal.ViewMemory(range.Start, data, (uint)project.ViewSize,
                    project.Endianness == EndiannessType.Big);
                Terminal.WriteLine();
            }
        }

        // Flash options are read last, after any files or views.
        if (project.ReadFlashOptions)
        {
            ReadFlashOptions(flash);
            Terminal.WriteLine();
        }
    }

    /// <summary>
    /// フラッシュオプションレジスタの情報を読み出して表示する
    /// </summary>
    /// <param name="flash">フラッシュインスタンス</param>
    private static void ReadFlashOptions(Flash flash)
    {
        // The flash option area is read once. Each option the device supports and the buffer holds
        // is then printed as "name: value". The switch picks the format: hex words, decimal
        // numbers, hex bytes, flag names or a state name.
        using (var buffer = new HexBuffer())
        {
            flash.Read(buffer, AreaType.FlashOption, ReadFlags.None);
            Terminal.WriteLine();
            Terminal.WriteLine("[Read flash options]");
            foreach (var option in flash.Device.SupportedFlashOptions)
            {
                if (buffer.HasOption(option))
                {
                    Terminal.Write(option.DisplayName() + ": ");
                    switch (option)
                    {
                        /* 接続前ハンドシェイク時の通信速度 */
                        case OptionDataType.UartSmsControl:
                        case OptionDataType.SCIBaudControl:
                            WriteFlashOptionStringUIntArray(buffer, option);
                            break;
                        /* 共通 */
                        case OptionDataType.AccessWindowControl:
                            WriteFlashOptionStringFlag(buffer, option, Names.AccessWindowFlagParameters);
                            break;
                        case OptionDataType.SecurityFlagsControl:
                            WriteFlashOptionStringFlag(buffer, option, Names.ProtectFlagParameters);
                            break;
                        /* CPUコード格納フラッシュメモリ領域 */
                        case OptionDataType.CodeFlashArea:
                        case OptionDataType.SelfProgrammingArea1:
                        case OptionDataType.SelfProgrammingArea2:
                            WriteFlashOptionStringByteArray(buffer, option);
                            break;
                        /* データフラッシュメモリ領域*/
                        case OptionDataType.DataFlashArea:
                        case OptionDataType.SelfManagedArea:
                        case OptionDataType.SelfManagedSwap:
                        case OptionDataType.SelfManagedControl:
                            WriteFlashOptionStringUIntArray(buffer, option);
                            break;
                        case OptionDataType.DlmStateControl:
                            WriteFlashOptionStringState(buffer, option, Names.DlmStateParameters);
                            break;
                        case OptionDataType.BoundaryControl:
                            WriteFlashOptionStringIntegerArray(buffer, option);
                            break;
                        case OptionDataType.SecurityManagementControl:
                            WriteFlashOptionStringFlag(buffer, option, Names.ReadProtectionFlagParameters);
                            break;
                        /* ユーザオプションバイト設定サイズ */
                        case OptionDataType.UserOptionSizeControl:
                            WriteFlashOptionStringByteArray(buffer, option);
                            break;
                        /* 拡張オプションバイト */
                        case OptionDataType.ExtraOptionControl:
                            WriteFlashOptionStringFlag(buffer, option, Names.ExtraOptionFlagParameters);
                            break;
                        /* ブート設定サイズ */
                        case OptionDataType.BootSizeControl:
                            WriteFlashOptionStringByteArray(buffer, option);
                            break;
                        /* BTBLS都合情報 */
                        case OptionDataType.BtblsInformation:
                            WriteFlashOptionStringFlag(buffer, option, Names.BTBLSFlagParameters);
                            break;
                        /* セキュリティID */
                        case OptionDataType.SecurityId:
                            WriteFlashOptionStringByteArray(buffer, option);
                            break;
                        /* ROM/RAM分割設定 */
                        case OptionDataType.DivisionArea:
                            WriteFlashOptionStringUIntArray(buffer, option);
                            break;
                        /* 第2世代CPUコアの動作クロック */
                        case OptionDataType.CPUClockControl:
                            WriteFlashOptionStringFlag(buffer, option, Names.CpuFlagParameters);
                            break;
                        /* 製品型名 */
                        case OptionDataType.ProductType:
                        /* ユーザIDの保存 */
                        case OptionDataType.UserId1:
                        case OptionDataType.UserId2:
                        case OptionDataType.UserId3:
                        case OptionDataType.UserId4:
                        case OptionDataType.UserIdType:
                        /* ユーザ拡張オプション */
                        case OptionDataType.UserOption:
                        case OptionDataType.UserOptionNumber:
                        case OptionDataType.ProductCode:
                        /* ユーザブートスワップ設定 */
                        case OptionDataType.BootSwapOption1:
                        case OptionDataType.BootSwapOption2:
                        case OptionDataType.BootSwapOption3:
                            WriteFlashOptionStringByteArray(buffer, option);
                            break;
                        // An option the device lists but this switch does not handle stops the
                        // read with an exception.
                        default:
                            throw new InvalidOperationException($"Unknown flash option: {option}");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each value is printed as 8 hex digits, comma-joined; {0x1000, 0xFF} gives
    /// "00001000,000000FF".
    /// </summary>
    private static void WriteFlashOptionStringUIntArray(HexBuffer buffer, OptionDataType option)
    {
        buffer.GetOption(option, out uint[] data);
        Terminal.WriteLine(string.Join(',', data.Select(s => $"{s:X8}")));
    }

    /// <summary>
    /// Same as the hex form, but in decimal; {1, 256} gives "1,256".
    /// </summary>
    private static void WriteFlashOptionStringIntegerArray(HexBuffer buffer, OptionDataType option)
    {
        buffer.GetOption(option, out uint[] data);
        Terminal.WriteLine(string.Join(',', data.Select(s => $"{s}")));
    }

    /// <summary>
    /// BitConverter gives "01-AB-FF", and removing the dashes prints "01ABFF".
    /// </summary>
    private static void WriteFlashOptionStringByteArray(HexBuffer buffer, OptionDataType option)
    {
        buffer.GetOption(option, out byte[] data);
        Terminal.WriteLine(BitConverter.ToString(data).Replace("-", ""));
    }

    /// <summary>
    /// Prints the names of all set flags, comma-joined, or "none" when the option is missing or no
    /// flag is set. The key "none" is skipped because HasFlag on a zero value is always true.
    /// Unboxing the uint into T needs T's underlying type to be uint.
    /// </summary>
    private static void WriteFlashOptionStringFlag<T>(HexBuffer buffer, OptionDataType option,
        IReadOnlyDictionary<string, T> descriptions)
        where T : Enum
    {
        var names = new List<string>();
        if (buffer.GetOption(option, out uint value))
        {
            var flags = (T)(object)value;
            names.AddRange(descriptions.Where(s => s.Key != "none").Where(s => flags.HasFlag(s.Value))
                              .Select(s => s.Key));
        }

        if (names.Any())
        {
            Terminal.WriteLine(string.Join(',', names));
        }
        else
        {
            Terminal.WriteLine("none");
        }
    }

    /// <summary>
    /// Prints the first name whose value equals the stored state, upper-cased. Nothing is printed
    /// if the option is missing or no name matches.
    /// </summary>
    private static void WriteFlashOptionStringState<T>(HexBuffer buffer, OptionDataType option,
        IReadOnlyDictionary<string, T> descriptions)
        where T : Enum
    {
        if (buffer.GetOption(option, out uint value))
        {
            var state = (T)(object)value;
            string[] names = [.. descriptions.Where(s => state.Equals(s.Value)).Select(s => s.Key)];
            if (names.Any())
            {
                Terminal.WriteLine(names[0].ToUpperInvariant());
            }
        }
    }

    /// <summary>
    /// 外部ローダファイルを設定する
    /// </summary>
    /// <param name="flash">フラッシュインスタンス</param>
    /// <param name="path">外部ローダファイルのパス</param>
    /// <param name="name">外部ローダ名（適応デバイス名）</param>
    public static void SetupExternalLoader(Flash flash, string path, string name)
    {
        // Forwards the path and name to the flash instance, then prints a blank line.
        flash.SetupExternalLoader(path, name);
        Terminal.WriteLine("");
    }

    /// <summary>
    ///　外部ローダファイルの情報を表示する
    /// </summary>
    /// <param name="flash">フラッシュインスタンス</param>
    /// <param name="path">外部ローダファイルのパス</param>
    public static void ShowExternalLoaderInfo(Flash flash, string path)
    {
        // Prints the information lines for the loader file at path, then a blank line.
        Terminal.WriteLines(flash.GetExternalLoaderInfo(path));
        Terminal.WriteLine("");
    }

    /// <summary>
    ///　外部ローダファイル一覧を表示する
    /// </summary>
    /// <param name="flash">フラッシュインスタンス</param>
    public static void ShowExternalLoaderList(Flash flash)
    {
        // Prints the list of loader names, then a blank line.
        Terminal.WriteLines(flash.GetExternalLoaderNameList());
        Terminal.WriteLine("");
    }
}
