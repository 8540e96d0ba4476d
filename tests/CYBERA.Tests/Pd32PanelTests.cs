/*
 * Opens the shipped MCG for device 4 with firmware 102 and checks names, flags, conversions and
 * user-level permissions. It then exercises PD32Protocol against simulated devices: a paged
 * parameter block read, a cyclic operating-unit request, and the operating-unit window's
 * type-plate read. The last test lets the window open the port itself and releases it afterwards
 * with the window's own handler.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace CYBERA.Tests
{
    // the PD32 panel's parameter description (the shipped MCG) and its block read against the stand-in
    public class Pd32PanelTests
    {
        /// <summary>
        /// 4010200; Open(1) gives English names and Open(0) German.
        /// </summary>
        const uint MCG_ID = 4 * 1000000 + 102 * 100;      // device id 4, firmware 102

        [Fact]
        public void ShippedMcgPassesItsChecksumAndGivesPermissionsByUserLevel()
        {
            // Each user level gets its own PD32MCG, opened after the level is set.
            Settings.Instance.UserLevel = USERLEVEL_E.UL_BASIC;
            PD32MCG basic = new PD32MCG(MCG_ID);
            Assert.True(basic.Open(1, out string error), error);
            Assert.Equal("BSG_4", basic.DeviceName);
            Assert.Equal("Operating mode", basic.GetParameter(1002).name);
            Assert.Equal(DType.Enum, basic.GetParameter(1002).dataType);
            Assert.Equal(PD32MCG.MCG_PERMISSION.NO_VIEW, basic.GetParameter(1004).permission);
            Assert.True(basic.GetProperties(2001, PD32MCG.MCG_FLAG.MEASURE));      // watch window
            Assert.True(basic.GetProperties(2002, PD32MCG.MCG_FLAG.FAILURE));      // error window
            // -33 is stored as its 32-bit two's complement, 0xFFFFFFDF.
            Assert.True(basic.Value2Digits(1003, "-33", out uint digits));
            Assert.Equal(unchecked((uint)-33), digits);

            Settings.Instance.UserLevel = USERLEVEL_E.UL_EXPERT;
            PD32MCG expert = new PD32MCG(MCG_ID);
            Assert.True(expert.Open(0, out error), error);
            Assert.Equal(PD32MCG.MCG_PERMISSION.WRITE, expert.GetParameter(1004).permission);
            Assert.Equal("Betriebsart", expert.GetParameter(1002).name);
        }

        [Fact]
        public void BlockReadPagesThroughAllParameters()
        {
            const string PORT = "/dev/ttyUSB47";
            PD32Protocol pd32 = new PD32Protocol();
            pd32.SetComWriteHandler(ComManager.Instance.Write);
            using (StandInPort device = new StandInPort(PORT, PROTOCOL.PD32, "pd32 adr=35 id=4 img=200 fw=102"))
            {
                // Filled through ref across all pages, keyed by parameter number.
                SortedList<int, PD32Protocol.ParaStruct> block = new SortedList<int, PD32Protocol.ParaStruct>();
                int result = 3;
                // ReceiveParaBlock returns 3 while more pages follow, so the next page is
                // requested; any other result ends the loop, including a 0 from a Wait timeout.
                for (byte page = 0; result == 3; page++)
                {
                    pd32.SendReadParaBlock(PORT, 35, page);
                    result = StandInPort.Wait(() => pd32.ReceiveParaBlock(PORT, 35, ref block, device.Next));
                }
                Assert.Equal(1, result);
                // Pages hold 16 entries, so 22 entries take two pages.
                Assert.Equal(22, block.Count);                       // two pages: 16 + 6
                Assert.Equal(4u, block[0].value);                    // (0,0) device id
                Assert.Equal("Speed setpoint", block[1000].description);
            }
        }

        [Fact]
        public void OperatingUnitReportsKeysAndPotentiometerOfACob()
        {
            const string PORT = "/dev/ttyUSB48";
            PD32Protocol pd32 = new PD32Protocol();
            pd32.SetComWriteHandler(ComManager.Instance.Write);
            using (StandInPort device = new StandInPort(PORT, PROTOCOL.PD32, "pd32 adr=41 id=119 img=1100 fw=100 ou=cob"))
            {
                PD32Protocol.P32OpUnitData data = new PD32Protocol.P32OpUnitData();
                // A cyclic request to address 41; the reply fills data.
                pd32.OU_CyclicRequest(PORT, 41);
                Assert.Equal(1, StandInPort.Wait(() => pd32.OU_ParseResponse(PORT, 41, ref data, device.Next)));
                Assert.Equal(PD32Protocol.RequestType.RT_CyclicRequest, data.requestType);
                Assert.Equal(PD32Protocol.OperationUnitType.OUT_COB, data.opUnit);
                Assert.InRange(data.cycCob.keyCode, 0, 5);
            }
        }

        [Fact]
        public void OperatingUnitWindowShowsEveryFieldOfTheAllFieldsTypePlateReply()
        {
            const string PORT = "/dev/ttyUSB49";
            new PD32Protocol().SetComWriteHandler(ComManager.Instance.Write);
            // The device is started without a StandInPort because the window connects the port
            // itself.
            DetectionTests.StandIn("start " + PORT + " pd32 adr=41 id=119 img=1100 fw=100 ou=cob");
            Form_OperationUnit_PD32 window = new Form_OperationUnit_PD32(PORT, 41, "SP01261");
            try
            {
                window.Show();
                Control Find(string name) => window.Controls.Find(name, true)[0];
                // Calls the private click handler directly, with the All button as sender.
                typeof(Form_OperationUnit_PD32).GetMethod("buttonDTPF_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { Find("buttonDTPF_All"), EventArgs.Empty });
                Stopwatch t = Stopwatch.StartNew();
                // Pumps messages until the check-time label leaves "?" or 5 s pass, so the window
                // can handle the reply and fill its labels.
                while (Find("labelDTPF_CheckTime").Text == "?" && t.ElapsedMilliseconds < 5000)
                    Application.DoEvents();
                Assert.Equal("COB", Find("labelDTPF_CompType").Text);
                Assert.Equal("4711", Find("labelDTPF_CompSerial").Text);
                Assert.Equal("100", Find("labelDTPF_FwVersion").Text);
            }
            finally
            {
                window.Close();
                // The port is released with the handler the window connected, before the device is
                // stopped.
                ComManager.Instance.ReleasePort(PORT, window.OpUnitRxHandler);
                DetectionTests.StandIn("stop " + PORT);
            }
        }
    }
}
