/*
 * Builds, frames and parses TALMERO serial messages between the PC and bus devices. These cover
 * parameter access, fieldbus data and bootloader flashing. Each Send method assembles a raw frame
 * of destination, source, frame type and payload, then hands it to SendFrame. SendFrame appends a
 * CRC, escapes framing bytes, wraps the result in SOF/EOF and passes it to the static write
 * handler. RxDecode turns incoming bytes into MsgData, and the matching receive method drains a
 * caller-supplied GetRxMsg queue until it finds a reply of the expected frame type from the
 * expected address. SetComWriteHandler must run before any send; the instance also keeps the last
 * device error and a partial device-info string.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows.Forms;

namespace CYBERA
{
  #region TalmeroProtocol

  // ############################################################################
  public class TalmeroProtocol
  {
    #region Variable-Declarations

    public const string PROTOCOL_V_DESC = "TALMERO";
    public const byte PROTOCOL_V_MAJ = 2;
    public const byte PROTOCOL_V_MIN = 1;
    /// <summary>
    /// Combined version number: major 2 and minor 1 give 2 * 100 + 1 = 201, so versions compare as
    /// plain integers, for example against PROTOCOL_V_0200 (200).
    /// </summary>
    public const int PROTOCOL_VERSION = (PROTOCOL_V_MAJ * 100 + PROTOCOL_V_MIN);

    public const int PROTOCOL_V_0200 = 200;

    /// <summary>
    /// Framing bytes. SendFrame escapes only SOF, EOF and DBE, by putting DBE in front of them. EOS
    /// and NSC travel unescaped inside payloads: EOS ends parameter names in ReadParaProperties,
    /// and a trailing NSC marks a device-info section with more to follow.
    /// </summary>
    public class FramingCharacters
    {
      public const byte SOF = 0xF0;   // start of frame
      public const byte EOF = 0xF1;   // end of frame
      public const byte DBE = 0xF2;   // double escape character
      public const byte EOS = 0xF3;   // end of string
      public const byte NSC = 0xF4;   // new stream character (non ASCII)
    }

    /// <summary>
    /// Frame-type codes placed in the third frame byte. Replies carry the same code as the request,
    /// which is how each receive method recognises its answer. ERROR (0x90) marks a device-side
    /// failure whose first payload byte is an ERROR value.
    /// </summary>
    public class FTYPE
    {
      public const byte ADDRESS_PING = 0x00;
      public const byte R_PROTOCOL_VERSION = 0x01;
      public const byte R_DEVICE_INFO = 0x02;
      public const byte R_PARA_COUNT = 0x03;
      public const byte R_ENUM_COUNT = 0x04;
      public const byte R_PARA_STR_MAX_LENGTH = 0x06;
      public const byte R_ENUM_STRINGS = 0x07;
      public const byte X_PROTOCOL_VERSION = 0x08;
      public const byte R_PARA_PROP_GROUP = 0x11;
      public const byte R_PARA_VAL = 0x20;
      public const byte W_PARA_VAL = 0x21;
      public const byte R_CYCLIC_PGROUP_IDX = 0x32;
      public const byte FTYPE_REC_CFG = 0x40;
      public const byte FTYPE_REC_DATA = 0x41;
      public const byte FTYPE_FIELDBUS = 0x50;
      public const byte ERROR = 0x90;
      public const byte AT_MODE = 0xA0;
      public const byte CONTROL_SIGNALS = 0xA1;
      public const byte TRIGGER_MEASUREMENT = 0xA2;
      public const byte SWITCH_RELAY = 0xA3;
      public const byte BTL_START = 0xE0;
      public const byte BTL_PING = 0xE1;
      public const byte BTL_VERSION = 0xE2;
      public const byte BTL_DEVICE_NAME = 0xE3;
      public const byte BTL_FLASH_ERASE = 0xE4;
      public const byte BTL_FLASH_WRITE = 0xE5;
      public const byte BTL_FLASH_COMPLETE = 0xE6;
      public const byte BTL_FLASH_ERASE_STEP = 0xE7;

      public const byte PD16_PROT_ID = 0xFD;
      public const byte PD32_PROT_ID = 0xFE;
      public const byte UNDEFINED = 0xFF;
    }

    /// <summary>
    /// Mode byte sent with a device-info request and echoed as the first payload byte of the reply;
    /// ReadDeviceInfo accepts only these two values and treats any other as an error.
    /// </summary>
    public class DEVICE_INFO_MODE
    {
      public const byte DEVICE_INFO_MODE_ONLY_NAME = 0x00;
      public const byte DEVICE_INFO_MODE_KEY_VALUE = 0x02;
    }

    /// <summary>
    /// Single-bit values (0x01, 0x02, 0x04, 0x08, 0x80), so several can be set together in one
    /// status byte and each is tested with a bitwise AND.
    /// </summary>
    public class DEVICE_INFO_STATUS
    {
      public const int BTL_STATE_SW_RESET = 0x01;
      public const int BTL_STATE_NVM_MARK = 0x02;
      public const int BTL_STATE_APPL_ADR = 0x04;
      public const int SUPPORT_DATAREC_MSK = 0x08;

      public const int BTL_STATE_ERROR = 0x80;
    }

    /// <summary>
    /// Text for bootloader return codes, keyed by the byte constants below; the dictionary is
    /// read-only after construction. Codes with no entry, such as BTL_PD32_ERROR_OFFSET (70) or the
    /// flow-control values, are absent, so a plain indexer lookup on them throws
    /// KeyNotFoundException.
    /// </summary>
    public static readonly ReadOnlyDictionary<int, string> BtlRet2String = new ReadOnlyDictionary<int, string>(
      new Dictionary<int, string>() {
        { BTL_OK, "OK" },
        { BTL_WRONG_DEVICE, "device type does not match" },
        { BTL_NO_DEVICE_CHECK, "device type check needed" },
        { BTL_NOT_ERASED, "flash not erased" },
        { BTL_WRONG_WR_SEQ_NR, "wrong write sequence number" },
        { BTL_HEX_CRC_ERR, "Hexfile checksum failure" },
        { BTL_HEX_LEN_ERR, "Hexfile length failure" },
        { BTL_FLASH_VERIFY_ERR, "flash verify failure" },
        { BTL_WRONG_SEQ_NR, "wrong write sequence number"},
        { BTL_PREV_ERR, "failure in previous command" },
        { BTL_NVM_MARK_ERR, "flag or reset vector failure" },
        { BTL_APPL_ERR, "application failure" },
        { BTL_TIMEOUT, "bootloader command timeout" },

        { BTL_SREC_CRC_ERR, "S-Record checksum failure" },
        { BTL_SREC_TYPE_ERR, "S-Record type failure" },
        { BTL_FLASH_ACC_ERR, "flash access failure" },
        { BTL_COMMON_ERR, "common failure" },

        { BTL_PD32_WRONG_CHECKSUM, "BinFile checksum failure" },
        { BTL_PD32_ADDRESS_ALIGNMENT, "wrong address alignment" },
        { BTL_PD32_WRONG_RANGE, "wrong address range" },
        { BTL_PD32_PAGESIZE, "wrong page size" },
        { BTL_PD32_NVM_ERASE, "flash erase failure" },
        { BTL_PD32_NVM_WRITEROW, "flash write row failure" },
        { BTL_PD32_NVM_WRITEWORD, "flash write word failure" },
        { BTL_PD32_NVM_LENGTH, "flash write length failure" },
        { BTL_PD32_UNKNOWN_CMD, "unknown BTL command" },
        { BTL_PD32_START_APP, "flash write row failure" },
        { BTL_PD32_NO_APP, "start app failure" }
    }
    );

    /// <summary>
    /// Device status codes: 0 and 1 for readiness, 10 and 11 for operating states, 101 and up for
    /// faults. Values are not in name order (F8_SCAN is 111 while F9_BUS_MODUL is 108), so match on
    /// the value, not on position.
    /// </summary>
    public enum DEVICE_STATUS
    {
      NOT_READY = 0,
      READY = 0x01,

      RELEASE = 10,
      SCAN = 11,

      F1_UV = 101,
      F2_OV = 102,
      F3_OT = 103,
      F4_OC = 104,
      F5_OUTSTAGE = 105,
      F6_TIMEOUT = 106,
      F7_VIB_SENS = 107,
      F8_SCAN = 111,
      F9_BUS_MODUL = 108,
      F10_FREQUENCY = 109,
    }

    /// <summary>
    /// CYC_ID_11 takes the value 11 implicitly, one more than CYC_ID_10.
    /// </summary>
    public enum CYC_ID : int { CYC_ID_10 = 10, CYC_ID_11, CYC_ID_20 = 20 };
    

    /// <summary>
    /// Sink for every outgoing byte stream, taking port name, buffer, byte count, timeout in ms and
    /// protocol. It is static, so one handler set through any instance serves all instances, and
    /// while it is null every send throws NullReferenceException.
    /// </summary>
    private static Action<string, byte[], int, int, PROTOCOL> comWriteHandler;

    /// <summary>
    /// Control codes as an enum. These values differ from the CTRL_ byte constants further down
    /// (PAR_READ is 0x01 here and 0x3C there), so the two sets are not interchangeable.
    /// </summary>
    public enum SP01262_CTRL
    {
      SET_VALUE = 0x00, PAR_READ = 0x01, PAR_WRITE = 0x02,
      PAR_NOTEXIST = 0xE0, CMD_NOTEXIST = 0xE1,
      PING = 0xA0,
      CONSOLE_MODE = 0xA1, 
    }

    /// <summary>
    /// Mode values use bits of the low byte (1, 2, 4) and the high byte (0x0100, 0x0200). All fit
    /// in 16 bits, so they can be combined with bitwise OR into one ushort.
    /// </summary>
    public enum SP01262_MODE
    {
      RELEASE = 1, DCP_SIGNAL = 0x0100, FAIL_RESET = 4, SEARCH = 0x02,
      FIELDBUS_ERROR = 0x200
    }

    /* see hardware_status_t in can_measure.c */
    public enum SP01262_STATUS
    {
      /// <summary>
      /// 1, 2, 4 and 0x10 are distinct single bits and can be combined in one status value.
      /// </summary>
      RELEASE_P7040 = 1, RELEASE_P7050 = 2, STO = 4, INTERN_TIMEOUT = 0x10
    }




    /// <summary>
    /// Error codes sent by the device as the first payload byte of an ERROR frame. Values run 0 to
    /// 11 in declaration order, plus 255. ShowRxError casts any byte to this enum, so an unlisted
    /// code such as 20 prints as the number.
    /// </summary>
    public enum ERROR
    {
      NO_ERROR = 0, FTYPE_INVALID, LENGTH_INVALID, PARA_INDEX_INVALID, PARA_ADDR_INVALID,
      WRITE_DENIED, DATA_TYPE_INVALID, VALUE_TOO_LOW, VALUE_TOO_HIGH, VALUE_INVALID,
      ENUM_INDEX_INVALID, ENUM_STRING_INVALID, UNKNOWN_ERROR = 255
    }

    /// <summary>
    /// Set by ShowRxError and reset to NO_ERROR by SendFrame before each write, so GetLastRxError
    /// reports only errors received since the most recent send.
    /// </summary>
    ERROR lastRxError;

    public const int BAUDRATE = 250000;                           // 
    /// <summary>
    /// Equals the default timeout SendFrame passes to the write handler (500).
    /// </summary>
    public const int REPLY_TIMEOUT_MS = 500;                      // in ms
    public const int TIMEOUT_RETRIES = 3;                         // number of retries if timeout occurs
    /// <summary>
    /// -1 is also the timeout SendATMode passes to SendFrame for its broadcast.
    /// </summary>
    public const int BROADCAST_TIMEOUT = -1;                      // timeout for broadcast messages (no answer expected!)
    public const int BUS_RESPONSE_TIMEOUT = REPLY_TIMEOUT_MS;     // rs485 RX response timeout
    public const int BTL_REPLY_TIMEOUT_MS = 200;                  // BTL FLASH may use different timeout Value
    public const int BTL_ERASE_REPLY_TIMEOUT_MS = 20000;          // BTL FLASH ERASE reply timeout
    public const int BTL_WRITE_REPLY_TIMEOUT_MS = 5000;           // BTL FLASH WRITE reply timeout (PD32 not using this value! Programmed to 200ms)
    /// <summary>
    /// 1000 ms steps against the 20000 ms erase timeout give 20 progress steps.
    /// </summary>
    public const int BTL_ERASE_TICK = 1000;                       // progress increment for btl erase in ms

    private const int ANSWER_TIMEOUT_MS = 2000;                   // in ms
    /// <summary>
    /// Size of the transmit buffers most Send methods allocate; SendFrame's escaped output buffer
    /// is three times this, 3000 bytes.
    /// </summary>
    private const int DATA_ARRAY_SIZE = 1000;
    /// <summary>
    /// RxDecode discards a partly decoded frame and starts over once it holds this many bytes;
    /// SendBtlFlashWrite also sizes its buffer with it.
    /// </summary>
    public const uint FRAME_BUFFER_SIZE = 3000;                   // max framesize belonging to filetransfer command
    /// <summary>
    /// Smallest encoded frame: SOF, destination, source, frame type, two CRC bytes and EOF, 1 + 3 +
    /// 2 + 1 = 7 bytes; RxDecode ignores shorter input.
    /// </summary>
    private const int MIN_CODED_FRAME_LENGTH = 7;
    /// <summary>
    /// Destination, source and frame type; receive methods skip frames shorter than this before
    /// reading any header field.
    /// </summary>
    private const int FRAME_HEADER_LENGTH = 3;
    private const int CRC_BYTE_LENGTH = 2;
    #endregion


    #region USB2PC_Adresses
    /// <summary>
    /// Address 0 is used both as broadcast and as the value the ping receivers leave in
    /// DeviceAddress when nothing answers.
    /// </summary>
    public const byte BROADCAST_ADR = 0x00;    // Adress 0: Braodcast
    public const byte DEFAULT_DEVICE_ADR = 0x01;
    /// <summary>
    /// Every request is sent with source byte MAX_BUS_ADR (255), the same value as PC_ADR.
    /// </summary>
    public const byte PC_ADR = 0xff;           // Adress 255: PC
    /// <summary>
    /// Addresses 0xE0 to 0xEF count as bootloader addresses; SendReadDeviceInfo switches to the
    /// BTL_VERSION frame type for them.
    /// </summary>
    public const byte DEFAULT_BTL_ADR = 0xe0;
    public const byte MAX_BTL_ADR = 0xef;

    // max. Adresse 255 im TALMERO Bus Frame?
    public const int MAX_BUS_ADR = 255;
    #endregion

    #region USB2PC_Responsecodes
    /// <summary>
    /// Receive method results. RX_NULL means the queue ran empty without a matching reply, so the
    /// caller may poll again. RX_OK is a complete answer, RX_STEP an erase progress step,
    /// RX_NEXT_SECT means more sections follow, and RX_ERROR an error frame or invalid mode.
    /// </summary>
    public const int RX_NULL = 0;            // Decoding not ready
    public const int RX_OK = 1;              // Decoding successful
    public const int RX_STEP = 2;            // BTL_ERASE process step rx
    public const int RX_NEXT_SECT = 3;       // Cyclic Update Datagram contains more sections
    public const int RX_EXTEND_TIME = 4;     // transmit is extended due to BTL-Segmentation
    public const int RX_ERROR = -1;            // Error on Callback reached
    #endregion


    #region BTL process return codes

    // TALMERO BTL buffer codes --- see also bootloader.h
    public const byte BTL_OK = 0;		            // kein Fehler
    public const byte BTL_WRONG_DEVICE = 20;		  // Flash ungeeignet
    public const byte BTL_NO_DEVICE_CHECK = 30;	    // Flag Device-Check fehlt
    public const byte BTL_NOT_ERASED = 40;      	// kein Loeschen vor Schreibung
    public const byte BTL_WRONG_WR_SEQ_NR = 41;		// falsche Schreibungsnummer
    public const byte BTL_HEX_CRC_ERR = 42;		  // Pruefsumme fehlerhaft
    public const byte BTL_HEX_LEN_ERR = 43;		   // Datenlaenge fehlerhaft
    public const byte BTL_FLASH_VERIFY_ERR = 44;   // Vollstaendige Aktualisierung
    public const byte BTL_WRONG_SEQ_NR = 50;    	// falsche Schreibungsnummer
    public const byte BTL_PREV_ERR = 51;		    // Fehler im Vorgang
    public const byte BTL_NVM_MARK_ERR = 52;	   // Markierung/Trap fehlerhaft
    public const byte BTL_APPL_ERR = 53;		    // Anwender-Flash-Fehler

    public const byte BTL_SREC_CRC_ERR = 60;		 // Checksum Fehler im S-Record
    public const byte BTL_SREC_TYPE_ERR = 61;		 // unbekannter Record-Typ
    public const byte BTL_FLASH_ACC_ERR = 62;		 // Flash-Zugriffsfehler
    public const byte BTL_COMMON_ERR = 63;		   // Generic FB Error

    /// <summary>
    /// 70 is a base value for the PD32 codes 71 to 81 and has no text entry of its own.
    /// </summary>
    public const byte BTL_PD32_ERROR_OFFSET = 70;        //Basis für alle Fehlercodes
    public const byte BTL_PD32_WRONG_CHECKSUM = 71;      // Checksum Fehler bzw. wrong enryption key    (magic pattern -> mp)
    public const byte BTL_PD32_ADDRESS_ALIGNMENT = 72;   // falsches Alignment einer Zieladresse (mp)
    public const byte BTL_PD32_WRONG_RANGE = 73;         // Datenbereich out of range bzw. Enrcypted Block zu klein (mp)
    public const byte BTL_PD32_PAGESIZE = 74;
    public const byte BTL_PD32_NVM_ERASE = 75;           //Nicht geloeschter Flash -> Page Erase ohne Execute!
    public const byte BTL_PD32_NVM_WRITEROW = 76;
    public const byte BTL_PD32_NVM_WRITEWORD = 77;
    public const byte BTL_PD32_NVM_LENGTH = 78;
    public const byte BTL_PD32_UNKNOWN_CMD = 79;

    public const byte BTL_PD32_START_APP = 80;      // sollte eigentlich keine Fehler-Rückgabe sein -> BTL muss aber reseten!!
    public const byte BTL_PD32_NO_APP = 81;         // Rücksprung Applikation wäre ungültig (App ungültig, z.B. DeviceInfos 0xFF...)

    /// <summary>
    /// 0x80 is the high bit. The bootloader receive methods preset their return code to this value,
    /// so it remains when no matching reply arrives or an error frame is received.
    /// </summary>
    public const byte BTL_TIMEOUT = 0x80;           // BTL timeout --- Achtung: auf FW-Seite das msb für flowctrl reserviert! (mp)

    // flow control protocol
    public const byte BTL_XON = 0x01;    // flow control: send flash data from array to flash memory
    public const byte BTL_XOFF = 0x02;   // flow control: pause sending next frame, Repeat-Response to other Tool-Commands are processed
    /// <summary>
    /// BTL_XON | BTL_XOFF, that is 0x01 | 0x02 = 0x03.
    /// </summary>
    public const byte BTL_XONXOFF = 0x03;   // XON oder XOFF
    #endregion

    #region MB_Definitions
    // Messbox Frame definitions
    public const byte MB_CYC_UPD = 0x01;
    public const byte MB_DEF_IMP = 0x02;
    #endregion

    #region Read/Write Mode
    /// <summary>
    /// Mode bits for parameter read/write requests, combined by the GetModeByte helpers: address
    /// instead of index (0x01) and enum as text (0x02); both set give 0x03.
    /// </summary>
    public const byte MODE_USE_ADDR = 0x01;
    public const byte MODE_USE_ENUMSTR = 0x02;
    #endregion

    #region FW/SW Parameter
    /// <summary>
    /// Parameter addresses. With UseAddr set, ReadParaValue and the WriteParaValue methods send
    /// such an address in place of an index.
    /// </summary>
    public const int PAR_ADR_FW_VERSION = 0x10;
    public const int PAR_ADR_HW_VERSION = 0x20;
    public const int PAR_ADR_HW_VARIANT = 0x21;
    public const int PAR_ADR_SERIALNUMBER = 0x30;
    public const int PAR_ADR_COMMENT = 0x40;
    public const int PAR_ADR_BUS_ADDRESS = 0x50;
    public const int PAR_ADR_LANGUAGE = 0x60;
    public const int PAR_ADR_STATUS = 0x70;
    public const int PAR_ADR_MESSAGE_CODE = 0x80;
    public const int PAR_ADR_MESSAGE_BUFFER = 0x81;
    #endregion

    /// <summary>
    /// Payload sizes of the two fieldbus layouts: 10 bytes for SP01075 and 14 for SP01262. The
    /// SP01262 code also uses this value 10 as the byte offset of mode_status.
    /// </summary>
    private const int FIELDBUS_SP01075_DATA_SIZE = 10;
    private const int FIELDBUS_SP01262_DATA_SIZE = 14;

    #region Fieldbus control
    /// <summary>
    /// Byte values for the control field of fieldbus data.
    /// </summary>
    public const byte CTRL_SET_VALUE = 0x00;
    public const byte CTRL_PAR_READ = 0x3C;
    public const byte CTRL_PAR_WRITE = 0xE7;
    public const byte CTRL_PAR_NOTEXIST = 0xA5;
    public const byte CTRL_CMD_NOTEXIST = 0xA6;
    public const byte CTRL_PING = 0x55;

    /// <summary>
    /// TOGGLE_MSK and MODE_PARAMETER_MSK both select bit 0, each of its own byte.
    /// </summary>
    public const byte TOGGLE_MSK = 0x01;
    public const byte MODE_PARAMETER_MSK = 0x01;
    public const byte MODE_RELEASE_MSK = 0x04;
    public const byte MODE_STATUS_MSK = 0x10;
    public const byte MODE_CONSOLE_MSK = 0x80;
    #endregion

    /// <summary>
    /// Collects device-info text across sections that end in NSC, and ReadDeviceInfo clears it
    /// after the last section. It is one buffer per instance, so multi-section reads from different
    /// devices must not be interleaved.
    /// </summary>
    private string tmpDeviceInfo = "";

    #region CRC-Table
    /// <summary>
    /// Sixteen-entry lookup table for the nibble-wise CRC in CRCSub. The CRC covers the unescaped
    /// bytes from destination to the last payload byte.
    /// </summary>
    private readonly ushort[] CRCtable = new ushort[16] {
            0x0000, 0x1021, 0x2042, 0x3063, 0x4084, 0x50a5, 0x60c6, 0x70e7,
            0x8108, 0x9129, 0xa14a, 0xb16b, 0xc18c, 0xd1ad, 0xe1ce, 0xf1ef};
    #endregion

    /// <summary>
    /// Decoded SP01075 fieldbus record. Fieldbus2MsgData and ParseFieldBusdata convert it to and
    /// from a 10-byte payload, with cycId low byte first and data0/data1 high byte first.
    /// </summary>
    public class TALMERO_FIELDBUS_SP01075
    {
      public ushort cycId;
      public byte control;
      public byte toggle;
      public ushort data0;
      public ushort data1;
      public byte status;
      public byte mode;
    }

    /// <summary>
    /// Decoded SP01262 record, packed into 14 bytes: toggle, control, data0 and data1 as 4 bytes
    /// each, then mode_status and message as 2 bytes each. All multi-byte values use BitConverter
    /// host order.
    /// </summary>
    public class TALMERO_FIELDBUS_SP01262
    {
      public byte toggle;
      public byte control;
      public UInt32 data0;
      public UInt32 data1;
      public UInt16 mode_status;
      public UInt16 message;
    }

    public TalmeroProtocol()
    {
    }
    /// <summary>
    /// Calling with no argument clears the handler; any send afterwards throws until a new one is
    /// set.
    /// </summary>
    public void SetComWriteHandler(Action<string, byte[], int, int, PROTOCOL> action = null) {
      Log.Debug("SetComWriteHandler");
      comWriteHandler = action;
    }
    public void SendAddressPing(string comPort)
    {
      // Pinging the broadcast address lets any device answer; RecvAdressPing then takes the
      // sender's address.
      SendAddressPing(comPort, BROADCAST_ADR);
    }
    /// <summary>
    /// Frame: address, source 0xFF, frame type ADDRESS_PING (0x00), no payload. For address 5 the
    /// encoded bytes are F0 05 FF 00, two CRC bytes, F1, with a DBE inserted before any CRC byte
    /// equal to F0, F1 or F2.
    /// </summary>
    public void SendAddressPing(string comPort, byte DeviceAddress)
    {
      byte[] TxData = new byte[DATA_ARRAY_SIZE];
      int TxDataLength = 0;

      TxData[TxDataLength++] = DeviceAddress;
      TxData[TxDataLength++] = MAX_BUS_ADR;
      TxData[TxDataLength++] = 0x00;

      SendFrame(comPort, TxData, TxDataLength);
    }

    /// <summary>
    /// Returns true with the source address of the first ADDRESS_PING reply, without checking that
    /// address. ERROR frames are shown and skipped, and other frames are discarded. When GetRxMsg
    /// returns null the result is false and DeviceAddress stays BROADCAST_ADR (0).
    /// </summary>
    public bool RecvAdressPing(string comPort, out byte DeviceAddress, Func<string, MsgData> GetRxMsg)
    {
      MsgData rxMsgData;
      bool  rxStatus = false;
      DeviceAddress = BROADCAST_ADR;
      while ((rxMsgData = GetRxMsg(comPort)) != null)
      {
        if (rxMsgData.talmero.frameLength < FRAME_HEADER_LENGTH)
          continue;

        switch (rxMsgData.talmero.ftype)
        {
          case FTYPE.ADDRESS_PING: {
                DeviceAddress = rxMsgData.talmero.src;
                return true;
          }

          case FTYPE.ERROR:         // eine nicht angeforderte Fehlermeldung
            ShowRxError(rxMsgData);
            break;
        }
      }
      return rxStatus;
    }
    /// <summary>
    /// Request with no payload; ExchangeProtocolVersion sends the same query plus this side's own
    /// version.
    /// </summary>
    public void SendProtocolVersion(string comPort, byte DeviceAddress){
      byte[] TxData = new byte[DATA_ARRAY_SIZE];
      int TxDataLength = 0;
     
      TxData[TxDataLength++] = DeviceAddress;
      TxData[TxDataLength++] = MAX_BUS_ADR;
      TxData[TxDataLength++] = FTYPE.R_PROTOCOL_VERSION;

      SendFrame(comPort, TxData, TxDataLength);
    }

    /// <summary>
    /// Payload carries this side's version as two bytes, 2 then 1.
    /// </summary>
    public void ExchangeProtocolVersion(string comPort, byte DeviceAddress){
      byte[] TxData = new byte[DATA_ARRAY_SIZE];
      int TxDataLength = 0;

      TxData[TxDataLength++] = DeviceAddress;
      TxData[TxDataLength++] = MAX_BUS_ADR;
      TxData[TxDataLength++] = FTYPE.X_PROTOCOL_VERSION;
      TxData[TxDataLength++] = PROTOCOL_V_MAJ;
      TxData[TxDataLength++] = PROTOCOL_V_MIN;

      SendFrame(comPort, TxData, TxDataLength);
    }
    /// <summary>
    /// Reply payload: major, minor, then UTF-8 protocol text from byte 2, trimmed of trailing CR,
    /// LF and NUL. Frames from other addresses and unrelated types are dropped. An ERROR frame is
    /// shown and yields RX_ERROR; an empty queue yields RX_NULL with empty outputs.
    /// </summary>
    public int RecvProtocolVersion(string comPort, byte DeviceAddress, out string vProt, out byte vMaj, out byte vMin, Func<MsgData> GetRxMsg) {
      vProt = "";
      vMaj = 0;
      vMin = 0;
      MsgData rxMsgData;
      while ((rxMsgData = GetRxMsg()) != null)
      {
        if (rxMsgData.talmero.frameLength < FRAME_HEADER_LENGTH)
          continue;

        if (rxMsgData.talmero.src != DeviceAddress)
          continue;

        switch (rxMsgData.talmero.ftype)
        {
          // answer FTYPE.R_PROTOCOL_VERSION is legacy code, use FTYPE.X_PROTOCOL_VERSION
          case FTYPE.R_PROTOCOL_VERSION:
          case FTYPE.X_PROTOCOL_VERSION: {
                vMaj = rxMsgData.talmero.payload[0];
                vMin = rxMsgData.talmero.payload[1];
                vProt = ArrayToUTF8String(rxMsgData.talmero.payload, 2, rxMsgData.talmero.payloadLength - 2);
                return RX_OK;
          }

          case FTYPE.ERROR:         // eine nicht angeforderte Fehlermeldung
            ShowRxError(rxMsgData);
            return RX_ERROR;
        }
      }
      return RX_NULL;
    }

    public void SendReadDeviceInfo_Name(string comPort, byte DeviceAddress) {
      SendReadDeviceInfo(comPort, DeviceAddress, DEVICE_INFO_MODE.DEVICE_INFO_MODE_ONLY_NAME);
    }

    public void SendReadDeviceInfo_Key_Value(string comPort, byte DeviceAddress) {
      SendReadDeviceInfo(comPort, DeviceAddress, DEVICE_INFO_MODE.DEVICE_INFO_MODE_KEY_VALUE);
    }

    /// <summary>
    /// Requests to bootloader addresses (0xE0 to 0xEF) use BTL_VERSION instead of R_DEVICE_INFO;
    /// the mode byte chooses between name only and key/value content.
    /// </summary>
    public void SendReadDeviceInfo(string comPort, byte DeviceAddress, byte mode)
    {
      byte[] TxData = new byte[DATA_ARRAY_SIZE];
      int TxDataLength = 0;
      Log.Debug("ReadDeviceInfo");
      byte readDeviceInfo;
      if (DeviceAddress >= DEFAULT_BTL_ADR && DeviceAddress <= MAX_BTL_ADR)
        readDeviceInfo = FTYPE.BTL_VERSION;
      else
        readDeviceInfo = FTYPE.R_DEVICE_INFO;

      TxData[TxDataLength++] = DeviceAddress;
      TxData[TxDataLength++] = MAX_BUS_ADR;
      TxData[TxDataLength++] = readDeviceInfo;
      TxData[TxDataLength++] = mode;
      SendFrame(comPort, TxData, TxDataLength);
    }

    /// <summary>
    /// Device info may arrive in several sections, each with payload mode, state, then text. A
    /// section whose last byte is NSC is buffered in tmpDeviceInfo and RX_NEXT_SECT is returned, so
    /// the caller polls again. The first section without NSC completes the text: sections "Pump" +
    /// NSC and " A1" give deviceInfo "Pump A1".
    /// </summary>
    public int ReadDeviceInfo(string comPort, byte DeviceAddress, out byte deviceState, out string deviceInfo, Func<string, MsgData> GetRxMsg)
    {
      deviceState = 0;
      deviceInfo = "";
      MsgData rxMsgData;
      while ((rxMsgData = GetRxMsg(comPort)) != null)
      {
        if (rxMsgData.talmero.frameLength < FRAME_HEADER_LENGTH)
          continue;

        if (rxMsgData.talmero.src != DeviceAddress)
          continue;

        switch (rxMsgData.talmero.ftype)
        {
          case FTYPE.R_DEVICE_INFO:
          case FTYPE.BTL_VERSION:
            {
              // deviceState is taken before the mode check, so it is set even when the mode turns
              // out invalid.
              Log.Debug($"rx DeviceInfo[{DeviceAddress}] Mode:{rxMsgData.talmero.payload[0]} State:{rxMsgData.talmero.payload[1]}");
              deviceState = rxMsgData.talmero.payload[1];
                switch (rxMsgData.talmero.payload[0]) { 
                case DEVICE_INFO_MODE.DEVICE_INFO_MODE_ONLY_NAME:
                case DEVICE_INFO_MODE.DEVICE_INFO_MODE_KEY_VALUE:

                // payloadLength is shortened on the received MsgData itself, dropping the NSC
                // before the text is decoded.
                if (rxMsgData.talmero.payload[rxMsgData.talmero.payloadLength - 1] == FramingCharacters.NSC)
                {
                  //another Messages come. Save current.
                  rxMsgData.talmero.payloadLength -= 1;  // remove NSC
                  tmpDeviceInfo += ArrayToUTF8String(rxMsgData.talmero.payload, 2, rxMsgData.talmero.payloadLength - 2);
                  Log.Debug("Tmp: " + tmpDeviceInfo);
                    return RX_NEXT_SECT;
                }
                else
                {
                  // this is the last message. Send Parameter. 
                  deviceInfo = tmpDeviceInfo + ArrayToUTF8String(rxMsgData.talmero.payload, 2, rxMsgData.talmero.payloadLength - 2);
                  // Cleared only on completion, so an RX_ERROR or RX_NULL in mid-sequence leaves
                  // earlier sections buffered for the next read.
                  tmpDeviceInfo = "";
                  Log.Debug("DeviceInfo: " + deviceInfo);
                  return RX_OK;
                }
                  // Any mode other than the two known ones is reported like a device error and
                  // returns RX_ERROR. ShowRxError then records UNKNOWN_ERROR, because the frame
                  // type is not ERROR.
                  default:
                    ShowRxError(rxMsgData);
                    return RX_ERROR;
                }
            }
          case FTYPE.ERROR:         // eine nicht angeforderte Fehlermeldung
            ShowRxError(rxMsgData);
            return RX_ERROR;
        }
      }
      return RX_NULL;
    }

    public void SendReadParaCount(string comPort, byte DeviceAddress)
    {
      byte[] TxData = new byte[DATA_ARRAY_SIZE];
      int TxDataLength = 0;

      TxData[TxDataLength++] = DeviceAddress;
      TxData[TxDataLength++] = MAX_BUS_ADR;
      TxData[TxDataLength++] = FTYPE.R_PARA_COUNT;
      SendFrame(comPort, TxData, TxDataLength);
    }

    /// <summary>
    /// The count is two payload bytes read with BitConverter in host order, low byte first on
    /// little-endian machines: 2C 01 gives 300.
    /// </summary>
    public int ReadParaCount(string comPort, byte DeviceAddress, out int ParaCount, Func<MsgData> GetRxMsg)
    {
      ParaCount = 0;
      MsgData rxMsgData;
      while ((rxMsgData = GetRxMsg()) != null)
      {
        if (rxMsgData.talmero.frameLength < FRAME_HEADER_LENGTH)
          continue;

        if (rxMsgData.talmero.src != DeviceAddress)
          continue;

        switch (rxMsgData.talmero.ftype)
        {
          case FTYPE.R_PARA_COUNT:
          {
            ParaCount = BitConverter.ToUInt16(rxMsgData.talmero.payload, 0);
            return RX_OK;
          }
          case FTYPE.ERROR:         // eine nicht angeforderte Fehlermeldung
            ShowRxError(rxMsgData);
            return RX_ERROR;
        }
      }
      return RX_NULL;
    }

    public void SendReadEnumCount(string comPort, byte DeviceAddress)
    {
      byte[] TxData = new byte[DATA_ARRAY_SIZE];
      int TxDataLength = 0;

      TxData[TxDataLength++] = DeviceAddress;
      TxData[TxDataLength++] = MAX_BUS_ADR;
      TxData[TxDataLength++] = FTYPE.R_ENUM_COUNT;
      SendFrame(comPort, TxData, TxDataLength);
    }
    /// <summary>
    /// Same layout as the parameter count: two bytes, low byte first on little-endian hosts.
    /// </summary>
    public int ReadEnumCount(string comPort, byte DeviceAddress, out int EnumCount, Func<MsgData> GetRxMsg)
    {
      EnumCount = 0;
      MsgData rxMsgData;
      while ((rxMsgData = GetRxMsg()) != null)
      {
        if (rxMsgData.talmero.frameLength < FRAME_HEADER_LENGTH)
          continue;

        if (rxMsgData.talmero.src != DeviceAddress)
          continue;

        switch (rxMsgData.talmero.ftype)
        {
          case FTYPE.R_ENUM_COUNT:
          {
            EnumCount = BitConverter.ToUInt16(rxMsgData.talmero.payload, 0);
            return RX_OK;
          }
          

          case FTYPE.ERROR:         // eine nicht angeforderte Fehlermeldung
            ShowRxError(rxMsgData);
            return RX_ERROR;
        }
      }
      return RX_NULL;
    }

    /// <summary>
    /// The index is clamped to 0..65535 and sent low byte first, so 300 becomes 2C 01.
    /// </summary>
    public void SendReadEnumString(string comPort, byte DeviceAddress, int EnumIndex, int deviceProtocolVersion)
    {
      byte[] TxData = new byte[DATA_ARRAY_SIZE];
      int TxDataLength = 0;

      ushort Value = LimitToU16(EnumIndex);
      byte EnumIndex_LSB = (byte)(Value & 0x00FF); // LSB Byte
      byte EnumIndex_MSB = (byte)(Value >> 8);     // MSB Byte

      TxData[TxDataLength++] = DeviceAddress;
      TxData[TxDataLength++] = MAX_BUS_ADR;
      TxData[TxDataLength++] = FTYPE.R_ENUM_STRINGS;
      TxData[TxDataLength++] = EnumIndex_LSB;
      TxData[TxDataLength++] = EnumIndex_MSB;
      SendFrame(comPort, TxData, TxDataLength);
    }

    /// <summary>
    /// One reply may hold several enum strings, each as index (2 bytes), length (1 byte) and UTF-8
    /// text. Every string is appended to EnumStrings, and lastEnumIndex ends as the index of the
    /// reply's last record. Example: 03 00 02 4F 4E gives index 3 and "ON" and advances i by 5.
    /// </summary>
    public int ReadEnumString(string comPort, byte DeviceAddress, ref int lastEnumIndex, ref List<string> EnumStrings, Func<MsgData> GetRxMsg)
    {
      MsgData rxMsgData;
      while ((rxMsgData = GetRxMsg()) != null)
      {
        if (rxMsgData.talmero.frameLength < FRAME_HEADER_LENGTH)
          continue;

        if (rxMsgData.talmero.src != DeviceAddress)
          continue;

        switch (rxMsgData.talmero.ftype)
        {
          case FTYPE.R_ENUM_STRINGS:
          {
            string Value;
            int i = 0;
            while (i < rxMsgData.talmero.payloadLength)
            {
              lastEnumIndex = BitConverter.ToUInt16(rxMsgData.talmero.payload, i);
              int Length = rxMsgData.talmero.payload[i + 2];
              Value = ArrayToUTF8String(rxMsgData.talmero.payload, i + 3, Length);
              EnumStrings.Add(Value);
              i = i + 3 + Length;
            }
            return RX_OK;
          }

          case FTYPE.ERROR:         // eine nicht angeforderte Fehlermeldung
            ShowRxError(rxMsgData);
            return RX_ERROR;
          
        }
      }
      return RX_NULL;
    }

    public void SendReadMaxParaStringLength(string comPort, byte DeviceAddress)
    {
      byte[] TxData = new byte[DATA_ARRAY_SIZE];
      int TxDataLength = 0;
      TxData[TxDataLength++] = DeviceAddress;
      TxData[TxDataLength++] = MAX_BUS_ADR;
      TxData[TxDataLength++] = FTYPE.R_PARA_STR_MAX_LENGTH;
      SendFrame(comPort, TxData, TxDataLength);
    }

    /// <summary>
    /// A reply with anything but exactly one payload byte still returns RX_OK, but leaves the
    /// length at 0.
    /// </summary>
    public int ReadMaxParaStringLength(string comPort, byte DeviceAddress, out int MaxParaStringLength, Func<MsgData> GetRxMsg)
    {
      MaxParaStringLength = 0;
      MsgData rxMsgData;
      while ((rxMsgData = GetRxMsg()) != null)
      {
        if (rxMsgData.talmero.frameLength < FRAME_HEADER_LENGTH)
          continue;

        if (rxMsgData.talmero.src != DeviceAddress)
          continue;

        switch (rxMsgData.talmero.ftype)
        {
          case FTYPE.R_PARA_STR_MAX_LENGTH:
          {
            if (rxMsgData.talmero.payloadLength == 1)
              MaxParaStringLength = rxMsgData.talmero.payload[0];
            return RX_OK;
          }
          case FTYPE.ERROR:         // eine nicht angeforderte Fehlermeldung
            ShowRxError(rxMsgData);
            return RX_ERROR;
        }
      }
      return RX_NULL;
    }

    /// <summary>
    /// The index is clamped to 0..65535 and sent low byte first; the reply must echo these two
    /// bytes to be accepted.
    /// </summary>
    public void SendReadParaProperties(string comPort, byte DeviceAddress, int Index, int deviceProtocolVersion)
    {
      byte[] TxData = new byte[DATA_ARRAY_SIZE];
      int TxDataLength = 0;

      ushort Value = LimitToU16(Index);
      byte Index_LSB = (byte)(Value & 0x00FF); // LSB Byte
      byte Index_MSB = (byte)(Value >> 8);     // MSB Byte

      TxData[TxDataLength++] = DeviceAddress;
      TxData[TxDataLength++] = MAX_BUS_ADR;
      TxData[TxDataLength++] = FTYPE.R_PARA_PROP_GROUP;
      TxData[TxDataLength++] = Index_LSB;
      TxData[TxDataLength++] = Index_MSB;
      SendFrame(comPort, TxData, TxDataLength);
    }
    
    /// <summary>
    /// Parses the property records of a R_PARA_PROP_GROUP reply; other statuses are returned
    /// unchanged with nothing stored. One reply can hold several consecutive parameters, each
    /// stored at parAry[Index] with Index advancing. A reply to index 5 with two records fills
    /// parAry[5] and parAry[6] and sets paramCount to 2, so parAry must be large enough.
    /// </summary>
    public int ReadParaProperties(string comPort, byte DeviceAddress, int Index, ref Parameter[] parAry, out int paramCount, Func<MsgData> GetRxMsg)
    {
      int rxByteCnt = 0;
      int i = 0;
      paramCount = 0;
      int rxStatus = ReadParaProperties(comPort, DeviceAddress, Index, out byte[] rData, out int rLength, out byte ftype, GetRxMsg);
      if (rxStatus == RX_OK)
      {
        rxByteCnt = 0;
        while (rxByteCnt < rLength)
        {
          // Record head: data type, control element, access rights (2), save-to-NVM flag, a flags
          // byte (bit 0 cyclic update, bit 1 default import) and address (2), 8 bytes in all.
          Parameter p = new Parameter();
          p.parData.ParIdx = Index;
          p.parData.DataType = (DType)rData[rxByteCnt++];
          p.parData.ControlElement = (CElement)rData[rxByteCnt++];
          p.parData.AccessRights = BitConverter.ToUInt16(rData, rxByteCnt); rxByteCnt += 2;
          p.parData.SaveToNVM = rData[rxByteCnt] != 0 ? true : false; rxByteCnt++;
          p.CyclicUpdate = System.Convert.ToBoolean(rData[rxByteCnt] & 0x01) ? true : false;                    //false = 0 empfangen und true != 0 empfangen
          p.parData.DefaultImport = System.Convert.ToBoolean(rData[rxByteCnt] & 0x02) ? true : false; rxByteCnt++;  //Dafault Import Prüfung
          p.parData.ParAddr = BitConverter.ToUInt16(rData, rxByteCnt); rxByteCnt += 2;
          switch (p.parData.DataType)
          {
            // Numeric types add decimal digits, then value, minimum and maximum as 4 bytes each,
            // then a length-prefixed unit; Time is stored in the U32 fields.
            case DType.U32:
            case DType.I32:
            case DType.F32:
            case DType.Time:
              {
                p.parData.DecimalDigits = rData[rxByteCnt++];
                switch (p.parData.DataType)
                {
                  case DType.U32:
                  case DType.Time:
                    {
                      p.parData.ValueU32 = BitConverter.ToUInt32(rData, rxByteCnt); rxByteCnt += 4;
                      p.parData.MinValueU32 = BitConverter.ToUInt32(rData, rxByteCnt); rxByteCnt += 4;
                      p.parData.MaxValueU32 = BitConverter.ToUInt32(rData, rxByteCnt); rxByteCnt += 4;
                    }
                    break;

                  case DType.I32:
                    {
                      p.parData.ValueI32 = BitConverter.ToInt32(rData, rxByteCnt); rxByteCnt += 4;
                      p.parData.MinValueI32 = BitConverter.ToInt32(rData, rxByteCnt); rxByteCnt += 4;
                      p.parData.MaxValueI32 = BitConverter.ToInt32(rData, rxByteCnt); rxByteCnt += 4;
                    }
                    break;

                  case DType.F32:
                    {
                      p.parData.ValueF32 = BitConverter.ToSingle(rData, rxByteCnt); rxByteCnt += 4;
                      p.parData.MinValueF32 = BitConverter.ToSingle(rData, rxByteCnt); rxByteCnt += 4;
                      p.parData.MaxValueF32 = BitConverter.ToSingle(rData, rxByteCnt); rxByteCnt += 4;
                    }
                    break;

                  default:
                    break;
                }
                byte Length = rData[rxByteCnt++];
                p.parData.Unit = ArrayToUTF8String(rData, rxByteCnt, Length); rxByteCnt += Length;
              }
              break;

            // Bool carries one value byte and no limits or unit.
            case DType.Bool:
              {
                p.parData.ValueBool = BitConverter.ToBoolean(rData, rxByteCnt); rxByteCnt++;
              }
              break;

            // Enum: current value (2 bytes), a count, then that many 2-byte allowed values.
            case DType.Enum:
              {
                p.parData.ValueEnum = BitConverter.ToUInt16(rData, rxByteCnt); rxByteCnt += 2;
                byte Length = rData[rxByteCnt++];
                p.parData.EnumValues = new List<uint>();
                for (int j = 0; j < Length; j++)
                {
                  p.parData.EnumValues.Add(BitConverter.ToUInt16(rData, rxByteCnt));
                  rxByteCnt += 2;
                }
              }
              break;

            // String: length byte and text; types not handled here add nothing before the name.
            case DType.String:
              {
                byte Length = rData[rxByteCnt++];
                p.parData.ValueString = ArrayToUTF8String(rData, rxByteCnt, Length); rxByteCnt += Length;
              }
              break;
          }

          // The name runs to the next EOS byte. If there is none, it takes the rest of the data,
          // and rxByteCnt ends one past rLength, which also ends the record loop.
          for (i = 0; i < rLength - rxByteCnt; i++)
          {
            if(rData[rxByteCnt + i] == FramingCharacters.EOS)
              break;
          }
          
          p.parData.Name = ArrayToUTF8String(rData, rxByteCnt, i);
          // The extra 1 skips the EOS terminator.
          rxByteCnt += i + 1;

          parAry[Index] = p;
          Index++;
          paramCount++;
        }
      }
      return rxStatus;
    }

    /// <summary>
    /// Waits for a property reply whose first two payload bytes echo the requested index (clamped,
    /// low byte first). Replies for other indexes are dropped and polling continues. On a match
    /// rData holds the payload minus those two bytes; ftype holds the type of the last frame
    /// examined, 0xFF if there was none.
    /// </summary>
    private int ReadParaProperties(string comPort, byte DeviceAddress, int Index, out byte[] rData, out int rLength, out byte ftype, Func<MsgData> GetRxMsg)
    {
      rData = null;
      rLength = 0;
      ftype = MAX_BUS_ADR;
      MsgData rxMsgData;
      while ((rxMsgData = GetRxMsg()) != null)
      {
        if (rxMsgData.talmero.frameLength < FRAME_HEADER_LENGTH)
          continue;

        if (rxMsgData.talmero.src != DeviceAddress)
          continue;

        ftype = rxMsgData.talmero.ftype;

        switch (rxMsgData.talmero.ftype)
        {
          case FTYPE.R_PARA_PROP_GROUP:
          {
            ushort Value = LimitToU16(Index);
            byte Index_LSB = (byte)(Value & 0x00FF); // LSB Byte
            byte Index_MSB = (byte)(Value >> 8);  // MSB Byte
            if (rxMsgData.talmero.payload[0] == Index_LSB && rxMsgData.talmero.payload[1] == Index_MSB)
            {
              rLength = rxMsgData.talmero.payloadLength - 2;      // need to know the length for payload processing
              rData = new byte[rLength];
              Array.Copy(rxMsgData.talmero.payload, 2, rData, 0, rLength);
              return RX_OK;
            }
            break;
          }

          case FTYPE.ERROR:         // eine nicht angeforderte Fehlermeldung
            ShowRxError(rxMsgData);
            return RX_ERROR;
        }
      }
      return RX_NULL;
    }

    /// <summary>
    /// Read request by index or address; UseEnumString asks for enum values as text. The reply is
    /// collected with the other ReadParaValue overload.
    /// </summary>
    public void ReadParaValue(string comPort, byte DeviceAddress, bool UseAddr, bool UseEnumString, int IndexOrAddr)
    {
      byte Mode = GetModeByte_forReadParaValue(UseAddr, UseEnumString);
      SendReadParaValue(comPort, DeviceAddress, Mode, IndexOrAddr);
    }

    /// <summary>
    /// UseAddr true and UseEnumString false give 0x01; both true give 0x03.
    /// </summary>
    private byte GetModeByte_forReadParaValue(bool UseAddr, bool UseEnumString)
    {
      byte Mode = 0;
      if (UseAddr)
        Mode |= MODE_USE_ADDR;
      if (UseEnumString)
        Mode |= MODE_USE_ENUMSTR;
      return Mode;
    }

    /// <summary>
    /// Frame: address, 0xFF, R_PARA_VAL, mode, then index or address clamped to 0..65535, low byte
    /// first; an index of 70000 is sent as FF FF.
    /// </summary>
    private void SendReadParaValue(string comPort, byte DeviceAddress, byte Mode, int IndexOrAddr)
    {
      byte[] TxData = new byte[DATA_ARRAY_SIZE];
      int TxDataLength = 0;

      ushort Value = LimitToU16(IndexOrAddr); 

      TxData[TxDataLength++] = DeviceAddress;
      TxData[TxDataLength++] = MAX_BUS_ADR;
      TxData[TxDataLength++] = FTYPE.R_PARA_VAL;
      TxData[TxDataLength++] = Mode;
      TxData[TxDataLength++] = (byte)(Value & 0x00FF); // LSB Byte
      TxData[TxDataLength++] = (byte)(Value >> 8);     // MSB Byte
      SendFrame(comPort, TxData, TxDataLength);
    }

    /// <summary>
    /// Reply payload: mode, index or address (low byte first), data type, then the raw value bytes
    /// copied into rData. For example 00 05 00, a type byte and four value bytes give IndexOrAddr 5
    /// and rLength 4. Decoding the value is left to the caller.
    /// </summary>
    public int ReadParaValue(string comPort, byte DeviceAddress, out byte Mode, out int IndexOrAddr, out DType rDataType, out byte[] rData, out int rLength, Func<MsgData> GetRxMsg)
    {
      Mode = 0;
      IndexOrAddr = 0;
      rDataType = DType.UNDEFINED;
      rData = null;
      rLength = 0;
      
      MsgData rxMsgData;
      while ((rxMsgData = GetRxMsg()) != null)
      {
        if (rxMsgData.talmero.frameLength < FRAME_HEADER_LENGTH)
          continue;

        if (rxMsgData.talmero.src != DeviceAddress)
          continue;

        switch (rxMsgData.talmero.ftype)
        {
          case FTYPE.R_PARA_VAL:
            {
              Mode = rxMsgData.talmero.payload[0];
              IndexOrAddr = rxMsgData.talmero.payload[1];
              IndexOrAddr += (rxMsgData.talmero.payload[2] << 8);
              rDataType = (DType)rxMsgData.talmero.payload[3];
              rLength = rxMsgData.talmero.payloadLength - 4;
              rData = new byte[rLength];
              Array.Copy(rxMsgData.talmero.payload, 4, rData, 0, rLength);
              return RX_OK;
            }
          case FTYPE.ERROR:         // eine nicht angeforderte Fehlermeldung
            ShowRxError(rxMsgData);
            return RX_ERROR;
        }
      }
      return RX_NULL;
    }

    /// <summary>
    /// The value travels as 4 bytes in BitConverter host order.
    /// </summary>
    public void WriteParaValue_U32(string comPort, byte DeviceAddress, bool UseAddr, int IndexOrAddr, uint Value)
    {
      byte mode = GetModeByte_forWriteParaValue(UseAddr, false);
      SendWriteParaValue(comPort, DeviceAddress, mode, IndexOrAddr, DType.U32, BitConverter.GetBytes(Value), 4);
    }

    public void WriteParaValue_I32(string comPort, byte DeviceAddress, bool UseAddr, int IndexOrAddr, int Value)
    {
      byte Mode = GetModeByte_forWriteParaValue(UseAddr, false);
      SendWriteParaValue(comPort, DeviceAddress, Mode, IndexOrAddr, DType.I32, BitConverter.GetBytes(Value), 4);
    }

    public void WriteParaValue_F32(string comPort, byte DeviceAddress, bool UseAddr, int IndexOrAddr, float Value)
    {
      byte Mode = GetModeByte_forWriteParaValue(UseAddr, false);
      SendWriteParaValue(comPort, DeviceAddress, Mode, IndexOrAddr, DType.F32, BitConverter.GetBytes(Value), 4);
    }

    /// <summary>
    /// BitConverter.GetBytes(bool) yields one byte, 1 or 0.
    /// </summary>
    public void WriteParaValue_Bool(string comPort, byte DeviceAddress, bool UseAddr, int IndexOrAddr, bool Value)
    {
      byte Mode = GetModeByte_forWriteParaValue(UseAddr, false);
      SendWriteParaValue(comPort, DeviceAddress, Mode, IndexOrAddr, DType.Bool, BitConverter.GetBytes(Value), 1);
    }

    public void WriteParaValue_Enum(string comPort, byte DeviceAddress, bool UseAddr, int IndexOrAddr, uint Value)
    {
      byte mode = GetModeByte_forWriteParaValue(UseAddr, false);
      // The value is cast to ushort before encoding, so only its low 16 bits are sent: 70000
      // becomes 4464.
      SendWriteParaValue(comPort, DeviceAddress, mode, IndexOrAddr, DType.Enum, BitConverter.GetBytes((ushort)Value), 2);
    }

    /// <summary>
    /// Sets MODE_USE_ENUMSTR and sends the enum entry as UTF-8 text with no terminator, instead of
    /// a 2-byte value.
    /// </summary>
    public void WriteParaValue_Enum(string comPort, byte DeviceAddress, bool UseAddr, int IndexOrAddr, string Value)
    {
      byte mode = GetModeByte_forWriteParaValue(UseAddr, true);
      byte[] TxBuffer = UTF8StringToArray(Value);
      SendWriteParaValue(comPort, DeviceAddress, mode, IndexOrAddr, DType.Enum, TxBuffer, TxBuffer.Length);
    }

    public void WriteParaValue_String(string comPort, byte DeviceAddress, bool UseAddr, int IndexOrAddr, string Value)
    {
      byte mode = GetModeByte_forWriteParaValue(UseAddr, false);
      byte[] TxBuffer = UTF8StringToArray(Value);
      SendWriteParaValue(comPort, DeviceAddress, mode, IndexOrAddr, DType.String, TxBuffer, TxBuffer.Length);
    }

    /// <summary>
    /// Same as the string form, but tagged with DType.Var.
    /// </summary>
    public void WriteParaValue_Var(string comPort, byte DeviceAddress, bool UseAddr, int IndexOrAddr, string Value)
    {
      byte mode = GetModeByte_forWriteParaValue(UseAddr, false);
      byte[] TxBuffer = UTF8StringToArray(Value);
      SendWriteParaValue(comPort, DeviceAddress, mode, IndexOrAddr, DType.Var, TxBuffer, TxBuffer.Length);
    }

    private byte GetModeByte_forWriteParaValue(bool UseAddr, bool UseEnumString)
    {
      byte Mode = 0;
      if (UseAddr)
        Mode |= MODE_USE_ADDR;
      if (UseEnumString)
        Mode |= MODE_USE_ENUMSTR;
      return Mode;
    }

    /// <summary>
    /// Frame: address, 0xFF, W_PARA_VAL, mode, index or address (2 bytes, low first), data type,
    /// then Length bytes of Data. Length must not exceed Data.Length. The 7 header bytes, the data
    /// and 2 CRC bytes must fit the 1000-byte buffer.
    /// </summary>
    private void SendWriteParaValue(string comPort, byte DeviceAddress, byte Mode, int IndexOrAddr, DType DataType, byte[] Data, int Length)
    {
      byte[] TxData = new byte[DATA_ARRAY_SIZE];
      int TxDataLength = 0;

      ushort Value = LimitToU16(IndexOrAddr);

      TxData[TxDataLength++] = DeviceAddress;
      TxData[TxDataLength++] = MAX_BUS_ADR;
      TxData[TxDataLength++] = FTYPE.W_PARA_VAL;
      TxData[TxDataLength++] = Mode;
      TxData[TxDataLength++] = (byte)(Value & 0x00FF); // LSB Byte
      TxData[TxDataLength++] = (byte)(Value >> 8);     // MSB Byte
      TxData[TxDataLength++] = (byte)(DataType);

      for (int i = 0; i < Length; i++)
        TxData[TxDataLength++] = Data[i];

      SendFrame(comPort, TxData, TxDataLength);
    }

    /// <summary>
    /// The reply has the same layout as a read reply: mode, index or address, type and the echoed
    /// value bytes.
    /// </summary>
    public int WriteParaValueResponse(string comPort, byte DeviceAddress, out byte Mode, out int IndexOrAddr, out DType DataType, out byte[] rData, out int rLength, Func<MsgData> GetRxMsg)
    {
      Mode = 0;
      IndexOrAddr = 0;
      DataType = DType.UNDEFINED;     // FF = undefined
      rData = null;
      rLength = 0;
      MsgData rxMsgData;
      while ((rxMsgData = GetRxMsg()) != null)
      {
        if (rxMsgData.talmero.frameLength < FRAME_HEADER_LENGTH)
          continue;

        if (rxMsgData.talmero.src != DeviceAddress)
          continue;

        switch (rxMsgData.talmero.ftype)
        {
          case FTYPE.W_PARA_VAL:
          {
            Mode = rxMsgData.talmero.payload[0];
            IndexOrAddr = rxMsgData.talmero.payload[1] + (rxMsgData.talmero.payload[2] << 8);
            DataType = (DType)rxMsgData.talmero.payload[3];
            rLength = rxMsgData.talmero.payloadLength - 4;
            rData = new byte[rLength];
            Array.Copy(rxMsgData.talmero.payload, 4, rData, 0, rLength);
            return RX_OK;
          }
          case FTYPE.ERROR:         // eine nicht angeforderte Fehlermeldung
            ShowRxError(rxMsgData);
            return RX_ERROR;
        }
      }
      return RX_NULL;
    }

    /// <summary>
    /// Frame: address, 0xFF, R_CYCLIC_PGROUP_IDX, group start index (2 bytes, low first) and a flag
    /// byte. Only whether grpLimit is positive is sent, not its value. The 12-byte buffer holds
    /// these 6 bytes plus the 2 CRC bytes SendFrame appends.
    /// </summary>
    public void SendReadCyclicParameterUpdate(string comPort, byte DeviceAddress, int groupIdx, int grpLimit = -1)
    {
      const int TX_BUFFER_LENGTH = 12;
      byte[] TxData = new byte[TX_BUFFER_LENGTH];
      int TxDataLength = 0;

      TxData[TxDataLength++] = DeviceAddress;
      TxData[TxDataLength++] = MAX_BUS_ADR;
      TxData[TxDataLength++] = FTYPE.R_CYCLIC_PGROUP_IDX;
      TxData[TxDataLength++] = (byte)(groupIdx & 0x00FF);         // LSB Byte  - Parameter Update start Index ( messages should not come out of the view, 
      TxData[TxDataLength++] = (byte)((groupIdx >> 8) & 0x00FF);  // MSB Byte   you should set SectionIndex to zero and start again with the newly updated parameters)
      TxData[TxDataLength++] = (byte)(grpLimit > 0 ? 0x01 : 0);   // update all parameter == false, update limited amount of parameters == true
      SendFrame(comPort, TxData, TxDataLength);
    }

    /// <summary>
    /// Spreads one cyclic reply's value bytes over the parameters flagged CyclicUpdate, in array
    /// order from the group index the device echoes, which overrides the argument. U32, I32, F32
    /// and Time take 4 bytes, Bool 1, Enum 2, String is length-prefixed, and unknown types take
    /// none. Example: from index 4 with parameters 4 (U32, cyclic), 5 (not cyclic) and 6 (Bool,
    /// cyclic) and 5 value bytes, parameter 4 takes 4 bytes, parameter 6 takes 1, and the walk
    /// stops.
    /// </summary>
    public int ReadCyclicUpdatedParameters(string comPort, byte DeviceAddress, ref Parameter[] ParameterArray, int ParameterCount, int groupIdx, out int nextSectIdx , Func<MsgData> GetRxMsg)
    {
      int rxStatus = RX_STEP;
      int rxByteCnt = 0;
      int Length = 0;
      nextSectIdx = 0;
      int rxGroupIdx;

      rxStatus = ReadCyclicUpdatedParameter(comPort, DeviceAddress, out byte ftype, out byte[] rData, out int rLength, out int parIdx, out int nextIdx, GetRxMsg);
      if (rxStatus == RX_OK)
      {
        if (ftype == FTYPE.R_CYCLIC_PGROUP_IDX)
        {
          rxGroupIdx = parIdx;
          groupIdx = rxGroupIdx;
          // A non-zero next index means further sections follow; the result becomes RX_NEXT_SECT,
          // and nextSectIdx holds that index.
          if (nextIdx > 0)
          {
            nextSectIdx = nextIdx;      //store next Index for all parameter update 
            rxStatus = RX_NEXT_SECT;
          }
        }
        else
        return RX_ERROR;

        int forCounter = 0;
        for (int j = groupIdx; j < ParameterCount; j++)
        {
          if (ParameterArray[j].CyclicUpdate)
          {
            forCounter++;
            switch (ParameterArray[j].parData.DataType)
            {
              case DType.U32:
                ParameterArray[j].parData.ValueU32 = BitConverter.ToUInt32(rData, rxByteCnt);
                rxByteCnt += 4;
                break;
              case DType.I32:
                ParameterArray[j].parData.ValueI32 = BitConverter.ToInt32(rData, rxByteCnt);
                rxByteCnt += 4;
                break;
              case DType.F32:
                ParameterArray[j].parData.ValueF32 = BitConverter.ToSingle(rData, rxByteCnt);
                rxByteCnt += 4;
                break;
              case DType.Bool:
                ParameterArray[j].parData.ValueBool = BitConverter.ToBoolean(rData, rxByteCnt);
                rxByteCnt += 1;
                break;
              case DType.Enum:
                ParameterArray[j].parData.ValueEnum = BitConverter.ToUInt16(rData, rxByteCnt);
                rxByteCnt += 2;
                break;
              case DType.String:
                Length = rData[rxByteCnt++];
                ParameterArray[j].parData.ValueString = ArrayToUTF8String(rData, rxByteCnt, Length);
                rxByteCnt += Length;
                break;
              case DType.Time:
                ParameterArray[j].parData.ValueU32 = BitConverter.ToUInt32(rData, rxByteCnt);
                rxByteCnt += 4;
                break;
              default:
                Log.Debug("unknown dataType");
                break;
            }
   
            // Stops as soon as every received byte is used, even if more cyclic parameters remain.
            if (rxByteCnt >= rLength)   // parLength
              break;
          }
        }
      }
      return rxStatus;
    }

    /// <summary>
    /// Reply payload: group index (2 bytes), next index (2 bytes), then the value bytes, copied
    /// into a preallocated 1000-byte rData. parIdx and nextIdx stay -1 when no reply is found.
    /// </summary>
    private int ReadCyclicUpdatedParameter(string comPort, byte DeviceAddress, out byte ftype, out byte[] rData, out int rLength, out int parIdx, out int nextIdx, Func<MsgData> GetRxMsg)
    {
      ftype = 0;
      rData = new byte[DATA_ARRAY_SIZE];
      rLength = 0;
      parIdx = nextIdx = -1;
      MsgData rxMsgData;
      while ((rxMsgData = GetRxMsg()) != null)
      {
        if (rxMsgData.talmero.frameLength < FRAME_HEADER_LENGTH)
          continue;

        if (rxMsgData.talmero.src != DeviceAddress)
          continue;

        ftype = rxMsgData.talmero.ftype;
        switch (rxMsgData.talmero.ftype)
        {
          case TalmeroProtocol.FTYPE.R_CYCLIC_PGROUP_IDX:
            parIdx = rxMsgData.talmero.payload[0] + (rxMsgData.talmero.payload[1] << 8);
            nextIdx = rxMsgData.talmero.payload[2] + (rxMsgData.talmero.payload[3] << 8);
            rLength = rxMsgData.talmero.payloadLength - 4;  // subtract idx (2) + next idx (2)  = 4 byte
            Array.Copy(rxMsgData.talmero.payload, 4, rData, 0, rLength);    
            return RX_OK;

          case FTYPE.ERROR:         // eine nicht angeforderte Fehlermeldung
            ShowRxError(rxMsgData);
            return RX_ERROR;
        }
      }
      return RX_NULL;
    }

    /// <summary>
    /// Packs an SP01075 record into a 10-byte payload: cycId low byte first, data0 and data1 high
    /// byte first. For example, data0 0x1234 becomes 12 34 at bytes 4 and 5.
    /// </summary>
    public MsgData Fieldbus2MsgData(TALMERO_FIELDBUS_SP01075 fbData)
    {
      MsgData msgData = new MsgData();
      msgData.talmero.payload[0] = (byte)(fbData.cycId & 0xFF);
      msgData.talmero.payload[1] = (byte)((fbData.cycId >> 8) & 0xFF);
      msgData.talmero.payload[2] = fbData.control;                           // SLAVE/MASTER Control Byte
      msgData.talmero.payload[3] = fbData.toggle;                            // HOST/DRIVE Toggle Byte
      msgData.talmero.payload[4] = (byte)((fbData.data0 >> 8) & 0xFF);                    // Control Deceleration - DATA / Status Speed MSB Byte
      msgData.talmero.payload[5] = (byte)(fbData.data0 & 0xFF);                           // Control Slope        - DATA / Status Speed LSB Byte
      msgData.talmero.payload[6] = (byte)((fbData.data1 >> 8) & 0xFF);     //MSB Preset Value Cylic  - Status PWM MSB Byte
      msgData.talmero.payload[7] = (byte)(fbData.data1 & 0xFF);            //LSB Preset Value Cyclic - Status PWM LSB Byte
      msgData.talmero.payload[8] = fbData.status;                          // LSBs = Status / MSB Status
      msgData.talmero.payload[9] = fbData.mode;                            // MSBs = Fault / LSBs Mode
      msgData.talmero.payloadLength = FIELDBUS_SP01075_DATA_SIZE;
      return msgData;
    }
    /// <summary>
    /// Packs an SP01262 record into 14 bytes. The 32-bit and 16-bit fields use BitConverter host
    /// order, and offset 10 is given through FIELDBUS_SP01075_DATA_SIZE.
    /// </summary>
    public MsgData Fieldbus2MsgData(TALMERO_FIELDBUS_SP01262 fbData)
    {
      MsgData msgData = new MsgData();
      msgData.talmero.payload[0] = fbData.toggle;                            // HOST/DRIVE Toggle Byte
      msgData.talmero.payload[1] = fbData.control;                           // SLAVE/MASTER Control Byte

      Array.Copy(BitConverter.GetBytes(fbData.data0), 0, msgData.talmero.payload, 2, 4);
      Array.Copy(BitConverter.GetBytes(fbData.data1), 0, msgData.talmero.payload, 6, 4);
      Array.Copy(BitConverter.GetBytes(fbData.mode_status), 0, msgData.talmero.payload, FIELDBUS_SP01075_DATA_SIZE, 2);
      Array.Copy(BitConverter.GetBytes(fbData.message), 0, msgData.talmero.payload, 12, 2);
      msgData.talmero.payloadLength = FIELDBUS_SP01262_DATA_SIZE;
      return msgData;
    }

    /// <summary>
    /// Unlike the other senders, this one takes the source address from the caller and copies the
    /// payload as-is after frame type FTYPE_FIELDBUS. A timeout of 0 is passed to the write
    /// handler.
    /// </summary>
    public void SendFieldBusFrame(string comPort, byte dstAdr ,byte srcAdr, MsgData txData)
    {
      byte[] txDataArray = new byte[DATA_ARRAY_SIZE];
      int txDataLength = 0;

      txDataArray[txDataLength++] = dstAdr;
      txDataArray[txDataLength++] = srcAdr;
      txDataArray[txDataLength++] = FTYPE.FTYPE_FIELDBUS;

      for (int i = 0; i < txData.talmero.payloadLength; i++)
        txDataArray[txDataLength++] = txData.talmero.payload[i];
      SendFrame(comPort, txDataArray, txDataLength, 0);
    }


    #region Additional Functions
    /// <summary>
    /// Accepts only a payload of exactly 10 bytes; otherwise it returns false with a
    /// default-constructed record. Byte order mirrors Fieldbus2MsgData, so packing and parsing
    /// round-trip.
    /// </summary>
    public bool ParseFieldBusdata(MsgData rxData, out TALMERO_FIELDBUS_SP01075 fbData)
    {
      fbData = new TALMERO_FIELDBUS_SP01075();
      if (rxData.talmero.payloadLength == FIELDBUS_SP01075_DATA_SIZE)
      {
        fbData.cycId = (ushort)(rxData.talmero.payload[0] | rxData.talmero.payload[1] << 8);
        fbData.control = rxData.talmero.payload[2];
        fbData.toggle = rxData.talmero.payload[3];
        fbData.data0 = (ushort)((rxData.talmero.payload[4] << 8) + rxData.talmero.payload[5]);
        fbData.data1 = (ushort)((rxData.talmero.payload[6] << 8) + rxData.talmero.payload[7]);
        fbData.status = rxData.talmero.payload[8];
        fbData.mode = rxData.talmero.payload[9];
        return true;
      }
      return false;
    }

    /// <summary>
    /// Requires exactly 14 payload bytes; the layout mirrors the SP01262 packing.
    /// </summary>
    public bool ParseFieldBusdata(MsgData rxData, out TALMERO_FIELDBUS_SP01262 fbData)
    {
      fbData = new TALMERO_FIELDBUS_SP01262();
      if (rxData.talmero.payloadLength == FIELDBUS_SP01262_DATA_SIZE)
      {
        fbData.toggle       = rxData.talmero.payload[0];
        fbData.control      = rxData.talmero.payload[1];
        fbData.data0        = BitConverter.ToUInt32(rxData.talmero.payload, 2);
        fbData.data1        = BitConverter.ToUInt32(rxData.talmero.payload, 6);
        fbData.mode_status  = BitConverter.ToUInt16(rxData.talmero.payload, FIELDBUS_SP01075_DATA_SIZE);
        fbData.message      = BitConverter.ToUInt16(rxData.talmero.payload, 12);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Sent to address 0x00 with timeout -1, the value of BROADCAST_TIMEOUT.
    /// </summary>
    public void SendATMode(string comPort, byte mode)
    {
      byte[] TxData = new byte[DATA_ARRAY_SIZE];
      int TxDataLength = 0;

      TxData[TxDataLength++] = 0x00;
      TxData[TxDataLength++] = MAX_BUS_ADR;
      TxData[TxDataLength++] = FTYPE.AT_MODE;
      TxData[TxDataLength++] = mode;

      SendFrame(comPort, TxData, TxDataLength, -1);
    }


    public void SendControlSignal(string comPort, byte DeviceAddress, byte signals)
    {
      byte[] TxData = new byte[DATA_ARRAY_SIZE];
      int TxDataLength = 0;

      TxData[TxDataLength++] = DeviceAddress;
      TxData[TxDataLength++] = MAX_BUS_ADR;
      TxData[TxDataLength++] = FTYPE.CONTROL_SIGNALS;
      TxData[TxDataLength++] = signals;
      SendFrame(comPort, TxData, TxDataLength);
    }

    /// <summary>
    /// The first payload byte of the reply is the signal state.
    /// </summary>
    public int ControlSignals(string comPort, byte DeviceAddress, out byte signals, Func<MsgData> GetRxMsg)
    {
      signals = 0;
      MsgData rxMsgData;
      while ((rxMsgData = GetRxMsg()) != null)
      {
        if (rxMsgData.talmero.frameLength < FRAME_HEADER_LENGTH)
          continue;
        if (rxMsgData.talmero.src != DeviceAddress)
          continue;

        switch (rxMsgData.talmero.ftype)
        {
          case FTYPE.ERROR:
            ShowRxError(rxMsgData);
            return RX_ERROR;

          case FTYPE.CONTROL_SIGNALS:
          {
            signals = rxMsgData.talmero.payload[0];
            return RX_OK;
          }
        }
      }
      return RX_NULL;
    }

    /// <summary>
    /// Settings are joined with commas and NUL-terminated: {"A", "10"} becomes "A,10" plus NUL, 5
    /// bytes, giving a 9-byte frame before the CRC. The encoded text must fit the 98 bytes left
    /// after the 4 header bytes, or CopyTo throws. The buffer has 2 extra bytes because SendFrame
    /// writes the CRC into it.
    /// </summary>
    public void SendTriggerMeasurement(string comPort, byte deviceAddress, byte measureType, string[] settings)
    {
      const int TX_BUFFER_LENGTH = 102; // 2 address bytes, 1 ftype byte, 1  measure type byte and 98 setting characters (incl. NUL byte)
      byte[] txData = new byte[TX_BUFFER_LENGTH + CRC_BYTE_LENGTH];
      int txDataLength = 0;

      txData[txDataLength++] = deviceAddress;
      txData[txDataLength++] = MAX_BUS_ADR;
      txData[txDataLength++] = FTYPE.TRIGGER_MEASUREMENT;
      txData[txDataLength++] = measureType;

      string settingsString = string.Join(",", settings) + "\0";
      byte[] encodedSettings = UTF8StringToArray(settingsString);
      encodedSettings.CopyTo(txData, txDataLength);
      txDataLength += encodedSettings.Length;
      
      SendFrame(comPort, txData, txDataLength);
    }

    /// <summary>
    /// Returns RX_OK on the first TRIGGER_MEASUREMENT reply from deviceAddress and RX_ERROR on an
    /// ERROR frame.
    /// </summary>
    private int TriggerMeasurement(string comPort, byte deviceAddress, out byte channel, out float[] data, Func<MsgData> GetRxMsg)
    {
      channel = 0;
      data = null;
      
      MsgData rxMsgData;
      while ((rxMsgData = GetRxMsg()) != null)
      {
        if (rxMsgData.talmero.frameLength < FRAME_HEADER_LENGTH)
          continue;
        
        if (rxMsgData.talmero.src != deviceAddress)
          continue;

        switch (rxMsgData.talmero.ftype)
        {
          case FTYPE.ERROR:
            ShowRxError(rxMsgData);
            return RX_ERROR;

          case FTYPE.TRIGGER_MEASUREMENT:
            return RX_OK;
        }
      }

      return RX_NULL;
    }

    /// <summary>
    /// Payload: the new state as 1 or 0, then the channel name with all spaces removed and a NUL
    /// appended, so "K 1" is sent as "K1" plus NUL. This 102-byte buffer has no separate CRC
    /// reserve: 4 header bytes, the channel and 2 CRC bytes must all fit.
    /// </summary>
    public void SendSwitchRelay (string comPort, byte deviceAddress, string channel, bool newState)
    {
      const int TX_BUFFER_LENGTH = 102;
      byte[] txData = new byte[TX_BUFFER_LENGTH];
      int txDataLength = 0;

      txData[txDataLength++] = deviceAddress;
      txData[txDataLength++] = MAX_BUS_ADR;
      txData[txDataLength++] = FTYPE.SWITCH_RELAY;
      txData[txDataLength++] = Convert.ToByte(newState);
      
      byte[] encodedChannel = UTF8StringToArray(channel.Replace(" ", "") + "\0");
      encodedChannel.CopyTo(txData, txDataLength);
      txDataLength += encodedChannel.Length;
      
      SendFrame(comPort, txData, txDataLength);
    }

    /// <summary>
    /// Any non-zero first payload byte gives result true.
    /// </summary>
    public int SwitchRelay(string comPort, byte deviceAddress, out bool result, Func<MsgData> GetRxMsg)
    {
      result = false;
      
      MsgData rxMsgData;
      while ((rxMsgData = GetRxMsg()) != null)
      {
        if (rxMsgData.talmero.frameLength < FRAME_HEADER_LENGTH)
          continue;
        
        if (rxMsgData.talmero.src != deviceAddress)
          continue;

        switch (rxMsgData.talmero.ftype)
        {
          case FTYPE.ERROR:
            ShowRxError(rxMsgData);
            return RX_ERROR;

          case FTYPE.SWITCH_RELAY:
            result = Convert.ToBoolean(rxMsgData.talmero.payload[0]);
            return RX_OK;
        }
      }

      return RX_NULL;
    }

    /// <summary>
    /// Writes 28 bytes of 0xFF straight to the handler, without SOF, CRC or escaping, using the
    /// normal reply timeout.
    /// </summary>
    public void SendTestFrame(string comPort)
    {
      byte[] TxData = new byte[28] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
      comWriteHandler(comPort, TxData, TxData.Length, REPLY_TIMEOUT_MS, PROTOCOL.TALMERO);
    }

    /// <summary>
    /// Appends the CRC, low byte first, to TxData at TxDataLength, so TxData needs 2 spare bytes
    /// beyond the frame. Every byte equal to SOF, EOF or DBE is preceded by DBE, and the whole is
    /// wrapped in SOF and EOF; a CRC byte F1 is sent as F2 F1. With every byte escaped, the output
    /// is 2 * length + 2 bytes.
    /// </summary>
    private void SendFrame(string comPort, byte[] TxData, int TxDataLength, int timeout = 500)
    {
      byte[] SendBuffer = new byte[DATA_ARRAY_SIZE * 3];
      int SendBufferLength = 0;

      ushort CRC = CalculateCrc(TxData, 0, (uint)TxDataLength);
      TxData[TxDataLength++] = (byte)(CRC & 0x00FF); // LSB Byte
      TxData[TxDataLength++] = (byte)((CRC & 0xFF00) >> 8); // MSB Byte

      SendBuffer[SendBufferLength++] = FramingCharacters.SOF; // start of frame
      for (int i = 0; i < TxDataLength; i++)
      {
        if (TxData[i] == FramingCharacters.EOF || TxData[i] == FramingCharacters.SOF || TxData[i] == FramingCharacters.DBE)
          SendBuffer[SendBufferLength++] = FramingCharacters.DBE;
        SendBuffer[SendBufferLength++] = TxData[i];
      }
      SendBuffer[SendBufferLength++] = FramingCharacters.EOF; // end of frame


      // Reset before writing, so a later GetLastRxError refers to replies received after this
      // frame.
      lastRxError = ERROR.NO_ERROR;
      comWriteHandler(comPort, SendBuffer, SendBufferLength, timeout, PROTOCOL.TALMERO);
    }

    /// <summary>
    /// Scans inData for one frame. SOF restarts collection, and DBE makes the next byte literal, so
    /// an escaped F0 does not restart. An EOF with at least two collected bytes ends the frame and
    /// checks the CRC held in its last two bytes. decodedLength is set to the bytes consumed up to
    /// and including that EOF, whether or not the CRC matches, and stays 0 when no complete frame
    /// is found.
    /// </summary>
    public bool RxDecode(byte[] inData, ref MsgData msgData, ref int decodedLength)
    {
      int rxDataLength = 0;
      decodedLength = 0;

      if (inData.Length >= MIN_CODED_FRAME_LENGTH)
      {
        byte[] RxData = new byte[inData.Length];
        int i = 0;
        bool DBE = false;
        for (i = 0; i < inData.Length; i++)
        {
          byte Data = inData[i];
          // After 3000 collected bytes the partial frame is discarded and collection restarts at
          // 0.
          if (rxDataLength >= FRAME_BUFFER_SIZE)    // drop frame if greater than FRAME_BUFFER
            rxDataLength = 0;

          if (DBE)
          {
            RxData[rxDataLength++] = Data;
            DBE = false;
          }
          else
          {
            switch (Data)
            {
              case FramingCharacters.SOF:
                {
                  rxDataLength = 0;
                }
                break;
              case FramingCharacters.EOF:
                {
                  // An EOF with fewer than 2 bytes collected, such as one right after SOF, is
                  // ignored and scanning continues.
                  if (rxDataLength > 1)
                  {
                    uint CRC1 = RxData[rxDataLength - 2];
                    CRC1 += (uint)RxData[rxDataLength - 1] << 8;
                    uint CRC2 = CalculateCrc(RxData, 0, (uint)rxDataLength - 2);
                    decodedLength = i + 1;
                    // Same CRC as SendFrame, computed over everything before the two CRC bytes.
                    if (CRC1 == CRC2)
                    {
                      // The CRC bytes are dropped from the count; the payload is everything after
                      // destination, source and type.
                      rxDataLength -= 2;

                      msgData.protocolType = PROTOCOL.TALMERO;
                      msgData.talmero.frameLength = (ushort)rxDataLength;
                      msgData.talmero.dst = RxData[0];
                      msgData.talmero.src = RxData[1];
                      msgData.talmero.ftype = RxData[2];
                      msgData.talmero.payloadLength = (ushort)(msgData.talmero.frameLength - FRAME_HEADER_LENGTH);    // subtract from dst,src and ftype 
                      if (msgData.talmero.payloadLength > 0)
                        Array.Copy(RxData, FRAME_HEADER_LENGTH, msgData.talmero.payload, 0, (int)msgData.talmero.payloadLength);
                      else
                        msgData.talmero.payloadLength = 0;

                      return true;
                    }
                    else
                      Log.Error("CRC1 {0} != CRC2 {1}", CRC1, CRC2);
                    // On a CRC mismatch the result is false, but decodedLength is already set, so
                    // these bytes can still be skipped.
                    return false;
                  }
                }
                break;
              case FramingCharacters.DBE:
                DBE = true;
                break;
              default:
                {
                  RxData[rxDataLength++] = Data;
                  break;
                }
            }
          }
        }
      }
      return false;
    }
    #endregion


    /// <summary>
    /// CRC starts at 0 and folds in each byte from StartIndex to StartIndex + DataLength - 1 via
    /// CRCSub; a DataLength of 0 returns 0.
    /// </summary>
    private ushort CalculateCrc(byte[] Data, uint StartIndex, uint DataLength)
    {
      ushort CRC = 0;
      uint EndIndex = StartIndex + DataLength;
      for (uint i = StartIndex; i < EndIndex; i++)
        CRCSub(ref CRC, Data[i]);

      return (ushort)(CRC & 0xffff);
    }

    /// <summary>
    /// Folds one byte in two 4-bit steps, high nibble first. The top 4 CRC bits XOR the nibble
    /// select a table entry, which is XORed with the CRC shifted left by 4 and cut to 16 bits. For
    /// CRC 0 and byte 0x01, the high nibble gives index 0 and CRC stays 0; the low nibble gives
    /// index 1, so CRC becomes 0x1021.
    /// </summary>
    private void CRCSub(ref ushort CRC, byte NextByte)
    {
      uint Temp = (uint)((CRC >> 12) ^ (NextByte >> 4));
      CRC = (ushort)(CRCtable[Temp & 0x0f] ^ (CRC << 4));

      // Temp uses the whole byte, but the & 0x0f on the next line keeps only its low nibble.
      Temp = (uint)((CRC >> 12) ^ NextByte);
      CRC = (ushort)(CRCtable[Temp & 0x0f] ^ (CRC << 4));
    }
    /// <summary>
    /// Clamps to the ushort range: 70000 gives 0xFFFF, -3 gives 0.
    /// </summary>
    private ushort LimitToU16(int Value)
    {
      if (Value > 0xFFFF)
        return 0xFFFF;
      if (Value < 0)
        return 0x0000;
      return (ushort)Value;
    }

    /// <summary>
    /// Two lowercase hex digits and a space per byte, over the first Length bytes only: {0x0A,
    /// 0xFF} gives "0a ff " with a trailing space.
    /// </summary>
    private string ArrayToHexString(byte[] ByteArray, int Length)
    {
      System.Text.StringBuilder hex = new System.Text.StringBuilder(Length * 2);
      for (int i = 0; i < Length; i++)
      {
        hex.AppendFormat("{0:x2}", ByteArray[i]);
        hex.Append(" ");
      }
      return hex.ToString();
    }

    /// <summary>
    /// Decodes UTF-8 and strips trailing CR, LF and NUL characters, so "OK" followed by CR, LF and
    /// NUL becomes "OK". With the default UTF8Encoding, invalid byte sequences become U+FFFD.
    /// </summary>
    public string ArrayToUTF8String(byte[] ByteArray, int StartIndex, int Length)
    {
      return new UTF8Encoding().GetString(ByteArray, StartIndex, Length).TrimEnd('\r', '\n', '\0');
    }

    /// <summary>
    /// Encodes with no byte order mark and no terminator; the senders add a NUL where the frame
    /// needs one.
    /// </summary>
    public byte[] UTF8StringToArray(string String)
    {
      return new UTF8Encoding().GetBytes(String);
    }

    /// <summary>
    /// Records the error and shows a modal warning, which blocks the calling thread until
    /// dismissed. For an ERROR frame the code is the first payload byte. Any other frame, such as
    /// one with an unknown device-info mode, records UNKNOWN_ERROR.
    /// </summary>
    private void ShowRxError(MsgData rxMsgData)
    {
      if (rxMsgData.talmero.ftype == FTYPE.ERROR)
      {
        lastRxError = (ERROR)rxMsgData.talmero.payload[0];
        TalmeroMessageBox.Show("Error: " + ((ERROR)rxMsgData.talmero.payload[0]).ToString(), "Communication Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
      else
      {
        lastRxError = ERROR.UNKNOWN_ERROR;
        TalmeroMessageBox.Show("Unknown Error: ", "Communication Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
    }

    public ERROR GetLastRxError()
    {
      return lastRxError;
    }
#region BTL_COMMANDS
    //-------------------------------------------------------------------------------
    // we have to assume synchronous downloads, as BTL only has one RxBuffer
    // download needs to be sychronized otherwise
    //-------------------------------------------------------------------------------

    public void SendBtlPing(string comPort)
    {
      // Pings the first bootloader address, 0xE0.
      SendBtlPing(comPort, DEFAULT_BTL_ADR);
    }

    // Send Ping to Bootloader-Adress or to BROADCAST_ADR (0x00) and "PC"-Address (0xFF)
    public void SendBtlPing(string comPort, byte btlAdr)
    {
      byte[] TxData = new byte[DATA_ARRAY_SIZE];
      int TxDataLength = 0;

      TxData[TxDataLength++] = btlAdr;
      TxData[TxDataLength++] = MAX_BUS_ADR;
      TxData[TxDataLength++] = FTYPE.BTL_PING;
      SendFrame(comPort, TxData, TxDataLength);
    }

    /// <summary>
    /// Takes the source of the first BTL_PING reply from any address. ERROR frames show their hex
    /// code in a message box but do not set lastRxError, and polling continues. The result is
    /// false, with address 0, when the queue empties.
    /// </summary>
    public bool RecvBtlPing(string comPort, out byte DeviceAddress, Func<string, MsgData> GetRxMsg)
    {
      MsgData rxMsgData;
      DeviceAddress = BROADCAST_ADR;

      while ((rxMsgData = GetRxMsg(comPort)) != null)
      {
        if (rxMsgData.talmero.frameLength < FRAME_HEADER_LENGTH)
          continue;

        switch (rxMsgData.talmero.ftype)
        {
          case FTYPE.BTL_PING:
            {
              DeviceAddress = rxMsgData.talmero.src;
            return true;
          }
          case FTYPE.ERROR:         // eine nicht angeforderte Fehlermeldung
            TalmeroMessageBox.Show("Error [0x" + rxMsgData.talmero.payload[0].ToString("X") + "\n",
                        "FTYPE Error Response", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            break;
        }
      }

      return false;
    }

    /// <summary>
    /// Start request with no payload; the reply is read by RecvBtlStart.
    /// </summary>
    public void SendBtlStart(string comPort, byte deviceAddr)
    {
      byte[] TxData = new byte[DATA_ARRAY_SIZE];
      int TxDataLength = 0;

      TxData[TxDataLength++] = deviceAddr;
      TxData[TxDataLength++] = MAX_BUS_ADR;
      TxData[TxDataLength++] = FTYPE.BTL_START;
      SendFrame(comPort, TxData, TxDataLength);  
    }

    /// <summary>
    /// The reply's first payload byte is returned as btlRetAdr, which stays 0 unless a BTL_START
    /// reply arrives.
    /// </summary>
    public int RecvBtlStart(string comPort, byte deviceAddr, out byte btlRetAdr, Func<MsgData> GetRxMsg)
    {
      MsgData rxMsgData;
      btlRetAdr = BROADCAST_ADR;

      while ((rxMsgData = GetRxMsg()) != null)
      {
        if (rxMsgData.talmero.frameLength < FRAME_HEADER_LENGTH)
          continue;

        if (rxMsgData.talmero.src != deviceAddr)
          continue;

        switch (rxMsgData.talmero.ftype)
        {
          case FTYPE.BTL_START:
          {
            Log.Debug("BtlCmd-Rx");
            btlRetAdr = rxMsgData.talmero.payload[0];
            return RX_OK;
          }

          case FTYPE.ERROR:         // eine nicht angeforderte Fehlermeldung
            ShowRxError(rxMsgData);
            return RX_ERROR;
        }
      }

      return RX_NULL;
    }

    /// <summary>
    /// Sends the device name to compare, as UTF-8 with no terminator; RecvBtlCheckDevice reads the
    /// reply code.
    /// </summary>
    public void SendBtlCheckDevice(string comPort, byte deviceAddr, string mfwDevice)
    {
      byte[] TxData = new byte[DATA_ARRAY_SIZE];
      int TxDataLength = 0;

      TxData[TxDataLength++] = deviceAddr;
      TxData[TxDataLength++] = MAX_BUS_ADR;
      TxData[TxDataLength++] = FTYPE.BTL_DEVICE_NAME;
      
      byte[] TxBuffer = UTF8StringToArray(mfwDevice);
      TxBuffer.CopyTo(TxData, TxDataLength);
      TxDataLength += TxBuffer.Length;

      SendFrame(comPort, TxData, TxDataLength);
    }
    
    /// <summary>
    /// btlRetCode is preset to BTL_TIMEOUT (0x80) and keeps it unless a BTL_DEVICE_NAME reply
    /// arrives. That reply's first payload byte is then a BTL_ code such as BTL_OK or
    /// BTL_WRONG_DEVICE.
    /// </summary>
    public int RecvBtlCheckDevice(string comPort, byte deviceAddr, out byte btlRetCode, Func<MsgData> GetRxMsg)
    {
      MsgData rxMsgData;
      btlRetCode = BTL_TIMEOUT;
      while ((rxMsgData = GetRxMsg()) != null)
      {
        if (rxMsgData.talmero.frameLength < FRAME_HEADER_LENGTH)
          continue;

        if (rxMsgData.talmero.src != deviceAddr)
          continue;

        switch (rxMsgData.talmero.ftype)
        {
          case FTYPE.BTL_DEVICE_NAME:
          {
            Log.Debug("RX:BTL_DEVICE_NAME");
            btlRetCode = rxMsgData.talmero.payload[0];
            return RX_OK;
          }
          case FTYPE.ERROR:         // eine nicht angeforderte Fehlermeldung
            ShowRxError(rxMsgData);
            return RX_ERROR;
        }
      }

      return RX_NULL;
    }
    
    public void SendBtlFlashErase(string comPort, byte deviceAddr)
    {
      byte[] TxData = new byte[DATA_ARRAY_SIZE];
      int TxDataLength = 0;

      TxData[TxDataLength++] = deviceAddr;
      TxData[TxDataLength++] = MAX_BUS_ADR;
      TxData[TxDataLength++] = FTYPE.BTL_FLASH_ERASE;
      SendFrame(comPort, TxData, TxDataLength);
    }
    
    /// <summary>
    /// Besides the final BTL_FLASH_ERASE reply (RX_OK), the device can send BTL_FLASH_ERASE_STEP
    /// frames. These are returned as RX_STEP with their code, so polling continues until RX_OK,
    /// RX_ERROR or an empty queue.
    /// </summary>
    public int RecvBtlFlashErase(string comPort, byte deviceAddr, out byte btlRetCode, Func<MsgData> GetRxMsg)
    {
      MsgData rxMsgData;
      btlRetCode = BTL_TIMEOUT;
      while ((rxMsgData = GetRxMsg()) != null)
      {
        if (rxMsgData.talmero.frameLength < FRAME_HEADER_LENGTH)
          continue;

        if (rxMsgData.talmero.src != deviceAddr)
          continue;

        switch (rxMsgData.talmero.ftype)
        {
          case FTYPE.BTL_FLASH_ERASE:
          {
            Log.Debug("RX:BTL_FLASH_ERASE");
            btlRetCode = rxMsgData.talmero.payload[0];
            return RX_OK;
          }

          case FTYPE.ERROR:         // eine nicht angeforderte Fehlermeldung
            ShowRxError(rxMsgData);
            return RX_ERROR;

          case FTYPE.BTL_FLASH_ERASE_STEP:
            {
            btlRetCode = rxMsgData.talmero.payload[0];
            return RX_STEP;
          }
        }
      }

      return RX_NULL;
    }

    /// <summary>
    /// Payload: a 4-byte sequence number in host order followed by the data block. The 3000-byte
    /// buffer must hold the header, sequence number, data and 2 CRC bytes.
    /// </summary>
    public void SendBtlFlashWrite(string comPort, byte deviceAddr, uint seqNr, byte[] hexData)
    {
      byte[] TxData = new byte[FRAME_BUFFER_SIZE];
      int TxDataLength = 0;

      TxData[TxDataLength++] = deviceAddr;
      TxData[TxDataLength++] = MAX_BUS_ADR;
      TxData[TxDataLength++] = FTYPE.BTL_FLASH_WRITE;
      byte[] bytes = BitConverter.GetBytes(seqNr);
      bytes.CopyTo(TxData, TxDataLength);
      TxDataLength += bytes.Length;
      hexData.CopyTo(TxData, TxDataLength);
      TxDataLength += hexData.Length;
      SendFrame(comPort, TxData, TxDataLength);
    }

    /// <summary>
    /// Same pattern as the other bootloader receivers: the code is preset to BTL_TIMEOUT and
    /// replaced by the first payload byte of a BTL_FLASH_WRITE reply.
    /// </summary>
    public int RecvBtlFlashWrite(string comPort, byte deviceAddr, out byte btlRetCode, Func<MsgData> GetRxMsg)
    {
      MsgData rxMsgData;
      btlRetCode = BTL_TIMEOUT;
      while ((rxMsgData = GetRxMsg()) != null)
      {
        if (rxMsgData.talmero.frameLength < FRAME_HEADER_LENGTH)
          continue;

        if (rxMsgData.talmero.src != deviceAddr)
          continue;
        switch (rxMsgData.talmero.ftype)
      {
          case FTYPE.BTL_FLASH_WRITE:
          {
            Log.Debug("RX:BTL_FLASH_WRITE");
            btlRetCode = rxMsgData.talmero.payload[0];
            return RX_OK;
          }
          case FTYPE.ERROR:         // eine nicht angeforderte Fehlermeldung
            ShowRxError(rxMsgData);
            return RX_ERROR;
        }
      }

      return RX_NULL;
    }

    /// <summary>
    /// Carries the given sequence number as 4 bytes in host order.
    /// </summary>
    public void SendBtlFlashComplete(string comPort, byte deviceAddr, uint seqNr)
    {
      byte[] TxData = new byte[DATA_ARRAY_SIZE];
      int TxDataLength = 0;

      TxData[TxDataLength++] = deviceAddr;
      TxData[TxDataLength++] = MAX_BUS_ADR;
      TxData[TxDataLength++] = FTYPE.BTL_FLASH_COMPLETE;
      byte[] bytes = BitConverter.GetBytes(seqNr);
      bytes.CopyTo(TxData, TxDataLength);
      TxDataLength += bytes.Length;
      SendFrame(comPort, TxData, TxDataLength);
    }

    /// <summary>
    /// The code is preset to BTL_TIMEOUT and replaced by the first payload byte of a
    /// BTL_FLASH_COMPLETE reply.
    /// </summary>
    public int RecvBtlFlashComplete(string comPort, byte deviceAddr, out byte btlRetCode, Func<MsgData> GetRxMsg)
    {
      MsgData rxMsgData;
      btlRetCode = BTL_TIMEOUT;
      while ((rxMsgData = GetRxMsg()) != null)
      {
        if (rxMsgData.talmero.frameLength < FRAME_HEADER_LENGTH)
          continue;

        if (rxMsgData.talmero.src != deviceAddr)
          continue;

        switch (rxMsgData.talmero.ftype)
        {
          case FTYPE.BTL_FLASH_COMPLETE:
          {
            Log.Debug("RX:BTL_FLASH_COMPLETE");
            btlRetCode = rxMsgData.talmero.payload[0];
            return RX_OK;
          }
          case FTYPE.ERROR:         // eine nicht angeforderte Fehlermeldung
            ShowRxError(rxMsgData);
            return RX_ERROR;
        }
      }

      return RX_NULL;
    }

    #endregion
    /// <summary>
    /// The caller's data array is used as the frame itself. Its first three bytes are overwritten
    /// with address, 0xFF and FTYPE_REC_CFG, so configuration content starts at index 3. SendFrame
    /// writes the CRC at data[structLen], so data needs structLen + 2 bytes.
    /// </summary>
    public void SendDataRecConfig(string comPort, byte deviceAddr, byte[] data, int structLen)
    {
      data[0] = deviceAddr;
      data[1] = MAX_BUS_ADR;
      data[2] = FTYPE.FTYPE_REC_CFG;

      SendFrame(comPort, data, structLen);
    }
   

    /// <summary>
    /// Poll request with no payload.
    /// </summary>
    public void SendDataRecPoll(string comPort, byte deviceAddr)
    {
      byte[] TxData = new byte[DATA_ARRAY_SIZE];
      int TxDataLength = 0;

      TxData[TxDataLength++] = deviceAddr;
      TxData[TxDataLength++] = MAX_BUS_ADR;
      TxData[TxDataLength++] = FTYPE.FTYPE_REC_DATA;
      SendFrame(comPort, TxData, TxDataLength);
    }

  }
  #endregion
}
