/*
 * Finds the AKF configuration file that matches a device ID and parses its bracket-headed,
 * tab-separated sections into a table of parameters. It also converts between raw register digits
 * and displayed values. The ID constructor collects candidate files from embedded resources and
 * external folders into a revision-keyed list and keeps the highest. Open then clears the tables,
 * and ReadAkf walks the lines: SetSectionName tracks the section and line number, and the Parse
 * methods fill parSet, groupList, languageList and pfileList. Embedded files are stored with every
 * byte shifted by CRYPT_KEY, the form EncryptAkf produces.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Serilog;

namespace CYBERA
{
    public class PD16AKF
    {
        /// <summary>
        /// Prefix of embedded resource names. ReadAkf uses it to tell a resource from a disk path,
        /// and AkfFile strips it for display.
        /// </summary>
        private readonly string RES_AKF_NAMESPACE = "CYBERA.Resources.AKF.";

        /// <summary>
        /// Section header prefixes: a language name plus "]" is appended to select one translation,
        /// e.g. "[Pnamen_" + "EN" + "]".
        /// </summary>
        private readonly string SECT_PNAMEN = "[Pnamen_" ;
        private readonly string SECT_PGRP   = "[PGrp_" ;
        private readonly string SECT_HELP   = "[Hilfe_" ;

        private string[] AKF_DIRS = { "ADMIN", "USER" };

        /// <summary>
        /// Offset and factor are parsed with US number rules, so '.' is the decimal separator
        /// whatever the current culture is.
        /// </summary>
        private IFormatProvider cultureUS = new CultureInfo("en-US");

        /// <summary>
        /// Holds the selected resource name or file path. It stays null when the search finds
        /// nothing, which makes Open fail.
        /// </summary>
        private string akfFile;
        /// <summary>
        /// Parser state kept by SetSectionName: the current header (or "", "SOF", "EOF") and the
        /// line number within it, where 0 is the header line.
        /// </summary>
        private string actSection;
        private int sectionLine;
        private string fileMask;
        AKF_MODE akfMode;

        private List<string> languageList = new List<string>();
        /// <summary>
        /// Parameter table keyed by address. Only the names section creates entries; the other
        /// sections fill in existing ones.
        /// </summary>
        public SortedList<int, AkfParSet> parSet = new SortedList<int, AkfParSet>();
        public SortedList<int, string> groupList = new SortedList<int, string>();
        private List<string> pfileList = new List<string>();

        private string deviceName;
        public int deviceID;
        public int firmwareID;
        public int noOfParameter;
        public int noOfStrings;
        private string protocol;
        /// <summary>
        /// Full headers of the chosen name, help and group sections. Each is fixed when the first
        /// such section is met and reset by Open.
        /// </summary>
        private string languageSect = null;
        private string helpSect = null;
        private string grpSect = null;

        /// <summary>
        /// Internal revisions get key rev*10+1 and external ones rev*10, so at equal revision the
        /// embedded file sorts last and is chosen, while a higher external revision still wins.
        /// Example: revision 03 gives key 30 for a disk file and 31 for the resource.
        /// </summary>
        private const int INTERNAL_SORT_OFFSET = 1;

        public string DeviceName { get { return deviceName; } }
        public string AkfFile { get { return akfFile.Replace(RES_AKF_NAMESPACE, ""); } }

        public class AKF_FLAG
        {
            public const UInt16 NUL = 0x00;
            public const UInt16 READ_ONLY = 0x01;
            public const UInt16 ADMIN = 0x02;
            public const UInt16 TEXT = 0x04;
            public const UInt16 BIT32 = 0x08;
            public const UInt16 SIGNED = 0x10;
            public const UInt16 RECIPROC = 0x20;
            public const UInt16 SQUARE = 0x40;
            public const UInt16 BITWISE = 0x80;
            public const UInt16 MEASURE = 0x100;
            public const UInt16 SAVE = 0x200;
            public const UInt16 FAILURE = 0x400;
            public const UInt16 SPECIAL = 0x800;
            public const UInt16 IP_MODE = 0x1000;
        }

        public enum AKF_MODE
        {
            NUL,
            AKF_INFO,
            AKF_ENCRYPT,
            AKF_DECRYPT
        }

        /// <summary>
        /// One parameter: its name comes from the names section, and its limits, scaling, flags,
        /// unit and digits from the properties section. It also holds help text and, for TEXT
        /// parameters, enum texts keyed by raw value.
        /// </summary>
        public class AkfParSet
        {
            public int parAdr;
            public int digits;
            public double value;

            public DType dataType;
            public int minValue;
            public uint maxValue;
            public double offset;
            public double factor;
            public UInt16 flags;
            public int validDigits;
            public int position;

            public string name = "";
            public string help = "";
            public string unit = "";

            public SortedList<int, string> enumList = new SortedList<int, string>();
        }

        #region public Functions

        /// <summary>
        /// Derives the search key from the ID: akfId/100 as eight digits plus a two-character
        /// revision wildcard. Example: 12345678 gives mask "00123456??.akf", device 12
        /// (akfId/1000000) and firmware 3456 ((akfId/100)%10000). The last two digits of akfId do
        /// not enter the search.
        /// </summary>
        public PD16AKF(uint akfId)
        {
            string akfDir;
            var actUserLevel = Settings.Instance.UserLevel;
            // Users at UL_PRODUCTION or above search the ADMIN resources and all others USER.
            // External folders are searched the same way for both.
            if (actUserLevel >= USERLEVEL_E.UL_PRODUCTION)
            {
                akfDir = RES_AKF_NAMESPACE + "ADMIN" + ".";
            }
            else
            {
                akfDir = RES_AKF_NAMESPACE + "USER" + ".";
            }

            Settings set = Settings.Instance;

            fileMask = (akfId / 100).ToString("D8") + "??.akf";
            uint act_Device = akfId / 1000000;
            uint act_Firmware = (akfId / 100) % 10000;

            SortedList<int, string> sortedAKFList = new SortedList<int, string>();
            akfFile = null;

            Log.Information($"search AKF for ID:{akfId}");
            // Embedded files are collected first. Both searches skip keys already present, so the
            // first file found for a key stays.
            SearchInternalAkf(akfId, akfDir, ref sortedAKFList);
            SearchExternalAkf(set.AkfPathList(), ref sortedAKFList);

            if (sortedAKFList.Count > 0)
            {
                akfFile = sortedAKFList.Last().Value;
                Log.Information($"-> found: {akfFile}");
            }
            else
            {
                // akfFile stays null here, so a later Open returns false.
                Log.Information("no configuration file found for \n" +
                                $"Device: {act_Device}\nFirmware: {act_Firmware} \n\n");
            }
        }

        /// <summary>
        /// No search is done and akfFile stays null, so Open returns false. InternalAkfInfo works
        /// only when the mode given is AKF_INFO.
        /// </summary>
        public PD16AKF(AKF_MODE mode)
        {
            akfMode = mode;
        }

        /// <summary>
        /// Lists every embedded AKF as a comma-separated row of file name, device ID, firmware ID
        /// and device name, under a header row. Outside AKF_INFO mode s stays empty. The mode is
        /// reset to NUL at the end, so a second call on the same instance returns an empty list.
        /// </summary>
        public void InternalAkfInfo(out List<string> s)
        {
            s = new List<string>();
            if (akfMode == AKF_MODE.AKF_INFO)
            {
                Log.Information("internal Search in Resources");
                string[] internalResList = Assembly.GetExecutingAssembly().GetManifestResourceNames();

                var header = " Filename".PadRight(20) + ",";
                header += "  ID,";
                header += "  FW,";
                header += " DeviceName";
                s.Add(header);

                foreach (string str in internalResList)
                {
                    if (str.StartsWith(RES_AKF_NAMESPACE))
                    {
                        Log.Debug("ReadAkf intern: " + str);
                        // Info mode stops at the first [Sprachen] or [Parameter] header, so only
                        // the sections before it are parsed. deviceID, firmwareID and deviceName
                        // are overwritten by each file and read right after it. A resource that
                        // fails to parse gets no row.
                        if (ReadAkf(str, 1, AKF_MODE.AKF_INFO))
                        {
                            string line = str.Replace(RES_AKF_NAMESPACE, "").PadRight(20)+ ",";
                            line += deviceID.ToString().PadLeft(4) + ",";
                            line += firmwareID.ToString().PadLeft(4) + ", ";
                            line += (deviceName);
                            s.Add(line);
                        }
                    }
                }
                s.Sort();
            }
            akfMode = AKF_MODE.NUL;
        }

        private void SearchInternalAkf(uint akfId, string resNameSpace, ref SortedList<int, string> akfList)
        {
            Log.Information("SearchInternalAkf: "+resNameSpace);

            string[] internalResList = Assembly.GetExecutingAssembly().GetManifestResourceNames();
            // Resource names to match: namespace, ADMIN or USER folder, then the eight-digit ID
            // prefix.
            String akfRes = resNameSpace + (akfId / 100).ToString("D8");

            foreach (string s in internalResList)
            {
                if (s.StartsWith(akfRes))
                {
                    // The two characters before ".akf" are the revision: a name ending "00123456"
                    // + "03.akf" gives 3*10+1 = 31.
                    int revision = (int.Parse(s.Substring(s.Length - 6, 2)) * 10) + INTERNAL_SORT_OFFSET;
                    if (!akfList.ContainsKey(revision))
                    {
                        akfList.Add(revision, s);
                        Log.Debug("intern AKF: " + s);
                    }
                }
            }
        }

        private void SearchExternalAkf(List<string> pathList, ref SortedList<int, string> akfList)
        {
            Log.Information("SearchExternalAkf: "+string.Join(", ", pathList.ToArray()));
            foreach(string dir in pathList)
            {
                // Each folder has its own try, so a missing or unreadable folder is logged and the
                // remaining folders are still searched.
                try
                {
                    ProcessAkfDirectory(dir, ref akfList); 
                }
                catch (Exception e)
                {
                    Log.Error("PD16AKF: Exception:" + e.Message);
                }
            }
        }

        /// <summary>
        /// Adds matching files from dir and, recursively, from its subfolders. The dot test is on
        /// the full path returned by GetDirectories, so a '.' anywhere in dir also stops descent
        /// below it.
        /// </summary>
        private void ProcessAkfDirectory(string dir, ref SortedList<int, string> akfList)
        {
            string[] fileList = Directory.GetFiles(dir, fileMask);
            string[] subDirList = new string[0];

            foreach (string s in fileList)
            {
                int revision = int.Parse(s.Substring(s.Length - 6, 2)) * 10;

                if (!akfList.ContainsKey(revision))
                {
                    akfList.Add(revision, s);
                    Log.Debug("extern AKF: " + s);
                }
            }

            subDirList = Directory.GetDirectories(dir);

            foreach (string s in subDirList)
            {
                if (!s.Contains("."))
                {
                    ProcessAkfDirectory(s, ref akfList);
                }
            }
        }

        /// <summary>
        /// Source and target folders for Encrypt, each with ADMIN and USER subfolders. Both are
        /// resolved from three levels above the application base directory.
        /// </summary>
        private static readonly string ORIGIN_AKF = System.IO.Path.Combine("AKF-Resources", "Akf-Origin");
        private static readonly string CRYPTED_AKF = System.IO.Path.Combine("AKF-Resources", "Akf-Crypted");
        /// <summary>
        /// Shift added to every byte of embedded AKF files. ReadAkf subtracts it again when loading
        /// a resource.
        /// </summary>
        private const byte CRYPT_KEY = 128;
        public void Encrypt()
        {
            string baseDir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..");

            string inputPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(baseDir, ORIGIN_AKF));
            string outputPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(baseDir, CRYPTED_AKF));

            // Nothing is written unless the user answers Yes. The ADMIN and USER output folders
            // must already exist, since FileMode.Create makes files but not folders.
            if (DialogResult.Yes == TalmeroMessageBox.Show("Do you want to encode AKF files\n" + inputPath + "\nto\n" + outputPath,
                                                  "AKF Encoder",
                                                  MessageBoxButtons.YesNo,
                                                  MessageBoxIcon.Question))
            {
                foreach (string outDir in AKF_DIRS)
                {
                    foreach (string s in System.IO.Directory.GetFiles(System.IO.Path.Combine(inputPath, outDir)))
                    {
                        EncryptAkf(s, System.IO.Path.Combine(outputPath, outDir), CRYPT_KEY);
                    }
                }
            }
        }

        /// <summary>
        /// Adds skey to each byte, wrapping past 255: with skey 128, 0x41 becomes 0xC1 and 0xC1
        /// becomes 0x41. The output keeps the input file name and replaces an existing file.
        /// </summary>
        public void EncryptAkf(string inputFile, string outputPath, byte skey)
        {
            string outputFile = System.IO.Path.Combine(outputPath, System.IO.Path.GetFileName(inputFile));
            // The streams are opened before the try, so a failure to open either file reaches the
            // caller instead of the message box.
            System.IO.FileStream outfile = new System.IO.FileStream(outputFile, System.IO.FileMode.Create);
            System.IO.FileStream infile = new System.IO.FileStream(inputFile, System.IO.FileMode.Open);
            Log.Debug("Encrypt-AKF:" + inputFile + " -> " + outputFile);

            try
            {
                int ch;
                while ((ch = infile.ReadByte()) != -1)
                {
                    outfile.WriteByte((byte)(ch + skey));
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message + "encrypt");
            }
            finally
            {
                infile.Close();
                infile.Dispose();
                outfile.Close();
                outfile.Dispose();
            }
        }

        /// <summary>
        /// Inverse of EncryptAkf: subtracting the same key, also modulo 256, restores each byte.
        /// The input is opened read-only and may be shared with other readers.
        /// </summary>
        public void DecryptAkf(string inputFile, string outputFile, byte skey)
        {
            System.IO.FileStream infile = new System.IO.FileStream(inputFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            System.IO.FileStream outfile = new System.IO.FileStream(outputFile, System.IO.FileMode.Create);

            try
            {
                int ch;
                while ((ch = infile.ReadByte()) != -1)
                {
                    outfile.WriteByte((byte)(ch - skey));
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message + "Decrypt");
            }
            finally
            {
                infile.Close();
                infile.Dispose();
                outfile.Close();
                outfile.Dispose();
            }
        }

        /// <summary>
        /// Resets the tables and the chosen section names so each call parses from scratch. It
        /// succeeds only if a file was found, parsing threw nothing and at least one parameter was
        /// created.
        /// </summary>
        public bool Open(int akfLangIdx)
        {
            parSet.Clear();
            groupList.Clear();
            languageList.Clear();
            languageSect = null;
            helpSect = null;
            grpSect = null;

            if ((akfFile != null) && ReadAkf(akfFile, akfLangIdx) && (parSet.Count > 0))
            {
                Log.Information($"AKF: {parSet.Count} Parameter loaded");
                return true;
            }
            Log.Error("AKF import error");
            return false;
        }

        /// <summary>
        /// Loads the lines and drives the section parsers. Any exception from loading or parsing
        /// makes it return false and leaves the tables partly filled.
        /// </summary>
        private bool ReadAkf(string fileName, int langIdx = 1, AKF_MODE mode = AKF_MODE.NUL)
        {
            string[] lines = new string[1];

            try
            {
                // Embedded files are read byte by byte, shifted back by CRYPT_KEY, decoded as
                // Windows-1252 and split on CRLF only. Disk files are read as plain Windows-1252
                // text.
                if (fileName.StartsWith(RES_AKF_NAMESPACE))
                {
                    Stream inStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(fileName);
                    int inByte;
                    List<byte> inputBytesList = new List<byte>();
                    while ((inByte = inStream.ReadByte()) != -1)
                    {
                        inputBytesList.Add((byte)(inByte - CRYPT_KEY));
                    }

                    byte[] inputFile = inputBytesList.ToArray();
                    lines = System.Text.Encoding.GetEncoding("Windows-1252").GetString(inputFile, 0, inputFile.Length).Split(new string[] { "\r\n" }, StringSplitOptions.None);
                }
                else
                {
                    lines = System.IO.File.ReadAllLines(fileName, System.Text.Encoding.GetEncoding("Windows-1252"));
                }

                // Starting at "SOF" rather than "" means a single blank first line does not end
                // the file.
                actSection = "SOF";
                sectionLine = 0;

                foreach (String s in lines)
                {
                    SetSectionName(s);

                    switch (actSection)
                    {
                        case "[Geraet]":
                            ParseDeviceInfo(sectionLine, s);
                            break;
                        case "[Protokoll]":
                            ParseProtokollInfo(sectionLine, s);
                            break;
                        case "[Sprachen]":
                            // Info mode ends here with success, after the device and protocol data
                            // before this header have been read.
                            if(mode==AKF_MODE.AKF_INFO)
                                return true;
                            ParseLanguageParameter(sectionLine, s);
                            break;
                        case "[Parameter]":
                            if (mode== AKF_MODE.AKF_INFO)
                                return true;
                            ParseParameterProperties(sectionLine, s);
                            break;
                        case "[Pfile]":
                            ParsePfile(sectionLine, s);
                            break;
                        default:
                            // The first names section met fixes the language:
                            // languageList[langIdx], or index 0 if langIdx is out of range, and
                            // other language sections are skipped. Example: with languages DE, EN,
                            // langIdx 1 selects "[Pnamen_EN]" and langIdx 5 selects "[Pnamen_DE]".
                            // An empty language list makes the lookup throw, so [Sprachen] has to
                            // come first.
                            if (actSection.StartsWith(SECT_PNAMEN))
                            {
                                if (languageSect == null)
                                {
                                    if (langIdx >= languageList.Count())
                                    {
                                        // The corrected index carries over to the help and group
                                        // sections.
                                        langIdx = 0;
                                    }
                                    languageSect = SECT_PNAMEN + this.languageList[langIdx] + "]";
                                }

                                if (actSection == languageSect)
                                {
                                    ParseParameterName(sectionLine, s);
                                }
                            }
                            else if (actSection.StartsWith(SECT_HELP))
                            {
                                if (helpSect == null)
                                {
                                    if (langIdx >= languageList.Count())
                                    {
                                        langIdx = 0;
                                    }
                                    helpSect = SECT_HELP + this.languageList[langIdx] + "]";
                                }

                                if (actSection == helpSect)
                                {
                                    ParseParameterHelp(sectionLine, s);
                                }
                            }
                            else if (actSection.StartsWith(SECT_PGRP))
                            {
                                if (grpSect == null)
                                {
                                    if (langIdx >= languageList.Count())
                                    {
                                        langIdx = 0;
                                    }
                                    grpSect = SECT_PGRP + this.languageList[langIdx] + "]";
                                }

                                if (actSection == grpSect)
                                {
                                    ParseParameterGroups(sectionLine, s);
                                }
                            }
                            break;
                    }
                    // Two blank lines in a row end reading, even if more lines follow.
                    if (actSection == "EOF") break;
                }
            }
            catch 
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// GetLanguages, GetPFiles, GetParameterSet and GetGroupList return the fields themselves.
        /// Callers see later changes, and any change they make affects this object.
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

        /// <summary>
        /// A positive parNr is looked up by address. Otherwise parStr is matched against names,
        /// ignoring case, and the matching address is written back to parNr. Returns false when no
        /// parameters are loaded.
        /// </summary>
        public Boolean ParameterExists(ref int parNr, String parStr)
        {
            if (parSet.Count > 0)
            {
                if (parNr > 0)
                {
                    if (parSet.ContainsKey(parNr))
                    {
                        return true;
                    }
                }
                else
                {
                    foreach (KeyValuePair<int, AkfParSet> kvp in parSet)
                    {
                        if (String.Compare(kvp.Value.name, parStr, true) == 0)
                        {
                            parNr = kvp.Value.parAdr;
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public SortedList<int,AkfParSet> GetParameterSet()
        {
            return parSet;
        }

        /// <summary>
        /// Returns null instead of throwing when the address is unknown.
        /// </summary>
        public AkfParSet GetParameter(int par)
        {
            try
            {
                return parSet[par];
            }
            catch
            {
                return null;
            }
        }

        public SortedList<int, string> GetGroupList()
        {
            return groupList;
        }

        // returns the state of a special flag
        public bool GetProperties(int parNr, UInt16 flag)
        {
            // True if any bit of flag is set; an unknown parNr throws KeyNotFoundException.
            return ((parSet[parNr].flags & flag) != 0);
        }

        // returns the properies as appreviation list
        public string GetPropertyString(int parNr)
        {
            // Each mark ends with a comma, and the result is empty when none of the listed flags
            // is set. READ_ONLY, ADMIN, SQUARE, BITWISE, SPECIAL and IP_MODE add nothing. Example:
            // SIGNED|BIT32 gives "-,32,".
            String sstate = "";
            if ((parSet[parNr].flags & AKF_FLAG.SIGNED) != 0) sstate += "-,";                     // if sign
            if ((parSet[parNr].flags & AKF_FLAG.TEXT) != 0) sstate += "T,";                       // if text
            if ((parSet[parNr].flags & AKF_FLAG.BIT32) != 0) sstate += "32,";                     // if bit32
            if ((parSet[parNr].flags & AKF_FLAG.RECIPROC) != 0) sstate += "1/x,";                 // if reciproc
            if ((parSet[parNr].flags & AKF_FLAG.MEASURE) != 0) sstate += "M,";                    // if measure
            if ((parSet[parNr].flags & AKF_FLAG.SAVE) != 0) sstate += "S,";                       // if save
            if ((parSet[parNr].flags & AKF_FLAG.FAILURE) != 0) sstate += "F,";                    // if failure
            return (sstate);
        }

        /// <summary>
        /// Turns raw digits into a scaled value and its display text. For TEXT parameters it only
        /// looks up the enum text, and unknown digits leave value 0 and enumString empty but still
        /// return true. Other parameters go through sign, reciprocal, square, factor, offset and
        /// significant-digit rounding, in that order. Returns false for an unknown parameter or a
        /// reciprocal of zero.
        /// </summary>
        public Boolean Digits2Value(int parNr, UInt32 digits, out double value, out string enumString)
        {
            value = 0;
            enumString = "";

            if (ParameterExists(ref parNr, ""))
            {
                if (GetProperties(parNr, AKF_FLAG.TEXT))      // if enum is used
                {
                    if (parSet[parNr].enumList.ContainsKey((int)digits))
                    {
                        value = digits;
                        enumString = parSet[parNr].enumList[(int)digits];
                    }
                }
                else        // from here only flags for real values are used
                {
                    long long_value;

                    if (GetProperties(parNr, AKF_FLAG.SIGNED))    // if sign
                    {
                        // Signed values are read from the low 32 or 16 bits. Digits 0xFFFF give -1
                        // as a 16-bit value, or 65535 when BIT32 is also set.
                        if (GetProperties(parNr, AKF_FLAG.BIT32))     // if bit32
                        {
                            long_value = (Int32)digits;            // typecast from uint
                        }
                        else
                        {
                            long_value = (Int16)digits;
                        }
                    }
                    else
                    {
                        long_value = digits;
                    }

                    if (GetProperties(parNr, AKF_FLAG.RECIPROC))  // if reciproc
                    {
                        if (long_value != 0)
                        {
                            value = 1.0 / (double)long_value;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        value = long_value;
                    }

                    if (GetProperties(parNr, AKF_FLAG.SQUARE))    // if square
                    {
                        value = value * value;
                    }

                    value = value * parSet[parNr].factor;
                    value = value + parSet[parNr].offset;

                    // Rounds to validDigits significant digits, where expo = validDigits -
                    // ceil(log10|value|). Example: 1234.5 with 3 digits gives expo -1, so it
                    // rounds to tens and yields 1230; 0.012345 gives expo 4 and yields 0.0123.
                    // Zero skips this step because log10(0) is undefined.
                    if (value != 0)
                    {
                        int expo = (int)(parSet[parNr].validDigits - (Math.Ceiling(Math.Log10(Math.Abs(value)))));

                        if (expo < 0)
                        {
                            int fak = (int)Math.Pow(10, -expo);
                            value = Math.Round(value / fak, 0) * fak;
                            // ToString uses the current culture, so the decimal separator in
                            // enumString follows the system setting.
                            enumString = value.ToString();
                        }
                        else
                        {
                            value = Math.Round(value, expo);
                            enumString = value.ToString();
                        }
                    }
                    else
                    {
                        enumString = value.ToString();
                    }
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Inverse of Digits2Value. For TEXT parameters the input is either a number that is an
        /// enum key (fraction dropped, so "2.7" finds key 2) or an exact, case-sensitive enum text.
        /// Other parameters undo offset, factor, square and reciprocal in reverse order, then clamp
        /// to minValue..maxValue and round. Example: offset 0, factor 0.1 and "12.3" give 123.
        /// </summary>
        public bool Value2Digits(int parNr, string strValue, out uint digits)
        {
            bool digitsFound = false;
            digits = 0;

            if (ParameterExists(ref parNr, ""))
            {
                double val;

                if (GetProperties(parNr, AKF_FLAG.TEXT))      // if enum is used
                {
                    // Double.TryParse uses the current culture, unlike the file parsing, which
                    // uses US rules.
                    if (Double.TryParse(strValue, out val))      // Value is double
                    {
                        if (parSet[parNr].enumList.ContainsKey((int)val))
                        {
                            digits = (uint)val;
                            digitsFound = true;
                        }
                    }
                    else                                     // value is string
                    {
                        if (parSet[parNr].enumList.ContainsValue(strValue))
                        {
                            digits = (uint)parSet[parNr].enumList.Keys[(parSet[parNr].enumList.IndexOfValue(strValue))];
                            digitsFound = true;
                        }
                    }
                }
                else if (Double.TryParse(strValue, out val))
                {
                    val -= parSet[parNr].offset;
                    val /= parSet[parNr].factor;

                    if (GetProperties(parNr, AKF_FLAG.SQUARE))    // if square
                    {
                        val = Math.Sqrt(val);
                    }
                    if (GetProperties(parNr, AKF_FLAG.RECIPROC))  // if reciproc
                    {
                        val = 1.0 / val;
                    }

                    // An infinite result, e.g. from a factor of 0, is clamped to maxValue or
                    // minValue.
                    if (val > parSet[parNr].maxValue) val = parSet[parNr].maxValue;
                    else if (val < parSet[parNr].minValue) val = parSet[parNr].minValue;

                    digits = (uint)(long)Math.Round(val, 0);     // negative values as two's complement (Mono gives 0 for (uint) of a negative double)
                    // Example: minValue -5 and input below it give -5, stored as 0xFFFFFFFB and
                    // masked to 0xFFFB for a 16-bit parameter.
                    if (!GetProperties(parNr, AKF_FLAG.BIT32)) digits &= 0xFFFF;      // a 16-bit register's digits
                    digitsFound = true;
                }
            }
            return digitsFound;
        }

        #endregion

        #region internal Functions

        void TestConversion()
        {
            return;
        }

        void SetSectionName(string s)
        {
            if (s == "")
            {
                if (actSection == "") actSection = "EOF";
                else actSection = "";
                sectionLine = 0;
                return;
            }

            if ( (s[0] == '[') && (s[s.Length - 1] == ']') ) // actual section ends and new section begins
            {
                actSection = s;
                sectionLine = 0;
                return;
            }

            sectionLine++;
            return;
        }

        void ParseDeviceInfo(int line, string s)
        {
            switch (line)
            {
                case 1:
                    deviceName = s;
                    break;
                case 2:
                    deviceID = Convert.ToInt32(s);
                    break;
                case 3:
                    firmwareID = Convert.ToInt32(s);
                    break;
                case 4:
                    noOfParameter = Convert.ToInt32(s);
                    break;
                case 5:
                    noOfStrings = Convert.ToInt32(s);
                    break;
            }
        }

        void ParseProtokollInfo(int line, string s)
        {
            if (line == 1)
            {
                protocol = s;
            }
        }

        /// <summary>
        /// Each line is one language name, and its position is the index that akfLangIdx selects.
        /// </summary>
        void ParseLanguageParameter(int line, string s)
        {
            if (line > 0)
            {
                languageList.Add(s);
            }
        }

        /// <summary>
        /// Lines read "address&lt;TAB&gt;name", and a missing name becomes "P_" plus the address. A
        /// dotted address such as "12.3&lt;TAB&gt;On" sets enum text 3 of parameter 12, overwriting
        /// earlier text, and is ignored if parameter 12 is not there yet. A plain address creates
        /// the parameter, and a repeated one makes Add throw and fails ReadAkf.
        /// </summary>
        void ParseParameterName(int line, string s)
        {
            if (line > 0)
            {
                var arr = s.Split('\t').ToList();
                if(arr.Count() < 2)
                {
                    arr.Add("P_"+arr[0]);
                }
                if (arr[0].Contains("."))
                {
                    var par = arr[0].Split('.');
                    int paradr = Convert.ToInt32(par[0]);
                    int enumVal = Convert.ToInt32(par[1]);

                    if (!parSet.ContainsKey(paradr)) return;

                    if (parSet[paradr].enumList.ContainsKey(enumVal))
                    {
                        parSet[paradr].enumList[enumVal] = arr[1];
                    }
                    else
                    {
                        parSet[paradr].enumList.Add(enumVal, arr[1]);
                    }
                }
                else
                {
                    AkfParSet akfParSet = new AkfParSet();
                    akfParSet.parAdr = Convert.ToInt32(arr[0]);
                    akfParSet.name = arr[1];
                    parSet.Add(akfParSet.parAdr, akfParSet);
                }
            }
        }

        /// <summary>
        /// Lines read "address&lt;TAB&gt;text", and a missing text becomes "H_" plus the address.
        /// An address with no parameter entry throws and fails ReadAkf, so the names section must
        /// come first.
        /// </summary>
        void ParseParameterHelp(int line, string s)
        {
            if (line > 0)
            {
                var arr = s.Split('\t').ToList();
                if(arr.Count() < 2)
                {
                    arr.Add("H_" + arr[0]);
                }
                parSet[Convert.ToInt32(arr[0])].help = arr[1];
            }
        }

        /// <summary>
        /// The columns after the address are min, max, offset, factor, flags, unit ("-" for none),
        /// valid digits and position; fewer than nine throw. Lines for unknown addresses are
        /// skipped, so this section takes effect only after the names section. The data type is
        /// chosen in order: TEXT gives Enum, then factor ≠ 1 gives F32, then SIGNED or a negative
        /// offset gives I32, else U32. A signed parameter with factor 0.1 is therefore F32.
        /// </summary>
        void ParseParameterProperties(int line, string s)
        {
            if (line > 0)
            {
                string[] arr = s.Split('\t');
                int par = Convert.ToInt32(arr[0]);
                if (parSet.ContainsKey(par))
                {
                    parSet[par].minValue = Convert.ToInt32(arr[1]);
                    parSet[par].maxValue = Convert.ToUInt32(arr[2]);
                    parSet[par].offset = Convert.ToDouble(arr[3], cultureUS);
                    parSet[par].factor = Convert.ToDouble(arr[4], cultureUS);
                    parSet[par].flags = Convert.ToUInt16(arr[5]);
                    parSet[par].unit = String.Compare("-",arr[6])==0?"": arr[6];
                    parSet[par].validDigits = Convert.ToInt32(arr[7]);
                    parSet[par].position = Convert.ToInt32(arr[8]);

                    if ((parSet[par].flags & AKF_FLAG.TEXT) != 0)
                    {
                        parSet[par].dataType = DType.Enum;
                    }
                    else if (parSet[par].factor != 1)
                    {
                        parSet[par].dataType = DType.F32;
                    }
                    else if(((parSet[par].flags & AKF_FLAG.SIGNED) != 0) || (parSet[par].offset<0))
                    {
                        parSet[par].dataType = DType.I32;
                    }
                    else
                    {
                        parSet[par].dataType = DType.U32;
                    }
                }
            }
        }

        /// <summary>
        /// Lines read "id&lt;TAB&gt;name"; a repeated id makes Add throw and fails ReadAkf.
        /// </summary>
        void ParseParameterGroups(int line, string s)
        {
            if (line > 0)
            {
                string[] arr = s.Split('\t');
                groupList.Add(Convert.ToInt32(arr[0]), arr[1]);
            }
        }

        void ParsePfile(int line, string s)
        {
            if (line > 0)
            {
                pfileList.Add(s);
            }
        }

        #endregion
    }
}
