using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using CaltaTor.FlashProgrammer.Api;
using CaltaTor.FlashProgrammer.CommandLine;
using CaltaTor.FlashProgrammer.DataType;
using CaltaTor.FlashProgrammer.Common;

namespace CaltaTor.FlashProgrammer.RFP.CLI
{
  [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
  public class RfpCliException : Exception
  {
    /// <summary>
    /// RfpCliException constructor.
    /// </summary>
    /// <param name="message">A message related to this exception.</param>
    public RfpCliException(string message)
      : base(message)
    {
    }
  }

  /// <summary>
  /// Command line specification
  /// </summary>
  internal class ProjectData
  {
    /// <summary>
    /// A file paired with the address it is transferred to.
    /// </summary>
    public readonly struct AddressedFile
    {
      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="address"> Transfer address </param>
      /// <param name="fileName"> HEX / SREC / binary file path </param>
      public AddressedFile(uint address, string fileName)
      {
        Address = address;
        FileName = fileName;
      }

      /// <summary>
      /// Transfer address
      /// </summary>
      public uint Address { get; }

      /// <summary>
      /// HEX / SREC / binary file path
      /// </summary>
      public string FileName { get; }
    }

    /// <summary>
    /// Raw bytes paired with the address they are transferred to. The array is stored as given, not
    /// copied.
    /// </summary>
    public readonly struct AddressedData
    {
      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="address"> Transfer address </param>
      /// <param name="data"> Binary data </param>
      public AddressedData(uint address, byte[] data)
      {
        Address = address;
        Data = data;
      }

      /// <summary>
      /// Transfer address
      /// </summary>
      public uint Address { get; }

      /// <summary>
      /// Binary data
      /// </summary>
      public byte[] Data { get; }
    }

    /// <summary>
    /// Read address and file
    /// </summary>
    public readonly struct ReadInfo
    {
      /// <summary>
      /// Constructor
      /// </summary>
      public ReadInfo(uint address, int size, string fileName)
      {
        Address = address;
        Size = size;
        FileName = fileName;
      }

      /// <summary>
      /// Target address
      /// </summary>
      public uint Address { get; }

      /// <summary>
      /// Target size to read
      /// </summary>
      public int Size { get; }

      /// <summary>
      /// Export file name
      /// </summary>
      public string FileName { get; }


      /// <summary>
      /// Inclusive range: the end is Address + Size - 1, so a read of 0x100 bytes at 0x1000 covers
      /// 0x1000..0x10FF. A Size of zero or less gives an end below the start, or a wrapped one once
      /// cast to uint.
      /// </summary>
      public AddressRange AddressRange => new AddressRange(Address, Address + (uint)Size - 1);
    }

    /// <summary>
    /// A block of 32-bit words written starting at Address.
    /// </summary>
    public readonly struct Write32Info
    {
      /// <summary>
      /// Constructor
      /// </summary>
      public Write32Info(uint address, uint[] data)
      {
        Address = address;
        Data = data;
      }

      /// <summary>
      /// Target address
      /// </summary>
      public uint Address { get; }

      /// <summary>
      /// Writing data
      /// </summary>
      public uint[] Data { get; }


      /// <summary>
      /// The size in bytes is four per 32-bit word.
      /// </summary>
      public int Size => Data.Length * 4;
      /// <summary>
      /// The end is computed in long so a block near the top of the 32-bit space does not wrap
      /// here. The uint cast in AddressRange does wrap, though. Example: 2 words at 0x1000 give an
      /// end of 0x1007.
      /// </summary>
      public long EndAddress => Address + (Data.Length * 4) - 1;

      public AddressRange AddressRange => new AddressRange(Address, (uint)EndAddress);
    }

    /// <summary>
    /// A bit field to set inside one 32-bit word. The constructor validates the position and length
    /// and turns them into a mask and shifted data.
    /// </summary>
    public readonly struct WriteBitInfo
    {
      /// <summary>
      /// Constructor
      /// </summary>
      public WriteBitInfo(uint address, int bitPos, string bitData)
      {
        Address = address;
        BitPos = bitPos;
        BitSize = bitData.Length;

        // The bit string is given most-significant bit first and ends at BitPos, so the field
        // covers BitPos down to start. Example: BitPos 7 with "101" gives start 5, which is bits
        // 7..5.
        int start = BitPos + 1 - BitSize;

        if (!BitSize.IsInRange(1, 32))
          throw new ArgumentException(Messages.Cli.InvalidValue(bitData));

        if (!(bitPos).IsInRange(0, 31))
          throw new ArgumentException(Messages.Cli.InvalidSize(bitPos.ToString()));

        // A start below zero means the string has more bits than there are from BitPos down to bit
        // 0, e.g. BitPos 1 with "1111" gives start -2.
        if (!(start).IsInRange(0, 31))
          throw new ArgumentException(Messages.Cli.InvalidValue(bitData));

        try
        {
          // The shift is done in long so a 32-bit field does not wrap: (1L << 32) - 1 is
          // 0xFFFFFFFF, whereas an int shift by 32 would shift by 0. Example: BitSize 3 with start
          // 4 gives a mask of 0x70.
          BitMask = (uint)(((1L << BitSize) - 1L) & 0xffffffff) << start;
          // Convert.ToUInt32 with base 2 throws on any character other than '0' or '1'. The catch
          // turns that into the same ArgumentException as the range checks.
          BitData = Convert.ToUInt32(bitData, 2) << start;
        }
        catch
        {
          throw new ArgumentException(Messages.Cli.InvalidValue(bitData));
        }
      }

      /// <summary>
      /// Target address
      /// </summary>
      public uint Address { get; }

      /// <summary>
      /// Setting bit position
      /// </summary>
      public int BitPos { get; }

      /// <summary>
      /// Setting bit data
      /// </summary>
      public uint BitData { get; }

      /// <summary>
      /// Writing data
      /// </summary>
      public uint BitMask { get; }

      public int BitSize { get; }
      /// <summary>
      /// A bit write always touches exactly one 32-bit word, so the range is 4 bytes starting at
      /// Address.
      /// </summary>
      public long EndAddress => Address + 4L - 1;

      public AddressRange AddressRange => new AddressRange(Address, (uint)EndAddress);

      /// <summary>
      /// Bits inside the mask come from BitData and all other bits keep their device value.
      /// Example: data 0xFFFFFFFF, mask 0x30, BitData 0x10 gives 0xFFFFFFDF.
      /// </summary>
      public uint ApplyBit(uint data) => (data & ~BitMask) | (BitData & BitMask);
    }

    /// <summary>
    /// Option -show-list:device
    /// </summary>
    public bool ListDevices { get; set; }
    /// <summary>
    /// Option -show-list:tool
    /// </summary>
    public bool ListTools { get; set; }
    /// <summary>
    /// Option -show-list:port
    /// </summary>
    public bool ListPorts { get; set; }
    /// <summary>
    /// Option -show-list:interface
    /// </summary>
    public bool ListInterfaces { get; set; }
    /// <summary>
    /// Option -show-list:speed
    /// </summary>
    public bool ListSpeeds { get; set; }
    public bool ListFlashOptions { get; set; }
    /// <summary>
    /// Supported target device list
    /// </summary>
    public IEnumerable<string> SupportedDeviceNames { get; internal set; } = new List<string>();
    /// <summary>
    /// Option tool
    /// </summary>
    public CommType Tool { get; set; } = CommType.Uart;
    /// <summary>
    /// Supported tool list
    /// </summary>
    public IEnumerable<CommType> SupportedTools { get; internal set; } = new List<CommType>();
    /// <summary>
    /// Option name when tool is FTDI or Elmerex Starter Kit or user emulator
    /// </summary>
    public string ToolName { get; set; } = "";
    /// <summary>
    /// Option interface
    /// </summary>
    public InterfaceType Interface { get; set; } = InterfaceType.Sci;
    /// <summary>
    /// Supported interface list
    /// </summary>
    public IEnumerable<InterfaceType> SupportedInterfaces { get; internal set; } = new List<InterfaceType>();
    /// <summary>
    /// Option device
    /// </summary>
    public DeviceType Device { get; set; }
    public bool ToolSpecified { get; set; }
    /// <summary>
    /// Option -mode
    /// </summary>
    public ModeEntryType ModeEntry { get; set; } = ModeEntryType.Boot;
    /// <summary>
    /// User port settings
    /// </summary>
    public UserPort ModeEntryPort { get; } = new UserPort(PortLevel.Ignore, PortLevel.Ignore, PortLevel.Ignore, PortLevel.Ignore, PortLevel.Ignore, PortLevel.Ignore);
    /// <summary>
    /// Option -auth or -auth-file conversion result
    /// </summary>
    public Dictionary<SecurityType, byte[]> Authentication { get; } = new Dictionary<SecurityType, byte[]>();
    /// <summary>
    /// Option -speed
    /// </summary>
    public int Speed { get; set; }
    public double Voltage { get; set; }
    /// <summary>
    /// For Type Q
    /// </summary>
    public bool WideVoltage { get; set; }
    /// <summary>
    /// Option is-rl78-lpdf
    /// </summary>
    public bool IsRL78LPDF { get; set; }
    /// <summary>
    /// Option run-after-disconnect
    /// </summary>
    public bool RunAfterDisconnect { get; set; }
    /// <summary>
    /// Option -dtr-reset
    /// </summary>
    public ComPortReset DtrReset { get; set; }
    /// <summary>
    /// Option -rts-reset
    /// </summary>
    public ComPortReset RtsReset { get; set; }
    /// <summary>
    /// Option -iclk
    /// </summary>
    public int InputClock { get; set; }
    /// <summary>
    /// Option -endian
    /// </summary>
    public EndiannessType Endianness { get; set; }
    /// <summary>
    /// Option -svr:overwrite
    /// </summary>
    public bool SvrOverwrite { get; set; }
    /// <summary>
    /// Option -svr:disable
    /// </summary>
    public bool SvrDisable { get; set; }
    /// <summary>
    /// Option -fill
    /// </summary>
    public bool FillCodeFlash { get; set; }
    /// <summary>
    /// Option -filldf
    /// </summary>
    public bool FillDataFlash { get; set; }
    /// <summary>
    /// Option range
    /// </summary>
    public List<AddressRange> RangeInclude { get; } = new List<AddressRange>();
    public List<AddressRange> RangeExclude { get; } = new List<AddressRange>();
    /// <summary>
    /// Option -erase
    /// </summary>
    public bool Erase { get; set; }
    /// <summary>
    /// Option -erase-chip
    /// </summary>
    public bool EraseChip { get; set; }
    /// <summary>
    /// Option -program
    /// </summary>
    public bool Program { get; set; }
    /// <summary>
    /// Option -verify
    /// </summary>
    public bool Verify { get; set; }
    /// <summary>
    /// Option -signature
    /// </summary>
    public bool Signature { get; set; }
    /// <summary>
    /// Option -blank-check
    /// </summary>
    public bool BlankCheck { get; set; }
    /// <summary>
    /// Option -checksum
    /// </summary>
    public bool CheckSum { get; set; }
    /// <summary>
    /// Option -checksum-with-file
    /// </summary>
    public bool CheckSumFile { get; set; }
    /// <summary>
    /// Option write-rpi parameter
    /// </summary>
    public bool WriteToImageFile => !OutputImageFileName.IsNullOrWhiteSpace();
    /// <summary>
    /// Option write-rpi
    /// </summary>
    public string OutputImageFileName { get; set; } = "";
    /// <summary>
    /// This setting is used in the following cases
    ///   - <a href="..\UsersManual.md#blank-check">Blank check</a>
    ///   - <a href="..\UsersManual.md#checksum">Check sum (checking source data)</a>
    /// </summary>
    public BlankCheckModeType BlankCheckMode { get; set; }
    /// <summary>
    /// Option erif-transfer
    /// </summary>
    public bool VerifyByTransfer { get; set; }
    /// <summary>
    /// Option use-crc
    /// </summary>
    public bool UseCrc { get; set; }
    /// <summary>
    /// Option use16-bitadd
    /// </summary>
    public bool Use16BitAdditive { get; set; }
    /// <summary>
    /// Option except-erase
    /// </summary>
    public bool SkipErase { get; set; }
    /// <summary>
    /// Option except-verif
    /// </summary>
    public bool SkipVerifyID { get; set; }
    /// <summary>
    /// Option except-fpchk
    /// </summary>
    public bool SkipVerifyFlashOption { get; set; }
    /// <summary>
    /// Option nocheck-range
    /// </summary>
    public bool NoErrorCheckRange { get; set; }
    /// <summary>
    /// Option create-write-header
    /// </summary>
    public bool CreateWriteHeader { get; set; }
    /// <summary>
    /// Option -32:write/-32:read
    /// </summary>
    public List<Write32Info> Write32 { get; } = new List<Write32Info>();
    /// <summary>
    /// Option -bit:write
    /// </summary>
    public List<WriteBitInfo> WriteBit { get; } = new List<WriteBitInfo>();
    /// <summary>
    /// Option o
    /// </summary>
    public (FileType Format, string FileName) OutputFile { get; set; } = (FileType.Hex, "");
    /// <summary>
    /// Option -external-loader
    /// </summary>
    public bool ExternalLoader { get; set; }
    /// <summary>
    /// Option -external-loader
    /// </summary>
    public string ExternalLoaderName { get; set; } = "";
    /// <summary>
    /// Option -external-info
    /// </summary>
    public bool ShowExternalLoader { get; set; }
    /// <summary>
    /// Option -external-info
    /// </summary>
    public string ShowExternalLoaderName { get; set; } = "";
    /// <summary>
    /// Option -external-info
    /// </summary>
    public bool ListExternalLoader { get; set; }
    /// <summary>
    /// Option dlm-state
    /// </summary>
    public DlmStateType DlmState { get; set; } = DlmStateType.DSPD;
    /// <summary>
    /// Option transition-state
    /// </summary>
    public bool TransitionState { get; set; }
    /// <summary>
    /// Option use-uniqueID
    /// </summary>
    public bool UseUniqueID { get; set; }
    /// <summary>
    /// Option -keypass
    /// </summary>
    public readonly int SecureLoaderPasswordSize = 16;
    public byte[] KeyPassword { get; set; } = Array.Empty<byte>();
    /// <summary>
    /// Option -macpass
    /// </summary>
    public byte[] MacPassword { get; set; } = Array.Empty<byte>();
    /// <summary>
    /// Option filepass
    /// </summary>
    public string FilePassword { get; set; } = "";
    /// <summary>
    /// Option swas-recover
    /// </summary>
    public bool SwasRecover { get; set; }
    /// <summary>
    /// Option -hex:write/-write/-write16/-write32/-write64
    /// </summary>
    public List<AddressedFile> HexFiles { get; } = new List<AddressedFile>();
    /// <summary>
    /// -binary-file:write
    /// </summary>
    public List<AddressedFile> BinaryFiles { get; } = new List<AddressedFile>();
    /// <summary>
    /// -binary-data:write
    /// </summary>
    public List<AddressedData> BinaryData { get; } = new List<AddressedData>();
    /// <summary>
    /// -user-key:write
    /// </summary>
    public List<AddressedFile> UserKeyFiles { get; } = new List<AddressedFile>();
    /// <summary>
    /// Option -fo , -fo-file
    /// </summary>
    public Dictionary<OptionDataType, byte[]> FlashOptions { get; } = new Dictionary<OptionDataType, byte[]>();
    /// <summary>
    /// Option: read
    /// </summary>
    public string ReadFileName { get; set; } = "";
    /// <summary>
    /// Option: readb,binary
    /// </summary>
    public List<ReadInfo> ReadBinary { get; } = new List<ReadInfo>();
    /// <summary>
    /// Option: read16,read32,read64
    /// </summary>
    public List<ReadInfo> ReadView { get; } = new List<ReadInfo>();
    /// <summary>
    /// Option read file format
    /// </summary>
    public FileType Format { get; set; } = FileType.Hex;
    /// <summary>
    /// Option reading size
    /// </summary>
    public ViewSizeType ViewSize { get; set; } = ViewSizeType.Size1;
    /// <summary>
    /// Option read-option
    /// </summary>
    public bool ReadFlashOptions { get; set; }
    /// <summary>
    /// Option skip-blank-read
    /// </summary>
    public bool SkipBlankRead { get; set; }
    /// <summary>
    /// Option no-query
    /// </summary>
    public bool NoQuery { get; set; }
    /// <summary>
    /// Option no-progress
    /// </summary>
    public bool NoProgress { get; set; }
    /// <summary>
    /// Option log
    /// </summary>
    public string Log { get; set; } = "";
    /// <summary>
    /// Option tracelog
    /// </summary>
    public string TraceLog { get; set; } = "";
    /// <summary>
    /// Option timer
    /// </summary>
    public bool ShowTime { get; set; }
    /// <summary>
    /// Option no-color
    /// </summary>
    public bool NoColor { get; set; }
    /// <summary>
    /// Option trace
    /// </summary>
    public bool ShowTrace { get; set; }
    public bool SkipCheckAreaOver { get; set; }
    /// <summary>
    /// Option debug
    /// </summary>
    public bool DebugMode { get; set; }
    /// <summary>
    /// Condition specification
    /// </summary>
    public bool HasAnyListAction => ListDevices || ListTools || ListPorts || ListInterfaces || ListSpeeds || ListFlashOptions;
    /// <summary>
    /// Option -auto:erase, -auto:program, -auto:verify
    /// </summary>
    public bool HasAnyAutoProcedureAction => this.Erase || this.Program || this.Verify || CheckSum || CheckSumFile;
    /// <summary>
    /// These are actions run as a sequence after connecting. They are kept apart from the single
    /// actions below because RunFlashActions stops after the single actions when any of them is
    /// set.
    /// </summary>
    public bool HasAnySequenceFlashAction => HasAnyAutoProcedureAction || Signature || BlankCheck || WriteToImageFile;
    /// <summary>
    /// If any of these is set, RunFlashActions runs only these actions and skips both the auto
    /// procedure and write-rpi.
    /// </summary>
    public bool HasAnySingleFlashAction => EraseChip || TransitionState || SwasRecover || HasAnyReadAction || HasAnyReadModifyWriteAction;
    public bool HasAnyReadModifyWriteAction => Write32.Any() || WriteBit.Any();
    public bool HasAnyMemoryReadAction => string.IsNullOrWhiteSpace(ReadFileName) == false || ReadBinary.Any() || ReadView.Any();
    public bool HasAnyReadAction => ReadFlashOptions || HasAnyMemoryReadAction;
    public bool HasExternalMemoryAction => ShowExternalLoader || ListExternalLoader;
    /// <summary>
    /// Condition specification
    /// </summary>
    public bool HasAnyFlashAction => HasAnySequenceFlashAction || HasAnySingleFlashAction;
    /// <summary>
    /// Condition specification
    /// </summary>
    public bool HasAnyDataRequiredAction => this.Program || Verify || CheckSumFile || WriteToImageFile;
    /// <summary>
    /// Condition specification
    /// </summary>
    public bool HasAnyAction => HasAnyListAction || HasAnyFlashAction || HasAnyReadAction || HasExternalMemoryAction;
    /// <summary>
    /// A read-modify-write counts as a read, an erase, a write and a verify, because it reads the
    /// word, changes it and writes it back.
    /// </summary>
    public bool HasActionWithDeviceMemoryRead => HasAnyMemoryReadAction || HasAnyReadModifyWriteAction;
    public bool HasActionWithDeviceErase => Erase || EraseChip || HasAnyReadModifyWriteAction;
    public bool HasActionWithDeviceWrite => this.Program || HasAnyReadModifyWriteAction;
    public bool HasActionWithDeviceVerify => Verify || HasAnyReadModifyWriteAction;
    /// <summary>
    /// This is true when any user data source is given. The file/data-required checks in
    /// CheckArgumentConsistencyAfterDeviceConnection compare it against HasAnyDataRequiredAction.
    /// </summary>
    public bool SpecifiedUserHex => HexFiles.Any() || BinaryFiles.Any() || BinaryData.Any() || UserKeyFiles.Any();
    public bool SpecifiedFlashOptions => FlashOptions.Any();
    public bool SpecifiedAnyUserData => SpecifiedUserHex || SpecifiedFlashOptions;
    public bool InternalMode { get; set; }
    public bool SkipFwUpdate { get; set; }
  }

  /// <summary>
  /// Entry point. It parses the command line, applies terminal and global settings, runs the
  /// selected action and maps the outcome to the process exit code.
  /// </summary>
  internal static class Program
  {
    internal enum ExitCode
    {
      Success = 0,
      Error = 1,
    }

    /// <summary>
    /// Command line main function
    /// </summary>
    /// <param name="args">Command line parameter</param>
    internal static void Main(string[] args)
    {
      using (var rfp = new Flash())
      {
        // The exit code is set before the Flash instance is disposed, so disposal runs even when
        // an exception escapes.
        Environment.ExitCode = (int)InternalMain(rfp, args);
      }
    }

    internal static ExitCode InternalMain(Flash rfp, string[] args)
    {
      try // catch RfpException, Exception
      {
        var parser = CommandLine.InitializeParser();
        parser.Parse(args);

        // The title is shown unless -nologo is given, but it is always shown for the version
        // option, since the title is the version output.
        if (parser.SpecifiedVersionOption() || parser.SpecifiedOption("nologo") == false)
        {
          parser.ShowTitle();
          Terminal.WriteLine($"Module Version: V{Feature.GetVersion()}");
        }

        // The version option ends the run here, ahead of help and everything else.
        if (parser.SpecifiedVersionOption())
          return ExitCode.Success;

        if (parser.SpecifiedHelpOption())
        {
          parser.ShowUsage();
          return ExitCode.Success;
        }

        // The device definitions are loaded from the application folder and not from the working
        // directory.
        var deviceDefinitionFileName = FilePath.GetApplicationFilePath("Devices.xml");
        var project = CommandLine.Analyze(parser, deviceDefinitionFileName);

        GlobalSettings.ApiErrorVerbose = project.DebugMode;
        GlobalSettings.IsInternalMode = project.InternalMode;

        Terminal.NoQuery = project.NoQuery;
        // The progress bar is always turned off for RL78L8, whatever -no-progress says.
        Terminal.NoProgressBar = project.Device == DeviceType.RL78L8 || project.NoProgress;
        Terminal.NoColor = project.NoColor;
        Terminal.Log.SetFile(project.Log);
        Terminal.TraceLog.SetFile(project.TraceLog);
        Terminal.ShowTraceLog = project.ShowTrace;
        Terminal.ShowTraceTime = project.ShowTime;

        // Event handlers are attached before Run so that progress and messages from every later
        // flash call reach the terminal.
        FlashEvent.Setup(rfp);

        var sw = new System.Diagnostics.Stopwatch();
        sw.Start();

        ExitCode result = Run(rfp, project, out var resultMessageLines);

        sw.Stop();

        if (project.ShowTime)
        {
          Terminal.WriteLine($"Time: {sw.ElapsedMilliseconds / 1000.0:0.0} sec");
        }

        // On success the result lines replace the generic message. Any non-empty list, including
        // "No operation", suppresses "Operation successful".
        if (result == ExitCode.Success)
        {
          Terminal.WriteLine();
          if (resultMessageLines.Any())
            Terminal.WriteLines(resultMessageLines);
          else
            Terminal.WriteLine("Operation successful", ConsoleColor.Green);
        }

        return result;
      }
      catch (RfpException ex) when (ex.ErrorCode == ApiErrorCode.ApiUserCancel)
      {
        Terminal.WriteLine();
        Terminal.WriteLine("User Cancelled", ConsoleColor.Yellow);
        return ExitCode.Error;
      }
      catch (RfpException ex)
      {
        Terminal.WriteLine();
        Terminal.WriteErrorMessage(ex.Message);
        // The extra description text is printed only when a localized entry exists for the error
        // code.
        if (LocalizeMessage.TryGetErrorDescription(ex.ErrorCodeString, false, out var errorMsg))
        {
          Terminal.WriteLines(errorMsg.ToLines());
          Terminal.WriteLine();
        }
        return ExitCode.Error;
      }
      catch (Exception ex)
      {
        Terminal.WriteLine();
        Terminal.WriteErrorMessage(ex.Message);
        return ExitCode.Error;
      }
    }

    /// <summary>
    /// These checks need the connected device's capabilities, so they run only after connection.
    /// Each conflict throws ArgumentException, which InternalMain reports as an error.
    /// </summary>
    internal static void CheckArgumentConsistencyAfterDeviceConnection(Flash rfp, HexBuffer hex, ProjectData project)
    {
      bool usingRange = project.RangeInclude.Any() || project.RangeExclude.Any();
      if (hex.IsImageFileLoaded)
      {
        if (usingRange)
          throw new ArgumentException(Messages.ImageFileWithUnusedOption("range"));

        if (project.WriteToImageFile)
          throw new ArgumentException(Messages.ImageFileWithUnusedOption("write-rpi"));
      }

      if (hex.IsSecureFileLoaded)
      {
        if (usingRange)
          throw new ArgumentException(Messages.SecureFileWithUnusedOption("range"));

        if (project.WriteToImageFile)
          throw new ArgumentException(Messages.SecureFileWithUnusedOption("write-rpi"));

        if (project.Verify)
          throw new ArgumentException(Messages.SecureFileWithUnusedOption("verify"));

        if (project.FillCodeFlash || project.FillDataFlash)
          throw new ArgumentException(Messages.SecureFileWithUnusedOption("fill"));
      }

      // A data-required action with no data is an error. Data with no action that uses it is only
      // a warning.
      if (project.HasAnyDataRequiredAction && project.SpecifiedAnyUserData == false)
        throw new ArgumentException("No data specified");

      if (project.HasAnyDataRequiredAction == false && project.SpecifiedAnyUserData)
        Terminal.WriteWarningMessage("Specified data is not used");

      if (project.HasActionWithDeviceMemoryRead && rfp.Device.SupportsReadCommand == false)
        throw new ArgumentException("This device does not support Read memory");

      if (project.BlankCheck && rfp.Device.SupportsBlankCheck == false)
        throw new ArgumentException("This device does not support Blank check");

      if (project.CheckSum || project.CheckSumFile)
      {
        if (rfp.Device.HasChecksum == false)
          throw new ArgumentException("This device does not support Check sum");
      }

      if (project.ReadFlashOptions || project.FlashOptions.Any())
      {
        if (rfp.Device.HasFlashOption == false)
          throw new ArgumentException("This device does not support Flash options");
      }

      if (project.TransitionState && rfp.Device.HasTrustZone == false)
        throw new ArgumentException("This device does not support dlm");

      if (project.UserKeyFiles.Any() && rfp.Device.SupportsUserKey == false)
        throw new ArgumentException("This device does not support User key");

      if (project.SwasRecover && rfp.Device.HasSwasRecover == false)
        throw new ArgumentException("This device does not support swas-recover");

      // This check uses the requested device type and not the connected device's properties.
      if (project.WriteToImageFile && project.Device == DeviceType.RL78L8)
        throw new ArgumentException("This device does not support write-rpi");

      if (project.CreateWriteHeader && rfp.Device.SupportHeader == false)
        throw new ArgumentException("This device does not support create-write-header");

      if (project.FlashOptions.ContainsKey(OptionDataType.ROTPK1) ||
          project.FlashOptions.ContainsKey(OptionDataType.ROTPK2) ||
          project.FlashOptions.ContainsKey(OptionDataType.ROTPK3))
      {
        if (rfp.Device.IsRA8x2 == false)
          throw new ArgumentException("This device does not support OEM Root Public Key 1-3");
      }
    }

    /// <summary>
    /// This check is skipped entirely when SkipCheckAreaOver is set. Only the out-of-area error
    /// code is handled here; other RfpException codes are swallowed and the run continues.
    /// </summary>
    internal static void CheckAreaOver(Flash rfp, HexBuffer hex, ProjectData project)
    {
      if (project.SkipCheckAreaOver)
        return; // Skip checking

      try
      {
        rfp.CheckAreaOver(hex);
      }
      catch (RfpException ex)
      {
        if ((int)ex.ErrorCode == unchecked((int)0xE3000109L))
        {
          // With -nocheck-range, data outside the device's memory area becomes a warning and the
          // run continues.
          if (project.NoErrorCheckRange)
            Terminal.WriteWarningMessage("Specified file contains data outside the device's memory area");
          else
            throw new ArgumentException("Specified file contains data outside the device's memory area (use -nocheck-range)");
        }
      }
    }

    /// <summary>
    /// Only the first list option is honored, in the order devices, tools, ports, interfaces. These
    /// four need no tool connection, so they return before user data is loaded.
    /// </summary>
    internal static ExitCode Run(Flash rfp, ProjectData project, out IEnumerable<string> resultMessageLines)
    {
      resultMessageLines = new List<string>();

      if (project.ListDevices)
      {
        resultMessageLines = MakeDeviceList(project);
        return ExitCode.Success;
      }
      else if (project.ListTools)
      {
        resultMessageLines = MakeToolList(rfp, project);
        return ExitCode.Success;
      }
      else if (project.ListPorts)
      {
        resultMessageLines = MakePortList(rfp);
        return ExitCode.Success;
      }
      else if (project.ListInterfaces)
      {
        resultMessageLines = MakeInterfaceList(project);
        return ExitCode.Success;
      }

      using (var hex = new HexBuffer())
      {
        // User data is loaded before any output-file or device step, so load errors are reported
        // even in the save-only mode.
        FlashWriter.LoadUserData(hex, project);

        // If an output file is specified, it will operate on the file without using the device.
        if (project.OutputFile.FileName.IsNullOrWhiteSpace() == false)
        {
          // Saving to a file needs user data even though no device is involved.
          if (project.SpecifiedAnyUserData == false)
            throw new ArgumentException("No data specified");

          Terminal.WriteLine("Save file: " + project.OutputFile.FileName);
          // The file is always overwritten, so an existing file is replaced without prompting.
          hex.SaveFile(project.OutputFile.FileName, project.OutputFile.Format, SaveFileFlags.Overwrite);
          // The I/O exception cases are handled in an upper level.
          return ExitCode.Success;
        }

        Terminal.WriteLine();
        FlashWriter.ConnectToTool(rfp, project);

        Terminal.WriteLine();
        // When no action is requested, the tool is still connected and disconnected but the device
        // is never connected.
        if (project.HasAnyAction)
        {
          FlashWriter.OutputPowerSupply(rfp, project);
          FlashWriter.ConnectToDevice(rfp, project, hex);
          FlashWriter.SetupDeviceClock(rfp, project);

          // The speed list needs a connected device, so it is produced after the device connection
          // and the tool is disconnected before returning early.
          if (project.ListSpeeds)
          {
            resultMessageLines = MakeSpeedList(rfp.GetBaudrateInfo(out _));
            FlashWriter.DisconnectFromTool(rfp, project);
            return ExitCode.Success;
          }

          if (project.ExternalLoader || project.HasExternalMemoryAction)
          {
            // Set the folder where the datalash configuration file is stored and the name of the configuration file according to the Elmerex Flash Programmer library specifications.
            var resourcePath = Path.Combine("Resources", "ExternalMemory", "RA", "configurations");
            FlashWriter.SetupExternalLoader(rfp, FilePath.GetApplicationFilePath(resourcePath), project.ExternalLoaderName);
          }

          // The baud rate is set after the external loader setup and before the consistency
          // checks, which read device capabilities.
          FlashWriter.SetupDeviceBaudrate(rfp, project);

          Terminal.WriteLine();
          CheckArgumentConsistencyAfterDeviceConnection(rfp, hex, project);
          CheckAreaOver(rfp, hex, project);

          // The flash option list needs a device that has passed the consistency checks, so it
          // comes after them and ends the run before any flash actions.
          if (project.ListFlashOptions)
          {
            resultMessageLines = MakeFlashOptionList(rfp);
            FlashWriter.DisconnectFromTool(rfp, project);
            return ExitCode.Success;
          }

          // The tool is disconnected only on the normal path. An exception leaves it for disposal
          // of rfp in Main.
          RunFlashActions(rfp, hex, project);
        }
        else
        {
          resultMessageLines = new List<string> { "No operation" };
        }

        FlashWriter.DisconnectFromTool(rfp, project);
      }

      return ExitCode.Success;
    }

    /// <summary>
    /// Signature, external loader info and blank check always run first. After them, either the
    /// single actions run or the auto procedure and write-rpi run, never both.
    /// </summary>
    internal static void RunFlashActions(Flash rfp, HexBuffer hex, ProjectData project)
    {
      FlashWriter.PrepareDeviceStateTransition(rfp, hex, project);

      if (project.Signature)
        FlashWriter.ShowDeviceSignature(rfp);

      if (project.ShowExternalLoader && rfp.Device.SupportExternalMemory)
        FlashWriter.ShowExternalLoaderInfo(rfp, project.ShowExternalLoaderName);

      if (project.ListExternalLoader && rfp.Device.SupportExternalMemory)
        FlashWriter.ShowExternalLoaderList(rfp);

      if (project.BlankCheck)
      {
        bool result = FlashWriter.BlankCheck(rfp, project);
        // The blank check fails the run when its result matches the selected stop condition, e.g.
        // StopWhenBlank with a blank device.
        if ((project.BlankCheckMode == BlankCheckModeType.StopWhenBlank && result) ||
            (project.BlankCheckMode == BlankCheckModeType.StopWhenNotBlank && result == false))
          throw new RfpCliException("Blank check results do not match");
      }

      if (project.HasAnySingleFlashAction)
      {
        if (project.EraseChip)
          FlashWriter.EraseChip(rfp);

        if (project.HasAnyReadModifyWriteAction)
          FlashWriter.ReadModifyWrite(rfp, project);

        if (project.SwasRecover)
          FlashWriter.SwasRecover(rfp);

        if (project.HasAnyReadAction)
          FlashWriter.Read(rfp, project);

        if (project.TransitionState)
          FlashWriter.TransitionState(rfp, project);

        // Returning here makes single actions exclusive with the auto procedure and write-rpi.
        return;
      }

      if (project.HasAnyAutoProcedureAction)
        FlashWriter.AutoProcedure(rfp, hex, project);

      if (project.WriteToImageFile)
        FlashWriter.WriteToImageFile(rfp, hex, project);
    }

    #region List operations
    private static IEnumerable<string> MakeDeviceList(ProjectData project)
    {
      var result = new List<string> { "[Device]" };
      foreach (var x in project.SupportedDeviceNames)
        result.Add($"{x.DP(true)}");
      return result;
    }

    private static IEnumerable<string> MakeToolList(Flash rfp, ProjectData project)
    {
      var result = new List<string> { "[Tool]" };
      foreach (var commType in project.SupportedTools)
      {
        // The UART entry is left out of the tool list because serial ports are listed separately
        // by MakePortList.
        if (commType == CommType.Uart)
          continue;

        string name = Messages.Cli.EnumName(CommandLine.Names.ToolParameters, commType);
        // The command-line name is padded to 8 columns so the display names line up.
        result.Add($"{name,-8} {commType.DisplayName()}");

        foreach (var comm in rfp.GetCommList(commType))
        {
          result.Add("  " + comm.Name);
        }
      }
      return result;
    }

    private static IEnumerable<string> MakePortList(Flash rfp)
    {
      var result = new List<string> { "[Port]" };
      var list = rfp.GetCommList(CommType.Uart);
      foreach (var x in list)
        result.Add($"{x.Name}");

      return result;
    }

    private static IEnumerable<string> MakeInterfaceList(ProjectData project)
    {
      var result = new List<string> { "[Interface]" };
      foreach (var intf in project.SupportedInterfaces)
      {
        string name = Messages.Cli.EnumName(CommandLine.Names.InterfaceParameters, intf);
        result.Add($"{name,-8} {intf.DisplayName()}");
      }
      return result;
    }

    private static IEnumerable<string> MakeSpeedList(IEnumerable<int> baudrateList)
    {
      var result = new List<string> { "[Speed]" };
      foreach (var x in baudrateList)
        result.Add($"{x}");
      return result;
    }

    private static IEnumerable<string> MakeFlashOptionList(Flash rfp)
    {
      var result = new List<string> { "[Flash options]" };
      foreach (var (key, commandLineType) in CommandLine.Names.FlashOptionNames)
      {
        // Devices that accept only direct key input hide the key-file option forms. Other devices
        // hide the direct key-data forms.
        if (rfp.Device.IsOnlySupportsDirectKeyInput && commandLineType.IsDlmKeyFileType())
          continue;
        if (rfp.Device.IsOnlySupportsDirectKeyInput == false && commandLineType.IsDlmKeyDataType())
          continue;
        if (rfp.Device.IsSupportedRpdFile == false && commandLineType == FlashOptionCommandLineType.BoundaryFile)
          continue;

        var optionType = commandLineType.ConvertToOptionType();
        // An option is listed only when its type is one of the connected device's supported flash
        // options.
        if (optionType.IsAny(rfp.Device.SupportedFlashOptions))
          result.Add($"-fo {key,-16}: {optionType.DisplayName()}");
      }
      return result;
    }
    #endregion

  }
}
