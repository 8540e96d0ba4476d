/*
 * Holds a parameter file's header and its ParSet array. It checks the header's major version,
 * builds a tooltip summary, and expands the serial-number text into a list of numbers. Copy
 * returns a shallow copy of the object. Parse failures in CheckFormat and SerialNumbers are
 * reported to the user in a message box; SerialNumbers also logs them through Serilog.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CYBERA
{
    public class XmlParamData
    {
        //#~#~# Header
        public string MEDIversion;
        public DateTime createDate;
        public string userName;
        public string domainName;
        public string hostName;               
        public string device;

        public uint serialNumberLimitMin;
        public uint serialNumberLimitMax;
        public string serialNumbers;
        public DateTime validUntil;
        public uint loadMode;              //#~ Block=0 , Selectable=1
        public string akfFileName;            //#~ PD16 APF header
        public string apfFileName;
        public string apfdeviceName;
        public int apfdeviceId;
        public int apfFileId;
        public int apfChksum;
        public string apfInfoText;
        public const int PARAMETER_SET_BLOCK      = 0;
        public const int PARAMETER_SET_SELECTABLE = 1;
        public List<string> EnumStrings = new List<string>();

        //#~#~# Data
        public ParSet[] parSet;

        public bool CheckFormat()
        {
            // Only the part before the first dot is compared, so "1.9" is rejected and "2.0"
            // passes. A null or non-numeric MEDIversion throws here instead of returning false.
            if (uint.Parse(MEDIversion.Split('.')[0]) < 2)
            {
                TalmeroMessageBox.Show("wrong MPS format", "Error", MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
                return false;
            }
            return true;
        }

        public string ToolTip()
        {
            string info = "";
            info += "TALMERO: V " + MEDIversion + Environment.NewLine;
            info += "Created: " + createDate.ToString() + Environment.NewLine;
            info += "Creator: " + domainName + "/" + userName + Environment.NewLine;
            // Any loadMode other than PARAMETER_SET_SELECTABLE is shown as "Block", including
            // values other than 0 and 1.
            info += "Mode: " + ((loadMode == PARAMETER_SET_SELECTABLE) ? "Selection" : "Block") + Environment.NewLine;
            info += "SerialNumbers: " + serialNumbers + Environment.NewLine;
            return info;
        }

        /// <summary>
        /// Expands a comma list of single numbers and inclusive ranges. For example, "3,5-7" yields
        /// 3, 5, 6, 7. Empty items, such as those from ",," or a trailing comma, are skipped.
        /// </summary>
        public List<uint> SerialNumbers()
        {
            List<uint> numbers = new List<uint>();
            numbers.Clear();
            if (!string.IsNullOrEmpty(serialNumbers))
            {
                try
                {
                    foreach (string si in serialNumbers.Split(','))
                    {
                        if (si.Length > 0)
                        {
                            if (si.Contains("-"))
                            {
                                string[] search = si.Split('-');
                                uint start = uint.Parse(search[0]);
                                uint end = uint.Parse(search[1]);

                                // A long counter keeps the loop from wrapping when end equals
                                // uint.MaxValue. If start is greater than end, nothing is added.
                                for (long s = start; s <= end; s++)
                                    numbers.Add((uint)s);
                            }
                            else
                            {
                                numbers.Add(uint.Parse(si));
                            }
                        }
                    }
                    Log.Debug(string.Format("{0} Serial Numbers", numbers.Count));
                }
                catch
                {
                    // The list is still returned, holding whatever numbers were added before the
                    // failing item.
                    Log.Error("SerialNumbers Parse Error");
                    TalmeroMessageBox.Show("Parse SerialNumber", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }

            return numbers;
        }

        /// <summary>
        /// The clone shares the parSet array, the EnumStrings list and the ParSet objects with the
        /// original.
        /// </summary>
        public XmlParamData Copy()
        {
            return (XmlParamData)this.MemberwiseClone();
        }
    }
}
