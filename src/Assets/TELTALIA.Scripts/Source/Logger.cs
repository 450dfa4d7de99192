/*
 * Routes the application's log calls to Unity's Debug API, filtered by each instance's LogLevel. A
 * static handler subscribed to Unity's message event writes every message that passes
 * GlobalLogLevel as one-line JSON into a per-session file under the persistent-data Logs folder.
 * Messages sent through this class must pass both filters to reach the file, and messages from
 * other Unity code pass only the global one. The log file is created lazily on the first accepted
 * message. UploadLogFiles sends the earlier log files to blob storage one after another, deleting
 * each one once it uploads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GALLANIX.Logging;
using TELTALIA.DataAccess;
using TELTALIA;
using Newtonsoft.Json.Linq;
using System.IO;

using LogType = GALLANIX.Logging.LogType;
using UnityLogType = UnityEngine.LogType;

namespace TELTALIA
{
    public class UnityLogger : GALLANIX.Logging.ILogger
    {
        #region Static definitions
        /// <summary>
        /// Passed as the resource path of every upload, so all log files go into this one
        /// container.
        /// </summary>
        private const string containerName = "hcvapplogs";
        /// <summary>
        /// Shared by all instances and by the static handler; stays null until the first message
        /// passes GlobalLogLevel.
        /// </summary>
        private static TextWriter logWriter;
        /// <summary>
        /// Path of the file this session writes to; UploadLogFiles leaves it out so the open file
        /// is never uploaded or deleted.
        /// </summary>
        private static string logFilePath;
        private static string LogFolder = Application.persistentDataPath + Path.DirectorySeparatorChar + "Logs";
        /// <summary>
        /// Only for unity logging system
        /// </summary>
        public static LogLevel GlobalLogLevel = LogLevel.None;
        /// <summary>
        /// Written into every JSON entry; it stays null until the first logger is constructed.
        /// </summary>
        public static string ApplicationVersion = null;
        #endregion

        #region Fields
        AzureBlobStorageService _blobService;
        IHCVApplication _application;
        #endregion

        #region Properties
        /// <summary>
        /// Instance filter checked before forwarding to Debug; it is independent of GlobalLogLevel,
        /// which alone decides what reaches the file.
        /// </summary>
        public LogLevel LogLevel { get; set; }
        #endregion

        #region Constructors
        static UnityLogger()
        {
            // Subscribing in the static constructor means every Unity log message, from any
            // source, reaches handleLog once this type is first used.
            Application.logMessageReceived += handleLog;

            if (!Directory.Exists(LogFolder))
            {
                Directory.CreateDirectory(LogFolder);
            }
        }

        public static string GetLogDirectoryPath()
        {
            return string.Copy(LogFolder);
        }

        public UnityLogger(AzureBlobStorageService blobService, IHCVApplication application)
        {
            _blobService = blobService;
            _application = application;
            // Only the first constructed logger sets the version; later instances leave it as it
            // is.
            if (ApplicationVersion == null)
            {
                ApplicationVersion = _application.ApplicationVersion;
            }
        }
        #endregion

        public void Log(string message)
        {
            if (allowedLogging(LogLevel, LogType.Info))
            {
                Debug.Log(message);
            }
        }

        public void Log(string message, params object[] args)
        {
            if (allowedLogging(LogLevel, LogType.Info))
            {
                // Formatting happens only after the level check, so a message whose placeholders
                // don't match args throws FormatException only when logging is allowed.
                Debug.Log(string.Format(message, args));
            }
        }

        public void LogWarning(string message)
        {
            if (allowedLogging(LogLevel, LogType.Warning))
            {
                Debug.LogWarning(message);
            }
        }

        public void LogError(string message)
        {
            if (allowedLogging(LogLevel, LogType.Error))
            {
                Debug.LogError(message);
            }
        }

        public void LogException(Exception e)
        {
            if (allowedLogging(LogLevel, LogType.Exception))
            {
                Debug.LogException(e);
            }
        }

        #region Methods
        public void UploadLogFiles()
        {
            // Popping from a stack handles the files in reverse of GetFiles order; before any
            // message has been written logFilePath is null, so no file is excluded.
            Stack<string> files = new Stack<string>(Directory.GetFiles(LogFolder).Where(x => x != logFilePath));
            // Declared as null first so the lambda below can refer to itself and chain the next
            // upload from its callbacks.
            Action uploadFile = null;
            uploadFile = new Action(() =>
            {
                if (files.Count != 0)
                {
                    string file = files.Pop();

                    // The version line is appended on every attempt, so a file that fails and is
                    // retried by a later call gains one more line each time.
                    using (StreamWriter sw = File.AppendText(file))
                    {
                        sw.WriteLine("Application version: {0}({1}), Mobile version: {2}",
                            _application.ApplicationVersion,
                            _application.BundleVersion,
                            _application.IsMobileVersion);
                    }

                    _blobService.PutFile(
                        onSuccess: new Action(() =>
                        {
                            if (File.Exists(file))
                            {
                                // The file is deleted only after a successful upload, and the
                                // chain then moves on to the next file.
                                File.Delete(file);
                            }
                            uploadFile();
                        }),

                        onFail: new Action<int, string>((code, message) =>
                        {
                            // On failure the file stays on disk and the chain still continues, so
                            // one call tries each file once.
                            uploadFile();
                        }),

                        fullFilePath: file,

                        resourcePath: containerName,
                        fileName: Path.GetFileName(file),
                        contentType: "application/octet-stream");
                }
            });

            // Starts the chain with the first file; each PutFile callback then pops the next one
            // until the stack is empty.
            if (files.Count != 0)
            {
                string file = files.Pop();

                using (StreamWriter sw = File.AppendText(file))
                {
                    sw.WriteLine("Application version: {0}({1}), Mobile version: {2}",
                        _application.ApplicationVersion,
                        _application.BundleVersion,
                        _application.IsMobileVersion);
                }

                _blobService.PutFile(
                    onSuccess: new Action(() =>
                    {
                        if (File.Exists(file))
                        {
                            File.Delete(file);
                        }
                        uploadFile();
                    }),

                    onFail: new Action<int, string>((code, msse) =>
                    {
                        uploadFile();
                    }),

                    fullFilePath: file,

                    resourcePath: containerName,
                    fileName: Path.GetFileName(file),
                    contentType: "application/octet-stream");
            }
        }
        #endregion

        #region Private and Static methods
        /// <summary>
        /// Any value not listed falls back to a plain Log.
        /// </summary>
        public static UnityLogType ToUnityLogLevel(LogType logLevel)
        {
            switch(logLevel)
            {
                case LogType.Assert:
                    return UnityLogType.Assert;
                case LogType.Error:
                    return UnityLogType.Error;
                case LogType.Exception:
                    return UnityLogType.Exception;
                case LogType.Info:
                    return UnityLogType.Log;
                case LogType.Warning:
                    return UnityLogType.Warning;
                default:
                    return UnityLogType.Log;
            }
        }

        /// <summary>
        /// Log maps to Info, so Info→Log→Info round-trips; unlisted Unity types also become Info.
        /// </summary>
        public static LogType FromUnityLogLevel(UnityLogType logLevel)
        {
            switch(logLevel)
            {
                case UnityLogType.Assert:
                    return LogType.Assert;
                case UnityLogType.Error:
                    return LogType.Error;
                case UnityLogType.Exception:
                    return LogType.Exception;
                case UnityLogType.Log:
                    return LogType.Info;
                case UnityLogType.Warning:
                    return LogType.Warning;
                default:
                    return LogType.Info;
            }
        }

        /// <summary>
        /// Invoked by Unity for each logged message, whether or not it came through this class.
        /// </summary>
        private static void handleLog(string message, string stackTrace, UnityLogType type)
        {
            if(allowedLogging(GlobalLogLevel, type))
            {
                if(logWriter == null)
                {
                    // The name is a UTC timestamp in "yy-MM-dd-H-mm-ss" form (the hour is not
                    // zero-padded), then "--", the device id and ".log". One file is used per
                    // process run.
                    logFilePath = LogFolder + Path.DirectorySeparatorChar + DateTime.UtcNow.ToString("yy-MM-dd-H-mm-ss") + "--" + SystemInfo.deviceUniqueIdentifier + ".log";
                    logWriter = File.CreateText(logFilePath);
                }

                JObject log = new JObject();
                log.Add("id", Guid.NewGuid());
                // The level is stored under this class's names, e.g. Unity's Log type is written
                // as "Info".
                log.Add("logLevel", FromUnityLogLevel(type).ToString());
                log.Add("message", message);
                log.Add("stackTrace", stackTrace);
                log.Add("applicationVersion", ApplicationVersion);
                // Each entry is compact JSON on one line; WriteLine plus the extra NewLine leaves
                // a blank line between entries.
                logWriter.WriteLine(log.ToString(Newtonsoft.Json.Formatting.None) + Environment.NewLine);
                // Flushing after every entry keeps the file complete on disk even if the app stops
                // without closing the writer.
                logWriter.Flush();
            }
        }

        /// <summary>
        /// All allows every type and None allows none. Warnings allows Warning, Error and
        /// Exception, and Errors allows Error and Exception. Log and Assert pass only under All,
        /// and any other LogLevel value returns false.
        /// </summary>
        private static bool allowedLogging(LogLevel logLevel, UnityLogType type)
        {
            if (logLevel == LogLevel.All)
            {
                return true;
            }
            else if (logLevel == LogLevel.None)
            {
                return false;
            }
            else if (logLevel == LogLevel.Warnings)
            {
                if (type == UnityLogType.Warning || type == UnityLogType.Exception || type == UnityLogType.Error)
                {
                    return true;
                }
            }
            // Under Warnings a Log or Assert type falls through to here, fails this check too, and
            // ends at false.
            if (logLevel == LogLevel.Errors)
            {
                if (type == UnityLogType.Error || type == UnityLogType.Exception)
                {
                    return true;
                }
            }

            return false;
        }

        private static bool allowedLogging(LogLevel logLevel, LogType logType)
        {
            // Converts to the Unity type so both overloads share one set of rules; e.g. Info
            // becomes Log, which only All allows.
            UnityLogType unityLogType = ToUnityLogLevel(logType);
            return allowedLogging(logLevel, unityLogType);
        }
        #endregion
    }
}
