// DEVICE STAND-IN: either side of the NetX90 fieldbus link (TALMERO frame type 0x50), see Program.cs.
//   role=device: an SP01075 (10-byte) or SP01262 (14-byte) device; answers each fieldbus frame from its state,
//                and with cycle=ms also sends its frame by itself (what a monitor sees on the device line)
//   role=netx:   the NetX90 (PLC side); sends a fieldbus frame every cycle (default 500 ms) and logs the answers
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYBERA.StandIn
{
    public class FieldbusDevice : IDevice, ICyclic
    {
        const byte NETX = 144, DEVICE = 1, FIELDBUS = TalmeroProtocol.FTYPE.FTYPE_FIELDBUS;
        const byte SP01075_CYC_ID_PLC = 10, SP01075_CYC_ID_DEV = 11;
        readonly TalmeroProtocol codec = new TalmeroProtocol();
        readonly bool netx, sp01262;
        readonly Dictionary<uint, uint> parameters = new Dictionary<uint, uint> { { 100, 100 }, { 101, 101 }, { 200, 200 } };
        byte toggle;
        uint setValue, mode;    // the last set value and mode bits the NetX sent

        public int Cycle { get; }

        public FieldbusDevice(bool netx, bool sp01262, int cycle)
        {
            this.netx = netx;
            this.sp01262 = sp01262;
            Cycle = cycle;
        }

        public List<byte[]> Handle(List<byte> rx, out int consumed)
        {
            List<byte[]> replies = new List<byte[]>();
            MsgData msg = new MsgData();
            consumed = 0;
            if (!codec.RxDecode(rx.ToArray(), ref msg, ref consumed) || msg.talmero.ftype != FIELDBUS)
                return replies;
            MsgData.TalmeroMsg m = msg.talmero;
            Program.Log(string.Format("RX {0}->{1} {2}", m.src, m.dst, Program.Hex(m.payload.Take(m.payloadLength))));
            if (netx || m.dst != DEVICE)
                return replies;     // the NetX only logs what the device answers
            if (sp01262 && codec.ParseFieldBusdata(msg, out TalmeroProtocol.TALMERO_FIELDBUS_SP01262 f62))
            {
                toggle = f62.toggle;
                mode = f62.mode_status;
                replies.Add(Answer(f62));
            }
            else if (!sp01262 && codec.ParseFieldBusdata(msg, out TalmeroProtocol.TALMERO_FIELDBUS_SP01075 f75))
            {
                toggle = f75.toggle;
                mode = f75.mode;
                replies.Add(Answer(f75));
            }
            return replies;
        }

        // the frame this side sends by itself: the NetX's set value frame, or the device's state
        public byte[] Tick()
        {
            if (!netx)
                return sp01262 ? Answer(new TalmeroProtocol.TALMERO_FIELDBUS_SP01262 { data0 = setValue }) : Answer(new TalmeroProtocol.TALMERO_FIELDBUS_SP01075 { data0 = (ushort)setValue });
            toggle ^= 1;
            setValue = (setValue + 10) % 1000;
            MsgData data = sp01262
                ? codec.Fieldbus2MsgData(new TalmeroProtocol.TALMERO_FIELDBUS_SP01262 { toggle = toggle, data0 = setValue, mode_status = (ushort)TalmeroProtocol.SP01262_MODE.RELEASE })
                : codec.Fieldbus2MsgData(new TalmeroProtocol.TALMERO_FIELDBUS_SP01075 { cycId = SP01075_CYC_ID_PLC, toggle = toggle, data0 = (ushort)setValue, mode = TalmeroProtocol.MODE_RELEASE_MSK });
            return TalmeroDevice.Frame(DEVICE, NETX, FIELDBUS, data.talmero.payload.Take(data.talmero.payloadLength));
        }

        byte[] Answer(TalmeroProtocol.TALMERO_FIELDBUS_SP01075 rx)
        {
            var tx = new TalmeroProtocol.TALMERO_FIELDBUS_SP01075 { cycId = SP01075_CYC_ID_DEV, toggle = toggle, control = rx.control, status = 3 /* READY */ };
            tx.mode = (byte)(((mode & TalmeroProtocol.MODE_RELEASE_MSK) != 0 ? TalmeroProtocol.MODE_STATUS_MSK : 0) | ((mode & TalmeroProtocol.MODE_PARAMETER_MSK) != 0 ? TalmeroProtocol.MODE_CONSOLE_MSK : 0));
            switch (rx.control)
            {
                case TalmeroProtocol.CTRL_SET_VALUE:
                    setValue = rx.data0;
                    tx.data0 = (ushort)(setValue / 2);      // actual current follows the set value
                    tx.data1 = (ushort)(setValue / 10);     // vibration
                    break;
                case TalmeroProtocol.CTRL_PAR_READ:
                case TalmeroProtocol.CTRL_PAR_WRITE:
                    tx.data0 = rx.data0;
                    tx.control = Parameter(rx.data0, rx.data1, rx.control == TalmeroProtocol.CTRL_PAR_WRITE, out uint v) ? rx.control : TalmeroProtocol.CTRL_PAR_NOTEXIST;
                    tx.data1 = (ushort)v;
                    break;
            }
            return Frame(codec.Fieldbus2MsgData(tx));
        }

        byte[] Answer(TalmeroProtocol.TALMERO_FIELDBUS_SP01262 rx)
        {
            var tx = new TalmeroProtocol.TALMERO_FIELDBUS_SP01262 { toggle = toggle, control = rx.control };
            tx.mode_status = (ushort)((mode & (uint)TalmeroProtocol.SP01262_MODE.RELEASE) != 0 ? TalmeroProtocol.SP01262_STATUS.RELEASE_P7040 | TalmeroProtocol.SP01262_STATUS.RELEASE_P7050 : 0);
            switch ((TalmeroProtocol.SP01262_CTRL)rx.control)
            {
                case TalmeroProtocol.SP01262_CTRL.SET_VALUE:
                    setValue = rx.data0;
                    tx.data0 = setValue / 2;
                    tx.data1 = setValue / 10;
                    break;
                case TalmeroProtocol.SP01262_CTRL.PAR_READ:
                case TalmeroProtocol.SP01262_CTRL.PAR_WRITE:
                    tx.data0 = rx.data0;
                    if (!Parameter(rx.data0, rx.data1, rx.control == (byte)TalmeroProtocol.SP01262_CTRL.PAR_WRITE, out tx.data1))
                        tx.control = (byte)TalmeroProtocol.SP01262_CTRL.PAR_NOTEXIST;
                    break;
                case TalmeroProtocol.SP01262_CTRL.CONSOLE_MODE:
                    tx.message = 1;
                    break;
            }
            return Frame(codec.Fieldbus2MsgData(tx));
        }

        // parameters 100 and 101 read/write, 200 read-only
        bool Parameter(uint adr, uint value, bool write, out uint result)
        {
            if (!parameters.TryGetValue(adr, out result))
                return false;
            if (write && adr < 200)
            {
                parameters[adr] = result = value;
                Program.Log(string.Format("stored parameter {0} = {1}", adr, value));
            }
            return true;
        }

        static byte[] Frame(MsgData data) => TalmeroDevice.Frame(NETX, DEVICE, FIELDBUS, data.talmero.payload.Take(data.talmero.payloadLength));
    }
}
