/*
 * Defines the enumerations and constant tables shared across the tool, covering user levels,
 * protocols, data types, scope channels, recording and trigger states, and access rights. Some
 * values are copied from other types: MSG_RESULT and ProtocolVersion take TalmeroProtocol
 * constants, AkfFlags takes PD16AKF flags, and EAccessRights is computed from ACCESS_RIGHTS and
 * USERLEVEL_E. Changing any of those source types changes these values too.
 */
using System;

namespace CYBERA
{
  public enum USERLEVEL_E
  {
    UL_READONLY,
    UL_BASIC,
    UL_ADVANCED,
    UL_EXPERT,
    UL_4,
    UL_5,
    UL_PRODUCTION,
    UL_DEVELOPER
  }

  public enum ParImpCompare
  {
    UNDEFINED,
    OK,
    ONLY_DEVICE,
    ONLY_IMPORT,
    DATATYPE_ERR,
    DIFF_NAME,
    DIFF_VALUE,
    SN_MISMATCH
  }

  public enum PORT_STATE
  {
    FREE,
    BUSY,
    BLOCKED
  }

  public enum LOGLEVEL
  {
    WARNING,
    INFORMATION,
    DEBUG,
    VERBOSE
  }

  public enum CElement
  {
    Label,
    TextBox,
    DropDownList,
    CheckBox,
    Button,
    ColorIndicator,     // Actually not an element, but a color indicator
    UNDEFINED = 99      // Additional id for post processing
  }

  public enum FocusState
  {
    False,
    True,
    True_DoNotSelectAll
  }

  public enum WndType
  {
    UnDefined = 0,
    Main,
    Device,
    FwUpdate,
    Custom,
    Scope
  }

  public enum PROTOCOL
  {
    UNDEFINED = 0,
    TALMERO = 1,
    PD16 = 2,
    PD16_232 = 3,
    PD16_485 = 4,
    PD16_ASCII = 5,
    PD16_BTL = 6,
    PD16_FREESCALE = 7,
    PD32 = 8,
    RAW = 9,
    /// <summary>
    /// PD16E and PD15E share the values 3 and 4 with PD16_232 and PD16_485, so one switch cannot
    /// list both names of a pair as separate cases.
    /// </summary>
    PD16E = PD16_232,   // the PD16 variants as ComManager names them
    PD15E = PD16_485
  }

  public enum ParamType
  {
    PT_UNDEF = 0,
    PT_TALMERO,
    PT_PD16,
    PT_PD32,
  }

  public enum NvmMode
  {
    NVM_UNUSED = 0,
    NVM_PARAM,
    NVM_STRING,
    NVM_BACKUP,
    NVM_EERAM
  }

  public enum DType
  {
    UNDEFINED,
    U32,
    I32,
    F32,
    Bool,
    Enum,
    String,
    GroupHeadline,
    Time,
    Var,
  }

  public enum CHANNELS
  {
    CH1 = 0,
    CH2 = 1,
    CH3 = 2,
    CH4 = 3,
    CH5 = 4,
    CH6 = 5,
    CH7 = 6,
    CH8 = 7,
    /// <summary>
    /// NO_OF_CHANNELS equals 8, one past CH8, so it works as a channel count or an exclusive loop
    /// bound.
    /// </summary>
    NO_OF_CHANNELS = 8,
  }

  public enum DATA_REC_MODE : byte
  {
    STOP = 0,
    AUTO = 1,
    NORMAL = 2,
    SINGLE = 3,
    ROLL = 4,
    /// <summary>
    /// 255 is the largest byte value and lies outside the mode range 0 to 4.
    /// </summary>
    NO_CHANGE = 255
  }

  public enum TRIGGER_STATE : byte
  {
    TRG_STATE_AUTO = 0,
    TRG_STATE_ARMED,
    TRG_STATE_TRIGGERED,
    TRG_STATE_STOP,
    TRG_STATE_WAIT_REARM
  }

  public enum ACCESS_RIGHTS
  {
    HIDE = 0,
    /// <summary>
    /// VIEW is 0x5555, which sets the even view bit for all eight user levels. WRITE is 0xFFFF,
    /// which sets both bits for every level.
    /// </summary>
    VIEW = 21845,
    WRITE = 65535
  }

  public enum RUN_MODE
  {
    MODE_APP = 0,
    MODE_BTL
  }

  // results of the TalmeroProtocol Recv*/Read* calls
  public static class MSG_RESULT
  {
    public const int MSG_OK = TalmeroProtocol.RX_OK;
    public const int MSG_NEXTPART = TalmeroProtocol.RX_NEXT_SECT;
    public const int MSG_TIMEOUT = TalmeroProtocol.RX_NULL;
    public const int MSG_COM_CLOSED = TalmeroProtocol.RX_ERROR;
  }

  public static class ProtocolVersion
  {
    public const int MAJOR = TalmeroProtocol.PROTOCOL_V_MAJ;
    public const int MINOR = TalmeroProtocol.PROTOCOL_V_MIN;
  }

  // APF access rights: two bits per user level (bit 2*level = view, bit 2*level+1 = write)
  public enum EAccessRights
  {
    noAccess = (int)ACCESS_RIGHTS.HIDE,
    readAll = (int)ACCESS_RIGHTS.VIEW,
    /// <summary>
    /// 0xFFFF &amp; ~0x5555 gives 0xAAAA, so only the odd write bits remain set.
    /// </summary>
    writeAll = (int)ACCESS_RIGHTS.WRITE & ~(int)ACCESS_RIGHTS.VIEW,
    /// <summary>
    /// UL_BASIC is 1, so readLevel1 is 1 &lt;&lt; 2 = 4 and writeLevel1 is 1 &lt;&lt; 3 = 8.
    /// </summary>
    readLevel1 = 1 << (2 * (int)USERLEVEL_E.UL_BASIC),
    writeLevel1 = 1 << (2 * (int)USERLEVEL_E.UL_BASIC + 1)
  }

  // AKF parameter flags used by the APF files
  public enum AkfFlags
  {
    invisible = PD16AKF.AKF_FLAG.ADMIN,
    change_and_save = PD16AKF.AKF_FLAG.SAVE,
    invisible_for_user = PD16AKF.AKF_FLAG.SPECIAL
  }
}
