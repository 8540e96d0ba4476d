/*
 * Writes recorded samples to a semicolon-separated file and reads them back. The file has four
 * header lines: the program name with major.minor version, an info line, column names, and channel
 * names. Each data row holds time, trigger, mode letter and eight channel values. Create opens the
 * writer, Write appends rows while it is open, and Close ends it. Load reads a file chosen in a
 * dialog and accepts it only if the version matches the running assembly's major.minor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace CYBERA
{
    class CsvData
    {
        /// <summary>
        /// Null whenever no file is open. Write silently does nothing in that state.
        /// </summary>
        StreamWriter logData;
        public CsvData()
        {
        }

        public string Create(string fname, string infoText, string[] channelText)
        {
            // Calling Create again closes any file still open, so only one file is written at a
            // time.
            if (logData != null)
            {
                logData.Close();
                logData = null;
            }

            logData = new StreamWriter(fname);
            // Only the major and minor parts of the assembly version go into the header, and Load
            // compares exactly these.
            string[] ver = Assembly.GetExecutingAssembly().GetName().Version.ToString().Split('.');
            logData.WriteLine(string.Format("{0};V{1}.{2};", "TALMERO", ver[0], ver[1]));

            // get info text data
            infoText = infoText.Replace("\n", ";");
            // Each line of the info text becomes its own field after "Info:". Load rebuilds the
            // text from these fields.
            logData.WriteLine("Info:;" + infoText + ";");
            
            // write names of columns
            logData.WriteLine("Time[ms];Trg;Mode;CH1;CH2;CH3;CH4;CH5;CH6;CH7;CH8;");

            // write unit of columns and channel names
            string line = ";;;";  // time, trig and mode are dimensionless
            // channelText must hold at least eight entries; otherwise indexing throws.
            for (int i = 0; i < 8; i++)
            {
                line += channelText[i] + ";"; 
            }
            logData.WriteLine(line);

            return Path.GetFileName(fname);
        }

        public void Write(RecDataSample data)
        {
            if (logData != null)
            {
                string mode = "-";

                // Mode values outside 1 to 4 are written as "-". Load maps the letter back to 0 to
                // 4 through its position in "-ANSR".
                switch(data.mode)
                {
                    case 1: mode = "A"; break;
                    case 2: mode = "N"; break;
                    case 3: mode = "S"; break;
                    case 4: mode = "R"; break;
                }

                // Channel values are formatted with three decimals in the current culture.
                // Precision beyond that is lost on reload.
                logData.WriteLine(string.Format("{0};{1};{2};{3:0.000};{4:0.000};{5:0.000};{6:0.000};{7:0.000};{8:0.000};{9:0.000};{10:0.000};",
                                data.time,
                                data.trigger ? 1 : 0,
                                mode,
                                data.ch[0],
                                data.ch[1],
                                data.ch[2],
                                data.ch[3],
                                data.ch[4],
                                data.ch[5],
                                data.ch[6],
                                data.ch[7])
                            );
            }
        }
        public void Close()
        {
            if (logData != null)
            {
                logData.Close();
                logData = null;
            }
        }

        /// <summary>
        /// Returns the number of data rows read. It returns 0 when the dialog is cancelled or the
        /// header does not match. Malformed data rows make the Parse calls throw, and nothing here
        /// catches that.
        /// </summary>
        public int Load(string path, ref List<RecDataSample> recordData, out string infoText, out string[] chNames)
        {
            int cnt = 0;
            chNames = new string[8];
            infoText = "";
            OpenFileDialog fd = new OpenFileDialog()
            {
                Filter = "Record Data|*.csv",
                Title = "Import Record Data Samples"
            };
            if (fd.ShowDialog() == DialogResult.OK)
            {
                string[] allLines = File.ReadAllLines(fd.FileName);
                for (int i = 0; i < allLines.Length; i++)   // CSV header
                {
                    string[] fields = allLines[i].Split(';');
                    switch (i)
                    {
                        case (0):
                            if (fields[0] == "TALMERO")    // check version 
                            {
                                string[] ver = Assembly.GetExecutingAssembly().GetName().Version.ToString().Split('.');
                                if (fields[1] == string.Format("V{0}.{1}", ver[0], ver[1]))     // as Create writes it
                                    continue;
                            }
                            TalmeroMessageBox.Show("CSV format does not match", "CSV Import", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return 0;

                        case (1):
                            // The first field ("Info:") and the last field (empty, after the
                            // trailing ';') are dropped. For example, "Info:;a;b;" splits into 4
                            // fields, and the 2 middle ones join to "a\nb".
                            infoText = string.Join("\n", fields, 1, fields.Length - 2);
                            break;

                        case (2):       // ignore line with column names
                            break;

                        case (3):
                            for (int ch = 0; ch < 8; ch++)
                                chNames[ch] = fields[ch + 3];

                            // The caller's list is cleared only after the header rows pass. A file
                            // with fewer than four lines leaves it untouched.
                            recordData.Clear();
                            break;

                        default:
                            RecDataSample data = new RecDataSample();
                            data.time = uint.Parse(fields[0]);
                            data.trigger = uint.Parse(fields[1]) != 0;
                            // "-" maps to 0 and A, N, S, R map to 1 to 4, matching Write. An
                            // unknown letter gives -1.
                            data.mode = "-ANSR".IndexOf(fields[2]);     // the mode letter Write puts
                            for (int ch = 0; ch < 8; ch++)
                            {
                                data.ch[ch] = double.Parse(fields[ch + 3]);
                            }
                            recordData.Add(data);       // one row
                            cnt++;

                            break;
                    }
                }
            }

            return cnt;
        }
    }
}
