/*
 * Keeps a process-wide list of found devices, each identified by its port name and bus address.
 * AddDevice appends without checking for duplicates; the lookups walk the list in order, and
 * AddInfo, Connected and GetDeviceInfo act on the first match only, while SetPd32ID updates every
 * match. AddInfo turns PD32 key=value text into a dictionary and adds other protocols' info text
 * as it is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static CYBERA.PD32Protocol;

namespace CYBERA
{
    public sealed class Devices
    {
        private static Devices _instance = null;
        /// <summary>
        /// Public and changed without locking, so callers see and may change the list directly.
        /// </summary>
        public List<Device> devices = new List<Device>();
        
        public static Devices Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Devices();
                }
                return _instance;
            }
        }
            
        private Devices()
        {
        }

        public void Clear()
        {
            devices.Clear();
        }
        /// <summary>
        /// No duplicate check: adding the same port and address twice leaves two entries, and later
        /// lookups reach only the first.
        /// </summary>
        public void AddDevice(string comPort, byte Address, PROTOCOL prot, string devName, ushort devState, uint akfId = 0, DEVICE_TYPE devType = DEVICE_TYPE.DEV_TYPE_UNUSED)
        {
            Device d = new Device(comPort, Address, prot, devName, devState, akfId, devType);
            devices.Add(d);
        }

        /// <summary>
        /// Unlike the other setters it does not stop at the first match, so duplicate entries all
        /// get the ID.
        /// </summary>
        public void SetPd32ID(string comPort, byte Address, uint id)
        {
            for (int i = 0; i < devices.Count; i++)
            {
                if ((devices[i].port == comPort) && (devices[i].adr == Address))
                {
                    devices[i].pd32ID = id;
                }
            }
        }

        /// <summary>
        /// For PD32 text containing '=', colons are removed and NUL bytes become line ends, then
        /// each key=value line goes into infoDict and is appended to info; "FW=1.2\0HW=3" yields
        /// FW→1.2 and HW→3 and adds "FW=1.2\nHW=3\n\n". infoDict is cleared first but info keeps
        /// growing, and a repeated key makes Dictionary.Add throw.
        /// </summary>
        public void AddInfo(string comPort, byte Address, string info)
        {
            for (int i = 0; i < devices.Count; i++)
            {
                if ((devices[i].port == comPort) && (devices[i].adr == Address))
                {
                    if ((devices[i].protocolType == PROTOCOL.PD32) && info.Contains("="))       // PD32 info response as ASCII string
                    {
                        devices[i].infoDict.Clear();
                        info = info.Replace(":", "");
                        info = info.Replace('\0', '\n');
                        string[] result = info.Split('\n');
                        foreach (string s in result)
                        {
                            if (s.Contains("="))
                            {
                                string[] line = s.Split('=');
                                // Only the text between the first and second '=' is kept as the
                                // value, so "A=b=c" stores A→b.
                                devices[i].infoDict.Add(line[0], line[1]);
                                devices[i].info += s + "\n";
                            }
                        }
                        devices[i].info += "\n";
                    }
                    else                                                                        // other protocol info response as hex dump
                    {
                        devices[i].info += info;
                    }
                    return;
                }
            }
        }

        public void Connected(string comPort, byte Address, bool connected)
        {
            for (int i = 0; i < devices.Count; i++)
            {
                if ((devices[i].port == comPort) && (devices[i].adr == Address))
                {
                    devices[i].connected = connected;
                    return;
                }
            }
        }

        public Device GetDeviceInfo(string comPort, byte Address)
        {
            for (int i = 0; i < devices.Count; i++)
            {
                if ((devices[i].port == comPort) && (devices[i].adr == Address))
                {
                    return devices[i];
                }
            }

            // Null means no device with this port and address is registered.
            return null;
        }


    }

    public class Device
    {
        public string port { get; }
        public byte adr { get; }
        public PROTOCOL protocolType { get; }
        public string name { get; }
        public string desc { get; }
        public ushort state { get; }
        public string info { get; set; }
        public bool connected { get; set; }
        public uint akf { get; set; }
        public DEVICE_TYPE pd32DevType { get; set; }
        public uint pd32ID { get; set; }
        /// <summary>
        /// Filled only by AddInfo for PD32 devices, and rebuilt on every such call.
        /// </summary>
        public Dictionary<string, string> infoDict = new Dictionary<string, string>();

        public Device(string portName, byte Address, PROTOCOL prot, string devName, ushort devState, 
            uint akfId, DEVICE_TYPE devType)
        {
            port = portName;
            adr = Address;
            protocolType = prot;
            name = devName;
            state = devState;
            akf = akfId;
            pd32DevType = devType;
            // Address is written as two upper-case hex digits, so port COM3, address 10 and name X
            // give "COM3:0A:X".
            desc = port + ":" + adr.ToString("X02") + ":" + name;
        }
    }
}
