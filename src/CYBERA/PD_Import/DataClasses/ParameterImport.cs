using System.Collections.Generic;

namespace CYBERA
{
    // compare entry of the TALMERO parameter set import (device and file side)
    public class ParameterImport
    {
        public ParImpCompare parImpCompState;
        public int devParAdr;
        public int impParAdr;
        public string devParValue = "";
        public string impParValue = "";
        public string devParName = "";
        public string impParName = "";
        public DType devDataType;
        public DType impDataType;
        public ushort devAccessRights;
        public ushort impAccessRights;
        public bool devDefaultImport;
        public bool impDefaultImport;
        public bool devGrpHeader;
        public bool impGrpHeader;
    }

    // one side of a parameter compare entry
    public class ParameterImportData
    {
        public bool grpHeader;
        public int address;
        public string name = "";
        public string value = "";
        public DType dataType;
        public ushort accessRights;
        public bool defaultImport;
        public uint enumIdx;
    }

    // compare entry of two parameter files: left and right side
    public class ParameterCompareData
    {
        public ParImpCompare parImpCompState;
        public ParameterImportData[] parData = new ParameterImportData[2];
    }
}
