using Serilog;
using System;
using System.Collections.Generic;
using System.Text;

namespace CYBERA
{
    // PD16 protocol: the one definition of the PD16 frames, shared with the device stand-in (stubs/).
    //
    // Binary frame:  STX(0x02), adr, cmd, len_lo, len_hi, payload[len], chk
    //                chk = two's complement of the 8-bit sum of adr..payload
    //   CMD_READ  0x10  PC: mode, u16 parAdr                  device: mode, u16 register read, u16 value
    //   CMD_WRITE 0x11  PC: mode, u16 parAdr, u16 value        device: mode, u16 register written, u16 value stored
    //   CMD_BTL   0x20  PC: btlCmd, data...                    device: btlCmd, state, ASCII text
    //   For MODE_32BIT_HI/LO the PC sends the base address; the device reads/writes base (HI) or base+1 (LO)
    //   and replies with the register it actually used. A device on RS-232 replies with adr 0, on RS-485 with its own.
    // Text frame:    PC "adr:CMD ARG\n", device ">adr:text\n"; Freescale bootloader: S-record lines and text lines.
    public class PD16Protocol
    {
        public const string PROTOCOL_V_DESC = "PD16";
        public const byte STX = 0x02;
        public const byte CMD_READ = 0x10;
        public const byte CMD_WRITE = 0x11;
        public const byte CMD_BTL = 0x20;
        public const int HEADER_SIZE = 5;
        public const int OVERHEAD_SIZE = HEADER_SIZE + 1;

        public enum PD16 : byte
        {
            MODE_16BIT = 0,
            MODE_32BIT_HI = 2,
            MODE_32BIT_LO = 3,
            MODE_32BIT = MODE_32BIT_HI      // a 32-bit write starts with the high word; the reply asks for the low word
        }

        public enum RECV_RESULT
        {
            ERROR = -1,
            NO_MSG = 0,
            OK = 1,
            TIMEOUT = 2
        }

        private static Action<string, byte[], int, int, PROTOCOL> comWriteHandler;

        public void SetComWriteHandler(Action<string, byte[], int, int, PROTOCOL> action = null)
        {
            Log.Debug("SetComWriteHandler");
            comWriteHandler = action;
        }

        public static byte[] BuildFrame(byte busAdr, byte cmd, byte[] payload)
        {
            byte[] frame = new byte[payload.Length + OVERHEAD_SIZE];
            byte chk = 0;
            frame[0] = STX;
            frame[1] = busAdr;
            frame[2] = cmd;
            frame[3] = (byte)(payload.Length & 0xFF);
            frame[4] = (byte)(payload.Length >> 8);
            Array.Copy(payload, 0, frame, HEADER_SIZE, payload.Length);
            for (int i = 1; i < frame.Length - 1; i++)
            {
                chk += frame[i];
            }
            frame[frame.Length - 1] = (byte)(~chk + 1);
            return frame;
        }

        void SendFrame(string comPort, byte busAdr, byte cmd, byte[] payload, int timeout)
        {
            byte[] frame = BuildFrame(busAdr, cmd, payload);
            comWriteHandler(comPort, frame, frame.Length, timeout, PROTOCOL.PD16);
        }

        void SendText(string comPort, string text, int timeout)
        {
            byte[] data = Encoding.ASCII.GetBytes(text);
            comWriteHandler(comPort, data, data.Length, timeout, PROTOCOL.PD16);
        }

        public void SendReadParaValue(string comPort, byte busAdr, PD16 mode, ushort parAdr, int timeout)
        {
            SendFrame(comPort, busAdr, CMD_READ, new byte[] { (byte)mode, (byte)(parAdr & 0xFF), (byte)(parAdr >> 8) }, timeout);
        }

        public void SendWriteParaValue(string comPort, byte busAdr, PD16 mode, ushort parAdr, uint parValue)
        {
            if (mode == PD16.MODE_32BIT_HI)
            {
                parValue >>= 16;
            }
            SendFrame(comPort, busAdr, CMD_WRITE, new byte[] { (byte)mode, (byte)(parAdr & 0xFF), (byte)(parAdr >> 8),
                (byte)(parValue & 0xFF), (byte)((parValue >> 8) & 0xFF) }, 300);
        }

        public void SendBtlCmd(string comPort, byte busAdr, byte cmd, byte[] data, int timeout)
        {
            byte[] payload = new byte[data.Length + 1];
            payload[0] = cmd;
            Array.Copy(data, 0, payload, 1, data.Length);
            SendFrame(comPort, busAdr, CMD_BTL, payload, timeout);
        }

        public void SendAsciiCmd(string comPort, byte busAdr, string cmd, string arg, int timeout)
        {
            SendText(comPort, string.Format("{0}:{1} {2}\n", busAdr, cmd, arg), timeout);
        }

        public void SendFreescale(string comPort, string data)
        {
            SendText(comPort, data, 300);
        }

        public void SendFreescale(string comPort, byte[] data)
        {
            comWriteHandler(comPort, data, data.Length, 300, PROTOCOL.PD16);
        }

        // register value reply (read or write)
        public int ParsePD16Response(string comPort, out PD16Data data, Func<string, MsgData> GetRxMsg)
        {
            MsgData msg;
            data = new PD16Data();
            while ((msg = GetRxMsg(comPort)) != null)
            {
                if (msg.protocolType != PROTOCOL.PD16_232 && msg.protocolType != PROTOCOL.PD16_485)
                {
                    return (int)RECV_RESULT.ERROR;
                }
                if ((msg.pd16.cmd == CMD_READ || msg.pd16.cmd == CMD_WRITE) && msg.pd16.data.Length == 5)
                {
                    data.protocolType = msg.protocolType;
                    data.mode = (PD16)msg.pd16.data[0];
                    data.parAdr = BitConverter.ToUInt16(msg.pd16.data, 1);
                    data.parValue = BitConverter.ToUInt16(msg.pd16.data, 3);
                    return (int)RECV_RESULT.OK;
                }
            }
            return (int)RECV_RESULT.NO_MSG;
        }

        // bootloader reply: binary (state + text), or a text line of the Freescale bootloader (state 1 for its start text)
        const string FREESCALE_WAITING = "Waiting for S-record file";

        public int RecvBtlResponse(string comPort, out byte state, ref string ascii, Func<string, MsgData> GetRxMsg)
        {
            MsgData msg;
            state = 0;
            while ((msg = GetRxMsg(comPort)) != null)
            {
                if (msg.pd16.cmd == CMD_BTL && msg.pd16.data.Length >= 2)
                {
                    state = msg.pd16.data[1];
                    ascii = Encoding.ASCII.GetString(msg.pd16.data, 2, msg.pd16.data.Length - 2);
                    return (int)RECV_RESULT.OK;
                }
                if (msg.pd16.cmd == 0)
                {
                    ascii = msg.pd16.text;
                    state = (byte)(ascii.Contains(FREESCALE_WAITING) ? 1 : 0);     // 1: the Freescale bootloader's start text, 0: a reply
                    return (int)RECV_RESULT.OK;
                }
            }
            return (int)RECV_RESULT.NO_MSG;
        }

        public int RecvAsciiResponse(string comPort, out string reply, Func<string, MsgData> GetRxMsg)
        {
            MsgData msg;
            reply = "";
            while ((msg = GetRxMsg(comPort)) != null)
            {
                if (msg.pd16.cmd == 0)
                {
                    reply = msg.pd16.text;
                    return (int)RECV_RESULT.OK;
                }
            }
            return (int)RECV_RESULT.NO_MSG;
        }

        // return false - no complete message
        public bool RxDecode(byte[] inData, ref MsgData msgData, ref int decodedLength, PROTOCOL pd16Type)
        {
            decodedLength = 0;
            if (inData.Length == 0)
            {
                return false;
            }
            if (inData[0] == STX)
            {
                if (inData.Length < OVERHEAD_SIZE)
                {
                    return false;
                }
                int len = inData[3] + (inData[4] << 8);
                if (inData.Length < len + OVERHEAD_SIZE)
                {
                    return false;
                }
                byte chk = 0;
                for (int i = 1; i < len + OVERHEAD_SIZE; i++)
                {
                    chk += inData[i];
                }
                if (chk != 0)
                {
                    Log.Error("PD16 CHK ERROR");
                    decodedLength = 1;      // drop STX, resync
                    return false;
                }
                msgData.pd16.busAdr = inData[1];
                msgData.pd16.cmd = inData[2];
                msgData.pd16.data = new byte[len];
                Array.Copy(inData, HEADER_SIZE, msgData.pd16.data, 0, len);
                msgData.protocolType = (inData[1] == 0) ? PROTOCOL.PD16_232 : PROTOCOL.PD16_485;
                decodedLength = len + OVERHEAD_SIZE;
                return true;
            }

            int end = Array.IndexOf(inData, (byte)'\n');
            if (end < 0)
            {
                int stx = Array.IndexOf(inData, STX);
                decodedLength = (stx > 0) ? stx : 0;    // drop garbage in front of a binary frame
                return false;
            }
            string line = Encoding.ASCII.GetString(inData, 0, end).Trim('\r');
            msgData.pd16.cmd = 0;
            msgData.pd16.text = line;
            msgData.protocolType = PROTOCOL.PD16_ASCII;
            int colon = line.IndexOf(':');
            if (line.StartsWith(">") && colon > 1 && byte.TryParse(line.Substring(1, colon - 1), out byte adr))
            {
                msgData.pd16.busAdr = adr;
                msgData.pd16.text = line.Substring(colon + 1);
            }
            decodedLength = end + 1;
            return true;
        }
    }

    // decoded PD16 register reply / pending PD16 request
    public class PD16Data
    {
        public PROTOCOL protocolType;
        public PD16Protocol.PD16 mode;
        public ushort parAdr;
        public uint parValue;
        public int parIdx;
        public int retryCounter;
    }
}
