/*
 * Saves the project settings held by ProjectData to an XML project file and loads them back.
 * ProjectDataToXML reads a ProjectData object section by section and builds an in-memory document:
 * a root element holding version, parameter, device, operation, block, device-option, connection,
 * unique-code and optional external-memory sections. CreateProjectFile runs that builder on the
 * shared ProjectData.Instance and writes the result to disk. LoadProjectFile does the reverse: it
 * checks the root, version and device, then copies each element back into ProjectData.Instance,
 * using GetNode, GetEnumNode and TryGetNode so that a missing or unparsable element yields a
 * default. Element names on the save path and the load path must match exactly for a value to
 * survive a round trip, and both paths set IsLoaded only when they finish without error.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CaltaTor.FlashProgrammer.Common;

namespace RFPV3
{
    /// <summary>
    /// function of proecess Xml
    /// </summary>
    public class XML
    {
        /// <summary>
        /// Backing store for Instance; it stays null until the first read of Instance.
        /// </summary>
        private static XML _instance = null;
        /// <summary>
        /// Created on first access, and every later read returns that same object. The static
        /// ProjectDataToXML needs no instance, while CreateProjectFile and LoadProjectFile do.
        /// </summary>
        public static XML Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new XML();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Project file version
        /// </summary>
        private string ProjectFileVersion = "V1.04.00";

        /// <summary>
        /// create Project Data Structure To Xml Document
        /// </summary>
        static public XmlDocument ProjectDataToXML(string fileVersion, ProjectData projectData, bool outputAllSection = false)
        {
            // Builds a new document and only reads from projectData; nothing is written to disk
            // here. Values are stored as element text: bools through ToString as True or False,
            // enums by member name, and numbers in decimal unless a format is given. The loader's
            // bool.TryParse and enum-name parsing can read these forms back. When outputAllSection
            // is true, the trust-zone device options, the on-chip-debugging ID codes and the
            // authentication keys are written even if the device checks below would leave them
            // out. The external memory section ignores this flag.
            XmlDocument xlmDoc = new XmlDocument();
            XmlDeclaration xmldecl;
            // An XML declaration must be the document's first node, so it is appended before the
            // root element.
            xmldecl = xlmDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            xlmDoc.AppendChild(xmldecl);

            // Every section below hangs under this root. The loader returns FileError for a file
            // whose root element does not have this name.
            XmlElement rootElem = xlmDoc.CreateElement("RfpProject");
            xlmDoc.AppendChild(rootElem);
            // FileVersion： rfp version which project file created in.
            XmlElement versionElem = xlmDoc.CreateElement("FileVersion");
            rootElem.AppendChild(versionElem);
            // The caller supplies the version stamp, and CreateProjectFile passes
            // ProjectFileVersion. The loader turns this text into a number with GetVersionNumber
            // and rejects files stamped with a newer version than its own.
            versionElem.InnerText = fileVersion;

            // ProductVersion： rfp version which project file created in (this info is not using).
            XmlElement productVerElem = xlmDoc.CreateElement("ProductVersion");
            // The loader returns FileError when this element is absent, although it never reads
            // the value, so it has to be written.
            rootElem.AppendChild(productVerElem);
            productVerElem.InnerText = AppInfo.GetLongVersion(); // append this info for preventing error, but this info is not using.

            // ParameterFile
            XmlElement paramElem = xlmDoc.CreateElement("ParameterFile");
            rootElem.AppendChild(paramElem);
            // Required on load: a file without this element fails with FileError.
            paramElem.InnerText = projectData.ParameterFile;

            // Device
            XmlElement deviceElem = xlmDoc.CreateElement("Device");
            rootElem.AppendChild(deviceElem);
            // The loader stores this text as DeviceKey and resolves the device type from it. It
            // falls back to the older DeviceType element only when Device is missing.
            deviceElem.InnerText = projectData.DeviceKey;


            // Operation Section Values
            XmlElement operationtabElement = xlmDoc.CreateElement("OperationTab");
            rootElem.AppendChild(operationtabElement);

            // Endian
            XmlElement orderElem = xlmDoc.CreateElement("Endian");
            operationtabElement.AppendChild(orderElem);
            // Written as the enum member name. The loader falls back to little endian when the
            // element is missing or the name is not recognized.
            orderElem.InnerText = projectData.OperationTab.Endian.ToString();


            XmlElement programElem = xlmDoc.CreateElement("ProgramFiles");
            operationtabElement.AppendChild(programElem);

            // Each program file becomes one Item element. Its Address is eight-digit upper-case
            // hex, so 0x1000 is written as 00001000, its Type is the enum name and its path is the
            // text. An empty list leaves ProgramFiles with no children, and the loader then adds
            // nothing from it.
            foreach (var fileInfo in projectData.OperationTab.ProgramFiles)
            {
                XmlElement item = xlmDoc.CreateElement("Item");
                item.SetAttribute("Address", fileInfo.Address.ToString("X8"));
                item.SetAttribute("Type", fileInfo.FileType.ToString());
                item.InnerText = fileInfo.FilePath;
                programElem.AppendChild(item);
            }

            // Operation Setting Section Values
            XmlElement operationsettingtabElement = xlmDoc.CreateElement("OperationSettingTab");
            rootElem.AppendChild(operationsettingtabElement);

            // FillCode
            XmlElement fillCodeElem = xlmDoc.CreateElement("FillCode");
            // FillCode and FillData are written as separate flags. The loader still accepts an
            // older single Fill0xFF flag and lets these two elements override it.
            operationsettingtabElement.AppendChild(fillCodeElem);
            fillCodeElem.InnerText = projectData.OperationSettingTab.FillCode.ToString();

            // FillData
            XmlElement fillDataElem = xlmDoc.CreateElement("FillData");
            operationsettingtabElement.AppendChild(fillDataElem);
            fillDataElem.InnerText = projectData.OperationSettingTab.FillData.ToString();

            // EraseBeforeProgram
            XmlElement eraseBeforeProgramElem = xlmDoc.CreateElement("EraseBeforeProgram");
            operationsettingtabElement.AppendChild(eraseBeforeProgramElem);
            // The element name differs from the property name; the loader reads EraseBeforeProgram
            // back into EraseBeforeProram.
            eraseBeforeProgramElem.InnerText = projectData.OperationSettingTab.EraseBeforeProram.ToString();

            // Verify
            XmlElement verifyElem = xlmDoc.CreateElement("VerifyOption");
            operationsettingtabElement.AppendChild(verifyElem);
            verifyElem.InnerText = projectData.OperationSettingTab.VerifyOption.ToString();

            // take out Verify_Option from list then save VerifyOptionArea after
            List<Constants.OperationType> items = new List<Constants.OperationType>(projectData.OperationSettingTab.ListOperation);
            bool verifyOptionArea = items.Contains(Constants.OperationType.Verify_Option);
            // Remove drops only the first occurrence; the flag above records whether it was
            // present at all. Example: [Program, Verify_Option, Verify] is saved with
            // ListOperation as Program,Verify and VerifyOptionArea as True, and the loader appends
            // Verify_Option back at the end of the list.
            items.Remove(Constants.OperationType.Verify_Option);

            XmlElement verifyAreaElem = xlmDoc.CreateElement("VerifyOptionArea");
            operationsettingtabElement.AppendChild(verifyAreaElem);
            // The loader reads this flag before ListOperation and re-adds Verify_Option only if
            // the ListOperation element also exists.
            verifyAreaElem.InnerText = verifyOptionArea.ToString();

            // Area overlap error
            XmlElement areaOverErrorElem = xlmDoc.CreateElement("AreaOverError");
            operationsettingtabElement.AppendChild(areaOverErrorElem);
            areaOverErrorElem.InnerText = projectData.OperationSettingTab.AreaOverError.ToString();

            // Erase
            XmlElement eraseElem = xlmDoc.CreateElement("EraseOption");
            operationsettingtabElement.AppendChild(eraseElem);
            eraseElem.InnerText = projectData.OperationSettingTab.EraseOption.ToString();

            // Checksum
            XmlElement checksumElem = xlmDoc.CreateElement("ChecksumOption");
            operationsettingtabElement.AppendChild(checksumElem);
            checksumElem.InnerText = projectData.OperationSettingTab.ChecksumOption.ToString();

            // AppendChild returns the appended node, so InnerText is set directly on each new
            // element. The loader resets each of these three flags to false and overrides it only
            // when the element holds a valid bool.
            operationsettingtabElement.AppendChild(xlmDoc.CreateElement("SkipIDVerify")).InnerText = projectData.OperationSettingTab.SkipIDCodeVerify.ToString();
            operationsettingtabElement.AppendChild(xlmDoc.CreateElement("CreateAndWriteHeaders")).InnerText = projectData.OperationSettingTab.CreateAndWriteHeaders.ToString();
            operationsettingtabElement.AppendChild(xlmDoc.CreateElement("UseRangeSum")).InnerText = projectData.OperationSettingTab.UseRangeSum.ToString();

            // List Operation
            string[] opList = items.ConvertAll(x => x.ToString()).ToArray();
            XmlElement listOperationElem = xlmDoc.CreateElement("ListOperation");
            operationsettingtabElement.AppendChild(listOperationElem);
            // Comma-joined enum names, and an empty list gives empty text. The loader splits on
            // commas, maps the older Program_Chip and Verify_Chip names, and drops any name that
            // is not a defined member.
            listOperationElem.InnerText = string.Join(",", opList);

            //// Block Setting Section Values
            XmlElement blockElement = xlmDoc.CreateElement("BlockSettingTab");
            // Every block list below is written as comma-separated decimal integers. For example,
            // [0, 1, 5] becomes 0,1,5.
            rootElem.AppendChild(blockElement);

            //// ListErase
            string[] eraseList = projectData.BlockSettingTab.ListErase.ConvertAll(x => x.ToString()).ToArray();
            XmlElement listEraseElem = xlmDoc.CreateElement("ListErase");
            blockElement.AppendChild(listEraseElem);
            // An empty list writes empty text. On load that text splits into one empty piece,
            // which int.TryParse rejects, so the list comes back empty.
            listEraseElem.InnerText = string.Join(",", eraseList);

            //// ListPV
            string[] pvList = projectData.BlockSettingTab.ListPV.ConvertAll(x => x.ToString()).ToArray();
            XmlElement listPVElem = xlmDoc.CreateElement("ListPV");
            blockElement.AppendChild(listPVElem);
            listPVElem.InnerText = string.Join(",", pvList);

            //// ListLockbit
            string[] lcbList = projectData.BlockSettingTab.ListLockbit.ConvertAll(x => x.ToString()).ToArray();
            XmlElement listLockbitElem = xlmDoc.CreateElement("ListLockbit");
            blockElement.AppendChild(listLockbitElem);
            listLockbitElem.InnerText = string.Join(",", lcbList);

            //// OTPA
            string[] otpList = projectData.BlockSettingTab.ListOTP.ConvertAll(x => x.ToString()).ToArray();
            XmlElement listOTPElem = xlmDoc.CreateElement("ListOTP");
            blockElement.AppendChild(listOTPElem);
            listOTPElem.InnerText = string.Join(",", otpList);

            //// AW
            string[] awList = projectData.BlockSettingTab.ListAW.ConvertAll(x => x.ToString()).ToArray();
            XmlElement listAWElem = xlmDoc.CreateElement("ListAW");
            blockElement.AppendChild(listAWElem);
            listAWElem.InnerText = string.Join(",", awList);

            // Device Option Section Values
            XmlElement deviceoptiontabElement = xlmDoc.CreateElement("DeviceOptionTab");
            rootElem.AppendChild(deviceoptiontabElement);
            {
                // A local alias, used only to shorten the many reads from the device option tab
                // below.
                var deviceoption = projectData.DeviceOptionTab;

                // Lockbit
                {
                    XmlElement setLockbitElem = xlmDoc.CreateElement("SetLockbit");
                    deviceoptiontabElement.AppendChild(setLockbitElem);
                    setLockbitElem.InnerText = deviceoption.SetLockbit.ToString();
                }

                // OTPA
                {
                    XmlElement setOTPElem = xlmDoc.CreateElement("SetOTP");
                    deviceoptiontabElement.AppendChild(setOTPElem);
                    setOTPElem.InnerText = deviceoption.SetOTP.ToString();
                }

                // AW
                {
                    XmlElement setAWElem = xlmDoc.CreateElement("SetAW");
                    deviceoptiontabElement.AppendChild(setAWElem);
                    setAWElem.InnerText = deviceoption.SetAW.ToString();
                }

                {
                    XmlElement opAWElem = xlmDoc.CreateElement("OperationAW");
                    deviceoptiontabElement.AppendChild(opAWElem);
                    // Enum name. The loader uses the Outside member when the element is missing or
                    // not a known name.
                    opAWElem.InnerText = deviceoption.OperationAW.ToString();
                }

                // Outside AW Restriction
                {
                    XmlElement outsideAwElem = xlmDoc.CreateElement("DisableRewritingAW");
                    deviceoptiontabElement.AppendChild(outsideAwElem);
                    // Saved under its own element name; on load it is read through GetNode
                    // relative to the DeviceOptionTab element, with false as the default.
                    outsideAwElem.InnerText = deviceoption.DisableRewritingAW.ToString();
                }

                // RP
                {
                    XmlElement setRPElem = xlmDoc.CreateElement("SetRP");
                    deviceoptiontabElement.AppendChild(setRPElem);
                    // SetRP, StartRP, EndRP and DisableRewritingRP are written as a group. The two
                    // range bounds are plain decimal ints, and the loader gives each -1 when it is
                    // missing or not an int.
                    setRPElem.InnerText = deviceoption.SetRP.ToString();

                    XmlElement startRPElem = xlmDoc.CreateElement("StartRP");
                    deviceoptiontabElement.AppendChild(startRPElem);
                    startRPElem.InnerText = deviceoption.StartRP.ToString();

                    XmlElement endRPElem = xlmDoc.CreateElement("EndRP");
                    deviceoptiontabElement.AppendChild(endRPElem);
                    endRPElem.InnerText = deviceoption.EndRP.ToString();

                    XmlElement protectElem = xlmDoc.CreateElement("DisableRewritingRP");
                    deviceoptiontabElement.AppendChild(protectElem);
                    protectElem.InnerText = deviceoption.DisableRewritingRP.ToString();
                }

                // OPBT
                {
                    XmlElement setOPBTElem = xlmDoc.CreateElement("SetOPBT");
                    deviceoptiontabElement.AppendChild(setOPBTElem);
                    // Like the other Set flags in this section, the loader resets it to false and
                    // overrides it only on a valid bool.
                    setOPBTElem.InnerText = deviceoption.SetOPBT.ToString();

                    XmlElement enableOPBTElem = xlmDoc.CreateElement("EnableExtendOPBT");
                    deviceoptiontabElement.AppendChild(enableOPBTElem);
                    enableOPBTElem.InnerText = deviceoption.EnableExtendOPBT.ToString();

                    // list
                    string[] list = deviceoption.ListOPBT.ConvertAll(x => Convert.ToString(x, 16)).ToArray();
                    XmlElement listElem = xlmDoc.CreateElement("ListOPBT");
                    deviceoptiontabElement.AppendChild(listElem);
                    listElem.InnerText = string.Join(",", list);
                }

                // On chip debug setting
                {
                    // ICUS
                    XmlElement setICUSElem = xlmDoc.CreateElement("SetICUS");
                    deviceoptiontabElement.AppendChild(setICUSElem);
                    // One flag only; the loader defaults it to false.
                    setICUSElem.InnerText = deviceoption.SetICUS.ToString();
                }

                // Security id code settings
                {
                    XmlElement setSecurityElem = xlmDoc.CreateElement("SetSecurity");
                    deviceoptiontabElement.AppendChild(setSecurityElem);
                    // The loader reads this whole security group relative to the DeviceOptionTab
                    // element, so these element names must stay direct children of that element.
                    setSecurityElem.InnerText = deviceoption.SetSecurity.ToString();

                    XmlElement modeElem = xlmDoc.CreateElement("SecurityMode");
                    deviceoptiontabElement.AppendChild(modeElem);
                    modeElem.InnerText = deviceoption.SecurityMode.ToString();

                    XmlElement disableEraseCmdElem = xlmDoc.CreateElement("DisableEraseCmd");
                    deviceoptiontabElement.AppendChild(disableEraseCmdElem);
                    disableEraseCmdElem.InnerText = deviceoption.DisableEraseCmd.ToString();

                    XmlElement disableProgramCmdElem = xlmDoc.CreateElement("DisableProgramCmd");
                    deviceoptiontabElement.AppendChild(disableProgramCmdElem);
                    disableProgramCmdElem.InnerText = deviceoption.DisableProgramCmd.ToString();

                    XmlElement disableReadCmdElem = xlmDoc.CreateElement("DisableReadCmd");
                    deviceoptiontabElement.AppendChild(disableReadCmdElem);
                    disableReadCmdElem.InnerText = deviceoption.DisableReadCmd.ToString();

                    XmlElement disableBootProgramElem = xlmDoc.CreateElement("DisableBootProgram");
                    deviceoptiontabElement.AppendChild(disableBootProgramElem);
                    disableBootProgramElem.InnerText = deviceoption.DisableBootProgram.ToString();

                    // Compact form again: the element returned by AppendChild gets its text in the
                    // same statement.
                    deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("DisableInitCmd")).InnerText = deviceoption.DisableInitCmd.ToString();
                    deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("DisableTestMode")).InnerText = deviceoption.DisableTestMode.ToString();
                    deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("DisableAuthenticationAL2")).InnerText = deviceoption.DisableAuthenticationAL2.ToString();
                    deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("DisableAuthenticationAL1")).InnerText = deviceoption.DisableAuthenticationAL1.ToString();
                    deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("DisableLockBootTransition")).InnerText = deviceoption.DisableLockBootTransition.ToString();

                    XmlElement setIDandPWDElem = xlmDoc.CreateElement("SetIDandPWD");
                    deviceoptiontabElement.AppendChild(setIDandPWDElem);
                    setIDandPWDElem.InnerText = deviceoption.SetIDandPWD.ToString();

                    XmlElement idCodeElem = xlmDoc.CreateElement("IdCode");
                    deviceoptiontabElement.AppendChild(idCodeElem);
                    // Raw string text. On load, a fixed default string is used only when the
                    // element is absent; an empty element loads as an empty string.
                    idCodeElem.InnerText = deviceoption.IdCode;

                    XmlElement codeFlashPWDElem = xlmDoc.CreateElement("CodeFlashPWD");
                    deviceoptiontabElement.AppendChild(codeFlashPWDElem);
                    codeFlashPWDElem.InnerText = deviceoption.CodeFlashPWD;

                    XmlElement dataFlashPWDElem = xlmDoc.CreateElement("DataFlashPWD");
                    deviceoptiontabElement.AppendChild(dataFlashPWDElem);
                    dataFlashPWDElem.InnerText = deviceoption.DataFlashPWD;

                    XmlElement setDisableSerialProgramElem = xlmDoc.CreateElement("SetDisableSerialProgram");
                    deviceoptiontabElement.AppendChild(setDisableSerialProgramElem);
                    setDisableSerialProgramElem.InnerText = deviceoption.SetDisableSerialProgram.ToString();

                    // ExtraOption and BTBLS are written as raw strings with their Set and Protect
                    // flags. Note that on load BTBLSProtect defaults to true, unlike the other
                    // flags.
                    deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("SetExtraOption")).InnerText = deviceoption.SetExtraOption.ToString();
                    deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("ExtraOption")).InnerText = deviceoption.ExtraOption;
                    deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("ExtraOptionProtect")).InnerText = deviceoption.ExtraOptionProtect.ToString();

                    deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("SetBTBLS")).InnerText = deviceoption.SetBTBLS.ToString();
                    deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("BTBLS")).InnerText = deviceoption.BTBLS;
                    deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("BTBLSProtect")).InnerText = deviceoption.BTBLSProtect.ToString();


                    // Trust-zone options are written only when forced or when the device reports
                    // HasTrustZone. When they are left out, the loader gives every one of these
                    // properties its default.
                    if (outputAllSection || projectData.DeviceInfo.HasTrustZone)
                    {
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("SetState")).InnerText = deviceoption.SetState.ToString();
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("State")).InnerText = deviceoption.State.ToString();
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("SetDLMKeys")).InnerText = deviceoption.SetDLMKeys.ToString();
                        // Only one key set is written, chosen by IsOnlySupportsDirectKeyInput:
                        // either the three Hex elements or the five plain ones. The loader reads
                        // all eight names and sets the ones that are absent to empty strings.
                        if (projectData.DeviceInfo.IsOnlySupportsDirectKeyInput)
                        {
                            deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("KeySECDBGHex")).InnerText = deviceoption.KeySECDBG_Hex;
                            deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("KeyNONSECDBGHex")).InnerText = deviceoption.KeyNONSECDBG_Hex;
                            deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("KeyRMAHex")).InnerText = deviceoption.KeyRMA_Hex;
                        }
                        else
                        {
                            deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("KeySECDBG")).InnerText = deviceoption.KeySECDBG;
                            deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("KeyNONSECDBG")).InnerText = deviceoption.KeyNONSECDBG;
                            deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("KeyAL2")).InnerText = deviceoption.KeyAL2;
                            deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("KeyAL1")).InnerText = deviceoption.KeyAL1;
                            deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("KeyRMA")).InnerText = deviceoption.KeyRMA;
                        }
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("SetBoundary")).InnerText = deviceoption.SetBoundary.ToString();
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("UseRpdFile")).InnerText = deviceoption.UseRpdFile.ToString();
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("RpdFile")).InnerText = deviceoption.RpdFile;
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("BoundaryCFS")).InnerText = deviceoption.BoundaryCFS.ToString();
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("BoundaryCFNSC")).InnerText = deviceoption.BoundaryCFNSC.ToString();
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("BoundaryDFS")).InnerText = deviceoption.BoundaryDFS.ToString();
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("BoundarySRS")).InnerText = deviceoption.BoundarySRS.ToString();
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("BoundarySRNSC")).InnerText = deviceoption.BoundarySRNSC.ToString();
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("BoundaryDSA")).InnerText = deviceoption.BoundaryDSA.ToString();
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("SetAntiRollbackConfig")).InnerText = deviceoption.SetAntiRollbackConfig.ToString();
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("AntiRollbackARCLS")).InnerText = deviceoption.AntiRollbackARCLS.ToString();
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("AntiRollbackARCCS")).InnerText = deviceoption.AntiRollbackARCCS.ToString();
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("SetLockBitOption")).InnerText = deviceoption.SetLockBitOption.ToString();
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("LockBitOption")).InnerText = deviceoption.LockBitOption.ToString();
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("SetOemRootPublicKey")).InnerText = deviceoption.SetOemRootPublicKey.ToString();
                        // OemRootPublicKey0 is saved under the name without a digit, while keys 1
                        // to 3 keep their digits. The loader uses the same names, so a rename here
                        // must be matched there.
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("OemRootPublicKey")).InnerText = deviceoption.OemRootPublicKey0.ToString();
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("OemRootPublicKey1")).InnerText = deviceoption.OemRootPublicKey1.ToString();
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("OemRootPublicKey2")).InnerText = deviceoption.OemRootPublicKey2.ToString();
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("OemRootPublicKey3")).InnerText = deviceoption.OemRootPublicKey3.ToString();
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("OemRootPublicKeyProtect")).InnerText = deviceoption.OemRootPublicKeyProtect.ToString();
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("SetCertificate")).InnerText = deviceoption.SetCertificate.ToString();
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("CertificateVerificationMethod")).InnerText = deviceoption.CertificateVerificationMethod.ToString();
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("CodeCertificateFile")).InnerText = deviceoption.CodeCertificateFile.ToString();
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("KeyCertificateFile")).InnerText = deviceoption.KeyCertificateFile.ToString();
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("SetCpuFlags")).InnerText = deviceoption.SetCpuFlags.ToString();
                        // The two CPU flag properties are saved under shorter names,
                        // CpuChangeMaster and CpuDisableSecurityExtension, and the loader reads
                        // those shorter names.
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("CpuChangeMaster")).InnerText = deviceoption.CpuFlagChangeMasterCpuFrom0To1.ToString();
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("CpuDisableSecurityExtension")).InnerText = deviceoption.CpuFlagDisableSecurityExtensionForCpu1.ToString();
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("SetSipFlash")).InnerText = deviceoption.SetSipFlash.ToString();
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("SipFlashOtpArray")).InnerText = deviceoption.SipFlashOtpArray;
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("SipFlashStatusReg")).InnerText = deviceoption.SipFlashStatusReg;
                        deviceoptiontabElement.AppendChild(xlmDoc.CreateElement("SipFlashPMR")).InnerText = deviceoption.SipFlashPMR;

                    }
                }
            }

            // Connect Setting Section Values
            XmlElement connectoptiontabElement = xlmDoc.CreateElement("ConnectOptionTab");
            // The connection section is always written, whatever the device.
            rootElem.AppendChild(connectoptiontabElement);
            {
                XmlElement toolElement = xlmDoc.CreateElement("Tool");
                connectoptiontabElement.AppendChild(toolElement);
                toolElement.InnerText = projectData.ConnectOptionTab.Tool.ToString();

                XmlElement modelElement = xlmDoc.CreateElement("ToolNum");
                connectoptiontabElement.AppendChild(modelElement);
                // Raw text. On load it becomes an empty string when missing.
                modelElement.InnerText = projectData.ConnectOptionTab.ToolNum;

                XmlElement powerElement = xlmDoc.CreateElement("ToolPower");
                connectoptiontabElement.AppendChild(powerElement);
                // Written as a plain number. The loader also strips a Power_ prefix before
                // parsing, so both 5 and Power_5 load as 5, and anything else loads as 0.
                powerElement.InnerText = projectData.ConnectOptionTab.ToolPower.ToString();

                XmlElement connectmodeElement = xlmDoc.CreateElement("ToolConnectMode");
                connectoptiontabElement.AppendChild(connectmodeElement);
                connectmodeElement.InnerText = projectData.ConnectOptionTab.ToolConnectMode.ToString();

                XmlElement connectpinoutElement = xlmDoc.CreateElement("ToolConnectPinOut");
                connectoptiontabElement.AppendChild(connectpinoutElement);
                // This and the pin level are byte values in decimal. The loader keeps 0 when the
                // text is missing, negative or above 255.
                connectpinoutElement.InnerText = projectData.ConnectOptionTab.ToolConnectPinOut.ToString();

                XmlElement connectpinlvlElement = xlmDoc.CreateElement("ToolConnectPinLvl");
                connectoptiontabElement.AppendChild(connectpinlvlElement);
                connectpinlvlElement.InnerText = projectData.ConnectOptionTab.ToolConnectPinLvl.ToString();

                XmlElement resetOutputLevel = xlmDoc.CreateElement("ToolDisconnectReset");
                connectoptiontabElement.AppendChild(resetOutputLevel);
                resetOutputLevel.InnerText = projectData.ConnectOptionTab.ToolDisconnectReset.ToString();

                XmlElement ResetSignalFlagElement = xlmDoc.CreateElement("ToolResetSignalFlag");
                connectoptiontabElement.AppendChild(ResetSignalFlagElement);
                // Eight-digit upper-case hex. On load, any parse failure keeps the built-in
                // default flag value.
                ResetSignalFlagElement.InnerText = projectData.ConnectOptionTab.ToolResetSignalFlag.ToString("X8");

                XmlElement interfaceElement = xlmDoc.CreateElement("ToolInterface");
                connectoptiontabElement.AppendChild(interfaceElement);
                interfaceElement.InnerText = projectData.ConnectOptionTab.ToolInterface.ToString();

                XmlElement speedElement = xlmDoc.CreateElement("ToolSpeed");
                connectoptiontabElement.AppendChild(speedElement);
                // Decimal. The loader uses 9600 when the element is missing or is not a valid
                // uint.
                speedElement.InnerText = projectData.ConnectOptionTab.ToolSpeed.ToString();

                XmlElement wideElement = xlmDoc.CreateElement("ToolWideVoltage");
                connectoptiontabElement.AppendChild(wideElement);
                wideElement.InnerText = projectData.ConnectOptionTab.ToolWideVoltage.ToString();

                // MainClock
                XmlElement mainClockElement = xlmDoc.CreateElement("MainClock");
                connectoptiontabElement.AppendChild(mainClockElement);
                mainClockElement.InnerText = projectData.ConnectOptionTab.MainClock.ToString();

                // Authenticate mode
                XmlElement authenElement = xlmDoc.CreateElement("AutoAuthen");
                connectoptiontabElement.AppendChild(authenElement);
                // Written as True or False; on load GetNode reads it with false as the default.
                authenElement.InnerText = projectData.ConnectOptionTab.AutoAuthen.ToString();

                //IdCode
                XmlElement idCodeElement = xlmDoc.CreateElement("IdCodeAuthen");
                connectoptiontabElement.AppendChild(idCodeElement);
                // The three authentication strings are written as raw text. On load each one
                // becomes an empty string if absent.
                idCodeElement.InnerText = projectData.ConnectOptionTab.IdCodeAuthen;

                //CodeFlashPWD
                XmlElement codeFlashPWDElement = xlmDoc.CreateElement("CodeFlashPWDAuthen");
                connectoptiontabElement.AppendChild(codeFlashPWDElement);
                codeFlashPWDElement.InnerText = projectData.ConnectOptionTab.CodeFlashPWDAuthen;

                //DataFlashPWD
                XmlElement dataFlashPWDElement = xlmDoc.CreateElement("DataFlashPWDAuthen");
                connectoptiontabElement.AppendChild(dataFlashPWDElement);
                dataFlashPWDElement.InnerText = projectData.ConnectOptionTab.DataFlashPWDAuthen;

                // On-Chip Debugging settings
                if (outputAllSection || projectData.IsRH850Gen2() || projectData.IsRCarU())
                {
                    // click to select ID codes
                    XmlElement OcdIdEnableElement = xlmDoc.CreateElement("RHID_OcdIdEnable");
                    // These ID elements are written only when outputAllSection is set or one of
                    // the two device-family checks on projectData passes. Otherwise they are left
                    // out, and the loader falls back to false for each enable flag and an empty
                    // string for each ID.
                    connectoptiontabElement.AppendChild(OcdIdEnableElement);
                    OcdIdEnableElement.InnerText = projectData.ConnectOptionTab.RHID_OcdIdEnable.ToString();

                    XmlElement CustomerIdEnableElement = xlmDoc.CreateElement("RHID_CustomerIdEnable");
                    connectoptiontabElement.AppendChild(CustomerIdEnableElement);
                    CustomerIdEnableElement.InnerText = projectData.ConnectOptionTab.RHID_CustomerIdEnable.ToString();

                    XmlElement CustomerIdBEnableElement = xlmDoc.CreateElement("RHID_CustomerIdBEnable");
                    connectoptiontabElement.AppendChild(CustomerIdBEnableElement);
                    CustomerIdBEnableElement.InnerText = projectData.ConnectOptionTab.RHID_CustomerIdBEnable.ToString();

                    XmlElement CustomerIdCEnableElement = xlmDoc.CreateElement("RHID_CustomerIdCEnable");
                    connectoptiontabElement.AppendChild(CustomerIdCEnableElement);
                    CustomerIdCEnableElement.InnerText = projectData.ConnectOptionTab.RHID_CustomerIdCEnable.ToString();

                    XmlElement DataFlashIdEnableElement = xlmDoc.CreateElement("RHID_DataFlashIdEnable");
                    connectoptiontabElement.AppendChild(DataFlashIdEnableElement);
                    DataFlashIdEnableElement.InnerText = projectData.ConnectOptionTab.RHID_DataFlashIdEnable.ToString();

                    XmlElement CTestIdEnableElement = xlmDoc.CreateElement("RHID_CTestIdEnable");
                    connectoptiontabElement.AppendChild(CTestIdEnableElement);
                    CTestIdEnableElement.InnerText = projectData.ConnectOptionTab.RHID_CTestIdEnable.ToString();

                    XmlElement RHSIFIdEnableElement = xlmDoc.CreateElement("RHID_RHSIFIdEnable");
                    connectoptiontabElement.AppendChild(RHSIFIdEnableElement);
                    RHSIFIdEnableElement.InnerText = projectData.ConnectOptionTab.RHID_RHSIFIdEnable.ToString();

                    // set ID codes
                    XmlElement OcdIdElement = xlmDoc.CreateElement("RHID_OcdId");
                    connectoptiontabElement.AppendChild(OcdIdElement);
                    // ID codes are raw strings, written even when their enable flag is false, so
                    // the text survives toggling.
                    OcdIdElement.InnerText = projectData.ConnectOptionTab.RHID_OcdId;

                    XmlElement CustomerIdElement = xlmDoc.CreateElement("RHID_CustomerId");
                    connectoptiontabElement.AppendChild(CustomerIdElement);
                    CustomerIdElement.InnerText = projectData.ConnectOptionTab.RHID_CustomerId;

                    XmlElement CustomerIdBElement = xlmDoc.CreateElement("RHID_CustomerIdB");
                    connectoptiontabElement.AppendChild(CustomerIdBElement);
                    CustomerIdBElement.InnerText = projectData.ConnectOptionTab.RHID_CustomerIdB;

                    XmlElement CustomerIdCElement = xlmDoc.CreateElement("RHID_CustomerIdC");
                    connectoptiontabElement.AppendChild(CustomerIdCElement);
                    CustomerIdCElement.InnerText = projectData.ConnectOptionTab.RHID_CustomerIdC;

                    XmlElement DataFlashIdElement = xlmDoc.CreateElement("RHID_DataFlashId");
                    connectoptiontabElement.AppendChild(DataFlashIdElement);
                    DataFlashIdElement.InnerText = projectData.ConnectOptionTab.RHID_DataFlashId;

                    XmlElement CTestIdElement = xlmDoc.CreateElement("RHID_CTestId");
                    connectoptiontabElement.AppendChild(CTestIdElement);
                    CTestIdElement.InnerText = projectData.ConnectOptionTab.RHID_CTestId;

                    XmlElement RHSIFIdElement = xlmDoc.CreateElement("RHID_RHSIFId");
                    connectoptiontabElement.AppendChild(RHSIFIdElement);
                    RHSIFIdElement.InnerText = projectData.ConnectOptionTab.RHID_RHSIFId;

                    // SVR mode
                    XmlElement SVRElement = xlmDoc.CreateElement("SVR");
                    connectoptiontabElement.AppendChild(SVRElement);
                    // The property is SVRMode but the element is SVR. The loader reads SVR, with
                    // UseFile as the default.
                    SVRElement.InnerText = projectData.ConnectOptionTab.SVRMode.ToString();
                }
                // Same gate as the trust-zone device options. The loader reads these keys whether
                // or not they were written, and sets the absent ones to empty strings.
                if (outputAllSection || projectData.DeviceInfo.HasTrustZone)
                {
                    connectoptiontabElement.AppendChild(xlmDoc.CreateElement("AuthKeySECDBG")).InnerText = projectData.ConnectOptionTab.AuthKeySECDBG;
                    connectoptiontabElement.AppendChild(xlmDoc.CreateElement("AuthKeyNONSECDBG")).InnerText = projectData.ConnectOptionTab.AuthKeyNONSECDBG;
                    connectoptiontabElement.AppendChild(xlmDoc.CreateElement("AuthKeyRMA")).InnerText = projectData.ConnectOptionTab.AuthKeyRMA;
                    connectoptiontabElement.AppendChild(xlmDoc.CreateElement("AuthKeyAL2")).InnerText = projectData.ConnectOptionTab.AuthKeyAL2;
                    connectoptiontabElement.AppendChild(xlmDoc.CreateElement("AuthKeyAL1")).InnerText = projectData.ConnectOptionTab.AuthKeyAL1;
                    // Enum name. The loader reads it through GetNode's type converter rather than
                    // GetEnumNode, with None as the default.
                    connectoptiontabElement.AppendChild(xlmDoc.CreateElement("SetAuthenticationLevel")).InnerText = projectData.ConnectOptionTab.SetAuthenticationLevel.ToString();
                }
            }

            // Unique Code Section Values
            XmlElement uniquecodetabElement = xlmDoc.CreateElement("UniqueCodeTab");
            rootElem.AppendChild(uniquecodetabElement);
            // Always written. The loader starts from Initialize() and overrides only the elements
            // that exist and parse.
            uniquecodetabElement.AppendChild(xlmDoc.CreateElement("Enable")).InnerText = projectData.UniqueCodeTab.Enable.ToString();
            uniquecodetabElement.AppendChild(xlmDoc.CreateElement("CodeFile")).InnerText = projectData.UniqueCodeTab.CodeFile;
            uniquecodetabElement.AppendChild(xlmDoc.CreateElement("AllData")).InnerText = projectData.UniqueCodeTab.AllData.ToString();
            uniquecodetabElement.AppendChild(xlmDoc.CreateElement("NextIndex")).InnerText = projectData.UniqueCodeTab.NextIndex.ToString();
            uniquecodetabElement.AppendChild(xlmDoc.CreateElement("EndIndex")).InnerText = projectData.UniqueCodeTab.EndIndex.ToString();
            uniquecodetabElement.AppendChild(xlmDoc.CreateElement("Overwrite")).InnerText = projectData.UniqueCodeTab.Overwrite.ToString();

            // Setting for external memory
            if (projectData.IsSupportExternalMemorySetting())
            {
                // Written only when the project supports external memory settings, and
                // outputAllSection does not change this. The loader resets the tab through
                // Initialize and reads these two values only if the element exists.
                XmlElement externalMemoryElement = xlmDoc.CreateElement("ExternalMemoryTab");
                rootElem.AppendChild(externalMemoryElement);

                externalMemoryElement.AppendChild(xlmDoc.CreateElement("EnableExternalMemoryOperation")).InnerText = projectData.ExternalMemoryTab.EnableExternalMemoryOperation.ToString();
                externalMemoryElement.AppendChild(xlmDoc.CreateElement("SelectedTargetName")).InnerText = projectData.ExternalMemoryTab.SelectedTargetName;
            }

            // The caller decides where and whether to save; CreateProjectFile calls Save on this
            // result.
            return xlmDoc;
        }

        /// <summary>
        /// create xml file
        /// </summary>
        /// <param name="projectPath">file Section Values path</param>
        public bool CreateProjectFile(string projectPath, bool outputAllSection = false)
        {
            // Always serializes the shared ProjectData.Instance, not an object passed in.
            // ClearUnusedAuthenticationCode runs on that instance before the document is built, so
            // whatever it changes goes into the file and stays on the instance even if the save
            // then fails.
            ProjectData.Instance.ClearUnusedAuthenticationCode();
            // ProjectFileVersion stamps the file, and a later LoadProjectFile compares against the
            // same value.
            XmlDocument xlmDoc = ProjectDataToXML(ProjectFileVersion, ProjectData.Instance, outputAllSection);

            try
            {
                // CreateDirectory creates any missing parent folders and does nothing when they
                // already exist. Any exception from it or from Save, such as an invalid path, a
                // denied access or an IO error, turns into a false return.
                Directory.CreateDirectory(Path.GetDirectoryName(projectPath));
                xlmDoc.Save(projectPath);
            }
            catch (Exception)
            {
                return false;
            }

            // IsLoaded is set only after the file has been written.
            ProjectData.Instance.IsLoaded = true;
            return true;
        }

        /// <summary>
        /// get version number
        /// </summary>
        /// <param name="ver_str">version string</param>
        /// <returns></returns>
        private uint GetVersionNumber(string ver_str)
        {
            // Turns a version string into a comparable integer: it skips the first character,
            // takes the next four and removes dots. Example: V1.04.00 gives 1.04, then 104, and
            // V1.04.99 also gives 104 because later parts are ignored. Null, text shorter than
            // five characters or non-numeric text throws and returns 0, which LoadProjectFile
            // treats as a broken file.
            uint ver = 0;

            try
            {
                ver = uint.Parse(ver_str.Substring(1, 4).Replace(".", ""));
            }
            catch
            {
                ver = 0;
            }

            return ver;
        }

        /// <summary>
        /// It read the project file
        /// </summary>
        /// <param name="projectPath">file Section Values path</param>
        /// <returns></returns>
        public LoadResult LoadProjectFile(string projectPath)
        {
            // Fills ProjectData.Instance from the file in a fixed order: structural checks first,
            // then each section. Values assigned before an early return stay on the shared
            // instance, and IsLoaded is set only at the end. Most settings are first reset to a
            // default and then overwritten only when their element exists and parses, so files
            // without newer elements still load.
            XmlDocument xlmDoc = new XmlDocument();

            try
            {
                // A missing or unreadable file and malformed XML all land here as ReadError,
                // because any exception is caught.
                xlmDoc.Load(projectPath);
            }
            catch (Exception)
            {
                return LoadResult.ReadError;
            }

            // RfpProject
            if (xlmDoc.SelectSingleNode("/RfpProject") == null)
            {
                // A document with a different root name is reported as FileError, not ReadError.
                return LoadResult.FileError;
            }

            // FileVersion：V1.00.00
            XmlNode fileVerNode = xlmDoc.SelectSingleNode("/RfpProject/FileVersion");
            // The version stamp is required; its absence is a FileError.
            if (fileVerNode == null)
            {
                return LoadResult.FileError;
            }

            // file version check
            uint nowFileVersion = GetVersionNumber(ProjectFileVersion);
            uint fileVersion = GetVersionNumber(fileVerNode.InnerText);
            if (fileVersion == 0)
            {
                return LoadResult.FileError;
            }
            else if (fileVersion > nowFileVersion)
            {
                return LoadResult.VersionError;
            }

            // ProductVersion: V3.10.00
            if (xlmDoc.SelectSingleNode("/RfpProject/ProductVersion") == null)
            {
                // Only presence is checked; the value is not read.
                return LoadResult.FileError;
            }

            // ParameterFile
            XmlNode paramNode = xlmDoc.SelectSingleNode("/RfpProject/ParameterFile");
            if (paramNode == null)
            {
                return LoadResult.FileError;
            }
            // Assigned before the device checks below, so a later FileError or VersionError leaves
            // this new value on the instance.
            ProjectData.Instance.ParameterFile = paramNode.InnerText;

            // Device
            XmlNode deviceNode = xlmDoc.SelectSingleNode("/RfpProject/Device");
            // Files with a Device element store the key directly. Otherwise the older DeviceType
            // element is translated through the table below.
            if (deviceNode != null)
            {
                // The rfpv3 project archive case.
                ProjectData.Instance.DeviceKey = deviceNode.InnerText;
            }
            else
            {
                // The rfpv2 project archive case.
                var V2_deviceNode = xlmDoc.SelectSingleNode("/RfpProject/DeviceType");
                if (V2_deviceNode == null)
                {
                    return LoadResult.FileError;
                }

                // Exact, case-sensitive lookup from the older device-type names to current device
                // keys. A name not in this table, or a missing DeviceType element, returns
                // FileError.
                var V2toV3_deviceList = new Dictionary<string, string>()
                {
                    { "DEVTYPE_RH850", "RH850"},
                    { "DEVTYPE_RL78", "RL78"},
                    { "DEVTYPE_RL78LP", "RL78LP" },
                    { "DEVTYPE_RX700", "RX710" },
                    { "DEVTYPE_RX640", "RX640" },
                    { "DEVTYPE_RX630", "RX630" },
                    { "DEVTYPE_RX620", "RX620" },
                    { "DEVTYPE_RX610", "RX610" },
                    { "DEVTYPE_RX200", "RX200" },
                    { "DEVTYPE_RX100", "RX100" }
                };

                string v3DeviceKey;
                if (!V2toV3_deviceList.TryGetValue(V2_deviceNode.InnerText, out v3DeviceKey))
                {
                    return LoadResult.FileError;
                }
                ProjectData.Instance.DeviceKey = v3DeviceKey;
            }
            try
            {
                // An exception from the device-list lookup is reported as VersionError rather than
                // FileError. DeviceKey has already been stored by then.
                ProjectData.Instance.DeviceType = DeviceListFile.Instance.GetDeviceType(ProjectData.Instance.DeviceKey);
            }
            catch
            {
                return LoadResult.VersionError;
            }

            // Endian
            ProjectData.Instance.OperationTab.Endian = GetEnumNode<Constants.EndianType>(xlmDoc, "/RfpProject/OperationTab/Endian", Constants.EndianType.RFLG_ENDIAN_LITTLE);

            // ProgramFile: V1.x FILE INFO
            XmlNode programFileNode = xlmDoc.SelectSingleNode("/RfpProject/OperationTab/ProgramFile");
            // The older single ProgramFile element holds a comma-separated path list. Each piece
            // is trimmed, and empty pieces are skipped.
            List<string> filelist = new List<string>();
            if (programFileNode != null)
            {
                foreach (string file in programFileNode.InnerText.Split(','))
                {
                    string data = file.Trim();
                    if (data != "")
                    {
                        filelist.Add(data);
                    }
                }
            }

            // Replaces ProgramFiles entirely. Each old-style path gets address 0 and type SREC;
            // for example, the text a, ,b gives two entries.
            ProjectData.Instance.OperationTab.ProgramFiles = filelist.Select(s => new ProjectData.ProgramFileInfo()
                                                                                        {
                                                                                            FilePath = s,
                                                                                            Address = 0,
                                                                                            FileType = RfpFileType.SREC,
                                                                                        }).ToList();

            // ProgramFiles: V2.x FILE INFO 
            XmlNode programFilesNode = xlmDoc.SelectSingleNode("/RfpProject/OperationTab/ProgramFiles");
            // Items from the newer ProgramFiles element are appended after any old-style entries,
            // so a file holding both keeps both.
            if (programFilesNode != null)
            {
                foreach (XmlNode item in programFilesNode.ChildNodes)
                {
                    // The null-conditional chain yields an empty string when the node has no
                    // attributes or no Address attribute, and that string is then handed to
                    // ToHexNumber.
                    uint address = (item.Attributes?["Address"]?.Value ?? "").ToHexNumber();
                    var type = RfpFileType.UNKNOWN;
                    RfpFileType newtype;
                    if (Utility.TryConvertToEnum(item.Attributes?["Type"]?.Value ?? "", out newtype))
                    {
                        type = newtype;
                    }
                    ProjectData.Instance.OperationTab.ProgramFiles.Add(new ProjectData.ProgramFileInfo()
                                                                        {
                                                                            FilePath = item.InnerText,
                                                                            Address = address,
                                                                            FileType = type,
                                                                        });
                }
            }
            // Runs after both program-file formats are merged. User key files are appended further
            // down, after this call, so they are not passed through it.
            ProjectData.Instance.OperationTab.ReloadProgramFilesType();

            // Operation Setting
            ProjectData.Instance.OperationSettingTab.FillCode = false;
            // Both fill flags are reset before the legacy flag and the newer elements are read, so
            // a file with none of them loads with both off.
            ProjectData.Instance.OperationSettingTab.FillData = false;
            // Fill0xFF exists in version not supporting rl78   
            XmlNode fillNode = xlmDoc.SelectSingleNode("/RfpProject/OperationSettingTab/Fill0xFF");
            if (fillNode != null)
            {
                bool tmp;
                if (bool.TryParse(fillNode.InnerText, out tmp))
                {
                    // A true legacy flag is rejected with ConvertError unless the device-family
                    // check passes. The check runs after DeviceKey and DeviceType were stored
                    // above.
                    if (tmp && !ProjectData.Instance.IsRL78Family())
                    {
                        return LoadResult.ConvertError;
                    }
                    ProjectData.Instance.OperationSettingTab.FillCode = tmp;
                    ProjectData.Instance.OperationSettingTab.FillData = tmp;
                }
            }
            // FillCode/FillData replace Fill0xFF since rfp v3.10
            XmlNode fillCodeNode = xlmDoc.SelectSingleNode("/RfpProject/OperationSettingTab/FillCode");
            // Read after the legacy flag, so in a file holding both forms the newer FillCode and
            // FillData values win.
            if (fillCodeNode != null)
            {
                bool tmp;
                if (bool.TryParse(fillCodeNode.InnerText, out tmp))
                {
                    ProjectData.Instance.OperationSettingTab.FillCode = tmp;
                }
            }
            XmlNode fillDataNode = xlmDoc.SelectSingleNode("/RfpProject/OperationSettingTab/FillData");
            if (fillDataNode != null)
            {
                bool tmp;
                if (bool.TryParse(fillDataNode.InnerText, out tmp))
                {
                    ProjectData.Instance.OperationSettingTab.FillData = tmp;
                }
            }

            XmlNode eraseNode = xlmDoc.SelectSingleNode("/RfpProject/OperationSettingTab/EraseBeforeProgram");
            // Reset to false, then overridden only by a valid bool. The same pattern repeats for
            // each bool setting below that does not use GetNode.
            ProjectData.Instance.OperationSettingTab.EraseBeforeProram = false;
            if (eraseNode != null)
            {
                bool tmp;
                if (bool.TryParse(eraseNode.InnerText, out tmp))
                {
                    ProjectData.Instance.OperationSettingTab.EraseBeforeProram = tmp;
                }
            }

            // Missing or unknown names fall back to the ReadCommand member.
            ProjectData.Instance.OperationSettingTab.VerifyOption = GetEnumNode<Constants.VerifyOptionType>(xlmDoc, "/RfpProject/OperationSettingTab/VerifyOption", Constants.VerifyOptionType.VerifyOPT_ReadCommand);

            XmlNode areaOverErrNode = xlmDoc.SelectSingleNode("/RfpProject/OperationSettingTab/AreaOverError");
            ProjectData.Instance.OperationSettingTab.AreaOverError = false;
            if (areaOverErrNode != null)
            {
                bool tmp;
                if (bool.TryParse(areaOverErrNode.InnerText, out tmp))
                {
                    ProjectData.Instance.OperationSettingTab.AreaOverError = tmp;
                }
            }

            // Each enum option falls back to the default given here when the element is missing or
            // the name is not recognized.
            ProjectData.Instance.OperationSettingTab.EraseOption = GetEnumNode<Constants.EraseOptionType>(xlmDoc, "/RfpProject/OperationSettingTab/EraseOption",Constants.EraseOptionType.EraseBlock);

            ProjectData.Instance.OperationSettingTab.ChecksumOption = GetEnumNode<Constants.ChecksumOptionType>(xlmDoc, "/RfpProject/OperationSettingTab/ChecksumOption", Constants.ChecksumOptionType.SUMTYPE_ADD32);

            XmlNode idNode = xlmDoc.SelectSingleNode("/RfpProject/OperationSettingTab/SkipIDVerify");
            ProjectData.Instance.OperationSettingTab.SkipIDCodeVerify = false;
            if (idNode != null)
            {
                bool tmp;
                if (bool.TryParse(idNode.InnerText, out tmp))
                {
                    ProjectData.Instance.OperationSettingTab.SkipIDCodeVerify = tmp;
                }
            }

            XmlNode createAndWriteHeadersNode = xlmDoc.SelectSingleNode("/RfpProject/OperationSettingTab/CreateAndWriteHeaders");
            ProjectData.Instance.OperationSettingTab.CreateAndWriteHeaders = false;
            if (createAndWriteHeadersNode != null)
            {
                bool tmp;
                if (bool.TryParse(createAndWriteHeadersNode.InnerText, out tmp))
                {
                    ProjectData.Instance.OperationSettingTab.CreateAndWriteHeaders = tmp;
                }
            }

            XmlNode useRangeSumNode = xlmDoc.SelectSingleNode("/RfpProject/OperationSettingTab/UseRangeSum");
            ProjectData.Instance.OperationSettingTab.UseRangeSum = false;
            if (useRangeSumNode != null)
            {
                bool tmp;
                if (bool.TryParse(useRangeSumNode.InnerText, out tmp))
                {
                    ProjectData.Instance.OperationSettingTab.UseRangeSum = tmp;
                }
            }

            // Read before ListOperation because it decides whether Verify_Option is appended after
            // the listed operations.
            bool bVerifyOptionArea = GetNode<bool>(xlmDoc, "/RfpProject/OperationSettingTab/VerifyOptionArea", false);

            XmlNode opListNode = xlmDoc.SelectSingleNode("/RfpProject/OperationSettingTab/ListOperation");
            // Cleared first, so the list holds only what this file lists.
            ProjectData.Instance.OperationSettingTab.ListOperation.Clear();
            if (opListNode != null)
            {
                // Replace works on substrings, and it maps older names before parsing:
                // Program_Chip,Verify_Chip becomes Program and Verify.
                foreach (string opName in opListNode.InnerText.Split(',').Select(s=>s.Replace("Program_Chip", "Program")).Select(s => s.Replace("Verify_Chip", "Verify")) )
                {
                    Constants.OperationType op;
                    // Enum.TryParse also accepts numeric text such as 42 and yields an undefined
                    // value, so IsDefined filters those out. Empty pieces fail TryParse and are
                    // dropped.
                    if (Enum.TryParse(opName, out op) && Enum.IsDefined(typeof(Constants.OperationType), op))
                    {
                        ProjectData.Instance.OperationSettingTab.ListOperation.Add(op);
                    }
                }
                // This sits inside the ListOperation branch, so without a ListOperation element
                // Verify_Option is not restored even when the flag is true.
                if (bVerifyOptionArea)
                {
                    ProjectData.Instance.OperationSettingTab.ListOperation.Add(Constants.OperationType.Verify_Option);
                }
            }

            List<int> tempList = new List<int>();
            // Erase
            XmlNode eraseListNode = xlmDoc.SelectSingleNode("/RfpProject/BlockSettingTab/ListErase");
            ProjectData.Instance.BlockSettingTab.ListErase.Clear();
            if (eraseListNode != null)
            {
                foreach (string item in eraseListNode.InnerText.Split(','))
                {
                    int tmp;
                    if (int.TryParse(item, out tmp))
                    {
                        tempList.Add(tmp);
                    }
                }
            }

            //// PV
            XmlNode pvListNode = xlmDoc.SelectSingleNode("/RfpProject/BlockSettingTab/ListPV");
            ProjectData.Instance.BlockSettingTab.ListPV.Clear();
            if (pvListNode != null)
            {
                foreach (string item in pvListNode.InnerText.Split(','))
                {
                    int tmp;
                    if (int.TryParse(item, out tmp))
                    {
                        tempList.Add(tmp);
                    }
                }
            }
            ProjectData.Instance.BlockSettingTab.ListPV = tempList.Distinct().OrderBy(s => s).ToList();


            //// Lockbit
            XmlNode lockbitListNode = xlmDoc.SelectSingleNode("/RfpProject/BlockSettingTab/ListLockbit");
            ProjectData.Instance.BlockSettingTab.ListLockbit.Clear();
            if (lockbitListNode != null)
            {
                // Cleared above, then each comma piece that parses as a decimal int is added.
                // Order and duplicates are kept as in the file. The OTP and AW lists below follow
                // the same rule.
                foreach (string item in lockbitListNode.InnerText.Split(','))
                {
                    int tmp;
                    if (int.TryParse(item, out tmp))
                    {
                        ProjectData.Instance.BlockSettingTab.ListLockbit.Add(tmp);
                    }
                }
            }

            //// OTP
            XmlNode otpListNode = xlmDoc.SelectSingleNode("/RfpProject/BlockSettingTab/ListOTP");
            ProjectData.Instance.BlockSettingTab.ListOTP.Clear();
            if (otpListNode != null)
            {
                foreach (string item in otpListNode.InnerText.Split(','))
                {
                    int tmp;
                    if (int.TryParse(item, out tmp))
                    {
                        ProjectData.Instance.BlockSettingTab.ListOTP.Add(tmp);
                    }
                }
            }

            //// AW
            XmlNode awListNode = xlmDoc.SelectSingleNode("/RfpProject/BlockSettingTab/ListAW");
            ProjectData.Instance.BlockSettingTab.ListAW.Clear();
            if (awListNode != null)
            {
                foreach (string item in awListNode.InnerText.Split(','))
                {
                    int tmp;
                    if (int.TryParse(item, out tmp))
                    {
                        ProjectData.Instance.BlockSettingTab.ListAW.Add(tmp);
                    }
                }
            }

            // Device Option
            XmlNode setLockbitNode = xlmDoc.SelectSingleNode("/RfpProject/DeviceOptionTab/SetLockbit");
            // The Lockbit, OTP, AW and OPBT Set flags each reset to false and are overridden only
            // by a valid bool.
            ProjectData.Instance.DeviceOptionTab.SetLockbit = false;
            if (setLockbitNode != null)
            {
                bool tmp;
                if (bool.TryParse(setLockbitNode.InnerText, out tmp))
                {
                    ProjectData.Instance.DeviceOptionTab.SetLockbit = tmp;
                }
            }
            // OTP
            XmlNode setOTPNode = xlmDoc.SelectSingleNode("/RfpProject/DeviceOptionTab/SetOTP");
            ProjectData.Instance.DeviceOptionTab.SetOTP = false;
            if (setOTPNode != null)
            {
                bool tmp;
                if (bool.TryParse(setOTPNode.InnerText, out tmp))
                {
                    ProjectData.Instance.DeviceOptionTab.SetOTP = tmp;
                }
            }
            // AW
            XmlNode setAWNode = xlmDoc.SelectSingleNode("/RfpProject/DeviceOptionTab/SetAW");
            ProjectData.Instance.DeviceOptionTab.SetAW = false;
            if (setAWNode != null)
            {
                bool tmp;
                if (bool.TryParse(setAWNode.InnerText, out tmp))
                {
                    ProjectData.Instance.DeviceOptionTab.SetAW = tmp;
                }
            }


            // OPBT
            XmlNode setOPBTNode = xlmDoc.SelectSingleNode("/RfpProject/DeviceOptionTab/SetOPBT");
            ProjectData.Instance.DeviceOptionTab.SetOPBT = false;
            if (setOPBTNode != null)
            {
                bool tmp;
                if (bool.TryParse(setOPBTNode.InnerText, out tmp))
                {
                    ProjectData.Instance.DeviceOptionTab.SetOPBT = tmp;
                }
            }


            XmlNode enableOPBTNode = xlmDoc.SelectSingleNode("/RfpProject/DeviceOptionTab/EnableExtendOPBT");
            ProjectData.Instance.DeviceOptionTab.EnableExtendOPBT = false;
            if (enableOPBTNode != null)
            {
                bool tmp;
                if (bool.TryParse(enableOPBTNode.InnerText, out tmp))
                {
                    ProjectData.Instance.DeviceOptionTab.EnableExtendOPBT = tmp;
                }
            }

            // list
            XmlNode listOPBTNode = xlmDoc.SelectSingleNode("/RfpProject/DeviceOptionTab/ListOPBT");
            // Cleared before parsing, so entries never build up across loads.
            ProjectData.Instance.DeviceOptionTab.ListOPBT.Clear();
            if (listOPBTNode != null)
            {
                // Every comma piece adds exactly one entry, and a piece that is not valid hex adds
                // uint.MaxValue, so positions still match the file.
                foreach (string strVal in listOPBTNode.InnerText.Split(','))
                {
                    uint uintVal;
                    if (Utility.TryParseHex(strVal, out uintVal))
                    {
                        ProjectData.Instance.DeviceOptionTab.ListOPBT.Add(uintVal);
                    }
                    else
                    {
                        ProjectData.Instance.DeviceOptionTab.ListOPBT.Add(uint.MaxValue);
                    }
                }
            }
            else
            {
                // When the element is absent, the list is filled with
                // Constants.MAX_OPTION_BYTE_ARRAY entries of uint.MaxValue.
                for (int i = 0; i < Constants.MAX_OPTION_BYTE_ARRAY; i++)
                {
                    ProjectData.Instance.DeviceOptionTab.ListOPBT.Add(uint.MaxValue);
                }
            }

            // On chip debug setting
            // SetICUS
            XmlNode setIcusNode = xlmDoc.SelectSingleNode("/RfpProject/DeviceOptionTab/SetICUS");
            // Reset to false, then overridden by a valid bool.
            ProjectData.Instance.DeviceOptionTab.SetICUS = false;
            if (setIcusNode != null)
            {
                bool tmp;
                if (bool.TryParse(setIcusNode.InnerText, out tmp))
                {
                    ProjectData.Instance.DeviceOptionTab.SetICUS = tmp;
                }
            }

            // Security id code settings
            // security node
            XmlNode setIDandPWDNode = xlmDoc.SelectSingleNode("/RfpProject/DeviceOptionTab/SetIDandPWD");
            // Reset to false, then overridden by a valid bool.
            ProjectData.Instance.DeviceOptionTab.SetIDandPWD = false;
            if (setIDandPWDNode != null)
            {
                bool tmp;
                if (bool.TryParse(setIDandPWDNode.InnerText, out tmp))
                {
                    ProjectData.Instance.DeviceOptionTab.SetIDandPWD = tmp;
                }
            }
            // IdCode and the two passwords get a fixed default string only when their element is
            // absent; any present text, even empty, is kept.
            XmlNode idCodeNode = xlmDoc.SelectSingleNode("/RfpProject/DeviceOptionTab/IdCode");
            if (idCodeNode != null)
            {
                ProjectData.Instance.DeviceOptionTab.IdCode = idCodeNode.InnerText;
            }
            else
            {
                ProjectData.Instance.DeviceOptionTab.IdCode = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF";
            }

            XmlNode codeFlashPWDNode = xlmDoc.SelectSingleNode("/RfpProject/DeviceOptionTab/CodeFlashPWD");
            if (codeFlashPWDNode != null)
            {
                ProjectData.Instance.DeviceOptionTab.CodeFlashPWD = codeFlashPWDNode.InnerText;
            }
            else
            {
                ProjectData.Instance.DeviceOptionTab.CodeFlashPWD = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF";
            }

            XmlNode dataFlashPWDNode = xlmDoc.SelectSingleNode("/RfpProject/DeviceOptionTab/DataFlashPWD");
            if (dataFlashPWDNode != null)
            {
                ProjectData.Instance.DeviceOptionTab.DataFlashPWD = dataFlashPWDNode.InnerText;
            }
            else
            {
                ProjectData.Instance.DeviceOptionTab.DataFlashPWD = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF";
            }

            XmlNode setDisableSerialProgramNode = xlmDoc.SelectSingleNode("/RfpProject/DeviceOptionTab/SetDisableSerialProgram");
            // Reset to false, then overridden by a valid bool.
            ProjectData.Instance.DeviceOptionTab.SetDisableSerialProgram = false;
            if (setDisableSerialProgramNode != null)
            {
                bool tmp;
                if (bool.TryParse(setDisableSerialProgramNode.InnerText, out tmp))
                {
                    ProjectData.Instance.DeviceOptionTab.SetDisableSerialProgram = tmp;
                }
            }

            // security node
            {
                // node is the DeviceOptionTab element, or null when that element is missing.
                // GetNode with a null context returns the default, so every field in this block is
                // reset in that case.
                var deviceOption = ProjectData.Instance.DeviceOptionTab;
                var node = xlmDoc.SelectSingleNode("/RfpProject/DeviceOptionTab");

                // The names here are relative XPath steps evaluated under node, and they must
                // match the element names written by ProjectDataToXML.
                deviceOption.SetSecurity = GetNode<bool>(node, "SetSecurity", false);
                deviceOption.SecurityMode = GetEnumNode<Constants.SecurityModeType>(node, "SecurityMode", Constants.SecurityModeType.Command);

                deviceOption.DisableEraseCmd = GetNode<bool>(node, "DisableEraseCmd", false);
                deviceOption.DisableProgramCmd = GetNode<bool>(node, "DisableProgramCmd", false);
                deviceOption.DisableReadCmd = GetNode<bool>(node, "DisableReadCmd", false);
                deviceOption.DisableBootProgram = GetNode<bool>(node, "DisableBootProgram", false);
                deviceOption.DisableInitCmd = GetNode<bool>(node, "DisableInitCmd", false);
                deviceOption.DisableTestMode = GetNode<bool>(node, "DisableTestMode", false);
                deviceOption.DisableAuthenticationAL2 = GetNode<bool>(node, "DisableAuthenticationAL2", false);
                deviceOption.DisableAuthenticationAL1 = GetNode<bool>(node, "DisableAuthenticationAL1", false);
                deviceOption.DisableLockBootTransition = GetNode<bool>(node, "DisableLockBootTransition", false);
                deviceOption.SetState = GetNode<bool>(node, "SetState", false);
                // Falls back to the SSD member when missing or unknown.
                deviceOption.State = GetEnumNode<Constants.DlmStateType>(node, "State", Constants.DlmStateType.SSD);
                deviceOption.SetDLMKeys = GetNode<bool>(node, "SetDLMKeys", false);

                // The string converter accepts any text, so a present element always wins here,
                // even when empty. Both the plain and the Hex key sets are read regardless of
                // which one was saved.
                deviceOption.KeySECDBG = GetNode<string>(node, "KeySECDBG", "");
                deviceOption.KeyNONSECDBG = GetNode<string>(node, "KeyNONSECDBG", "");
                deviceOption.KeyAL2 = GetNode<string>(node, "KeyAL2", "");
                deviceOption.KeyAL1 = GetNode<string>(node, "KeyAL1", "");
                deviceOption.KeyRMA = GetNode<string>(node, "KeyRMA", "");
                deviceOption.KeySECDBG_Hex = GetNode<string>(node, "KeySECDBGHex", "");
                deviceOption.KeyNONSECDBG_Hex = GetNode<string>(node, "KeyNONSECDBGHex", "");
                deviceOption.KeyRMA_Hex = GetNode<string>(node, "KeyRMAHex", "");

                deviceOption.SetBoundary = GetNode<bool>(node, "SetBoundary", false);
                deviceOption.UseRpdFile = GetNode<bool>(node, "UseRpdFile", false);
                deviceOption.RpdFile = GetNode<string>(node, "RpdFile", "");
                // The boundary values default to 0 and stay 0 when the text is not a valid int.
                deviceOption.BoundaryCFS = GetNode<int>(node, "BoundaryCFS", 0);
                deviceOption.BoundaryCFNSC = GetNode<int>(node, "BoundaryCFNSC", 0);
                deviceOption.BoundaryDFS = GetNode<int>(node, "BoundaryDFS", 0);
                deviceOption.BoundarySRS = GetNode<int>(node, "BoundarySRS", 0);
                deviceOption.BoundarySRNSC = GetNode<int>(node, "BoundarySRNSC", 0);
                deviceOption.BoundaryDSA = GetNode<int>(node, "BoundaryDSA", 0);
                deviceOption.SetAntiRollbackConfig = GetNode<bool>(node, "SetAntiRollbackConfig", false);
                deviceOption.AntiRollbackARCLS = GetNode<string>(node, "AntiRollbackARCLS", "FFFF");
                deviceOption.AntiRollbackARCCS = GetNode<string>(node, "AntiRollbackARCCS", "FFFF");
                deviceOption.SetLockBitOption = GetNode<bool>(node, "SetLockBitOption", false);
                deviceOption.LockBitOption = GetNode<string>(node, "LockBitOption", "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF");
                deviceOption.SetOemRootPublicKey = GetNode<bool>(node, "SetOemRootPublicKey", false);
                // Element name without a digit, matching how ProjectDataToXML saves key 0.
                deviceOption.OemRootPublicKey0 = GetNode<string>(node, "OemRootPublicKey", "");
                deviceOption.OemRootPublicKey1 = GetNode<string>(node, "OemRootPublicKey1", "");
                deviceOption.OemRootPublicKey2 = GetNode<string>(node, "OemRootPublicKey2", "");
                deviceOption.OemRootPublicKey3 = GetNode<string>(node, "OemRootPublicKey3", "");
                deviceOption.OemRootPublicKeyProtect = GetNode<bool>(node, "OemRootPublicKeyProtect",false);
                deviceOption.SetCertificate = GetNode<bool>(node, "SetCertificate", false);
                deviceOption.CertificateVerificationMethod = GetEnumNode<Constants.CertificateVerificationMethodType>(node, "CertificateVerificationMethod", Constants.CertificateVerificationMethodType.Signature);
                deviceOption.CodeCertificateFile = GetNode<string>(node, "CodeCertificateFile", "");
                deviceOption.KeyCertificateFile = GetNode<string>(node, "KeyCertificateFile", "");

                // AW(Access Window Control)
                deviceOption.OperationAW = GetEnumNode<Constants.AccessWindowControlType>(node, "OperationAW", Constants.AccessWindowControlType.Outside);
                // Defaults to false.
                deviceOption.DisableRewritingAW = GetNode<bool>(node, "DisableRewritingAW", false);

                // RP
                deviceOption.SetRP = GetNode<bool>(node, "SetRP", false);
                // -1 is the value used when no range start or end is stored.
                deviceOption.StartRP = GetNode<int>(node, "StartRP", -1);
                deviceOption.EndRP = GetNode<int>(node, "EndRP", -1);
                deviceOption.DisableRewritingRP = GetNode<bool>(node, "DisableRewritingRP", false);

                deviceOption.SetExtraOption = GetNode<bool>(node, "SetExtraOption", false);
                deviceOption.ExtraOption = GetNode<string>(node, "ExtraOption", "");
                deviceOption.ExtraOptionProtect = GetNode<bool>(node, "ExtraOptionProtect", false);
                deviceOption.SetBTBLS = GetNode<bool>(node, "SetBTBLS", false);
                deviceOption.BTBLS = GetNode<string>(node, "BTBLS", "0F");
                // Unlike every other flag in this block, BTBLSProtect defaults to true.
                deviceOption.BTBLSProtect = GetNode<bool>(node, "BTBLSProtect", true);
                deviceOption.SetCpuFlags = GetNode<bool>(node, "SetCpuFlags", false);   
                // The element names differ from the property names and match the ones
                // ProjectDataToXML writes.
                deviceOption.CpuFlagChangeMasterCpuFrom0To1 = GetNode<bool>(node, "CpuChangeMaster", false);   
                deviceOption.CpuFlagDisableSecurityExtensionForCpu1 = GetNode<bool>(node, "CpuDisableSecurityExtension", false); 
                deviceOption.SetSipFlash = GetNode<bool>(node, "SetSipFlash", false);
                deviceOption.SipFlashOtpArray = GetNode<string>(node, "SipFlashOtpArray", "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF");
                deviceOption.SipFlashStatusReg = GetNode<string>(node, "SipFlashStatusReg", "00");
                deviceOption.SipFlashPMR = GetNode<string>(node, "SipFlashPMR", "FF");
            }

            // Connect Setting
            ProjectData.Instance.ConnectOptionTab.Tool = GetEnumNode<Constants.ToolType>(xlmDoc, "/RfpProject/ConnectOptionTab/Tool", Constants.ToolType.COMMTYPE_E1);

            //// ToolNum
            XmlNode modelNode = xlmDoc.SelectSingleNode("/RfpProject/ConnectOptionTab/ToolNum");
            // Raw text, or an empty string when absent.
            if (modelNode != null)
            {
                ProjectData.Instance.ConnectOptionTab.ToolNum = modelNode.InnerText;
            }
            else
            {
                ProjectData.Instance.ConnectOptionTab.ToolNum = "";
            }

            //// ToolPower
            XmlNode powerNode = xlmDoc.SelectSingleNode("/RfpProject/ConnectOptionTab/ToolPower");
            // Reset to 0, then overridden only by a parsable value.
            ProjectData.Instance.ConnectOptionTab.ToolPower = 0;
            if (powerNode != null)
            {
                uint tmp;
                // Strips the Power_ prefix, so Power_5 parses as 5; a plain 5 parses as well.
                if (uint.TryParse(powerNode.InnerText.Replace("Power_", ""), out tmp))
                {
                    ProjectData.Instance.ConnectOptionTab.ToolPower = tmp;
                }
            }

            ProjectData.Instance.ConnectOptionTab.ToolConnectMode = GetEnumNode<Constants.ToolConnectModeType>(xlmDoc, "/RfpProject/ConnectOptionTab/ToolConnectMode", Constants.ToolConnectModeType.RFPSet);

            //// ToolConnectPinOut
            XmlNode connectPinOutNode = xlmDoc.SelectSingleNode("/RfpProject/ConnectOptionTab/ToolConnectPinOut");
            // byte.TryParse rejects negative text and anything above 255, so those keep 0.
            ProjectData.Instance.ConnectOptionTab.ToolConnectPinOut = 0;
            if (connectPinOutNode != null)
            {
                byte tmp;
                if (byte.TryParse(connectPinOutNode.InnerText, out tmp))
                {
                    ProjectData.Instance.ConnectOptionTab.ToolConnectPinOut = tmp;
                }
            }

            //// ToolConnectPinLvl
            XmlNode connectPinLvlNode = xlmDoc.SelectSingleNode("/RfpProject/ConnectOptionTab/ToolConnectPinLvl");
            // Same byte parsing rule, with 0 as the fallback.
            ProjectData.Instance.ConnectOptionTab.ToolConnectPinLvl = 0;
            if (connectPinLvlNode != null)
            {
                byte tmp;
                if (byte.TryParse(connectPinLvlNode.InnerText, out tmp))
                {
                    ProjectData.Instance.ConnectOptionTab.ToolConnectPinLvl = tmp;
                }
            }

            // Falls back to the Low member.
            ProjectData.Instance.ConnectOptionTab.ToolDisconnectReset = GetEnumNode<Constants.ResetPinLvlType>(xlmDoc, "/RfpProject/ConnectOptionTab/ToolDisconnectReset",Constants.ResetPinLvlType.Low);

            //// ToolResetSignalFlag
            const uint DEFAULT_RESET_SIGNAL_FLAG = 0x09000000;
            XmlNode resetSignalFlagNode = xlmDoc.SelectSingleNode("/RfpProject/ConnectOptionTab/ToolResetSignalFlag");
            // The default is assigned first, and the try below overwrites it only when ParseHex
            // returns without throwing.
            ProjectData.Instance.ConnectOptionTab.ToolResetSignalFlag = DEFAULT_RESET_SIGNAL_FLAG;
            if (resetSignalFlagNode != null)
            {
                try
                {
                    // Any parse exception is swallowed, which keeps the default.
                    ProjectData.Instance.ConnectOptionTab.ToolResetSignalFlag = Utility.ParseHex(resetSignalFlagNode.InnerText);
                }
                catch
                {
                }
            }

            // Falls back to the UART2 interface member.
            ProjectData.Instance.ConnectOptionTab.ToolInterface = GetEnumNode<Constants.ToolInterfaceType>(xlmDoc, "/RfpProject/ConnectOptionTab/ToolInterface", Constants.ToolInterfaceType.IFTYPE_UART2);

            //// ToolSpeed
            XmlNode speedNode = xlmDoc.SelectSingleNode("/RfpProject/ConnectOptionTab/ToolSpeed");
            // Reset to 9600, then overridden by a valid uint.
            ProjectData.Instance.ConnectOptionTab.ToolSpeed = 9600;
            if (speedNode != null)
            {
                uint tmp;
                if (uint.TryParse(speedNode.InnerText, out tmp))
                {
                    ProjectData.Instance.ConnectOptionTab.ToolSpeed = tmp;
                }
            }

            //// ToolWideVoltage
            XmlNode wideNode = xlmDoc.SelectSingleNode("/RfpProject/ConnectOptionTab/ToolWideVoltage");
            // Reset to false, then overridden by a valid bool.
            ProjectData.Instance.ConnectOptionTab.ToolWideVoltage = false;
            if (wideNode != null)
            {
                bool tmp;
                if (bool.TryParse(wideNode.InnerText, out tmp))
                {
                    ProjectData.Instance.ConnectOptionTab.ToolWideVoltage = tmp;
                }
            }

            //// MainClock
            XmlNode mainClockNode = xlmDoc.SelectSingleNode("/RfpProject/ConnectOptionTab/MainClock");
            // Reset to 0, then overridden by a valid uint.
            ProjectData.Instance.ConnectOptionTab.MainClock = 0;
            if (mainClockNode != null)
            {
                uint tmp;
                if (uint.TryParse(mainClockNode.InnerText, out tmp))
                {
                    ProjectData.Instance.ConnectOptionTab.MainClock = tmp;
                }
            }

            //// Authenticate mode
            ProjectData.Instance.ConnectOptionTab.AutoAuthen = GetNode<bool>(xlmDoc, "/RfpProject/ConnectOptionTab/AutoAuthen", false);
            // Absolute XPath paths evaluated on the whole document; each absent string becomes
            // empty.
            ProjectData.Instance.ConnectOptionTab.IdCodeAuthen = GetNode<string>(xlmDoc, "/RfpProject/ConnectOptionTab/IdCodeAuthen", "");
            ProjectData.Instance.ConnectOptionTab.CodeFlashPWDAuthen = GetNode<string>(xlmDoc, "/RfpProject/ConnectOptionTab/CodeFlashPWDAuthen", "");
            ProjectData.Instance.ConnectOptionTab.DataFlashPWDAuthen = GetNode<string>(xlmDoc, "/RfpProject/ConnectOptionTab/DataFlashPWDAuthen", "");

            //// click to select ID codes
            ProjectData.Instance.ConnectOptionTab.RHID_OcdIdEnable = GetNode<bool>(xlmDoc, "/RfpProject/ConnectOptionTab/RHID_OcdIdEnable", false);
            // Read for every device, even though they are saved only under the on-chip-debugging
            // condition; an absent flag loads as false.
            ProjectData.Instance.ConnectOptionTab.RHID_CustomerIdEnable = GetNode<bool>(xlmDoc, "/RfpProject/ConnectOptionTab/RHID_CustomerIdEnable", false);
            ProjectData.Instance.ConnectOptionTab.RHID_CustomerIdBEnable = GetNode<bool>(xlmDoc, "/RfpProject/ConnectOptionTab/RHID_CustomerIdBEnable", false);
            ProjectData.Instance.ConnectOptionTab.RHID_CustomerIdCEnable = GetNode<bool>(xlmDoc, "/RfpProject/ConnectOptionTab/RHID_CustomerIdCEnable", false);
            ProjectData.Instance.ConnectOptionTab.RHID_DataFlashIdEnable = GetNode<bool>(xlmDoc, "/RfpProject/ConnectOptionTab/RHID_DataFlashIdEnable", false);
            ProjectData.Instance.ConnectOptionTab.RHID_CTestIdEnable = GetNode<bool>(xlmDoc, "/RfpProject/ConnectOptionTab/RHID_CTestIdEnable", false);
            ProjectData.Instance.ConnectOptionTab.RHID_RHSIFIdEnable = GetNode<bool>(xlmDoc, "/RfpProject/ConnectOptionTab/RHID_RHSIFIdEnable", false);

            //// set ID codes
            ProjectData.Instance.ConnectOptionTab.RHID_OcdId = GetNode<string>(xlmDoc, "/RfpProject/ConnectOptionTab/RHID_OcdId", "");
            // Absent IDs become empty strings.
            ProjectData.Instance.ConnectOptionTab.RHID_CustomerId = GetNode<string>(xlmDoc, "/RfpProject/ConnectOptionTab/RHID_CustomerId", "");
            ProjectData.Instance.ConnectOptionTab.RHID_CustomerIdB = GetNode<string>(xlmDoc, "/RfpProject/ConnectOptionTab/RHID_CustomerIdB", "");
            ProjectData.Instance.ConnectOptionTab.RHID_CustomerIdC = GetNode<string>(xlmDoc, "/RfpProject/ConnectOptionTab/RHID_CustomerIdC", "");
            ProjectData.Instance.ConnectOptionTab.RHID_DataFlashId = GetNode<string>(xlmDoc, "/RfpProject/ConnectOptionTab/RHID_DataFlashId", "");
            ProjectData.Instance.ConnectOptionTab.RHID_CTestId = GetNode<string>(xlmDoc, "/RfpProject/ConnectOptionTab/RHID_CTestId", "");
            ProjectData.Instance.ConnectOptionTab.RHID_RHSIFId = GetNode<string>(xlmDoc, "/RfpProject/ConnectOptionTab/RHID_RHSIFId", "");

            //// SVR mode
            ProjectData.Instance.ConnectOptionTab.SVRMode = GetEnumNode<Constants.SVRModeType>(xlmDoc, "/RfpProject/ConnectOptionTab/SVR", Constants.SVRModeType.UseFile);
            // Read for every device even though they are saved only for trust-zone devices or when
            // forced.
            ProjectData.Instance.ConnectOptionTab.AuthKeySECDBG = GetNode<string>(xlmDoc, "/RfpProject/ConnectOptionTab/AuthKeySECDBG", "");
            ProjectData.Instance.ConnectOptionTab.AuthKeyNONSECDBG = GetNode<string>(xlmDoc, "/RfpProject/ConnectOptionTab/AuthKeyNONSECDBG", "");
            ProjectData.Instance.ConnectOptionTab.AuthKeyRMA = GetNode<string>(xlmDoc, "/RfpProject/ConnectOptionTab/AuthKeyRMA", "");
            ProjectData.Instance.ConnectOptionTab.AuthKeyAL2 = GetNode<string>(xlmDoc, "/RfpProject/ConnectOptionTab/AuthKeyAL2", "");
            ProjectData.Instance.ConnectOptionTab.AuthKeyAL1 = GetNode<string>(xlmDoc, "/RfpProject/ConnectOptionTab/AuthKeyAL1", "");
            // Uses GetNode, so the enum's type converter parses the name; failure keeps None.
            ProjectData.Instance.ConnectOptionTab.SetAuthenticationLevel = GetNode<Constants.SetAuthenticationLevelType>(xlmDoc, "/RfpProject/ConnectOptionTab/SetAuthenticationLevel", Constants.SetAuthenticationLevelType.None);

            // Unique Code
            ProjectData.Instance.UniqueCodeTab.Initialize();
            {
                // Initialize sets the defaults first. TryGetNode then changes a field only when
                // its element exists and converts, and a missing UniqueCodeTab leaves all of them
                // at their Initialize values.
                var uniqueCode = ProjectData.Instance.UniqueCodeTab;
                var node = xlmDoc.SelectSingleNode("/RfpProject/UniqueCodeTab");

                // These are passed by ref, so each target must be a field or variable, not a
                // property.
                TryGetNode(node, "Enable", ref uniqueCode.Enable);
                TryGetNode(node, "CodeFile", ref uniqueCode.CodeFile);
                TryGetNode(node, "AllData", ref uniqueCode.AllData);
                TryGetNode(node, "NextIndex", ref uniqueCode.NextIndex);
                TryGetNode(node, "EndIndex", ref uniqueCode.EndIndex);
                TryGetNode(node, "Overwrite", ref uniqueCode.Overwrite);
            }

            // User Key
            XmlNode userKeyTabNode = xlmDoc.SelectSingleNode("/RfpProject/UserKeyTab");
            // UserKeyTab is only read here; ProjectDataToXML never writes it. Enabled key files
            // are merged into ProgramFiles as KEY entries, so a later save stores them as
            // ProgramFiles items with Type KEY.
            bool bEnableKey = false;
            TryGetNode(userKeyTabNode, "Enable", ref bEnableKey);

            if (bEnableKey)
            {
                XmlNodeList fileList = userKeyTabNode?.SelectNodes("Files/File");
                if (fileList != null)
                {
                    foreach (XmlNode node in fileList)
                    {
                        // The try covers one file: a missing Address attribute or text that
                        // ParseHex rejects skips only that entry.
                        try
                        {
                            ProjectData.Instance.OperationTab.ProgramFiles.Add(new ProjectData.ProgramFileInfo()
                            {
                                FilePath = node.InnerText,
                                Address = Utility.ParseHex(node.Attributes["Address"].InnerText),
                                FileType = RfpFileType.KEY,
                            });
                        }
                        catch
                        {
                        }
                    }
                }
            }

            // Setting for external memory
            ProjectData.Instance.ExternalMemoryTab.Initialize();
            {
                // Initialize resets the tab first, so a file without this section loads the
                // defaults.
                var externalMemory = ProjectData.Instance.ExternalMemoryTab;
                var node = xlmDoc.SelectSingleNode("/RfpProject/ExternalMemoryTab");

                if (node != null)
                {
                    externalMemory.EnableExternalMemoryOperation = GetNode<bool>(node, "EnableExternalMemoryOperation", false);
                    externalMemory.SelectedTargetName = GetNode<string>(node, "SelectedTargetName", "");
                }

            }

            // Reached only when no check above returned early.
            ProjectData.Instance.IsLoaded = true;
            return LoadResult.OK;
        }

        /// <summary>
        /// Generic TryParse
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="input"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private static bool GenericTryParse<T>(string input, ref T result)
        {
            // Converts with the TypeConverter registered for T: strings pass through unchanged,
            // bools accept True or False, and enums accept member names. Any exception returns
            // false. result is assigned only after a conversion succeeds, so on failure the
            // caller's value stays unchanged.
            try
            {
                var converter = TypeDescriptor.GetConverter(typeof(T));
                result = (T)converter.ConvertFromString(input);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Retrieves a node from an Xml document，returns the value of the node.
        /// </summary>
        /// <typeparam name="T">anytype</typeparam>
        /// <param name="document">the Xml document</param>
        /// <param name="nodeName">name of the node to search for</param>
        /// <param name="initialValue">a initial value for this function(and will be the return value unless the value of the node is valid)</param>
        /// <returns></returns>
        private static T GetNode<T>(XmlNode document, string nodeName, T initialValue)
        {
            // nodeName is an XPath expression: absolute paths work against the document, and bare
            // names work under an element node. A null document, a missing node or text that fails
            // conversion all return initialValue.
            T result = initialValue;

            XmlNode node = document?.SelectSingleNode(nodeName);
            if (node != null)
            {
                string strValue = node.InnerText;
                T tryResult = default(T);
                if (GenericTryParse<T>(strValue, ref tryResult))
                {
                    result = tryResult;
                }
            }

            return result;
        }

        /// <summary>
        /// Retrieves a node from an Xml document，out the value of the node.
        /// </summary>
        /// <typeparam name="T">anytype</typeparam>
        /// <param name="document">the Xml document</param>
        /// <param name="nodeName">name of the node to search for</param>
        /// <param name="value">value of the node (not changed if node does not exist)</param>
        /// <returns></returns>
        private static void TryGetNode<T>(XmlNode document, string nodeName, ref T value)
        {
            // Unlike GetNode there is no default to supply: a missing node or failed conversion
            // leaves value unchanged, so the caller sets defaults beforehand.
            XmlNode node = document?.SelectSingleNode(nodeName);

            if (node != null)
            {
                GenericTryParse<T>(node.InnerText, ref value);
            }
        }

        /// <summary>
        /// Retrieves a node enum from an Xml document，returns the value of the node.
        /// </summary>
        /// <typeparam name="TEnum">anytype</typeparam>
        /// <param name="document">the Xml document</param>
        /// <param name="nodeName">name of the node to search for</param>
        /// <param name="initialValue">a initial value for this function(and will be the return value unless the value of the node is valid)</param>
        /// <returns></returns>
        private static TEnum GetEnumNode<TEnum>(XmlNode document, string nodeName, TEnum initialValue) where TEnum : struct
        {
            // Uses the TryConvertToEnum extension instead of the TypeConverter path. initialValue
            // is returned when document or node is null or the conversion reports failure.
            var result = initialValue;

            XmlNode node = document?.SelectSingleNode(nodeName);
            TEnum newResult;
            if ( (node != null) && node.InnerText.TryConvertToEnum(out newResult) )
            {
                result = newResult;
            }

            return result;
        }

        /// <summary>
        /// Results returned by LoadProjectFile: ReadError comes only from a failed Load, FileError
        /// from a structural check, VersionError from a newer file stamp or a failed device lookup,
        /// and ConvertError only from the legacy fill flag check.
        /// </summary>
        public enum LoadResult
        {
            OK = 0,        // success
            ReadError,     // cannot read file
            FileError,     // not an project file,file path not exist or invalid file
            VersionError,  // Not supported version
            ConvertError,  // depreciated data value
        }
    }
}
