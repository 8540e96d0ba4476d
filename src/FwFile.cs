/*
 * Loads a firmware image in one of three formats, chosen by file extension, and hands it out block
 * by block for transfer. Text with ':' records selects TALMERO mode, S-record text selects
 * PD16_FREESCALE and a raw image selects PD32. LoadFile stores the mode in mfwMode, and
 * MachineCodeBlockCount and GetNextDataRecordBlock both switch on it. In TALMERO mode the data
 * comes from one StringReader cursor: LoadMfwFile rewinds it and GetNextDataRecordBlock advances
 * it, so blocks must be fetched in order. The other modes index a line array or a byte array by
 * block number, and failed checks are shown in message boxes and returned as false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Serilog;

namespace CYBERA
{
    class FwFile
    {
        private string fileName;
        /// <summary>
        /// Shared read position over MachineCode. GetNextHexRecord consumes one line per call, and
        /// SetupMachineCodeReader replaces the reader to start again from the first record.
        /// </summary>
        private StringReader MachineCodeReader;
        private string MachineCode;
        /// <summary>
        /// Block count for TALMERO mode, computed once in LoadMfwFile; the other modes work out
        /// their counts on demand in MachineCodeBlockCount.
        /// </summary>
        private int machineCodeBlockCount;
        /// <summary>
        /// Records per TALMERO block: MAX_CODE_BLOCK_BYTE_COUNT divided by the longest record, so a
        /// full block stays within that byte count.
        /// </summary>
        private int MaxCodeBlockLineCount;


        public int MachineCodeBlockCount
        {
            get
            {
                switch (mfwMode)
                {
                    case PROTOCOL.TALMERO:
                        return machineCodeBlockCount;
                    case PROTOCOL.PD16_FREESCALE:
                        // One block per line of the S-record file, matching the per-line indexing
                        // in GetNextDataRecordBlock.
                        return hexarray.Length;
                    case PROTOCOL.PD32:
                        // Ceiling division by the 512-byte write size: a 1300-byte image gives
                        // (1300 + 511) / 512 = 3 blocks, the last one only partly filled.
                        return (binArray.Length + PD32_FLASH_WRITE_SIZE - 1) / PD32_FLASH_WRITE_SIZE;
                    default:
                        return 0;
                }
            }
        }

        private const int MAX_CODE_BLOCK_BYTE_COUNT = 2000;
        /// <summary>
        /// Staging buffer for one TALMERO block. It must hold the block bytes plus the full
        /// 500-byte record array that GetNextDataRecordBlock copies at the current offset.
        /// </summary>
        private const int FRAME_BUFFER_SIZE = 10000;

        #region PD16_FREESCALE
        private string[] hexarray;
        /// <summary>
        /// Number of lines read by the latest GetFlashHexArray call; GetFirmwareBase walks hexarray
        /// up to this count.
        /// </summary>
        private int lineCount;
        #endregion

        #region PD32
        /// <summary>
        /// Whole PD32 image as read from disk; blocks are 512-byte slices of it.
        /// </summary>
        private byte[] binArray;
        private const int PD32_FLASH_WRITE_SIZE = 512;
        /// <summary>
        /// Header values of the last loaded PD32 image, keyed CHK, SIZE, ID and IMG. LoadBinFile
        /// parses CHK and SIZE as hexadecimal text.
        /// </summary>
        public Dictionary<string, string> binHdrInfo = new Dictionary<string, string>();
        #endregion

        private int mfwVariant;
        private string mfwProjectName;
        private string mfwDevice;
        private bool mfwFileLoaded;
        /// <summary>
        /// Selects the format branch in the count and data methods. It is set before a loader runs
        /// because SetupMachineCodeReader and GetParameter only act in TALMERO mode.
        /// </summary>
        private PROTOCOL mfwMode;

        public const int FW_VARIANT_NUL = 0;
        public const int FW_VARIANT_01 = 1;
        public const int FW_VARIANT_02 = 2;
        /// <summary>
        /// Variant codes assigned by LoadFile to S-record and raw images; an mfw file supplies its
        /// own number through its Variant line.
        /// </summary>
        public const int FW_VARIANT_ELF_S = 100;
        public const int FW_VARIANT_BIN = 101;

        #region properties
        public bool fwFileLoaded
        {
            get
            {
                return mfwFileLoaded;
            }
        }

        public int fwVariant
        {
            get
            {
                return mfwVariant;
            }
        }

        public string fwProjectName
        {
            get
            {
                return mfwProjectName;
            }
        }

        public string fwDevice
        {
            get
            {
                return mfwDevice;
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public FwFile()
        {
            fileName = null;
            mfwVariant = 0;
            mfwDevice = null;
            mfwFileLoaded = false;
            // The mode starts as UNDEFINED, so MachineCodeBlockCount gives 0 and
            // GetNextDataRecordBlock returns false until a load succeeds.
            mfwMode = PROTOCOL.UNDEFINED;
        }
        #endregion

        #region Public methodes

        /// <summary>
        /// load firmware file
        /// </summary>
        /// <param name="FilePath"></param>
        /// <returns></returns>
        public string LoadFile(string FilePath)
        {
            // Each call clears the previous identity first, so a failed load leaves fwFileLoaded
            // false and the name, device and variant empty or zero.
            string strResult = "Firmware file not loaded!";
            fileName = FilePath;
            mfwDevice = null;
            mfwProjectName = null;
            mfwVariant = 0;
            mfwFileLoaded = false;

            try
            {
                switch (Path.GetExtension(fileName).ToLower())
                {
                    case ".mfw":
                        // The mode is set before LoadMfwFile because the reader setup inside it
                        // does nothing in any other mode.
                        mfwMode = PROTOCOL.TALMERO;
                        if (LoadMfwFile())
                        {
                            // Reads the Variant, ProjectName and DeviceName lines from the whole
                            // file text. A missing Variant line yields null, which Convert.ToInt32
                            // turns into 0.
                            mfwVariant = Convert.ToInt32(GetParameter(MachineCode, "Variant"));
                            mfwProjectName = GetParameter(MachineCode, "ProjectName");
                            mfwDevice = GetParameter(MachineCode, "DeviceName");
                            mfwFileLoaded = true;
                            strResult = "Firmware file loaded";
                        }
                        else
                        {
                            // On a failed load the mode goes back to UNDEFINED, so block requests
                            // return nothing for a half-loaded file.
                            mfwMode = PROTOCOL.UNDEFINED;
                        }
                        break;
                    case ".s":
                        mfwMode = PROTOCOL.PD16_FREESCALE;
                        if (LoadSFile())
                        {
                            mfwVariant = FW_VARIANT_ELF_S;
                            mfwFileLoaded = true;
                            strResult = "Firmware file loaded";
                        }
                        else
                        {
                            mfwMode = PROTOCOL.UNDEFINED;
                        }
                        break;
                    case ".bin":
                        mfwMode = PROTOCOL.PD32;
                        if (LoadBinFile())
                        {
                            mfwVariant = FW_VARIANT_BIN;
                            mfwFileLoaded = true;
                            strResult = "Firmware file loaded";
                        }
                        else
                        {
                            mfwMode = PROTOCOL.UNDEFINED;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception from a loader or a header parse lands here, and its message is
                // returned to the caller as text instead of being thrown.
                MachineCode = "";
                mfwVariant = 0;
                strResult = "Error: The file could not be read: " + ex.Message;
            }
            return strResult;
        }

        /// <summary>
        /// Runs the S-record check and device-name extraction without setting fwFileLoaded or
        /// mfwMode, and returns the device name on success. It still replaces fileName and hexarray
        /// and may replace mfwDevice, so the file-time helpers and any later PD16 block requests
        /// then refer to the checked file. A faulty record still pops up the message box from
        /// LoadSFile.
        /// </summary>
        public string CheckFile(string FilePath)
        {
            string strResult = "Firmware file not loaded!";
            fileName = FilePath;

            try
            {
                switch (Path.GetExtension(fileName).ToLower())
                {
                    case ".mfw":
                        strResult = "Error: *.mfw file mode not implemented!";
                        break;
                    case ".s":
                        if (LoadSFile())
                        {
                            strResult = mfwDevice;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                strResult = "Error: The file could not be read: " + ex.Message;
            }
            return strResult;
        }

        /// <summary>
        /// load mfw file
        /// </summary>
        /// <returns></returns>
        private bool LoadMfwFile()
        {
            bool Result = false;
            int MaxCodeLineSize;
            int TotalCodeLines;

            // Load Machine Code Source File as String
            using (StreamReader fhdl = new StreamReader(fileName))
            {
                // The whole file is kept as text so GetParameter can search its header lines and
                // the reader can be recreated from it.
                MachineCode = fhdl.ReadToEnd();
            }

            // Setup Machine Code Reader
            SetupMachineCodeReader();

            // calculate MachineCode Block Count
            MaxCodeLineSize = 0;
            TotalCodeLines = 0;

            // First pass: counts the records and finds the longest one. It stops at the first line
            // that is not a valid ':' record, so only the run of records starting at the first one
            // is counted.
            while (true)
            {
                int len;

                if (!GetNextHexRecord(out _, out len))
                {
                    break;
                }
                if (MaxCodeLineSize < len)
                {
                    MaxCodeLineSize = len;
                }
                TotalCodeLines++;
            }
            // Defines Number of Hex Code Records in a Block
            MaxCodeBlockLineCount = MAX_CODE_BLOCK_BYTE_COUNT / MaxCodeLineSize;
            // Together with the line above: a longest record of 21 bytes gives 2000 / 21 = 95
            // records per block, and 300 records give (300 + 94) / 95 = 4 blocks.
            machineCodeBlockCount = (TotalCodeLines + MaxCodeBlockLineCount - 1) / MaxCodeBlockLineCount;

            // Setup Machine Code Reader again
            SetupMachineCodeReader();

            // The reader has just been rewound, so block reading starts at the first record again;
            // a file without any record reports failure.
            if (TotalCodeLines > 0)
            {
                Result = true;
            }

            return Result;
        }

        /// <summary>
        /// Prepare machine code reading for first line
        /// </summary>
        public void SetupMachineCodeReader()
        {
            // Lines before the first one starting with ':' are skipped as header text, and the
            // loop also ends at end of text, where Peek returns -1. Calling this again restarts
            // block reading from the first record.
            if (mfwMode == PROTOCOL.TALMERO)
            {
                MachineCodeReader = new StringReader(MachineCode); // Define Machine Code Reader
                                                                   // Search first line which starts with ":"
                while (MachineCodeReader.Peek() != ':' && MachineCodeReader.Peek() != -1)
                {
                    MachineCodeReader.ReadLine();
                }
            }
        }

        /// <summary>
        /// extract parameter over string finder from source
        /// </summary>
        /// <param name="Source"></param>
        /// <param name="ParameterName"></param>
        /// <returns></returns>
        private string GetParameter(string Source, string ParameterName)
        {
            string Result = null;
            if (mfwMode == PROTOCOL.TALMERO)
            {
                int Start;
                int Length;

                // Appending '=' ties the match to a name directly followed by its value, but
                // IndexOf still takes the first occurrence anywhere in the text.
                ParameterName = ParameterName + "=";

                Start = Source.IndexOf(ParameterName);
                if (Start > -1)
                {
                    Start = Start + ParameterName.Length;
                    // The value runs up to the next CRLF: for the line "DeviceName=ABC\r\n", Start
                    // points at 'A' and Length is 3.
                    Length = Source.IndexOf("\r\n", Start) - Start;
                    Result = Source.Substring(Start, Length);
                }
            }
            return Result;
        }

        /// <summary>
        /// Get next firmware ram code data
        /// </summary>
        /// <param name="idx"></param>
        /// <param name="dataBlock"></param>
        /// <returns></returns>
        public bool GetNextDataRecordBlock(uint idx, out byte[] dataBlock)
        {
            bool Result = false;
            // dataBlock starts as an empty array, so a branch that finds nothing still returns a
            // valid array along with false.
            dataBlock = new byte[0];

            switch (mfwMode)
            {
                case PROTOCOL.TALMERO:
                    {
                        // This branch ignores idx. TALMERO blocks come from the shared reader in
                        // sequence, so callers must request them in order after
                        // SetupMachineCodeReader.
                        byte[] ReadBuffer = new byte[FRAME_BUFFER_SIZE];
                        int ReadBufferIndex = 0;
                        int i;

                        for (i = 0; i < MaxCodeBlockLineCount; ++i)
                        {
                            int len;

                            if (!GetNextHexRecord(out byte[] rxData, out len))
                            {
                                break;
                            }
                            // CopyTo writes all 500 bytes of rxData, including the zeros after the
                            // record. The next record overwrites them because the index advances
                            // only by len, and the trimmed copy below keeps just the first
                            // ReadBufferIndex bytes.
                            rxData.CopyTo(ReadBuffer, ReadBufferIndex);
                            ReadBufferIndex += len;
                        }

                        dataBlock = new byte[ReadBufferIndex];
                        Array.Copy(ReadBuffer, dataBlock, ReadBufferIndex);

                        // A block is empty only when the reader is already past the last valid
                        // record, which is how callers detect the end of the data.
                        if (ReadBufferIndex == 0)
                        {
                            Result = false;
                        }
                        else
                        {
                            Result = true;
                        }
                    }
                    break;
                case PROTOCOL.PD16_FREESCALE:
                    {
                        if (idx < hexarray.Length)
                        {
                            // Each block is one S-record line as ASCII text with its trailing CR.
                            // Every stored line carries that CR, so an index in range always
                            // yields a non-empty block.
                            dataBlock = Encoding.ASCII.GetBytes(hexarray[idx]);
                            if (dataBlock.Length > 0)
                            {
                                Result = true;
                            }
                            else
                            {
                                Result = false;
                            }
                        }
                        else
                        {
                            Result = false;
                        }
                    }
                    break;
                case PROTOCOL.PD32:
                    {
                        // The block number becomes a byte offset: block 2 starts at byte 1024.
                        idx *= PD32_FLASH_WRITE_SIZE;
                        if (idx < binArray.Length)
                        {
                            dataBlock = new byte[PD32_FLASH_WRITE_SIZE];
                            // The last block is zero-padded: in a 1300-byte image, block 2 copies
                            // 276 bytes and leaves the rest of its 512 bytes at zero.
                            Array.Copy(binArray, idx, dataBlock, 0, Math.Min(PD32_FLASH_WRITE_SIZE, binArray.Length - idx));
                            Result = true;
                        }
                    }
                    break;
                default:
                    break;
            }
            return Result;
        }

        /// <summary>
        /// Get a record from machine code file and return it converted to bytes
        /// </summary>
        /// <returns>true if a record was read, false at the end of the code or on an invalid line</returns>
        public bool GetNextHexRecord(out byte[] HexData, out int HexDataLength)
        {
            // Records are decoded into a fixed 500-byte array. HexDataLength counts the bytes
            // actually filled, and callers must use only that many.
            HexData = new byte[500];
            HexDataLength = 0;

            string line = MachineCodeReader.ReadLine();
            if (line == null)
            {
                return false;
            }

            if (line.First<char>() != ':')
            {
                return false;   //first char is not ':', no valid line
            }

            // Every hex pair after the colon is decoded, so the returned bytes cover the whole
            // rest of the line, not only a data field.
            line = line.Remove(0, 1); // remove the ':'
            //Store the value of each byte in temporary array:
            for (int i = 0; i < line.Length; i += 2)
            {
                try
                {
                    HexData[HexDataLength++] = Convert.ToByte(line.Substring(i, 2), 16);
                }
                catch
                {
                    // An odd digit count, a non-hex character or more than 500 bytes throws inside
                    // the loop and marks the record invalid. LoadMfwFile and
                    // GetNextDataRecordBlock both treat false as the end of the data.
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// load freescale s-record file
        /// </summary>
        /// <returns></returns>
        private bool LoadSFile()
        {
            bool Result = false;
            // Three steps in order: read the lines, check every record, then extract the device
            // name. The file counts as loaded only if all three succeed.
            GetFlashHexArray();
            if (hexarray != null)
            {
                string msg;
                int lineIndex = CheckSrecordConsistency(out msg);
                if (lineIndex == 0)
                {
                    mfwDevice = GetFirmwareBase();
                    if (mfwDevice != null)
                    {
                        Result = true;
                    }
                }
                else
                {
                    // The first faulty record is reported with its one-based line number.
                    TalmeroMessageBox.Show($"{msg} in Line {lineIndex}", "Firmware File Check", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            return Result;
        }


        private void GetFlashHexArray()
        {
            try
            {
                // hexarray is cleared first, so a read failure swallowed by the catch leaves it
                // null for the callers to test.
                hexarray = null;
                FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                StreamReader sr = new StreamReader(fs);
                // The first pass counts lines so the array can be sized exactly; the stream is
                // then rewound for the second pass, which fills the array.
                for (lineCount = 0; sr.ReadLine() != null; lineCount++) ; // count number of lines
                fs.Position = 0;    // return to the beginning of the file
                hexarray = new string[lineCount];
                for (int i = 0; i < lineCount; i++)
                {
                    // ReadLine strips line endings, so each stored line gets a CR back; the
                    // consistency check trims it off again.
                    hexarray[i] = sr.ReadLine() + "\r"; // add the <CR> to make s-parser happy
                }
                sr.Close();
                fs.Close();
            }
            catch
            {

            }
            return;
        }

        /// <summary>
        /// Returns 0 when every line passes; otherwise it returns the one-based number of the first
        /// bad line and puts the reason in msg. A null array also returns 0.
        /// </summary>
        private int CheckSrecordConsistency(out string msg)
        {
            const int srecHeaderLength = 2;

            msg = "";
            if (hexarray == null)
            {
                return 0;
            }

            for (int i = 0; i < hexarray.Length; i++)
            {
                string s = hexarray[i].Trim('\r');
                if (s[0] == 'S')
                {
                    if (s[1] >= '0' && s[1] <= '9')
                    {
                        // Dropping the 'S' and the type digit leaves the count, address, data and
                        // checksum as hex pairs.
                        s = s.Remove(0, srecHeaderLength);
                        if ((s.Length % 2) == 0)
                        {
                            int checksum = 0;
                            for (int j = 0; j < s.Length; j += 2)
                            {
                                checksum += Convert.ToInt32(s.Substring(j, 2), 16);
                            }
                            // All bytes, checksum included, must add up to 0xFF in the low byte:
                            // for "S9030000FC", 03 + 00 + 00 + FC = 0xFF.
                            if ((checksum & 0xFF) != 0xff)
                            {
                                msg = "checksum error";
                                return i + 1;
                            }
                        }
                        else
                        {
                            msg = "odd number of characters";
                            return i + 1;
                        }
                    }
                    else
                    {
                        msg = "wrong record type";
                        return i + 1;
                    }
                }
                else
                {
                    msg = "wrong startcode";
                    return i + 1;
                }
            }
            return 0;
        }

        private string GetFirmwareBase()
        {
            string firmwareBase = null;

            // The lines are read again from fileName, which refreshes both hexarray and lineCount
            // before the scan.
            hexarray = null;
            if (fileName != null)
            {
                GetFlashHexArray();
            }

            // The scan runs only when the file has at least two lines.
            if ((hexarray != null) && (hexarray.GetUpperBound(0) > 0))
            {
                int k = 0;
                while (k < lineCount)
                {
                    string singleline;

                    // read records
                    if ((k + 1) < lineCount)
                    {
                        singleline = hexarray[k] + hexarray[k + 1];
                        k = k + 2;

                    }
                    else
                    {
                        singleline = hexarray[k];
                        k++;
                    }
                    if (Path.GetExtension(fileName).ToLower() == ".s")
                    { // ELF file
                        // Later pairs are checked too, and firmwareBase is reset on each match, so
                        // the last matching pair decides the result.
                        if (singleline.Contains("5350303130") ||    //SP0010
                            singleline.Contains("5350303131") ||    //SP0011
                            singleline.Contains("53503130") ||      //SP010
                            singleline.Contains("53503131") ||      //SP011
                            singleline.Contains("475453"))          //GTS
                        {
                            int index;
                            if (singleline.Contains("5350303130"))  //SP0010
                            {
                                index = singleline.IndexOf("5350303130", 0);
                            }
                            else if (singleline.Contains("5350303131"))     //SP0011
                            {
                                index = singleline.IndexOf("5350303131", 0);
                            }
                            else if (singleline.Contains("53503130"))       //SP010
                            {
                                index = singleline.IndexOf("53503130", 0);
                            }
                            else if (singleline.Contains("53503131"))       //SP011
                            {
                                index = singleline.IndexOf("53503131", 0);
                            }
                            else                                            //GTS
                            {
                                index = singleline.IndexOf("475453", 0);
                            }
                            // From the first match, the text is decoded one character per two hex
                            // digits until a space, LF or CR code. If none appears, decoding runs
                            // to the end of the joined text.
                            string s = singleline.Substring(index);
                            int len = s.Length / 2;
                            Log.Debug($"FirmwareBase-Index: {index}");
                            firmwareBase = "";
                            for (int i = 0; i < len; i++)
                            {
                                string b = s.Substring(i * 2, 2);
                                if (b.Equals("20") || b.Equals("0A") || b.Equals("0D"))
                                {
                                    break;
                                }
                                firmwareBase += ((char)Convert.ToUInt16(b, 16)).ToString();
                            }
                        }
                    }
                    else if (Path.GetExtension(fileName).ToLower() == ".hex")
                    { // HEX File
                        if (singleline.Contains("535000003031000030") || //SP0010
                            singleline.Contains("535000003031000031") || //SP0011
                            singleline.Contains("535000003131") ||      //SP011
                            singleline.Contains("535000003130"))        //SP010
                        {
                            int index;
                            if (singleline.Contains("535000003031000030"))      //SP0010
                            {
                                index = singleline.IndexOf("535000003031000030", 0);
                            }
                            else if (singleline.Contains("535000003031000031")) //SP0011
                            {
                                index = singleline.IndexOf("535000003031000031", 0);
                            }
                            else if (singleline.Contains("535000003131"))       //SP011
                            {
                                index = singleline.IndexOf("535000003131", 0);
                            }
                            else                                                //SP010
                            {
                                index = singleline.IndexOf("535000003130", 0);
                            }
                            string s = singleline.Substring(index);
                            int len = s.Length / 2;
                            firmwareBase = "";

                            for (int i = 0; i < len; i++)
                            {
                                string b = s.Substring(i * 2, 2);
                                if (b.Equals("20") || b.Equals("0a") || b.Equals("0d"))
                                {
                                    break;
                                }
                                // In this branch, zero bytes between characters are skipped
                                // instead of ending the name.
                                if (!b.Equals("00"))
                                {
                                    firmwareBase += ((char)Convert.ToUInt16(b, 16)).ToString();
                                }
                            }
                        }
                    }
                    else
                    {
                        // Any other extension stops the scan and leaves the result null.
                        break;
                    }
                }
            }
            // A null result makes LoadSFile fail even when every record passed its check.
            Log.Debug("FirmwareBase: " + firmwareBase);
            return firmwareBase;
        }

        private bool LoadBinFile()
        {

            binArray = File.ReadAllBytes(fileName);
            if (binArray != null)
            {
                Log.Debug($"Load BIN length {binArray.Length}");
                PD32ImageHeader hdr = new PD32ImageHeader();
                // The image is usable only if CalcChecksum succeeds; only then is the header read
                // into binHdrInfo and compared.
                if (hdr.CalcChecksum(binArray, out uint sum))
                {
                    hdr.LoadImgHdrData(binArray, ref binHdrInfo);
                    Log.Debug(":CHK = 0x" + binHdrInfo["CHK"]);
                    Log.Debug(":SIZE= 0x" + binHdrInfo["SIZE"]);
                    Log.Debug(":ID  = " + binHdrInfo["ID"]);
                    Log.Debug(":IMG = " + binHdrInfo["IMG"]);
                    Log.Debug("FileCodeSize= 0x" + (binArray.Length).ToString("X8"));

                    // The sum computed over the image must equal the CHK header value, and the
                    // file length must equal SIZE, both stored as hex text.
                    if (sum != uint.Parse(binHdrInfo["CHK"], System.Globalization.NumberStyles.HexNumber))
                    {
                        TalmeroMessageBox.Show($"wrong checksum", "Firmware File Check", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return false;
                    }
                    if (binArray.Length != uint.Parse(binHdrInfo["SIZE"], System.Globalization.NumberStyles.HexNumber))
                    {
                        TalmeroMessageBox.Show($"wrong file size", "Firmware File Check", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return false;
                    }
                    return true;
                }
                else
                {
                    TalmeroMessageBox.Show($"wrong file format", "Firmware File Check", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            return false;
        }
        #endregion

        #region Public helper methods
        /// <summary>
        /// Returns an empty string until LoadFile or CheckFile has set a file name; the time is
        /// formatted with the current culture.
        /// </summary>
        public string GetFirmwareFileCreationTime()
        {
            string temp = "";
            if (fileName != null)
            {
                var fileInfo = new FileInfo(fileName);
                temp = fileInfo.CreationTime.ToString();
            }
            return temp;
        }

        /// <summary>
        /// Reports the file's last write time, not its last access time, in the current culture's
        /// format.
        /// </summary>
        public string GetFirmwareFileLastAccessTime()
        {
            string temp = "";
            if (fileName != null)
            {
                var fileInfo = new FileInfo(fileName);
                temp = fileInfo.LastWriteTime.ToString();
            }
            return temp;
        }
        #endregion
    }
}
