/*
 * Turns a parameter's typed value into display text, choosing the field by DataType. Floats use a
 * fixed decimal count, enums are looked up in a string list, and times in seconds are formatted as
 * hours, minutes and seconds. The ParSet overload copies value fields into a temporary Parameter
 * and reuses the same logic.
 */
using System.Collections.Generic;
using System.Globalization;

namespace CYBERA
{
    static class ValueConversion
    {
        public static string F32ToString(float ValueF32, int DecimalDigits)
        {
            // A new NumberFormatInfo has invariant settings, so the separator is always "." and
            // only the decimal count changes. For example, 3.14159 with 2 decimals gives "3.14".
            NumberFormatInfo nfi = new NumberFormatInfo { NumberDecimalDigits = DecimalDigits };  // # of decimals
            return string.Format(nfi, "{0:F}", ValueF32);
        }

        public static string ParameterToString(Parameter Para, List<string> EnumStrings, out uint enumIdx)
        {
            string s = "?";
            enumIdx = 0;
            switch (Para.parData.DataType)
            {
                case DType.U32:
                    s = Para.parData.ValueU32.ToString();
                    break;
                case DType.I32:
                    s = Para.parData.ValueI32.ToString();
                    break;
                case DType.F32:
                    s = F32ToString(Para.parData.ValueF32, Para.parData.DecimalDigits);
                    break;
                case DType.String:
                    s = Para.parData.ValueString;
                    break;
                case DType.Bool:
                    s = Para.parData.ValueBool.ToString();
                    break;
                case DType.Enum:
                    // An index beyond the list leaves the result at "?" with enumIdx 0.
                    if (Para.parData.ValueEnum < EnumStrings.Count)
                    {
                        s = EnumStrings[(int)Para.parData.ValueEnum];
                        enumIdx = Para.parData.ValueEnum;
                    }
                    break;
                // ValueU32 is taken as seconds. For example, 3725 gives 1 hour, 2 minutes and 5
                // seconds, shown as "1h 02m 05s".
                case DType.Time:
                    uint t = Para.parData.ValueU32;
                    uint hh = t / 3600;
                    t = t % 3600;
                    uint mm = t / 60;
                    t = t % 60;
                    s = string.Format("{0}h {1,2:00}m {2,2:00}s", hh, mm, t);
                    break;
                case DType.GroupHeadline:
                    s = "";
                    break;
                default:
                    break;
            }
            return s;
        }

        /// <summary>
        /// The nested initializer fills the parData object the Parameter already holds instead of
        /// creating one. Only the value fields and DecimalDigits are copied, which is everything
        /// the conversion reads.
        /// </summary>
        public static string ParameterToString(ParSet pset, List<string> EnumStrings, out uint enumIdx)
        {
            return ParameterToString(new Parameter
            {
                parData =
                        {
                            DataType = pset.DataType,
                            ValueU32 = pset.ValueU32,
                            ValueI32 = pset.ValueI32,
                            ValueF32 = pset.ValueF32,
                            ValueString = pset.ValueString,
                            ValueBool = pset.ValueBool,
                            ValueEnum = pset.ValueEnum,
                            DecimalDigits = pset.DecimalDigits
                        }
            }, EnumStrings, out enumIdx);
        }

    }
}
