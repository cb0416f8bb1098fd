/*
 * Holds the numeric codes and option words that Flash passes to the native library as uint, or
 * casts library reports into. The [Flags] types combine with | into a single word per call. The
 * non-flag types map single library values, such as warning codes, begin-event process ids and
 * close modes.
 */
namespace CaltaTor.FlashProgrammer.Api
{
    /// <summary>
    /// Error codes of the native library that the program tells apart.
    /// </summary>
    public enum ApiErrorCode : uint
    {
        ApiUserCancel = 0xE3000001,
    }

    /// <summary>
    /// Notices the library reports during a connection (information callback type 4).
    /// </summary>
    public enum ApiWarningCode : uint
    {
        /// <summary>
        /// Flash casts the information callback's first parameter straight to this type, so a
        /// warning code with no name here still arrives, as its raw number.
        /// </summary>
        UserBootAreaAuthenticationError = 0x83000001,
        CodeFlashPasswordAuthenticationError = 0x83000002,
        DataFlashPasswordAuthenticationError = 0x83000003,
        IDAuthenticationDisabled = 0x83000101,
    }

    /// <summary>
    /// The step the library announces with a begin event (its process id).
    /// </summary>
    public enum EventProcessType : uint
    {
        /// <summary>
        /// Flash casts the begin callback's process id to this type without checking it, so ids 13
        /// to 19 arrive as unnamed numbers.
        /// </summary>
        None = 0,
        Open = 1,
        Connect = 2,
        Setup = 3,
        BlankCheck = 4,
        Erase = 5,
        Program = 6,
        EraseProgram = 7,
        Read = 8,
        CheckSum = 9,
        Verify = 10,
        EraseChip = 11,
        InitializeArea = 12,
        Close = 20,
    }

    /// <summary>
    /// Flash passes these bits unchanged as RFP_Open's flags word, so a reset line and
    /// EnableDebugLog may be combined with |.
    /// </summary>
    [Flags]
    public enum OpenFlags : uint
    {
        None = 0,
        RtsReset = 0x01000000,
        RtsResetInvert = 0x02000000,
        DtrReset = 0x04000000,
        DtrResetInvert = 0x08000000,
        EnableDebugLog = 0x10000000,
        SkipAutoFwUpdate = 0x40000000,
    }

    /// <summary>
    /// Flash passes the combined bits unchanged as RFP_ConnectEx's flags word.
    /// </summary>
    [Flags]
    public enum ConnectFlags : uint
    {
        None = 0,
        AuthenticationSerial = 0x00000001,
        EndianLittle = 0x00000002,
        EndianBig = 0x00000004,
        WideVoltageMode = 0x00000008,
        AuthenticationId = 0x00000010,
        OverwriteSvrLevel = 0x01000000,
        DisableSvrLevel = 0x02000000,
        Rl78LpDeepStandby = 0x20000000,
    }

    /// <summary>
    /// Flash's Open, Dispose and finalizer close with None; Run reaches the library only when a
    /// caller passes it to Close.
    /// </summary>
    public enum CloseType : uint
    {
        None = 0,
        Run = 3,
    }

    [Flags]
    public enum FlashFlags : uint
    {
        None = 0,
        /// <summary>
        /// Flash.Write clears this bit before calling the library, while WriteToHexBuffer passes it
        /// through.
        /// </summary>
        ReadModifyWrite = 0x00000200,
        FillCodeFlash = 0x00001000,
        FillDataFlash = 0x00002000,
    }

    [Flags]
    public enum ReadFlags : uint
    {
        None = 0,
        SkipBlankRead = 0x00000100,
    }

    [Flags]
    public enum SaveFileFlags : uint
    {
        None = 0,
        Overwrite = 0x00000200,
        Trim = 0x00000200,
    }

    [Flags]
    public enum FileFlags : uint
    {
        None = 0,
        Trim = 0x00000200,
    }

    [Flags]
    public enum GetDataFlags : uint
    {
        None = 0,
        SkipValidation = 0x00000400,
    }

    [Flags]
    public enum WriteDeviceOptionFlags : uint
    {
        None = 0,
        UseUniqueId = 0x00000001,
        /// <summary>
        /// With this bit set, Flash.WriteDeviceOption returns without a library call when the
        /// buffer lacks the option, so checking an absent option succeeds.
        /// </summary>
        CheckOnly = 0x10000000,
    }

    [Flags]
    public enum AutoProcedureActions : uint
    {
        None = 0,
        /// <summary>
        /// Flash.AutoProcedure sends the combined bits as one word, so Erase | Program | Verify
        /// (0x0004 | 0x0010 | 0x0020 = 0x0034) runs all three in one library call.
        /// </summary>
        Erase = 0x0004,
        Program = 0x0010,
        Verify = 0x0020,
        ProgramFlashOption = 0x0100,
        VerifyFlashOption = 0x0200,
        CheckSum = 0x1000,
        CheckSumFile = 0x2000,
    }

    [Flags]
    public enum AutoProcedureFlags : uint
    {
        None = 0,
        NoOperation = 0x00000040,
        VerifyByTransfer = 0x00000080,
        FillCodeFlash = 0x00001000,
        FillDataFlash = 0x00002000,
        NoVerifyID = 0x00020000,
        CreateWriteHeader = 0x00080000,
        VerifyWholeRange = 0x02000000,
    }
}
