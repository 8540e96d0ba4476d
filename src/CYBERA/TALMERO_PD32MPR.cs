/*
 * Loads a parameter file as lines of ISO-8859-1 text. A small state machine tracks the current
 * bracketed section and a line counter within it, and each line goes to that section's parser. The
 * file's first line picks whether a checksum over all parameter values must match the one stored
 * in [Kennung]. Parameters end up in mprParSet, sorted by the key mod*1000+adr. Open needs the
 * path-taking constructor.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace CYBERA
{
    class PD32MPR
    {
        private const string FILE_HEADER = "MOSCA_ParaDesk_Parameter-File";
        private const string FILE_HEADER_TALMERO = "MOSCA_ParaDesk_Parameter-File(TALMERO)";
        private const string SECT_SOF = "SOF";
        private const string SECT_KENNUNG = "[Kennung]";
        private const string SECT_LISTE = "[Liste]";
        private const string SECT_LISTE_UCASE = "[LISTE]";
        private const string SECT_TEXT = "[Text]";
        private const string SECT_SERVICE = "[SERVICE...]";
        private const string SECT_EOF = "[EOF]";

        private string mprFile;
        private IFormatProvider cultureUS = new System.Globalization.CultureInfo("en-US");
        private Settings settings = Settings.Instance;

        private string actSection;
        private int sectionLine;

        public string fileHeader;
        public string device;
        public int deviceId;
        public int pfileId;

        private bool verifyChkSum;
        public uint chksum;
        private uint calcChkSum;

        public string infoText;

        public SortedList<int, MprParamEntry> mprParSet = new SortedList<int, MprParamEntry>();
        private SortedList<int, McgList> mcgList = new SortedList<int, McgList>();
        private McgList mcgListEntry = new McgList();

        /// <summary>
        /// One parameter row: module, address and value, all parsed as decimal.
        /// </summary>
        public class MprParamEntry
        {
            public uint parMod;
            public uint parAdr;
            public uint parValue;

            public MprParamEntry(uint m, uint a, uint v)
            {
                parMod = m;
                parAdr = a;
                parValue = v;
            }
        }

        public class McgList
        {
            public int parAdr;                      // Parameter Adr
            public string name = "";                // Parameter Name
            public DType dataType;                  // Parameter Data Type

            public McgList()
            {
            }

            public McgList(int p, string n, DType dt)
            {
                parAdr = p;
                name = n;
                dataType = dt;
            }
        }

        public PD32MPR()
        {
        }

        public PD32MPR(string apf)
        {
            mprFile = apf;
        }

        /// <summary>
        /// Clears earlier parameters, then parses the file. Succeeds only if parsing succeeds and
        /// at least one parameter was read. A file that parses but has no parameters returns false
        /// with result set to the empty errMsg.
        /// </summary>
        public bool Open(out string result)
        {
            mprParSet.Clear();
            if (mprFile != null)
            {
                string errMsg;
                if (ReadMpr(mprFile, out errMsg))
                {
                    Log.Information(String.Format("MPR: Device={0}, ID={1}", device, deviceId));
                    if (mprParSet.Count > 0)
                    {
                        result = String.Format("MPR: {0} Parameter loaded", mprParSet.Count);
                        Log.Information(result);
                        return true;
                    }
                }
                result = errMsg;
                return false;
            }
            result = "MPR file error";
            return false;
        }

        /// <summary>
        /// Stops at the first double blank line or [EOF] line, after which any remaining lines are
        /// ignored.
        /// </summary>
        private bool ReadMpr(string fileName, out string errMsg)
        {
            errMsg = String.Empty;
            Log.Information("ReadMpr: " + fileName);
            try
            {
                string[] lines = File.ReadAllLines(fileName, Encoding.GetEncoding("ISO-8859-1"));
                actSection = SECT_SOF;
                sectionLine = 0;
                foreach (string line in lines)
                {
                    SetSectionName(line);
                    switch (actSection)
                    {
                        case SECT_SOF:
                            // Only the first line of the file is checked. Any text other than the
                            // two known headers stops parsing at once.
                            if (sectionLine == 1)
                            {
                                fileHeader = line;
                                switch (fileHeader)
                                {
                                    case FILE_HEADER:
                                        verifyChkSum = false;
                                        break;
                                    case FILE_HEADER_TALMERO:
                                        verifyChkSum = true;
                                        break;
                                    default:
                                        errMsg = "Unknown File Header";
                                        return false;
                                }
                            }
                            break;
                        case SECT_KENNUNG:
                            ParseDeviceInfo(sectionLine, line);
                            break;
                        case SECT_LISTE:
                        case SECT_LISTE_UCASE:
                            ParseParameter(sectionLine, line);
                            break;
                        case SECT_TEXT:
                            ParseInfoText(sectionLine, line);
                            break;
                        case SECT_SERVICE:
                            ParseService(sectionLine, line);
                            break;
                        default:
                            break;
                    }
                    // Leaves the loop right after SetSectionName reports the end of the file.
                    if (actSection == SECT_EOF)
                        break;
                }
            }
            catch
            {
                errMsg = "File Parse Error";
                return false;
            }
            if (verifyChkSum)
            {
                // Only the low 28 bits of the running sum are kept before the XOR. For example, a
                // single row "1\t2\t3" sums to 6, and (6 & 0x0FFFFFFF) ^ 0x55555555 = 0x55555553,
                // which the fourth [Kennung] line must equal in hex.
                calcChkSum = ((calcChkSum & 0x0FFFFFFF) ^ 0x55555555);
                if (chksum != calcChkSum)
                {
                    errMsg = "Checksum Error";
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Must run before each line is dispatched, because it sets the section and counter used
        /// for that line. A bracketed line starts a section at counter 0, so its first data line is
        /// 1. The first line of the file also gets 1, because the counter starts at 0. A blank line
        /// ends the section, and a second blank line in a row means end of file.
        /// </summary>
        private void SetSectionName(string s)
        {
            if (s == "")
            {
                if (actSection == "")
                {
                    actSection = SECT_EOF;
                }
                else
                {
                    actSection = "";
                }
                sectionLine = 0;
                return;
            }
            if (s[0] == '[' && s[s.Length - 1] == ']')
            {
                actSection = s;
                sectionLine = 0;
                return;
            }
            else
            {
                sectionLine++;
            }
        }

        /// <summary>
        /// The lines after [Kennung] are device name, device id, file id and checksum. The first
        /// three are decimal, the checksum is hex, and any further lines are ignored.
        /// </summary>
        private void ParseDeviceInfo(int line, string s)
        {
            switch (line)
            {
                case 1:
                    device = s;
                    break;
                case 2:
                    deviceId = Convert.ToInt32(s);
                    break;
                case 3:
                    pfileId = Convert.ToInt32(s);
                    break;
                case 4:
                    chksum = Convert.ToUInt32(s, 16);
                    break;
            }
        }

        private void ParseParameter(int line, string s)
        {
            if (line > 0)
            {
                string[] field = s.Split('\x9');
                uint parMod = Convert.ToUInt32(field[0]);
                calcChkSum += parMod;
                uint parAdr = Convert.ToUInt32(field[1]);
                calcChkSum += parAdr;
                uint pVal = Convert.ToUInt32(field[2]);
                calcChkSum += pVal;
                // For example, module 2 and address 15 give the key 2015.
                mprParSet.Add((int)parMod * 1000 + (int)parAdr, new MprParamEntry(parMod, parAdr, pVal));
            }
        }

        private void ParseInfoText(int line, string s)
        {
            switch (line)
            {
                case 0:
                    infoText = "";
                    break;
                case 1:
                    infoText = s;
                    break;
                default:
                    infoText += s;
                    break;
            }
        }

        private void ParseService(int line, string s)
        {
        }
    }
}
