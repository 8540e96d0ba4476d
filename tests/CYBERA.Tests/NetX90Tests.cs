/*
 * Sends and receives TalmeroProtocol fieldbus frames for two device types. In the first test the
 * simulated device answers a PLC frame built by Fieldbus2MsgData. In the second the simulated NetX
 * side sends SP01075 frames on its own. Each received MsgData is decoded with the
 * ParseFieldBusdata overload for the expected structure.
 */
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
            talmero.SetComWriteHandler(ComManager.Instance.Write);
            using (StandInPort device = new StandInPort(PORT, PROTOCOL.TALMERO, "fieldbus role=device dev=sp01262"))
            {
                // Toggle 1, set value 600 and release requested.
                var plc = new TalmeroProtocol.TALMERO_FIELDBUS_SP01262 { toggle = 1, data0 = 600, mode_status = (ushort)TalmeroProtocol.SP01262_MODE.RELEASE };
                talmero.SendFieldBusFrame(PORT, 1, 144, talmero.Fieldbus2MsgData(plc));     // as Form_NetX90 in simnetx mode
                MsgData reply = null;
                // Takes the first frame that arrives, whatever its content.
                StandInPort.Wait(() => (reply = device.Next()) != null ? 1 : 0);
                Assert.Equal(TalmeroProtocol.FTYPE.FTYPE_FIELDBUS, reply.talmero.ftype);
                Assert.True(talmero.ParseFieldBusdata(reply, out TalmeroProtocol.TALMERO_FIELDBUS_SP01262 dev));
                Assert.Equal(1, dev.toggle);
                Assert.Equal(300u, dev.data0);                      // actual current follows the set value
                // Requesting RELEASE in mode_status makes the device report the RELEASE_P7040
                // status bit.
                Assert.NotEqual(0, dev.mode_status & (ushort)TalmeroProtocol.SP01262_STATUS.RELEASE_P7040);
                Assert.False(talmero.ParseFieldBusdata(reply, out TalmeroProtocol.TALMERO_FIELDBUS_SP01075 _));   // 14 bytes are no SP01075 frame
            }
        }

        [Fact]
        public void NetXSendsSp01075FramesByItself()
        {
            // No write handler is set because this test only receives.
            const string PORT = "/dev/ttyUSB51";
            TalmeroProtocol talmero = new TalmeroProtocol();
            // The NetX side sends without being asked, at the given cycle.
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
    }
}
