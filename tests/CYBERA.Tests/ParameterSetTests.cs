/*
 * Round-trips parameter-set files through the classes that write and read them: TalmeroMPS for
 * .mps, PD16APF for .apf with the AKF description, and PD32MCG for the .mpr device-name check. The
 * import grid test drives Form_ParameterSetImport through reflection: it sets the parsed file,
 * calls LoadData and clicks a cell of the sorted view. Settings.Instance.UserLevel is process-wide
 * state, so each test that depends on it sets it first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace CYBERA.Tests
{
    // parameter set files as the panels' Export writes them and the Import windows read them
    public class ParameterSetTests
    {
        [Fact]
        public void MpsWrittenByTheProgramIsReadBackWithItsValuesAndAcceptedVersion()
        {
            string file = Path.Combine(Path.GetTempPath(), "talmero-test.mps");
            GenParameterSet written = new GenParameterSet();
            written.paramFile.device = "SP01100";
            // A list with a range; SerialNumbers() expands it, so 205 is included.
            written.paramFile.serialNumbers = "100,200-210";
            written.parameter = new[] { new Parameter { parData = new ParSet { ParAddr = 0x69, DataType = DType.U32, ValueU32 = 1500 } } };
            // Written and read with separate TalmeroMPS instances, so nothing carries over in
            // memory.
            new TalmeroMPS().Save(file, false, written);

            GenParameterSet read = new GenParameterSet();
            string name = null;
            Assert.Equal(System.Windows.Forms.DialogResult.OK, new TalmeroMPS().Read(ref name, ref read, file));
            Assert.Equal("SP01100", read.paramFile.device);
            Assert.Equal(1500u, read.parameter[0].parData.ValueU32);
            // Copies the read values into an XmlParamData to use its version and serial-number
            // checks.
            XmlParamData data = new XmlParamData { MEDIversion = read.paramFile.MEDIversion, serialNumbers = read.paramFile.serialNumbers };
            Assert.True(int.Parse(data.MEDIversion.Split('.')[0]) >= 2);      // XmlParamData.CheckFormat refuses files below 2
            Assert.Contains(205u, data.SerialNumbers());
            Assert.DoesNotContain(12345u, data.SerialNumbers());                 // the import's SN_MISMATCH
        }

        [Fact]
        public void ImportGridKeepsEachGroupsLastParameter()
        {
            Settings.Instance.UserLevel = USERLEVEL_E.UL_DEVELOPER;
            Parameter P(ushort addr, DType type, uint value) => new Parameter { parData = new ParSet { ParAddr = addr, DataType = type, ValueU32 = value, AccessRights = 0xFFFF } };
            // Two groups, each a GroupHeadline followed by one U32 parameter, at 0x30 and 0x6B.
            Parameter[] device = { P(0x1E, DType.GroupHeadline, 0), P(0x30, DType.U32, 12345), P(0x6A, DType.GroupHeadline, 0), P(0x6B, DType.U32, 2222) };
            List<string> enums = new List<string>();
            using (Form_ParameterSetImport import = new Form_ParameterSetImport("SP01100", new TalmeroProtocol(), "/dev/ttyUSB58", 1, ref device, ref enums, device.Length))
            {
                // The file's entries are clones, so the edit below changes the file value only,
                // not the device array.
                XmlParamData file = new XmlParamData { MEDIversion = "2.0.0.0", device = "SP01100", serialNumbers = "", loadMode = 1, parSet = device.Select(x => (ParSet)x.parData.Clone()).ToArray() };
                // Entry 3 is 0x6B: device 2222, file 1500.
                file.parSet[3].ValueU32 = 1500;
                Type t = typeof(Form_ParameterSetImport);
                t.GetField("xmlParamData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(import, file);
                t.GetMethod("LoadData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(import, null);

                DataTable grid = (DataTable)t.GetField("ParameterTable", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(import);
                // Headline rows have an empty address, and addresses appear as four uppercase hex
                // digits.
                Assert.Equal(new[] { "", "0030", "", "006B" }, grid.Rows.Cast<DataRow>().Select(r => (string)r["Address"]));   // the serial number is no second headline
                Assert.Equal("1500", grid.Rows[3]["File Value"]);

                // sorted by address, the first grid row is 006B: a click on its Write cell toggles 006B alone
                System.Windows.Forms.DataGridView view = (System.Windows.Forms.DataGridView)t.GetField("ParaDataGridView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(import);
                // After a descending sort, view row 0 shows table row 3, so the click handler must
                // map the view row to the underlying row.
                view.Sort(view.Columns["Address"], System.ComponentModel.ListSortDirection.Descending);
                object[] before = grid.Rows.Cast<DataRow>().Select(r => r["Write"]).ToArray();
                t.GetMethod("ParaDataGridView_CellMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(import, new object[] { view,
                    new System.Windows.Forms.DataGridViewCellMouseEventArgs(0, 0, 0, 0, new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, 0, 0, 0)) });
                // Row 1 (0030) is unchanged and row 3 (006B) is toggled.
                Assert.Equal(before[1], grid.Rows[1]["Write"]);
                Assert.NotEqual(before[3], grid.Rows[3]["Write"]);
            }
        }

        [Fact]
        public void ApfAsExportedIsReadAndAHandEditedOneFailsTheChecksum()
        {
            // 167 x 1000000 + 105 x 100 = 167010500; Open(0) selects the first language.
            PD16AKF akf = new PD16AKF(167 * 1000000 + 105 * 100);
            Assert.True(akf.Open(0));
            // lines as Form_ParameterSetExport_PD16 wrote them for the stand-in's device
            string[] lines = { "ParaDesk_Parameter-File", "", "[Kennung]", akf.DeviceName, "167", akf.GetPFiles()[0], "81574", "",
                "[Liste]", "1\t167", "2\t105", "3\t2", "10\t1500", "11\t50", "12\t1", "13\t65526", "18\t2500", "", "[Text]", "created by TALMERO", "" };
            string file = Path.Combine(Path.GetTempPath(), "talmero-test.apf");
            File.WriteAllLines(file, lines);
            Assert.True(new PD16APF(file).Open(out string result), result);

            // as the edit window reads, changes and saves it: within the AKF's limits, 16-bit values as 16-bit digits
            PD16APF apf = new PD16APF();
            GenParameterSet ps = new GenParameterSet();
            string name = null;
            Assert.Equal(System.Windows.Forms.DialogResult.OK, apf.Read(ref name, ref ps, file));
            Parameter speed = ps.parameter.First(x => x.parData.ParAddr == 10);
            // The AKF gives register 10 a maximum of 3000, so 1750 is within range.
            Assert.Equal(3000u, speed.parData.MaxValueU32);
            speed.parData.ValueU32 = 1750;
            string saved = Path.Combine(Path.GetTempPath(), "talmero-test-saved.apf");
            apf.Save(saved, false, ps);
            // Register 13 is signed 16-bit (-10), yet it is saved as its 16-bit digits 65526 =
            // 0xFFF6.
            Assert.Contains("13\t65526", File.ReadAllLines(saved));
            Assert.Contains("10\t1750", File.ReadAllLines(saved));
            Assert.True(new PD16APF(saved).Open(out result), result);

            // Entry 12 is the "10\t1500" line; changing only the value makes Open report "wrong
            // checksum".
            lines[12] = "10\t1600";
            File.WriteAllLines(file, lines);
            Assert.False(new PD16APF(file).Open(out result));
            Assert.Equal("wrong checksum", result);
        }

        [Fact]
        public void MprOfTheShippedMcgMatchesTheDeviceItIsFor()
        {
            // 4 x 1000000 + 102 x 100 = 4010200, the same MCG Pd32PanelTests opens, whose
            // DeviceName is BSG_4.
            PD32MCG mcg = new PD32MCG(4 * 1000000 + 102 * 100);
            Assert.True(mcg.Open(0, out string error), error);
            PD32Protocol pd32 = new PD32Protocol();
            Assert.True(pd32.CheckMatchingMcgDeviceName("SP01165", mcg.DeviceName));    // the .mpr carries the MCG's device name
            Assert.False(pd32.CheckMatchingMcgDeviceName("SP01081", mcg.DeviceName));
        }
    }
}
