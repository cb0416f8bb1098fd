using CaltaTor.FlashProgrammer.DataType;

namespace CaltaTor.FlashProgrammer.Api
{
    /// <summary>A Flash event; the handler's non-zero answer asks the library to cancel.</summary>
    public delegate int FlashQueryEventHandler<in TEventArgs>(Flash sender, TEventArgs e);

    /// <summary>A Flash event without an answer.</summary>
    public delegate void FlashEventHandler<in TEventArgs>(Flash sender, TEventArgs e);

    /// <summary>Progress of the running step, 0-100.</summary>
    public class FlashProgressChangedEventArgs : EventArgs
    {
        internal FlashProgressChangedEventArgs(int progress)
        {
            Progress = progress;
        }

        public int Progress { get; }
    }

    /// <summary>The area, option or protection the running step works on now.</summary>
    public class FlashAreaChangedEventArgs : EventArgs
    {
        public bool HasAddress { get; internal set; }
        public bool HasArea { get; internal set; }
        public bool HasOptionData { get; internal set; }
        public bool HasProtectFlag { get; internal set; }
        public AreaType Area { get; internal set; }
        public AddressRange Address { get; internal set; }
        public OptionDataType OptionData { get; internal set; }
        public ProtectFlags ProtectFlag { get; internal set; }
    }

    /// <summary>A step of the library begins.</summary>
    public class FlashBeginEventArgs : EventArgs
    {
        internal FlashBeginEventArgs(EventProcessType process)
        {
            Process = process;
        }

        public EventProcessType Process { get; }
    }

    /// <summary>A step of the library ends.</summary>
    public class FlashEndEventArgs : EventArgs
    {
    }

    /// <summary>A notice from the library (authentication results).</summary>
    public class FlashWarningEventArgs : EventArgs
    {
        internal FlashWarningEventArgs(ApiWarningCode warningCode)
        {
            WarningCode = warningCode;
        }

        public ApiWarningCode WarningCode { get; }
    }

    /// <summary>A log line of the library; a lower level is more important.</summary>
    public class FlashLogMessageEventArgs : EventArgs
    {
        internal FlashLogMessageEventArgs(int logLevel, string message)
        {
            LogLevel = logLevel;
            Message = message;
        }

        public int LogLevel { get; }
        public string Message { get; }
    }

    /// <summary>The device asks for an authentication code; the handler sets ID.</summary>
    public class QueryIDEventArgs : EventArgs
    {
        internal QueryIDEventArgs(SecurityType idType, byte[] id)
        {
            IDType = idType;
            IDSize = id.Length;
            ID = id;
        }

        public SecurityType IDType { get; }
        public int IDSize { get; }
        public byte[] ID { get; set; }
    }

    /// <summary>Bytes the driver sent to or received from the device.</summary>
    public class DriverSendRecvEventArgs : EventArgs
    {
        internal DriverSendRecvEventArgs(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; }
    }
}
