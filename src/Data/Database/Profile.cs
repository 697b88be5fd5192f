using System;
using NorviDex.Common;

namespace NorviDex.Data.Database
{
    /// <summary>
    /// The login of one sync profile: the setting row that Setter saved for a company file and the
    /// service company it syncs with.
    /// </summary>
    public class Profile
    {
        private Setter setter;

        public string Login
        {
            get { return setter.Email; }
        }

        public string Password
        {
            get { return setter.Password; }
        }

        private Profile(Setter setter)
        {
            this.setter = setter;
        }

        /// <summary>
        /// Returns null when no profile of the company file syncs with that service company.
        /// </summary>
        public static Profile findProfileByQbFilePathAndMilaniaCompanyName(string qbFilePath, string milaniaCompanyName)
        {
            Setter setter = new Setter(qbFilePath);
            if (setter.MilaniaCompany != milaniaCompanyName)
            {
                return null;
            }
            return new Profile(setter);
        }

        /// <summary>
        /// Describes the profile for the session log; the password is left out.
        /// </summary>
        public string getInfo()
        {
            return "Profile: company file " + setter.CompanyPath + ", QuickBooks company " + setter.QBCompany
                + ", company " + setter.MilaniaCompany + ", login " + setter.Email;
        }

        /// <summary>
        /// Saves the profile again, so that its password is stored only in its encoded form.
        /// </summary>
        public void protectProfilePassword()
        {
            setter.SaveSetting();
        }
    }
}
