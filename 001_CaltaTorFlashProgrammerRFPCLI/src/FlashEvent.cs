/*
 * Console front end for a Flash instance. Setup attaches static handlers that turn Flash events
 * into Terminal output: progress, area changes, begin and end, warnings, log messages, ID prompts
 * and raw driver traffic. _lastEventProcessType is the only shared state, and it stops a heading
 * from repeating when several begin events in a row carry the same process. The progress bar is
 * started on each begin event and stopped on each end event, and the progress handler reports the
 * user's cancel back to Flash through its return value.
 */
using CaltaTor.FlashProgrammer.Api;
using CaltaTor.FlashProgrammer.CommandLine;
using CaltaTor.FlashProgrammer.ComponentModel;
using System;
using System.Linq;
using System.Text;

namespace CaltaTor.FlashProgrammer.RFP.CLI
{
    internal static class FlashEvent
    {
        /// <summary>
        /// Process type of the most recent begin event. Because it is static, it is shared by every
        /// Flash instance passed to Setup.
        /// </summary>
        private static EventProcessType _lastEventProcessType;

        /// <summary>
        /// After a reset, the next begin event prints its heading even if its process matches the
        /// last one seen.
        /// </summary>
        public static void Reset()
        {
            _lastEventProcessType = EventProcessType.None;
        }

        /// <summary>
        /// Handlers are added with += and never removed here, so calling Setup twice on the same
        /// Flash makes each handler run twice per event.
        /// </summary>
        public static void Setup(Flash flash)
        {
            flash.OnFlashProgressChanged += Flash_OnFlashProgressChanged;
            flash.OnFlashAreaChanged += Flash_OnFlashAreaChanged;
            flash.OnFlashBegin += Flash_OnFlashBegin;
            flash.OnFlashEnd += Flash_OnFlashEnd;
            flash.OnFlashWarning += Flash_OnFlashWarning;
            flash.OnFlashLogMessage += Flash_OnFlashLogMessage;
            flash.OnQueryID += Flash_OnQueryID;

            flash.OnDriverSendToDevice += Flash_OnDriverSendToDevice;
            flash.OnDriverRecvFromDevice += Flash_OnDriverRecvFromDevice;

            Reset();
        }

        private static void Flash_OnFlashLogMessage(Flash sender, FlashLogMessageEventArgs e)
        {
            // A message is shown when its level is at or below GlobalSettings.LogLevel.
            if (e.LogLevel <= GlobalSettings.LogLevel)
            {
                Terminal.WriteLine("  " + e.Message);
            }
        }

        public static void Flash_OnDriverRecvFromDevice(Flash sender, DriverSendRecvEventArgs e)
        {
            // Skip formatting when the output would go nowhere: no trace log file is active and
            // on-screen tracing is off.
            if (!Terminal.TraceLog.IsActive && !Terminal.ShowTraceLog)
            {
                return;
            }

            // Received data is indented 32 columns while sent data is not, which keeps the two
            // directions apart in the log.
            Terminal.CommunicationLogWrite(LoggerByteToString(e.Data, 32));
        }

        public static void Flash_OnDriverSendToDevice(Flash sender, DriverSendRecvEventArgs e)
        {
            if (!Terminal.TraceLog.IsActive && !Terminal.ShowTraceLog)
            {
                return;
            }

            Terminal.CommunicationLogWrite(LoggerByteToString(e.Data, 0));
        }

        /// <summary>
        /// Hex dump with 16 bytes per line. The line count is the byte count divided by 16, rounded
        /// up: 40 bytes gives (40+15)/16 = 3 lines of 16, 16 and 8 bytes. An empty array gives an
        /// empty string.
        /// </summary>
        private static string LoggerByteToString(byte[] data, int indent)
        {
            int block = (data.Length + 16 - 1) / 16;
            StringBuilder sb = new StringBuilder(8096);

            for (int i = 0; i < block; i++)
            {
                // Only the first line gets a timestamp. "[HH:mm:ss.fff] " is 15 characters wide,
                // so the 15 spaces on the other lines keep the hex columns aligned.
                if (i == 0 && Terminal.ShowTraceTime)
                {
                    sb.Append($"[{DateTime.Now:HH:mm:ss.fff}] ");
                }
                else
                {
                    sb.Append(' ', 15);
                }
                sb.Append(' ', indent);

                foreach (var item in data.Select(s => s.ToString("X2")).Skip(i * 16).Take(16))
                {
                    sb.Append(item);
                }

                sb.AppendLine();
            }

            return sb.ToString();
        }

        /// <summary>
        /// Asks again until the input converts to exactly IDSize bytes. Returns 1 on blank input
        /// and 0 once e.ID has been set.
        /// </summary>
        public static int Flash_OnQueryID(Flash sender, QueryIDEventArgs e)
        {
            string message = $"{e.IDType.DisplayName()} ({e.IDSize} Bytes)";
            while (true)
            {
                string value = Terminal.Query(message);
                if (value.IsNullOrWhiteSpace())
                {
                    return 1;
                }

                try
                {
                    // Input shorter than IDSize is padded with 0xFF. If the resulting length still
                    // differs from IDSize, nothing is stored and the loop asks again.
                    byte[] bytes = ParameterConverter.ToBytes(value).PadLeft(e.IDSize, 0xFF);
                    if (bytes.Length == e.IDSize)
                    {
                        e.ID = bytes;
                        break;
                    }
                }
                catch (Exception)
                {
                    // Input that fails to convert re-prompts without any error message.
                    continue;
                }
            }

            return 0;
        }

        public static void Flash_OnFlashWarning(Flash sender, FlashWarningEventArgs e)
        {
            // Only these four warning codes print anything; all other codes are ignored.
            switch (e.WarningCode)
            {
                case ApiWarningCode.UserBootAreaAuthenticationError:
                    Terminal.WriteWarningMessage("Authentication failure");
                    break;
                case ApiWarningCode.CodeFlashPasswordAuthenticationError:
                    Terminal.WriteWarningMessage("Authentication failure (Code Flash Password)");
                    break;
                case ApiWarningCode.DataFlashPasswordAuthenticationError:
                    Terminal.WriteWarningMessage("Authentication failure (Data Flash Password)");
                    break;
                case ApiWarningCode.IDAuthenticationDisabled:
                    Terminal.WriteWarningMessage("ID Authentication is disabled");
                    break;
                default:
                    break;
            }
        }

        public static void Flash_OnFlashBegin(Flash sender, FlashBeginEventArgs e)
        {
            // A heading is printed only when the process type changes. Program also shows the tool
            // type. InitializeArea updates the stored type but never prints a heading.
            if (_lastEventProcessType != e.Process)
            {
                _lastEventProcessType = e.Process;
                if (e.Process == EventProcessType.Program)
                {
                    Terminal.WriteLine(e.Process.DisplayName() + " (" + sender.Tool.Type.DisplayName() + ")");
                }
                else if (e.Process != EventProcessType.InitializeArea)
                {
                    Terminal.WriteLine(e.Process.DisplayName());
                }
            }

            // Runs on every begin event, even when the heading is suppressed. It is paired with
            // Stop in Flash_OnFlashEnd.
            Terminal.ProgressBar.Start(100);
        }

        private static void Flash_OnFlashEnd(Flash sender, FlashEndEventArgs e)
        {
            Terminal.ProgressBar.Stop();
        }

        public static void Flash_OnFlashAreaChanged(Flash sender, FlashAreaChangedEventArgs e)
        {
            // The first matching case wins: address, then area, then option data, then protect
            // flag. If none is set, nothing is printed.
            if (e.HasAddress)
            {
                Terminal.WriteLine(Messages.RangeLogMessage(sender, e.Area, e.Address));
            }
            else if (e.HasArea)
            {
                Terminal.WriteLine(Messages.RangeLogMessage(sender, e.Area));
            }
            else if (e.HasOptionData)
            {
                Terminal.WriteLine(Messages.RangeLogMessage(sender, e.OptionData));
            }
            else if (e.HasProtectFlag)
            {
                Terminal.WriteLine(Messages.RangeLogMessage(sender, e.ProtectFlag));
            }
        }

        public static int Flash_OnFlashProgressChanged(Flash sender, FlashProgressChangedEventArgs e)
        {
            Terminal.ProgressBar.SetProgress(e.Progress);
            Terminal.ProgressBar.UpdateProgressBar();
            // Returns 1 when the user has canceled the progress bar and 0 otherwise. This is how a
            // cancel is passed back to the sender.
            return Terminal.ProgressBar.IsCanceled ? 1 : 0;
        }
    }
}
