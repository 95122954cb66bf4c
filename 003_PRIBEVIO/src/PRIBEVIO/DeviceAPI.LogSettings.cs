/*
 * Holds the logging configuration and the housekeeping for the log file. ReadDebugSettings reads
 * switch values from an XML file into the static log flags. msgFileCheck runs when the first
 * instance is constructed. It writes a settings report, creates the log folders, and when the
 * current log has reached its size limit it renames the log to a timestamped archive and then
 * trims older archives through AutoLogClearCheck. Most property setters write a log line before
 * they change a value. g_logFileLock guards the housekeeping. g_logWriteLock is shared with
 * WriteLog and guards each write as well as the measure-and-rename step.
 */
using Localization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;

namespace PRIBEVIO
{
    public partial class DeviceAPI
    {
        /// <summary>
        /// The setter resets the date-stamp directory name and turns logSummary back on. The change
        /// is logged to the new folder, because WriteLog reads g_logFileFolder after it has been
        /// assigned.
        /// </summary>
        public static string LogFileFolder
        {
            get
            {
                return g_logFileFolder;
            }
            set
            {
                string previous = g_logFileFolder;
                g_logFileFolder = value;
                g_logFileDateTimeStamp = StringTable.GetString57();
                WriteLog( StringTable.GetString513() + previous + StringTable.GetString514() + g_logFileFolder, false, false, false, false, false );

                logSummary = true;
            }
        }
        public static string LogFileName
        {
            get
            {
                return logFileName + g_logFileTypeExtension;
            }
        }
        /// <summary>
        /// Built from the folder, a separator string, the base name and the extension. WriteLog
        /// appends to this path, and msgFileCheck measures it and archives it.
        /// </summary>
        public static string LogFileFullPath
        {
            get
            {
                return g_logFileFolder + StringTable.GetString515() + logFileName + g_logFileTypeExtension;
            }
        }
        /// <summary>
        /// Path of the XML settings file read by ReadDebugSettings, kept in the same folder as the
        /// log.
        /// </summary>
        internal static string GetLogFilePath()
        {
            return g_logFileFolder + StringTable.GetString515() + g_logError;
        }

        /// <summary>
        /// The message shows the new value and the previous one, so it has to be written before the
        /// assignment.
        /// </summary>
        public static void SetLogAlways( bool set )
        {
            WriteLog( string.Format( StringTable.GetString516(), set, g_LogAlways ), false, false, false, false, false );
            g_LogAlways = set;
        }

        /// <summary>
        /// Builds a text report of the current flags; the five debug-level flags appear only when
        /// they are on.
        /// </summary>
        private static string InitLogMessage()
        {
            string str = StringTable.GetString517();
            str += string.Format( StringTable.GetString518(), logEnvironment );
            str += string.Format( StringTable.GetString519(), logDeviceInfo );
            str += string.Format( StringTable.GetString520(), logDirectoryInfo );
            str += string.Format( StringTable.GetString521(), logLoadedModules );
            str += string.Format( StringTable.GetString522(), tcpLoggingFlag );
            str += string.Format( StringTable.GetString523(), logMessages );
            str += string.Format( StringTable.GetString524(), logDeviceSources );
            str += string.Format( StringTable.GetString525(), logDeviceDetails );
            str += string.Format( StringTable.GetString526(), logProcesses );
            str += string.Format( StringTable.GetString527(), logAssemblies );
            str += string.Format( StringTable.GetString528(), logModules );
            str += string.Format( StringTable.GetString529(), g_LogFE );
            str += string.Format( StringTable.GetString530(), logSummary );
            if ( logTrace )
            {
                str += string.Format( StringTable.GetString531(), logTrace );
            }
            if ( logVerbose )
            {
                str += string.Format( StringTable.GetString532(), logVerbose );
            }
            if ( logErrors )
            {
                str += string.Format( StringTable.GetString533(), logErrors );
            }
            if ( logWarnings )
            {
                str += string.Format( StringTable.GetString534(), logWarnings );
            }
            if ( logNotes )
            {
                str += string.Format( StringTable.GetString535(), logNotes );
            }

            return str;
        }

        /// <summary>
        /// Returns a report instead of logging it; msgFileCheck adds a timestamp and writes it. One
        /// element in the file names the section to use, and if that section is missing a fixed
        /// fallback section name is tried. The children of the chosen section then set the flags.
        /// </summary>
        private static string ReadDebugSettings()
        {
            string str = StringTable.GetString536() + GetLogFilePath() + StringTable.GetString435();
            str += StringTable.GetString537() + Directory.GetCurrentDirectory() + StringTable.GetString132();

            try
            {
                XmlDocument xmlDevicesRoot = new XmlDocument();
                // With no resolver, Load does not fetch external DTDs or entities that the file
                // refers to.
                xmlDevicesRoot.XmlResolver = null;

                xmlDevicesRoot.Load( GetLogFilePath() );

                string nodetype = null;
                XmlNode node = null;

                XmlNode nodeErrWOptions = xmlDevicesRoot.DocumentElement?.SelectSingleNode( StringTable.GetString538() );
                if ( nodeErrWOptions != null )
                {
                    nodetype = nodeErrWOptions.InnerText;
                    str += StringTable.GetString539() + nodetype + StringTable.GetString132();
                    node = xmlDevicesRoot.DocumentElement?.SelectSingleNode( nodetype );
                    if ( node != null )
                    {
                        str += StringTable.GetString540();
                    }
                    else
                    {
                        str += StringTable.GetString541();
                        nodetype = StringTable.GetString542();
                        str += StringTable.GetString539() + nodetype + StringTable.GetString132();
                        node = xmlDevicesRoot.DocumentElement?.SelectSingleNode( nodetype );
                        if ( node != null )
                        {
                            str += StringTable.GetString540();
                        }
                        else
                        {
                            str += StringTable.GetString543() + nodetype + StringTable.GetString544();
                        }
                    }
                }

                // If the naming element or both sections are missing, node is null and no flag
                // changes, so the defaults declared below stay in force.
                if ( node != null && node.ChildNodes.Count > 0 )
                {
                    if ( debugMode )
                    {
                        str += string.Format( StringTable.GetString545(), nodetype, node.ChildNodes.Count );
                    }

                    string stype;
                    for ( int i = 0; i < node.ChildNodes.Count; i++ )
                    {
                        string name = node.ChildNodes[ i ].Name;
                        stype = node.ChildNodes[ i ].InnerText;
                        // Each child's text must parse as an integer. A non-numeric value throws,
                        // lands in the general catch below and stops processing of the remaining
                        // children, while flags set by earlier children stay applied.
                        int ctype = int.Parse( stype );
                        if ( name == StringTable.GetString546() )
                        {
                            logEnvironment = ( ctype != 0 );
                        }
                        else if ( name == StringTable.GetString547() )
                        {
                            logDeviceInfo = ( ctype != 0 );
                        }
                        else if ( name == StringTable.GetString548() )
                        {
                            logDirectoryInfo = ( ctype != 0 );
                        }
                        else if ( name == StringTable.GetString549() )
                        {
                            logLoadedModules = ( ctype != 0 );
                        }
                        else if ( name == StringTable.GetString550() )
                        {
                            tcpLoggingFlag = ( ctype != 0 );
                        }
                        else if ( name == StringTable.GetString551() )
                        {
                            logMessages = ( ctype != 0 );
                        }
                        else if ( name == StringTable.GetString552() )
                        {
                            logDeviceSources = ( ctype != 0 );
                        }
                        else if ( name == StringTable.GetString553() )
                        {
                            logDeviceDetails = ( ctype != 0 );
                        }
                        else if ( name == StringTable.GetString554() )
                        {
                            logProcesses = ( ctype != 0 );
                        }
                        else if ( name == StringTable.GetString555() )
                        {
                            logAssemblies = ( ctype != 0 );
                        }
                        else if ( name == StringTable.GetString556() )
                        {
                            logModules = ( ctype != 0 );
                        }
                        else if ( name == StringTable.GetString557() )
                        {
                            g_LogFE = ( ctype != 0 );
                        }
                        else if ( name == StringTable.GetString558() )
                        {
                            logSummary = ( ctype != 0 );
                        }
                        else if ( name == StringTable.GetString559() )
                        {
                            // Debug mode turns on only for the exact value 777; any other number,
                            // including 1, turns it off.
                            debugMode = ( ctype == 777 );
                        }
                        else if ( name == StringTable.GetString560() )
                        {
                            // Each of the five detailed flags uses debugMode as it stands when its
                            // own element is read. The debug element therefore has to come first:
                            // if it comes after the trace element, logTrace stays false even when
                            // its value is 1.
                            logTrace = ( ctype != 0 && debugMode );
                        }
                        else if ( name == StringTable.GetString561() )
                        {
                            logVerbose = ( ctype != 0 && debugMode );
                        }
                        else if ( name == StringTable.GetString562() )
                        {
                            logErrors = ( ctype != 0 && debugMode );
                        }
                        else if ( name == StringTable.GetString563() )
                        {
                            logWarnings = ( ctype != 0 && debugMode );
                        }
                        else if ( name == StringTable.GetString564() )
                        {
                            logNotes = ( ctype != 0 && debugMode );
                        }
                        else
                        {
                            // Unknown element names are listed in the report and otherwise
                            // ignored.
                            str += StringTable.GetString565() + name + StringTable.GetString566() + stype + StringTable.GetString567();
                        }
                    }
                }
            }
            catch ( FileNotFoundException )
            {
                // A missing settings file is reported instead of thrown, and all flags keep their
                // defaults.
                str += StringTable.GetString568() + GetLogFilePath() + StringTable.GetString569();
            }
            catch ( Exception e )
            {
                str += StringTable.GetString570() + e.Message;
            }

            // The flag summary is added on every path, so it shows the values after any settings
            // were applied.
            str += InitLogMessage();

            return str;
        }

        /// <summary>
        /// Returns a report of the attempt. If the directory already exists it returns
        /// StringTable.GetString57(). Otherwise it returns a creation line followed by either the
        /// exception text or a success line. Failures are caught so that logging setup can
        /// continue.
        /// </summary>
        private static string CreateDir( string dir )
        {
            string str = StringTable.GetString57();
            if ( Directory.Exists( dir ) )
            {
                return StringTable.GetString57();
            }

            str += StringTable.GetString571() + dir + StringTable.GetString572();
            DirectoryInfo directoryInfo = null;

            try
            {
                directoryInfo = Directory.CreateDirectory( dir );
            }
            catch ( Exception e )
            {
                str += StringTable.GetString573() + dir + StringTable.GetString574() + e.ToString() + StringTable.GetString155();
            }

            if ( directoryInfo != null )
            {
                str += StringTable.GetString573() + dir + StringTable.GetString575();
            }

            return str;
        }

        /// <summary>
        /// Builds the archive name from the folder, the log base name, a separator and the current
        /// time in a fixed format. If a file with that name already exists, it returns
        /// StringTable.GetString57() instead of the path, so an existing archive is not
        /// overwritten.
        /// </summary>
        private static string CheckMessageLogFile()
        {
            string path = string.Empty;
            string timestamp = DateTime.Now.ToString( StringTable.GetString576() );
            path = g_logFileFolder + StringTable.GetString515() + logFileName + StringTable.GetString577() + timestamp + g_logFileTypeExtension;

            if ( File.Exists( path ) )
            {
                return StringTable.GetString57();
            }
            else
            {
                return path;
            }
        }

        /// <summary>
        /// Below 1048576 bytes the size is shown in KB, otherwise in MB: 524288 gives 512 KB and
        /// 3145728 gives 3 MB. The iskb argument only picks between two format strings; the unit
        /// always follows the size.
        /// </summary>
        private static string LogSpaceUsage( uint sum, bool iskb = false )
        {
            float amount;
            string size = StringTable.GetString57();
            if ( sum < BytesPerMB )
            {
                amount = ( float )sum / BytesPerKB;
                size = StringTable.GetString578();
            }
            else
            {
                amount = ( float )sum / BytesPerMB;
                size = StringTable.GetString579();
            }

            string str = StringTable.GetString57();
            if ( iskb )
            {
                str = string.Format( StringTable.GetString580(), amount, size );
            }
            else
            {
                str = string.Format( StringTable.GetString581(), amount, size );
            }

            return str;
        }

        /// <summary>
        /// Adds up the sizes of the archived logs that match messageLogPattern and sorts the files
        /// by name. While the running total is above the limit, it deletes files in that order. It
        /// returns a report that lists every file and ends with a usage summary when a cleanup took
        /// place.
        /// </summary>
        private static string AutoLogClearCheck()
        {
            DirectoryInfo directory = new DirectoryInfo( g_logFileFolder );
            FileInfo[] messageLogFiles = directory.GetFiles( messageLogPattern );
            string str = StringTable.GetString57();
            uint totalBytes = 0u;

            foreach ( FileInfo fileInfo in messageLogFiles )
            {
                // Sizes are added as uint, so a total above uint.MaxValue (about 4 GB) wraps
                // around.
                totalBytes += ( uint )fileInfo.Length;
            }

            FileNameComparer logFileFilesComparer = new FileNameComparer();
            Array.Sort( messageLogFiles, ( IComparer<FileInfo> )logFileFilesComparer );

            string format = StringTable.GetString582();
            // The limit is autoLogClearKB multiplied by the bytes in a megabyte; with the default
            // of 100 this is 104857600 bytes, which is reported as 100 MB.
            uint limitBytes = autoLogClearKB * BytesPerMB;
            // The division is done in float, so a zero limit gives infinity or NaN here instead of
            // throwing.
            float percentUsed = ( float )totalBytes * 100f / ( float )limitBytes;
            string size1 = LogSpaceUsage( totalBytes, false );
            string size2 = LogSpaceUsage( limitBytes, false );

            str += string.Format( StringTable.GetString583(), size1, size2, percentUsed );
            // This value is fixed once, from the starting total, and selects the header and the
            // closing summary. The test inside the loop uses the running total.
            bool autoLogClear = totalBytes > limitBytes;
            if ( autoLogClear )
            {
                str += StringTable.GetString584();
                str += StringTable.GetString585();
                str += StringTable.GetString586();
                str += StringTable.GetString587();
            }
            else
            {
                str += StringTable.GetString585();
                str += StringTable.GetString588();
                str += StringTable.GetString589();
            }

            bool firstremove = true;
            foreach ( FileInfo fileInfo in messageLogFiles )
            {
                string formattedLog = string.Format( format, fileInfo.Name, LogSpaceUsage( ( uint )fileInfo.Length, true ) );
                str += StringTable.GetString565() + formattedLog;
                // Files are visited in name order, and each one is deleted while the running total
                // is still over the limit. For example, with 120 MB of archives and a 100 MB
                // limit, files are deleted until the total falls to 100 MB or less.
                if ( totalBytes > limitBytes )
                {
                    // After one delete fails, later over-limit files are only reported and
                    // subtracted from the total; they are not deleted.
                    if ( !firstremove )
                    {
                        totalBytes -= ( uint )fileInfo.Length;
                        str += StringTable.GetString592();
                        continue;
                    }

                    try
                    {
                        fileInfo.Delete();
                        totalBytes -= ( uint )fileInfo.Length;
                        size1 = LogSpaceUsage( totalBytes, false );
                        str += StringTable.GetString590() + size1;
                    }
                    catch ( Exception ex )
                    {
                        str += string.Format( StringTable.GetString591(), ex );
                        totalBytes -= ( uint )fileInfo.Length;
                        firstremove = false;
                    }
                }
            }

            if ( autoLogClear )
            {
                if ( !firstremove )
                {
                    str += StringTable.GetString593();
                }

                // The closing summary recalculates the percentage from the running total after the
                // deletions.
                percentUsed = ( float )totalBytes * 100f / ( float )limitBytes;

                str += string.Format( StringTable.GetString594(), LogSpaceUsage( totalBytes, false ), size2, percentUsed );
            }

            str += StringTable.GetString585();

            return str;
        }

        /// <summary>
        /// Runs the logging housekeeping and returns true when the current log had reached its size
        /// limit. The fname argument is placed at the front of the report only after a successful
        /// archive move. Once the archive branch has written its report, s is reset, so the write
        /// at the end covers only text that has not been written yet.
        /// </summary>
        private static bool msgFileCheck( string fname )
        {
            string s = BuildTimeStamp( true, true, true ) + StringTable.GetString595();
            s += ReadDebugSettings();
            s += StringTable.GetString585();

            bool messageFileError = false;
            // g_logFileLock serializes this housekeeping. g_logWriteLock, taken inside it, also
            // guards WriteLog. Because C# locks are reentrant, the WriteLog calls made on this
            // thread while it holds the lock do not deadlock.
            lock ( g_logFileLock )
            {
                try
                {
                    // The date-stamp directory is created only when its name is non-empty, and
                    // before the log folder.
                    if ( g_logFileDateTimeStamp.Length > 0 )
                    {
                        s += CreateDir( g_logFileDateTimeStamp );
                    }
                    s += CreateDir( g_logFileFolder );

                    if ( !File.Exists( LogFileFullPath ) )
                    {
                        s += StringTable.GetString596() + LogFileFullPath + StringTable.GetString597();
                    }
                    else
                    {
                        lock ( g_logWriteLock )
                        {
                            // Holding g_logWriteLock here means no other thread can append a line
                            // between the size check and the rename.
                            uint logFileSize = ( uint )new FileInfo( LogFileFullPath ).Length;

                            // The limit is in megabytes: the default of 1 gives 1048576 bytes, and
                            // a log of 786432 bytes is reported as 75 percent.
                            uint logFileMaxBytes = m_logFileMaxMB * BytesPerMB;

                            float pct = ( float )logFileSize * 100f / ( float )logFileMaxBytes;

                            // At or above the limit the log is archived; the returned flag is true
                            // even if the move then fails.
                            messageFileError = logFileSize >= logFileMaxBytes;

                            string logActualSize = LogSpaceUsage( logFileSize, false );
                            string logMaximumSize = LogSpaceUsage( logFileMaxBytes, false );

                            s += string.Format( StringTable.GetString598(), logActualSize, logMaximumSize, pct );

                            if ( messageFileError )
                            {
                                s += StringTable.GetString599();
                                string archivefile = CheckMessageLogFile();
                                if ( archivefile.Length == 0 )
                                {
                                    s += StringTable.GetString600();
                                }
                                else
                                {
                                    s += StringTable.GetString585();
                                    s += StringTable.GetString601() + archivefile;
                                    // This report is written into the current log before the move,
                                    // so it ends up inside the archived file.
                                    WriteLog( s + StringTable.GetString602(), true, false, false, false, false );
                                    try
                                    {
                                        // StreamWriter in append mode creates a missing file, so
                                        // the next WriteLog call starts a new log at
                                        // LogFileFullPath.
                                        File.Move( LogFileFullPath, archivefile );
                                        s = fname + s + StringTable.GetString603();
                                    }
                                    catch
                                    {
                                        s += StringTable.GetString604();
                                    }
                                }
                                s += StringTable.GetString585();

                                s += AutoLogClearCheck();

                                // When the move succeeded, this write goes into the newly created
                                // log file.
                                WriteLog( s, true, true, true, false, false );

                                s = StringTable.GetString57();
                            }
                        }
                    }
                }
                catch ( Exception e )
                {
                    s += string.Format( StringTable.GetString605(), e );
                }
            }

            // Writes whatever has not been written yet: the no-file notice, the under-limit size
            // line or an exception message.
            if ( s.Length > 0 )
            {
                WriteLog( s, true, true, true, false, false );
            }

            return messageFileError;
        }

        public static bool LoggingEnabled
        {
            get
            {
                return g_LogEnabled;
            }

            set
            {
                WriteLog( string.Format( StringTable.GetString635(), value ), false, false, false, false, false );
                g_LogEnabled = true;
            }
        }

        public static bool TCPLoggingEnabled
        {
            get
            {
                return tcpLoggingFlag;
            }

            set
            {
                WriteLog( string.Format( StringTable.GetString636(), value ), false, false, false, false, false );
                tcpLoggingFlag = value;
            }
        }

        /// <summary>
        /// The first read logs the current value once, with g_SendShots_isset as a one-shot flag;
        /// the internal setter logs every change.
        /// </summary>
        public static bool SendShots
        {
            get
            {
                if ( !g_SendShots_isset )
                {
                    g_SendShots_isset = true;
                    WriteLog( string.Format( StringTable.GetString637(), g_SendShots ), false, false, false, false, false );
                }

                return g_SendShots;
            }

            internal set
            {
                WriteLog( string.Format( StringTable.GetString638(), value ), false, false, false, false, false );
                g_SendShots = value;
            }
        }

        /// <summary>
        /// Setting 1 puts the date on every stamp. Setting stampsSinceDateLine to the new maximum
        /// makes the very next BuildTimeStamp include the date. Setting 0 turns off the periodic
        /// date line.
        /// </summary>
        public static uint LogDateLineMax
        {
            get
            {
                return DateLineLogMax;
            }
            set
            {
                WriteLog( string.Format( StringTable.GetString610(), value ), false, false, false, false, false );
                DateLineLogMax = value;
                dateEveryLine = DateLineLogMax == 1;
                stampsSinceDateLine = DateLineLogMax;
            }
        }

        /// <summary>
        /// This property and the four below are filled by GetSystemInfo during construction; their
        /// private setters make them read-only to callers.
        /// </summary>
        public static string DotNetVersion
        {
            get
            {
                return dotNetVersion;
            }

            private set
            {
                dotNetVersion = value;
            }
        }
        public static string ExePath
        {
            get
            {
                return exePath;
            }

            private set
            {
                exePath = value;
            }
        }
        public static string ExeVersion
        {
            get
            {
                return exeVersion;
            }

            private set
            {
                exeVersion = value;
            }
        }
        public static string DllPath
        {
            get
            {
                return dllPath;
            }

            private set
            {
                dllPath = value;
            }
        }
        public static string DllVersion
        {
            get
            {
                return dllVersion;
            }

            private set
            {
                dllVersion = value;
            }
        }

        public static bool RefreshOn
        {
            get
            {
                return refreshOn;
            }

            set
            {
                WriteLog( string.Format( StringTable.GetString639(), value ), false, false, false, false, false );
                refreshOn = value;
            }
        }

        public static int MessageTimeout
        {
            get
            {
                return sensorDAPIMessageTimeoutMS;
            }
            // The setter logs and stores any value without a range check.
            set
            {
                WriteLog( string.Format( StringTable.GetString640(), value ), false, false, false, false, false );
                sensorDAPIMessageTimeoutMS = value;
            }
        }

        /// <summary>
        /// Name of the date-stamp directory that msgFileCheck creates when it is non-empty; the
        /// LogFileFolder setter overwrites it.
        /// </summary>
        private static string g_logFileDateTimeStamp = StringTable.GetString641();
        private static string g_logFileFolder = StringTable.GetString642();

        /// <summary>
        /// Base name of the live log, also used as the prefix of archive names in
        /// CheckMessageLogFile.
        /// </summary>
        private static string logFileName = StringTable.GetString643();
        private static string g_logFileTypeExtension = StringTable.GetString644();
        /// <summary>
        /// Search pattern AutoLogClearCheck uses to find archives; cleanup only sees files whose
        /// names match it.
        /// </summary>
        private static string messageLogPattern = StringTable.GetString645();

        /// <summary>
        /// Size limit of the live log, in megabytes, at which msgFileCheck archives it.
        /// </summary>
        private static uint m_logFileMaxMB = 1;

        /// <summary>
        /// Total size limit for archived logs; AutoLogClearCheck multiplies it by BytesPerMB.
        /// </summary>
        private static uint autoLogClearKB = 100;

        /// <summary>
        /// File name of the XML settings file read by ReadDebugSettings.
        /// </summary>
        private static string g_logError = StringTable.GetString646();

        private static bool g_LogAlways = true;
        private static bool g_LogEnabled = true;

        /// <summary>
        /// The defaults below apply when the settings file or one of its elements is missing;
        /// ReadDebugSettings overwrites them and InitLogMessage reports them.
        /// </summary>
        internal static bool logEnvironment = true;

        internal static bool logDeviceInfo = true;

        internal static bool logDirectoryInfo = true;

        internal static bool logLoadedModules = true;

        internal static bool tcpLoggingFlag = true;

        internal static bool logMessages = true;

        internal static bool logDeviceSources = false;

        internal static bool logDeviceDetails = false;

        internal static bool logProcesses = true;

        internal static bool logAssemblies = false;

        internal static bool logModules = false;

        public static bool g_LogFE = true;

        internal static bool logSummary = true;

        /// <summary>
        /// Controls the five detailed flags below; only the value 777 in the settings file turns it
        /// on.
        /// </summary>
        internal static bool debugMode = false;

        internal static bool logTrace = false;

        internal static bool logVerbose = false;

        internal static bool logErrors = false;

        internal static bool logWarnings = false;

        internal static bool logNotes = false;

        private static int sensorDAPIMessageTimeoutMS = 7000;

        private static bool refreshOn = false;

        private static bool g_SendShots = false;

        private static readonly object g_logFileLock = new object();

        /// <summary>
        /// A date is added every this many timestamps; a value of 0 turns the periodic date off.
        /// </summary>
        private static uint DateLineLogMax = 50;

        /// <summary>
        /// Makes the first timestamp of the process include a newline, the date and the zone.
        /// </summary>
        private static bool firstTimeStamp = true;

        private static bool dateEveryLine = false;

        private static uint stampsSinceDateLine = 0;

        /// <summary>
        /// Hash of the previous EncodeLine key; a new hash equal to it is changed before use.
        /// </summary>
        private static ulong calc2 = 17;

        /// <summary>
        /// XOR key bytes for EncodeLine; psaLength is the modulus used to choose a byte from it.
        /// </summary>
        private static byte[] psaBytes = Encoding.ASCII.GetBytes( "LOG_ENCODING_KEY_PLACEHOLDER" );

        private static int psaLength = psaBytes.Length;

        private static bool g_SendShots_isset = false;

        private static string dotNetVersion = StringTable.GetString57();

        private static string exePath = StringTable.GetString57();

        private static string exeVersion = StringTable.GetString57();

        private static string dllPath = StringTable.GetString57();

        private static string dllVersion = StringTable.GetString57();

        /// <summary>
        /// One flag per entry in g_AppKeyVersions; index 0 is the base license that scans require.
        /// </summary>
        private static bool[] g_license = new bool[ 3 ];

        /// <summary>
        /// Volatile so the Checker thread sees the value set by Shutdown_ without a lock.
        /// </summary>
        private static volatile bool shutdown = false;

        private static volatile bool checkLicenseRunning = false;

        private static bool g_initDeviceAPIAdapter = false;

        private static readonly object g_logWriteLock = new object();

        internal static SemaphoreSlim writeSemaphore = new SemaphoreSlim( 1 );

        /// <summary>
        /// Sources passed to the aggregator whenever LoadSources rebuilds it.
        /// </summary>
        private static List<IDevicesSource> g_DeviceSources = new List<IDevicesSource>();

        /// <summary>
        /// Orders files by name with string.Compare, which compares by culture, to set the deletion
        /// order in AutoLogClearCheck.
        /// </summary>
        private class FileNameComparer : IComparer<FileInfo>
        {
            public int Compare( FileInfo f1, FileInfo f2 )
            {
                return string.Compare( f1.Name, f2.Name );
            }
        }

    }
}
