/*
 * Writes a parameter file in the .mpr layout for a PD32 device, built from the MCG parameter set.
 * SaveMPR asks for a path, then matches each MCG entry by id to a loaded parameter to get its
 * decimal places. From these it builds two sorted line lists and a checksum. CreateMPR then writes
 * the header, the saved parameters, a creation note, and a service section that holds every
 * matched entry.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using Serilog;

namespace CYBERA
{
    public partial class Form_ParameterSetExport_PD32 : Form
    {
        #region Variables

        string deviceName;
        Parameter[] ParameterArray;
        int ParameterCount;
        PD32MCG mcgData;
        public Settings settings = Settings.Instance;
        /// <summary>
        /// Lines of the form module, tab, address, tab, decimal places, keyed by MCG key; the key
        /// itself is not written to the file.
        /// </summary>
        private SortedList<int, string> mprParamList = new SortedList<int, string>();
        /// <summary>
        /// Holds the same lines for every matched entry, not only those selected for saving.
        /// </summary>
        private SortedList<int, string> mprServiceList = new SortedList<int, string>();
        uint mprCheckSum;

        #endregion

        #region Constructor

        public Form_ParameterSetExport_PD32(string device, PD32Protocol MainInterface, string comPort, byte ModAddress, ref Parameter[] ParamArray, int ParamCount, PD32MCG mcg)
        {
            InitializeComponent();
            Log.Information("Form_ParameterSetExport_PD16:Open:" + Text);

            deviceName = device;
            ParameterArray = ParamArray;
            ParameterCount = ParamCount;
            mcgData = mcg;

            checkBox_Service.Checked = false;
        }

        private void Form_SaveParameterSet_Shown(object sender, EventArgs e)
        {
        }

        #endregion

        #region Events

        private void ButtonSave_Click(object sender, EventArgs e)
        {
            SaveMPR();
            Close();
            Log.Information("Form_ParameterSetExport_PD16:BtnSave");
        }

        #endregion

        public void SaveMPR()
        {
            // Export parameter set to file
            SaveFileDialog dialog = new SaveFileDialog
            {
                Filter = "Parameter File|*.mpr",
                Title = "Export Parameter File",
                InitialDirectory = settings.ParameterPath,
                FileName = deviceName + DateTime.Now.ToString("_yyyy-MM-dd_HH-mm-ss") + ".mpr"
            };

            // Show save parameter set file dialog
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                settings.ParameterPath = Path.GetDirectoryName(dialog.FileName);

                mprParamList.Clear();
                mprServiceList.Clear();
                mprCheckSum = 0;

                uint decimalPlaces = 0;

                // go through the mcg data and pick the parameters the way they are defined there.
                foreach (KeyValuePair<int, PD32MCG.McgParSet> entry in mcgData.GetParameterSet())
                {
                    // Only the first ParameterCount array entries are searched and group headlines
                    // are skipped; an MCG entry with no match adds no line and no checksum.
                    for (int i = 0; i < ParameterCount; i++)
                    {
                        if (ParameterArray[i].parData.DataType != DType.GroupHeadline && ParameterArray[i].parPD16_32.id == entry.Key)
                        {
                            if(mcgData.GetProperties(entry.Key, PD32MCG.MCG_FLAG.SIGNED))
                            {
                                // show signed format if it is an signed type
                                if(entry.Value.minValue >= Int16.MinValue && entry.Value.maxValue <= Int16.MaxValue)
                                {
                                    // The cast to Int16 and back to uint sign-extends values of
                                    // 0x8000 and above; for example, 65535 becomes -1 and is
                                    // written as 4294967295, while smaller values pass unchanged.
                                    decimalPlaces = (uint)((Int16)ParameterArray[i].parPD16_32.digits);
                                }
                                else
                                {
                                    decimalPlaces = ParameterArray[i].parPD16_32.digits;
                                }
                            }
                            else
                            {
                                decimalPlaces = ParameterArray[i].parPD16_32.digits;
                            }

                            // Create parameter line and add file to the other file strings.
                            if (entry.Key <= 1 || mcgData.GetProperties(entry.Key, PD32MCG.MCG_FLAG.SAVE))
                            {
                                // Keys up to 1 are always saved; higher keys need the MCG SAVE
                                // flag.
                                mprParamList.Add(entry.Key, entry.Value.parMod.ToString() + "\t" + entry.Value.parAdr.ToString() + "\t" + decimalPlaces.ToString());

                                // calc checksum for the parameter set file
                                mprCheckSum += (uint)entry.Value.parMod;
                                mprCheckSum += (uint)entry.Value.parAdr;
                                mprCheckSum += (uint)decimalPlaces;
                            }
                            mprServiceList.Add(entry.Key, entry.Value.parMod.ToString() + "\t" + entry.Value.parAdr.ToString() + "\t" + decimalPlaces.ToString());
                            // Stopping at the first match means each MCG entry adds at most one
                            // line to each list.
                            break;
                        }
                    }
                }

                // complete checksum
                mprCheckSum = (((mprCheckSum & 0x0FFFFFFF) ^ 0x55555555));

                // The checksum above keeps the low 28 bits and XORs them with 0x55555555, so its
                // top hex digit is always 5; for example, a sum of 0x10 becomes 0x55555545,
                // written as "55555545".
                CreateMPR(dialog.FileName);

                string message = "Export parameter set to " + dialog.FileName;
                string title = "Export Parameter Set";
                MessageBoxButtons buttons = MessageBoxButtons.OK;
                MessageBoxIcon icon = MessageBoxIcon.Information;
                TalmeroMessageBox.Show(message, title, buttons, icon);
            }
        }

        void CreateMPR(string fileName)
        {
            // The header has the same layout as the .apf export, except for the first line and the
            // checksum, which is written in lowercase hex.
            List<string> fileData = new List<string>
            {
                "MOSCA_ParaDesk_Parameter-File(TALMERO)",                      // line 1
                "",
                "[Kennung]",                                                // line 3
                mcgData.DeviceName,                                         // line 4
                mcgData.deviceID.ToString(),                                // line 5
                mcgData.GetPFiles()[0],                                     // line 6
                mprCheckSum.ToString("x"),                                  // line 7
                "",
                "[Liste]"
            };
            foreach (KeyValuePair<int, string> entry in mprParamList)
            {
                fileData.Add(entry.Value);
            }
            fileData.Add("");
            fileData.Add("[Text]");
            fileData.Add("created by TALMERO V" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()
                + ";" + string.Format("{0};{1};{2};{3}", DateTime.Now, System.Environment.UserName, System.Environment.UserDomainName, System.Environment.MachineName));
            fileData.Add("");
            fileData.Add("");
            // The service section is written on every export, after the creation note.
            fileData.Add("[Service...]");
            foreach (KeyValuePair<int, string> entry in mprServiceList)
            {
                fileData.Add(entry.Value);
            }

            // Creating and closing the file first empties any existing file of that name, so the
            // appends below start from an empty file.
            File.Create(fileName).Close();
            foreach (string str in fileData)
            {
                File.AppendAllText(fileName, str + Environment.NewLine);
            }
        }
    }
}
