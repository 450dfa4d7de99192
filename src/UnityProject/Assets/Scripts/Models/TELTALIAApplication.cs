/*
 * Supplies the application's environment to the rest of the code: version numbers, the folder
 * layout under Unity's persistent data path, paths of bundled images and fonts, server and storage
 * settings, and the current platform. Nearly every path is computed on each read from the
 * persistent folder captured in the constructor. FilesFromStreamingFolder lists the files that
 * ApplicationFilesSetup copies into ApplicationSettingsDataFolder, and the image and font path
 * properties point at those copies. A new asset path therefore needs a matching list entry. Server
 * and storage settings come from environment variables, with fixed fallback strings.
 */
using TELTALIA.Models;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TELTALIA
{
    public class TELTALIAApplication : IHCVApplication
    {
        public string ApplicationVersion { get; private set; }
        public int BundleVersion { get; private set; }
        public bool IsMobileVersion { get; private set; }
        /// <summary>
        /// ApplicationFilesSetup compares this with the number in version.txt. For example, raising
        /// it to 17 while the file holds "16" recopies every listed file on the next start.
        /// </summary>
        public int Version { get { return 16; } }
        public string ApplicationSettingsFolderName { get { return "ApplicationSettings"; } }
        /// <summary>
        /// The asset paths below append "/" and a file name to this combined folder.
        /// </summary>
        public string ApplicationSettingsDataFolder { get { return System.IO.Path.Combine(_persistentFolder, ApplicationSettingsFolderName); } }
        public string AppDataFolder { get { return _persistentFolder; } }
        /// <summary>
        /// The relative path already starts with a slash, so plain concatenation yields
        /// "&lt;persistent&gt;/ImportedPackages".
        /// </summary>
        public string ImportedPackagesFolder { get { return _persistentFolder + ImportedPackagesFolderRelativePath; } }
        public string ImportedPackagesFolderRelativePath { get { return "/ImportedPackages"; } }

        /// <summary>
        /// Read from the environment on every access. When the variable is unset, the fallback text
        /// is returned and used as the account name.
        /// </summary>
        public string AzureAccount { get { return Environment.GetEnvironmentVariable("TELTALIA_AZURE_ACCOUNT") ?? "YOUR_AZURE_STORAGE_ACCOUNT"; } }

        public string AzureAccessKey { get { return Environment.GetEnvironmentVariable("TELTALIA_AZURE_KEY") ?? "YOUR_AZURE_STORAGE_ACCESS_KEY";} }

        public string ServerURL { get
            {
                // Also read on each access, with a fixed fallback when the variable is unset.
                return Environment.GetEnvironmentVariable("TELTALIA_SERVER_URL") ?? "https://api.drillboard.example";
            } }
        public string EmptyCourtHockeyImagePath { get { return ApplicationSettingsDataFolder + "/forPdfHockeyRink2022.jpg"; } } 
        public string EmptyCourtInlineImagePath { get { return ApplicationSettingsDataFolder + "/forPdfInlineRink2022.jpg"; } }
        public string EmptyCourtRingetteImagePath { get { return ApplicationSettingsDataFolder + "/forPdfRingetteRink2022.jpg"; } }
        public string DefaultClubIconImagePath { get { return ApplicationSettingsDataFolder + "/TELTALIA_logo.jpg"; } }     
        public string TELTALIAPdfLogoPath { get { return ApplicationSettingsDataFolder + "/TELTALIAPdfLogo.jpg"; } }
        public string TELTALIAIceLogoPath { get { return ApplicationSettingsDataFolder + "/TELTALIAIceLogo.png"; } }
        public string HalfCourtHockeyImagePath { get { return ApplicationSettingsDataFolder + "/forPdfHalfCourtHockey.jpg"; } }
        public string HalfCourtInlineImagePath { get { return ApplicationSettingsDataFolder + "/forPdfHalfCourtInline.jpg"; } }
        public string HalfCourtRingetteImagePath { get { return ApplicationSettingsDataFolder + "/forPdfHalfCourtRingette.jpg"; } }
        public string JerseyBlackImagePath { get { return ApplicationSettingsDataFolder + "/jersey_black.jpg"; } }
        public string JerseyWhiteImagePath { get { return ApplicationSettingsDataFolder + "/jersey_white.jpg"; } }
        public string JerseyBlueImagePath { get { return ApplicationSettingsDataFolder + "/jersey_blue.jpg"; } }
        public string JerseyYellowImagePath { get { return ApplicationSettingsDataFolder + "/jersey_yellow.jpg"; } }
        public string JerseyGreenImagePath { get { return ApplicationSettingsDataFolder + "/jersey_green.jpg"; } }
        public string JerseyRedImagePath { get { return ApplicationSettingsDataFolder + "/jersey_red.jpg"; } }
        public string TemporaryFolderPath { get { return _persistentFolder + "/" + temporaryFolderName; } }
        public string PdfStandardFont { get { return System.IO.Path.Combine(ApplicationSettingsDataFolder, "PDF Fonts", "en-US-NunitoSans-Light.ttf"); } }
        public string PdfStandardFontBold { get { return System.IO.Path.Combine(ApplicationSettingsDataFolder, "PDF Fonts", "en-US-NunitoSans-SemiBold.ttf"); } }
        public string PdfChineseFont { get { return System.IO.Path.Combine(ApplicationSettingsDataFolder, "PDF Fonts", "zh-CN-SimSun.ttf"); } }
        /// <summary>
        /// Both Chinese properties resolve to the same SimSun file, the only Chinese font in the
        /// copied list.
        /// </summary>
        public string PdfChineseFontBold { get { return System.IO.Path.Combine(ApplicationSettingsDataFolder, "PDF Fonts", "zh-CN-SimSun.ttf"); } }

        private string _persistentFolder;
        public TELTALIAApplication(string applicationVersion, int bundleVersion, bool isMobileVersion)
        {
            ApplicationVersion = applicationVersion;
            BundleVersion = bundleVersion;
            IsMobileVersion = isMobileVersion;
            // Captured once, so the path properties can be read later without calling the Unity
            // API again.
            _persistentFolder = Application.persistentDataPath;
        }

        private static string temporaryFolderName = "tmp";

        public IEnumerable<string> FilesFromStreamingFolder
        {
            get
            {
                // A new list is built on each read. Entries containing "/" are subpaths, and setup
                // creates their folders before copying.
                return new List<string>()
                {
                    "forPdfHockeyRink2022.jpg",
                    "forPdfInlineRink2022.jpg",
                    "forPdfRingetteRink2022.jpg",
                    "TELTALIA_logo.jpg",
                    "TELTALIAPdfLogo.jpg",
                    "TELTALIAIceLogo.png",
                    "forPdfHalfCourtHockey.jpg",
                    "forPdfHalfCourtInline.jpg",
                    "forPdfHalfCourtRingette.jpg",
                    "jersey_black.jpg",
                    "jersey_white.jpg",
                    "jersey_blue.jpg",
                    "jersey_yellow.jpg",
                    "jersey_red.jpg",
                    "jersey_green.jpg",
                    "Arial Narrow.ttf",
                    "PDF Fonts/zh-CN-SimSun.ttf",
                    "PDF Fonts/en-US-NunitoSans-Light.ttf",
                    "PDF Fonts/en-US-NunitoSans-SemiBold.ttf",
                };
            }
        }
        public Platform Platform
        {
            get
            {
                // Any platform not listed, such as Linux, falls through to Windows.
                switch (Application.platform)
                {
                    case RuntimePlatform.IPhonePlayer:
                        return Platform.iOs;
                    case RuntimePlatform.WindowsPlayer:
                        return Platform.Windows;
                    case RuntimePlatform.WindowsEditor:
                        return Platform.Windows;
                    case RuntimePlatform.OSXEditor:
                        return Platform.Mac;
                    case RuntimePlatform.OSXPlayer:
                        return Platform.Mac;
                    case RuntimePlatform.Android:
                        return Platform.Android;
                    default:
                        return Platform.Windows;
                }
            }
        }

        public bool AllowedToOpenDrillStoreLink
        {
            get
            {
                // False only on the iPhone player; every other platform reports true.
                return Application.platform != RuntimePlatform.IPhonePlayer;
            }
        }
    }

    public static class TELTALIAApplicationExtensionMethods
    {
        /// <summary>
        /// Builds a unique name inside the temporary folder. For example, extension "pdf" gives
        /// "&lt;tmp&gt;/&lt;guid&gt;.pdf". The extension is passed without a dot, and no file is
        /// created. The folder itself exists only after ApplicationFilesSetup.Setup has run.
        /// </summary>
        public static string GetTemporaryFilePath(this IHCVApplication application, string extension)
        {
            return System.IO.Path.Combine(application.TemporaryFolderPath, Guid.NewGuid().ToString() + "." + extension);
        }
    }
}
