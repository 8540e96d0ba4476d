/*
 * Reads and writes APF parameter files. An APF file is a text format with a header line, a
 * [Kennung] block (device name, device id, file id, checksum), a [Liste] block of tab-separated
 * address and digit pairs, and a [Text] block. Read picks a file, and Open and ReadApf parse it
 * line by line into apfParSet while summing a checksum. The parsed digits are then written into
 * the matching PD16AKF parameter definitions, and ConvertApfToGenParameterSet builds the
 * GenParameterSet from them. Save goes the other way, turning each parameter flagged for saving
 * back into digits through the same akfData, so it relies on an earlier successful Read on this
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace CYBERA {
    internal class PD16APF
    {
        // ################################

        private const string FILE_HEADER        = "ParaDesk_Parameter-File";
        /// <summary>
        /// Section headers must match these strings exactly, because SetSectionName stores the
        /// whole line and ReadApf dispatches on it by plain string comparison; both spellings of
        /// the list section are parsed the same way.
        /// </summary>
        private const string SECT_KENNUNG       = "[Kennung]";
        private const string SECT_LISTE         = "[Liste]";
        private const string SECT_LISTE_UCASE   = "[LISTE]";
        private const string SECT_TEXT          = "[Text]";
        private const string SECT_SERVICE       = "[Service]";
        /// <summary>
        /// Set by SetSectionName after two blank lines in a row, or when a literal [EOF] line is
        /// read; ReadApf stops at it, so any lines after it are not parsed.
        /// </summary>
        private const string SECT_EOF           = "[EOF]";

        /// <summary>
        /// Path of the file to parse, set by the constructor or by Read; Open parses nothing while
        /// it is null.
        /// </summary>
        private string apfFile;
        /// <summary>
        /// Holds "SOF" before the first section, "" after a single blank line, and otherwise the
        /// full text of the last section header line.
        /// </summary>
        private string actSection;
        /// <summary>
        /// Is 0 on the section header line itself and counts up 1, 2, … on the following non-blank
        /// lines, so each parser sees its first data line as 1.
        /// </summary>
        private int sectionLine;
        public string device;
        public int deviceId;
        public int pfileId;
        public int chksum;
        /// <summary>
        /// Sum built during ReadApf and scaled at the end so Open can compare it with chksum.
        /// </summary>
        private int calcChkSum;
        private string infoText;
        /// <summary>
        /// Created by Read; Save also uses it to turn values back into digits.
        /// </summary>
        public PD16AKF akfData;

        private IFormatProvider cultureUS = new System.Globalization.CultureInfo("en-US");
        private Settings settings = Settings.Instance;

        /// <summary>
        /// Keyed by parameter address as read from the [Liste] section.
        /// </summary>
        public SortedList<int, ApfParamEntry> apfParSet = new SortedList<int, ApfParamEntry>();
        /// <summary>
        /// Keyed by display position, so iterating it yields group headlines and parameters in
        /// position order.
        /// </summary>
        private SortedList<int, AkfList> akfList = new SortedList<int, AkfList>();
        private AkfList akfListEntry = new AkfList();

        // #####################

        public class ApfParamEntry {
            public int value;
            /// <summary>
            /// Starts at 0 and becomes 1 in the constructor; ParseParameter adds 1 per repeat, so
            /// it counts how often an address appears in the file.
            /// </summary>
            public int cnt;
            public ApfParamEntry(int v) {
                value = v;
                cnt++;
            }
        }
        public class AkfList { 
            /// <summary>
            /// Is 0 for group headline rows, otherwise the parameter address used to look the
            /// parameter up in akfData.
            /// </summary>
            public int parAdr;
            public DType dataType;
            public string name = "";

            public AkfList() { }
            public AkfList(int p, string n, DType dt) { 
                parAdr = p;
                name = n;
                dataType = dt;
            }
        }

        // ################ 

        public PD16APF() { }

        /// <summary>
        /// Presets the path so Open can be called without going through Read.
        /// </summary>
        public PD16APF(string apf) {
            this.apfFile = apf;
        }

        /// <summary>
        /// Returns OK only when both the APF file and its AKF definition load, and Cancel after
        /// showing a warning otherwise. If the dialog is dismissed it returns None with parFile
        /// left empty and ps untouched.
        /// </summary>
        public DialogResult Read(ref string parFile, ref GenParameterSet ps, string file = null)
        {
            DialogResult result = DialogResult.None;
            parFile = "";

            // A supplied path skips the dialog entirely.
            if (file == null) {
                OpenFileDialog dialog = new OpenFileDialog();

                dialog.Filter = "Parameter Set|*.apf";
                dialog.Title = "Import Parameter Set";
                dialog.InitialDirectory = settings.ParameterPath;
                if (dialog.ShowDialog() == DialogResult.OK) {
                    file = dialog.FileName;
                }
            }
            apfFile = file;
            if (apfFile != null) {
                settings.ParameterPath = Path.GetDirectoryName(apfFile);
                parFile = apfFile;

                // Open fails on a read error, a checksum mismatch or an empty parameter list.
                if (Open(out string res)) {

                    // The AKF id is built from the device id and the value at address 2. For
                    // example, deviceId 16 and value 3 give 16000000 + 300 = 16000300. The indexer
                    // throws KeyNotFoundException if the file has no entry for address 2.
                    uint akfId = (uint)(deviceId * 1000000);
                    akfId += (uint)(apfParSet[2].value * 100);
                    akfData = new PD16AKF(akfId);

                    if (akfData.Open(0) && akfData.ParameterCount() > 0) {
                        
                        // copy all values from APF to corresp. AKF parameter entry
                        foreach (var p in apfParSet)
                        {
                            Serilog.Log.Debug($"{p.Key}, {p.Value}");
                            // APF addresses with no definition in the AKF are skipped without
                            // notice.
                            if (akfData.parSet.ContainsKey(p.Key)) {
                                akfData.parSet[p.Key].digits = p.Value.value;
                            }
                        }

                        // The conversion reads the digits just copied, so parameters present in
                        // the APF show the file's values and the others keep the AKF's own digits.
                        ConvertApfToGenParameterSet(akfData, ref ps);

                        ps.paramFile.device = akfData.DeviceName;
                        // Serial number limits, the serial number list and the load mode are reset
                        // for every imported set.
                        ps.paramFile.serialNumberLimitMin = 0;
                        ps.paramFile.serialNumberLimitMax = 0;
                        ps.paramFile.serialNumbers = "";
                        ps.paramFile.loadMode = 0;
                        ps.paramFile.akfFileName = akfData.AkfFile;

                        // The APF identity is stored in ps so that Save can write the same device
                        // name, ids and info text back.
                        ps.paramFile.apfFileName = this.apfFile;
                        ps.paramFile.apfdeviceName = this.device;
                        ps.paramFile.apfdeviceId = deviceId;
                        ps.paramFile.apfFileId = pfileId;
                        ps.paramFile.apfChksum = chksum;
                        ps.paramFile.apfInfoText = infoText;

                        result = DialogResult.OK;
                    }
                    else {
                        TalmeroMessageBox.Show($"APF Read Error\n\n{res}",
                            "Read Parameter Set", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        result = DialogResult.Cancel;
                    }
                } 
                else {
                    TalmeroMessageBox.Show($"APF Read Error\n\n{res}", "Read Parameter Set",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    result = DialogResult.Cancel;
                }
            }
            return result;
        }

        // ##################################################################################

        public void Save(string apfName, bool saveAs, GenParameterSet ps) {

            // The version and user metadata are written into ps before the dialog, so they stay
            // updated even when the user cancels.
            var asm = Assembly.GetExecutingAssembly();

            ps.paramFile.MEDIversion = asm.GetName().Version.ToString();
            ps.paramFile.createDate  = System.DateTime.Now;
            ps.paramFile.userName    = Environment.UserName;
            ps.paramFile.domainName  = Environment.UserDomainName;
            ps.paramFile.hostName    = Environment.MachineName;

            // Without saveAs, apfName is written directly, and any existing file at that path is
            // replaced.
            if (saveAs) {
                SaveFileDialog dialog = new SaveFileDialog();

                dialog.Filter = "Parameter Set|*.apf";
                dialog.Title = "Save Parameter Set";
                dialog.InitialDirectory = Path.GetDirectoryName(apfName);
                dialog.FileName = Path.GetFileName(apfName);

                if (dialog.ShowDialog() == DialogResult.OK) {
                    settings.ParameterPath = Path.GetDirectoryName(dialog.FileName);
                    apfName = dialog.FileName;
                }
                else {
                    return;
                }
            }

            // The checksum is recomputed here from scratch and left in the field after saving.
            chksum = 0;

            List<string> tmpParList = new List<string>();

            foreach (var p in ps.parameter)
            {
                int addr = p.parData.ParAddr;

                // always save M00 - M02
                if (1 <= addr && addr <= 3)
                {
                    p.parPD16_32.saveToAPF = true;
                }

                if (p.parPD16_32.saveToAPF)
                {
                    uint digits;

                    // Each typed value is formatted as text and converted back to raw digits by
                    // the AKF definition. Types not listed here are written with 0 digits.
                    switch (p.parData.DataType)
                    {
                        case DType.U32:
                            akfData.Value2Digits(p.parData.ParAddr, p.parData.ValueU32.ToString(), out digits);
                            break;
                        case DType.I32:
                            akfData.Value2Digits(p.parData.ParAddr, p.parData.ValueI32.ToString(), out digits);
                            break;
                        case DType.F32:
                            akfData.Value2Digits(p.parData.ParAddr, p.parData.ValueF32.ToString(), out digits);
                            break;
                        case DType.Enum:
                            akfData.Value2Digits(p.parData.ParAddr, p.parData.ValueEnum.ToString(), out digits);
                            break;
                        default:
                            digits = 0;
                            break;
                    }
                    // The checksum sums each saved address and its digits. For example, addresses
                    // 1, 2, 3 with digits 10, 20, 30 sum to 66, and 66 * 7 / 6 gives 77 in integer
                    // arithmetic.
                    chksum += p.parData.ParAddr;
                    chksum += (int)digits;
                    tmpParList.Add($"{p.parData.ParAddr}\t{digits}");
                }
            }
            // This uses the same scaling as ReadApf, so a file written here passes the checksum
            // test in Open when read back.
            chksum = chksum * 7 / 6;

            var f = new StreamWriter(apfName);
            f.WriteLine(FILE_HEADER);
            f.WriteLine("");
            f.WriteLine(SECT_KENNUNG);
            // The device name and ids come from ps.paramFile, as stored by Read, not from the
            // fields of this instance.
            f.WriteLine(ps.paramFile.apfdeviceName);
            f.WriteLine(ps.paramFile.apfdeviceId);
            f.WriteLine(ps.paramFile.apfFileId);
            f.WriteLine(chksum);
            f.WriteLine("");
            f.WriteLine(SECT_LISTE);
            foreach (string s in tmpParList)
            {
                f.WriteLine(s);
            }
            f.WriteLine("");
            f.WriteLine(SECT_TEXT);
            // The info block is a single semicolon-separated line. ParseInfoText reads it back
            // into infoText as one string.
            f.WriteLine($"created by TALMERO V{ps.paramFile.MEDIversion};{ps.paramFile.createDate};{ps.paramFile.userName};" +
                $"{ps.paramFile.domainName};{ps.paramFile.hostName}");
            // The closing blank line ends the [Text] section for SetSectionName when the file is
            // read again.
            f.WriteLine("");

            f.Close();
        }

        // ##################################################################################

        public bool Open(out string result)
        {
            // The set is cleared so that a repeated Open does not mix entries from an earlier
            // file.
            apfParSet.Clear();
            if (apfFile != null && ReadApf(apfFile)) {
                Serilog.Log.Debug($"APF-Chksum:{calcChkSum}");
                // A settings string containing "no_chksum" turns the checksum test off.
                if (!settings.CYBERA_DEV_String.Contains("no_chksum") && calcChkSum != chksum) {
                    result = "wrong checksum";
                    return false;
                }
                // A file with no usable entries is rejected even though its checksum can match: a
                // stored 0 and an empty list both give 0.
                if (apfParSet.Count > 0) {
                    Serilog.Log.Information($"APF: {apfParSet.Count} Parameter loaded");
                    result = $"APF: {apfParSet.Count} Parameter loaded";
                    return true;
                }
            }
            result = "APF file error";
            return false;
        }

        // ##################################################################################

        private Boolean ReadApf(String fileName) {
            try { 
                // The file is decoded as ISO-8859-1. Any exception in the loop, such as a missing
                // file, a non-numeric field or a list line without a tab, makes ReadApf return
                // false.
                String[] lines = File.ReadAllLines(fileName, Encoding.GetEncoding("ISO-8859-1"));

                actSection  = "SOF";
                sectionLine = 0;
                calcChkSum  = 0;
                foreach (string l in lines) {
                    // The section state is updated before dispatch, so the header line is passed
                    // to its own parser with sectionLine 0.
                    SetSectionName(l);

                    Serilog.Log.Debug($"Section: {actSection} {sectionLine} => {l}");
                    
                    switch (actSection)
                    {
                        case SECT_KENNUNG:
                            ParseDeviceInfo(sectionLine, l);
                            break;
                        case SECT_LISTE:
                        case SECT_LISTE_UCASE:
                            ParseParameter(sectionLine, l);
                            break;
                        case SECT_TEXT:
                            ParseInfoText(sectionLine, l);
                            break;
                        case SECT_SERVICE:
                            break;
                    }
                    if (actSection == SECT_EOF) break;
                }
            }
            catch {
                return false;
            }
            // The raw sum is scaled the same way as in Save; for example, a raw sum of 66 becomes
            // 77.
            calcChkSum = calcChkSum * 7 / 6;

            return true;
        }

        // ##################################################################################

        private void SetSectionName(string s) {
            // One blank line closes the current section. A second blank line in a row marks end of
            // file. The early return also keeps the index checks below away from empty strings.
            if (s == "") {
                if (actSection == "") {
                    actSection = SECT_EOF;
                }
                else {
                    actSection = "";
                }
                sectionLine = 0;
                return;
            }
            
            // Only a line that both starts with '[' and ends with ']' counts as a header. Any
            // other line is a data line of the current section.
            if (s[0] == '[' && s[s.Length-1] == ']') {
                actSection = s;
                sectionLine = 0;
                return;
            }
            sectionLine++;
        }

        // ##################################################################################

        private void ParseDeviceInfo(int line, string s) {

            switch (line) {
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
                    chksum = Convert.ToInt32(s);
                    break;

                default:
                    break;
            }
        }

        // ##################################################################################

        private void ParseParameter(int line, string s) {

            if ( line > 0) {
                string[] values = s.Split('\t');

                // The address enters the checksum even when its value is "x", which matches Save
                // only because Save never writes "x".
                int address = Convert.ToInt32(values[0]);
                calcChkSum += address;
                // The match is exact and case-sensitive. "x" entries add nothing to the set or to
                // the value part of the checksum.
                if (String.Compare("x", values[1]) != 0) {
                    int value = Convert.ToInt32(values[1]);
                    calcChkSum += value;
                    // On a duplicate address the last value wins, while both values still enter
                    // the checksum.
                    if (apfParSet.ContainsKey(address))
                    {
                        apfParSet[address].value = value;
                        apfParSet[address].cnt++;
                    }
                    else { 
                        apfParSet.Add(address, new ApfParamEntry(value));
                    }
                }
                else { 
                    // ignore x - entries
                }
            }
        }

        // ##################################################################################

        private void ParseInfoText(int line, string s) {

            switch (line) {
                case 0:
                    // reset text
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
        
        // ##################################################################################

        private void ConvertApfToGenParameterSet(PD16AKF akfData, ref GenParameterSet ps)
        {
            int gcnt = 0;
            int pcnt = 0;
            ps.paramType = ParamType.PT_PD16;

            // satisfy position 0 for group 0 headline
            akfList.Clear();
            // Position 0 always holds a headline carrying the device name.
            akfList.Add(0, new AkfList(0, akfData.DeviceName, DType.GroupHeadline));

            // group starts an position 0, 1000, 2000 ...
            foreach (var pos2name in akfData.GetGroupList())
            {
                // SortedList.Add throws on a repeated key, so group and parameter positions must
                // all be distinct from each other and from 0.
                akfList.Add(pos2name.Key, new AkfList(0, pos2name.Value, DType.GroupHeadline));
            }

            // paramter entry at starting group position + parameter address + 1
            foreach (var p in akfData.GetParameterSet())
            {
                akfList.Add(p.Value.position, new AkfList(p.Key, p.Value.name, p.Value.dataType));
            }

            // we have to add a group header entry
            ps.parameter = new Parameter[akfList.Count];

            for (int i=0; i<akfList.Count; i++)
            {
                akfListEntry = akfList.Values[i];

                ps.parameter[i] = new Parameter();
                ps.parameter[i].parData.ParIdx = i;
                // Headline rows are read-only, keep address 0, and receive no value or control
                // element.
                if (akfListEntry.dataType == DType.GroupHeadline) {
                    ps.parameter[i].parData.ParIdx = i;
                    ps.parameter[i].parData.ParAddr = akfListEntry.parAdr;
                    ps.parameter[i].parData.DataType = DType.GroupHeadline;
                    ps.parameter[i].parData.Name = akfListEntry.name;
                    ps.parameter[i].parData.AccessRights = (int)EAccessRights.readAll | (int)EAccessRights.readLevel1;
                    gcnt++;
                    continue;
                }

                var p = akfData.GetParameter(akfListEntry.parAdr);

                ps.parameter[i].parData.ParIdx           = i;
                ps.parameter[i].parData.ParAddr          = p.parAdr;
                ps.parameter[i].parData.DataType         = p.dataType;
                ps.parameter[i].parData.Name             = p.name;
                ps.parameter[i].parData.Unit             = p.unit;
                ps.parameter[i].parData.DecimalDigits    = p.validDigits;
                ps.parameter[i].parPD16_32.digits        = (uint)p.digits;
                ps.parameter[i].parPD16_32.akfFlags      = p.flags;
                ps.parameter[i].parPD16_32.help          = p.help;
                
                // move APF flag from AKF flags to PD16_32 data
                if ((p.flags & (int)AkfFlags.change_and_save) == (int)AkfFlags.change_and_save)
                {
                    ps.parameter[i].parPD16_32.saveToAPF = true;
                }
                else { 
                    ps.parameter[i].parPD16_32.saveToAPF = false;
                }

                // fill in enumerations
                foreach (var e in p.enumList)
                {
                    ps.parameter[i].parPD16_32.pd16Enums.Add(new PD16EnumEntry(e.Key, e.Value));
                }

                // setting access rights
                if (ps.parameter[i].parPD16_32.saveToAPF)
                {
                    ps.parameter[i].parData.AccessRights = (int)EAccessRights.readAll |
                                                    (int)EAccessRights.writeAll |
                                                    (int)EAccessRights.readLevel1 |
                                                    (int)EAccessRights.writeLevel1;
                }
                else if ((p.flags & (int)AkfFlags.invisible)==(int)AkfFlags.invisible ||
                         (p.flags & (int)AkfFlags.invisible_for_user) == (int)AkfFlags.invisible_for_user)
                { 
                    // parameter will not be shown for any user
                    ps.parameter[i].parData.AccessRights = (int)EAccessRights.noAccess;
                }
                else
                {
                    ps.parameter[i].parData.AccessRights = (int)EAccessRights.readAll |
                                                    (int)EAccessRights.readLevel1;

                    // Read-only parameters above address 3 are turned into String rows showing
                    // "---", so they appear as labels without their values. Addresses 1 to 3 keep
                    // their real type and value.
                    if (p.parAdr > 3)
                    {
                        ps.parameter[i].parData.DataType = DType.String;
                        ps.parameter[i].parData.ValueString = "---";
                    }
                }

                switch (ps.parameter[i].parData.DataType)
                {
                    case DType.U32:
                    case DType.I32:
                    case DType.F32:
                        // A numeric row gets a TextBox only when the rights equal exactly 65535;
                        // any other combination gives a Label.
                        if (ps.parameter[i].parData.AccessRights == 65535)
                        {
                            ps.parameter[i].parData.ControlElement = CElement.TextBox;

                        }
                        else
                        {
                            ps.parameter[i].parData.ControlElement = CElement.Label;
                        }
                        break;
                    case DType.Enum:
                        if (ps.parameter[i].parData.AccessRights == 65535)
                        {
                            ps.parameter[i].parData.ControlElement = CElement.DropDownList;

                        }
                        else
                        {
                            ps.parameter[i].parData.ControlElement = CElement.Label;
                        }
                        break;
                    case DType.String:
                        ps.parameter[i].parData.ControlElement = CElement.Label;
                        break;
                    default:
                        ps.parameter[i].parData.ControlElement = CElement.UNDEFINED;
                        break;
                }

                // update value
                akfData.Digits2Value(p.parAdr, (uint)p.digits,
                                                out double val, out string strVal);
                akfData.Digits2Value(p.parAdr, (uint)p.minValue, out double min, out _);      // limits for the edit window
                akfData.Digits2Value(p.parAdr, p.maxValue, out double max, out _);

                // This switch uses the type that may have been changed to String above, so masked
                // rows receive "---" instead of a number.
                switch (ps.parameter[i].parData.DataType)
                {
                    case DType.U32:
                        ps.parameter[i].parData.ValueU32 = (uint)val;
                        ps.parameter[i].parData.MinValueU32 = (uint)min;
                        ps.parameter[i].parData.MaxValueU32 = (uint)max;
                        break;
                    case DType.I32:
                        ps.parameter[i].parData.ValueI32 = (int)val;
                        ps.parameter[i].parData.MinValueI32 = (int)min;
                        ps.parameter[i].parData.MaxValueI32 = (int)max;
                        break;
                    case DType.F32:
                        ps.parameter[i].parData.ValueF32 = (float)val;
                        ps.parameter[i].parData.MinValueF32 = (float)min;
                        ps.parameter[i].parData.MaxValueF32 = (float)max;
                        break;
                    case DType.Enum:
                        ps.parameter[i].parData.ValueEnum = (uint)val;
                        break;
                    case DType.String:
                        // do not show string values like service info
                        ps.parameter[i].parData.ValueString = "---";
                        break;
                    default:
                        ps.parameter[i].parData.ControlElement = CElement.UNDEFINED;
                        break;
                }
                pcnt++;
            }
        }

    }
}
