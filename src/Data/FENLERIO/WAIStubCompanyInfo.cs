/*
 * Holds a company's name and login copied from the SOAP company record, either singly through the
 * constructor or in bulk through FromSoapArray, which keeps the input order and builds one new
 * object per entry.
 */
using NorviDex.Common;

namespace NorviDex.Data.FENLERIO
{
    public class WAIStubCompanyInfo
    {
        private string name;
        private string login;
        public string Login
        {
            get { return login; }
            set { login = value; }
        }
        
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public override string ToString()
        {
            // Name first, then the shared Line separator, then the login.
            return name + Resources.ConstStrings.Line + login; 
        }
        
        public WAIStubCompanyInfo()
        {
            
        }

        public WAIStubCompanyInfo(SoapCompanyInfo info)
        {
            this.Name = info.name;
            this.Login = info.login;
        }

        public static WAIStubCompanyInfo[] FromSoapArray(SoapCompanyInfo[] infos)
        {
            // Empty input returns a zero-length array; a null array or a null element throws
            // NullReferenceException, which GetCompanyInfos catches.
            WAIStubCompanyInfo[] result = new WAIStubCompanyInfo[0];
            if (infos.Length == 0)
            {
                return result;
            }
            result = new WAIStubCompanyInfo[infos.Length];
            for (int i = 0; i < infos.Length; i++)
            {
                result[i] = new WAIStubCompanyInfo();
                result[i].Login = infos[i].login;
                result[i].Name = infos[i].name;
            }            

            return result;
        }
    }
}
