/*
 * Writes a parameter file in the .apf layout for a PD16 device. Clicking the button runs SaveAPF,
 * which asks for a path, collects address and decimal-place pairs from the AKF parameter set, and
 * computes a checksum. CreateAPF then writes the header, the pair list and a creation note. The
 * form closes after the click whether or not a file was saved.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using Serilog;

namespace CYBERA
{
    public partial class Form_ParameterSetExport_PD16 : Form
    {
        #region Variables

        string deviceName;
        Parameter[] ParameterArray;
        int ParameterCount;
        PD16AKF akfData;
        public Settings settings = Settings.Instance;
        /// <summary>
        /// Maps address to decimal places, kept sorted by address, which gives the line order of
        /// the [Liste] section.
        /// </summary>
        private SortedList<int, int> apfParamList = new SortedList<int, int>();
        int apfCheckSum;

        #endregion

        #region Constructor

        public Form_ParameterSetExport_PD16(string device, PD16Protocol MainInterface, string comPort, byte ModAddress, ref Parameter[] ParamArray, int ParamCount, PD16AKF akf)
        {
            InitializeComponent();
            Log.Information("Form_ParameterSetExport_PD16:Open:" + Text);

            deviceName = device;
            ParameterArray = ParamArray;
            ParameterCount = ParamCount;
            akfData = akf;

            checkBox_Service.Checked = false;
        }

        private void Form_SaveParameterSet_Shown(object sender, EventArgs e)
        {
        }

        #endregion

        #region Events

        private void ButtonSave_Click(object sender, EventArgs e)
        {
            SaveAPF();
            Close();
            Log.Information("Form_ParameterSetExport_PD16:BtnSave");
        }

        #endregion

        public void SaveAPF()
        {
            // Export parameter set to file
            SaveFileDialog dialog = new SaveFileDialog
            {
                Filter = "Parameter File|*.apf",
                Title = "Export Parameter File",
                InitialDirectory = settings.ParameterPath,
                FileName = deviceName + DateTime.Now.ToString("_yyyy-MM-dd_HH-mm-ss") + ".apf"
            };

            // Show save parameter set file dialog
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // The chosen folder becomes the starting folder for the next export.
                settings.ParameterPath = Path.GetDirectoryName(dialog.FileName);

                apfParamList.Clear();
                apfCheckSum = 0;

                int decimalPlaces = 0;

                // if address 1 is not contained in the external communication list of the device, the device id
                // needs to be added to be downloaded to the device
                if(!akfData.GetParameterSet().ContainsKey(1))
                {
                    // Here the device ID is stored as the value for address 1 and is added to the
                    // checksum like any other pair.
                    apfParamList.Add(1, akfData.deviceID);
                    apfCheckSum += 1;
                    apfCheckSum += akfData.deviceID;
                }

                foreach (KeyValuePair<int, PD16AKF.AkfParSet> entry in akfData.GetParameterSet())
                {
                    // Addresses up to 3 are always exported; higher ones only when their AKF SAVE
                    // flag is set.
                    if(entry.Key <= 3 || akfData.GetProperties(entry.Key, PD16AKF.AKF_FLAG.SAVE))
                    {
                        // Decimal places come from the first parameter whose address matches the
                        // key.
                        for (int i = 0; i < ParameterArray.Length; i++)
                        {
                            if (ParameterArray[i].parData.ParAddr == entry.Key)
                            {
                                decimalPlaces = (int)ParameterArray[i].parPD16_32.digits;
                                break;
                            }
                        }
                        apfParamList.Add(entry.Key, decimalPlaces);
                        apfCheckSum += entry.Key;
                        apfCheckSum += decimalPlaces;
                    }
                }
                // The final checksum is the pair sum times 7, integer-divided by 6; for example,
                // pairs (1,0), (2,1) and (5,2) sum to 11, and 77 / 6 gives 12.
                apfCheckSum = (apfCheckSum * 7) / 6;

                CreateAPF(dialog.FileName);

                string message = "Export parameter set to " + dialog.FileName;
                string title = "Export Parameter Set";
                MessageBoxButtons buttons = MessageBoxButtons.OK;
                MessageBoxIcon icon = MessageBoxIcon.Information;
                TalmeroMessageBox.Show(message, title, buttons, icon);
            }
        }

        void CreateAPF(string fileName)
        {
            List<string> fileData = new List<string>();
            fileData.Add("ParaDesk_Parameter-File"); // 1
            fileData.Add("");
            fileData.Add("[Kennung]"); // 3
            fileData.Add(akfData.DeviceName); // 4
            fileData.Add(akfData.deviceID.ToString()); // 5
            fileData.Add(akfData.GetPFiles()[0]); // 6
            fileData.Add(apfCheckSum.ToString()); // 7
            fileData.Add("");
            fileData.Add("[Liste]");
            foreach (KeyValuePair<int, int> entry in apfParamList)
            {
                fileData.Add(entry.Key.ToString() + "\t" + entry.Value.ToString());
            }
            fileData.Add("");
            fileData.Add("[Text]");
            // The note records the program version, the current time, and the user, domain and
            // machine names.
            fileData.Add("created by TALMERO V" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()
                + ";" + string.Format("{0};{1};{2};{3}", DateTime.Now, System.Environment.UserName, System.Environment.UserDomainName, System.Environment.MachineName));

            fileData.Add("");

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
