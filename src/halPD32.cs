/*
 * Builds and decodes PD32 frames for a serial bus. The sender methods fill a payload and hand it
 * to SendFrame, which adds a four-byte header (service, bus address, little-endian length) and a
 * two's-complement checksum byte, then passes the frame to the static write handler installed by
 * SetComWriteHandler. Incoming bytes become MsgData through RxDecode, and the Parse and Receive
 * methods pull that MsgData through a caller-supplied GetRxMsg delegate into ref result objects,
 * mostly returning 1 for a handled message, 0 for an empty queue and -1 on a mismatch. lastCfgCmd,
 * set by the config senders, tells ParseConfigResponse which reply layout to expect.
 * CurrentDeviceType selects the MSCB or MOBO handle tables for diagnostics, and echoData links
 * SendEchoFrame to ParseEchoResponse. A static table maps bus addresses, image IDs and user levels
 * to device names.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using Serilog;

namespace CYBERA
{
    public class PD32Protocol
    {
        public const string PROTOCOL_V_DESC = "PD32";
        /// <summary>
        /// Being static, it is shared by every instance, so the last SetComWriteHandler call on any
        /// instance decides where all PD32 frames go. SendFrame invokes it as (port, frame bytes,
        /// byte count, timeout, PROTOCOL.PD32), so it has to be set before the first send.
        /// </summary>
        private static Action<string, byte[], int, int, PROTOCOL> comWriteHandler;
        /// <summary>
        /// Selects which IO handle enum and which diagnostic cache the diagnostic methods use.
        /// SendCheckDevice resets it to DEV_TYPE_UNUSED, and so does SendDetectDevice for addresses
        /// other than MSCB_USB_ADR.
        /// </summary>
        private DEVICE_TYPE currentDeviceType;

        /// <summary>
        /// Has to be set to DEV_TYPE_MSCB or DEV_TYPE_MOBO after detection. With any other value
        /// SendDiagSetIO sends IO index 0 and the GetDiagnostic lookups return false.
        /// </summary>
        public DEVICE_TYPE CurrentDeviceType
        {
            get { return currentDeviceType; }
            set { currentDeviceType = value; }
        }

        #region PD32 Protocol

        /// <summary>
        /// Static lookup table shared by all instances and searched in row order. Four rows share
        /// bus address 41, so FindIndex by address or by type returns the first of them (COB). The
        /// name lookups need both ID and IMG to pick a specific row; for example, ID 120 with IMG
        /// 904 yields "SP01243 BTL". The eighth constructor argument fills ulBtl and the ninth
        /// fills ulPar.
        /// </summary>
        private static List<PD32DeviceData> pd32DeviceList = new List<PD32DeviceData>()
        {
// comaddress devicetype   id imgNr btlSupported device   factoryUserlevel fwUpdateMinUserlevel
            new PD32DeviceData(77, DEVICE_TYPE.DEV_TYPE_MSCB,   2, 1, false, "SP01081", "MSCB1", USERLEVEL_E.UL_PRODUCTION, USERLEVEL_E.UL_READONLY),
            new PD32DeviceData(35, DEVICE_TYPE.DEV_TYPE_BSG,    4, 200, false, "SP01165", "BSG_4", USERLEVEL_E.UL_PRODUCTION, USERLEVEL_E.UL_READONLY),
            new PD32DeviceData(30, DEVICE_TYPE.DEV_TYPE_SONIXS,156,100, false, "SP01050", "SONIXS_G4", USERLEVEL_E.UL_PRODUCTION, USERLEVEL_E.UL_READONLY),
            new PD32DeviceData(86, DEVICE_TYPE.DEV_TYPE_MOBO,  4294967295, 1000, false, "SP01186", "", USERLEVEL_E.UL_BASIC, USERLEVEL_E.UL_READONLY),
            new PD32DeviceData(41, DEVICE_TYPE.DEV_TYPE_RS485_OU,      119, 1100, true,  "SP01261", "COB",   USERLEVEL_E.UL_BASIC, USERLEVEL_E.UL_READONLY),
            new PD32DeviceData(41, DEVICE_TYPE.DEV_TYPE_RS485_OU,      120, 1101, true,  "SP01243", "ECOB",  USERLEVEL_E.UL_BASIC, USERLEVEL_E.UL_READONLY),
            new PD32DeviceData(41, DEVICE_TYPE.DEV_TYPE_RS485_OU,      119, 904,  true,  "SP01261 BTL", "",  USERLEVEL_E.UL_BASIC, USERLEVEL_E.UL_PRODUCTION),
            new PD32DeviceData(41, DEVICE_TYPE.DEV_TYPE_RS485_OU,      120, 904,  true,  "SP01243 BTL", "",  USERLEVEL_E.UL_BASIC, USERLEVEL_E.UL_PRODUCTION)
        };

        // Service Definitions
        public class SERVICE
        {
            /// <summary>
            /// Service numbers go into the first header byte. A reply carries the same number with
            /// SERVICE_REPLY (0x80) set, and SERVICE_TYPE_MSK recovers it: 0x8A &amp; 0x0F = 0x0A,
            /// which is SERVICE_RS485_OU.
            /// </summary>
            public const byte SERVICE_CONFIG = 0x00;
            public const byte SERVICE_BOOTLOADER = 0x01;
            public const byte SERVICE_PARADESK = 0x02;
            public const byte SERVICE_CMDLINE = 0x03;
            public const byte SERVICE_DIAGNOSTIC = 0x04;
            public const byte SERVICE_PLC = 0x05;
            public const byte SERVICE_SONIXS = 0x06;
            public const byte SERVICE_RECORDER = 0x07;
            public const byte SERVICE_DRIVE = 0x08;
            public const byte SERVICE_DRIVE_PAPST = 0x09;
            public const byte SERVICE_RS485_OU = 0x0A;
            public const byte SERVICE_ECHO = 0x0F;
        }

        // Service Error Messages
        public class SERVICE_ERROR
        {
            /// <summary>
            /// These codes sit in bits 4 to 6 of the service byte, the range covered by
            /// SERVICE_ERROR_MSK (0x70).
            /// </summary>
            public const byte SERR_NO_ERROR = 0x00;
            public const byte SERR_WRONG_CHECKSUM = 0x10;
            public const byte SERR_WRONG_SERVICE = 0x20;
        }

        // General Properties
        public const int BAUDRATE = 115200;
        /// <summary>
        /// BSG_ADR, ECOB_ADR, MSCB_USB_ADR, SONIX_DEFAULT_ADR and MOBO_SYS_ADR equal the busAdr
        /// column of rows in pd32DeviceList. SendDetectDevice treats MSCB_USB_ADR differently from
        /// the other addresses.
        /// </summary>
        public const byte BSG_ADR = 35;
        public const byte ECOB_ADR = 41;
        public const byte MSCB_USB_ADR = 77;
        public const byte SONIX_DEFAULT_ADR = 30;
        public const byte SONIX_PARAM_ADR = 80;
        public const byte SONIX_BTL_ADR = 83;
        public const byte MOBO_BTL_ADR = 85;
        public const byte MOBO_SYS_ADR = 86;
        /// <summary>
        /// Besides bounding addresses, 0xFF serves as the byte mask when ushort values are split
        /// into little-endian byte pairs, for example in SendFrame and SendReadParaValue.
        /// </summary>
        public const int MAX_BUS_ADR = 0xFF;
        /// <summary>
        /// A frame is HEADER_SIZE bytes (service, bus address, 16-bit little-endian data length),
        /// then the data, then one checksum byte. So OVERHEAD_SIZE is 5 and MAX_FRAME_SIZE is 5 +
        /// 600 = 605.
        /// </summary>
        public const int HEADER_SIZE = 4;
        public const int TAIL_SIZE = 1;
        public const int OVERHEAD_SIZE = (HEADER_SIZE + TAIL_SIZE);
        public const int MAX_DATA_SIZE = 600;
        public const int MAX_FRAME_SIZE = (OVERHEAD_SIZE + MAX_DATA_SIZE);
        /// <summary>
        /// Each bit is 1 shifted left by the matching service number: SERVICE_BOOTLOADER 1 gives
        /// 0x02, SERVICE_PARADESK 2 gives 0x04, and SERVICE_RS485_OU 10 gives 0x400. They are meant
        /// to be tested against P32DeviceData.services.
        /// </summary>
        public const ushort SERVICE_BOOTLOADER_BIT = 0x02;
        public const ushort SERVICE_PARADESK_BIT = 0x04;
        public const ushort SERVICE_RS485_OU_BIT = 0x400;
        public const byte SERVICE_TYPE_MSK = 0x0F;
        public const byte SERVICE_ERROR_MSK = 0x70;
        public const byte SERVICE_REPLY = 0x80;
        /// <summary>
        /// ParseConfigResponse assigns this as the device name when the queried bus address has no
        /// table row.
        /// </summary>
        public const string UNKNOWN_DEVICE_NAME = "SP0????";
        public const uint H_HEADER_BEGIN = 0xBADEAFFE;
        /// <summary>
        /// Equal to uint.MaxValue, the same value as the ID in the MOBO row of pd32DeviceList.
        /// </summary>
        public const uint NO_MCG_FILE = 0xFFFFFFFF;

        // Config Definitions
        public class PD32DeviceData
        {
            /// <summary>
            /// busAdr is the key for address and type searches, and ID together with IMG is the key
            /// for image header matches. ulBtl and ulPar are the user-level thresholds read by
            /// GetDeviceAddressList, and mcgDeviceDesc is compared by CheckMatchingMcgDeviceName.
            /// </summary>
            public byte busAdr;
            public DEVICE_TYPE deviceType;
            public uint ID;
            public uint IMG;
            public Boolean btlSupport;
            public string name;
            public string mcgDeviceDesc;
            public USERLEVEL_E ulBtl;
            public USERLEVEL_E ulPar;

            /// <summary>
            /// Arguments follow the column order of the table rows: address, type, ID, IMG,
            /// bootloader support, name, description, then the two user levels.
            /// </summary>
            public PD32DeviceData(byte ba, DEVICE_TYPE dT, uint id, uint img, Boolean btl, string n, string m, USERLEVEL_E ulB, USERLEVEL_E ulP)
            {
                busAdr = ba;
                deviceType = dT;
                ID = id;
                IMG = img;
                btlSupport = btl;
                name = n;
                mcgDeviceDesc = m;
                ulBtl = ulB;
                ulPar = ulP;
            }
        }

        /// <summary>
        /// Values travel as one byte at payload offset 3 of config frames and are cast straight
        /// back, so a byte outside this list still yields an unnamed DEVICE_TYPE value.
        /// </summary>
        public enum DEVICE_TYPE
        {
            DEV_TYPE_UNUSED = 0x00,
            DEV_TYPE_MSCB = 0x01,
            DEV_TYPE_SONIXS = 0x02,
            DEV_TYPE_PLC = 0x03,
            DEV_TYPE_OEMIFC = 0x04,
            DEV_TYPE_DRV_DUNKER = 0x05,
            DEV_TYPE_DRV_PAPST = 0x06,
            DEV_TYPE_BSG = 0x07,
            DEV_TYPE_MOBO = 0x08,
            DEV_TYPE_MOBO_BTL = 0x09,
            DEV_TYPE_SHCM = 0x0A,
            DEV_TYPE_SSCM = 0x0B,
            DEV_TYPE_RS485_OU = 0x0C,
        }

        /// <summary>
        /// Carried as payload byte 0 of SERVICE_CONFIG frames, with byte 1 as a control byte.
        /// ParseConfigResponse returns -1 for reply commands other than DETECT_REPLY, ADR_ACK,
        /// DEVICE_LIST and IMG_HEADER.
        /// </summary>
        public enum CFG_CMD
        {
            CFG_NO_CMD = 0,
            CFG_DETECT_DEVICE = 1,
            CFG_DETECT_REPLY = 2,
            CFG_ADR_SET = 3,
            CFG_ADR_ACK = 4,
            CFG_ADR_RESET = 5,
            CFG_BTL_START = 6,
            CFG_DEVICE_LIST = 7,
            CFG_IMG_HEADER = 8,
            CFG_COM = 9,
            CFG_ECHO_FRAME = 10,
            BUS_CFG_ERROR = 100,
        }

        /// <summary>
        /// Payload byte 0 of SERVICE_BOOTLOADER frames. The reply echoes the command, and
        /// ParseBtlResponse switches on that echo.
        /// </summary>
        public enum BL_CMD
        {
            BL_NO_CMD = 0,
            BL_INFO = 1,
            BL_APP_INFO = 2,
            BL_PARAM_INFO = 3,
            BL_RD_FLASH = 4,
            BL_ER_FLASH = 5,
            BL_WR_FLASH = 6,
            BL_VERIFY = 7,
            BL_START_APP = 8,
        }

        /// <summary>
        /// Payload byte 1 of bootloader replies. Any value other than NO_ERROR makes
        /// ParseBtlResponse return -1, but only after the reply fields have been stored.
        /// </summary>
        public enum BL_ERROR
        {
            NO_ERROR = 0,
            E_WRONG_CHECKSUM = 1,
            E_ADDRESS_ALIGNMENT = 2,
            E_WRONG_RANGE = 3,
            E_PAGESIZE = 4,
            E_NVM_ERASE = 5,
            E_NVM_WRITEROW = 6,
            E_NVM_WRITEWORD = 7,
            E_NVM_LENGTH = 8,
            E_UNKNOWN_CMD = 9,
            E_START_APP = 10,
            E_NO_APP = 11,
        }

        /// <summary>
        /// One parameter as exchanged with the SERVICE_PARADESK service. Module and address form
        /// the key and value holds the 32-bit content; flashAdr and description are filled only by
        /// block reads.
        /// </summary>
        public class ParaStruct : ICloneable
        {
            public byte ctrl;
            public ushort flashAdr;
            public ushort parMod;
            public ushort parAdr;
            public uint value;
            /// <summary>
            /// Combined key parMod * PMOD_FACTOR + parAdr. It stays unique only while parAdr is
            /// below 1000, since (1, 1000) and (2, 0) both give 2000.
            /// </summary>
            public int parId;
            public DType dataType;
            public string description = "";

            public ParaStruct() { }
            public ParaStruct(ushort m, ushort p, string n, DType dt)
            {
                parMod = m;
                parAdr = p;
                description = n;
                dataType = dt;
                // Example: module 3 and address 25 give parId 3025, the same key that
                // ReceiveParameter and ReceiveParaBlock compute.
                parId = (parMod * PMOD_FACTOR) + parAdr;
            }

            /// <summary>
            /// MemberwiseClone copies the fields. All of them are value types or a string, so the
            /// clone shares no mutable state with its source.
            /// </summary>
            public object Clone()
            {
                return MemberwiseClone();
            }
        }

        // Config Data
        public const int CONFIG_RESPONSE_LEN = 22;

        // Diagnostic Service Definitions
        public class MscbDiagdata
        {
            public const int NO_OF_IO_PORTS = 7;
            public const int NO_OF_ADC_CHANNELS = 16;
            public const int NO_OF_PWM_CHANNELS = 4;
            /// <summary>
            /// The length is 2 + 7*2 + 16*2 + 4 = 52 bytes, where the leading 2 bytes are the
            /// command and control bytes. It differs from the MOBO length of 44, which lets
            /// ParseDiagnosticResponse pick the layout from the reply length alone.
            /// </summary>
            public const int DIAG_DATA_RESPONSE_LENGTH = (2 + NO_OF_IO_PORTS * 2 + NO_OF_ADC_CHANNELS * 2 + NO_OF_PWM_CHANNELS);

            /// <summary>
            /// Seven 16-bit port words hold 112 digital bits. Handle n is bit n % 16 of word n /
            /// 16.
            /// </summary>
            public ushort[] digIO = new ushort[NO_OF_IO_PORTS];
            public ushort[] anaIn = new ushort[NO_OF_ADC_CHANNELS];
            /// <summary>
            /// The reply carries one byte per PWM channel, widened to int here.
            /// </summary>
            public int[] pwm = new int[NO_OF_PWM_CHANNELS];
        }

        public class MoBoDiagdata
        {
            public const int NO_OF_IO_PORTS = 7;
            public const int NO_OF_ADC_CHANNELS = 6;
            public const int NO_OF_PWM_CHANNELS = 4;
            /// <summary>
            /// The length is 2 + 7*2 + 6*4 + 4 = 44 bytes, because MOBO analog values are 32-bit.
            /// </summary>
            public const int DIAG_DATA_RESPONSE_LENGTH = (2 + NO_OF_IO_PORTS * 2 + NO_OF_ADC_CHANNELS * 4 + NO_OF_PWM_CHANNELS);

            public const int ADC_HDL_OFFSET = 150;
            /// <summary>
            /// PWM_HDL_OFFSET through PWM_HDL_OFFSET_MAX spans 200 to 203, the same range as the
            /// pwmChTbl values.
            /// </summary>
            public const int PWM_HDL_OFFSET = 200;
            public const int PWM_HDL_OFFSET_MAX = (PWM_HDL_OFFSET + NO_OF_PWM_CHANNELS - 1);

            public ushort[] digIO = new ushort[NO_OF_IO_PORTS];
            public int[] anaIn = new int[NO_OF_ADC_CHANNELS];
            public int[] pwm = new int[NO_OF_PWM_CHANNELS];

            /// <summary>
            /// SendDiagSetIO replaces these four MOBO_IO_HDL handles (82 to 85) with channel
            /// indexes 200 to 203 before sending a force command. Other handles are sent as their
            /// own value.
            /// </summary>
            public Dictionary<MOBO_IO_HDL, int> pwmChTbl = new Dictionary<MOBO_IO_HDL, int>()
            {
                {MOBO_IO_HDL.A1AOUT1, 200 },
                {MOBO_IO_HDL.A2AOUT1, 201 },
                {MOBO_IO_HDL.A3AOUT1, 202 },
                {MOBO_IO_HDL.A4AOUT1, 203 }
            };

            /// <summary>
            /// Maps analog handles to indexes into anaIn; for example, USTEUER2 (63) reads
            /// anaIn[5]. GetDiagnosticAnaInValue returns false for handles missing from this table.
            /// </summary>
            public Dictionary<MOBO_IO_HDL, int> analogChTbl = new Dictionary<MOBO_IO_HDL, int>()
            {
                {MOBO_IO_HDL.ULAST1, 0},
                {MOBO_IO_HDL.ULAST2, 1},
                {MOBO_IO_HDL.USTEUER, 2},
                {MOBO_IO_HDL.TEMP, 3},
                {MOBO_IO_HDL.USTEUER1, 4},
                {MOBO_IO_HDL.USTEUER2, 5}
            };
        }

        /// <summary>
        /// Per-instance caches written by ParseDiagnosticResponse and read by GetDiagnosticIoValue
        /// and GetDiagnosticAnaInValue. A DIAG_DATA reply therefore has to be parsed before any
        /// values can be read back.
        /// </summary>
        MscbDiagdata mscbDiagData = new MscbDiagdata();
        MoBoDiagdata moBoDiagData = new MoBoDiagdata();

        // IO Handles
        // !!! keep them identical to the ones defined in device.h
        //MSCB50
        private enum MSCB_IO_HDL
        {
            //X2
            EN_RS485 = 000,           //PA.0	               
            B15_LIGHT_BARRIER = 001,  //PA.1                            
            TRIGGER_1 = 002,          //PA.2	               
            TRIGGER_2 = 003,          //PA.3		               
            OUT_X70 = 004,            //PA.4
            OUT_X71 = 005,            //PA.5
            ST_DO_TIGHTEN = 006,      //PA.6
            US_DI_FAILURE = 007,      //PA.7
            /// <summary>
            /// C# has no octal literals, so zero-padded values such as 008 and 010 are plain
            /// decimal 8 and 10, and the numbering stays continuous.
            /// </summary>
            IO_RA_8 = 008,            //PA.8
            OUT_X72 = 009,            //PA.9
            OUT_X73 = 010,            //PA.10            
            IO_RA_11 = 011,            //PA.11            
            IO_RA_12 = 012,            //PA.12            
            IO_RA_13 = 013,            //PA.13            
            OUT_X76 = 014,            //PA.14            
            OUT_X77 = 015,            //PA.15
            //A/D               
            AI_X26_7 = 016,           //PC.0	
            /// <summary>
            /// Handles 16 and 17 are the A/D inputs. GetDiagnosticAnaInValue reads them as
            /// anaIn[ioNr % 16], that is anaIn[0] and anaIn[1].
            /// </summary>
            AI_24V = 017,             //PC.1
            //B0		                  
            IN_X44 = 018,             //PC.2
            IN_X46 = 019,             //PC.3		
            IN_X40 = 020,             //PC.4
            IN_X42 = 021,             //PC.5	
            IO_RB_6 = 022,            //PC.6
            IO_RB_7 = 023,            //PC.7
            //B1
            IN_X41 = 024,             //PC.8
            IN_X43 = 025,             //PC.9
            INI_B6_RELEASE_EXT = 026, //PC.10
            HMI_DI_RELEASE = 027,     //PC.11
            IN_X49 = 028,             //PC.12            
            IN_X48 = 029,             //PC.13
            IN_X50 = 030,             //PC.14                       
            //X31
            AI_X2_CURRENT = 031,      //PC.15
            IO_RC_0 = 032,             //PC.15
            HMI_DI_ENABLE_PRESS = 033, //PC.15
            HMI_DI_RELEASEMODE_1 = 034, //PC.15
            HMI_DI_RELEASEMODE_2 = 035, //PC.15
            //PWM               
            SYS_PWM_BALLAST = 036,    //PD.0
            IO_RC_5 = 037,            //PD.1
            IO_RC_6 = 038,            //PD.2
            IO_RC_7 = 039,            //PD.3
            IO_RC_8 = 040,            //PD.4
            IO_RC_9 = 041,            //PD.5
            IO_RC_10 = 042,            //PD.6
            IO_RC_11 = 043,            //PD.7
            IO_RC_12 = 044,            //PD.8
            SH_DO_BACKWARD = 045,     //PD.9
            SH_DO_FORWARD = 046,      //PD.10
            IO_RC_15 = 047,            //PD.11
            SM_PWM_SPOOLER2 = 048,    //PD.12
            SH_PWM_SPEED = 049,       //PD.13
            ST_PWM_TORQUE = 050,      //PD.14
            IR_PWM_SPEED = 051,       //PD.15
            SM_PWM_SPOOLER1 = 052,          //PC.15
            SM_DO_OPEN_CLASP = 053,      //PB.5
            IR_DO_RETREAT = 054,       //PB.6
            IR_DO_INCLUSION = 055,      //PB.7
            ST_DO_INFEED = 056,       //PB.8
            ST_DO_TOURQUE = 057,      //PB.9
            HMI_DO_LED_GN = 058,      //PB.10
            HMI_DO_LED_RD = 059,      //PB.11
            SM_DO_BRAKE_OPEN = 060,      //PC.15
            SM_DO_CLOSE_CLASP = 061,    //PB.13
            IN_X62 = 062,           //PB.14
            OUT_X74 = 063,          //PB.15
            //LEDs             
            DY_DO_LED1 = 064,        //PA.0
            DY_DO_LED2 = 065,        //PA.1	
            DY_DO_LED3 = 066,        //PA.2
            DY_DO_LED4 = 067,        //PA.3		
            DY_DO_LED5 = 068,        //PA.4
            DY_DO_LED6 = 069,        //PA.5
            DY_DO_LED7 = 070,        //PA.6
            DY_DO_LEDDP = 071,       //PA.7
            SH_DI_HALL_A = 072,             //PA.7
            SH_DI_HALL_B = 073,        //PA.10            
            IO_RE_10 = 074,        //PA.10            
            IO_RE_11 = 075,        //PA.10            
            IO_RE_12 = 076,        //PA.10            
            IO_RE_13 = 077,        //PA.11            
            IO_RE_14 = 078,        //PA.12            
            IO_RE_15 = 079,        //PA.13            
            HT_DO_TEMP = 080,        //PA.14            
            US_DO_START = 081,        //PA.15
            //X20               
            IO_RF_2 = 082,        //PB.0	
            IN_X63 = 083,        //PB.1
            OUT_X75 = 084,        //PB.2
            OUT_X22_09_10 = 085,        //PB.3		
            IO_RF_6 = 086,        //PB.4
            IO_RF_7 = 087,        //PB.5	
            IO_RF_8 = 088,        //PB.6
            IO_RF_9 = 089,        //PB.7	
            IO_RF_10 = 090,       //PB.8
            IO_RF_11 = 091,       //PB.9
            //X30               
            S13_TENSION_SOFT = 092,        //PB.11	
            HMI_DI_TENSION_MEMORY = 093,        //PB.12
            IO_RF_14 = 094,       //PB.13       
            IO_RF_15 = 095,       //PB.14		       
            ECO_MODE = 096,       //PB.15
            SL_DI_LOOP_CLOSED = 097,       //PC.0	
            IO_RG_2 = 098,       //PC.1		       
            IO_RG_3 = 099,       //PC.2	       
            IO_RG_4 = 100,    //PC.3	new in M04, RX12 ECOB_LED_SPAREFUNC
            IO_RG_5 = 101,    //PC.4 new in M04, RX13ECOB_LED_RD
            IO_RG_6 = 102,    //PC.5  new in M04, RX14 ECOB_LED_GN
            IO_RG_7 = 103,    //PC.6  new in M04, ecoV1.1 SPI_SS / ecoV1.0 unused
            IO_RG_8 = 104,    //PC.7 new in M04, Spi-SS
            SPI_SS = 105,
            IO_RG_10 = 106,      //PC.8
            IO_RG_11 = 107,      //PC.9
            ST_DI_MOTOR_STOP = 108,      //PC.10
            HT_DI_READY = 109,      //PC.11
            IN_X60 = 110,      //PC.12
            OUT_X22_11_12 = 111,      //PC.12
            ECOB_LED_POTI = 112,
            ECOB_LED_MEM = 113,
            ECOB_LED_MANUAL = 114,
            ECOB_LED_AUTO = 115,
            ECOB_LED_PASS = 116,
            ECOB_LED_SINGLE = 117,
            ECOB_LED_DOUBLE = 118,
            ECOB_LED_MULTI = 119,
            ECOB_LED_HOLDDOWN = 120,
            ECOB_LED_STOPPER = 121,
            ECOB_LED_SPOOLOUT = 122,
            ECOB_LED_SPAREFUNC = 123,
            ECOB_LED_RD = 124,
            ECOB_LED_GN = 125,
            ECOB_OUT_X2 = 126,
            ECOB_OUT_X3 = 127,
            ECOB_OUT_X4 = 128,
            ECOB_OUT_X5 = 129,
            IO_RI_2 = 130,       
            IO_RI_3 = 131,       
            IO_RI_4 = 132,       
            IO_RI_5 = 133,       
            IO_RI_6 = 134,       
            IO_RI_7 = 135,       
            IO_RI_8 = 136,       
            IO_RI_9 = 137,       
            IO_RI_10 = 138,      
            IO_RI_11 = 139,       
            IO_RI_12 = 140,       
            IO_RI_13 = 141,       
            IO_RI_14 = 142,       
            IO_RI_15 = 143,   
            ECOB_KEY_POTI = 144,  
            ECOB_KEY_MEM = 145,   
            ECOB_KEY_MANUAL = 146,
            ECOB_KEY_AUTO = 147,    
            ECOB_KEY_PASS = 148,    
            ECOB_KEY_SINGLE = 149,  
            ECOB_KEY_DOUBLE = 150,  
            ECOB_KEY_MULTI = 151,
            ECOB_KEY_HOLDDOWN = 152,
            ECOB_KEY_STOPPER = 153,   
            ECOB_KEY_SPOOLOUT = 154,    
            ECOB_KEY_SPAREFUNC = 155,
            ECOB_KEY_UP = 156,    
            ECOB_KEY_LEFT = 157,   
            ECOB_KEY_ENTER = 158,   
            ECOB_KEY_RIGHT = 159,    
            ECOB_KEY_DOWN = 160,   
            ECOB_IN_X9 = 161,    
            ECOB_ID0 = 162,    
            ECOB_ID1 = 163,    
            ECOB_ID2 = 164,    
            ECOB_IN_X6 = 165,    
            ECOB_IN_X7 = 166,    
            ECOB_IN_X8 = 167,    
            ECOB_IN_X10 = 168,   
            ECOB_IN_X11 = 169,   
            ECOB_IN_X12 = 170,   
            ECOB_IN_X13 = 171,   
            IO_RK_12 = 172,      
            IO_RK_13 = 173,      
            IO_RK_14 = 174,      
            IO_RK_15 = 175,      
            //PWM channels
            PWM_X4 = 200,        //ECO.PD.7
            PWM_X3 = 201,        //ECO.PD.1
            PWM_X5 = 202,        //ECO.PD.
            PWM_X2 = 203,        //ECO.PD.1        
        }

        /// <summary>
        /// Handle values index MOBO digital bits the same way as the MSCB handles (word n / 16, bit
        /// n % 16). The diagnostic methods also match these names from strings with Enum.TryParse.
        /// </summary>
        public enum MOBO_IO_HDL
        {
            //DIN1-DIN12
            DIN1 = 000,         //RA.0
            DIN2 = 001,         //RA.1
            DIN3 = 002,         //RA.2
            DIN4 = 003,         //RA.3
            DIN5 = 004,         //RA.4
            DIN6 = 005,         //RA.5
            DIN7 = 006,         //RA.6
            DIN8 = 007,         //RA.7
            RA_8 = 008,
            DIN9 = 009,         //RA.9
            DIN10 = 010,        //RA.10
            RA_11 = 011,
            RA_12 = 012,
            RA_13 = 013,
            DIN11 = 014,        //RA.14
            DIN12 = 015,        //RA.15  
            //A/D               
            ULAST1 = 016,       //PC.0
            ULAST2 = 017,       //PC.1
            USTEUER = 018,      //PC.2
            TEMP = 019,         //PC.3                 
            USTEUER1 = 020,     //PC.4	
            DIN14 = 021,        //PC.6
            IO_RB_6 = 022,      //PC.6
            IO_RB_7 = 023,      //PC.7
            FM_WP = 024,        //PC.8
            TX_101_3 = 025,     //PC.9            
            FM_MISO = 026,      //PC.10
            A3DOUT3 = 027,      //PC.11
            A3DOUT4 = 028,      //PC.12
            A4DOUT1 = 029,      //PC.13
            RS485TX2 = 030,     //PC.14
            FM_CS = 031,        //PC.15
            //DOUT1-DOUT4
            RC_0 = 032,					//RC.0
            DOUT1 = 033,        //RC.1
            DOUT2 = 034,        //RC.2
            DOUT3 = 035,        //RC.3
            DOUT4 = 036,        //RC.4
            RC_5 = 037,         //RC.5
            RC_6 = 038,         //RC.6
            RC_7 = 039,         //RC.7
            RC_8 = 040,         //RC.8
            RC_9 = 041,         //RC.9
            RC_10 = 042,        //RC.10
            RC_11 = 043,        //RC.11
            IO_RC_12 = 044,        //RC.12
            HWID2 = 045,        //RC.13
            DIN13 = 046,        //RC.14      
            IO_RC_15 = 047,    //RC.15
            A1DIN1 = 048,       //RD.0		
            A1DIN2 = 049,       //RD.1	
            A2DIN2 = 050,       //RD.2		
            DINSICH = 051,      //RD.3		
            A3DIN1 = 052,       //RD.4	
            A3DIN2 = 053,       //RD.5	
            RD_6 = 054,
            RD_7 = 055,
            RD_8 = 056,
            A4DIN1 = 057,       //RD.9     
            A4DIN2 = 058,       //RD.10 
            A2DIN1 = 059,       //RD.11 	
            HWID1 = 060,        //RD.12 
            STDOUT = 061,       //RD.13	old:PWMCH5
            FM_MOSI = 062,      //RD.14     
            USTEUER2 = 063,     //RD.15     
            //DIN16-DIN29
            A1DOUT1 = 064,      //RE.0  
            A1DOUT2 = 065,      //RE.1 
            A1DOUT3 = 066,      //RE.2 
            A1DOUT4 = 067,      //RE.3 
            A2DOUT1 = 068,      //RE.4   
            A2DOUT2 = 069,      //RE.5   
            A2DOUT3 = 070,      //RE.6   
            A2DOUT4 = 071,      //RE.7     
            A3DOUT1 = 072,      //RE.8     
            A3DOUT2 = 073,      //RE.9     
            RE_10 = 074,        //RE.10 
            RE_11 = 075,        //RE.10 
            RE_12 = 076,        //RE.10 
            RE_13 = 077,        //RE.11 
            RE_14 = 078,        //RE.12 
            RE_15 = 079,        //RE.13  
            //DIN30-DIN35
            HWID0 = 080,        //RE.14       
            BAL1 = 081,         //RE.15     
            //PWMCH0-PWMCH1
            A1AOUT1 = 082,      //RF.0  
            A2AOUT1 = 083,      //RF.1	
            A3AOUT1 = 084,		//RF.2	
            A4AOUT1 = 085,		//RF.3	
            RF_6 = 086,           //RF.4
            RF_7 = 087,           //RF.5
            BAL2 = 088,           //RF.6
            RF_9 = 089,           //RF.7	
            RF_10 = 090,          //RF.8
            RF_11 = 091,          //RF.9			
            //ILL1-ILL5
            D57 = 092,          //RF.10		
            FM_SCK = 093,       //RF.11
            RF_14 = 094,          //RF.12
            RF_15 = 095,          //RF.13			
            RS485TXEN2 = 096,   //RF.14
            RS485RT1 = 097,     //RF.15
            RG_2 = 098,           //RG.0
            RG_3 = 099,           //RG.1
            RG_4 = 100,           //RG.2
            RG_5 = 101,           //RG.3
            RS485RX2 = 102,     //RG.6
            RS485TX1 = 103,     //RG.7
            RS485RX1 = 104,     //RG.8
            RS485TXEN1 = 105,   //RG.9
            RG_10 = 106,          //RG.10
            RG_11 = 107,          //RG.11
            RS485RT2 = 108,     //RG.12
            A4DOUT2 = 109,      //RG.13
            A4DOUT3 = 110,      //RG.14
            A4DOUT4 = 111       //RG.15			
        }

        /// <summary>
        /// Filled from a BL_INFO reply: versions at bytes 2 and 3, a 12-character ASCII date at 4,
        /// an 8-character time at 16, then nine little-endian uints from offset 24 through 59.
        /// </summary>
        public class P32BtlInfo
        {
            public byte majorVersion;
            public byte minorVersion;
            public string date;
            public string time;
            public uint deviceIdReg;
            public uint cpuIdReg;
            public uint progFlashSize;
            public uint btlStartAdr;
            public uint btlCodeSize;
            public uint applStartAdr;
            public uint applMaxSize;
            public uint paramStartAdr;
            public uint paramMaxSize;
        }

        /// <summary>
        /// Result object passed by ref to ParseConfigResponse, ParseBtlResponse and SetDeviceAdr.
        /// Each parser overwrites only the fields its reply carries, so values from earlier replies
        /// remain in the other fields.
        /// </summary>
        public class P32DeviceData
        {
            public CFG_CMD cfgCmd;
            public byte cfgCtrl;
            public byte busAdr;
            public DEVICE_TYPE deviceType;
            public byte strapUnit;
            public byte info;
            public uint serialNumber;
            public ushort fwVersion;
            public ushort services;
            public uint timestamp;
            public uint imgChecksum;
            public BL_CMD btlCmd;
            public BL_ERROR btlError;
            public uint flashAdr;
            public string btlApplInfo;
            public P32BtlInfo btlInfo;
            public string comPort;
            public string name;
            public int mcgId;
            public string imgHeader;
            /// <summary>
            /// Replaced with a fresh dictionary whenever an image header reply is parsed.
            /// </summary>
            public Dictionary<string, string> imgHeaderDict = new Dictionary<string, string>();
        }

        //DIAG_CMD
        private enum DIAG_CMD
        {
            /// <summary>
            /// Payload byte 0 of SERVICE_DIAGNOSTIC frames. ParseDiagnosticResponse recognises
            /// DIAG_CTRL, DIAG_FORCE and DIAG_DATA and returns false for the rest.
            /// </summary>
            DIAG_CTRL = 1,
            DIAG_CONFIG = 2,
            DIAG_DESC = 3,
            DIAG_DATA = 4,
            DIAG_FORCE = 5,
            DIAG_FORCE_IDLE = 6,
            DIAG_CYBERA = 7,       //used for outputs with cybeRa protocol arround pd32
            DIAG_ECOB_KEY_CFG = 8,
            DIAG_OEM_IFC = 9,    //used for OEM-IFC's which need the diagnosic service to access hardware online
            DIAG_IO_LINK = 10,   //used for diagnostic data from all device which are connected via IO-Link
            DIAG_DRV = 11,
            DIAG_FORCE2 = 12,
        }

        // DIAG_CTRL
        private enum DIAG_CTRL
        {
            E_DIAG_FORCE = 0x01,
            E_DIAG_FORCE_CH = 0x02,
            E_DIAG_OEM_IFC_STATE = 0x03,
            E_DIAG_OEM_IFC_CMD = 0x04,
            E_DIAG_OEM_IFC_PARAM = 0x05,
            E_DIAG_OEM_MSTR_PARAM = 0x06,
            SERVICE_DONGLE = 0x40,
            DIAG_RESPONSE = 0x80,
        }

        /// <summary>
        /// Calling it with no argument sets the shared handler to null.
        /// </summary>
        public void SetComWriteHandler(Action<string, byte[], int, int, PROTOCOL> action = null)
        {
            Log.Debug("SetComWriteHandler");
            comWriteHandler = action;
        }

        /// <summary>
        /// Sends a SERVICE_CONFIG frame with no data. lastCfgCmd becomes CFG_NO_CMD, so the reply
        /// is parsed as a list of service numbers rather than as a structured config record.
        /// </summary>
        public void SendCheckDevice(string comPort, byte busAdr)
        {
            currentDeviceType = DEVICE_TYPE.DEV_TYPE_UNUSED;
            lastCfgCmd = CFG_CMD.CFG_NO_CMD;
            SendFrame(comPort, busAdr, SERVICE.SERVICE_CONFIG, null, 0);
        }

        /// <summary>
        /// The MSCB_USB_ADR device is probed with an empty config frame, and its reply is parsed as
        /// a service list. Other addresses get a CFG_DETECT_DEVICE command whose reply carries the
        /// 22-byte device record. Only the second path resets currentDeviceType.
        /// </summary>
        public void SendDetectDevice(string comPort, byte busAdr, int timeout = 500)
        {
            if (busAdr == MSCB_USB_ADR)
            {
                lastCfgCmd = CFG_CMD.CFG_NO_CMD;
                SendFrame(comPort, busAdr, SERVICE.SERVICE_CONFIG, null, 0, timeout);
            }
            else
            {
                byte[] payload = new byte[2];
                currentDeviceType = DEVICE_TYPE.DEV_TYPE_UNUSED;
                lastCfgCmd = CFG_CMD.CFG_DETECT_DEVICE;
                payload[0] = (byte)CFG_CMD.CFG_DETECT_DEVICE;
                payload[1] = 0;
                SendFrame(comPort, busAdr, SERVICE.SERVICE_CONFIG, payload, (ushort)payload.Length, timeout);
            }
        }

        public void SetDeviceAdr(ref P32DeviceData pd32CfgData)
        {
            // 22 bytes: command, control, bus address, device type, two zero bytes, serial (4),
            // firmware version (2), services (2), timestamp (4) and image checksum (4). Multi-byte
            // fields are in host byte order, as BitConverter produces them.
            byte[] payload = new byte[CONFIG_RESPONSE_LEN];
            DEVICE_TYPE devT;
            byte comAdr;

            // The current address is captured before the record is updated, because the frame must
            // reach the device at its old address while carrying the new one.
            devT = pd32CfgData.deviceType;
            comAdr = pd32CfgData.busAdr;
            // The new address is the busAdr of the first table row with the same device type; for
            // DEV_TYPE_RS485_OU that is 41. A type with no row sends nothing and leaves the record
            // unchanged.
            int index = pd32DeviceList.FindIndex(o => o.deviceType == devT);
            if (index != -1)
            {
                pd32CfgData.busAdr = pd32DeviceList[index].busAdr;
                lastCfgCmd = CFG_CMD.CFG_ADR_SET;
                payload[0] = (byte)CFG_CMD.CFG_ADR_SET;
                payload[1] = 0;
                payload[2] = pd32CfgData.busAdr;
                payload[3] = (byte)pd32CfgData.deviceType;
                // strapUnit and info are not carried; these two bytes go out as zero.
                payload[4] = 0;
                payload[5] = 0;
                Array.Copy(BitConverter.GetBytes(pd32CfgData.serialNumber), 0, payload, 6, 4);
                Array.Copy(BitConverter.GetBytes(pd32CfgData.fwVersion), 0, payload, 10, 2);
                Array.Copy(BitConverter.GetBytes(pd32CfgData.services), 0, payload, 12, 2);
                Array.Copy(BitConverter.GetBytes(pd32CfgData.timestamp), 0, payload, 14, 4);
                Array.Copy(BitConverter.GetBytes(pd32CfgData.imgChecksum), 0, payload, 18, 4);
                // A timeout of 150, instead of the default 500, goes to the write handler with
                // this frame.
                SendFrame(pd32CfgData.comPort, comAdr, SERVICE.SERVICE_CONFIG, payload, (ushort)payload.Length, 150);
            }

        }

        /// <summary>
        /// Sets lastCfgCmd so that ParseConfigResponse reads the reply by its command byte instead
        /// of as a service list.
        /// </summary>
        public void SendBtlStart(string comPort, byte busAdr)
        {
            byte[] payload = new byte[2];
            lastCfgCmd = CFG_CMD.CFG_BTL_START;
            payload[0] = (byte)CFG_CMD.CFG_BTL_START;
            payload[1] = 0;
            SendFrame(comPort, busAdr, SERVICE.SERVICE_CONFIG, payload, (ushort)payload.Length, 500);
        }

        /// <summary>
        /// The reply is decoded by the CFG_IMG_HEADER case of ParseConfigResponse. That case fills
        /// imgHeader and imgHeaderDict and may rename the device.
        /// </summary>
        public void SendGetImgHeader(string comPort, byte busAdr)
        {
            byte[] payload = new byte[2];
            lastCfgCmd = CFG_CMD.CFG_IMG_HEADER;
            payload[0] = (byte)CFG_CMD.CFG_IMG_HEADER;
            payload[1] = 0;
            SendFrame(comPort, busAdr, SERVICE.SERVICE_CONFIG, payload, (ushort)payload.Length, 500);
        }

        /// <summary>
        /// The random payload is kept in the static echoData so that ParseEchoResponse can compare
        /// the returned bytes. A second call before the reply is checked replaces the expected
        /// data. A noOfBytes of 0 sends an empty echo frame.
        /// </summary>
        public void SendEchoFrame(string comPort, byte busAdr, ushort noOfBytes)
        {
            Random rand = new Random();
            echoData = new byte[noOfBytes];
            rand.NextBytes(echoData);
            SendFrame(comPort, busAdr, SERVICE.SERVICE_ECHO, echoData, (ushort)echoData.Length);
        }

        /// <summary>
        /// Last config command sent by this instance. In ParseConfigResponse, CFG_NO_CMD selects
        /// the service-list reply format and any other value selects the command-tagged format.
        /// </summary>
        CFG_CMD lastCfgCmd;

        /// <summary>
        /// Returns 1 after copying a PD32 reply into pd32CfgData and 0 when GetRxMsg has nothing
        /// for the port. It returns -1 for a non-PD32 message, for an unknown address in the
        /// service-list format, or for an unhandled reply command.
        /// </summary>
        public int ParseConfigResponse(string comPort, byte busAdr, ref P32DeviceData pd32CfgData, Func<string, MsgData> GetRxMsg)
        {
            MsgData rxMsgData;
            int index;

            // Every path inside the loop returns, so one call consumes at most one message.
            while ((rxMsgData = GetRxMsg(comPort)) != null)
            {
                if (rxMsgData.protocolType == PROTOCOL.PD32)
                {
                    // The header address is stored first. The command-tagged branch overwrites it
                    // with the address from payload byte 2 for detect and address-ack replies.
                    pd32CfgData.busAdr = rxMsgData.pd32.busAdr;
                    if (lastCfgCmd == CFG_CMD.CFG_NO_CMD)
                    {
                        pd32CfgData.cfgCmd = CFG_CMD.CFG_NO_CMD;
                        pd32CfgData.cfgCtrl = 0;
                        // Service-list replies identify the device only by the sender's address.
                        // Address 41 always resolves to the first of its four rows.
                        index = pd32DeviceList.FindIndex(o => o.busAdr == rxMsgData.pd32.busAdr);
                        if (index != -1)
                        {
                            pd32CfgData.deviceType = pd32DeviceList[index].deviceType;
                            pd32CfgData.name = "";
                            pd32CfgData.services = 0;
                            // Each data byte is a service number turned into a bit; for example,
                            // bytes {0, 1, 2} give 0x01 + 0x02 + 0x04 = 0x07. The bits are added
                            // rather than ORed, so a repeated number carries into the next bit,
                            // and service numbers above 15 do not fit the 16-bit mask.
                            foreach (byte s in rxMsgData.pd32.data)
                            {
                                pd32CfgData.services += (ushort)(1 << s);
                            }
                        }
                        else
                        {
                            return -1;
                        }
                    }
                    else
                    {
                        // A shorter command-tagged reply still returns 1, with only busAdr
                        // changed.
                        if (rxMsgData.pd32.length >= 2)
                        {
                            pd32CfgData.cfgCmd = (CFG_CMD)rxMsgData.pd32.data[0];
                            pd32CfgData.cfgCtrl = rxMsgData.pd32.data[1];
                            switch (pd32CfgData.cfgCmd)
                            {
                                case CFG_CMD.CFG_DETECT_REPLY:
                                case CFG_CMD.CFG_ADR_ACK:
                                    {
                                        pd32CfgData.comPort = comPort;
                                        // Fields are read up to offset 21, so a DETECT_REPLY or
                                        // ADR_ACK must carry at least CONFIG_RESPONSE_LEN (22)
                                        // bytes, laid out as SetDeviceAdr writes them.
                                        pd32CfgData.busAdr = rxMsgData.pd32.data[2];
                                        pd32CfgData.deviceType = (DEVICE_TYPE)rxMsgData.pd32.data[3];
                                        pd32CfgData.strapUnit = rxMsgData.pd32.data[4];
                                        pd32CfgData.info = rxMsgData.pd32.data[5];
                                        pd32CfgData.serialNumber = BitConverter.ToUInt32(rxMsgData.pd32.data, 6);
                                        pd32CfgData.fwVersion = BitConverter.ToUInt16(rxMsgData.pd32.data, 10);
                                        pd32CfgData.services = BitConverter.ToUInt16(rxMsgData.pd32.data, 12);
                                        pd32CfgData.timestamp = BitConverter.ToUInt32(rxMsgData.pd32.data, 14);
                                        pd32CfgData.imgChecksum = BitConverter.ToUInt32(rxMsgData.pd32.data, 18);
                                        // The name comes from the address that was queried, not
                                        // the one in the reply. An ADR_ACK from a device that has
                                        // just moved is therefore named by its old address.
                                        index = pd32DeviceList.FindIndex(n => n.busAdr == busAdr);
                                        if (index != -1)
                                        {
                                            pd32CfgData.name = pd32DeviceList[index].name;
                                        }
                                        else
                                        {
                                            pd32CfgData.name = UNKNOWN_DEVICE_NAME;
                                        }
                                        break;
                                    }
                                case CFG_CMD.CFG_DEVICE_LIST:
                                    break;
                                case CFG_CMD.CFG_IMG_HEADER:
                                    // The text starts after the command and control bytes. NUL
                                    // bytes become line breaks and colons are stripped from the
                                    // whole text before it is split into key=value lines. For
                                    // example, "ID=119\0IMG=1100\0" yields keys ID and IMG.
                                    string imgHeader = System.Text.Encoding.ASCII.GetString(rxMsgData.pd32.data, 2, rxMsgData.pd32.data.Length - 2);
                                    pd32CfgData.imgHeader = imgHeader;
                                    Dictionary<string, string> headerDict = new Dictionary<string, string>();
                                    imgHeader = imgHeader.Replace("\0", "\n");
                                    imgHeader = imgHeader.Replace(":", "");
                                    string[] allLines = imgHeader.Split('\n');
                                    foreach (string line in allLines)
                                    {
                                        if (line.Contains("="))
                                        {
                                            // Only the first two parts of a split are kept, so
                                            // "A=B=C" stores A with value B. Add throws on a
                                            // repeated key, and that exception leaves the method.
                                            var arr = line.Split('=');
                                            headerDict.Add(arr[0], arr[1]);
                                        }
                                    }

                                    // The header must contain ID and IMG keys with numeric values;
                                    // otherwise the indexer or Parse throws. Example: ID=120 and
                                    // IMG=1101 match the ECOB row. When nothing matches, the
                                    // previously set name stays.
                                    string deviceName = GetDetectionListDeviceName(UInt32.Parse(headerDict["ID"]), Int32.Parse(headerDict["IMG"]));
                                    if (deviceName != null)
                                    {
                                        pd32CfgData.name = deviceName;
                                    }
                                    pd32CfgData.imgHeaderDict = headerDict;
                                    break;
                                default:
                                    return -1;
                            }
                        }
                    }
                    // Reached for every PD32 message not rejected above, including
                    // CFG_DEVICE_LIST, which stores only the command and control bytes.
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
            // No message was waiting for this port.
            return 0;  //data empty
        }

        /// <summary>
        /// Asks for the bootloader info record that ParseBtlResponse unpacks into P32BtlInfo.
        /// </summary>
        public void SendReadBtlInfo(string comPort, byte busAdr)
        {
            byte[] payload = new byte[2];
            payload[0] = (byte)BL_CMD.BL_INFO;
            payload[1] = 0;
            SendFrame(comPort, busAdr, SERVICE.SERVICE_BOOTLOADER, payload, (ushort)payload.Length);
        }

        /// <summary>
        /// ParseBtlResponse accepts the BL_APP_INFO reply but stores only its command and error
        /// bytes.
        /// </summary>
        public void SendReadBtlAppInfo(string comPort, byte busAdr)
        {
            byte[] payload = new byte[2];
            payload[0] = (byte)BL_CMD.BL_APP_INFO;
            payload[1] = 0;
            SendFrame(comPort, busAdr, SERVICE.SERVICE_BOOTLOADER, payload, (ushort)payload.Length);
        }

        public void SendBtlReadFlash(string comPort, byte busAdr)
        {
        }

        /// <summary>
        /// 12-byte payload: command, three zero bytes, the flash address as a uint at offset 4, and
        /// a zero uint at offset 8.
        /// </summary>
        public void SendBtlEraseFlash(string comPort, byte busAdr, uint flashAdr)
        {
            byte[] payload = new byte[12];
            payload[0] = (byte)BL_CMD.BL_ER_FLASH;
            payload[1] = 0;
            payload[2] = 0;
            payload[3] = 0;

            Array.Copy(BitConverter.GetBytes(flashAdr), 0, payload, 4, 4);
            Array.Copy(BitConverter.GetBytes((uint)0), 0, payload, 8, 4);

            SendFrame(comPort, busAdr, SERVICE.SERVICE_BOOTLOADER, payload, (ushort)payload.Length);
        }

        /// <summary>
        /// The data follows an 8-byte prefix of command, three zero bytes and address. The payload
        /// length is cast to ushort in the call, so binData must stay under 65528 bytes.
        /// </summary>
        public void SendBtlWriteFlash(string comPort, byte busAdr, uint flashAdr, byte[] binData)
        {
            byte[] payload = new byte[8 + binData.Length];
            payload[0] = (byte)BL_CMD.BL_WR_FLASH;
            payload[1] = 0;
            payload[2] = 0;
            payload[3] = 0;

            Array.Copy(BitConverter.GetBytes(flashAdr), 0, payload, 4, 4);
            Array.Copy(binData, 0, payload, 8, binData.Length);

            SendFrame(comPort, busAdr, SERVICE.SERVICE_BOOTLOADER, payload, (ushort)payload.Length);
        }

        /// <summary>
        /// Four-byte payload: the command followed by three zero bytes.
        /// </summary>
        public void SendBtlVerifyFlash(string comPort, byte busAdr)
        {
            byte[] payload = new byte[4];
            payload[0] = (byte)BL_CMD.BL_VERIFY;
            payload[1] = 0;
            payload[2] = 0;
            payload[3] = 0;

            SendFrame(comPort, busAdr, SERVICE.SERVICE_BOOTLOADER, payload, (ushort)payload.Length);
        }

        /// <summary>
        /// Writes the uint 1 at offset 4, after the command and three zero bytes.
        /// </summary>
        public void SendBtlStartApplication(string comPort, byte busAdr)
        {
            byte[] payload = new byte[8];
            payload[0] = (byte)BL_CMD.BL_START_APP;
            payload[1] = 0;
            payload[2] = 0;
            payload[3] = 0;

            Array.Copy(BitConverter.GetBytes((uint)1), 0, payload, 4, 4);
            SendFrame(comPort, busAdr, SERVICE.SERVICE_BOOTLOADER, payload, (ushort)payload.Length);
        }

        /// <summary>
        /// Same contract as ParseConfigResponse: 1 for a handled reply, 0 when no message waits,
        /// and -1 for a non-PD32 message, an unknown command, or a reply whose error byte is set.
        /// It consumes at most one message per call.
        /// </summary>
        public int ParseBtlResponse(string comPort, byte busAdr, ref P32DeviceData pd32CfgData, Func<string, MsgData> GetRxMsg)
        {
            MsgData rxMsgData;

            while ((rxMsgData = GetRxMsg(comPort)) != null)
            {
                if (rxMsgData.protocolType == PROTOCOL.PD32)
                {
                    pd32CfgData.busAdr = rxMsgData.pd32.busAdr;
                    // A reply of fewer than two bytes returns 1 with only busAdr updated.
                    if (rxMsgData.pd32.length >= 2)
                    {
                        pd32CfgData.comPort = comPort;
                        pd32CfgData.btlCmd = (BL_CMD)rxMsgData.pd32.data[0];
                        pd32CfgData.btlError = (BL_ERROR)rxMsgData.pd32.data[1];
                        switch (pd32CfgData.btlCmd)
                        {
                            case BL_CMD.BL_INFO:
                                {
                                    // A fresh P32BtlInfo replaces any earlier one. The reads reach
                                    // offset 59, so the reply needs at least 60 bytes.
                                    pd32CfgData.btlInfo = new P32BtlInfo();
                                    pd32CfgData.btlInfo.majorVersion = rxMsgData.pd32.data[2];
                                    pd32CfgData.btlInfo.minorVersion = rxMsgData.pd32.data[3];
                                    pd32CfgData.btlInfo.date = System.Text.Encoding.ASCII.GetString(rxMsgData.pd32.data, 4, 12);
                                    pd32CfgData.btlInfo.time = System.Text.Encoding.ASCII.GetString(rxMsgData.pd32.data, 16, 8);
                                    pd32CfgData.btlInfo.deviceIdReg = BitConverter.ToUInt32(rxMsgData.pd32.data, 24);
                                    pd32CfgData.btlInfo.cpuIdReg = BitConverter.ToUInt32(rxMsgData.pd32.data, 28);
                                    pd32CfgData.btlInfo.progFlashSize = BitConverter.ToUInt32(rxMsgData.pd32.data, 32);
                                    pd32CfgData.btlInfo.btlStartAdr = BitConverter.ToUInt32(rxMsgData.pd32.data, 36);
                                    pd32CfgData.btlInfo.btlCodeSize = BitConverter.ToUInt32(rxMsgData.pd32.data, 40);
                                    pd32CfgData.btlInfo.applStartAdr = BitConverter.ToUInt32(rxMsgData.pd32.data, 44);
                                    pd32CfgData.btlInfo.applMaxSize = BitConverter.ToUInt32(rxMsgData.pd32.data, 48);
                                    pd32CfgData.btlInfo.paramStartAdr = BitConverter.ToUInt32(rxMsgData.pd32.data, 52);
                                    pd32CfgData.btlInfo.paramMaxSize = BitConverter.ToUInt32(rxMsgData.pd32.data, 56);
                                    break;
                                }
                            // These commands carry no fields that are stored here; only btlCmd and
                            // btlError are kept.
                            case BL_CMD.BL_APP_INFO:
                            case BL_CMD.BL_PARAM_INFO:
                            case BL_CMD.BL_RD_FLASH:
                            case BL_CMD.BL_ER_FLASH:
                            case BL_CMD.BL_WR_FLASH:
                            case BL_CMD.BL_VERIFY:
                            case BL_CMD.BL_START_APP:
                                break;
                            default:
                                return -1;
                        }
                        // The error test runs after the fields are stored, so a failed reply still
                        // leaves its data in pd32CfgData.
                        if (pd32CfgData.btlError != BL_ERROR.NO_ERROR)
                        {
                            return -1;
                        }
                    }
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Names the integer results of the Parse and Receive methods. ReceiveParaBlock also
        /// returns 3, when another block may follow, and that value has no name here.
        /// </summary>
        public enum RECV_RESULT
        {
            ERROR = -1,
            NO_MSG = 0,
            OK = 1,
            TIMEOUT = 2
        }

        public class PD32Data
        {
            public bool request;
            public ushort parMod;
            public ushort parAdr;
            public uint parValue;
            public int parIdx;
        }

        /// <summary>
        /// 8-byte payload: PARA_READ, three zero bytes, then module and address as little-endian
        /// ushorts. For example, parMod 0x0102 becomes the bytes 0x02, 0x01.
        /// </summary>
        public void SendReadParaValue(string comPort, byte busAdr, ushort parMod, ushort parAdr)
        {
            byte[] payload = new byte[8];

            payload[0] = PARA_READ;
            payload[1] = 0;
            payload[2] = 0;
            payload[3] = 0;
            payload[4] = ((byte)(parMod & MAX_BUS_ADR));
            payload[5] = ((byte)((parMod >> 8) & MAX_BUS_ADR));
            payload[6] = ((byte)(parAdr & MAX_BUS_ADR));
            payload[7] = ((byte)((parAdr >> 8) & MAX_BUS_ADR));
            SendFrame(comPort, busAdr, SERVICE.SERVICE_PARADESK, payload, (ushort)payload.Length);
        }

        /// <summary>
        /// Same layout as SendReadParaValue, with PARA_WRITE (0x00) in byte 0 and the value
        /// appended little-endian: 0x12345678 is sent as 78 56 34 12.
        /// </summary>
        public void SendWriteParaValue(string comPort, byte busAdr, ushort parMod, ushort parAdr, uint parValue)
        {
            byte[] payload = new byte[12];

            payload[0] = PARA_WRITE;
            payload[1] = 0;
            payload[2] = 0;
            payload[3] = 0;
            payload[4] = ((byte)(parMod & MAX_BUS_ADR));
            payload[5] = ((byte)((parMod >> 8) & MAX_BUS_ADR));
            payload[6] = ((byte)(parAdr & MAX_BUS_ADR));
            payload[7] = ((byte)((parAdr >> 8) & MAX_BUS_ADR));
            payload[8] = ((byte)((parValue) & 0xFF));
            payload[9] = ((byte)((parValue >> 8) & 0xFF));
            payload[10] = ((byte)((parValue >> 16) & 0xFF));
            payload[11] = ((byte)((parValue >> 24) & 0xFF));
            SendFrame(comPort, busAdr, SERVICE.SERVICE_PARADESK, payload, (ushort)payload.Length);
        }

        /// <summary>
        /// Plain result of ParseParameterResponse. description is set to an empty string only for a
        /// 12-byte reply.
        /// </summary>
        public class P32Parameter
        {
            public ushort modul;
            public ushort address;
            public uint value;
            public string description;
        }

        /// <summary>
        /// A PD32 message that is not a 12-byte SERVICE_PARADESK reply (service 0x82) is skipped,
        /// and the loop reads the next one. A non-PD32 message returns -1 and an empty queue
        /// returns 0.
        /// </summary>
        public int ReceiveParameter(string comPort, byte busAdr, ref ParaStruct paraData, Func<string, MsgData> GetRxMsg)
        {
            MsgData rxMsgData;

            while ((rxMsgData = GetRxMsg(comPort)) != null)
            {
                if (rxMsgData.protocolType == PROTOCOL.PD32)
                {
                    if ((rxMsgData.pd32.service == (SERVICE.SERVICE_PARADESK | SERVICE_REPLY)) &&
                        (rxMsgData.pd32.data.Length == 12))
                    {
                        paraData.ctrl = rxMsgData.pd32.data[0];
                        // Offsets match the request layout: ctrl is byte 0, module at 4, address
                        // at 6, value at 8, each little-endian.
                        paraData.parMod = (ushort)((rxMsgData.pd32.data[4]) + (rxMsgData.pd32.data[5] << 8));
                        paraData.parAdr = (ushort)((rxMsgData.pd32.data[6]) + (rxMsgData.pd32.data[7] << 8));
                        paraData.value = (uint)((rxMsgData.pd32.data[8]) +
                                                (rxMsgData.pd32.data[9] << 8) +
                                                (rxMsgData.pd32.data[10] << 16) +
                                                (rxMsgData.pd32.data[11] << 24));
                        paraData.parId = (paraData.parMod * PMOD_FACTOR) + paraData.parAdr;
                        return 1;
                    }
                }
                else
                {
                    return -1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Two-byte request: a zero byte, then PARA_EXT_CMD | PARA_READ_BLOCK with the block
        /// counter in the low six bits. blockCnt 5 gives 0xC5, and 70 is masked to 6, giving 0xC6.
        /// </summary>
        public void SendReadParaBlock(string comPort, byte busAdr, byte blockCnt)
        {
            byte[] payload = new byte[2];

            payload[0] = 0;
            payload[1] = (byte)(PARA_EXT_CMD | PARA_READ_BLOCK | (blockCnt & PARA_BLOCK_COUNT_MSK));
            SendFrame(comPort, busAdr, SERVICE.SERVICE_PARADESK, payload, (ushort)payload.Length);
        }

        /// <summary>
        /// Adds each new parameter of a block reply to paraBlock, keyed by parId. Returns 3 when a
        /// full block of MAX_NO_OF_BLOCK_ENTRIES new entries arrived, so the caller can request the
        /// next block, and 1 for a shorter block. Returns 0 when no message waits and -1 for any
        /// other message.
        /// </summary>
        public int ReceiveParaBlock(string comPort, byte busAdr, ref SortedList<int, ParaStruct> paraBlock, Func<string, MsgData> GetRxMsg)
        {
            int ptr, noOfParaReceived, noOfBlockEntries;
            ParaStruct paraData;
            MsgData rxMsgData;

            while ((rxMsgData = GetRxMsg(comPort)) != null)
            {
                if (rxMsgData.protocolType == PROTOCOL.PD32)
                {
                    // A block reply starts with a zero byte and has both top bits of byte 1 set
                    // (0xC0). The counter bits are not compared.
                    if ((rxMsgData.pd32.data[0] == 0) &&
                        ((rxMsgData.pd32.data[1] & 0xC0) == (PARA_EXT_CMD | PARA_READ_BLOCK)))
                    {
                        noOfParaReceived = 0;
                        // Entries are 34 bytes each (flash address 2, module 2, address 2, value
                        // 4, description 24) and start at offset 2, so the data length must be 2
                        // plus a whole multiple of 34. A full block of 16 entries is 546 bytes,
                        // within MAX_DATA_SIZE.
                        for (ptr = 2; ptr < rxMsgData.pd32.data.Length;)
                        {
                            paraData = new ParaStruct();
                            paraData.flashAdr = (ushort)((rxMsgData.pd32.data[ptr]) + (rxMsgData.pd32.data[ptr + 1] << 8));
                            ptr += 2;
                            paraData.parMod = (ushort)((rxMsgData.pd32.data[ptr]) + (rxMsgData.pd32.data[ptr + 1] << 8));
                            ptr += 2;
                            paraData.parAdr = (ushort)((rxMsgData.pd32.data[ptr]) + (rxMsgData.pd32.data[ptr + 1] << 8));
                            ptr += 2;
                            paraData.value = (uint)((rxMsgData.pd32.data[ptr]) +
                                                    (rxMsgData.pd32.data[ptr + 1] << 8) +
                                                    (rxMsgData.pd32.data[ptr + 2] << 16) +
                                                    (rxMsgData.pd32.data[ptr + 3] << 24));
                            ptr += 4;
                            paraData.parId = (paraData.parMod * PMOD_FACTOR) + paraData.parAdr;
                            // The fixed 24-byte ASCII field has its NUL padding trimmed from both
                            // ends.
                            paraData.description = System.Text.Encoding.ASCII.GetString(rxMsgData.pd32.data, ptr, PARA_BLOCK_DESC_LEN).Trim('\0');
                            ptr += PARA_BLOCK_DESC_LEN;
                            // Entries whose parId is already in the list are skipped and not
                            // counted, so repeats can turn a full block into a return of 1.
                            if (!paraBlock.ContainsKey(paraData.parId))
                            {
                                paraBlock.Add(paraData.parId, paraData);
                                noOfParaReceived++;
                            }
                        }
                        Log.Debug( string.Format("read {0} parameter", noOfParaReceived));
                        noOfBlockEntries = MAX_NO_OF_BLOCK_ENTRIES;
                        if (noOfParaReceived >= noOfBlockEntries)
                        {
                            return 3;  //more data available
                        }
                        else
                        {
                            return 1;
                        }
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    return -1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Three-byte payload: DIAG_CTRL, a zero byte, then 1 to enable or 0 to disable.
        /// </summary>
        public void SendDiagCtrl(string comPort, byte busAdr, bool enable)
        {
            byte[] payload = new byte[3];

            payload[0] = (byte)DIAG_CMD.DIAG_CTRL;
            payload[1] = 0;
            payload[2] = (byte)(enable ? 1 : 0);
            SendFrame(comPort, busAdr, SERVICE.SERVICE_DIAGNOSTIC, payload, (ushort)payload.Length);
        }

        /// <summary>
        /// Resolves ioHdl to a one-byte index using the handle enum for currentDeviceType, then
        /// sends DIAG_FORCE with the 16-bit state little-endian at offsets 3 and 4. For device
        /// types other than MSCB and MOBO the index stays 0.
        /// </summary>
        public void SendDiagSetIO(string comPort, byte busAdr, string ioHdl, ushort state)
        {
            byte[] payload = new byte[5];
            byte ioIndex = 0;
            switch (currentDeviceType)
            {
                case DEVICE_TYPE.DEV_TYPE_MSCB:
                    MSCB_IO_HDL MSCBio_hdl;
                    // Enum.TryParse accepts handle names as well as numeric strings. Strings it
                    // rejects fall through to Convert.ToByte, which throws for non-numeric text or
                    // values above 255, and nothing here catches that exception.
                    if (Enum.TryParse(ioHdl, out MSCBio_hdl))
                    {
                        ioIndex = (byte)MSCBio_hdl;
                    }
                    else
                    {
                        ioIndex = Convert.ToByte(ioHdl);
                    }
                    break;
                case DEVICE_TYPE.DEV_TYPE_MOBO:
                    MOBO_IO_HDL MoBoio_hdl;
                    if (Enum.TryParse(ioHdl, out MoBoio_hdl))
                    {
                        // PWM outputs are addressed by channel numbers 200 to 203 instead of their
                        // pin handle; for example, A2AOUT1 (83) is sent as 201.
                        if (moBoDiagData.pwmChTbl.ContainsKey(MoBoio_hdl))
                        {
                            ioIndex = (byte)moBoDiagData.pwmChTbl[MoBoio_hdl];
                        }
                        else
                        {
                            ioIndex = (byte)MoBoio_hdl;
                        }

                    }
                    else
                    {
                        ioIndex = Convert.ToByte(ioHdl);
                    }
                    break;
            }
            payload[0] = (byte)DIAG_CMD.DIAG_FORCE;
            payload[1] = 0;
            payload[2] = ioIndex;
            payload[3] = ((byte)(state & (ushort)MAX_BUS_ADR));
            payload[4] = ((byte)((state >> 8) & (ushort)MAX_BUS_ADR));
            SendFrame(comPort, busAdr, SERVICE.SERVICE_DIAGNOSTIC, payload, (ushort)payload.Length);
        }

        /// <summary>
        /// Requests the DIAG_DATA snapshot that ParseDiagnosticResponse stores in the diagnostic
        /// caches.
        /// </summary>
        public void SendDiagGetIO(string comPort, byte busAdr)
        {
            byte[] payload = new byte[2];

            payload[0] = (byte)DIAG_CMD.DIAG_DATA;
            payload[1] = 0;
            SendFrame(comPort, busAdr, SERVICE.SERVICE_DIAGNOSTIC, payload, (ushort)payload.Length);
        }

        #endregion

        #region RS485 Operation Unit

        /// <summary>
        /// Read from payload byte 1 of operation unit replies, and used to select the cyclic data
        /// layout.
        /// </summary>
        public enum OperationUnitType
        {
            OUT_NONE = 0x00,
            OUT_COB = 0x81,
            OUT_ECOB = 0x82,
        }

        /// <summary>
        /// Sent as payload byte 0 and echoed in byte 0 of the reply. The members count up from 0,
        /// so RT_ReadDigitalTypePlate is 6.
        /// </summary>
        public enum RequestType
        {
            RT_KindOfOperationUnit = 0,
            RT_CyclicRequest,
            RT_AssignLightState,
            RT_AssignKeyLED,
            RT_AssignDisplayText,
            RT_AssignDigitalOutput,
            RT_ReadDigitalTypePlate,
            RT_UNKNOWN = 0xFF,
        }

        /// <summary>
        /// Cyclic COB data: the key bits (COB_ masks) come from byte 2 and the potentiometer value
        /// from byte 3.
        /// </summary>
        public class CyclicCOB
        {
            public byte keyCode;
            public byte potiValue;
        }

        /// <summary>
        /// Cyclic ECOB data: a 24-bit key mask assembled from bytes 2 to 4 and tested with the
        /// ECOB_ constants.
        /// </summary>
        public class CyclicECOB
        {
            public uint keyCode;
        }

        /// <summary>
        /// Holds the latest parsed operation unit reply. Fields a reply does not touch keep their
        /// previous values, except dtpfTypeResponse, which is reset to DTPF_NONE for each parsed
        /// message.
        /// </summary>
        public class P32OpUnitData
        {
            public RequestType requestType;
            public OperationUnitType opUnit;
            public byte lightSwitchMode;
            public CyclicCOB cycCob = new CyclicCOB();
            public CyclicECOB cycEcob = new CyclicECOB();
            public DigitalTypePlateField dtpfTypeResponse;
            /// <summary>
            /// Indexed by DigitalTypePlateField, so it has DTPF_SIZE (8) slots. OU_ParseResponse
            /// never writes slot 0.
            /// </summary>
            public uint[] dtpfData = new uint[(int)DigitalTypePlateField.DTPF_SIZE];
        };

        /// <summary>
        /// Field numbers count from 0. DTPF_Field_All requests fields 1 to 7 in one reply.
        /// </summary>
        public enum DigitalTypePlateField
        {
            DTPF_Field_All = 0,
            DTPF_ComponentType,
            DTPF_ComponentSerial,
            DTPF_HardwareVersion,
            DTPF_FirmwareVersion,
            DTPF_BootloaderVersion,
            DTPF_CheckDate,
            DTPF_CheckTime,
            DTPF_SIZE,
            DTPF_NONE=0xFF,
        }

        /// <summary>
        /// Display names for the operation unit types. Looking up a value not listed here throws
        /// KeyNotFoundException.
        /// </summary>
        public readonly ReadOnlyDictionary<OperationUnitType, string> OpUnitType2String = new ReadOnlyDictionary<OperationUnitType, string>(new Dictionary<OperationUnitType, string>()
        {
            { OperationUnitType.OUT_NONE, "Unknown Operation Unit"},
            { OperationUnitType.OUT_COB, "COB"},
            { OperationUnitType.OUT_ECOB, "ECOB"},
        });

        /// <summary>
        /// Light state byte for OU_SetLightSwitch: bits 0-1 pick the switch, bits 3-5 the mode and
        /// bits 6-7 the colour. Example: ECOB switch at 2 Hz in red is 0x02 | 0x18 | 0x40 = 0x5A.
        /// </summary>
        public const byte LS_SWITCH_MSK = 0x03;
        public const byte LS_COB_S1D1 = 0x01;
        public const byte LS_ECOB_S18D1 = 0x02;
        public const byte LS_MODE_MSK = 0x38;
        public const byte LS_OFF = 0x00;
        public const byte LS_ON = 0x08;
        public const byte LS_1HZ = 0x10;
        public const byte LS_2HZ = 0x18;
        public const byte LS_5HZ = 0x20;

        public const byte LC_COLOR_MSK = 0xC0;
        public const byte LC_GREEN = 0x00;
        public const byte LC_RED = 0x40;

        /// <summary>
        /// Bit masks for CyclicECOB.keyCode. A key code of 0x41 means ECOB_S18 and ECOB_S01 are
        /// both set.
        /// </summary>
        public const uint ECOB_S18 = 0x00000001;
        public const uint ECOB_S13 = 0x00000002;
        public const uint ECOB_S14 = 0x00000004;
        public const uint ECOB_S15 = 0x00000008;
        public const uint ECOB_S16 = 0x00000010;
        public const uint ECOB_S17 = 0x00000020;
        public const uint ECOB_S01 = 0x00000040;
        public const uint ECOB_S02 = 0x00000080;
        public const uint ECOB_S03 = 0x00000100;
        public const uint ECOB_S04 = 0x00000200;
        public const uint ECOB_S05 = 0x00000400;
        public const uint ECOB_S06 = 0x00000800;
        public const uint ECOB_S07 = 0x00001000;
        public const uint ECOB_S08 = 0x00002000;
        public const uint ECOB_S09 = 0x00004000;
        public const uint ECOB_S10 = 0x00008000;
        public const uint ECOB_S11 = 0x00010000;
        public const uint ECOB_S12 = 0x00020000;
        public const uint ECOB_X10 = 0x00040000;
        public const uint ECOB_X11 = 0x00080000;
        public const uint ECOB_X12 = 0x00100000;
        public const uint ECOB_X13 = 0x00200000;

        /// <summary>
        /// Bit masks for CyclicCOB.keyCode. COB_S4_MSK covers the two S4 bits, 0x10 and 0x20,
        /// together.
        /// </summary>
        public const byte COB_S1 = 0x01;
        public const byte COB_S3 = 0x02;
        public const byte COB_S2 = 0x04;
        public const byte COB_S4_1 = 0x20;
        public const byte COB_S4_2 = 0x10;
        public const byte COB_S5 = 0x40;
        public const byte COB_S4_MSK = 0x30;   // bit 4 + 5

        /// <summary>
        /// Key LED byte for OU_SetKeyLed: the low nibble selects the key (0 for all) and bits 4-6
        /// the mode. Key 3 blinking at 1 Hz is 0x23.
        /// </summary>
        public const byte KL_KEY_MSK = 0x0F;
        public const byte KL_KEY_ALL = 0x00;
        public const byte KL_MODE_MSK = 0x70;
        public const byte KL_OFF = 0x00;
        public const byte KL_ON = 0x10;
        public const byte KL_1HZ = 0x20;
        public const byte KL_2HZ = 0x30;
        public const byte KL_5HZ = 0x40;

        /// <summary>
        /// Digital output byte for OU_SetDigOut: the low nibble selects the pin (0 for all) and bit
        /// 4 switches it. X4 on is 0x03 | 0x10 = 0x13.
        /// </summary>
        public const byte DO_PIN_MSK = 0x0F;
        public const byte DO_XALL = 0x00;
        public const byte DO_X2 = 0x01;
        public const byte DO_X3 = 0x02;
        public const byte DO_X4 = 0x03;
        public const byte DO_X5 = 0x04;
        public const byte DO_MODE_MSK = 0x10;
        public const byte DO_ON = 0x10;
        public const byte DO_OFF = 0x00;

        public const byte LCD_LINE_MSK = 0x03;
        public const byte LCD_LINE_1 = 0x00;
        public const byte LCD_LINE_2 = 0x01;
        public const byte LCD_LINE_12 = 0x02;
        public const byte LCD_BACKLIGHT = 0x04;
        /// <summary>
        /// The sizes include the request type and mode bytes. Each line field is 16 bytes,
        /// zero-padded when the text is shorter.
        /// </summary>
        public const int LCD_SINGLE_LINE_DATA_SIZE = 2 + 16;  // function + mode + line1[16]
        public const int LCD_DOUBLE_LINE_DATA_SIZE = 2 + 32;  // function + mode + line1[16], line2[16]

        /// <summary>
        /// Asks the unit which type it is. OU_ParseResponse stores byte 1 of the reply as opUnit.
        /// </summary>
        public void OU_RequestOpUnitType(string comPort, byte busAdr)
        {
            byte[] payload = new byte[1];

            payload[0] = ((byte)RequestType.RT_KindOfOperationUnit);
            SendFrame(comPort, busAdr, SERVICE.SERVICE_RS485_OU, payload, (ushort)payload.Length);
        }

        /// <summary>
        /// Polls key and potentiometer state, which OU_ParseResponse decodes according to opUnit.
        /// </summary>
        public void OU_CyclicRequest(string comPort, byte busAdr)
        {
            byte[] payload = new byte[1];

            payload[0] = ((byte)RequestType.RT_CyclicRequest);
            SendFrame(comPort, busAdr, SERVICE.SERVICE_RS485_OU, payload, (ushort)payload.Length);
        }

        public void OU_SetLightSwitch(string comPort, byte busAdr, byte lightState)
        {
            byte[] payload = new byte[2];

            payload[0] = ((byte)RequestType.RT_AssignLightState);
            payload[1] = lightState;
            SendFrame(comPort, busAdr, SERVICE.SERVICE_RS485_OU, payload, (ushort)payload.Length);
        }

        public void OU_SetKeyLed(string comPort, byte busAdr, byte keyLedState)
        {
            byte[] payload = new byte[2];

            payload[0] = ((byte)RequestType.RT_AssignKeyLED);
            payload[1] = keyLedState;
            SendFrame(comPort, busAdr, SERVICE.SERVICE_RS485_OU, payload, (ushort)payload.Length);
        }

        public void OU_SetDigOut(string comPort, byte busAdr, byte digOutState)
        {
            byte[] payload = new byte[2];

            payload[0] = ((byte)RequestType.RT_AssignDigitalOutput);
            payload[1] = digOutState;
            SendFrame(comPort, busAdr, SERVICE.SERVICE_RS485_OU, payload, (ushort)payload.Length);
        }

        public void OU_SetLcd(string comPort, byte busAdr, byte lcdMode, string lcd1, string lcd2)
        {
            byte[] payload = new byte[2];
            byte[] lcd;
            switch (lcdMode & LCD_LINE_MSK)
            {
                case LCD_LINE_1:
                    payload = new byte[LCD_SINGLE_LINE_DATA_SIZE];
                    // Only the selected line is encoded, so the other string may be null. Text
                    // longer than 16 characters does not fit the single-line payload, and
                    // Array.Copy throws. Non-ASCII characters encode as '?'.
                    lcd = AsciiStringToArray(lcd1);
                    Array.Copy(lcd, 0, payload, 2, lcd.Length);
                    break;
                case LCD_LINE_2:
                    payload = new byte[LCD_SINGLE_LINE_DATA_SIZE];
                    lcd = AsciiStringToArray(lcd2);
                    Array.Copy(lcd, 0, payload, 2, lcd.Length);
                    break;
                case LCD_LINE_12:
                    payload = new byte[LCD_DOUBLE_LINE_DATA_SIZE];
                    lcd = AsciiStringToArray(lcd1);
                    Array.Copy(lcd, 0, payload, 2, lcd.Length);
                    lcd = AsciiStringToArray(lcd2);
                    Array.Copy(lcd, 0, payload, LCD_SINGLE_LINE_DATA_SIZE, lcd.Length);
                    break;
                default:
                    return;
            }
            payload[0] = ((byte)RequestType.RT_AssignDisplayText);
            payload[1] = (lcdMode);
            SendFrame(comPort, busAdr, SERVICE.SERVICE_RS485_OU, payload, (ushort)payload.Length);
        }

        /// <summary>
        /// Requests one type plate field, or all seven with DTPF_Field_All.
        /// </summary>
        public void OU_RequestDigTypePlateField(string comPort, byte busAdr, DigitalTypePlateField fieldType)
        {
            byte[] payload = new byte[2];

            payload[0] = ((byte)RequestType.RT_ReadDigitalTypePlate);
            payload[1] = (byte)(fieldType);
            SendFrame(comPort, busAdr, SERVICE.SERVICE_RS485_OU, payload, (ushort)payload.Length);
        }

        /// <summary>
        /// Returns 1 after decoding the first operation unit reply, -1 for an unknown request type,
        /// and 0 once the queue runs empty. Non-PD32 messages and PD32 messages of other services
        /// are skipped rather than reported.
        /// </summary>
        public int OU_ParseResponse(string comPort, byte busAdr, ref P32OpUnitData pd32opUnitData, Func<string, MsgData> GetRxMsg)
        {
            MsgData rxMsgData;
            while ((rxMsgData = GetRxMsg(comPort)) != null)
            {
                if (rxMsgData.protocolType == PROTOCOL.PD32)
                {
                    // Only the low nibble is matched, so both 0x0A and 0x8A service bytes are
                    // accepted. Byte 1 is read even when the length is 1, so a reply must carry at
                    // least two bytes.
                    if (((rxMsgData.pd32.service & SERVICE_TYPE_MSK) == SERVICE.SERVICE_RS485_OU) &&
                        (rxMsgData.pd32.length > 0))
                    {
                        pd32opUnitData.requestType = ((RequestType)rxMsgData.pd32.data[0]);
                        pd32opUnitData.opUnit = ((OperationUnitType)rxMsgData.pd32.data[1]);
                        pd32opUnitData.dtpfTypeResponse = DigitalTypePlateField.DTPF_NONE;
                        switch(pd32opUnitData.requestType)
                        {
                            case RequestType.RT_CyclicRequest:
                                switch(pd32opUnitData.opUnit)
                                {
                                    case OperationUnitType.OUT_COB:
                                        pd32opUnitData.cycCob.keyCode = (rxMsgData.pd32.data[2]);
                                        pd32opUnitData.cycCob.potiValue = (rxMsgData.pd32.data[3]);
                                        break;
                                    case OperationUnitType.OUT_ECOB:
                                        // Bytes 2, 3 and 4 form the key mask little-endian: 0x41,
                                        // 0x00, 0x00 gives 0x000041.
                                        pd32opUnitData.cycEcob.keyCode = ((uint)rxMsgData.pd32.data[2]);
                                        pd32opUnitData.cycEcob.keyCode += (uint)rxMsgData.pd32.data[3] << 8;
                                        pd32opUnitData.cycEcob.keyCode += (uint)rxMsgData.pd32.data[4] << 16;
                                        break;
                                    default: break;
                                }
                                break;
                            case RequestType.RT_KindOfOperationUnit:
                            case RequestType.RT_AssignLightState:
                            case RequestType.RT_AssignKeyLED:
                            case RequestType.RT_AssignDisplayText:
                            case RequestType.RT_AssignDigitalOutput:
                                break;
                            case RequestType.RT_ReadDigitalTypePlate:
                                pd32opUnitData.dtpfTypeResponse = (DigitalTypePlateField)rxMsgData.pd32.data[2];
                                // For DTPF_Field_All, fields 1 to 7 are consecutive uints from
                                // offset 3, ending at offset 30, so the reply needs 31 bytes. A
                                // single field is the uint at offset 3, stored in the slot of the
                                // reported field number, which must be below DTPF_SIZE.
                                if(pd32opUnitData.dtpfTypeResponse == DigitalTypePlateField.DTPF_Field_All)
                                {
                                    for (int i = 1; i < (int)DigitalTypePlateField.DTPF_SIZE; i++)
                                    {
                                        pd32opUnitData.dtpfData[i] = BitConverter.ToUInt32(rxMsgData.pd32.data, 3 + (i - 1) * 4);
                                    }
                                } else
                                {
                                  pd32opUnitData.dtpfData[(int)pd32opUnitData.dtpfTypeResponse] = BitConverter.ToUInt32(rxMsgData.pd32.data, 3);
                                }
                                break;
                            default:
                                return -1;
                        }
                        return 1;
                    }
                }
            }
            return 0;
        }


        #endregion

        #region PD32 Protocol Emulator

        /// <summary>
        /// PARA_READ and PARA_WRITE go into payload byte 0 of parameter requests. The error codes
        /// fit in the low nibble selected by PARA_ERROR_MASK.
        /// </summary>
        public const byte PARA_READ = 0x10;
        public const byte PARA_WRITE = 0x00;
        public const byte PARA_WRONG_MODULE = 0x01;
        public const byte PARA_WRONG_ADR = 0x02;
        public const byte PARA_TO_SMALL = 0x03;
        public const byte PARA_TO_BIG = 0x04;
        public const byte PARA_READONLY = 0x05;
        public const byte PARA_ERROR_MASK = 0x0F;
        public const byte PARA_FILL_BYTE = 0x00;
        /// <summary>
        /// Byte 1 of a block request and reply: PARA_EXT_CMD | PARA_READ_BLOCK fill the top two
        /// bits, and PARA_BLOCK_COUNT_MSK covers the remaining six.
        /// </summary>
        public const byte PARA_EXT_CMD = 0x80;
        public const byte PARA_READ_BLOCK = 0x040;
        public const byte PARA_BLOCK_COUNT_MSK = 0x3F;
        /// <summary>
        /// Size of each block entry's description field, which makes an entry 10 + 24 = 34 bytes.
        /// </summary>
        public const int PARA_BLOCK_DESC_LEN = 24;
        /// <summary>
        /// A block with this many new entries makes ReceiveParaBlock return 3.
        /// </summary>
        public const int MAX_NO_OF_BLOCK_ENTRIES = 16;

        //for PMOD.PADR 0xFFFF0000
        public const int PD32_GROUP_OFS = -1;   // used to calculate group no. 

        /// <summary>
        /// Multiplier in parId = module * 1000 + address.
        /// </summary>
        public const int PMOD_FACTOR = 1000;
        public const int PMOD_DEVICE_INFO_GRP = -10;
        public const ushort PMOD_HEADER = 0x0000;
        public const ushort PADR_BOARD_ID = 0x0000;
        public const ushort PADR_PARADESK_ID = 0x0001;
        public const ushort PID_BOARD_ID = 0x0000;
        public const ushort PID_PARADESK_ID = 0x0001;

        /// <summary>
        /// Static, so an echo sent by one instance is what every instance's ParseEchoResponse
        /// compares against. It is null until the first SendEchoFrame.
        /// </summary>
        private static byte[] echoData;

        /// <summary>
        /// Decodes one complete frame in inData into msgData.pd32 and returns true. Returns false
        /// for a buffer of OVERHEAD_SIZE bytes or less, a bad checksum (which is logged), or a
        /// length field larger than the data present. On success decodedLength is the whole buffer
        /// length, including any bytes after the declared data.
        /// </summary>
        public bool RxDecode(byte[] inData, ref MsgData msgData, ref int decodedLength)
        {
            int i;
            byte ck = 0;
            decodedLength = 0;
            if (inData.Length > OVERHEAD_SIZE)
            {
                // The sum runs from the first data byte through the last byte of the buffer, which
                // is taken as the checksum byte. A valid frame therefore sums to 0 modulo 256, as
                // SendFrame arranges.
                for (i = HEADER_SIZE; i < inData.Length; i++)
                {
                    ck += inData[i];
                }
                if (ck == 0)
                {
                    msgData.pd32.service = (byte)inData[0];
                    msgData.pd32.busAdr = (byte)inData[1];
                    msgData.pd32.length = BitConverter.ToUInt16(inData, 2);

                    // Example: a 9-byte buffer with length field 4 leaves 5 bytes after the header
                    // (4 data bytes plus the checksum), so it passes. A length field of 6 would
                    // fail and return false without logging.
                    if (inData.Length - HEADER_SIZE >= msgData.pd32.length)
                    {
                        msgData.pd32.data = new byte[msgData.pd32.length];
                        Buffer.BlockCopy(inData, 4, msgData.pd32.data, 0, msgData.pd32.length);
                        msgData.protocolType = PROTOCOL.PD32;
                        decodedLength = inData.Length;
                        return true;
                    }
                } else
                {
                    Serilog.Log.Error("PD32 CHK ERROR");
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the header, data and checksum into a new buffer of len + 5 bytes and passes it to
        /// comWriteHandler. data may be null only when len is 0, and len must not exceed
        /// data.Length.
        /// </summary>
        void SendFrame(string comPort, byte busAdr, byte service, byte[] data, ushort len, int timeout=500)
        {
            byte[] packetData = new byte[len + OVERHEAD_SIZE];
            uint chk;
            int ptr = 0;

            packetData[ptr++] = service;
            packetData[ptr++] = busAdr;
            // The length is written low byte first.
            packetData[ptr++] = (byte)(len & (ushort)MAX_BUS_ADR);
            packetData[ptr++] = (byte)((len >> 8) & (ushort)MAX_BUS_ADR);

            chk = 0;
            for (int i = 0; i < len; i++)
            {
                packetData[ptr] = data[i];
                chk += data[i];
                ptr++;
            }
            // Two's complement of the data sum, keeping the low byte. Data {0x07, 0x00} sums to 7,
            // ~7 + 1 ends in 0xF9, and 7 + 0xF9 = 0x100, which RxDecode sees as 0. The header is
            // not covered by the checksum.
            chk = ~chk + 1;
            packetData[ptr++] = ((byte)chk);

            // ptr equals the buffer length here, so the whole frame is written.
            comWriteHandler(comPort, packetData, ptr, timeout, PROTOCOL.PD32);
        }

        /// <summary>
        /// Clamps to the ushort range: 70000 gives 65535 and -3 gives 0.
        /// </summary>
        private ushort LimitToU16(Int32 Value)
        {
            if (Value > 65535) return 65535;
            if (Value < 0) return 0;
            return (ushort)Value;
        }

        private byte[] UTF8StringToArray(string String)
        {
            return new System.Text.UTF8Encoding().GetBytes(String);
        }

        /// <summary>
        /// Produces one byte per character, with characters outside ASCII becoming '?'. OU_SetLcd
        /// depends on the one-byte-per-character length for its 16-byte line fields.
        /// </summary>
        private byte[] AsciiStringToArray(string String)
        {
            return new System.Text.ASCIIEncoding().GetBytes(String);
        }
        #endregion

        /// <summary>
        /// Collects the bus addresses the given user level may reach. A row counts if its
        /// bootloader is supported and ul is at least ulBtl, or if ul is at least ulPar. Addresses
        /// are deduplicated in table order, so the four rows at 41 add it once. The comparisons use
        /// the numeric order of USERLEVEL_E.
        /// </summary>
        public List<byte> GetDeviceAddressList(USERLEVEL_E ul)
        {
            List<byte> busAdrList = new List<byte>();

            foreach (PD32DeviceData dev in pd32DeviceList)
            {
                if ((dev.btlSupport && ul >= dev.ulBtl) || (ul >= dev.ulPar))
                {
                    if (!busAdrList.Contains(dev.busAdr))
                    {
                        busAdrList.Add(dev.busAdr);
                    }
                }
            }
            return busAdrList;
        }

        /// <summary>
        /// Returns the first row whose ID and IMG both match; otherwise returns a new placeholder
        /// with address 0 and DEV_TYPE_UNUSED.
        /// </summary>
        public PD32DeviceData GetDetectionListDeviceData(uint mcgNr, int imgNr)
        {
            PD32DeviceData pd32data = new PD32DeviceData(0, DEVICE_TYPE.DEV_TYPE_UNUSED, 0, 0, false, "", "", USERLEVEL_E.UL_READONLY, USERLEVEL_E.UL_READONLY);
            foreach (PD32DeviceData pdd32 in pd32DeviceList)
            {
                if (pdd32.IMG == imgNr && pdd32.ID == mcgNr)
                {
                    // The table row itself is returned, so changes by the caller alter the shared
                    // static table for all instances.
                    return pdd32;
                }
            }
            return pd32data;
        }

        /// <summary>
        /// Same match as GetDetectionListDeviceData, but returns only the name, or null when
        /// nothing matches. A negative imgNr never matches, because IMG is unsigned.
        /// </summary>
        public string GetDetectionListDeviceName(uint mcgNr, int imgNr)
        {
            string devName = null;
            foreach (PD32DeviceData pdd32 in pd32DeviceList)
            {
                if (pdd32.IMG == imgNr && pdd32.ID == mcgNr)
                {
                    devName = pdd32.name;
                    break;
                }
            }
            return devName;
        }

        /// <summary>
        /// True when some row has exactly this name and this description, compared case-sensitively
        /// with ==.
        /// </summary>
        public bool CheckMatchingMcgDeviceName(string deviceName, string mcgName)
        {
            foreach (PD32DeviceData pdd32 in pd32DeviceList)
            {
                if (pdd32.name==deviceName && pdd32.mcgDeviceDesc == mcgName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Decodes a 12-byte parameter reply using the same offsets as ReceiveParameter. For any
        /// other length it returns an object with zero fields and a null description. The service
        /// byte is not checked.
        /// </summary>
        public P32Parameter ParseParameterResponse(MsgData msgData)
        {
            P32Parameter parData = new P32Parameter();
            if (msgData.pd32.length == 12)
            {
                parData.modul = (ushort)((msgData.pd32.data[4]) + (msgData.pd32.data[5] << 8));
                parData.address = (ushort)((msgData.pd32.data[6]) + (msgData.pd32.data[7] << 8));
                parData.value = (uint)((msgData.pd32.data[8]) +
                                        (msgData.pd32.data[9] << 8) +
                                        (msgData.pd32.data[10] << 16) +
                                        (msgData.pd32.data[11] << 24));
                parData.description = "";
            }

            return parData;
        }

        /// <summary>
        /// Returns true for a recognised DIAG_CTRL, DIAG_FORCE or correctly sized DIAG_DATA reply.
        /// DIAG_DATA updates the MSCB or MOBO cache by reply length alone (52 or 44 bytes),
        /// whatever currentDeviceType is. A DIAG_FORCE reply is only logged.
        /// </summary>
        public bool ParseDiagnosticResponse(MsgData msgData)
        {
            bool retVal = false;

            if (msgData.pd32.length >= 2)
            {
                DIAG_CMD RCmd = (DIAG_CMD)msgData.pd32.data[0];

                switch (RCmd)
                {
                    case DIAG_CMD.DIAG_CTRL:
                        Log.Debug("DIAG_CTRL response");
                        retVal = true;
                        break;
                    case DIAG_CMD.DIAG_FORCE:
                        // Reads bytes 2 to 4, so a DIAG_FORCE reply needs at least five bytes.
                        byte ch = msgData.pd32.data[2];
                        ushort value = (ushort)((msgData.pd32.data[3]) + (msgData.pd32.data[4] << 8));
                        Log.Debug(string.Format("DIAG_FORCE response [{0}]={1}",ch, value));
                        retVal = true;
                        break;
                    case DIAG_CMD.DIAG_DATA:
                        switch (msgData.pd32.length)
                        {
                            case MscbDiagdata.DIAG_DATA_RESPONSE_LENGTH:
                                Log.Debug("MSCB DIAG_DATA response");
                                // Fields start after the command and control bytes. The MSCB
                                // layout is 7 ushorts from offset 2, 16 ushorts from offset 16,
                                // then 4 PWM bytes from offset 48.
                                int ptr = 2;
                                for (int i = 0; i < MscbDiagdata.NO_OF_IO_PORTS; i++)
                                {
                                    mscbDiagData.digIO[i] = BitConverter.ToUInt16(msgData.pd32.data, ptr);
                                    ptr += 2;
                                }
                                for (int i = 0; i < MscbDiagdata.NO_OF_ADC_CHANNELS; i++)
                                {
                                    mscbDiagData.anaIn[i] = BitConverter.ToUInt16(msgData.pd32.data, ptr);
                                    ptr += 2;
                                }
                                for (int i = 0; i < MscbDiagdata.NO_OF_PWM_CHANNELS; i++)
                                {
                                    mscbDiagData.pwm[i] = (int)(msgData.pd32.data[ptr]);
                                    ptr += 1;
                                }
                                retVal = true;
                                break;
                            case MoBoDiagdata.DIAG_DATA_RESPONSE_LENGTH:
                                Log.Debug("MOBO DIAG_DATA response");
                                // The MOBO layout is 7 ushorts from offset 2, 6 signed 32-bit
                                // analog values from offset 16, then 4 PWM bytes from offset 40.
                                ptr = 2;
                                for (int i = 0; i < MoBoDiagdata.NO_OF_IO_PORTS; i++)
                                {
                                    moBoDiagData.digIO[i] = BitConverter.ToUInt16(msgData.pd32.data, ptr);
                                    ptr += 2;
                                }
                                for (int i = 0; i < MoBoDiagdata.NO_OF_ADC_CHANNELS; i++)
                                {
                                    moBoDiagData.anaIn[i] = (int)BitConverter.ToInt32(msgData.pd32.data, ptr);
                                    ptr += 4;
                                    Log.Debug(string.Format("A-IN[{0}]:{1}", i, moBoDiagData.anaIn[i]));
                                }
                                for (int i = 0; i < MoBoDiagdata.NO_OF_PWM_CHANNELS; i++)
                                {
                                    moBoDiagData.pwm[i] = (int)(msgData.pd32.data[ptr]);
                                    ptr += 1;
                                    Log.Debug(string.Format("PWM[{0}]:{1}", i, moBoDiagData.pwm[i]));
                                }
                                retVal = true;
                                break;
                            default:
                                Log.Debug("unknown DIAG_DATA response");
                                break;
                        }
                        break;
                }

            }

            return retVal;
        }

        /// <summary>
        /// Reads one digital bit from the cached DIAG_DATA words for currentDeviceType and returns
        /// true with 0 or 1. Returns false for an unsupported device type, an unparsable handle, or
        /// a handle beyond the 112 cached bits, whose exception is caught.
        /// </summary>
        public bool GetDiagnosticIoValue(string ioHdl, out uint ioValue)
        {
            ioValue = 0;
            try
            {
                byte ioNr;
                switch (currentDeviceType)
                {
                    case DEVICE_TYPE.DEV_TYPE_MSCB:
                        MSCB_IO_HDL MSCBio_hdl;
                        if (Enum.TryParse<MSCB_IO_HDL>(ioHdl, out MSCBio_hdl))
                        {
                            ioNr = (byte)MSCBio_hdl;
                        }
                        else
                        {
                            ioNr = Convert.ToByte(ioHdl);
                        }
                        // Example: MSCB HMI_DI_RELEASE is 27, which gives word 1 and mask 1 << 11
                        // = 0x0800.
                        int index = ioNr / 16;
                        int bit = 1 << (ioNr % 16);
                        ioValue = (uint)((mscbDiagData.digIO[index] & bit) != 0 ? 1 : 0);
                        Log.Debug(string.Format("IoNr:{0} = {1}", ioNr, ioValue));
                        return true;
                    case DEVICE_TYPE.DEV_TYPE_MOBO:
                        MOBO_IO_HDL MoBoio_hdl;
                        if (Enum.TryParse<MOBO_IO_HDL>(ioHdl, out MoBoio_hdl))
                        {
                            ioNr = (byte)MoBoio_hdl;
                        }
                        else
                        {
                            ioNr = Convert.ToByte(ioHdl);
                        }
                        index = ioNr / 16;
                        bit = 1 << (ioNr % 16);
                        ioValue = (uint)((moBoDiagData.digIO[index] & bit) != 0 ? 1 : 0);
                        Log.Debug(string.Format("IoNr:{0} = {1}", ioNr, ioValue));
                        return true;
                    default:
                        return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads a cached analog value for a handle. Returns false for an unsupported device type
        /// or a bad handle, and for MOBO also for a handle not in analogChTbl.
        /// </summary>
        public bool GetDiagnosticAnaInValue(string ioHdl, out int aiValue)
        {
            aiValue = 0;
            try
            {
                byte ioNr;
                switch (currentDeviceType)
                {
                    case DEVICE_TYPE.DEV_TYPE_MSCB:
                        MSCB_IO_HDL MSCBio_hdl;
                        if (Enum.TryParse<MSCB_IO_HDL>(ioHdl, out MSCBio_hdl))
                        {
                            ioNr = (byte)MSCBio_hdl;
                        }
                        else
                        {
                            ioNr = Convert.ToByte(ioHdl);
                        }
                        // MSCB analog handles start at 16, so ioNr % 16 turns AI_X26_7 (16) into 0
                        // and AI_24V (17) into 1. Other handles also land in 0 to 15 and return
                        // whatever that channel holds.
                        aiValue = mscbDiagData.anaIn[(ioNr % 16)];
                        Log.Debug(string.Format("AI-Nr:{0} = {1}", ioNr, aiValue));
                        return true;
                    case DEVICE_TYPE.DEV_TYPE_MOBO:
                        MOBO_IO_HDL MoBoio_hdl;
                        if (Enum.TryParse<MOBO_IO_HDL>(ioHdl, out MoBoio_hdl))
                        {
                            ioNr = (byte)MoBoio_hdl;
                        }
                        else
                        {
                            ioNr = Convert.ToByte(ioHdl);
                        }
                        // ioNr is cast back to MOBO_IO_HDL for the table lookup; for example, TEMP
                        // (19) reads anaIn[3].
                        aiValue = moBoDiagData.anaIn[(moBoDiagData.analogChTbl[(MOBO_IO_HDL)ioNr])];
                        Log.Debug(string.Format("AI-Nr:{0} = {1}", ioNr, aiValue));
                        return true;
                    default:
                        return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// True when the reply has the same length and bytes as the last SendEchoFrame payload.
        /// SendEchoFrame must run first, because echoData is null until then.
        /// </summary>
        public bool ParseEchoResponse(MsgData msgData)
        {
            bool retVal = false;

            if ((msgData.pd32.length == echoData.Length) &&
                (msgData.pd32.data.SequenceEqual(echoData)))
            {
                Log.Debug("->Echo Response Data OK");
                retVal = true;
            }
            return retVal;
        }
    }
}
