/*
 * Holds one parameter's type tag, index and address, typed value with min and max limits, display
 * data and flags. Clone returns a shallow copy.
 */
using System;
using System.Collections.Generic;

namespace CYBERA
{
    public class ParSet : ICloneable
    {
        public DType DataType = DType.U32;

        public int ParIdx;
        public int ParAddr;
        public string ValueString = "";

        public CElement ControlElement;

        public string Name = "";
        public string Unit = "";

        public uint ValueU32;
        public int ValueI32;
        public float ValueF32;
        public bool ValueBool;
        public uint ValueEnum;
        public List<uint> EnumValues = new List<uint>();

        public uint MinValueU32;
        public int MinValueI32;
        public float MinValueF32;

        public uint MaxValueU32;
        public int MaxValueI32;
        public float MaxValueF32;

        public ushort AccessRights;

        public int DecimalDigits;

        public bool DefaultImport;
        public bool SaveToNVM;
        public object Clone()
        {
            // MemberwiseClone copies field values only, so the clone shares the same EnumValues
            // list and ControlElement object with the original; changing either one through the
            // copy affects both.
            return (ParSet)this.MemberwiseClone();
        }
    }
}
