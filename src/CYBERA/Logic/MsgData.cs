/*
 * Holds one decoded message. protocolType says which protocol it came from, and that protocol's
 * decoder fills the matching nested part (talmero, pd16, pd32 or raw). All four parts are created
 * with the object, so a reader picks the part by protocolType and does not check it for null.
 */
using System;
using System.Text;

namespace CYBERA
{
    // one decoded message of any protocol, filled by the protocol decoders (RxDecode)
    public class MsgData
    {
        public class TalmeroMsg
        {
            public ushort frameLength;
            public byte dst;
            public byte src;
            public byte ftype;
            public ushort payloadLength;
            /// <summary>
            /// The payload buffer is allocated at the full frame buffer size up front;
            /// payloadLength says how much of it is used.
            /// </summary>
            public byte[] payload = new byte[TalmeroProtocol.FRAME_BUFFER_SIZE];
        }

        public class PD16Msg
        {
            public byte busAdr;
            public byte cmd;
            /// <summary>
            /// Empty array and empty text keep these fields non-null before a decoder fills them,
            /// so readers can check data.Length without a null test.
            /// </summary>
            public byte[] data = new byte[0];
            public string text = "";
        }

        public class PD32Msg
        {
            public byte service;
            public byte busAdr;
            public ushort length;
            /// <summary>
            /// Unlike pd16.data, this stays null until a decoder sets it.
            /// </summary>
            public byte[] data;
        }

        public class RawMsg
        {
            public ushort length;
            public byte[] data;
        }

        public PROTOCOL protocolType;
        public TalmeroMsg talmero = new TalmeroMsg();
        public PD16Msg pd16 = new PD16Msg();
        public PD32Msg pd32 = new PD32Msg();
        public RawMsg raw = new RawMsg();

        // log a frame as hex
        public void LogDataFrame(string prefix, byte[] data, int length, PROTOCOL protocol)
        {
            StringBuilder sb = new StringBuilder();
            // At most data.Length bytes are printed, while the header keeps the given length:
            // length 8 with a 5-byte array prints five hex pairs under [8].
            for (int i = 0; i < Math.Min(length, data.Length); i++)
            {
                sb.Append(data[i].ToString("X2")).Append(' ');
            }
            Serilog.Log.Verbose(string.Format("{0} {1}[{2}]: {3}", prefix, protocol, length, sb.ToString().TrimEnd()));
        }
    }
}
