/*
 * Prepares the persistent settings folder at startup. It makes sure the folder exists and holds
 * copies of the bundled streaming-asset files, and that the import and temporary folders exist.
 * Setup acts on at most one of four cases, checked in order: folder missing, version file missing,
 * a listed file missing, or a stored version older than the application's. Each case recopies
 * every listed file. The first two write the version file before copying, and the version case
 * writes it after. Any exception is logged and rethrown.
 */
using GALLANIX.Logging;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using System.IO;

namespace TELTALIA
{
    public class ApplicationFilesSetup
    {
        private readonly GALLANIX.Logging.ILogger logger;
        private readonly IHCVApplication application;

        public ApplicationFilesSetup(GALLANIX.Logging.ILogger logger, IHCVApplication application)
        {
            this.logger = logger;
            this.application = application;
        }

        public void Setup()
        {
            try
            {
                // version.txt stores the integer application.Version written at the last setup;
                // the upgrade check below compares against it.
                string versionsurce = Path.Combine(application.ApplicationSettingsDataFolder, "version.txt");
                if (!Directory.Exists(application.ApplicationSettingsDataFolder))
                {
                    logger?.Log(application.ApplicationSettingsFolderName + " does not exists. Setting up " + application.ApplicationSettingsFolderName +".");
                    Directory.CreateDirectory(application.ApplicationSettingsDataFolder);
                    File.WriteAllText(versionsurce, application.Version.ToString());
                    moveFilesFromStreaimgAssetsToPersistentFolder();

                }
                else if (!File.Exists(versionsurce))
                {
                    logger?.Log("Version file does not exists. Setting up " + application.ApplicationSettingsFolderName + ".");
                    File.WriteAllText(versionsurce, application.Version.ToString());
                    moveFilesFromStreaimgAssetsToPersistentFolder();
                }
                else if (isAnyFileMissing())
                {
                    logger?.Log("Some files are missing from the " + application.ApplicationSettingsFolderName + ". Setting up " + application.ApplicationSettingsFolderName + ".");
                    moveFilesFromStreaimgAssetsToPersistentFolder();
                }
                else if (Convert.ToInt32(File.ReadAllText(versionsurce)) < application.Version)
                {
                    logger?.Log(string.Format("Upgrading {0} to version: {1}", application.ApplicationSettingsFolderName, application.Version));
                    moveFilesFromStreaimgAssetsToPersistentFolder();
                    File.WriteAllText(application.ApplicationSettingsDataFolder + "/version.txt", application.Version.ToString());
                }
                // These folder checks run on every call, whichever branch above was taken.
                if (!Directory.Exists(application.ImportedPackagesFolder))
                {
                    Directory.CreateDirectory(application.ImportedPackagesFolder);
                }
                if (!Directory.Exists(application.TemporaryFolderPath))
                {
                    Directory.CreateDirectory(application.TemporaryFolderPath);
                }
            }
            catch (Exception ex)
            {
                logger?.Log("Error during application settings setup.");
                logger?.LogException(ex);
                // Rethrows after logging, so the caller still sees the setup failure.
                throw ex;
            }
        }

        private bool isAnyFileMissing()
        {
            // Returns true on the first listed file that has no copy in the settings folder.
            foreach (var file in application.FilesFromStreamingFolder)
            {
                if (!File.Exists(Path.Combine(application.ApplicationSettingsDataFolder, file)))
                {
                    return true;
                }
            }
            return false;
        }


		private void moveFilesFromStreaimgAssetsToPersistentFolder()
		{            
            foreach (var file in application.FilesFromStreamingFolder)
			{
                // Only '/' separates folders. For "PDF Fonts/zh-CN-SimSun.ttf" the last slash is
                // at index 9, so "PDF Fonts" is created under the settings folder before the file
                // is written.
                int lastSlashIndex = file.LastIndexOf("/", StringComparison.Ordinal);
                if (lastSlashIndex > -1)
                {
                    createDirectoryStructure(application.ApplicationSettingsDataFolder, file.Substring(0, lastSlashIndex));
                }
                if (Application.platform == RuntimePlatform.Android)
                {
                    WWW reader = new WWW(Application.streamingAssetsPath + "/" + file);
                    while (!reader.isDone)
                    {
                    }
                    // WriteAllBytes replaces any existing copy, so no delete is needed on this
                    // path.
                    File.WriteAllBytes(application.ApplicationSettingsDataFolder + "/" + file, reader.bytes);
                }
                else
                {
                    // A listed file absent from streaming assets is skipped without notice. Its
                    // copy then stays missing, and isAnyFileMissing triggers a recopy on every
                    // later startup.
                    if (File.Exists(Application.streamingAssetsPath + "/" + file))
					{
						if (File.Exists(application.ApplicationSettingsDataFolder + "/" + file))
						{
							// File.Copy without the overwrite flag throws if the target exists, so
							// the old copy is removed first.
							File.Delete(application.ApplicationSettingsDataFolder + "/" + file);
						}
                        File.Copy(Application.streamingAssetsPath + "/" + file, application.ApplicationSettingsDataFolder + "/" + file);
                    }

                }
            }
        }

        /// <summary>
        /// Creates each prefix of the relative path in turn. For root R and "a/b" it checks R/a,
        /// then R/a/b.
        /// </summary>
        private static void createDirectoryStructure(string rootDirectoryPath, string relativePath)
        {
            var directories = relativePath.Split('/');
            for(var i = 0; i < directories.Length; i++)
            {
                var directoryToCreate = rootDirectoryPath + "/" + string.Join("/", directories.Take(i + 1).ToArray());
                if (!Directory.Exists(directoryToCreate))
                {
                    Directory.CreateDirectory(directoryToCreate);
                }
            }
        }
    }
}
