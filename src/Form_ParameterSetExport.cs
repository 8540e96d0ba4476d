using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Serilog;

namespace CYBERA
{
    // TALMERO parameter set export (.mps) through TalmeroMPS; the dialog (developer) sets serial numbers and load mode
    public partial class Form_ParameterSetExport : Form
    {
        #region Variables

        string deviceName;
        Parameter[] ParameterArray;
        List<string> EnumStrings;
        int ParameterCount;

        #endregion

        #region Constructor

        public Form_ParameterSetExport(string device, ref Parameter[] ParamArray, ref List<string> EnumStr, int ParamCount)
        {
            InitializeComponent();
            Log.Information("Form_ParameterSetExport:Open:" + Text);

            deviceName = device;
            ParameterArray = ParamArray;
            EnumStrings = EnumStr;
            ParameterCount = ParamCount;

            checkBox_Selectable.Checked = false;
        }

        #endregion

        #region Events

        private void ButtonSave_Click(object sender, EventArgs e)
        {
            // The text is trimmed, so a field holding only blanks counts as empty, which the label
            // defines as all serial numbers. The checkbox value goes along as the load mode.
            new TalmeroMPS().Write(deviceName, textBox_SerialNumbers.Text.Trim(), checkBox_Selectable.Checked, EnumStrings, ParameterArray, ParameterCount);
            Close();
            Log.Information("Form_ParameterSetExport:BtnSave");
        }

        #endregion

        // export without dialog: all serial numbers, block mode
        public void SaveXmlParameterFile()
        {
            new TalmeroMPS().Write(deviceName, "", false, EnumStrings, ParameterArray, ParameterCount);
        }
    }
}
