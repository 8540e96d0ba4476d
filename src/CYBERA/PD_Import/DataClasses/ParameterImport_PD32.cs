/*
 * Holds one parameter as paired fields, a dev copy and an imp copy of each attribute, next to a
 * single comparison state, so that callers can compare the two sides field by field.
 */
using System.Collections.Generic;

namespace CYBERA
{
    public class ParameterImport_PD32
    {
        public ParImpCompare parImpCompState;
        public int devParId;
        public int devParMod;
        public int devParAdr;
        public int impParId;
        public int impParMod;
        public int impParAdr;
        public int devParDigits;
        public int impParDigits;
        public DType devDataType;
        public DType impDataType;
        public ushort devAccessRights;
        public ushort impAccessRights;
        public bool devDefaultImport;
        public bool impDefaultImport;
        public bool devGrpHeader;
        public bool impGrpHeader;

        /// <summary>
        /// The strings start empty rather than null.
        /// </summary>
        public string devParValue = "";
        public string impParValue = "";
        public string devParName = "";
        public string impParName = "";

        /// <summary>
        /// Has no imp counterpart and no initializer, so it stays null until it is assigned.
        /// </summary>
        public List<PD16EnumEntry> devEnums ;
    
    
    }
}
