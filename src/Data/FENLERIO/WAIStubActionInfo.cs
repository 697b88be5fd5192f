/*
 * Wraps the SOAP action-info record (a type name, a count and a flag saying whether the count was
 * supplied) in a plain class, either one at a time through the copying constructor or a whole
 * array at once through FromSoapArray.
 */
using System;

namespace NorviDex.Data.FENLERIO
{
    public class WAIStubActionInfo
    {
        private int countField; private bool countFieldSpecified; private string typeField;
        public int Count { get { return countField; } set { countField = value; } } 
        public bool CountSpecified { get { return countFieldSpecified; } set { countFieldSpecified = value; } } 
        public string Type { get { return typeField; } set { typeField = value; } }

        public override string ToString()
        {
            // Joins the type and count with the shared Line string, so a null type gives just the
            // separator followed by the number.
            return typeField + Resources.ConstStrings.Line + countField.ToString();
        }
        
        public WAIStubActionInfo()
        {
            
        }

        public WAIStubActionInfo(SoapActionInfo info)
        {
            this.Count = info.count;
            this.CountSpecified = info.countSpecified;
            this.Type = info.type;
        }

        public static WAIStubActionInfo[] FromSoapArray(SoapActionInfo[] infos)
        {
            WAIStubActionInfo[] result = new WAIStubActionInfo[0];
            // A null array throws here; an empty one gives a new zero-length array.
            if (infos.Length == 0)
            {
                return result;
            }
            result = new WAIStubActionInfo[infos.Length];
            for (int i = 0; i < infos.Length; i++)
            {
                result[i] = new WAIStubActionInfo();
                result[i].Count = infos[i].count;
                result[i].CountSpecified = infos[i].countSpecified;
                result[i].typeField = infos[i].type;
            }

            return result;
        }
    }
}
