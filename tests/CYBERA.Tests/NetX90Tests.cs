using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace CYBERA.Tests
{
    // the NetX90 window's fieldbus frames (TALMERO frame type 0x50) against the stand-in on either side
    public class NetX90Tests
    {
        [Fact]
        public void SimulatedNetXFrameIsAnsweredByTheDeviceWithItsToggleAndState()
        {
            const string PORT = "/dev/ttyUSB50";
            TalmeroProtocol talmero = new TalmeroProtocol();
            // The protocol object needs this write handler to put the frame on the port. The
            // listening test below sends nothing and leaves it unset.
            talmero.SetComWriteHandler(ComManager.Instance.Write);
            using (StandInPort device = new StandInPort(PORT, PROTOCOL.TALMERO, "fieldbus role=device dev=sp01262"))
            {
                var plc = new TalmeroProtocol.TALMERO_FIELDBUS_SP01262 { toggle = 1, data0 = 600, mode_status = (ushort)TalmeroProtocol.SP01262_MODE.RELEASE };
                talmero.SendFieldBusFrame(PORT, 1, 144, talmero.Fieldbus2MsgData(plc));     // as Form_NetX90 in simnetx mode
                MsgData reply = null;
                // The lambda keeps each received frame in reply and returns 1 once there is one,
                // so reply holds the answer when the wait ends.
                StandInPort.Wait(() => (reply = device.Next()) != null ? 1 : 0);
                Assert.Equal(TalmeroProtocol.FTYPE.FTYPE_FIELDBUS, reply.talmero.ftype);
                // The reply decodes as an SP01262 frame, and the toggle that was sent comes back
                // unchanged.
                Assert.True(talmero.ParseFieldBusdata(reply, out TalmeroProtocol.TALMERO_FIELDBUS_SP01262 dev));
                Assert.Equal(1, dev.toggle);
                Assert.Equal(300u, dev.data0);                      // actual current follows the set value
                Assert.NotEqual(0, dev.mode_status & (ushort)TalmeroProtocol.SP01262_STATUS.RELEASE_P7040);
                Assert.False(talmero.ParseFieldBusdata(reply, out TalmeroProtocol.TALMERO_FIELDBUS_SP01075 _));   // 14 bytes are no SP01075 frame
            }
        }

        [Fact]
        public void NetXSendsSp01075FramesByItself()
        {
            const string PORT = "/dev/ttyUSB51";
            TalmeroProtocol talmero = new TalmeroProtocol();
            using (StandInPort netx = new StandInPort(PORT, PROTOCOL.TALMERO, "fieldbus role=netx dev=sp01075 cycle=200"))
            {
                MsgData frame = null;
                StandInPort.Wait(() => (frame = netx.Next()) != null ? 1 : 0);
                Assert.Equal(144, frame.talmero.src);                                  // what simdev and monitor mode receive
                Assert.True(talmero.ParseFieldBusdata(frame, out TalmeroProtocol.TALMERO_FIELDBUS_SP01075 plc));
                Assert.Equal(10, plc.cycId);
                Assert.Equal(TalmeroProtocol.CTRL_SET_VALUE, plc.control);
            }
        }

        [Fact]
        public void SimulationWindowWritesAParameterAfterADeviceChangeAndGoesOnAfterANonNumericValue()
        {
            const string PORT = "/dev/ttyUSB53", NETX = "/dev/ttyUSB54";
            // PORT is started as an SP01075 device for the window to send to, and NETX as a NetX
            // that sends by itself to the window once the window acts as device.
            DetectionTests.StandIn("start " + PORT + " fieldbus role=device dev=sp01075 -- " + NETX + " fieldbus role=netx dev=sp01075 cycle=100");
            try
            {
                Settings.Instance.UserLevel = USERLEVEL_E.UL_BASIC;
                // These arguments make the main window open a Form_NetX90 child, and the next pump
                // waits up to 10 seconds for it.
                Form_Main main = new Form_Main(new[] { "netx90", "sp01262", "simnetx" });
                main.Show();
                Func<Func<bool>, bool> pump = done => DetectionTests.Pump(main, done, 10);
                Assert.True(pump(() => main.MdiChildren.OfType<Form_NetX90>().Any()));
                Form_NetX90 window = main.MdiChildren.OfType<Form_NetX90>().First();
                // Both helpers reach private members by name. The click helper passes a null
                // sender and empty event arguments.
                Func<string, Control> control = name => (Control)typeof(Form_NetX90).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);
                Action<string> click = handler => typeof(Form_NetX90).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { null, EventArgs.Empty });

                ((ComboBox)control("comboBox_DeviceSelection")).SelectedIndex = 0;            // SP01262 -> SP01075: its three mode boxes only
                CheckedListBox plcMode = (CheckedListBox)control("checkedListBox_PlcMode");
                Assert.Equal(3, plcMode.Items.Count);
                ((ComboBox)control("comboBox_ComDevice")).SelectedItem = PORT;
                ((CheckBox)control("checkBox_ConnectDevice")).Checked = true;
                // Setting Checked in code does not raise Click, so the connect handler is called
                // directly.
                click("checkBox_ConnectDevice_Click");
                plcMode.SetItemChecked(1, true);                                              // Parameter Mode
                plcMode.SetItemChecked(2, true);                                              // Parameter Write
                // A non-numeric value at parameter address 100 is refused, and the raw-data label
                // reports a format problem instead.
                control("textBox_PlcParAdr").Text = "100";
                control("textBox_PlcParValue").Text = "x";
                click("button_Send_Click");
                Assert.True(pump(() => control("label_rawPlcData").Text.Contains("format")));   // no number: nothing sent, said in the window

                control("textBox_PlcParValue").Text = "7";
                click("button_Send_Click");
                // With a numeric value the frame goes out, and the device's answer fills the
                // device-side boxes with the control mode and the written value.
                Assert.True(pump(() => control("textBox_DevControl").Text != ""));
                Assert.Equal("Parameter Write", control("textBox_DevControl").Text);
                Assert.Equal("7", control("textBox_DevParValue").Text);

                ((ComboBox)control("comboBox_ModeSelection")).SelectedIndex = 2;              // now the device, answering a NetX
                ((ComboBox)control("comboBox_ComNetx")).SelectedItem = NETX;
                ((CheckBox)control("checkBox_ConnectNetX")).Checked = true;
                click("checkBox_ConnectNetX_Click");
                // The raw device label reports a format problem while the actual-current box is
                // empty. Once 300 is typed in, answers to the NetX resume.
                control("textBox_DevActCurrent").Text = "";                                   // being typed over
                Assert.True(pump(() => control("label_rawDeviceData").Text.Contains("format")));
                control("textBox_DevActCurrent").Text = "300";
                Assert.True(pump(() => control("label_rawDeviceData").Text.StartsWith("-0B")));  // answered again
                main.Close();
            }
            finally
            {
                DetectionTests.StandIn("stop " + PORT);
                DetectionTests.StandIn("stop " + NETX);
            }
        }
    }
}
