/*
 * Loads an XML device definition file, checks it and then answers per-device queries from it.
 * LoadFile requires Header, Devices and Checksum sections, a matching format version, a checksum
 * built from the header and device text, and a matching GUI version unless the file allows any. It
 * then copies header fields into AppInfo and keeps the document. Every query method reads that
 * kept document, so LoadFile must have succeeded first. Tool and interface lists turn enum names
 * from the file into numeric keys paired with display text looked up in the "RFPV3.Constants"
 * resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Resources;
using System.Reflection;

namespace RFPV3
{
    public class DeviceListFile
    {

        /// <summary>
        /// The constructor is public, so instances other than the shared Instance can be created;
        /// each gets its own resource manager and starts with no document loaded.
        /// </summary>
        public DeviceListFile()
        {
            // リソースにアクセス
            _res = new ResourceManager("RFPV3.Constants", Assembly.GetExecutingAssembly());
        }

        #region メンバー

        // ファイルのバージョン
        private string DeviceFileVersion = "V1.00";

        /// <summary>
        /// Root of the last successfully loaded file; it stays null until LoadFile succeeds, and
        /// queries made while it is null fail through the exception paths below.
        /// </summary>
        private XElement _xdoc;
        private ResourceManager _res;
 
        private static DeviceListFile _instance;

        #endregion

        #region プロパティ

        /// <summary>
        /// インスタンスの取得
        /// </summary>
        public static DeviceListFile Instance
        {
            get
            {
                // The shared instance is created on first access and then reused.
                if (_instance == null)
                {
                    _instance = new DeviceListFile();
                }
                return _instance;
            }

        }
       
        #endregion

        #region メソッド

        // ファイルのロード
        public bool LoadFile(string filePath)
        {
            // Any exception ends in a false result. This covers a missing file, malformed XML, a
            // missing FormatVersion/Version/Revision/Date element or an unparsable number.
            try
            {
                // The new document replaces the old one only once every check has passed.
                XElement xdoc = XElement.Load(filePath);

                // ヘッダ・デバイスリストの取得
                XElement headr = xdoc.Element("Header");
                XElement devices = xdoc.Element("Devices");
                XElement check = xdoc.Element("Checksum");
                
                if (headr == null || devices == null || check == null)
                {
                    // ヘッダorデバイスリスト情報が見つからない
                    return false;
                }

                // ファイルバージョンチェック
                if (headr.Element("FormatVersion").Value != this.DeviceFileVersion)
                {
                    // ファイルバージョンが異なる
                    return false;
                }

                // CRCチェック　ヘッダ部^Devices部==CRC
                uint crc1 = Utility.GetCRC(headr.Value); 
                uint crc2 = Utility.GetCRC(devices.Value);
                // Value joins all descendant text, so each CRC covers the whole section's text.
                // Example: crc1 0x0000FFFF ^ crc2 0x00FF00FF = 0x00FFFF00, which matches a
                // Checksum of "00FFFF00".
                uint _CRC = crc1 ^ crc2;
                
                // HexNumber parsing accepts plain hex digits only, so a "0x" prefix in the file
                // throws and the load returns false.
                uint crcFile = UInt32.Parse(check.Value, System.Globalization.NumberStyles.HexNumber);

                if (_CRC != crcFile )
                {
                    // CRCチェック Error
                    return false;
                }

                // GUIバージョンのチェック ( * は無視 ) 
                string gui_version =  headr.Element("Version").Value;    // Version
                // A Version of "*" skips the comparison with the running GUI's base version.
                if ( gui_version != "*" ){

                    if (gui_version != AppInfo.GetBaseVersion())
                    {
                        // GUIのバージョンが異なる
                        return false;
                    }
                }
                
                // リテラル情報の格納
                AppInfo.Revision  = Int32.Parse(headr.Element("Revision").Value);   // Revision
                // AppInfo.Revision is already assigned here. A later failure returns false but
                // leaves the fields set so far with their new values.
                string dateStr    =    headr.Element("Date").Value; 

                // Dateは必須
                if (dateStr.Length == 0)
                {
                    return false;
                }
                else 
                {
                    AppInfo.Date = dateStr;
                }

                // 以下の情報はOptional
                AppInfo.EvaluationNumber = 0;       // 評価数　未指定は0
                // Optional fields are reset to their defaults before being read, so a value from a
                // previously loaded file does not survive when the new file omits it.
                if (headr.Element("Build") != null)
                {
                    AppInfo.EvaluationNumber = Int32.Parse(headr.Element("Build").Value); // Build
                }
                
                AppInfo.CustomName = ""; // カスタム名　未指定は ""
                if (headr.Element("WS") != null)
                {
                    AppInfo.CustomName = headr.Element("WS").Value;
                }

                AppInfo.Flags = AppInfo.AppFlag.NONE; // カスタムフラグ 未指定は NONE
                if (headr.Element("Flags") != null)
                {
                    // Flags is read as a decimal unsigned integer and cast straight to the flag
                    // enum; "5" sets the bits of values 1 and 4.
                    AppInfo.Flags = (AppInfo.AppFlag)UInt32.Parse(headr.Element("Flags").Value);
                }

                AppInfo.CustomAttentionMessage = ""; // カスタム注意 未指定は ""
                if (headr.Element("Message") != null)
                {
                    AppInfo.CustomAttentionMessage = headr.Element("Message").Value; 
                }
                // The document is kept only after every check has passed, so a failed load leaves
                // the previous document in use.
                _xdoc = xdoc;
            }
            catch (Exception)
            {
                // 読み込み失敗
                return false;
            }


            // 成功
            return true;
        }
        
        /// <summary>
        /// リストの取得
        /// </summary>
        public List<KeyValuePair<string, string>> GetDeviceList()
        {
            try
            {
                // Returns Name/DisplayName pairs in file order. If any Device lacks either
                // element, or no file is loaded, the caught exception yields an empty list
                // instead.
                return
                    (from n in _xdoc.Element("Devices").Elements("Device")
                     select new KeyValuePair<string, string>(n.Element("Name").Value, n.Element("DisplayName").Value)).ToList();
            }
            catch (Exception)
            {
                return new List<KeyValuePair<string, string>>();
            }
        }

        /// <summary>
        /// 任意ノードの値を取得する
        /// </summary>
        public string GetNode(string dev, string node)
        {
            try
            {
                // Takes the first Device whose Name matches exactly. If there is no match (First
                // throws), the requested node is missing, or no file is loaded, a
                // TypeLoadException naming "Devices.xml" is raised.
                return
                    (from n in _xdoc.Element("Devices").Elements("Device") where n.Element("Name").Value == dev
                     select n.Element(node).Value).First();

            }
            catch (Exception)
            {
                throw new TypeLoadException("Devices.xml");
            }
        }

        /// <summary>
        /// 任意ノードの配列値を取得する
        /// </summary>
        public string[] GetNodes(string dev, string node)
        {
            // Splits on commas without trimming, so "A, B" yields "A" and " B".
            return GetNode(dev, node).Split(',');
        }

        /// <summary>
        /// デバイスタイプ
        /// </summary>
        public Constants.DeviceType GetDeviceType(string dev)
        {
            Constants.DeviceType result;
            // The Type node text must convert to a DeviceType member; otherwise the same
            // TypeLoadException is raised.
            if (Utility.TryConvertToEnum<Constants.DeviceType>(this.GetNode(dev, "Type"), out result))
            {
                return result;
            }
            throw new TypeLoadException("Devices.xml");
        }

        /// <summary>
        /// 選択可能なインターフェースのリスト
        /// </summary>
        public List<KeyValuePair<uint, string>> GetInterfaceList(string dev, Constants.ToolType tool)
        {
            string[] interfaces = this.GetNodes(dev, "Interface");
            List<KeyValuePair<uint, string>> list = new List<KeyValuePair<uint, string>>();
            
            foreach (string ifName in interfaces)
            {
                Type type = typeof(Constants.ToolInterfaceType);
                Constants.ToolInterfaceType ift;
                
                // Names that do not convert to an interface type are dropped silently. The display
                // text is the resource entry keyed by the enum member name.
                if (Utility.TryConvertToEnum(ifName, out ift))
                {
                    list.Add(new KeyValuePair<uint, string>((uint)ift, _res.GetString(Enum.GetName(type, ift))));
                }
            }

            // A USB tool ignores the device's list entirely and offers only the USB interface.
            if (tool == Constants.ToolType.COMMTYPE_USB)
            {
                // USBの場合USBのみ
                list.Clear();
                list.Add(this.GetKeyPair(Constants.ToolInterfaceType.IFTYPE_USB));
            }
            else
            {
                // Narrowing happens only when the device offers several interfaces. Example: an
                // RL78-family device listing UART and SPI_BC, with a tool that is neither COMPORT
                // nor E2, first keeps only UART; the SPI_BC step then removes nothing.
                if (list.Count > 1)
                {
                    if (APIExtentions.IsRL78Family(this.GetDeviceType(dev)))
                    {
                        if (tool != Constants.ToolType.COMMTYPE_COMPORT)
                        {
                            // RL78族 E1/E20の場合 UARTを選択
                            list = list.Where(n => n.Key == (uint)(Constants.ToolInterfaceType.IFTYPE_UART)).ToList();
                        }
                    }
                    else if (tool == Constants.ToolType.COMMTYPE_COMPORT)
                    {
                        // For non-RL78 devices on a COM port, only the C API interface remains.
                        list = list.Where(n => n.Key == (uint)(Constants.ToolInterfaceType.IFTYPE_C_API)).ToList();
                    }

                    // E2Lite用の設定
                    if (tool != Constants.ToolType.COMMTYPE_E2)
                    {
                        // Every tool except E2 loses the SPI_BC interface.
                        list = list.Where(n => n.Key != (uint)Constants.ToolInterfaceType.IFTYPE_SPI_BC).ToList();
                    }
                }
            }
            // Filtering can empty the list, for example a COM-port tool on a non-RL78 device with
            // no C API entry; that is reported as a definition error.
            if (list.Count == 0)
            {
                // 定義なしエラー
                throw new TypeLoadException("Devices.xml");
            }
            return list;
        }

        /// <summary>
        /// 選択可能なデバッグツールのリスト
        /// </summary>
        public List<KeyValuePair<uint, string>> GetToolList(string dev)
        {
            string[] tools = this.GetNodes(dev, "Tool");
            List<KeyValuePair<uint, string>> list = new List<KeyValuePair<uint, string>>();
            
            foreach (string tlName in tools)
            {
                Type type = typeof(Constants.ToolType);
                Constants.ToolType tlt;
                
                // As with interfaces, unknown tool names are skipped; a device with no recognised
                // tool raises TypeLoadException below.
                if (Utility.TryConvertToEnum(tlName, out tlt))
                {
                    list.Add(new KeyValuePair<uint, string>((uint)tlt, _res.GetString(Enum.GetName(type, tlt))));
                }
            }

            if (list.Count == 0)
            {
                throw new TypeLoadException("Devices.xml");
            }
            return list;
        }

        /// <summary>
        /// エントリーモードの取得
        /// </summary>
        public Constants.ModeEntryType GetEntryType(string dev)
        {
            Constants.ModeEntryType result;
            // The Entry node must name a ModeEntryType member, or loading the device definition is
            // treated as failed.
            if (Utility.TryConvertToEnum<Constants.ModeEntryType>(this.GetNode(dev, "Entry"), out result))
            {
                return result;
            }
            throw new TypeLoadException("Devices.xml");
        }

        /// <summary>
        /// 表示名の取得
        /// </summary>
        public string GetDisplayName(string dev)
        {
            return GetNode(dev, "DisplayName");
        }

        #endregion

        #region ユーティリティ

        /// <summary>
        /// リソースからValue/Stringペアを取得する
        /// </summary>
        public KeyValuePair<uint, string> GetKeyPair(Enum e)
        {
            // The key is the enum's numeric value. The text is the resource entry named after the
            // member; ResourceManager returns null when no such entry exists.
            return 
                new KeyValuePair<uint, string>(
                    Convert.ToUInt32(e),
                    _res.GetString(Enum.GetName(e.GetType(), e))
                );
        }


        #endregion

    }
}
