using System.Xml.Linq;
using CaltaTor.FlashProgrammer.DataType;

namespace CaltaTor.FlashProgrammer.CommandLine
{
    /// <summary>
    /// The device list (Devices.xml, the format RFPV3 reads too): a root with Header (FormatVersion
    /// "V1.00"), Devices/Device (Name, DisplayName, Type DEVTYPE_*, Tool COMMTYPE_* list, Interface
    /// IFTYPE_* list, Entry MODEENTRY_*) and Checksum. The checksum is not verified here.
    /// </summary>
    public class DeviceListFile
    {
        private const string FormatVersion = "V1.00";

        private static readonly Dictionary<string, DeviceType> DeviceTypes = new Dictionary<string, DeviceType>
        {
            { "DEVTYPE_RX", DeviceType.RX },
            { "DEVTYPE_RH850", DeviceType.RH850 },
            { "DEVTYPE_RL78", DeviceType.RL78 },
            { "DEVTYPE_RL78LP", DeviceType.RL78LP },
            { "DEVTYPE_SYNERGY", DeviceType.Synergy },
            { "DEVTYPE_RE", DeviceType.RE },
            { "DEVTYPE_RA", DeviceType.RA },
            { "DEVTYPE_RL78C", DeviceType.RL78C },
            { "DEVTYPE_DA", DeviceType.DA },
            { "DEVTYPE_TOUCHIC", DeviceType.TouchIC },
            { "DEVTYPE_RCARW", DeviceType.RCarW },
            { "DEVTYPE_RCARU", DeviceType.RCarU },
        };

        private static readonly Dictionary<string, CommType> CommTypes = new Dictionary<string, CommType>
        {
            { "COMMTYPE_COMPORT", CommType.UART },
            { "COMMTYPE_USB", CommType.USB },
            { "COMMTYPE_E1", CommType.E1 },
            { "COMMTYPE_E20", CommType.E20 },
            { "COMMTYPE_E2", CommType.E2 },
            { "COMMTYPE_E2L", CommType.E2Lite },
            { "COMMTYPE_JLINK", CommType.J_Link },
        };

        private static readonly Dictionary<string, InterfaceType> InterfaceTypes = new Dictionary<string, InterfaceType>
        {
            { "IFTYPE_UART1", InterfaceType.UART },
            { "IFTYPE_UART2", InterfaceType.UART63 },
            { "IFTYPE_CSI", InterfaceType.CSI },
            { "IFTYPE_USB", InterfaceType.USB },
            { "IFTYPE_FINE", InterfaceType.FINE },
            { "IFTYPE_SWD", InterfaceType.SWD },
        };

        private static readonly Dictionary<string, ModeEntryType> EntryTypes = new Dictionary<string, ModeEntryType>
        {
            { "MODEENTRY_DEFAULT", ModeEntryType.Boot },
            { "MODEENTRY_MANUAL", ModeEntryType.UserIO },
            { "MODEENTRY_RX610", ModeEntryType.RX610 },
            { "MODEENTRY_RX620", ModeEntryType.RX620 },
            { "MODEENTRY_RH850_E1", ModeEntryType.RH850_E1 },
            { "MODEENTRY_RH850_E2", ModeEntryType.RH850_E2 },
            { "MODEENTRY_RH850_E2B", ModeEntryType.RH850_E2B },
        };

        private XElement _root;

        /// <summary>Reads the file; false when it cannot be read or is not a device list.</summary>
        public bool LoadFile(string path)
        {
            try
            {
                var root = XElement.Load(path);
                var header = root.Element("Header");
                if (header == null || root.Element("Devices") == null || root.Element("Checksum") == null)
                    return false;
                if (header.Element("FormatVersion")?.Value != FormatVersion)
                    return false;
                _root = root;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Name (the key) and display name of each device.</summary>
        public IEnumerable<(string, string)> GetDeviceList()
        {
            return Devices().Select(s => ((string)s.Element("Name") ?? "", (string)s.Element("DisplayName") ?? "")).ToList();
        }

        /// <summary>The name of the device the user means (its name or display name, any case); "" when unknown.</summary>
        public string FindDevice(string userText)
        {
            var text = (userText ?? "").Trim();
            return GetDeviceList().Where(s => string.Equals(s.Item1, text, StringComparison.OrdinalIgnoreCase) ||
                                              string.Equals(s.Item2, text, StringComparison.OrdinalIgnoreCase))
                                  .Select(s => s.Item1)
                                  .FirstOrDefault() ?? "";
        }

        public DeviceType GetDeviceType(string device)
        {
            return Convert(GetNode(device, "Type"), DeviceTypes);
        }

        /// <summary>Tool type code and tool keyword of each tool the device can be used with.</summary>
        public IEnumerable<KeyValuePair<uint, string>> GetToolList(string device)
        {
            return GetNodes(device, "Tool").Select(s => Convert(s, CommTypes))
                                           .Select(s => new KeyValuePair<uint, string>((uint)s, s.ToString()))
                                           .ToList();
        }

        /// <summary>
        /// The interfaces the device offers with the tool, as RFPV3 chooses them: USB for the USB tool;
        /// with several interfaces, UART for an RL78 device on an emulator and the UART interfaces for
        /// other devices on a COM port. Never empty.
        /// </summary>
        public IEnumerable<InterfaceType> GetInterfaceList(string device, CommType tool)
        {
            var list = GetNodes(device, "Interface").Select(s => Convert(s, InterfaceTypes)).ToList();
            if (tool == CommType.USB)
                return new[] { InterfaceType.USB };

            if (list.Count > 1)
            {
                var type = GetDeviceType(device);
                var isRL78 = type == DeviceType.RL78 || type == DeviceType.RL78LP || type == DeviceType.RL78C;
                if (isRL78 && tool != CommType.UART)
                    list = list.Where(s => s == InterfaceType.UART).ToList();
                else if (!isRL78 && tool == CommType.UART)
                    list = list.Where(s => s == InterfaceType.UART || s == InterfaceType.UART63).ToList();
            }

            if (list.Count == 0)
                throw new ArgumentException(Messages.NotSupportFunction(tool.DisplayName()));
            return list;
        }

        public ModeEntryType GetEntryType(string device)
        {
            return Convert(GetNode(device, "Entry"), EntryTypes);
        }

        private IEnumerable<XElement> Devices()
        {
            return _root?.Element("Devices")?.Elements("Device") ?? Enumerable.Empty<XElement>();
        }

        private string GetNode(string device, string node)
        {
            var element = Devices().FirstOrDefault(s => (string)s.Element("Name") == device)?.Element(node);
            return element?.Value ?? throw new ArgumentException($"Devices.xml: {device}/{node} not found");
        }

        private IEnumerable<string> GetNodes(string device, string node)
        {
            return GetNode(device, node).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        }

        private static T Convert<T>(string text, Dictionary<string, T> names)
        {
            return names.TryGetValue(text.Trim(), out var value)
                ? value
                : throw new ArgumentException($"Devices.xml: unknown value {text}");
        }
    }
}
