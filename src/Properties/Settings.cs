/*
 * One shared instance that gives the store's connection string. It reads
 * SystemProperties.DataSource on every access rather than keeping a copy.
 */
using NorviDex.Common;

namespace NorviDex.Properties
{
    /// <summary>
    /// Application settings the generated table adapters read.
    /// </summary>
    internal sealed class Settings
    {
        private static readonly Settings defaultInstance = new Settings();

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        public string ConnectionString
        {
            get { return SystemProperties.DataSource; }
        }
    }
}
