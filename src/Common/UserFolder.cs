using System;
using System.IO;
using System.Windows.Forms;
using NorviDex.Resources;
using Microsoft.Win32;

namespace NorviDex.Common
{
    /// <summary>
    /// Resolves the workspace folder and makes sure it and its Logs folders exist. Creation
    /// failures end the process.
    /// </summary>
    public static class UserFolder
    {
        private const string ENTER = "\r\n";

        /// <summary>
        /// To get the current working space directory
        /// Sequence to search for user folder is:
        /// Current user registration key -> Local machine registration key -> AppData folder
        /// </summary>
        public static string WorkSpaceDirectory
        {
            // Every read repeats the registry lookup and folder creation, because nothing is
            // cached.
            get { return GetUserFolder(); }
        }

        /// <summary>
        /// To get the correct wordking space directory based on the priority
        /// and at the same time to create the working directory (if it doesn't exist)
        /// as well as log directory (if it doesn't exist)
        /// </summary>
        /// <returns></returns>
        private static string GetUserFolder()
        {
            String path = String.Empty;
            try
            {
                // Tries the current user, then the local machine, then AppData, which always
                // succeeds. A registry key with an empty default value falls through to the next
                // source.
                if (!GetWorkSpace(out path, UserFolders.CurrentUser))
                {
                    if (!GetWorkSpace(out path, UserFolders.LocalMachine))
                    {
                        GetWorkSpace(out path, UserFolders.AppData);
                    }
                }
                
                // Folders are created for whichever path was chosen, including the AppData
                // fallback.
                CreateFolderIfNotExisting(path);
            }
            catch (Exception)
            {
            }
            return path;
        }

        /// <summary>
        /// Get desired work space directory
        /// </summary>
        /// <param name="returnPath">work space directory</param>
        /// <param name="uf">UserFolders.CurrentUser, UserFolders.LocalMachine or UserFolders.AppData</param>
        /// <returns>true or false</returns>
        private static bool GetWorkSpace(out string returnPath, UserFolders uf)
        {
            bool suc = false;
            returnPath = string.Empty;
            RegistryKey regAppKey = null;

            switch (uf)
            {
                case UserFolders.AppData:
                    // Unlike registry paths, the AppData path has no user name appended.
                    returnPath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + 
                        ConstStrings.SlashMilania+ConstStrings.SlashQBPlugIn;
                    suc = true;
                    break;
                case UserFolders.CurrentUser:
                    regAppKey = Registry.CurrentUser.OpenSubKey(ConstStrings.UserFolderKey);
                    break;
                case UserFolders.LocalMachine:
                    regAppKey = Registry.LocalMachine.OpenSubKey(ConstStrings.UserFolderKey);
                    break;
            }

            if (regAppKey != null)
            {
                // Reads the key's default value. A missing value converts to an empty string,
                // which counts as failure.
                returnPath = GenerateFullPath(Convert.ToString(regAppKey.GetValue(String.Empty)));
                suc = returnPath.Length > 0;
                regAppKey.Close();
            }

            return suc;
        }

        /// <summary>
        /// generate the full path: path/milania QBPlugIn folder/userName, path could by null or empty
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static string GenerateFullPath(string path)
        {
            // Appends a separator only when one is missing. The user name comes last, so each
            // Windows account gets its own folder.
            if (!string.IsNullOrEmpty(path))
            {
                if (!path.EndsWith(ConstStrings.Slash))
                {
                    path = path + ConstStrings.Slash;
                }
                path = path + ConstStrings.NoSlashMilania + ConstStrings.SlashQBPlugIn + ConstStrings.Slash +
                       Environment.UserName;
            }
            return path;
        }

        /// <summary>
        /// Get error message of our fault
        /// </summary>
        /// <param name="path">Message path</param>
        /// <param name="errorMessage">Error message</param>
        /// <returns>message</returns>
        private static string GetMessage(string path, string errorMessage)
        {
            // Removes the framework's long-path text from the message, so only the remaining
            // detail is shown.
            string info = errorMessage.Replace(ConstStrings.LongPathErrorMessage, string.Empty);
            return ConstStrings.FailCreate + path + ENTER
                      + ConstStrings.LongPath + info + ENTER + ConstStrings.ShortFolderName;
        }

        /// <summary>
        /// Get a error message by type
        /// </summary>
        /// <param name="path">Message path</param>
        /// <param name="type"> Error message type</param>
        /// <returns>message</returns>
        private static string GetMessage(string path, MessageType type)
        {
            // A type not listed below keeps the bare unknown-workspace text, without the path.
            string message = ConstStrings.UnknownWorkspaceError;
            switch (type)
            {
                case MessageType.IllegalCharacters:
                    message = ConstStrings.FailCreate + path + ENTER
                              + ConstStrings.IllegalCharacter + ENTER + ConstStrings.CorrectFolderName;
                    break;
                case MessageType.NoPermission:
                    message = ConstStrings.FailCreate + path + ENTER
                              + ConstStrings.NoPermissionToAccess + ENTER + ConstStrings.SetPermissionToUser;
                    break;
                case MessageType.LoginFail:
                    message = ConstStrings.FailCreate + path + ENTER
                              + ConstStrings.BadUsernameOrPassword + ENTER
                              + ConstStrings.MessageForUnknown;
                    break;
                case MessageType.Unknown:
                    message = ConstStrings.FailCreate + path + ENTER
                              + ConstStrings.UnknownWorkspaceError + ENTER
                              + ConstStrings.MessageForUnknown;
                    break;
            }
            return message;
        }


        /// <summary>
        /// check to see if a path exists. if not, create one. exit application otherwise.
        /// </summary>
        /// <param name="path"></param>
        private static void CreateFolderIfNotExisting(string path)
        {

            // The AppData log folder is created outside the try below, so a failure here reaches
            // GetUserFolder's catch rather than a message box.
            string logDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
                                ConstStrings.SlashMilania + ConstStrings.SlashQBPlugIn + ConstStrings.Logs;
            if (!Directory.Exists(logDirectory))
            {
                Directory.CreateDirectory(logDirectory);
            }
            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                // CreateDirectory does nothing for an existing folder, so this line can run every
                // time.
                Directory.CreateDirectory(path + ConstStrings.Logs);

            }
            catch (UnauthorizedAccessException)
            {
                ShowMessage(GetMessage(path, MessageType.NoPermission));
            }
            catch (DirectoryNotFoundException)
            {
                ShowMessage(GetMessage(path, MessageType.IllegalCharacters));
            }
            catch (PathTooLongException e)
            {
                ShowMessage(GetMessage(path, e.Message));
            }
            catch (ArgumentException)
            {
                // An ArgumentException is reported with the bad username or password text.
                ShowMessage(GetMessage(path, MessageType.LoginFail));
            }
            catch (IOException)
            {
                ShowMessage(GetMessage(path, MessageType.IllegalCharacters));
            }
            catch (Exception)
            {
                ShowMessage(GetMessage(path, MessageType.Unknown));
            }
        }

        /// <summary>
        /// to display message in a message box and terminate the application
        /// </summary>
        /// <param name="message"></param>
        private static void ShowMessage(string message)
        {
            MessageBox.Show(message, ConstStrings.Note, MessageBoxButtons.OK, MessageBoxIcon.Information);
            // Ends the process with exit code 0 as soon as the user closes the box.
            Environment.Exit(0);
        }
    }
}
