/*
 * Defines plain data holders for a multichannel recorder view: a check box and combo box paired
 * per channel, entries for drop-down lists and vertical scales, a channel parameter descriptor,
 * one received sample carrying eight channel values, and a start-plus-length window into sample
 * data. SharedData keeps mode, trigger, buffer-size and flag values behind one private lock, so
 * each single property read or write is atomic, but a sequence across several properties is not;
 * callers needing a consistent set of values must coordinate that themselves.
 */
using System.IO.Ports;
using System.Collections.Concurrent;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Security.Policy;

using Serilog;
using Serilog.Sinks.File;


namespace CYBERA
{
    // Channel selection
    public class ChannelSelection
    {
        public CheckBox chk;
        public ComboBox cb;

        /// <summary>
        /// Only creates the two controls; nothing here adds them to a parent control or sets their
        /// items, so the caller must place and fill them before they appear.
        /// </summary>
        public ChannelSelection()
        {
            chk = new CheckBox();
            cb = new ComboBox();
        }
    }


    // Drop down list entry
    public class DropDownEntry
    {
        public int val { get; set; }
        public string desc { get; set; }
        public double xDiv { get; set; }
        public string unit { get; set; }

    }


    // all vertical scales with unit and value in div
    public class VerticalDivEntry
    {
        public double div { get; set; }
        public string desc { get; set; }
        public string unit { get; set; }

    }

    // Channel parameters in list to display
    public class ChParam
    {
        public ushort parIdx { get; set; }
        public string parName { get; set; }
        public string parUnit { get; set; }
        public DType parDtype { get; set; }

        /// <summary>
        /// Copies the four arguments unchanged; no range or null checks are made on the name or
        /// unit.
        /// </summary>
        public ChParam(ushort idx, string name, string unit, DType dtype)
        {
            parIdx = idx;
            parName = name;
            parUnit = unit;
            parDtype = dtype;
        }
    }

    // Record data sample
    // Data received from device
    public class RecDataSample
    {
        public uint time { get; set; }
        public bool trigger { get; set; }
        public int mode { get; set; }
        /// <summary>
        /// A public field rather than a property, sized to eight values by the constructor, so
        /// valid indices are 0 to 7 and ch[8] throws IndexOutOfRangeException; since the field is
        /// writable, a caller can replace the array and change that length.
        /// </summary>
        public double[] ch;

        /// <summary>
        /// Starts every sample at time zero, no trigger, mode zero and all eight channel values
        /// 0.0, so an unfilled sample is indistinguishable from a real one whose values are all
        /// zero.
        /// </summary>
        public RecDataSample()
        {
            time = 0;
            trigger = false;
            mode = 0;
            ch = new double[8];
        }

    }

    // Saves start index and number of data points that should be drawn
    public class ScopePage
    {
        public int startIdx { get; set; }
        public int noOfPoints { get; set; }
        /// <summary>
        /// No validation is done; ScopePage(100, 50) describes points 100 through 149, and negative
        /// or out-of-range values are stored as given.
        /// </summary>
        public ScopePage(int start, int len)
        {
            startIdx = start;
            noOfPoints = len;
        }
    }

    // Shared data for thread communication
    public class SharedData
    {

        /// <summary>
        /// One lock guards every property below. It is private and readonly, so no code outside
        /// this class can take it or swap it. Because each accessor locks only its own get or set,
        /// a check-then-set such as reading newData and then writing it can interleave with another
        /// thread between the two calls.
        /// </summary>
        private readonly object sharedDataLock = new object();

        private bool _newData;
        public bool newData
        {
            get
            {
                lock (sharedDataLock)
                {
                    return _newData;
                }
            }
            set
            {
                lock (sharedDataLock)
                {
                    _newData = value;
                }
            }
        }


        private DATA_REC_MODE _dataRecDeviceMode;
        public DATA_REC_MODE dataRecDeviceMode
        {
            get
            {
                lock (sharedDataLock)
                {
                    return _dataRecDeviceMode;
                }
            }
            set
            {
                lock (sharedDataLock)
                {
                    _dataRecDeviceMode = value;
                }
            }
        }


        private DATA_REC_MODE _dataRecMode;

        public DATA_REC_MODE dataRecMode
        {
            get
            {
                lock (sharedDataLock)
                {
                    return _dataRecMode;
                }
            }
            set
            {
                lock (sharedDataLock)
                {
                    _dataRecMode = value;
                }
            }
        }

        // Get trigger state locally
        private TRIGGER_STATE _deviceTriggerState;
        public TRIGGER_STATE deviceTriggerState
        {
            get
            {
                lock (sharedDataLock)
                {
                    return _deviceTriggerState;
                }
            }
            set
            {
                lock (sharedDataLock)
                {
                    _deviceTriggerState = value;
                }
            }
        }


        /// <summary>
        /// The buffer sizes and sample count are ushort, so they hold 0 to 65535; assigning a
        /// larger int needs a cast, which wraps silently in an unchecked context, for example 65536
        /// becomes 0.
        /// </summary>
        private ushort _sampleBufFreeSize;
        public ushort sampleBufFreeSize
        {
            get
            {
                lock (sharedDataLock)
                {
                    return _sampleBufFreeSize;
                }
            }
            set
            {
                lock (sharedDataLock)
                {
                    _sampleBufFreeSize = value;
                }
            }
        }

        private ushort _sampleBufMaxSize;
        public ushort sampleBufMaxSize
        {
            get
            {
                lock (sharedDataLock)
                {
                    return _sampleBufMaxSize;
                }
            }
            set
            {
                lock (sharedDataLock)
                {
                    _sampleBufMaxSize = value;
                }
            }
        }

        private ushort _sampleCount;
        public ushort sampleCount
        {
            get
            {
                lock (sharedDataLock)
                {
                    return _sampleCount;
                }
            }
            set
            {
                lock (sharedDataLock)
                {
                    _sampleCount = value;
                }
            }
        }


        /// <summary>
        /// Held as a byte rather than a bool, so it can carry any value from 0 to 255, not just a
        /// yes or no.
        /// </summary>
        private byte _waitFtypeResponse;
        public byte waitFtypeResponse
        {
            get
            {
                lock (sharedDataLock)
                {
                    return _waitFtypeResponse;
                }
            }
            set
            {
                lock (sharedDataLock)
                {
                    _waitFtypeResponse = value;
                }
            }
        }


        private bool _dataRecRun;
        public bool dataRecRun
        {
            get
            {
                lock (sharedDataLock)
                {
                    return _dataRecRun;
                }
            }
            set
            {
                lock (sharedDataLock)
                {
                    _dataRecRun = value;
                }
            }
        }

        private bool _waitSendRecCfg;
        public bool waitSendRecCfg
        {
            get
            {
                lock (sharedDataLock)
                {
                    return _waitSendRecCfg;
                }
            }
            set
            {
                lock (sharedDataLock)
                {
                    _waitSendRecCfg = value;
                }
            }
        }

        /// <summary>
        /// The backing field name differs from the public property name stopSamplingByDevice, so a
        /// search for one name will not find uses of the other.
        /// </summary>
        private bool _stopSampling;
        public bool stopSamplingByDevice
        {
            get
            {
                lock (sharedDataLock)
                {
                    return _stopSampling;
                }
            }
            set
            {
                lock (sharedDataLock)
                {
                    _stopSampling = value;
                }
            }
        }
    }
}
