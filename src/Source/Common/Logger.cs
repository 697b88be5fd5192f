/*
 * Writes timestamped log lines through one shared instance, into a per-session file in the
 * workspace logs folder. Messages logged before setUp names a file are held in a queue. They are
 * written, stamped with the time they were queued, once setUp sets the file. setLogLevel decides
 * the enabled levels, and logInfo and logDebug write only when their level is enabled. Each file
 * set up in this run is remembered so it can be found for upload.
 */
using NorviDex.Common;
using NorviDex.Resources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace NorviDex.Source.Common
{
    public class Logger
    {
        /// <summary>
        /// Created on first use of the class; its constructor makes the logs folder if it is
        /// missing.
        /// </summary>
        private static readonly Logger logger = new Logger();

        private Dictionary<string, string> logLevels;
        private List<LogEntryInfo> logQueue;
        /// <summary>
        /// Every file passed through setUp in this run, in order; UploadLogManager takes the last
        /// entry as the current log.
        /// </summary>
        private List<string> logFileNames = new List<string>();
        private string logFileName;
        private string logDirectory = UserFolder.WorkSpaceDirectory + ConstStrings.Logs;

        private Logger()
        {
            if (!Directory.Exists(logDirectory))
            {
                Directory.CreateDirectory(logDirectory);
            }
            logFileNames = new List<string>();
            init();
        }

        private const string LOG_DATE_FORMAT = "MM/dd/yyyy HH:mm:ss:fff";
        /// <summary>
        /// The leading backslash joins the directory and the file name, so logDirectory must
        /// not end in a separator.
        /// </summary>
        private const string LOG_FILE_NAME_PREFIX = "\\QBPlugIn_";
        private const string LOG_FILE_NAME_EXT = ".log";
        private const string LOG_FILE_NAME_PATTERN = "QBPlugIn_*.log";

        public enum LOG_LEVEL
        {
            INFO,
            DEBUG
        }

        public static Logger Instance
        {
            get
            {
                return logger;
            }
        }

        private void init()
        {
            logFileName = string.Empty;
            logQueue = new List<LogEntryInfo>();
            setLogLevel();
        }

        public void setUp(String sessionId)
        {
            // For session id abc, the path is the logs directory followed by \QBPlugIn_abc.log.
            logFileName = getLogfileName(sessionId);
            if (!File.Exists(logFileName))
            {
                // Creates an empty file so later appends and directory scans see it. The name is
                // recorded even if the file already existed, so calling setUp again for one
                // session adds it twice.
                File.Open(logFileName, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite).Close();
            }
            logFileNames.Add(logFileName);
            // Flushes queued messages only now that logFileName is set; before this, writeLog
            // would just queue them again.
            processLogQueueItems();
        }

        public List<string> getLogfileList()
        {
            return logFileNames;
        }

        public string getLogfileName(String sessionId)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(logDirectory);
            sb.Append(getFileNamePrefix());
            sb.Append(sessionId);
            sb.Append(getFileNameExt());
            return sb.ToString();
        }

        public string getSessionId(string fileName)
        {
            // Assumes the session id is exactly 20 characters and sits just before an extension of
            // ConstStrings.LogExName's length; names shorter than that make Substring throw.
            int sessionIdLength = 20;
            return fileName.Substring(fileName.Length
                - (ConstStrings.LogExName.Length + sessionIdLength), sessionIdLength);
        }

        public string getLogfileDirectory()
        {
            return logDirectory;
        }

        public string getFileNamePrefix()
        {
            return LOG_FILE_NAME_PREFIX;
        }

        public string getFileNameExt()
        {
            return LOG_FILE_NAME_EXT;
        }

        public string getFileNamePattern()
        {
            return LOG_FILE_NAME_PATTERN;
        }

        private void processLogQueueItems()
        {
            if (logQueue.Count > 0)
            {
                foreach (LogEntryInfo logQueueItem in logQueue)
                {
                    writeLog(logQueueItem.Msg, logQueueItem.LogLevel, logQueueItem.Date);
                }
            }
            // Clearing after the loop, not inside it, keeps the list unchanged while it is
            // enumerated.
            logQueue.Clear();
        }

        public void logDebug(string msg)
        {
            if (logLevels.ContainsKey(LOG_LEVEL.DEBUG.ToString()))
            {
                DateTime date = DateTime.Now.ToLocalTime();
                writeLog(msg, LOG_LEVEL.DEBUG, date);
            }
        }

        public void logInfo(string msg)
        {
            if (logLevels.ContainsKey(LOG_LEVEL.INFO.ToString()))
            {
                DateTime date = DateTime.Now.ToLocalTime();
                writeLog(msg, LOG_LEVEL.INFO, date);
            }
        }

        /// <summary>
        /// Writes log in the log file
        /// </summary>
        public void writeLog(string msg, LOG_LEVEL level, DateTime date)
        {
            // With no file chosen yet, the message is queued; the queued time is taken now, so the
            // date argument is not kept.
            if (!logFileName.Equals(string.Empty))
            {
                // Opening, writing and closing the file on each call, with ReadWrite sharing, lets
                // the file be read or uploaded while logging goes on.
                FileStream fs = File.Open(logFileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                StreamWriter writer = new StreamWriter(fs);
                writer.WriteLine("[" + level + "] " + date.ToString(LOG_DATE_FORMAT) + ": " + msg);
                writer.Flush();
                fs.Close();
            }
            else
            {
                logQueue.Add(new LogEntryInfo(DateTime.Now.ToLocalTime(), msg, level));
            }
        }

        public void setLogLevel()
        {
            List<LOG_LEVEL> logLevelProp = new List<LOG_LEVEL>();
            logLevels = new Dictionary<string, string>();
            // logLevelProp is always empty here, so only INFO is enabled and logDebug writes
            // nothing.
            if (logLevelProp.Count > 0)
            {
                foreach (LOG_LEVEL level in logLevelProp)
                {
                    logLevels.Add(level.ToString(), null);
                }
            }
            else
            {
                logLevels.Add(LOG_LEVEL.INFO.ToString(), null);
            }
        }

        public void reset()
        {
            // Forgets the current file and drops queued messages, so logging queues again until
            // the next setUp; the file list is kept.
            init();
        }

        private class LogEntryInfo
        {
            public LogEntryInfo(DateTime date, string msg, LOG_LEVEL logLevel)
            {
                this.msg = msg;
                this.logLevel = logLevel;
                this.date = date;
            }

            public string Msg
            {
                get { return msg; }
            }

            public DateTime Date
            {
                get { return date; }
            }

            public LOG_LEVEL LogLevel
            {
                get { return logLevel; }
            }

            private string msg;
            private LOG_LEVEL logLevel;
            private DateTime date;
        }
    }
}
