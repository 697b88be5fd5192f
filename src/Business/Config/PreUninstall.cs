/*
 * Runs as a step before uninstalling, and goes on only when given exactly the expected argument
 * count with an uninstall switch; otherwise it exits quietly. GetRunningComponent collects the
 * names of component processes still running, and CheckRunningProcess may kill a lone listener
 * instead of reporting it. If any name is collected, ShowMessage tells the user what to close and
 * KillUninstaller ends the uninstaller. If none is collected, the install-history registry tree
 * and the plugin log folder are removed. Main swallows every exception, so a failure anywhere ends
 * the run without a message.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using NorviDex.Resources;
using Microsoft.Win32;

namespace NorviDex.Business.Config
{
    class PreUninstall
    {
        /// <summary>
        /// Windows line break used to build the multi-line message box text, which Log also writes
        /// to the file.
        /// </summary>
        private const string ENTER = "\r\n";
        private const string MessageHeaderSingle = "The following component of Milania Sync for QuickBooks is running: " + ENTER + ENTER;
        private const string MessageHeaderMultiple = "The following components of Milania Sync for QuickBooks are running: " + ENTER + ENTER;
        private const string MessageTail = ENTER + "The uninstaller will be stopped." + ENTER;
        private const string CloseQuickBooksOnly = "Please close QuickBooks and try uninstaller again.";
        private const string CloseDashBoardOnly = "Please close Dashboard and try uninstaller again.";
        private const string CloseQuickBooksAndDashBoard = "Please close QuickBooks and Dashboard,  try uninstaller again.";

        /// <summary>
        /// Appends one line to the install log under the roaming application data folder, opening
        /// with Append when the file exists and OpenOrCreate otherwise. File.Open throws when the
        /// Logs folder itself is missing, and that exception reaches Main's catch.
        /// </summary>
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

        private static void Main(string[] args)
        {
            try
            {
                // Args.Length, cast to int, is the required argument count. Any other count,
                // larger or smaller, exits with code 0 before anything is checked or removed.
                if ((int)Args.Length != args.Length)
                {
                    Environment.Exit(0);
                }
                // Case and surrounding whitespace are ignored. The argument at index
                // Args.Uninstall must match one of the two switch constants, and anything else
                // exits with code 0.
                if (args[(int)Args.Uninstall].ToLower().Trim() != ConstStrings.UninstallSlashSwitch
                    && args[(int)Args.Uninstall].ToLower().Trim() != ConstStrings.UninstallDashSwitch)
                {
                    Environment.Exit(0);
                }

                ArrayList components = GetRunningComponent();

                // The message is shown before the kill, so the uninstaller keeps running until the
                // user presses OK. Nothing is removed on this path.
                if (components.Count > 0)
                {
                    ShowMessage(components);
                    KillUninstaller();
                }
                else
                {
                    // OpenSubKey returns null for a missing key and DeleteSubKeyTree throws on
                    // one, so the tree is deleted only when it is present.
                    if (Registry.LocalMachine.OpenSubKey(ConstStrings.InstallHistoryKey) != null)
                    {
                        Registry.LocalMachine.DeleteSubKeyTree(ConstStrings.InstallHistoryKey);
                    }
                    RemoveTempFiles();
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Kills every process named ConstStrings.UninstallerProcess without waiting for it to
        /// exit; with no match nothing happens.
        /// </summary>
        private static void KillUninstaller()
        {
            Process[] processes = Process.GetProcessesByName(ConstStrings.UninstallerProcess);
            if (processes.Length != 0)
            {
                foreach (Process t in processes)
                {
                    t.Kill();
                }
            }
        }

        /// <summary>
        /// Builds the message from a header (singular or plural by count), one running name per
        /// line, a tail, and a closing instruction chosen by JudgeComponents.
        /// </summary>
        private static void ShowMessage(ArrayList nameList)
        {
            var sb = new StringBuilder();

            if (1 == nameList.Count)
            {
                sb.Append(MessageHeaderSingle);
            }
            else
            {
                sb.Append(MessageHeaderMultiple);
            }

            // Each entry is the process name that was passed to GetProcessesByName, one per line.
            foreach (string name in nameList)
            {
                sb.Append(name + ENTER);
            }

            sb.Append(MessageTail);

            switch (JudgeComponents(nameList))
            {
                case CloseMessage.Dashboard:
                    sb.Append(CloseDashBoardOnly);
                    break;
                case CloseMessage.QuickBooks:
                    sb.Append(CloseQuickBooksOnly);
                    break;
                case CloseMessage.QuickBooksAndDashboard:
                    sb.Append(CloseQuickBooksAndDashBoard);
                    break;
                // JudgeComponents only returns the three handled values, so this branch is never
                // reached today.
                default:
                    sb.Append(CloseQuickBooksAndDashBoard);
                    break;
            }
            // Show blocks until the user presses OK; the same text is then logged with a
            // tab-and-dash prefix.
            MessageBox.Show(sb.ToString(),
                ConstStrings.Title,
                MessageBoxButtons.OK,
                MessageBoxIcon.Asterisk);

            Log("\t  --  " + sb);
        }

        /// <summary>
        /// Chooses the closing instruction by whether the dashboard is running. A single name gives
        /// Dashboard when it is the dashboard and QuickBooks otherwise. Several names give
        /// QuickBooksAndDashboard when any of them is the dashboard and QuickBooks otherwise. Case
        /// is ignored on both sides. For example, [dashboard] gives Dashboard, [export] gives
        /// QuickBooks, and [export, dashboard] gives QuickBooksAndDashboard.
        /// </summary>
        private static CloseMessage JudgeComponents(ArrayList nameList)
        {
            CloseMessage c = CloseMessage.QuickBooks;
            if (nameList.Count == 1)
            {
                if (((string)nameList[0]).ToLower() == ConstStrings.MilaniaDashBoard.ToLower())
                {
                    c = CloseMessage.Dashboard;
                }
            }
            else
            {
                foreach (object t in nameList)
                {
                    if (((string)t).ToLower() == ConstStrings.MilaniaDashBoard.ToLower())
                    {
                        c = CloseMessage.QuickBooksAndDashboard;
                        break;
                    }
                }
            }
            return c;
        }
        
        /// <summary>
        /// Checks the eleven component names in a fixed order, which is also the order in which
        /// they are listed in the message; the dashboard is checked last.
        /// </summary>
        private static ArrayList GetRunningComponent()
        {
            var runningComponentsName = new ArrayList();

            CheckRunningProcess(ConstStrings.MilaniaAbout, ref runningComponentsName);
            CheckRunningProcess(ConstStrings.MilaniaExport, ref runningComponentsName);
            CheckRunningProcess(ConstStrings.MilaniaHistory, ref runningComponentsName);
            CheckRunningProcess(ConstStrings.MilaniaImport, ref runningComponentsName);
            CheckRunningProcess(ConstStrings.MilaniaListener, ref runningComponentsName);
            CheckRunningProcess(ConstStrings.MilaniaProxy, ref runningComponentsName);
            CheckRunningProcess(ConstStrings.MilaniaReader, ref runningComponentsName);
            CheckRunningProcess(ConstStrings.MilaniaSetting, ref runningComponentsName);
            CheckRunningProcess(ConstStrings.MilaniaSync, ref runningComponentsName);
            CheckRunningProcess(ConstStrings.MilaniaWriter, ref runningComponentsName);
            CheckRunningProcess(ConstStrings.MilaniaDashBoard, ref runningComponentsName);

            return runningComponentsName;
        }

        /// <summary>
        /// A name is added once, however many instances are running. The listener is handled apart.
        /// When no process named ConstStrings.QBW32 is running, every listener instance is killed
        /// and not reported, so the listener alone never stops the uninstall. When that process
        /// runs, the listener is reported like the others.
        /// </summary>
        private static void CheckRunningProcess(string name, ref ArrayList list)
        {
            Process[] processes = Process.GetProcessesByName(name);
            if (processes.Length != 0)
            {
                if (name != ConstStrings.MilaniaListener)
                {
                    list.Add(name);
                }
                else
                {
                    if (!CheckProcessExisting(ConstStrings.QBW32))
                    {
                        foreach (Process t in processes)
                        {
                            t.Kill();
                        }
                    }
                    else
                    {
                        list.Add(name);
                    }
                }
            }
        }

        /// <summary>
        /// True when at least one process with that name exists.
        /// </summary>
        private static bool CheckProcessExisting(string name)
        {
            bool result = false;
            Process[] processes = Process.GetProcessesByName(name);
            if (processes.Length != 0)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Deletes the top-level files of the plugin log folder, then the folder itself.
        /// Directory.Delete without the recursive flag throws if a subfolder remains, and Main
        /// swallows that exception.
        /// </summary>
        private static void RemoveTempFiles()
        {
            if (Directory.Exists(ConstStrings.PluginLogs))
            {
                var dir = new DirectoryInfo(ConstStrings.PluginLogs);
                foreach (FileInfo f in dir.GetFiles())
                {
                    File.Delete(f.FullName);
                }
                Directory.Delete(ConstStrings.PluginLogs);
            }
        }
    }
}
