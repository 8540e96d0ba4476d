/*
 * Finds, decodes and parses a device parameter description for a numeric id, then converts raw
 * parameter digits to display values and back. The id constructor builds a file mask, collects
 * candidates from embedded resources and from configured directories into one list keyed by
 * revision, and keeps the highest key as the file. Open resets all parsed state and calls ReadMcg,
 * which passes every line through SetSectionName and hands it to the parser for the current
 * section. These parsers fill parSet, groupList, the language and Pfile lists and a running
 * checksum that Open compares with the one stored in the file. Digits2Value and Value2Digits use
 * the min, max, offset, factor, flags and valid digits stored per parameter, so they return false
 * until Open or CreateDummyParameter has filled parSet.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using System.Windows.Forms;
using System.Globalization;
using System.Collections.Generic;

namespace CYBERA
{
    public class PD32MCG
    {
        /// <summary>
        /// Prefix of the embedded resource names; ReadMcg uses it to tell an embedded file from a
        /// disk path, and McgFile strips it for display.
        /// </summary>
        readonly string RES_MCG_NAMESPACE = "CYBERA.Resources.MCG.";
        /// <summary>
        /// Prefixes of the per-language name, group and help sections; ReadMcg appends a name from
        /// languageList and a closing bracket to pick the one section of each kind that it parses.
        /// </summary>
        private readonly string SECT_PNAMEN = "[Pnamen_";
        private readonly string SECT_PGRP = "[PGrp_";
        private readonly string SECT_HELP = "[Hilfe_";
        /// <summary>
        /// Folders relative to a base three levels above the application directory, read and
        /// written only by Encrypt.
        /// </summary>
        private static readonly string ORIGIN_MCG = Path.Combine("MCG-Resources", "Mcg-Origin");
        private static readonly string CRYPTED_MCG = Path.Combine("MCG-Resources", "Mcg-Crypted");
        /// <summary>
        /// Byte shift: EncryptMcg adds it to every byte, while DecryptMcg and the resource path of
        /// ReadMcg subtract it, all wrapping modulo 256, so 0xF0 becomes 0x70 and back.
        /// </summary>
        private const byte CRYPT_KEY = 0x80;

        private Settings settings;
        private string mcgFile;
        /// <summary>
        /// Current section header as set by SetSectionName: "SOF" before the first header, "" after
        /// a blank line and "EOF" after a second blank line in a row; sectionLine counts the
        /// non-empty, non-header lines since the last header or blank line.
        /// </summary>
        private string actSection;
        private int sectionLine;
        /// <summary>
        /// Wildcard pattern built by the id constructor; its first eight and last five characters
        /// also serve as prefix and suffix when matching embedded resources.
        /// </summary>
        private string fileMask;
        /// <summary>
        /// InternalMcgInfo lists resources only when this is MCG_INFO and then resets it to NUL.
        /// </summary>
        private MCG_MODE mcgMode;

        private string deviceName;
        public string DeviceName { get { return deviceName; } }
        /// <summary>
        /// Device data from the [Geraet] section, filled by ParseDeviceInfo; InternalMcgInfo reads
        /// deviceID and firmwareID after each file.
        /// </summary>
        public int deviceID;
        public int firmwareID;
        public int noOfParameter;
        public int noOfStrings;
        private string protocol;

        /// <summary>
        /// Full header of the language section chosen for names, help and groups; null until the
        /// first header of that kind is met during a read, and reset to null by Open.
        /// </summary>
        private string languageSect;
        private string helpSect;
        private string grpSect;
        
        /// <summary>
        /// Embedded resources are shown without the namespace prefix; a file found on disk keeps
        /// its full path.
        /// </summary>
        public string McgFile { get { return mcgFile.Replace(RES_MCG_NAMESPACE, ""); } }

        /// <summary>
        /// Checksum read as hexadecimal from the [Chck] section.
        /// </summary>
        private uint mcgChksum;
        /// <summary>
        /// Running sum of parameter property fields, reset at the start of every read.
        /// </summary>
        private long calcChksum;
        /// <summary>
        /// Folded from calcChksum when EOF is reached; Open compares it with mcgChksum.
        /// </summary>
        private uint resultChksum;
        /// <summary>
        /// Used to parse offset and factor so they are read with a decimal point whatever the
        /// current culture is.
        /// </summary>
        private IFormatProvider cultureUS = (IFormatProvider)new CultureInfo("en-US");

        /// <summary>
        /// Keys are shifted by one so an entry can sort right next to another: embedded files get
        /// revision times ten plus one, so at equal revision they sort above files on disk, and
        /// CreateDummyParameter puts a group headline at the parameter's key minus one.
        /// </summary>
        private const int INTERNAL_SORT_OFFSET = 1;

        /// <summary>
        /// NUL is the normal load mode; MCG_INFO makes ReadMcg stop at the languages or parameter
        /// header after reading the device data.
        /// </summary>
        public enum MCG_MODE
        {
            NUL,
            MCG_INFO,
            MCG_ENCRYPT,
            MCG_DECRYPT
        }

        /// <summary>
        /// Values are parsed directly from the permission columns of the [Parameter] section;
        /// ConvertMcgPermissions maps them to 16-bit masks.
        /// </summary>
        public enum MCG_PERMISSION
        {
            NO_VIEW = 0,
            READ = 1,
            WRITE = 2
        }

        /// <summary>
        /// Bit masks combined in McgParSet.flags and tested with a bitwise and by GetProperties and
        /// GetPropertyString.
        /// </summary>
        public class MCG_FLAG
        {
            public const ushort NUL = 0; // no propertie
            public const ushort TEXT = 4; // is enum
            public const ushort SIGNED = 16; // pos and neg number
            public const ushort RECIPROC = 32; // convert digits
            public const ushort MEASURE = 256; // with property measure button
            public const ushort SAVE = 512; // with property save button
            public const ushort FAILURE = 1024; // failure can be read
        }

        /// <summary>
        /// One parameter as assembled from the name, help, enum and property sections; parId is
        /// module times 1000 plus address, and enumList maps raw values to texts for TEXT
        /// parameters.
        /// </summary>
        public class McgParSet
        {
            public int parId = 0;
            public int parMod = 0;
            public int parAdr = 0;
            public uint digits = 0;
            public double value = 0d;
            public DType dataType;
            public string name = "";
            public string help = "";
            public int minValue = 0;
            public uint maxValue = 0;
            public double offset = 0.0;
            public double factor = 0.0;
            public ushort flags = 0;
            public string unit = "";
            public int validDigits = 0;
            public PD32MCG.MCG_PERMISSION permission = MCG_PERMISSION.NO_VIEW;
            public USERLEVEL_E userLevel;
            public SortedList<int, string> enumList = new SortedList<int, string>();

            public McgParSet()
            {

            }

            /// <summary>
            /// Sets only module, address, raw digits and flags; every other field keeps its
            /// default, including a factor of 0.
            /// </summary>
            public McgParSet(int mod, int adr, uint dig, ushort flg)
            {
                parMod = mod;
                parAdr = adr;
                digits = dig;
                flags = flg;
            }
        }

        // all parameter of this mcg
        public SortedList<int, McgParSet> parSet = new SortedList<int, McgParSet>();
        /// <summary>
        /// Group titles keyed by module times 1000 minus one, so in a list keyed by parameter
        /// number a title sorts just before the module's parameters; module 3 gives 2999, ahead of
        /// 3000 and above.
        /// </summary>
        public SortedList<int, string> groupList = new SortedList<int, string>();

        //-----------------------
        List<string> languageList = new List<string>();
        /// <summary>
        /// Lines of the [Pfile] section in file order; languageList likewise holds the [Sprachen]
        /// lines, whose order decides which language a langIdx selects.
        /// </summary>
        List<string> pfileList = new List<string>();
        

        /// <summary>
        /// Picks the newest file for a numeric id. mcgId divided by 100 gives the eight-digit
        /// prefix: for 123456789 the mask is "01234567??a.mcg" at production user level or above,
        /// otherwise it ends in "u.mcg". mcgFile stays null when nothing matches, which makes Open
        /// fail.
        /// </summary>
        public PD32MCG(uint mcgId)
        {
            settings = Settings.Instance;

            string resMcgAssembly = RES_MCG_NAMESPACE;

            if (settings.UserLevel >= USERLEVEL_E.UL_PRODUCTION)
                fileMask = string.Format("{0}??a.mcg", (mcgId / 100).ToString("D8"));
            else
                fileMask = string.Format("{0}??u.mcg", (mcgId / 100).ToString("D8"));

            // Used only for the log message below; for 123456789 they are 123 and 4567.
            uint deviceId = (uint)mcgId / (1000 * 1000);
            uint firmwareId = ((uint)mcgId / 100) % (10000);

            SortedList<int, string> mcgSorted = new SortedList<int, string>();
            mcgFile = null;

            // search for internal MCG
            Serilog.Log.Information("search MCG for:" + fileMask);
            // Both searches add to one list keyed by revision and keep a key that is already
            // present, so within one source the first file found for a revision wins; embedded
            // keys end in 1, disk keys in 0.
            SearchInternalMcg(fileMask, resMcgAssembly, ref mcgSorted);

            // search for external MCG
            SearchExternalMcg(settings.McgPathList(), ref mcgSorted);

            // get newest mcg
            if (mcgSorted.Count > 0)
            {
                // SortedList keeps its keys ascending, so the last entry has the highest revision,
                // and at equal revision the embedded file wins by its extra one.
                mcgFile = mcgSorted.Last().Value;
                Serilog.Log.Information("-> found: " + mcgFile);
            }
            else
            {
                Serilog.Log.Information("no configuration file found for \n"+ 
                    string.Format("Device: {0}\nFirmware: {1} \n", deviceId, firmwareId));
            }
        }

        /// <summary>
        /// mcgFile stays null here, so Open on such an instance reports an import error.
        /// </summary>
        public PD32MCG(MCG_MODE mode)
        {
            mcgMode = mode;
        }

        /// <summary>
        /// Fills the list and the parameter set from a parameter block instead of a file. Every
        /// entry becomes a writable U32 with factor 1, offset 0, the full unsigned range and ten
        /// valid digits, so Digits2Value shows the raw number. When the module differs from the
        /// previous entry, a headline is inserted at the entry's key minus one; because
        /// SortedList.Add rejects duplicate keys, the block must leave that key free. groupList
        /// stays empty.
        /// </summary>
        public void CreateDummyParameter(ref SortedList<int, Form_DevicePanel_PD32.McgList> mcgList, SortedList<int, PD32Protocol.ParaStruct> parBlock)
        {
            mcgList.Clear();
            parSet.Clear();
            groupList.Clear();

            // Starts at -1 so the first entry gets a headline unless its module is -1.
            int group = -1;

            foreach (var kv in parBlock)// <int,PD32Protocol.ParaStruct>
            {
                if (group != kv.Value.parMod)
                {
                    // create a group headline
                    mcgList.Add(kv.Key - INTERNAL_SORT_OFFSET, new Form_DevicePanel_PD32.McgList((int)kv.Value.parMod, 0, string.Format("Group {0}", kv.Value.parMod), DType.GroupHeadline, MCG_PERMISSION.READ, false));
                    group = kv.Value.parMod;
                }

                // The block key serves as parameter id, so parSet and mcgList share keys.
                mcgList.Add(kv.Key, new Form_DevicePanel_PD32.McgList((int)kv.Value.parMod, (int)kv.Value.parAdr, kv.Value.description, DType.U32, MCG_PERMISSION.WRITE, false));

                // create a parameter dummy
                McgParSet m = new McgParSet();
                m.parId = kv.Key;
                m.parMod = kv.Value.parMod;
                m.parAdr = kv.Value.parAdr;
                m.name = kv.Value.description;
                m.dataType = DType.U32;
                m.minValue = 0;
                m.maxValue = uint.MaxValue;
                m.offset = 0.0;
                m.factor = 1.0;
                m.flags = 0;
                m.unit = "";
                m.validDigits = 10;
                m.permission = MCG_PERMISSION.WRITE;

                // add a parameter
                parSet.Add(kv.Key, m);
            }
        }
        /// <summary>
        /// Lists every embedded file as a row of file name, device id, firmware id and device name,
        /// with a header row that is sorted along with the rows. Each file is read in MCG_INFO
        /// mode, which stops at the language or parameter header; files whose read fails are left
        /// out. Works only on an instance in MCG_INFO mode and then sets the mode to NUL, so a
        /// second call returns an empty list.
        /// </summary>
        public void InternalMcgInfo(out List<string> s)
        {
            s = new List<string>();
            string line = "";

            if (mcgMode == MCG_MODE.MCG_INFO)
            {
                Serilog.Log.Information("internal Search in Resources");
                string[] internalMcgList = Assembly.GetExecutingAssembly().GetManifestResourceNames();

                line = " Filename".PadRight(20) + ",";
                line += "  ID,";
                line += "  FW,";
                line += " DeviceName";
                s.Add(line);

                foreach (string mcg in internalMcgList)
                {
                    if (mcg.StartsWith(RES_MCG_NAMESPACE))
                    {
                        Serilog.Log.Debug("ReadMcg intern: " + mcg);
                        // The id, firmware and name added below are the instance fields filled by
                        // this read.
                        if (ReadMcg(mcg, 1, MCG_MODE.MCG_INFO))
                        {
                            line = mcg.Replace(RES_MCG_NAMESPACE, "").PadRight(20) + ",";
                            line += this.deviceID.ToString().PadLeft(4) + ",";
                            line += this.firmwareID.ToString().PadLeft(4) + ", ";
                            line += deviceName;
                            s.Add(line);
                        }
                    }
                }
                s.Sort();

            }
            mcgMode = MCG_MODE.NUL;

        }
        /// <summary>
        /// Matches embedded names that start with the namespace plus the eight-digit prefix of the
        /// mask and end in its last five characters. The two characters seven from the end are the
        /// revision: a name ending in "12a.mcg" gets key 12 * 10 + 1 = 121. int.Parse throws if
        /// those characters are not digits, and the constructor does not catch it.
        /// </summary>
        private void SearchInternalMcg(string fileMsk, string resNameSpace, ref SortedList<int, string> mcgList)
        {
            Serilog.Log.Information("SearchInternalMcg: " + resNameSpace);
            string[] internalMcgList = Assembly.GetExecutingAssembly().GetManifestResourceNames();

            string deviceMask = resNameSpace + fileMsk.Substring(0, 8);
            string typeMask = fileMsk.Substring(fileMsk.Length - 5, 5);

            foreach (string mcg in internalMcgList)
            {
                if (mcg.StartsWith(deviceMask) && mcg.EndsWith(typeMask))
                {
                    var revision = int.Parse(mcg.Substring(mcg.Length - 7, 2)) * 10 + INTERNAL_SORT_OFFSET;
                    if (!mcgList.ContainsKey(revision))
                    {
                        mcgList.Add(revision, mcg);
                        Serilog.Log.Debug("intern MCG: " + mcg);
                    }
                }
            }
        }

        /// <summary>
        /// Searches each configured directory tree in turn; an exception from one path, such as a
        /// missing directory or a non-numeric revision, is logged, what was found so far is kept
        /// and the next path is tried.
        /// </summary>
        private void SearchExternalMcg(List<string> pathList, ref SortedList<int, string> mcgList)
        {
            Serilog.Log.Information("SearchExternalMcg: " + string.Join(", ", pathList.ToArray()));
            foreach (string path in pathList)
            {
                try
                {
                    ProcessMcgDirectory(path, ref mcgList);
                }
                catch (Exception ex)
                {
                    Serilog.Log.Error("PD16MCG: Exception:" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Matches files with the mask, where each ? stands for one character, then descends into
        /// subdirectories. The revision comes from the same two characters as for embedded names
        /// but without the extra one, so a name ending in "51a.mcg" gives 510. Subdirectories whose
        /// full path contains a dot are not entered.
        /// </summary>
        private void ProcessMcgDirectory(string dir, ref SortedList<int, string> mcgList)
        {
            string[] files = Directory.GetFiles(dir, fileMask);

            foreach (string file in files)
            {
                //D3_600_04_51aa.mcg
                var revision = int.Parse(file.Substring(file.Length - 7, 2)) * 10;
                if (!mcgList.ContainsKey(revision))
                {
                    mcgList.Add(revision, file);
                    Serilog.Log.Debug("extern MCG: " + file);
                }
            }

            foreach (var subDir in Directory.GetDirectories(dir))
            {
                if (!subDir.Contains("."))
                    ProcessMcgDirectory(subDir, ref mcgList);
            }
        }

        //this can be used for Encrypt/Decrypt of MCG files with selected key
        public void Encrypt()
        {
            // Both folders are resolved from three levels above the application base directory;
            // after a yes in the question dialog, every file in the origin folder is shifted into
            // a file of the same name in the encrypted folder.
            string originPath = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ORIGIN_MCG));
            string cryptedPath = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", CRYPTED_MCG));

            if(TalmeroMessageBox.Show("Do you want to encode MCG files\n" + originPath + "\nto\n" + cryptedPath, "MCG Encoder", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                foreach (string file in Directory.GetFiles(originPath))
                {
                    EncryptMcg(file, cryptedPath, CRYPT_KEY);
                }
            }
        }

        /// <summary>
        /// Copies inputFile into outputPath under the same file name, adding skey to each byte; the
        /// byte cast keeps the low eight bits, so 0x41 with 0x80 gives 0xC1. An existing output
        /// file is overwritten. Errors while copying show a message box instead of propagating,
        /// while errors opening either stream are thrown before the try block.
        /// </summary>
        public void EncryptMcg(string inputFile, string outputPath, byte skey)
        {
            string outputFile = Path.Combine(outputPath, Path.GetFileName(inputFile));
            FileStream encrypted = new FileStream(outputFile, FileMode.Create);
            FileStream input = new FileStream(inputFile, FileMode.Open);

            Serilog.Log.Debug("Encrypt-MCG:" + inputFile + " -> " + outputFile);

            try
            {
                int inputByte;
                while ((inputByte = input.ReadByte()) != -1)
                {
                    encrypted.WriteByte((byte)(inputByte + skey));
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "encrypt");
            }
            finally
            {
                input.Close();
                input.Dispose();
                encrypted.Close();
                encrypted.Dispose();
            }
        }

        /// <summary>
        /// Reverse of EncryptMcg: subtracts skey from each byte, so 0xC1 with 0x80 gives back 0x41,
        /// and a difference below zero wraps, 0x70 giving 0xF0. The input is opened read-only with
        /// shared read access; outputFile is created or overwritten.
        /// </summary>
        public void DecryptMcg(string inputFile, string outputFile, byte skey)
        {
            FileStream encrypted = new FileStream(inputFile, FileMode.Open, FileAccess.Read, FileShare.Read);
            FileStream decryptedOutput = new FileStream(outputFile, FileMode.Create);

            try
            {
                int rnd;
                while ((rnd = encrypted.ReadByte()) != -1)
                {
                    decryptedOutput.WriteByte((byte)(rnd - skey));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "Decrypt");
            }
            finally
            {
                encrypted.Close();
                encrypted.Dispose();
                decryptedOutput.Close();
                decryptedOutput.Dispose();
            }
        }


        /// <summary>
        /// Clears every result of a previous read, including the chosen language sections, so a
        /// later call with another mcgLangIdx selects anew, then reads mcgFile. Returns true only
        /// when the read succeeds, the computed checksum equals the one from [Chck] and at least
        /// one parameter was loaded. A checksum mismatch has its own message; every other failure,
        /// including a missing file, gives the import error.
        /// </summary>
        public bool Open(int mcgLangIdx, out string errMsg)
        {
            parSet.Clear();
            languageSect = helpSect = grpSect = null;
            languageList.Clear(); pfileList.Clear(); groupList.Clear();
            errMsg = string.Empty;

            if (mcgFile != null && ReadMcg(mcgFile, mcgLangIdx, MCG_MODE.NUL))
            {
                // resultChksum is assigned only when the read reaches EOF; otherwise the value
                // from an earlier read, or 0, is compared.
                if (mcgChksum != resultChksum)
                {
                    errMsg = "MCG checksum error: " + mcgFile;
                    Serilog.Log.Error(errMsg);
                    return false;

                }
                else if (parSet.Count > 0)
                {
                    Serilog.Log.Information(String.Format("MCG: {0} Parameter loaded", parSet.Count));
                    return true;
                }
            }

            errMsg = string.Format("MCG import error");
            Serilog.Log.Error(errMsg);
            return false;
        }

        /// <summary>
        /// Loads the lines and runs them through a section state machine: SetSectionName updates
        /// actSection and sectionLine, then the line goes to the parser of that section, with
        /// sectionLine 0 for the header itself, which each parser skips. Embedded resources are
        /// decoded by subtracting CRYPT_KEY and split on CRLF; files on disk are read as plain
        /// Windows-1252 text. Any exception from a parser, such as a bad number or a duplicate
        /// parameter, ends the read with false, and data parsed so far remains.
        /// </summary>
        private bool ReadMcg(string fileName, int langIdx = 1, MCG_MODE mode = MCG_MODE.NUL)
        {
            string[] lines = new string[1];

            try
            {

                if (fileName.StartsWith(RES_MCG_NAMESPACE))
                {
                    Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(fileName);
                    int rnd;
                    List<byte> databuff = new List<byte>();

                    while ((rnd = stream.ReadByte()) != -1)
                    {
                        databuff.Add((byte)(rnd - CRYPT_KEY));
                    }

                    byte[] arr = databuff.ToArray();
                    lines = Encoding.GetEncoding("Windows-1252").GetString(arr, 0, arr.Length).Split(new string[] { "\r\n" }, StringSplitOptions.None);
                }
                else
                {
                    lines = File.ReadAllLines(fileName, Encoding.GetEncoding("Windows-1252"));
                }


                // No parser handles "SOF", so lines before the first header are ignored.
                actSection = "SOF";
                sectionLine = 0;

                calcChksum = 0L;

                foreach (string line in lines)
                {
                    SetSectionName(line);

                    switch (actSection)
                    {
                        case "[Geraet]":
                            ParseDeviceInfo(sectionLine, line);
                            break;
                        case "[Protokoll]":
                            ParseProtokollInfo(sectionLine, line);
                            break;
                        // In info mode the read ends at this header, so later sections are never
                        // parsed.
                        case "[Sprachen]":
                            if (mode == MCG_MODE.MCG_INFO)
                                return true;

                            ParseLanguageParameter(sectionLine, line);
                            break;
                        case "[Parameter]":
                            if (mode == MCG_MODE.MCG_INFO)
                                return true;

                            ParseParameterProperties(sectionLine, line);
                            break;
                        case "[Pfile]":
                            ParsePfile(sectionLine, line);
                            break;
                        case "[Chck]":
                            ParseChck(sectionLine, line);
                            break;
                        // Name, help and group sections exist once per language; only the one
                        // matching languageList[langIdx] is parsed.
                        default:
                            if (actSection.StartsWith(SECT_PNAMEN))
                            {
                                // The target is fixed at the first header of this kind, so
                                // [Sprachen] must come earlier: with languages L0 and L1, langIdx
                                // 1 selects "[Pnamen_L1]" and langIdx 5 falls back to
                                // "[Pnamen_L0]". An empty language list makes the index throw, so
                                // the read returns false.
                                if (languageSect == null)
                                {
                                    if (langIdx >= this.languageList.Count())
                                        langIdx = 0;
                                    languageSect = SECT_PNAMEN + languageList[langIdx] + "]";
                                }

                                if (actSection == languageSect)
                                    ParseParameterName(sectionLine, line);
                            }
                            else if (actSection.StartsWith(SECT_HELP))
                            {
                                // Same selection as for names; langIdx may already have been reset
                                // to 0 above.
                                if (helpSect == null)
                                {
                                    if (langIdx >= this.languageList.Count())
                                        langIdx = 0;
                                    helpSect = SECT_HELP + languageList[langIdx] + "]";
                                }
                                if (actSection == helpSect)
                                    ParseParameterHelp(sectionLine, line);
                            }
                            else if (actSection.StartsWith(SECT_PGRP))
                            {
                                if (grpSect == null)
                                {
                                    if (langIdx >= this.languageList.Count())
                                        langIdx = 0;
                                    grpSect = SECT_PGRP + languageList[langIdx] + "]";
                                }
                                if (actSection == grpSect)
                                    ParseParameterGroups(sectionLine, line);
                            }
                            break;
                    }

                    // Two blank lines in a row lead here: the low 28 bits of the sum are XORed
                    // with a fixed pattern and reading stops, so lines after EOF are ignored.
                    if (actSection == "EOF")
                    {
                        resultChksum = (uint)(calcChksum & 0x0FFFFFFF) ^ 0x55555555;
                        break;
                    }
                }

            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the instance's own list rather than a copy; the next Open clears it, and the
        /// same holds for the other getters below.
        /// </summary>
        public List<string> GetLanguages()
        {
            return languageList;
        }

        public List<string> GetPFiles()
        {
            return pfileList;
        }

        public int ParameterCount()
        {
            return parSet.Count();
        }

        // get parameter set of the current device
        public bool ParameterExists(ref int parNr, string parStr)
        {
            if (parSet.Count > 0)
            {
                if (parNr >= 0)
                {
                    if (parSet.ContainsKey(parNr))
                        return true;
                }
                else
                {
                    foreach (KeyValuePair<int, McgParSet> m in parSet)
                    {
                        if (String.Compare(m.Value.name, parStr, true) == 0)
                        {
                            parNr = m.Key;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public SortedList<int, McgParSet> GetParameterSet()
        {
            return parSet;
        }

        /// <summary>
        /// Returns null rather than throwing for an unknown id.
        /// </summary>
        public McgParSet GetParameter(int parId)
        {
            if (parSet.ContainsKey(parId))
                return parSet[parId];

            return null;
        }

        public SortedList<int, string> GetGroupList()
        {
            return groupList;
        }


        // check is the flag is set or not
        public bool GetProperties(int parNr, ushort flag)
        {
            // True if any bit of flag is set; the indexer throws for an unknown parNr.
            return ((parSet[parNr].flags & flag) != 0);
        }
        /// <summary>
        /// Builds markers in the fixed order signed, text, reciprocal, measure, save, failure, each
        /// followed by a comma, so a signed reciprocal parameter gives "-,1/x,"; no flags give an
        /// empty string.
        /// </summary>
        public string GetPropertyString(int parId)
        {
            string s = "";
            if ((parSet[parId].flags & MCG_FLAG.SIGNED) != 0)
                s += "-,";
            if ((parSet[parId].flags & MCG_FLAG.TEXT) != 0)
                s += "T,";
            if ((parSet[parId].flags & MCG_FLAG.RECIPROC) != 0)
                s += "1/x,";
            if ((parSet[parId].flags & MCG_FLAG.MEASURE) != 0)
                s += "M,";
            if ((parSet[parId].flags & MCG_FLAG.SAVE) != 0)
                s += "S,";
            if ((parSet[parId].flags & MCG_FLAG.FAILURE) != 0)
                s += "F,";

            return s;
        }

        /// <summary>
        /// TEXT parameters look the raw value up in the enum list, and a missing entry still
        /// returns true with 0 and an empty string. Other parameters are sign-extended if SIGNED,
        /// clamped to min and max, inverted if RECIPROC, multiplied by factor and shifted by
        /// offset, then rounded to validDigits significant digits and optionally formatted by unit.
        /// Returns false for an unknown parameter or a reciprocal of zero.
        /// </summary>
        public bool Digits2Value(int parNr, uint digits, out double value, out string valueString)
        {
            value = 0.0;
            valueString = "";

            if (ParameterExists(ref parNr, ""))
            {
                if (GetProperties(parNr, MCG_FLAG.TEXT))
                {
                    if (parSet[parNr].enumList.ContainsKey((int)digits))
                    {
                        value = (double)digits;
                        valueString = parSet[parNr].enumList[(int)digits];
                    }
                }
                else
                {
                    long dgt = 0L;
                    if (GetProperties(parNr, MCG_FLAG.SIGNED))
                    {
                        // A range inside -32768..32767 means only the low 16 bits are
                        // sign-extended: raw 0xFFFF gives -1 there, but 65535 for a wider range,
                        // where all 32 bits are reinterpreted as int and 0xFFFFFFFF gives -1.
                        if ((parSet[parNr].minValue >= -32768) && (parSet[parNr].maxValue <= 32767))
                            dgt = (long)(Int16)digits;
                        else
                            dgt = (long)(int)digits;
                    }
                    else
                    {
                        dgt = (long)digits;
                    }

                    // Clamping works on the raw value before scaling; the comparisons run in long,
                    // so a negative dgt compares correctly with the unsigned maxValue.
                    if (dgt > parSet[parNr].maxValue)
                        dgt = (long)parSet[parNr].maxValue;

                    if (dgt < parSet[parNr].minValue)
                        dgt = (long)parSet[parNr].minValue;

                    if (GetProperties(parNr, MCG_FLAG.RECIPROC))
                    {
                        if (dgt != 0)
                            value = 1 / (double)dgt;
                        else
                            return false;
                    }
                    else
                    {
                        value = (double)dgt;
                    }

                    value = value * parSet[parNr].factor;
                    value = value + parSet[parNr].offset;

                    // Rounds to validDigits significant digits. For 12345.6 with 3 digits, Log10
                    // is about 4.09 and its ceiling 5, so vd is -2 and the value becomes
                    // Math.Round(123.456) * 100 = 12300; for 0.5 with 3 digits the ceiling is 0,
                    // so three decimals stay. The coarse branch rounds halves to even, the fine
                    // branch away from zero. Zero is skipped because Log10(0) is negative
                    // infinity.
                    if (value != 0.0)
                    {
                        int vd = (int)(parSet[parNr].validDigits - Math.Ceiling(Math.Log10(Math.Abs(value))));
                        if (vd < 0)
                        {
                            int pw = (int)Math.Pow(10.0, -vd);
                            value = Math.Round(value / pw, 0) * pw;
                            valueString = value.ToString();
                        }
                        else
                        {
                            value = Math.Round(value, vd, MidpointRounding.AwayFromZero);
                            valueString = value.ToString();
                        }
                    }
                    else
                    {
                        valueString = value.ToString();
                    }

                    // Hex and binary units replace the decimal text with a fixed-width form of the
                    // integer part: 10 with X8 gives "0x0A" and 5 with B8 gives "0b00000101". Any
                    // other unit keeps the decimal text, and the unit itself is not appended.
                    switch (parSet[parNr].unit.ToUpper())
                    {
                        case "X8":
                            valueString = "0x" + ((uint)(value)).ToString("X2"); ;
                            break;
                        case "X16":
                            valueString = "0x" + ((uint)(value)).ToString("X4"); ;
                            break;
                        case "X24":
                            valueString = "0x" + ((uint)(value)).ToString("X6"); ;
                            break;
                        case "X32":
                            valueString = "0x" + ((uint)(value)).ToString("X8");
                            break;
                        case "B8":
                            valueString = "0b" + Convert.ToString((int)(value), 2).PadLeft(8, '0');
                            break;
                        case "B16":
                            valueString = "0b" + Convert.ToString((int)(value), 2).PadLeft(16, '0');
                            break;
                        case "B24":
                            valueString = "0b" + Convert.ToString((int)(value), 2).PadLeft(24, '0');
                            break;
                        case "B32":
                            valueString = "0b" + Convert.ToString((int)(value), 2).PadLeft(32, '0');
                            break;
                    }
                }
                return true;
            }


            return false;
        }

        /// <summary>
        /// Inverse of Digits2Value. For TEXT parameters a numeric string is taken as an enum key,
        /// and any other string must match an enum text, giving its key. Other parameters undo
        /// offset, factor and reciprocal in reverse order, clamp to min and max and truncate toward
        /// zero: "25.5" with offset 0 and factor 0.5 gives 51, and "25.9" also gives 51. Parsing
        /// follows the current culture; false means an unknown parameter or a failed parse or
        /// lookup.
        /// </summary>
        public bool Value2Digits(int parNr, string strValue, out uint digits)
        {
            bool succes = false;
            digits = 0;

            if (ParameterExists(ref parNr, ""))
            {

                if (GetProperties(parNr, MCG_FLAG.TEXT))
                {
                    double value;
                    if (double.TryParse(strValue, out value))
                    {
                        // A fractional number is truncated to its key, so "2.7" selects key 2.
                        if (parSet[parNr].enumList.ContainsKey((int)value))
                        {
                            digits = (uint)value;
                            succes = true;
                        }
                    }
                    else
                    {
                        // ContainsValue uses default string equality, so the text must match case
                        // exactly.
                        if (parSet[parNr].enumList.ContainsValue(strValue))
                        {
                            digits = (uint)parSet[parNr].enumList.Keys[parSet[parNr].enumList.IndexOfValue(strValue)];
                            succes = true;
                        }
                    }
                }
                else
                {
                    double value;
                    if (double.TryParse(strValue, out value))
                    {
                        value -= parSet[parNr].offset;
                        value /= parSet[parNr].factor;

                        if (GetProperties(parNr, MCG_FLAG.RECIPROC))
                        {
                            value = 1 / value;
                        }

                        if (value > parSet[parNr].maxValue)
                        {
                            value = parSet[parNr].maxValue;
                        }
                        else if (value < parSet[parNr].minValue)
                        {
                            value = parSet[parNr].minValue;
                        }

                        digits = (uint)(long)value;     // negative values as two's complement (Mono gives 0 for (uint) of a negative double)
                        succes = true;
                    }
                }
            }
            return succes;
        }

        private void TestConversion()
        {
        }


        // parse section name
        private void SetSectionName(string s)
        {
            // A blank line closes the current section, and a blank line while no section is open
            // marks the end; a section followed by two blank lines therefore ends the read, while
            // a header after one blank line starts the next section.
            if (s == "")
            { // end found
                if (actSection == "") // if marker after no section
                {
                    actSection = "EOF";
                }
                else
                {
                    actSection = "";
                }
                sectionLine = 0;
            }
            else if ((s[0] == '[') && (s[s.Length - 1] == ']'))
            {
                // Any line that starts with [ and ends with ] counts as a header and resets the
                // count, so data lines are numbered from 1.
                actSection = s;
                sectionLine = 0;
            }
            else
            {
                sectionLine++; // increment line counter
            }
        }
        private void ParseDeviceInfo(int line, string s)
        {
            switch (line)
            {
                case 1:
                    deviceName = s;
                    break;
                case 2:
                    deviceID = System.Convert.ToInt32(s);
                    break;
                case 3:
                    firmwareID = System.Convert.ToInt32(s);
                    break;
                case 4:
                    noOfParameter = System.Convert.ToInt32(s);
                    break;
                case 5:
                    noOfStrings = System.Convert.ToInt32(s);
                    break;
            }
        }
        /// <summary>
        /// Keeps only the first data line of [Protokoll].
        /// </summary>
        private void ParseProtokollInfo(int line, string s)
        {
            if (line == 1)
            {
                protocol = s;
            }
        }
        /// <summary>
        /// Each data line is one language name in file order; its position is the langIdx that
        /// selects it.
        /// </summary>
        private void ParseLanguageParameter(int line, string s)
        {
            if (line > 0)
            {
                languageList.Add(s);
            }
        }
        /// <summary>
        /// Tab-separated module, address and name. An address of the form address.key, such as
        /// "3\t25.2\tText", adds or replaces entry 2 in the enum list of parameter 3025 and is
        /// skipped if that parameter does not exist yet; a plain address creates parameter 3025. A
        /// line without a name gets "P_" plus the module, and a second plain line for the same
        /// number throws in parSet.Add and fails the read.
        /// </summary>
        private void ParseParameterName(int line, string s)
        {
            if (line > 0)
            {
                List<string> helper = s.Split((char)'\t').ToList();

                if (helper.Count() < 3)
                {
                    helper.Add("P_" + helper[0]);
                }

                if (helper[1].Contains(".")) // if enum
                {

                    string[] y = helper[1].Split((char)'.');
                    int mod = System.Convert.ToInt32(helper[0]);
                    int adr = System.Convert.ToInt32(y[0]);
                    int id = System.Convert.ToInt32(y[1]);

                    int parNr = mod * 1000 + adr;

                    if (parSet.ContainsKey(parNr))// if not create new entry
                    {
                        if (parSet[parNr].enumList.ContainsKey(id))
                            parSet[parNr].enumList[id] = helper[2];
                        else
                            parSet[parNr].enumList.Add(id, helper[2]);
                    }
                }
                else // add new entry
                {
                    McgParSet newParSet = new McgParSet();
                    newParSet.parMod = System.Convert.ToInt32(helper[0]);
                    newParSet.parAdr = System.Convert.ToInt32(helper[1]);
                    newParSet.name = helper[2];

                    int parNr = newParSet.parMod * 1000 + newParSet.parAdr;

                    newParSet.parId = parNr;
                    parSet.Add(parNr, newParSet);
                }
            }
        }
        /// <summary>
        /// Same layout as the name lines; a missing text becomes "H_" plus module, "_" and address.
        /// The indexer throws for a parameter not yet created, failing the read, so the chosen name
        /// section has to come before the help section.
        /// </summary>
        private void ParseParameterHelp(int line, string s)
        {
            if (line > 0)
            {
                List<string> helper = s.Split((char)'\t').ToList();

                if (helper.Count() < 3)
                {
                    helper.Add("H_" + helper[0] + "_" + helper[1]);
                }

                int mod = System.Convert.ToInt32(helper[0]);
                int adr = System.Convert.ToInt32(helper[1]);

                int parNr = mod * 1000 + adr;

                parSet[parNr].help = helper[2];
            }
        }
        /// <summary>
        /// Tab-separated columns: module, address, min, max, offset, factor, flags, unit ("-" for
        /// none), valid digits, a column used only for the checksum, then one permission, or in
        /// twelve-column lines an expert and a basic permission. Lines for parameters not created
        /// by the name section are skipped, checksum included.
        /// </summary>
        private void ParseParameterProperties(int line, string s)
        {
            if (line > 0)
            {
                string[] x = s.Split((char)'\t');

                int parNr = System.Convert.ToInt32(x[0]) * 1000 + System.Convert.ToInt32(x[1]);

                if (parSet.ContainsKey(parNr))
                {
                    parSet[parNr].minValue = System.Convert.ToInt32(x[2]);
                    parSet[parNr].maxValue = System.Convert.ToUInt32(x[3]);
                    parSet[parNr].offset = System.Convert.ToDouble(x[4], cultureUS);
                    parSet[parNr].factor = System.Convert.ToDouble(x[5], cultureUS);
                    parSet[parNr].flags = System.Convert.ToUInt16(x[6]);
                    parSet[parNr].unit = String.Compare("-", x[7]) == 0 ? "" : x[7];
                    parSet[parNr].validDigits = System.Convert.ToInt32(x[8]);

                    // read permissions together with userlevel
                    if (x.Count() == 12)
                    {
                        // get expert permission
                        if ((int)settings.UserLevel >= (int)USERLEVEL_E.UL_EXPERT)
                        {
                            // Users at expert level or above get column 10, everyone else column
                            // 11; both columns enter the checksum whatever the level.
                            parSet[parNr].permission = (PD32MCG.MCG_PERMISSION)System.Convert.ToInt32(x[10]);
                            parSet[parNr].userLevel = USERLEVEL_E.UL_EXPERT;
                        }
                        else// get basic premission with rights set
                        {
                            parSet[parNr].permission = (PD32MCG.MCG_PERMISSION)System.Convert.ToInt32(x[11]);
                            parSet[parNr].userLevel = USERLEVEL_E.UL_BASIC;
                        }
                        calcChksum += System.Convert.ToInt32(x[10]);// expert
                        calcChksum += System.Convert.ToInt32(x[11]);// basic
                    }
                    else
                    {
                        // use configured userlevel (old mcgs)
                        parSet[parNr].permission = (MCG_PERMISSION)System.Convert.ToInt32(x[10]);
                        // Lines with any other column count read one permission from column 10 and
                        // take the user level from the settings.
                        parSet[parNr].userLevel = settings.UserLevel;

                        calcChksum += System.Convert.ToInt32(x[10]);
                    }

                    // Data type by priority: TEXT gives Enum, else any factor other than 1 gives
                    // F32, else SIGNED gives I32, else U32; a signed parameter with factor 0.1 is
                    // therefore F32.
                    if ((parSet[parNr].flags & PD32MCG.MCG_FLAG.TEXT) != 0)
                    {
                        parSet[parNr].dataType = DType.Enum;
                    }
                    else if (parSet[parNr].factor != 1.0)
                    {
                        parSet[parNr].dataType = DType.F32;
                    }
                    else if ((parSet[parNr].flags & PD32MCG.MCG_FLAG.SIGNED) != 0)
                    {
                        parSet[parNr].dataType = DType.I32;
                    }
                    else
                    {
                        parSet[parNr].dataType = DType.U32;
                    }

                    //---------------- calc checksum for file
                    calcChksum += parSet[parNr].parMod;
                    // Offset and factor enter the sum truncated to whole numbers, so a factor of
                    // 0.1 adds 0 and 2.5 adds 2; column 9 is added as a 64-bit integer.
                    calcChksum += parSet[parNr].parAdr;
                    calcChksum += parSet[parNr].minValue;
                    calcChksum += parSet[parNr].maxValue;
                    calcChksum += (long)(parSet[parNr].offset);
                    calcChksum += (long)(parSet[parNr].factor);
                    calcChksum += parSet[parNr].flags;
                    calcChksum += parSet[parNr].validDigits;
                    calcChksum += System.Convert.ToInt64(x[9]);
                }
            }
        }
        /// <summary>
        /// Each data line is module and title separated by a tab; the key is module times 1000
        /// minus one, so module 3 gives 2999, and a repeated module keeps its first title.
        /// </summary>
        private void ParseParameterGroups(int line, string s)
        {
            if (line > 0)
            {
                string[] x = s.Split((char)'\t');

                int grpNr = System.Convert.ToInt32(x[0]) * 1000 + (-1);

                if (!groupList.ContainsKey(grpNr))
                {
                    groupList.Add(grpNr, x[1]);
                }
            }
        }
        private void ParsePfile(int line, string s)
        {
            if (line > 0)
            {
                pfileList.Add(s);
            }
        }
        /// <summary>
        /// Parses each data line as hexadecimal, later lines overwriting earlier ones, so "1A2B"
        /// gives 6699.
        /// </summary>
        private void ParseChck(int line, string s)
        {
            if (line > 0)
            {
                mcgChksum = System.Convert.ToUInt32(s, 16); // read checksum from file
            }
        }

        /// <summary>
        /// Maps a permission to a 16-bit mask: NO_VIEW 0x0000, READ 0x5555, WRITE 0xFFFF; any other
        /// value, such as an undefined number cast from the file, gives 0x0000.
        /// </summary>
        public ushort ConvertMcgPermissions(PD32MCG.MCG_PERMISSION p)
        {
            switch (p)
            {
                case MCG_PERMISSION.NO_VIEW:
                    return 0x0000;
                case MCG_PERMISSION.READ:
                    return 0x5555;
                case MCG_PERMISSION.WRITE:
                    return 0xFFFF;
                default:// is not supported
                    return 0x0000;
            }
        }
    }
}
