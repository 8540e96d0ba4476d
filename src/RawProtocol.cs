/*
 * Passes raw bytes between a serial port and messages without framing. Writes go through one
 * static handler shared by all instances, so SetComWriteHandler must be called before Write.
 * RxDecode wraps every received byte into one message. ReceiveAsciiCmd pulls messages until it
 * finds a line-terminated ASCII reply of the form address:text.
 */
using Serilog;
using System;
using System.Text;

namespace CYBERA
{
    public class RawProtocol
    {
        public const string PROTOCOL_V_DESC = "RAW";
        /// <summary>
        /// Write calls this without a null check, so it must be set first.
        /// </summary>
        private static Action<string, byte[], int, int, PROTOCOL> comWriteHandler = null;  // handler for COM writings must be set by enduser
        public RawProtocol()
        {
        }
        public void SetComWriteHandler(Action<string, byte[], int, int, PROTOCOL> action = null)
        {
            Log.Debug("SetComWriteHandler");
            comWriteHandler = action;
        }


        const int BROADCAST_TIMEOUT = -1;
        const int BUS_RESPONSE_TIMEOUT = 300; // no response timeout after Trigger arrived

        /// <summary>
        /// Messages that are 4 bytes or shorter, or that do not end in LF, are skipped and lost.
        /// For example, "&gt;12:OK\n" trims to "12:OK", giving adr 12 and reply "OK". The first
        /// terminated message decides the result, even when its address does not parse.
        /// </summary>
        public bool ReceiveAsciiCmd(string comPort, out byte adr, out string reply, Func<MsgData> GetRxMsg)
        {
            adr = 0;
            reply = "";
            MsgData msg;
            while ((msg = GetRxMsg()) != null)
            {
                if (msg.raw.length > 4)
                {
                    if (msg.raw.data[msg.raw.data.Length - 1] == 0x0a)
                    {   // endl
                        string[] data = Encoding.ASCII.GetString(msg.raw.data).Trim('>', '\n').Split(':');
                        if (data.Length < 2 || !byte.TryParse(data[0], out adr))
                            return false;
                        reply = data[1];

                        return true;
                    }
                }
            }
            return false;
        }

        public void Write(string comPort, byte[] data, int timeout = BUS_RESPONSE_TIMEOUT)
        {
            comWriteHandler(comPort, data, data.Length, timeout, PROTOCOL.RAW);
        }

        // return false - no data
        public bool RxDecode(byte[] inData, ref MsgData msgData, ref int decodedLength)
        {
            bool retVal = false;

            decodedLength = 0;
            if (inData.Length == 0)     // no data 
                return false;

            msgData.raw.data = new byte[inData.Length];                        // take all received bytes     
            Buffer.BlockCopy(inData, 0, msgData.raw.data, 0, inData.Length);   // copy data in msg
            decodedLength = inData.Length;
            msgData.protocolType = PROTOCOL.RAW;
            msgData.raw.length = (ushort)msgData.raw.data.Length;
            retVal = true;

            return retVal;
        }


    }
}
