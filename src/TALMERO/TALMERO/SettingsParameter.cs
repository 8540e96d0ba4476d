/*
 * Serializable data classes for the persisted settings: window layouts, watch lists, oscilloscope
 * views, protocol address ranges and paths, plus a separate holder for the developer string.
 * SettingParameter gathers the preset lists, and its field initializers give the values a fresh
 * instance starts with.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace CYBERA
{
    [Serializable]
    public class WndPreset
    {
        public WndType type;
        public string Name;
        public FormWindowState WndState;
        public bool reopen;
        public int X;
        public int Y;
        public int Height;
        public int Width;
        public int akfLngIdx;
    }

    [Serializable]
    public class WatchPreset
    {
        public string windowName;
        public List<int> parameterList = new List<int>();
    }

    [Serializable]
    public class ScopePreset
    {
        public string wndName;
        public string device;
        public int mode;
        public int triggerSource;
        public float triggerLevel;
        public int triggerSlope;
        public int triggerPos;
        public int sampleRate;
        public int hDiv;
        /// <summary>
        /// All four arrays are created with eight entries, so code indexing them must stay below 8.
        /// </summary>
        public int[] channelSelection = new int[8];
        public bool[] channelEnable = new bool[8];
        public int[] vDiv = new int[8];
        public int[] vOfs = new int[8];
    }

    [Serializable]
    public class ProtPreset
    {
        public PROTOCOL type;
        public bool active;
        public int adrMin;
        public int adrMax;
        /// <summary>
        /// These are defaults for adrMin and adrMax; the fields themselves start at zero.
        /// </summary>
        public const int PROTOCOL_ADR_DEFAULT_MIN = 1;
        public const int PROTOCOL_ADR_DEFAULT_MAX = 10;
    }

    [Serializable]
    public class SettingParameter
    {
        public bool ULr = false;
        public bool logfile = false;
        public bool pd32Visible = false;
        public string parameterPath = "";
        public string mfwPath = "";
        public int UL = -1;
        /// <summary>
        /// Lists start empty rather than null, so a newly constructed instance can be iterated
        /// without null checks.
        /// </summary>
        public List<WndPreset> wndPreset = new List<WndPreset>();
        public List<WatchPreset> watchPreset = new List<WatchPreset>();
        public List<ScopePreset> scopePreset = new List<ScopePreset>();
        public List<string> akfPath = new List<string>();
        public List<ProtPreset> protocolPreset = new List<ProtPreset>();
        public int loglevel = 1;
        public string scopePngPath = "";
        public string scopeCsvPath = "";
        public List<Boolean> unlockedUser = new List<Boolean>();
        public List<string> mcgPath = new List<string>();
    }

    [Serializable]
    public class DevSettings
    {
        public string CYBERA_DEV = "";
    }
}
