/*
 * Holds one parameter twice, as paired dev and imp fields for name, value, address, digits, data
 * type, access rights and flags, so the two sides can be compared.
 */
using System.Collections.Generic;

namespace CYBERA
{
    public class ParameterImport_PD16
    {
        public ParImpCompare parImpCompState;
        public int devParIdx;
        /// <summary>
        /// The string fields start empty rather than null.
        /// </summary>
        public string devParValue = "";
        public string impParValue = "";
        public string devParName = "";
        public string impParName = "";
        public int devParAdr;
        public int impParAdr;
        public int devParDigits;
        public int impParDigits;
        public PD16Protocol.PD16 pd16Mode;
        public DType devDataType;
        public DType impDataType;
        public ushort devAccessRights;
        public ushort impAccessRights;
        public bool devDefaultImport;
        public bool impDefaultImport;
        public bool devGrpHeader;
        public bool impGrpHeader;
        /// <summary>
        /// Only the dev side has an enum list, and it stays null until assigned.
        /// </summary>
        public List<PD16EnumEntry> devEnums;
    }
}
