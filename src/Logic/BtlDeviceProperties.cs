/*
 * Maps a firmware device ID to the settings used when flashing it and checks whether a device may
 * change ID after flashing. GetDeviceInfo returns the table entry or, for unknown IDs, a generic
 * MBTL01 entry at 9600 baud. CheckDeviceId groups IDs by the base firmware they derive from, one
 * level deep, and allows a change only inside that group. The table is static and shared by every
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYBERA
{
    public class BtlDeviceProperties
    {
        /// <summary>
        /// Plain holder of one device's flash settings; every field is public and settable.
        /// </summary>
        public class BtlDeviceProp
        {
            public string deviceName;
            /// <summary>
            /// Several IDs share one hex base name, e.g. 138, 146 and 161 all use "SP1034".
            /// </summary>
            public string hexFileBaseName;
            public int baseFwId;        // device ID of the base FW this FW is based on (0 = own base FW)
            public int baudrate;
            /// <summary>
            /// delete, btlStartParNr, pageSave and paraPageSave are stored as given; in the table
            /// only 187 and 188 have nonzero pageSave and paraPageSave, and they are also the only
            /// entries with btlStartParNr 0.
            /// </summary>
            public bool delete;
            public int btlStartParNr;
            public uint pageSave;
            public uint paraPageSave;
            /// <summary>
            /// Arguments follow the field order: name, hex base name, base ID, baud rate, delete,
            /// start parameter, page save, parameter page save.
            /// </summary>
            public BtlDeviceProp(string d, string h, int id, int b, bool del, int f, uint ps, uint pps)
            {
                deviceName = d;
                hexFileBaseName = h;
                baseFwId = id;
                baudrate = b;
                delete = del;
                btlStartParNr = f;
                pageSave = ps;
                paraPageSave = pps;
            }
        }

        // table with devices dependent properties
        static Dictionary<int, BtlDeviceProp> btlDeviceList = new Dictionary<int, BtlDeviceProp>
        {
            {128, new BtlDeviceProp ("GTSAL",        "GTS_AL",        0,   115200,  true, 99, 0, 0) },
            {131, new BtlDeviceProp ("SP01065",      "SP01065",       0,   9600,    false, 99, 0, 0) },
            {138, new BtlDeviceProp ("SP01034",      "SP1034",        0,   9600,    false, 99, 0, 0) },
            {146, new BtlDeviceProp ("SP1034-4Q-60V","SP1034",        0,   9600,    false, 99, 0, 0) },
            {152, new BtlDeviceProp ("SP01065",      "SP01065",       131, 9600,    false, 99, 0, 0) },
            {156, new BtlDeviceProp ("SP01050",      "SP01050",       0,   115200,  false, 199, 0, 0) },
            {158, new BtlDeviceProp ("SP01061",      "SP1061",        0,   9600,    false, 99, 0, 0) },
            {159, new BtlDeviceProp ("SP01058D2",    "SP01058D2",     0,   115200,  true, 199, 0, 0) },
            {160, new BtlDeviceProp ("SP01058D1",    "SP01058D1",     0,   115200,  true, 199, 0, 0) },
            {161, new BtlDeviceProp ("SP01034_0001", "SP1034",        138, 9600,    false, 99, 0, 0) },
            {162, new BtlDeviceProp ("SP01034_0002", "SP1034",        138, 9600,    false, 99, 0, 0) },
            {163, new BtlDeviceProp ("SP01034_0003", "SP1034",        138, 9600,    false, 99, 0, 0) },
            {164, new BtlDeviceProp ("SP01034_0004", "SP1034",        138, 9600,    false, 99, 0, 0) },
            {165, new BtlDeviceProp ("SP01034_0005", "SP1034",        138, 9600,    false, 99, 0, 0) },
            {166, new BtlDeviceProp ("SP01034_0006", "SP1034",        138, 9600,    false, 99, 0, 0) },
            {167, new BtlDeviceProp ("SP01074",      "SP01074",       0,   9600,    false, 99, 0, 0) },
            {168, new BtlDeviceProp ("SP01034-K",    "SP1034",        0,   9600,    false, 99, 0, 0) },
            {169, new BtlDeviceProp ("SP01078",      "SP1078",        0,   115200,  true, 99, 0, 0) },
            {170, new BtlDeviceProp ("SP01075",      "SP01075",       0,   115200,  true, 199, 0, 0) },
            {171, new BtlDeviceProp ("SP01076",      "SP01076",       0,   9600,    false, 99, 0, 0) },
            {173, new BtlDeviceProp ("SP01086",      "SP1086",        0,   115200,  true, 99, 0, 0) },
            {174, new BtlDeviceProp ("SP01087",      "SP01087",       0,   115200,  true, 99, 0, 0) },
            {176, new BtlDeviceProp ("SP01107",      "SP1107",        0,   115200,  false, 99, 0, 0) },
            {177, new BtlDeviceProp ("SP01108",      "SP1107",        176, 9600,    false, 99, 0, 0) },
            {179, new BtlDeviceProp ("SP1034-0009",  "SP1034",        0,   9600,    false, 99, 0, 0) },
            {180, new BtlDeviceProp ("SP01117",      "SP1117",        0,   115200,  true, 99, 0, 0) },
            {181, new BtlDeviceProp ("SP01034-M01G", "SP01034-K",     168, 9600,    false, 99, 0, 0) },
            {182, new BtlDeviceProp ("SP01119",      "SP01119",       0,   115200,  false, 99, 0, 0) },
            {183, new BtlDeviceProp ("SP01118",      "SP01118",       0,   115200,  true, 99, 0, 0) },
            {184, new BtlDeviceProp ("SP01118-0002", "SP01118",       183, 115200,  true, 99, 0, 0) },
            {185, new BtlDeviceProp ("SP01034-H02G", "SP01034-K",     168, 9600,    false, 99, 0, 0) },
            {186, new BtlDeviceProp ("SP01118-0003", "SP01118",       183, 115200,  true, 99, 0, 0) },
            {187, new BtlDeviceProp ("SP01138",      "SP01138",       0,   115200,  false, 0, 43008, 41984) },
            {188, new BtlDeviceProp ("SP01150",      "SP01150",       0,   115200,  false, 0, 43008, 41984) },
            {189, new BtlDeviceProp ("SP01118-0004", "SP01118",       183, 115200,  true, 99, 0, 0) },
            {191, new BtlDeviceProp ("SP01162",      "SP01162",       0,   115200,  true, 99, 0, 0) },
            {192, new BtlDeviceProp ("SP01075-a",    "SP01075-a",     0,   115200,  true, 199, 0, 0) },
            {193, new BtlDeviceProp ("SP01136",      "SP01136",       0,   115200,  true, 99, 0, 0) },
            {196, new BtlDeviceProp ("PM01205",      "SP01074",       0,   9600,    false, 99, 0, 0) },
            {203, new BtlDeviceProp ("SP01087-W",    "SP01087",       0,   115200,  true, 99, 0, 0) },
            {204, new BtlDeviceProp ("SP01218-W",    "SP1117",        0,   115200,  true, 99, 0, 0) },
            {250, new BtlDeviceProp ("SP01074",      "SP01074",       0,   9600,    false, 99, 0, 0) },
            {251, new BtlDeviceProp ("SP01075-b",    "SP01075",       170, 115200,  true, 199, 0, 0) },
        };
        /// <summary>
        /// Holds no state; the table is static, so all instances read the same data.
        /// </summary>
        public BtlDeviceProperties()
        {
        }

        /// <summary>
        /// An unknown ID gets a new fallback object on each call, with base ID 0, 9600 baud and all
        /// other numbers 0.
        /// </summary>
        public BtlDeviceProp GetDeviceInfo(int devId)
        {
            if (btlDeviceList.ContainsKey(devId))
            {
                return btlDeviceList[devId];
            }
            else
            {
                return new BtlDeviceProp("MBTL01", "MBTL01", 0, 9600, false, 0, 0, 0);
            }
        }

        // check for acceptable Device ID change
        public bool CheckDeviceId(int oldId, int newId)
        {
            // Finds the base firmware of oldId (itself when its baseFwId is 0) and accepts the
            // base plus every entry whose baseFwId names it. Example: oldId 161 has base 138, so
            // 138 and 161 to 166 are accepted and newId 165 passes; oldId 138 with newId 146
            // fails, because 146 has baseFwId 0. An unknown oldId maps to itself, so only the same
            // ID passes.
            Serilog.Log.Debug(string.Format("check device ID change: {0} -> {1}", oldId, newId));
            List<int> acceptableIdChange = new List<int>();
            int parentId = GetDeviceInfo(oldId).baseFwId;
            if (parentId == 0)                                  // get parent device (with can re-flash and base FW on it)
                parentId = oldId;
            // The base itself is always acceptable, so moving from a derived firmware back to its
            // base is allowed.
            acceptableIdChange.Add(parentId);
            foreach (KeyValuePair<int, BtlDeviceProp> entry in btlDeviceList)
            {
                if (entry.Value.baseFwId == parentId)           // get all dependend devices (with fw based on this one)
                {
                    acceptableIdChange.Add(entry.Key);
                }
            }
            // Only one level is followed: IDs derived from a derived firmware would not be
            // reached, though no table entry names such a chain.
            return (acceptableIdChange.Contains(newId));        // check for new found ID to be within the acceptable range
        }
    }
}
