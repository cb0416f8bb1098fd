/*
 * Turns the arguments of a flash-programming command line into one ProjectData object.
 * InitializeParser registers every option on a CommandLineParser, along with its parameters,
 * repeat permission, exclusive partner and short alias. Analyze takes a parser holding the
 * arguments and the path of the device database, and InternalAnalyze reads the options in a fixed
 * order, returning early for list-style queries. Analyze then applies per-device overrides and
 * finally rejects option combinations that cannot run together. CreateFlashOptionInfo converts
 * each flash-option value into bytes, and the nested Names tables map the words users type to the
 * enum values every conversion relies on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CaltaTor.FlashProgrammer.CommandLine;
using CaltaTor.FlashProgrammer.Api;
using CaltaTor.FlashProgrammer.DataType;
using CaltaTor.FlashProgrammer.FileFormat;
using System.ComponentModel;

namespace CaltaTor.FlashProgrammer.RFP.CLI
{
    /// <summary>
    /// Holds no instance state: all members are static, and the only data shared between calls are
    /// the read-only Names tables and GlobalSettings.LogLevel, which InternalAnalyze writes.
    /// </summary>
    internal static class CommandLine
    {
        /// <summary>
        /// Defines the options only; no argument is read here. Add registers a name and its help
        /// text. Each Param call appends a positional parameter in order, so -auth takes the type
        /// first and the code second. Multiple lets an option repeat, and InternalAnalyze reads a
        /// repeated option as a list of parameter arrays. Exclusive names the partner option that
        /// the reading code assumes never appears alongside this one.
        /// </summary>
        internal static CommandLineParser InitializeParser()
        {
            var parser = new CommandLineParser()
            {
                Title = "Contoso Flash Programmer CLI",
                Version = "V1.11",
            };

            // Help and version each get several spellings. nologo goes through AddGlobalOptions
            // rather than the main category, and nothing in Analyze reads it.
            parser.AddHelpOptions("?", "h", "help");
            parser.AddVersionOptions("ver", "version");
            parser.AddGlobalOptions("nologo");

            var category = parser.MainCategory;
            // The list-* options are queries. InternalAnalyze stops at the first one it meets, so
            // each query needs only the settings read before it: list-devices needs nothing,
            // list-tools and list-ports need -device, and list-interfaces also needs -tool.
            category.Add("list-devices", "Show supported devices");
            category.Add("list-tools", "Show connected tools");
            category.Add("list-ports", "Show serial ports");
            category.Add("list-interfaces", "Show communication interfaces");
            category.Add("list-speeds", "Show supported communication speeds");
            category.Add("list-flashoptions", "Show supported flash options");
            category.Add("device", "Select device type").Param("<type>");
            // The tool value may carry a serial number after a colon, as in e2:<serial>.
            // InternalAnalyze splits it at the colon and stores the second part as ToolName.
            category.Add("tool", "Select tool").Param("<type>[:<serial>]");
            // InternalAnalyze checks -port before -tool. When -port is present it forces the UART
            // tool and uses the port name as ToolName, so a -tool given alongside it is never
            // read.
            category.Add("port", "Select serial port").Param("<name>");
            category.Add("interface", "Select communication type").Param("<type>");
            category.Add("speed", "Specify baud rate or communication speed (default: auto)").Param("<speed>[K|M]");
            category.Add("voltage", "Enable power supply (default: 0)").Param("<voltage>");
            category.Add("widevoltage", "Enable wide voltage mode of RL78 device");
            category.Add("iomode", "Select tool mode pin setting on device connection (default: auto)").Param("<mode>");
            // io0 carries the shared help text and the io<n> label. io1 to io5 are registered with
            // empty descriptions but are still parsed as separate options, each read into its own
            // mode pin.
            category.Add("io0", "Set io mode pin (n=0-5)", "io<n>").Param("<signal>");
            category.Add("io1", "").Param("<signal>");
            category.Add("io2", "").Param("<signal>");
            category.Add("io3", "").Param("<signal>");
            category.Add("io4", "").Param("<signal>");
            category.Add("io5", "").Param("<signal>");
            // run and reset exclude each other. Only run is read back, into RunAfterDisconnect, so
            // -reset just selects the behaviour that applies anyway when -run is absent.
            category.Add("run", "Release the reset signal and run the target device after disconnection")
                .Exclusive("reset");
            category.Add("reset", "Reset target device after disconnection (Default)")
                .Exclusive("run");
            // Each reset-line pair is exclusive. InternalAnalyze applies the plain option first
            // and the -inv form second, so without the exclusion the inverted setting would
            // silently win.
            category.Add("dtr", "Use DTR as reset signal")
                .Exclusive("dtr-inv");
            category.Add("dtr-inv", "Use DTR as reset signal (Invert reset signal)")
                .Exclusive("dtr");
            category.Add("rts", "Use RTS as reset signal")
                .Exclusive("rts-inv");
            category.Add("rts-inv", "Use RTS as reset signal (Invert reset signal)")
                .Exclusive("rts");
            category.Add("osc", "Specify main clock frequency").Param("<freq>");
            // auth takes two parameters per occurrence and may repeat, for example -auth id <code>
            // -auth cfpw <code>. A repeated type replaces the earlier code.
            category.Add("auth", "Specify authentication codes").Param("<type>").Param("<code>").Multiple();
            category.Add("endian", "Select endianness of bi-endian device (default: little)").Param("<endian>");
            // svr-override and svr-disable have no help text. Either one sets its own flag in
            // ProjectData and clears the other's.
            category.Add("svr-override", "").Exclusive("svr-disable");
            category.Add("svr-disable", "").Exclusive("svr-override");
            // range and range-exclude take a single parameter holding both addresses separated by
            // a comma. ToAddressRange parses that parameter as one unit, and every occurrence is
            // appended.
            category.Add("range", "Specify the target address range").Param("<start address>,<end address>")
                .Multiple();
            category.Add("range-exclude", "Specify the non-target address range").Param("<start address>,<end address>")
                .Multiple();
            category.Add("fill", "Fill empty space with 0xFF").Param("<area>");
            // file may repeat, and every -file is placed at offset 0. -file-offset takes an
            // explicit offset before the path.
            category.Add("file", "Use specified hex file").Alias("").Param("<hex file>").Multiple();
            category.Add("file-offset", "Use specified hex file with offset").Param("<offset>").Param("<hex file>")
                .Multiple();
            category.Add("bin", "Use specified binary file").Param("<address>").Param("<file>").Multiple();
            category.Add("data", "Use specified data").Param("<address>").Param("<data>").Multiple();
            category.Add("rpe-password", "Specify file password to open RPE file").Param("<password>");
            category.Add("userkey", "Use specified user key file").Param("<address>").Param("<file>").Multiple();
            category.Add("flashoption", "Use specified device flash options").Param("<type>").Param("<data>").Multiple();
            category.Add("output-file", "Save hex data to file").Param("<type>").Param("<file>");
            // auto and epv both imply erase, program and verify, and pv implies program and
            // verify. InternalAnalyze combines these with the individual options instead of the
            // parser doing it.
            category.Add("auto", "Same as -e -p -v");
            category.Add("epv");
            category.Add("pv");
            category.Add("erase", "Erase all blocks");
            // erase-chip must be the only main action. CheckProjectDataConsistency throws if
            // program, verify, a checksum, a read, dlm or another collected action accompanies it.
            category.Add("erase-chip", "Erase all blocks and clear flash options");
            category.Add("program", "Write data to device");
            category.Add("verify", "Verify data in device");
            category.Add("sig", "Show device signature");
            category.Add("blankcheck", "Perform blank check on device");
            category.Add("checksum", "Show data checksum of device");
            category.Add("checksum-file", "Show data checksum of file");
            // checksum-type and crc exclude each other because -crc simply overrides the checksum
            // type after it has been validated.
            category.Add("checksum-type", "Use specified checksum algorithm if possible (default: auto)").Param("<type>")
                .Exclusive("crc");
            category.Add("crc", "Same as -checksum-type crc")
                .Exclusive("checksum-type");
            category.Add("write-rpi", "Write data to the RFP image file").Param("<file>");
            category.Add("blankcheck-mode", "Stop before process according to the results of the blank check (default: none)")
                .Param("<mode>");
            category.Add("verifybytransfer", "Use retransfer verification method if possible");
            category.Add("noerase", "Skip device erasure before programming");
            category.Add("noverify-id", "Skip device ID code verification");
            category.Add("noverify-fo", "Skip device flash options verification");
            category.Add("nocheck-range", "Ignore file out-of-memory area errors");
            // nocheck-range-force has no help text and sets SkipCheckAreaOver. That is a different
            // field from NoErrorCheckRange, which -nocheck-range sets.
            category.Add("nocheck-range-force");
            category.Add("create-write-header", "Create and write the hex data with Product Header and Image Header");
            category.Add("read-flashoptions", "Read flash options from device");
            category.Add("read", "Read device memory to hex file").Param("<file>");
            // read-bin takes an address, a size and a file, and may repeat. Each size must lie
            // between 1 and int.MaxValue.
            category.Add("read-bin", "Read device memory to binary file").Param("<address>").Param("<size>")
                .Param("<file>");
            // Each read-view size is checked against the -view-size setting and capped at 4096.
            category.Add("read-view", "View device memory").Param("<address>").Param("<size>");
            category.Add("format", "Select save file format of -read option (default: srec)").Param("<type>");
            category.Add("view-size", "Select view size of -read-view option (default: 1)").Param("<size>");
            category.Add("skip-blankread", "Skip blank area when reading");
            // dlm both requests a state transition and names the target state. The transition must
            // be the only main action.
            category.Add("dlm", "Transition DLM state").Param("<state name>");
            category.Add("use-uid", "Use unique ID when transitioning DLM state");
            category.Add("swas-recover");
            // key-password and mac-password have no help text. They must be given together, and
            // each must be exactly ProjectData.SecureLoaderPasswordSize bytes long.
            category.Add("key-password").Param("<password>");
            category.Add("mac-password").Param("<password>");
            // write32 takes an address and a comma-separated list of 32-bit words. An entry whose
            // end address passes uint.MaxValue is rejected.
            category.Add("write32", "Write specified 32bit data to device").Param("<address>")
                .Param("<data>[,<data>...]").Multiple();
            category.Add("writebit", "Write specified bit-data to device").Param("<address>").Param("<bit pos>")
                .Param("<bit>").Multiple();
            category.Add("noquery", "Suppress any console prompt and treat as cancel");
            category.Add("log", "Save log to file").Param("<file>");
            category.Add("noprogress", "Suppress progress bar");
            category.Add("external-loader", "Enables external flash programming and loading of external flash loader file").Param("<name>");
            category.Add("show-external-loader", "Shows detailed external loader information").Param("<name>");
            category.Add("list-external-loader", "Shows a list of external loader names");
            // The options from tracelog to internal have no help text and only set diagnostic and
            // mode fields in ProjectData.
            category.Add("tracelog").Param("<file>");
            category.Add("time");
            category.Add("nocolor");
            category.Add("showtrace");
            category.Add("debug-enable");
            category.Add("skip-fwupdate");
            category.Add("loglevel").Param("<loglevel>");
            category.Add("internal");

            // Runs after every Add, so each long name it refers to is already registered. Each
            // entry attaches its short form, for example d for device.
            foreach (var (shortName, longName) in Names.ShortNames)
            {
                category.SetAliasName(longName, shortName);
            }

            return parser;
        }

        /// <summary>
        /// Throws RfpCliException if the device database cannot be loaded, before any option is
        /// read. The order of the three steps matters: the device overrides may clear erase, verify
        /// or erase-chip and may add a flash option, and the consistency check must see those final
        /// values. For example, -erase-chip with -program on an RFM device passes, because the
        /// override clears EraseChip first.
        /// </summary>
        public static ProjectData Analyze(CommandLineParser p, string databasePath)
        {
            var fileAccessor = new DeviceListFile();
            if (!fileAccessor.LoadFile(databasePath))
            {
                throw new RfpCliException(Messages.LoadFileError(databasePath));
            }

            var project = InternalAnalyze(p, fileAccessor);
            ChangeProjectDataForDevice(project);
            CheckProjectDataConsistency(project);

            return project;
        }

        /// <summary>
        /// Reads the options in a fixed sequence into a new ProjectData. Each list query returns
        /// the partly filled project as soon as it is found, so options read later (files, actions,
        /// passwords) are neither validated nor stored in that run, while bad values in options
        /// read earlier still throw. For repeated options, ReadOptionParameters yields one
        /// parameter array per occurrence.
        /// </summary>
        private static ProjectData InternalAnalyze(CommandLineParser p, DeviceListFile fileAccessor)
        {
            var project = new ProjectData();

            // The log level is set globally before anything else, with 5 as the default when
            // -loglevel is absent, so it applies even when a list query returns early.
            GlobalSettings.LogLevel = ParameterConverter.ToIntegerOrDefault(p.ReadSingleOptionParameterOrDefault("loglevel"), 5);

            // The output and diagnostic switches are read before any early return, so list queries
            // honour them as well.
            project.NoQuery = p.SpecifiedOption("noquery");
            project.Log = ParameterConverter.ToFilePath(p.ReadSingleOptionParameterOrDefault("log"));
            project.TraceLog = ParameterConverter.ToFilePath(p.ReadSingleOptionParameterOrDefault("tracelog"));
            project.NoProgress = p.SpecifiedOption("noprogress");
            project.ShowTime = p.SpecifiedOption("time");
            project.NoColor = p.SpecifiedOption("nocolor");
            project.ShowTrace = p.SpecifiedOption("showtrace");
            project.SkipCheckAreaOver = p.SpecifiedOption("nocheck-range-force");
            project.DebugMode = p.SpecifiedOption("debug-enable");
            project.InternalMode = p.SpecifiedOption("internal");
            project.SkipFwUpdate = p.SpecifiedOption("skip-fwupdate");

            // Select is deferred: only the second element of each device tuple is kept, and the
            // database is queried when the sequence is enumerated, not here.
            project.SupportedDeviceNames = fileAccessor.GetDeviceList().Select(s => s.Item2);
            if (p.SpecifiedOption("list-devices"))
            {
                project.ListDevices = true;
                return project;
            }

            // FindDevice maps the user text to a database device string. An empty or whitespace
            // result means no match, and the error quotes the text the user typed.
            var setDeviceStr = p.ReadSingleOptionParameter("device");
            var deviceString = fileAccessor.FindDevice(setDeviceStr);
            if (deviceString.IsNullOrWhiteSpace())
            {
                throw new ArgumentException(Messages.Cli.InvalidValue(setDeviceStr));
            }

            project.Device = fileAccessor.GetDeviceType(deviceString);

            // The supported tools are the database keys cast to CommType. This is also a deferred
            // query, enumerated by the Contains check below.
            project.SupportedTools = fileAccessor.GetToolList(deviceString).Select(s => (CommType)s.Key);
            if (p.SpecifiedOption("list-tools"))
            {
                project.ListTools = true;
                return project;
            }

            if (p.SpecifiedOption("list-ports"))
            {
                project.ListPorts = true;
                return project;
            }

            // -port is tested first, so it takes precedence over -tool; either one marks the tool
            // as explicitly chosen.
            if (p.SpecifiedOption("port"))
            {
                project.Tool = CommType.UART;
                project.ToolName = p.ReadSingleOptionParameter("port");
                project.ToolSpecified = true;
            }
            else if (p.SpecifiedOption("tool"))
            {
                // The first part must be a word from Names.ToolParameters, such as e2l. The part
                // after the colon becomes ToolName.
                var (toolString, toolSerial) = p.ReadSingleOptionParameter("tool").ForceSplit(':');
                project.Tool = ParameterConverter.ToEnum<CommType>(toolString, Names.ToolParameters);
                project.ToolName = toolSerial;
                project.ToolSpecified = true;
            }

            // An explicitly chosen tool must appear in the device's tool list. Its interfaces are
            // then loaded, and the first one becomes the default interface unless -interface
            // replaces it below.
            if (project.ToolSpecified)
            {
                if (!project.SupportedTools.Contains(project.Tool))
                {
                    throw new ArgumentException(Messages.NotSupportFunction(project.Tool.DisplayName()));
                }

                var ifaceArray = fileAccessor.GetInterfaceList(deviceString, project.Tool).ToArray();
                project.SupportedInterfaces = ifaceArray;
                project.Interface = ifaceArray[0];
            }

            // Listing interfaces depends on the interface list loaded above, so -list-interfaces
            // without -tool or -port is an error.
            if (p.SpecifiedOption("list-interfaces"))
            {
                if (!project.ToolSpecified)
                {
                    throw new ArgumentException("Option required: -tool");
                }

                project.ListInterfaces = true;
                return project;
            }

            // The interface word is converted before the -tool requirement is checked, so an
            // unknown word is reported ahead of a missing -tool. The chosen interface must be one
            // of the tool's supported interfaces.
            if (p.SpecifiedOption("interface"))
            {
                project.Interface =
                    p.ReadSingleOptionParameter<InterfaceType>("interface", Names.InterfaceParameters);
                if (!project.ToolSpecified)
                {
                    throw new ArgumentException("Option required: -tool");
                }

                if (!project.SupportedInterfaces.Contains(project.Interface))
                {
                    throw new ArgumentException(Messages.NotSupportFunction(project.Interface.DisplayName()));
                }
            }

            // Speed and voltage come from optional text, and ParameterConverter decides what an
            // absent option turns into.
            project.Speed = ParameterConverter.ToIntegerWithUnit(p.ReadSingleOptionParameterOrDefault("speed"));

            project.Voltage = ParameterConverter.ToDouble(p.ReadSingleOptionParameterOrDefault("voltage"));
            project.WideVoltage = p.SpecifiedOption("widevoltage");
            // The mode entry type comes from the database. -iomode manual replaces it with
            // ResetSignal, while auto, the default, keeps the database value.
            project.ModeEntry = fileAccessor.GetEntryType(deviceString);
            if (p.ReadSingleOptionParameterOrDefault<IOModeType>("iomode", Names.IOModeParameters, IOModeType.Auto)
                == IOModeType.Manual)
            {
                project.ModeEntry = ModeEntryType.ResetSignal;
            }

            // Each of the six mode pins defaults to HighZ regardless of -iomode, and accepts low,
            // high or hiz from Names.IOParameters.
            project.ModeEntryPort.IO0 =
                new Port(p.ReadSingleOptionParameterOrDefault<PortLevel>("io0", Names.IOParameters,
                    PortLevel.HighZ));
            project.ModeEntryPort.IO1 =
                new Port(p.ReadSingleOptionParameterOrDefault<PortLevel>("io1", Names.IOParameters,
                    PortLevel.HighZ));
            project.ModeEntryPort.IO2 =
                new Port(p.ReadSingleOptionParameterOrDefault<PortLevel>("io2", Names.IOParameters,
                    PortLevel.HighZ));
            project.ModeEntryPort.IO3 =
                new Port(p.ReadSingleOptionParameterOrDefault<PortLevel>("io3", Names.IOParameters,
                    PortLevel.HighZ));
            project.ModeEntryPort.IO4 =
                new Port(p.ReadSingleOptionParameterOrDefault<PortLevel>("io4", Names.IOParameters,
                    PortLevel.HighZ));
            project.ModeEntryPort.IO5 =
                new Port(p.ReadSingleOptionParameterOrDefault<PortLevel>("io5", Names.IOParameters,
                    PortLevel.HighZ));

            // Set by a case-insensitive comparison of the database device string with one fixed
            // name.
            project.IsRL78LPDF = string.Equals(deviceString, "RL78LPDF", StringComparison.OrdinalIgnoreCase);
            project.RunAfterDisconnect = p.SpecifiedOption("run");

            // When neither option of a reset-line pair is given, the field keeps the value
            // ProjectData starts with.
            if (p.SpecifiedOption("dtr"))
            {
                project.DtrReset = ComPortReset.Reset;
            }

            if (p.SpecifiedOption("dtr-inv"))
            {
                project.DtrReset = ComPortReset.ResetInvert;
            }

            if (p.SpecifiedOption("rts"))
            {
                project.RtsReset = ComPortReset.Reset;
            }

            if (p.SpecifiedOption("rts-inv"))
            {
                project.RtsReset = ComPortReset.ResetInvert;
            }

            project.InputClock =
                ParameterConverter.ToIntegerWithFloatingPoint(p.ReadSingleOptionParameterOrDefault("osc"),
                    1000000);

            // Each -auth occurrence adds or replaces one entry keyed by security type, so giving
            // the same type twice keeps the last code. parameters[0] is the type word and
            // parameters[1] the code converted to bytes.
            foreach (var parameters in p.ReadOptionParameters("auth"))
            {
                project.Authentication.AddOrUpdate(
                    ParameterConverter.ToEnum<SecurityType>(parameters[0], Names.AuthParameters),
                    ParameterConverter.ToBytes(parameters[1]));
            }

            project.Endianness =
                p.ReadSingleOptionParameterOrDefault<EndiannessType>("endian", Names.EndianParameters,
                    EndiannessType.Little);

            // The two SVR options are applied in sequence. With the parser exclusion at most one
            // is present, so exactly one flag ends up true when either is given.
            if (p.SpecifiedOption("svr-override"))
            {
                project.SvrOverwrite = true;
                project.SvrDisable = false;
            }

            if (p.SpecifiedOption("svr-disable"))
            {
                project.SvrOverwrite = false;
                project.SvrDisable = true;
            }

            // These two queries return after tool, interface, voltage, mode pins, reset lines,
            // clock, authentication and endianness have been read, so all of those are available
            // to the listing.
            if (p.SpecifiedOption("list-speeds"))
            {
                project.ListSpeeds = true;
                return project;
            }

            if (p.SpecifiedOption("list-flashoptions"))
            {
                project.ListFlashOptions = true;
                return project;
            }

            // Include and exclude ranges are collected separately, in the order given. Combining
            // them is left to the code that consumes ProjectData.
            foreach (var parameters in p.ReadOptionParameters("range"))
            {
                project.RangeInclude.Add(ParameterConverter.ToAddressRange(parameters[0]));
            }

            foreach (var parameters in p.ReadOptionParameters("range-exclude"))
            {
                project.RangeExclude.Add(ParameterConverter.ToAddressRange(parameters[0]));
            }

            // Both flags come from HasFlag on one value, so all enables both areas exactly when
            // FillTypes.All contains both the Code and the Data bits, and none enables neither.
            var fill = p.ReadSingleOptionParameterOrDefault<FillTypes>("fill", Names.FillParameters, FillTypes.None);
            project.FillCodeFlash = fill.HasFlag(FillTypes.Code);
            project.FillDataFlash = fill.HasFlag(FillTypes.Data);

            project.OutputImageFileName = ParameterConverter.ToFilePath(p.ReadSingleOptionParameterOrDefault("write-rpi"));

            // All -file entries are added before any -file-offset entry, whatever their order on
            // the command line, so HexFiles lists the plain files first.
            foreach (var parameters in p.ReadOptionParameters("file"))
            {
                project.HexFiles.Add(new ProjectData.AddressedFile(0, ParameterConverter.ToFilePath(parameters[0])));
            }

            foreach (var parameters in p.ReadOptionParameters("file-offset"))
            {
                project.HexFiles.Add(new ProjectData.AddressedFile(ParameterConverter.ToAddress(parameters[0]),
                    ParameterConverter.ToFilePath(parameters[1])));
            }

            foreach (var parameters in p.ReadOptionParameters("bin"))
            {
                project.BinaryFiles.Add(new ProjectData.AddressedFile(ParameterConverter.ToAddress(parameters[0]),
                    ParameterConverter.ToFilePath(parameters[1])));
            }

            // -data places literal bytes at an address. These go to BinaryData, not BinaryFiles.
            foreach (var parameters in p.ReadOptionParameters("data"))
            {
                project.BinaryData.Add(new ProjectData.AddressedData(ParameterConverter.ToAddress(parameters[0]),
                    ParameterConverter.ToBytes(parameters[1])));
            }

            project.FilePassword = p.ReadSingleOptionParameterOrDefault("rpe-password");

            foreach (var parameters in p.ReadOptionParameters("userkey"))
            {
                project.UserKeyFiles.Add(new ProjectData.AddressedFile(ParameterConverter.ToAddress(parameters[0]),
                    ParameterConverter.ToFilePath(parameters[1])));
            }

            // parameters[0] selects the option type through Names.FlashOptionNames, and
            // CreateFlashOptionInfo converts parameters[1]. Entries are keyed by the
            // OptionDataType it reports, so a later -flashoption of the same kind replaces an
            // earlier one.
            foreach (var parameters in p.ReadOptionParameters("flashoption"))
            {
                var value = CreateFlashOptionInfo(ParameterConverter.ToEnum<FlashOptionCommandLineType>(parameters[0], Names.FlashOptionNames),
                    parameters[1], out var code);
                project.FlashOptions.AddOrUpdate(code, value);
            }

            // Assigned once per occurrence, so if more than one parameter set is returned, the
            // last one wins.
            foreach (var parameters in p.ReadOptionParameters("output-file"))
            {
                project.OutputFile = (ParameterConverter.ToEnum<FileType>(parameters[0], Names.OutputFileFormatParameters),
                    ParameterConverter.ToFilePath(parameters[1]));
            }

            // The switches are OR-ed together. For example, -pv -erase gives Erase, Program and
            // Verify, while -verify alone gives only Verify.
            var hasEPV = p.SpecifiedOption("auto") || p.SpecifiedOption("epv");
            var hasPV = p.SpecifiedOption("pv");
            project.Erase = hasEPV || p.SpecifiedOption("erase");
            project.Program = hasEPV || hasPV || p.SpecifiedOption("program");
            project.Verify = hasEPV || hasPV || p.SpecifiedOption("verify");
            project.EraseChip = p.SpecifiedOption("erase-chip");
            project.Signature = p.SpecifiedOption("sig");
            project.CheckSum = p.SpecifiedOption("checksum");
            project.CheckSumFile = p.SpecifiedOption("checksum-file");
            // The type text is lower-cased and validated before -crc is applied. For example,
            // -checksum-type ADD16 becomes add16 and sets Use16BitAdditive, auto leaves both
            // checksum flags false, and any other word throws with the accepted list.
            var checkSumType = new[] { "auto", "crc", "add16" };
            var checkSumOption = p.ReadSingleOptionParameterOrDefault("checksum-type", "auto").ToLowerInvariant();
            if (!checkSumOption.IsAny(checkSumType))
            {
                throw new ArgumentException(Messages.Cli.InvalidValue(checkSumOption, checkSumType));
            }

            // -crc overrides whatever -checksum-type chose, including its auto default.
            if (p.SpecifiedOption("crc"))
            {
                checkSumOption = "crc";
            }

            project.Use16BitAdditive = (checkSumOption == "add16");
            project.UseCrc = (checkSumOption == "crc");

            project.BlankCheck = p.SpecifiedOption("blankcheck");
            // The blank-check mode defaults to None. The words blank and notblank select stopping
            // when the area is not blank or is blank, respectively.
            project.BlankCheckMode = p.ReadSingleOptionParameterOrDefault<BlankCheckModeType>("blankcheck-mode",
                    Names.BlankCheckModeParameters, BlankCheckModeType.None);
            project.VerifyByTransfer = p.SpecifiedOption("verifybytransfer");
            project.SkipErase = p.SpecifiedOption("noerase");
            project.SkipVerifyID = p.SpecifiedOption("noverify-id");
            project.SkipVerifyFlashOption = p.SpecifiedOption("noverify-fo");
            project.NoErrorCheckRange = p.SpecifiedOption("nocheck-range");
            project.CreateWriteHeader = p.SpecifiedOption("create-write-header");

            // ExternalLoader records whether the option was present and ExternalLoaderName holds
            // its value. show-external-loader is read the same way.
            project.ExternalLoader = p.SpecifiedOption("external-loader");
            project.ExternalLoaderName = p.ReadSingleOptionParameterOrDefault("external-loader");
            project.ShowExternalLoader = p.SpecifiedOption("show-external-loader");
            project.ShowExternalLoaderName = p.ReadSingleOptionParameterOrDefault("show-external-loader");
            project.ListExternalLoader = p.SpecifiedOption("list-external-loader");

            project.ReadFlashOptions = p.SpecifiedOption("read-flashoptions");
            project.ReadFileName = ParameterConverter.ToFilePath(p.ReadSingleOptionParameterOrDefault("read"));
            // Each -read-bin entry is validated as it is read. A size of 0 or below throws with
            // the size text as typed, and the entry is not added.
            foreach (var parameters in p.ReadOptionParameters("read-bin"))
            {
                var rb = new ProjectData.ReadInfo(ParameterConverter.ToAddress(parameters[0]),
                    ParameterConverter.ToInteger(parameters[1]),
                    ParameterConverter.ToFilePath(parameters[2]));
                if (!rb.Size.IsInRange(1, int.MaxValue))
                {
                    throw new ArgumentException(Messages.Cli.InvalidSize(parameters[1]));
                }

                project.ReadBinary.Add(rb);
            }

            // format and view-size are read before the read-view loop because each read-view size
            // is checked against ViewSize.
            project.Format = p.ReadSingleOptionParameterOrDefault<FileType>("format", Names.FormatParameters, FileType.SRec);
            project.ViewSize =
                p.ReadSingleOptionParameterOrDefault<ViewSizeType>("view-size", Names.ViewSizeParameters,
                    ViewSizeType.Size1);
            project.SkipBlankRead = p.SpecifiedOption("skip-blankread");
            // Each size must be a multiple of the numeric value of the chosen ViewSizeType and lie
            // between 1 and 4096. Both failures report the size text as typed.
            foreach (var parameters in p.ReadOptionParameters("read-view"))
            {
                var rv = new ProjectData.ReadInfo(ParameterConverter.ToAddress(parameters[0]),
                    ParameterConverter.ToInteger(parameters[1]), "");
                if (rv.Size % (int)project.ViewSize != 0)
                {
                    throw new ArgumentException(Messages.Cli.InvalidSize(parameters[1]));
                }

                if (!rv.Size.IsInRange(1, 4096))
                {
                    throw new ArgumentException(Messages.Cli.InvalidSize(parameters[1]));
                }

                project.ReadView.Add(rv);
            }

            // TransitionState records whether -dlm was given. DlmState defaults to the ssd state
            // when it was not, so DlmState alone does not show whether a transition was requested.
            project.TransitionState = p.SpecifiedOption("dlm");
            project.DlmState =
                p.ReadSingleOptionParameterOrDefault<DlmStateType>("dlm", Names.DlmStateParameters,
                    DlmStateType.SingleScanDistribution);
            project.UseUniqueID = p.SpecifiedOption("use-uid");

            project.SwasRecover = p.SpecifiedOption("swas-recover");

            // Both passwords are converted to byte arrays. A non-empty one must be exactly
            // SecureLoaderPasswordSize bytes, while an empty one passes here and is checked
            // against its partner in CheckProjectDataConsistency.
            project.KeyPassword = ParameterConverter.ToBytes(p.ReadSingleOptionParameterOrDefault("key-password"));
            project.MacPassword = ParameterConverter.ToBytes(p.ReadSingleOptionParameterOrDefault("mac-password"));
            if (project.KeyPassword.Any() && project.KeyPassword.Length != project.SecureLoaderPasswordSize)
            {
                throw new ArgumentException("Invalid data size: key-password");
            }

            if (project.MacPassword.Any() && project.MacPassword.Length != project.SecureLoaderPasswordSize)
            {
                throw new ArgumentException("Invalid data size: mac-password");
            }

            // Each occurrence is one address plus a list of 32-bit words. An entry whose computed
            // EndAddress is above uint.MaxValue would run past the 32-bit address space and is
            // rejected with the data text.
            foreach (var parameters in p.ReadOptionParameters("write32"))
            {
                var w32 = new ProjectData.Write32Info(ParameterConverter.ToAddress(parameters[0]),
                    ParameterConverter.ToUIntArray(parameters[1]));
                if (w32.EndAddress > uint.MaxValue)
                {
                    throw new ArgumentException(Messages.Cli.InvalidDataSize(parameters[1]));
                }

                project.Write32.Add(w32);
            }

            // The bit value text is passed to WriteBitInfo unchanged. The same end-address limit
            // applies, and the error quotes the bit text in parameters[2].
            foreach (var parameters in p.ReadOptionParameters("writebit"))
            {
                var wb = new ProjectData.WriteBitInfo(ParameterConverter.ToAddress(parameters[0]),
                    ParameterConverter.ToInteger(parameters[1]), parameters[2]);
                if (wb.EndAddress > uint.MaxValue)
                {
                    throw new ArgumentException(Messages.Cli.InvalidDataSize(parameters[2]));
                }

                project.WriteBit.Add(wb);
            }

            return project;
        }

        /// <summary>
        /// Applies per-device corrections after all options are read: on RFM, erase-chip, erase and
        /// verify are cleared, and on RL78VF4 only erase is cleared. Program and the other actions
        /// are left as requested.
        /// </summary>
        private static void ChangeProjectDataForDevice(ProjectData project)
        {
            if (project.Device == DeviceType.RFM)
            {
                project.EraseChip = false;
                project.Erase = false;
                project.Verify = false;
            }

            if (project.Device == DeviceType.RL78VF4)
            {
                project.Erase = false;
            }

            // When FlashSecurityFlags is present without BTFlash, a btbls-flags value of protect
            // is generated through the same converter and stored under the key it reports, as if
            // the user had also passed -flashoption btbls-flags protect.
            if (project.FlashOptions.ContainsKey(OptionDataType.FlashSecurityFlags) &&
                !project.FlashOptions.ContainsKey(OptionDataType.BTFlash))
            {
                var value = CreateFlashOptionInfo(FlashOptionCommandLineType.BTBLSFlags, "protect", out var key);
                project.FlashOptions.AddOrUpdate(key, value);
            }
        }

        /// <summary>
        /// Collects the requested actions into a list (plain erase, blank check and signature are
        /// never added), then enforces three rules: the exclusive actions stand alone, each
        /// flag-style flash option comes with its data option, and the two secure-loader passwords
        /// are given together.
        /// </summary>
        private static void CheckProjectDataConsistency(ProjectData project)
        {
            var afterEraseActions = new List<ActionType>();

            if (project.Program)
            {
                afterEraseActions.Add(ActionType.Program);
            }

            if (project.Verify)
            {
                afterEraseActions.Add(ActionType.Verify);
            }

            if (project.CheckSum)
            {
                afterEraseActions.Add(ActionType.CheckSum);
            }

            if (project.CheckSumFile)
            {
                afterEraseActions.Add(ActionType.CheckSumFile);
            }

            if (project.EraseChip)
            {
                afterEraseActions.Add(ActionType.EraseChip);
            }

            if (project.TransitionState)
            {
                afterEraseActions.Add(ActionType.TransitionDlm);
            }

            if (project.SwasRecover)
            {
                afterEraseActions.Add(ActionType.SwasRecover);
            }

            // The read and read-modify-write groupings come from ProjectData properties rather
            // than from single switches.
            if (project.HasAnyReadAction)
            {
                afterEraseActions.Add(ActionType.Read);
            }

            if (project.HasAnyReadModifyWriteAction)
            {
                afterEraseActions.Add(ActionType.ReadModifyWrite);
            }

            // True when the action is requested together with any other collected action. Example:
            // erase-chip plus checksum gives {CheckSum, EraseChip}. For EraseChip, Contains is
            // true and CheckSum differs, so the check throws. erase-chip plus erase passes because
            // Erase is never collected.
            bool IsNotSpecifiedSingly(ActionType type)
            {
                return afterEraseActions.Contains(type) && afterEraseActions.Any(s => s != type);
            }

            // The checks run in this order, so when two exclusive actions are combined (dlm with a
            // read, for example), the first matching message, here the dlm one, is the one
            // reported.
            if (IsNotSpecifiedSingly(ActionType.EraseChip))
            {
                throw new ArgumentException("This option cannot be used with other operations: erase-chip");
            }

            if (IsNotSpecifiedSingly(ActionType.TransitionDlm))
            {
                throw new ArgumentException("This option cannot be used with other operations: dlm");
            }

            if (IsNotSpecifiedSingly(ActionType.SwasRecover))
            {
                throw new ArgumentException("This option cannot be used with other operations: swas-recover");
            }

            if (IsNotSpecifiedSingly(ActionType.Read))
            {
                throw new ArgumentException("This option cannot be used with other operations: Read");
            }

            if (IsNotSpecifiedSingly(ActionType.ReadModifyWrite))
            {
                throw new ArgumentException("This option cannot be used with other operations: Read modify write");
            }

            // Each flag-style flash option requires its data option: aw-flags needs aw, rp-flags
            // needs rp and ex-flags needs ex. The error names the command-line word of the missing
            // option, looked up in Names.FlashOptionNames.
            if (project.FlashOptions.ContainsKey(OptionDataType.AccessWindowFlags) &&
                !project.FlashOptions.ContainsKey(OptionDataType.AccessWindow))
            {
                throw new ArgumentException(
                    Messages.Cli.RequiredOption(
                        "flashoption " + Messages.Cli.EnumName(Names.FlashOptionNames,
                            FlashOptionCommandLineType.AccessWindow)));
            }

            if (project.FlashOptions.ContainsKey(OptionDataType.ReadProtectionFlags) &&
                !project.FlashOptions.ContainsKey(OptionDataType.ReadProtection))
            {
                throw new ArgumentException(
                    Messages.Cli.RequiredOption(
                        "flashoption " + Messages.Cli.EnumName(Names.FlashOptionNames,
                            FlashOptionCommandLineType.ReadProtection)));
            }

            if (project.FlashOptions.ContainsKey(OptionDataType.ExtraOptionFlags) &&
                !project.FlashOptions.ContainsKey(OptionDataType.ExtraOption))
            {
                throw new ArgumentException(
                    Messages.Cli.RequiredOption(
                        "flashoption " + Messages.Cli.EnumName(Names.FlashOptionNames,
                            FlashOptionCommandLineType.ExtraOption)));
            }

            // For BTFlash the dependency runs the other way: it needs FlashSecurityFlags, and the
            // error names btbls as the option to add.
            if (project.FlashOptions.ContainsKey(OptionDataType.BTFlash) &&
                !project.FlashOptions.ContainsKey(OptionDataType.FlashSecurityFlags))
            {
                throw new ArgumentException(
                    Messages.Cli.RequiredOption(
                        "flashoption " + Messages.Cli.EnumName(Names.FlashOptionNames,
                            FlashOptionCommandLineType.BTBLS)));
            }

            // A root-key flag for slot 0 needs its key hash, and the first code certificate needs
            // the second. The errors name oemrootkey0 and cert-code.
            if (project.FlashOptions.ContainsKey(OptionDataType.OemRootKeyFlag_0) &&
                !project.FlashOptions.ContainsKey(OptionDataType.OemRootKeyHash_0))
            {
                throw new ArgumentException(
                    Messages.Cli.RequiredOption(
                        "flashoption " + Messages.Cli.EnumName(Names.FlashOptionNames,
                            FlashOptionCommandLineType.OemRootKey0)));
            }

            if (project.FlashOptions.ContainsKey(OptionDataType.CodeCert1) &&
                !project.FlashOptions.ContainsKey(OptionDataType.CodeCert2))
            {
                throw new ArgumentException(
                    Messages.Cli.RequiredOption(
                        "flashoption " + Messages.Cli.EnumName(Names.FlashOptionNames,
                            FlashOptionCommandLineType.CodeCertificate)));
            }

            // The two passwords are only accepted as a pair. The length of each non-empty one was
            // already checked in InternalAnalyze.
            if (project.KeyPassword.Any() && project.MacPassword.Empty())
            {
                throw new ArgumentException("Option required: -mac-password");
            }

            if (project.KeyPassword.Empty() && project.MacPassword.Any())
            {
                throw new ArgumentException("Option required: -key-password");
            }
        }

        /// <summary>
        /// Converts one -flashoption value into bytes and reports through type the OptionDataType
        /// under which ProjectData stores it. type is assigned before the switch, so the out value
        /// is set even for cases that then throw. Size and format errors are raised as
        /// ArgumentException carrying the offending text.
        /// </summary>
        private static byte[] CreateFlashOptionInfo(FlashOptionCommandLineType commandType, string parameter,
            out OptionDataType type)
        {
            type = commandType.ConvertToOptionType();
            switch (commandType)
            {
                // Exactly eight 32-bit values are required, serialised together with UIntToByte.
                // Seven or nine values throw.
                case FlashOptionCommandLineType.OptionByte:
                {
                    var value = ParameterConverter.ToUIntArray(parameter);
                    if (value.Length != 8)
                    {
                        throw new ArgumentException(Messages.Cli.InvalidDataSize(parameter));
                    }

                    return value.UIntToByte();
                }

                // The extended form accepts between one and eight 32-bit values.
                case FlashOptionCommandLineType.OptionByteEx:
                {
                    var value = ParameterConverter.ToUIntArray(parameter);
                    if (value.Length < 1 || 8 < value.Length)
                    {
                        throw new ArgumentException(Messages.Cli.InvalidDataSize(parameter));
                    }

                    return value.UIntToByte();
                }

                // A single start,end range is converted into its list of 32-bit values and then
                // into bytes.
                case FlashOptionCommandLineType.AccessWindow:
                case FlashOptionCommandLineType.ReadProtection:
                {
                    var addressRange = ParameterConverter.ToAddressRange(parameter);
                    return addressRange.ToUIntList().UIntToByte();
                }

                // Flag options are comma-separated words OR-ed onto a zero seed, then cast to uint
                // and serialised. For example, protect,inside gives AccessWindowProtect |
                // AccessWindowInside. Empty entries are dropped, and an empty parameter yields the
                // seed 0.
                case FlashOptionCommandLineType.AccessWindowFlags:
                    return ((uint)parameter.Split(',', StringSplitOptions.RemoveEmptyEntries)
                        .Aggregate((AccessWindowFlags)0,
                            (a, s) => a | ParameterConverter.ToEnum<AccessWindowFlags>(s,
                                Names.AccessWindowFlagParameters))).UIntToByte();

                case FlashOptionCommandLineType.ReadProtectionFlags:
                    return ((uint)parameter.Split(',', StringSplitOptions.RemoveEmptyEntries).Aggregate(
                        (ReadProtectionFlags)0,
                        (a, s) => a | ParameterConverter.ToEnum<ReadProtectionFlags>(s,
                            Names.ReadProtectionFlagParameters))).UIntToByte();

                case FlashOptionCommandLineType.Protect:
                    return ((uint)parameter.Split(',', StringSplitOptions.RemoveEmptyEntries).Aggregate(
                        (ProtectFlags)0,
                        (a, s) => a | ParameterConverter.ToEnum<ProtectFlags>(s,
                            Names.ProtectFlagParameters))).UIntToByte();

                // Identifiers and passwords are passed on as the converted bytes with no length
                // check here.
                case FlashOptionCommandLineType.ID:
                case FlashOptionCommandLineType.Cfpw:
                case FlashOptionCommandLineType.Dfpw:
                    // return value as is
                    return ParameterConverter.ToBytes(parameter);

                // Lock bits and OTP accept a list of ranges rather than a single one.
                case FlashOptionCommandLineType.LockBit:
                case FlashOptionCommandLineType.Otp:
                {
                    var addressRange = ParameterConverter.ToAddressRangeList(parameter);
                    return addressRange.ToUIntList().UIntToByte();
                }

                // State names are looked up in FlashOptionDlmStateParameters, a shorter table than
                // -dlm uses, and the enum value is stored as one 32-bit value.
                case FlashOptionCommandLineType.Dlm:
                    return
                        ((uint)ParameterConverter.ToEnum<DlmStateType>(parameter, Names.FlashOptionDlmStateParameters))
                        .UIntToByte();

                // Two values A and B are expanded to the five-value form {A, 0, B, 0, 0}. Five or
                // six values are passed on as given, and any other count throws.
                case FlashOptionCommandLineType.Boundary:
                {
                    var intArray = ParameterConverter.ToIntegerArray(parameter);
                    switch (intArray.Length)
                    {
                        case 2:
                            return new uint[]
                            {
                                (uint)intArray[0],
                                0,
                                (uint)intArray[1],
                                0,
                                0
                            }.UIntToByte();

                        case 5:
                        case 6:
                            return intArray.Select(((s) => (uint)s)).UIntToByte();
                        default:
                            throw new ArgumentException(Messages.Cli.InvalidDataSize(parameter));
                    }
                }
                // Loads a partition data file and emits its six boundary fields in a fixed order,
                // matching the six-value form above. Only FileFormatException is turned into a
                // load error naming the path.
                case FlashOptionCommandLineType.BoundaryFile:
                {
                    var path = ParameterConverter.ToFilePath(parameter);
                    try
                    {
                        var ssd = new RenesasPartitionDataFile();
                        ssd.LoadFile(path);
                        return new[]
                        {
                            ssd.CodeFlashSecure,
                            ssd.CodeFlashCallable,
                            ssd.DataFlashSecure,
                            ssd.SramSecure,
                            ssd.SramCallable,
                            ssd.DataFlashStart
                        }.UIntToByte();
                    }
                    catch (FileFormatException)
                    {
                        throw new ArgumentException(Messages.LoadFileError(path));
                    }
                }
                // Key options take a file path. A HexBuffer loads the key for this option type and
                // returns the option bytes, and the buffer is disposed by the using declaration on
                // return.
                case FlashOptionCommandLineType.SecKey:
                case FlashOptionCommandLineType.NonSecKey:
                case FlashOptionCommandLineType.RmaKey:
                case FlashOptionCommandLineType.AL1Key:
                case FlashOptionCommandLineType.AL2Key:
                case FlashOptionCommandLineType.OemRootKey0:
                case FlashOptionCommandLineType.OemRootKey1:
                case FlashOptionCommandLineType.OemRootKey2:
                case FlashOptionCommandLineType.OemRootKey3:
                {
                    var path = ParameterConverter.ToFilePath(parameter);
                    using var buff = new HexBuffer();
                    buff.LoadKey(path, type);
                    buff.GetOption(type, out var data);
                    return data;
                }

                // The -hex variants take the key as literal bytes instead of a file path.
                case FlashOptionCommandLineType.SecKeyHex:
                case FlashOptionCommandLineType.NonSecKeyHex:
                case FlashOptionCommandLineType.RmaKeyHex:
                    // return value as is
                    return ParameterConverter.ToBytes(parameter);

                // The extra option must be exactly 13 bytes.
                case FlashOptionCommandLineType.ExtraOption:
                {
                    var value = ParameterConverter.ToBytes(parameter);
                    if (value.Length != 13)
                    {
                        throw new ArgumentException(Messages.Cli.InvalidDataSize(parameter));
                    }

                    return value;
                }

                case FlashOptionCommandLineType.ExtraOptionFlags:
                    return ((uint)parameter.Split(',', StringSplitOptions.RemoveEmptyEntries).Aggregate(
                        (ExtraOptionFlags)0,
                        (a, s) => a | ParameterConverter.ToEnum<ExtraOptionFlags>(s,
                            Names.ExtraOptionFlagParameters))).UIntToByte();

                // The btbls value must be exactly one byte.
                case FlashOptionCommandLineType.BTBLS:
                {
                    var value = ParameterConverter.ToBytes(parameter);
                    if (value.Length != 1)
                    {
                        throw new ArgumentException(Messages.Cli.InvalidDataSize(parameter));
                    }

                    return value;
                }

                case FlashOptionCommandLineType.BTBLSFlags:
                    return ((uint)parameter.Split(',', StringSplitOptions.RemoveEmptyEntries).Aggregate(
                        (BTBLSFlags)0,
                        (a, s) => a | ParameterConverter.ToEnum<BTBLSFlags>(s,
                            Names.BTBLSFlagParameters))).UIntToByte();

                case FlashOptionCommandLineType.OemRootKeyFlags:
                    return ((uint)parameter.Split(',', StringSplitOptions.RemoveEmptyEntries).Aggregate(
                        (OemRootKeyFlags)0,
                        (a, s) => a | ParameterConverter.ToEnum<OemRootKeyFlags>(s,
                            Names.OemRootKeyFlagParameters))).UIntToByte();

                // The option lock bits must be exactly 18 bytes.
                case FlashOptionCommandLineType.OptionLockBit:
                {
                    var value = ParameterConverter.ToBytes(parameter);
                    if (value.Length != 18)
                    {
                        throw new ArgumentException(Messages.Cli.InvalidDataSize(parameter));
                    }

                    return value;
                }
                // Exactly one 32-bit value is accepted.
                case FlashOptionCommandLineType.ArcConfig:
                {
                    var value = ParameterConverter.ToUIntArray(parameter);
                    if (value.Length != 1)
                    {
                        throw new ArgumentException(Messages.Cli.InvalidDataSize(parameter));
                    }

                    return value.UIntToByte();
                }

                // Certificates are read whole from the file, with no size check.
                case FlashOptionCommandLineType.KeyCertificate:
                case FlashOptionCommandLineType.CodeCertificate:
                {
                    var path = ParameterConverter.ToFilePath(parameter);
                    return File.ReadAllBytes(path);
                }

                case FlashOptionCommandLineType.CpuFlags:
                    return ((uint)parameter.Split(',', StringSplitOptions.RemoveEmptyEntries).Aggregate(
                        (CpuFlags)0,
                        (a, s) => a | ParameterConverter.ToEnum<CpuFlags>(s,
                            Names.CpuFlagParameters))).UIntToByte();

                // Reached only for a command type that has no case above.
                default:
                    throw new ArgumentOutOfRangeException(nameof(commandType), commandType, null);
            }
        }

        /// <summary>
        /// Lookup tables from the words users type to enum values. Each parameter conversion in
        /// this file passes one of them to ParameterConverter or the parser, and error messages
        /// look up FlashOptionNames to name an option.
        /// </summary>
        internal static class Names
        {
            /// <summary>
            /// Keys are the short aliases and values are the long option names, and each value must
            /// match a name registered in InitializeParser.
            /// </summary>
            public static readonly IReadOnlyDictionary<string, string> ShortNames = new Dictionary<string, string>
            {
                {"a", "auto"},
                {"c", "checksum"},
                {"cf", "checksum-file"},
                {"d", "device"},
                {"e", "erase"},
                {"fo", "flashoption"},
                {"if", "interface"},
                {"ld", "list-devices"},
                {"lfo", "list-flashoptions"},
                {"li", "list-interfaces"},
                {"lp", "list-ports"},
                {"ls", "list-speeds"},
                {"lt", "list-tools"},
                {"p", "program"},
                {"r", "read"},
                {"rb", "read-bin"},
                {"rfo", "read-flashoptions"},
                {"rv", "read-view"},
                {"s", "speed"},
                {"t", "tool"},
                {"v", "verify"},
                {"vo", "voltage"},
                {"wv", "widevoltage"},
            };

            /// <summary>
            /// The words accepted as the first -flashoption parameter. Each maps to a case in
            /// CreateFlashOptionInfo.
            /// </summary>
            public static readonly IReadOnlyDictionary<string, FlashOptionCommandLineType>
                FlashOptionNames = new Dictionary<string, FlashOptionCommandLineType>
                {
                    {"opbt", FlashOptionCommandLineType.OptionByte},
                    {"opbtex", FlashOptionCommandLineType.OptionByteEx},
                    {"aw", FlashOptionCommandLineType.AccessWindow},
                    {"aw-flags", FlashOptionCommandLineType.AccessWindowFlags},
                    {"flags", FlashOptionCommandLineType.Protect},
                    {"id", FlashOptionCommandLineType.ID},
                    {"cfpw", FlashOptionCommandLineType.Cfpw},
                    {"dfpw", FlashOptionCommandLineType.Dfpw},
                    {"lb", FlashOptionCommandLineType.LockBit},
                    {"otp", FlashOptionCommandLineType.Otp},
                    {"state", FlashOptionCommandLineType.Dlm},
                    {"boundary", FlashOptionCommandLineType.Boundary},
                    {"boundary-file", FlashOptionCommandLineType.BoundaryFile},
                    {"seckey", FlashOptionCommandLineType.SecKey},
                    {"nonseckey", FlashOptionCommandLineType.NonSecKey},
                    {"rmakey", FlashOptionCommandLineType.RmaKey},
                    {"seckey-hex", FlashOptionCommandLineType.SecKeyHex},
                    {"nonseckey-hex", FlashOptionCommandLineType.NonSecKeyHex},
                    {"rmakey-hex", FlashOptionCommandLineType.RmaKeyHex},
                    {"al1key", FlashOptionCommandLineType.AL1Key},
                    {"al2key", FlashOptionCommandLineType.AL2Key},
                    {"rp", FlashOptionCommandLineType.ReadProtection},
                    {"rp-flags", FlashOptionCommandLineType.ReadProtectionFlags},
                    {"ex", FlashOptionCommandLineType.ExtraOption},
                    {"ex-flags", FlashOptionCommandLineType.ExtraOptionFlags},
                    {"btbls", FlashOptionCommandLineType.BTBLS},
                    {"btbls-flags", FlashOptionCommandLineType.BTBLSFlags},
                    {"optlb", FlashOptionCommandLineType.OptionLockBit},
                    {"arcc", FlashOptionCommandLineType.ArcConfig},
                    {"oemrootkey0", FlashOptionCommandLineType.OemRootKey0},
                    {"oemrootkey1", FlashOptionCommandLineType.OemRootKey1},
                    {"oemrootkey2", FlashOptionCommandLineType.OemRootKey2},
                    {"oemrootkey3", FlashOptionCommandLineType.OemRootKey3},
                    {"oemrootkey-flags", FlashOptionCommandLineType.OemRootKeyFlags},
                    {"cert-key", FlashOptionCommandLineType.KeyCertificate},
                    {"cert-code", FlashOptionCommandLineType.CodeCertificate},
                    {"cpuflags", FlashOptionCommandLineType.CpuFlags},
                };

            /// <summary>
            /// com selects the same CommType that -port forces.
            /// </summary>
            public static readonly IReadOnlyDictionary<string, CommType>
                ToolParameters = new Dictionary<string, CommType>
                {
                    { "com", CommType.UART },
                    { "e1", CommType.E1 },
                    { "e20", CommType.E20 },
                    { "e2", CommType.E2 },
                    { "e2l", CommType.E2Lite },
                    { "jlink", CommType.J_Link },
                    { "usb", CommType.USB }
                };

            /// <summary>
            /// Two words, uart and uart2, map to UART63, while uart1 maps to UART.
            /// </summary>
            public static readonly IReadOnlyDictionary<string, InterfaceType> InterfaceParameters =
                new Dictionary<string, InterfaceType>
                {
                    {"uart1", InterfaceType.UART},
                    {"uart", InterfaceType.UART63},
                    {"fine", InterfaceType.FINE},
                    {"csi", InterfaceType.CSI},
                    {"usb", InterfaceType.USB},
                    {"swd", InterfaceType.SWD},
                    {"uart2", InterfaceType.UART63}
                };

            public static readonly IReadOnlyDictionary<string, IOModeType> IOModeParameters =
                new Dictionary<string, IOModeType>
                {
                    {"auto", IOModeType.Auto},
                    {"manual", IOModeType.Manual}
                };

            public static readonly IReadOnlyDictionary<string, PortLevel> IOParameters =
                new Dictionary<string, PortLevel>
                {
                    {"low", PortLevel.Low},
                    {"high", PortLevel.High},
                    {"hiz", PortLevel.HighZ},
                };

            /// <summary>
            /// cid and cida are synonyms. Several keys reuse the flash-option words for the
            /// matching security types.
            /// </summary>
            public static readonly IReadOnlyDictionary<string, SecurityType> AuthParameters =
                new Dictionary<string, SecurityType>
                {
                    {"id", SecurityType.ID},
                    {"cfpw", SecurityType.CF},
                    {"dfpw", SecurityType.DF},
                    {"oid", SecurityType.OID},
                    {"cid", SecurityType.ContCertA},
                    {"cida", SecurityType.ContCertA},
                    {"cidb", SecurityType.ContCertB},
                    {"cidc", SecurityType.ContCertC},
                    {"ctid", SecurityType.ContTypeID},
                    {"sifid", SecurityType.SIFID},
                    {"dfid", SecurityType.DEVID},
                    {"seckey", SecurityType.RootKeyHash1},
                    {"nonseckey", SecurityType.RootKeyHash2},
                    {"rmakey", SecurityType.RootKeyHash3},
                    {"al1key", SecurityType.RotKetHash1},
                    {"al2key", SecurityType.RotKeyHash2},
                };

            public static readonly IReadOnlyDictionary<string, EndiannessType> EndianParameters =
                new Dictionary<string, EndiannessType>
                {
                    {"little", EndiannessType.Little},
                    {"big", EndiannessType.Big},
                };

            public static readonly IReadOnlyDictionary<string, FillTypes> FillParameters =
                new Dictionary<string, FillTypes>
                {
                    {"all", FillTypes.All},
                    {"code", FillTypes.Code},
                    {"data", FillTypes.Data},
                };

            public static readonly IReadOnlyDictionary<string, BlankCheckModeType> BlankCheckModeParameters =
                new Dictionary<string, BlankCheckModeType>
                {
                    {"none", BlankCheckModeType.None},
                    {"blank", BlankCheckModeType.StopWhenNotBlank},
                    {"notblank", BlankCheckModeType.StopWhenBlank},
                };

            public static readonly IReadOnlyDictionary<string, FileType> FormatParameters =
                new Dictionary<string, FileType>
                {
                    {"srec", FileType.SRec},
                    {"hex", FileType.Intel},
                };

            /// <summary>
            /// Output files accept the partition image type in addition to the two formats that
            /// -read supports.
            /// </summary>
            public static readonly IReadOnlyDictionary<string, FileType> OutputFileFormatParameters =
                new Dictionary<string, FileType>
                {
                    {"srec", FileType.SRec},
                    {"hex", FileType.Intel},
                    {"rpi", FileType.RenesasPartition},
                };

            public static readonly IReadOnlyDictionary<string, ViewSizeType> ViewSizeParameters =
                new Dictionary<string, ViewSizeType>
                {
                    {"1", ViewSizeType.Size1},
                    {"2", ViewSizeType.Size2},
                    {"4", ViewSizeType.Size4},
                };

            /// <summary>
            /// -dlm accepts every state listed here. -flashoption state uses the shorter table
            /// below, which lacks blank, cm and the rma states.
            /// </summary>
            public static readonly IReadOnlyDictionary<string, DlmStateType> DlmStateParameters =
                new Dictionary<string, DlmStateType>
                {
                    {"blank", DlmStateType.BlankState},
                    {"cm", DlmStateType.CmState},
                    {"ssd", DlmStateType.SingleScanDistribution},
                    {"nsecsd", DlmStateType.NonSecureScanDistribution},
                    {"dpl", DlmStateType.DeadPacket},
                    {"lck_dbg", DlmStateType.LockDebug},
                    {"lck_boot", DlmStateType.LockBoot},
                    {"rma_req", DlmStateType.RMA_Request},
                    {"rma_ack", DlmStateType.RMA_Acknowledge},
                    {"rma_ret", DlmStateType.RMA_Return},
                    {"oem_pl0", DlmStateType.OEM_Protect_0},
                    {"oem_pl1", DlmStateType.OEM_Protect_1},
                    {"oem_pl2", DlmStateType.OEM_Protect_2},
                };

            public static readonly IReadOnlyDictionary<string, DlmStateType> FlashOptionDlmStateParameters =
                new Dictionary<string, DlmStateType>
                {
                    {"ssd", DlmStateType.SingleScanDistribution},
                    {"nsecsd", DlmStateType.NonSecureScanDistribution},
                    {"dpl", DlmStateType.DeadPacket},
                    {"lck_dbg", DlmStateType.LockDebug},
                    {"lck_boot", DlmStateType.LockBoot},
                    {"oem_pl0", DlmStateType.OEM_Protect_0},
                    {"oem_pl1", DlmStateType.OEM_Protect_1},
                    {"oem_pl2", DlmStateType.OEM_Protect_2},
                };

            /// <summary>
            /// Every flag table maps none to 0, so it adds no bits when OR-ed in
            /// CreateFlashOptionInfo.
            /// </summary>
            public static readonly IReadOnlyDictionary<string, AccessWindowFlags> AccessWindowFlagParameters =
                new Dictionary<string, AccessWindowFlags>
                {
                    {"none", 0},
                    {"protect", AccessWindowFlags.AccessWindowProtect},
                    {"inside", AccessWindowFlags.AccessWindowInside},
                };

            public static readonly IReadOnlyDictionary<string, ReadProtectionFlags> ReadProtectionFlagParameters =
                new Dictionary<string, ReadProtectionFlags>
                {
                    {"none", 0},
                    {"protect", ReadProtectionFlags.ReadProtectProtect},
                };

            public static readonly IReadOnlyDictionary<string, ExtraOptionFlags> ExtraOptionFlagParameters =
                new Dictionary<string, ExtraOptionFlags>
                {
                    {"none", 0},
                    {"protect", ExtraOptionFlags.ExtraOptionProtect},
                };

            public static readonly IReadOnlyDictionary<string, BTBLSFlags> BTBLSFlagParameters =
                new Dictionary<string, BTBLSFlags>
                {
                    {"none", 0},
                    {"protect", BTBLSFlags.BTBLSProtect},
                };

            public static readonly IReadOnlyDictionary<string, OemRootKeyFlags> OemRootKeyFlagParameters =
                new Dictionary<string, OemRootKeyFlags>
                {
                    {"none", 0},
                    {"protect", OemRootKeyFlags.OemRootKeyProtect},
                };

            public static readonly IReadOnlyDictionary<string, CpuFlags> CpuFlagParameters =
                new Dictionary<string, CpuFlags>
                {
                    {"cpu1", CpuFlags.CpuSelect},
                    {"nosecex", CpuFlags.NoSecEx},
                };

            /// <summary>
            /// Several words may be joined with commas, such as id,p, and their flags are OR-ed
            /// together.
            /// </summary>
            public static readonly IReadOnlyDictionary<string, ProtectFlags> ProtectFlagParameters =
                new Dictionary<string, ProtectFlags>
                {
                    {"id", ProtectFlags.Id},
                    {"e", ProtectFlags.Ce},
                    {"p", ProtectFlags.Pe},
                    {"r", ProtectFlags.Cf},
                    {"b", ProtectFlags.Bt},
                    {"t", ProtectFlags.TRM},
                    {"ce", ProtectFlags.Df},
                    {"con", ProtectFlags.Con},
                    {"icus", ProtectFlags.Icus},
                    {"lckb", ProtectFlags.Lckb},
                    {"al1", ProtectFlags.Al1},
                    {"al2", ProtectFlags.Al2},
                };
        }

        /// <summary>
        /// Labels for the main actions that CheckProjectDataConsistency collects to detect
        /// combinations that are not allowed.
        /// </summary>
        internal enum ActionType
        {
            Erase,
            Program,
            Verify,
            EraseChip,
            CheckSum,
            CheckSumFile,
            TransitionDlm,
            SwasRecover,
            Read,
            ReadModifyWrite,
        }
    }
}
