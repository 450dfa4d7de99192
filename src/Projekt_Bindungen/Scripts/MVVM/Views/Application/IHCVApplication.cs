using TELTALIA.Models;
using System.Collections.Generic;

namespace TELTALIA
{
    public interface IHCVApplication
    {
        /// <summary>
        /// Three separate version values: int Version, string ApplicationVersion and int
        /// BundleVersion.
        /// </summary>
        int Version { get; }
        string ApplicationSettingsFolderName { get; }
        string ApplicationSettingsDataFolder { get; }
        string ServerURL { get; }
        string AppDataFolder { get; }
        string ImportedPackagesFolder { get; }
        /// <summary>
        /// The same folder is given both as a full path and as a relative path.
        /// </summary>
        string ImportedPackagesFolderRelativePath { get; }

        /// <summary>
        /// Path to drill without zone - hockey.
        /// </summary>
        string EmptyCourtHockeyImagePath { get; }
        /// <summary>
        /// Path to drill without zone - inline.
        /// </summary>
        string EmptyCourtInlineImagePath { get; }
        /// <summary>
        /// Path to drill without zone - ringette.
        /// </summary>
        string EmptyCourtRingetteImagePath { get; }
        string DefaultClubIconImagePath { get; }
        string TELTALIAPdfLogoPath { get; }
        string TELTALIAIceLogoPath { get; }
        /// <summary>
        /// Half-court images exist per sport mode, matching the empty-court set above.
        /// </summary>
        string HalfCourtHockeyImagePath { get; }
        string HalfCourtInlineImagePath { get; }
        string HalfCourtRingetteImagePath { get; }
        /// <summary>
        /// One jersey image per color; the colors differ from those of LineColor.
        /// </summary>
        string JerseyBlackImagePath { get; }
        string JerseyWhiteImagePath { get; }
        string JerseyBlueImagePath { get; }
        string JerseyYellowImagePath { get; }
        string JerseyGreenImagePath { get; }
        string JerseyRedImagePath { get; }
        string TemporaryFolderPath { get; }
        string ApplicationVersion { get; }
        /// <summary>
        /// In config: StandardFont
        /// </summary>
        string PdfStandardFont { get; }
        /// <summary>
        /// In config: StandardFontBold
        /// </summary>
        string PdfStandardFontBold { get; }
        /// <summary>
        /// In config: ChineseFont
        /// </summary>
        string PdfChineseFont { get; }
        /// <summary>
        /// In config: ChineseFontBold
        /// </summary>
        string PdfChineseFontBold { get; }
        int BundleVersion { get; }
        bool IsMobileVersion { get; }
        Platform Platform { get; }
        string AzureAccount { get; }
        string AzureAccessKey { get; }
        /// <summary>
        /// True if error with drill was encountered.
        /// </summary>
        bool AllowedToOpenDrillStoreLink { get; }
        IEnumerable<string> FilesFromStreamingFolder { get; }
    }
}
