/*
 * Checks whether a supported version and edition are registered under the ConstStrings.QBsKey
 * registry keys, and kills the installer when none is. run first calls Initialize, which loads the
 * version range and excluded editions from QVT.txt (falling back to ConstStrings defaults) and the
 * installer path from a temp file. Next it calls CheckQBsKey, which opens the native and 6432
 * views into static fields that IsAvailableVersions and IsAvailableEditions read afterwards, so
 * this order must be kept. A pass needs a key in either view and a version subkey in the half-open
 * range. Under such a version it also needs an edition that is not excluded and whose Path value
 * names an existing file.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using NorviDex.Resources;

namespace NorviDex.Business.Config
{
    public class QBChecker
    {
        const char Splitter = ',';
        private static Microsoft.Win32.RegistryKey qbsKey = null;
        private static Microsoft.Win32.RegistryKey qbsKey6432 = null;
        /// <summary>
        /// A version counts when startVersion &lt;= v &lt; endVersion; with these defaults 19.5
        /// counts and 20 does not. Initialize may replace both values.
        /// </summary>
        static float startVersion = 15;
        static float endVersion = 20;
        /// <summary>
        /// Edition subkey names listed here are never accepted; CheckValueInValues matches them
        /// exactly and case-sensitively.
        /// </summary>
        static string[] unAvailableEdition = { Resources.ConstStrings.UnavailableEdition };
        /// <summary>
        /// Filled from the first line of the temp file in Initialize; KillInstaller derives the
        /// process name from it.
        /// </summary>
        static string installerPath = string.Empty;
        private static void Log(string log)
        {
            string logFilePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + ConstStrings.SlashMilania + ConstStrings.SlashQBPlugIn + ConstStrings.Slash + ConstStrings.Logs + ConstStrings.Slash + ConstStrings.InstallLog;
            FileStream fs = null;
            if (File.Exists(logFilePath))
            {
                fs = File.Open(logFilePath, FileMode.Append);
            }
            else
            {
                fs = File.Open(logFilePath, FileMode.OpenOrCreate);
            }
            StreamWriter sw = new StreamWriter(fs);
            sw.WriteLine(log);
            sw.Flush();
            sw.Close();
            fs.Close();
        }

        public static void run(bool verbose)
        {
            // A verbose run shows a start box before checking.
            if (verbose) MessageBox.Show("Version Check starting");
            // Any exception, such as a version subkey name that Single.Parse rejects, ends the
            // check silently with no message and no kill.
            try
            {
                bool result = false;
                Initialize();
                // The && chain stops at the first false, so the edition search runs only when a
                // key and an in-range version exist.
                if (CheckQBsKey() && IsAvailableVersions() && IsAvailableEditions())
                {
                    result = true;
                }
                if (!result)
                {
                    ShowMessage();
                    KillInstaller();
                }
            }
            catch (Exception )
            {
                // ignored
            }
        }

        /// <summary>
        /// The 64-bit view is searched only when nothing was found under the native key. The
        /// subResults array plus the break amount to "any version in range has a usable edition".
        /// </summary>
        private static bool IsAvailableEditions()
        {
            bool result = false;
            if (qbsKey != null)
            {
                string[] subKeyQbVersionArray = qbsKey.GetSubKeyNames();
                // Entries for skipped out-of-range versions stay false, and the first true entry
                // stops the loop.
                bool[] subResults = new bool[subKeyQbVersionArray.Length];
                for (int i = 0; i < subKeyQbVersionArray.Length; i++)
                {
                    float ver = Single.Parse(subKeyQbVersionArray[i], CultureInfo.InvariantCulture);
                    if (ver < startVersion || ver >= endVersion) continue;
                    // The version key is reopened by its full path from Registry.LocalMachine
                    // instead of through qbsKey; its subkeys are the edition names.
                    string[] editions = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Resources.ConstStrings.QBsKey + Resources.ConstStrings.Slash + subKeyQbVersionArray[i]).GetSubKeyNames();
                    subResults[i] = CheckEditions(editions, Resources.ConstStrings.QBsKey + Resources.ConstStrings.Slash + subKeyQbVersionArray[i]);
                    if (subResults[i])
                    {
                        break;
                    }
                }
                foreach (bool t in subResults)
                {
                    result |= t;
                }
            }
            // Only versions in range count, so the usable edition must be under a supported version.
            if (!result && qbsKey6432 != null)
            {
                string[] subKeyQbVersionArray = qbsKey6432.GetSubKeyNames();
                bool[] subResults = new bool[subKeyQbVersionArray.Length];
                for (int i = 0; i < subKeyQbVersionArray.Length; i++)
                {
                    float ver = Single.Parse(subKeyQbVersionArray[i], CultureInfo.InvariantCulture);
                    if (ver < startVersion || ver >= endVersion) continue;
                    // Same search as above in the 6432 view, using the QBsKey6432 path for both
                    // opening and CheckEditions.
                    string[] editions = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Resources.ConstStrings.QBsKey6432 + Resources.ConstStrings.Slash + subKeyQbVersionArray[i]).GetSubKeyNames();
                    subResults[i] = CheckEditions(editions, Resources.ConstStrings.QBsKey6432 + Resources.ConstStrings.Slash + subKeyQbVersionArray[i]);
                    if (subResults[i])
                    {
                        break;
                    }
                }
                foreach (bool t in subResults)
                {
                    result |= t;
                }
            }
            return result;
        }

        private static void KillInstaller()
        {
            // The process name is the file name of installerPath with ConstStrings.EXE removed,
            // and every process with that name is killed.
            Process[] processes = Process.GetProcessesByName(Path.GetFileName(installerPath).Replace(ConstStrings.EXE, string.Empty));
            foreach (Process process in processes)
            {
                process.Kill();
            }
        }

        private static void Initialize()
        {
            // Optional temp file whose first line is taken as the installer path.
            string path = Path.GetTempPath() + "QVTTemp.txt";
            
           try
            {
                 // Resolved against the current directory rather than the program's folder. When
                 // the file is absent, the current field values stay.
                 String qvtPath = Environment.CurrentDirectory + "\\QVT.txt";

                 if (File.Exists(qvtPath))
                 {
                     StreamReader streamReader = new StreamReader(qvtPath);
                     // The first line holds the start and end versions separated by a comma; for
                     // example, "16,21" sets startVersion to 16 and endVersion to 21.
                     string[] firstLine = streamReader.ReadLine().Split(Splitter);
                     // Versions are read with a decimal point whatever the culture; the split on
                     // commas also rules out decimal commas.
                     startVersion = Single.Parse(firstLine[0], CultureInfo.InvariantCulture);
                     endVersion = Single.Parse(firstLine[1], CultureInfo.InvariantCulture);
                     // The second line lists excluded editions separated by commas. Parts are not
                     // trimmed, so "A, B" stores " B" with its leading space, and that entry will
                     // not match an edition named B.
                     string[] unavailableEditions = streamReader.ReadLine().Split(Splitter);
                     unAvailableEdition = new string[unavailableEditions.Length];
                     unavailableEditions.CopyTo(unAvailableEdition, 0);
                     streamReader.Close();
                 }
             
             }
            catch
            {
                 // Any failure here, such as a missing second line, a missing field or an
                 // unparsable number, resets all three values to the ConstStrings defaults, even
                 // values already read.
                 startVersion = Single.Parse(ConstStrings.StartVersion);
                 endVersion = Single.Parse(ConstStrings.EndVersion);
                 unAvailableEdition = new string[] { ConstStrings.UnavailableEdition };
            }
            // Without this file installerPath stays empty.
            if (File.Exists(path))
            {
                StreamReader streamReader = new StreamReader(path);
                installerPath = streamReader.ReadLine();
                streamReader.Close();
            }


        }

        private static void ShowMessage()
        {
            MessageBox.Show(Resources.ConstStrings.NoSupportedQuickBooks,
                                    Resources.ConstStrings.MessageTitle,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Asterisk);
            Log("\t  --  " + Resources.ConstStrings.NoSupportedQuickBooks);
        }


        /// <summary>
        /// Opens both registry views and keeps them in static fields for the later checks; returns
        /// true when at least one of them exists.
        /// </summary>
        private static bool CheckQBsKey()
        {
            bool result = false;
            qbsKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Resources.ConstStrings.QBsKey);
            qbsKey6432 = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Resources.ConstStrings.QBsKey6432);

            if (qbsKey != null || qbsKey6432 != null)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Returns true as soon as one version subkey lies in the range. The 6432 view is searched
        /// only when the native view had none. With the defaults, subkeys 14.0 and 19.0 pass
        /// because of 19.0.
        /// </summary>
        private static bool IsAvailableVersions()
        {
            bool result = false;
            if (qbsKey != null)
            {
                string[] subVersions = qbsKey.GetSubKeyNames();

                foreach (string t in subVersions)
                {
                    float ver = Single.Parse(t, CultureInfo.InvariantCulture);
                    if (startVersion <= ver && ver < endVersion)
                    {
                        result = true;
                        break;
                    }
                }
            }
            if (!result && qbsKey6432 != null)
            {
                string[] subVersions6432 = qbsKey6432.GetSubKeyNames();
                foreach (string t in subVersions6432)
                {
                    float ver = Single.Parse(t, CultureInfo.InvariantCulture);
                    if (startVersion <= ver && ver < endVersion)
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// An edition counts when it is not excluded, its key has a value named ConstStrings.Path,
        /// and that value is the path of an existing file. The first such edition stops the loop,
        /// and the OR over editionResults makes the result mean "any edition counts".
        /// </summary>
        private static bool CheckEditions(string[] editions, string versionKeyPath)
        {
            bool result = false;
            bool[] editionResults = new bool[editions.Length];
            for (int i = 0; i < editions.Length; i++)
            {
                if (CheckValueInValues(editions[i], unAvailableEdition))
                {
                    editionResults[i] = false;
                    continue;
                }
                else
                {
                    Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(versionKeyPath + Resources.ConstStrings.Slash + editions[i]);
                    // Value names are compared exactly, so a Path value with different casing is
                    // not found.
                    if (CheckValueInValues(Resources.ConstStrings.Path, key.GetValueNames()))
                    {
                        if (!File.Exists(key.GetValue(Resources.ConstStrings.Path).ToString()))
                        {
                            editionResults[i] = false;
                            continue;
                        }
                        else
                        {
                            editionResults[i] = true;
                            break;
                        }
                    }
                    else
                    {
                        editionResults[i] = false;
                        continue;
                    }
                }
            }
            foreach (bool t in editionResults)
            {
                result |= t;
            }
            return result;
        }

        /// <summary>
        /// Exact, case-sensitive comparison; an empty array gives false.
        /// </summary>
        private static bool CheckValueInValues(string stringValue, string[] strings)
        {
            bool result = false;
            for (int i = 0; i < strings.Length; i++)
            {
                if (strings[i] == stringValue)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
    }
}
