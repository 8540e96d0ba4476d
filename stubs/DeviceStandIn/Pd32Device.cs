// DEVICE STAND-IN: a PD32 device on the bus (config service and parameter memory), see Program.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CYBERA.StandIn
{
    public class Pd32Device : IDevice
    {
        const byte SERVICE_CONFIG = 0x00;
        const byte SERVICE_PARADESK = 0x02;
        const byte REPLY = 0x80;
        readonly PD32Protocol codec = new PD32Protocol();
        readonly byte adr;
        readonly uint id;
        readonly uint img;
        readonly ushort fw;
        readonly Dictionary<uint, uint> memory = new Dictionary<uint, uint>();     // (module << 16) | address

        public Pd32Device(byte adr, uint id, uint img, ushort fw)
        {
            this.adr = adr;
            this.id = id;
            this.img = img;
            this.fw = fw;
            memory[0] = id;
            memory[1] = fw;
        }

        public static byte[] Frame(byte service, byte busAdr, byte[] data)
        {
            byte sum = 0;
            foreach (byte b in data)
                sum += b;
            return new byte[] { service, busAdr, (byte)data.Length, (byte)(data.Length >> 8) }.Concat(data).Concat(new[] { (byte)(~sum + 1) }).ToArray();
        }

        public List<byte[]> Handle(List<byte> rx, out int consumed)
        {
            List<byte[]> replies = new List<byte[]>();
            MsgData msg = new MsgData();
            consumed = 0;
            byte[] buffer = rx.ToArray();
            // the header carries the length: decode exactly one frame
            if (buffer.Length < PD32Protocol.OVERHEAD_SIZE || buffer.Length < PD32Protocol.OVERHEAD_SIZE + buffer[2] + (buffer[3] << 8))
                return replies;
            byte[] frame = buffer.Take(PD32Protocol.OVERHEAD_SIZE + buffer[2] + (buffer[3] << 8)).ToArray();
            consumed = frame.Length;
            if (!codec.RxDecode(frame, ref msg, ref consumed) && frame.Length > PD32Protocol.OVERHEAD_SIZE)
                return replies;
            consumed = frame.Length;
            byte service = frame[0];
            byte[] data = frame.Skip(PD32Protocol.HEADER_SIZE).Take(frame.Length - PD32Protocol.OVERHEAD_SIZE).ToArray();
            Program.Log(string.Format("RX svc={0:X2} adr={1} {2}", service, frame[1], Program.Hex(data)));
            if (frame[1] != adr)
                return replies;
            byte[] reply = Answer(service, data);
            if (reply != null)
                replies.Add(Frame((byte)(service | REPLY), adr, reply));
            return replies;
        }

        byte[] Answer(byte service, byte[] data)
        {
            if (service == SERVICE_CONFIG)
            {
                if (data.Length == 0)
                    return new byte[] { SERVICE_CONFIG, SERVICE_PARADESK };     // list of services
                switch (data[0])
                {
                    case 1:     // detect: detect reply
                        return new byte[] { 2, 0, adr, 0, 0, 0 }
                            .Concat(BitConverter.GetBytes(1000u + adr)).Concat(BitConverter.GetBytes(fw))
                            .Concat(BitConverter.GetBytes((ushort)((1 << SERVICE_CONFIG) | (1 << SERVICE_PARADESK))))
                            .Concat(BitConverter.GetBytes(0u)).Concat(BitConverter.GetBytes(0u)).ToArray();
                    case 8:     // image header
                        return new byte[] { 8, 0 }.Concat(Encoding.ASCII.GetBytes(string.Format("ID={0}\0IMG={1}\0VERS={2}.{3:D2}\0", id, img, fw / 100, fw % 100))).ToArray();
                }
                return null;
            }
            if (service == SERVICE_PARADESK && data.Length >= 8 && (data[0] == PD32Protocol.PARA_READ || data[0] == PD32Protocol.PARA_WRITE))
            {
                uint key = ((uint)BitConverter.ToUInt16(data, 4) << 16) | BitConverter.ToUInt16(data, 6);
                if (data.Length >= 12 && data[0] == PD32Protocol.PARA_WRITE)
                    memory[key] = BitConverter.ToUInt32(data, 8);
                memory.TryGetValue(key, out uint value);
                return data.Take(8).Concat(BitConverter.GetBytes(value)).ToArray();
            }
            return null;
        }
    }
}
