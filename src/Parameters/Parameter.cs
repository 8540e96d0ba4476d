/*
 * Describes one parameter with a common ParSet part, a PD16/PD32 part and per-view state such as
 * permissions, focus and the last shown text. Clone gives the copy its own parts and lists, so
 * editing a copy does not change the original. GenParameterSet groups the parameters read from one
 * parameter file with that file's data.
 */
using System;
using System.Collections.Generic;

namespace CYBERA
{
    // one parameter of a device panel or parameter set: the common ParSet and the PD16/PD32 part
    public class Parameter : ICloneable
    {
        public class PD16_32Data
        {
            public ushort akfFlags;
            public uint digits;
            public string help = "";
            public int id;
            public PD16Protocol.PD16 mode;
            public int parMod;
            public List<PD16EnumEntry> pd16Enums = new List<PD16EnumEntry>();
            public int position;
            public bool saveToAPF;
            public uint tmpHighWord;

            /// <summary>
            /// MemberwiseClone copies the value fields and the help reference, which is safe to
            /// share because strings are immutable. The enum list is then rebuilt so that adding or
            /// removing entries on the copy leaves the original alone. The PD16EnumEntry objects
            /// themselves stay shared.
            /// </summary>
            public PD16_32Data Copy()
            {
                PD16_32Data c = (PD16_32Data)MemberwiseClone();
                c.pd16Enums = new List<PD16EnumEntry>(pd16Enums);
                return c;
            }
        }

        public ParSet parData = new ParSet();
        public PD16_32Data parPD16_32 = new PD16_32Data();
        public int grpSelectionIdx;
        public bool viewPermission;
        public bool writePermission;
        public FocusState ControlIsFocused;
        public bool CyclicUpdate;
        public string LastText = "";

        public object Clone()
        {
            // The shallow clone covers the bools, focus state and LastText. parData and parPD16_32
            // are then replaced, and EnumValues gets a fresh list after ParSet.Clone, so the copy
            // never shares that list with the original.
            Parameter p = (Parameter)MemberwiseClone();
            p.parData = (ParSet)parData.Clone();
            p.parData.EnumValues = new List<uint>(parData.EnumValues);
            p.parPD16_32 = parPD16_32.Copy();
            return p;
        }
    }

    // enum entry of a PD16/PD32 parameter, bound to combo boxes (DisplayMember enumStr, ValueMember enumIdx)
    public class PD16EnumEntry
    {
        /// <summary>
        /// These are properties, not fields, because WinForms binding resolves DisplayMember and
        /// ValueMember only through public properties.
        /// </summary>
        public long enumIdx { get; set; }
        public string enumStr { get; set; }

        public PD16EnumEntry(long idx, string str)
        {
            enumIdx = idx;
            enumStr = str;
        }
    }

    // a parameter file (.mps / .apf) read for offline editing
    public class GenParameterSet
    {
        /// <summary>
        /// An empty array keeps parameter non-null before a file has been read.
        /// </summary>
        public Parameter[] parameter = new Parameter[0];
        public XmlParamData paramFile = new XmlParamData();
        public ParamType paramType;
        public List<string> enumStrings = new List<string>();
    }
}
