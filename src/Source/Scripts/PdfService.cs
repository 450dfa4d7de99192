/*
 * Builds PDF files with sharpPDF for a team lineup, a training package (full or compact layout)
 * and a single drill, each written to a caller-given path. Each public export creates a fresh
 * pdfDocument and calls initializeResources with flags that pick the fonts, court, jersey and logo
 * images it needs. That call caches the resulting font and image references in instance fields.
 * The export then adds pages and draws on them through private helpers that read those fields, and
 * ends with createPDF. Helpers must run only after initializeResources has filled the fields they
 * use for the current document. Coordinates are PDF points with y growing upward, from fixed
 * offsets.
 */
using System;
using TELTALIA.Models;
using System.IO;
using GALLANIX.Localization;
using UnityEngine;
using GALLANIX;
using TELTALIA.DataAccess;
using Newtonsoft.Json;
using System.Linq;
using System.Collections.Generic;
using sharpPDF;
using sharpPDF.Fonts;
using sharpPDF.Elements;
using sharpPDF.Enumerators;
using sharpPDF.Collections;

namespace TELTALIA
{
	public class PdfService : IPdfService
    {
        /// <summary>
        /// Injected collaborators, kept for the lifetime of the service: players come from the team
        /// repository, scene previews from the scene repository, and file paths and fonts from the
        /// application object.
        /// </summary>
        private ITeamRepository _teamRepository;
		private ISceneRepository _sceneRespoitory;
		private IUSerSettings _userSettings;
		private IHCVApplication _application;
        private Localizator _localizator;
        private SynchronizedUserSettings _synchronizedUserSettings;

        /// <summary>
        /// Raw bytes of the empty court image, loaded by initializeResources when its
        /// emptyCourtImageInit flag is set; they serve as the fallback for any scene whose preview
        /// is missing or unreadable.
        /// </summary>
        private byte[] emptySceneImage;
		/// <summary>
		/// References into the current pdfDocument; each is overwritten by initializeResources or
		/// an export, so they are only meaningful for the document being built right now.
		/// </summary>
		private pdfImageReference emptySceneImageReference;
		private pdfImageReference drillImageReference;
		private pdfImageReference halfCourtImageReference;
		private pdfImageReference jerseyBlackImageReference;
		private pdfImageReference jerseyWhiteImageReference;
		private pdfImageReference jerseyBlueImageReference;
		private pdfImageReference jerseyYellowImageReference;
		private pdfImageReference jerseyGreenImageReference;
		private pdfImageReference jerseyRedImageReference;
		/// <summary>
		/// Normal and bold TrueType fonts registered as "Font1" and "Font2"; every text call and
		/// every width measurement in the helpers uses one of these two.
		/// </summary>
		private pdfAbstractFont fontNormal;
		private pdfAbstractFont fontBold;
		private pdfImageReference logoImageReference;

        /// <summary>
        /// Page size passed to every addPage call; pageHeight is also used to turn top-down offsets
        /// into PDF y values for the note lines on drill pages.
        /// </summary>
        private const int pageHeight = 842;
        private const int pageWidth = 595;
        /// <summary>
        /// Shared left x coordinate for logos, scene rows, footers and separators, so those
        /// elements line up on one left edge.
        /// </summary>
        private const float steg = 36.85f;


		/// <summary>
		/// Only stores the dependencies; no files are read and no fonts are loaded until an export
		/// method runs.
		/// </summary>
		public PdfService(ITeamRepository teamRepository, 
            ISceneRepository sceneRepository,
            IUSerSettings userSettings, 
            IHCVApplication application, 
            Localizator localizator,
            SynchronizedUserSettings synchronizedUserSettings)
		{
			_teamRepository = teamRepository;
			_sceneRespoitory = sceneRepository;
			_application = application;
			_userSettings = userSettings;
            _localizator = localizator;
            _synchronizedUserSettings = synchronizedUserSettings;
		}

		/// <summary>
		/// Picks one of four font paths from the application: the bold flag chooses regular or
		/// bold, and a selected language of zh_CN switches to the Chinese font pair, with the
		/// standard pair for all other languages.
		/// </summary>
		private string getFontPath(bool bold)
		{
			if (bold)
			{
                if (_userSettings.SelectedLanguageTag == LanguageTag.zh_CN)
                {
                    return _application.PdfChineseFontBold;
                }
                else
                {
				    return _application.PdfStandardFontBold;
                }
			}
			else
			{
                if (_userSettings.SelectedLanguageTag == LanguageTag.zh_CN)
                {
                    return _application.PdfChineseFont;
                }
                else
                {
				    return _application.PdfStandardFont;
                }
			}
		}

        /// <summary>
        /// Registers resources on the given document, one flag per group: regular font, bold font,
        /// half-court image, empty-court bytes and the six jerseys; the logo is always added.
        /// Groups whose flag is false leave their fields as they were. Any required image file that
        /// does not exist raises FileNotFoundException before pages are drawn, so the export fails
        /// without writing a file.
        /// </summary>
        private void initializeResources(sharpPDF.pdfDocument toThisPDF, bool font1, bool font2,bool halfcourtImageInit, bool emptyCourtImageInit, bool jerseys)
        {
			if (font1)
			{
				// The font is added under a fixed key and read back with the same key; the key
				// string in both calls must match for the reference to resolve.
				toThisPDF.addTrueTypeFont(getFontPath(false), "Font1"); 
				fontNormal = toThisPDF.getFontReference("Font1");
			}
			if (font2)
			{
				toThisPDF.addTrueTypeFont(getFontPath(true), "Font2");
				fontBold = toThisPDF.getFontReference("Font2");
			}
            if (halfcourtImageInit)
            {
                // The half-court image depends on the sport currently selected in the
                // CreatorControl singleton, so the same export can produce different courts
                // depending on global editor state.
                switch (Singleton<CreatorControl>.Instance.SportSelected)
                {
                    case Sportmode.EISHOCKEY:
                        if (!File.Exists(_application.HalfCourtHockeyImagePath))
                        {
                            // Aborts the export when the hockey half-court file is absent; no
                            // fallback image is used.
                            throw new FileNotFoundException("The empty scene image does not exist.");
                        }
                        else
                        {
                            // All three sport branches register their image under the same
                            // "HalfCourt" key, which the lookup after the switch relies on.
                            var halfCourtImage = File.ReadAllBytes(_application.HalfCourtHockeyImagePath);
                            toThisPDF.addImageReference(halfCourtImage, "HalfCourt");
                        }
                        break;

                    case Sportmode.INLINE:

                        if (!File.Exists(_application.HalfCourtInlineImagePath))
                        {
                            throw new FileNotFoundException("The empty scene image does not exist.");
                        }
                        else
                        {
                            var halfCourtImage = File.ReadAllBytes(_application.HalfCourtInlineImagePath);
                            toThisPDF.addImageReference(halfCourtImage, "HalfCourt");
                        }
                        break;

                    case Sportmode.RINGETTE:

                        if (!File.Exists(_application.HalfCourtRingetteImagePath))
                        {
                            throw new FileNotFoundException("The empty scene image does not exist.");
                        }
                        else
                        {
                            var halfCourtImage = File.ReadAllBytes(_application.HalfCourtRingetteImagePath);
                            toThisPDF.addImageReference(halfCourtImage, "HalfCourt");
                        }
                        break;
                    default:
                        Debug.Log("Sport not yet implemented");
                        break;
                }
                // The reference fetched here is used for every formation drawn with drawFormation,
                // drawFormationBig and the empty-formation helpers.
                halfCourtImageReference = toThisPDF.getImageReference("HalfCourt");                
            }


			if (emptyCourtImageInit)
			{
				// Unlike the half court, the empty court is kept as raw bytes and not registered
				// here; each export registers it itself under keys such as "SceneImage" plus an
				// index, "drillPreview" or "emptyRink".
				switch (Singleton<CreatorControl>.Instance.SportSelected)
				{
					case Sportmode.EISHOCKEY:

						if (!File.Exists(_application.EmptyCourtHockeyImagePath))
						{
							throw new FileNotFoundException("The empty scene image does not exist.");
						}
						else
						{
							// This file is read only when it exists; a missing one throws here
							// rather than leaving emptySceneImage unset.
							emptySceneImage = File.ReadAllBytes(_application.EmptyCourtHockeyImagePath);
						}
						break;

                    case Sportmode.INLINE:
                        Debug.Log("hier inline");
                        if (!File.Exists(_application.EmptyCourtInlineImagePath))
                        {
                            throw new FileNotFoundException("The empty scene image does not exist.");
                        }
                        else
                        {
                            emptySceneImage = File.ReadAllBytes(_application.EmptyCourtInlineImagePath);
                        }
										break;

                    case Sportmode.RINGETTE:

                        if (!File.Exists(_application.EmptyCourtRingetteImagePath))
                        {
                            throw new FileNotFoundException("The empty scene image does not exist.");
                        }
                        else
                        {
                            emptySceneImage = File.ReadAllBytes(_application.EmptyCourtRingetteImagePath);
                        }
                        break;

                    default:
                        break;
				}
			}

			// Each of the six jersey files is checked and read in turn: black, white, blue,
			// yellow, green, red. A missing file throws before any jersey is registered, so the
			// document never receives only part of the set.
			if (jerseys)
			{
				if (!File.Exists(_application.JerseyBlackImagePath))
				{
					throw new FileNotFoundException("JerseyBlack image does not exist.");
				}
				else
				{
					byte[] jerseyBlack = File.ReadAllBytes(_application.JerseyBlackImagePath);

					if (!File.Exists(_application.JerseyWhiteImagePath))
					{
						throw new FileNotFoundException("JerseyWhite image does not exist.");
					}
					else
					{
						byte[] jerseyWhite = File.ReadAllBytes(_application.JerseyWhiteImagePath);

						if (!File.Exists(_application.JerseyBlueImagePath))
						{
							throw new FileNotFoundException("JerseyBlue image does not exist.");
						}
						else
						{
							byte[] jerseyBlue = File.ReadAllBytes(_application.JerseyBlueImagePath);

							if (!File.Exists(_application.JerseyYellowImagePath))
							{
								throw new FileNotFoundException("JerseyYellow image does not exist.");
							}
							else
							{
								byte[] jerseyYellow = File.ReadAllBytes(_application.JerseyYellowImagePath);

								if (!File.Exists(_application.JerseyGreenImagePath))
								{
									throw new FileNotFoundException("JerseyGreen image does not exist.");
								}
								else
								{
									byte[] jerseyGreen = File.ReadAllBytes(_application.JerseyGreenImagePath);

									if (!File.Exists(_application.JerseyRedImagePath))
									{
										throw new FileNotFoundException("JerseyRed image does not exist.");
									}
									else
									{
										byte[] jerseyRed = File.ReadAllBytes(_application.JerseyRedImagePath);

										// Each jersey is registered under its own fixed key and
										// immediately looked up; drawFormation, drawFormationBig
										// and drawFormationCompact map a line colour to one of
										// these references.
										toThisPDF.addImageReference(jerseyBlack, "jersey_black");
										jerseyBlackImageReference = toThisPDF.getImageReference("jersey_black");

										toThisPDF.addImageReference(jerseyWhite, "jersey_white");
										jerseyWhiteImageReference = toThisPDF.getImageReference("jersey_white");

										toThisPDF.addImageReference(jerseyBlue, "jersey_blue");
										jerseyBlueImageReference = toThisPDF.getImageReference("jersey_blue");

										toThisPDF.addImageReference(jerseyYellow, "jersey_yellow");
										jerseyYellowImageReference = toThisPDF.getImageReference("jersey_yellow");

										toThisPDF.addImageReference(jerseyGreen, "jersey_green");
										jerseyGreenImageReference = toThisPDF.getImageReference("jersey_green");

										toThisPDF.addImageReference(jerseyRed, "jersey_red");
                                        jerseyRedImageReference = toThisPDF.getImageReference("jersey_red");                                  
									}
								}
							}
						}
					}
				}
			}

            //if club icon is set it should ALWAYS be used here.
            var logoImage = UnityHelper.ConvertToJpgImage(_synchronizedUserSettings.ClubIcon);
            // A null result from the club-icon conversion switches to the bundled logo file read
            // from the application's logo path.
            if (logoImage == null) {
                logoImage = File.ReadAllBytes(_application.TELTALIAPdfLogoPath);
            }
            
            // The logo is registered on every export regardless of the flags, because every page
            // header draws logoImageReference.
            toThisPDF.addImageReference(logoImage, "Logo");
            logoImageReference = toThisPDF.getImageReference("Logo");
        }

		/// <summary>
		/// Writes a single page: logo, date, team name, a 3 by 4 grid of twelve formation slots
		/// drawn with drawFormationBig or drawEmptyFormationBig, and a three-column roster from
		/// drawRosterBig. It requests both fonts, the half court and the jerseys but not the
		/// empty-court bytes.
		/// </summary>
		public void LineupToPdf(string filePath, TELTALIA.Models.Team team)
		{
			sharpPDF.pdfDocument PDFDoc = new sharpPDF.pdfDocument("Lineup", "");            

            initializeResources(PDFDoc,true,true,true,false,true);

			List<Line> lineup;
			// A team with no lineup list is drawn as twelve empty formation slots instead of
			// failing on the null list.
			if (team.Lineup == null)
			{
				lineup = new List<Line>();
			}
			else
			{
				lineup = team.Lineup;
			}              
			 
			sharpPDF.pdfPage page = PDFDoc.addPage(pageHeight, pageWidth); 
			page.addImage(logoImageReference, 45f, 638f, 104f, 104f);
			// The date uses the user's custom DateFormat string, so its text and length vary by
			// user setting.
			var currentDateString = DateTime.Now.ToString(_userSettings.DateFormat);              
			page.addTextAlignedToRight(currentDateString, 559.3f, 806.0f, fontNormal, 12);
            // The team name is upper-cased and cut to the first line that fits 300 points at size
            // 15, then drawn bold at 16 centred at x 297.5, half of the 595-point page width.
            var header = cropTextToSingleLine(team.Name.ToUpper(),300,15,predefinedAlignment.csCenter);
			page.addCenteredText(header, 297.5f, 790.0f, fontBold, 16);
			page.addText("www.rinkplanner.example", 402.0f, 24.1f, fontNormal, 12);

			// Top-left slot of the formation grid; rows then step down by 192.4 and columns across
			// by 133.8.
			float startXPosition = steg ;
			float startYPosition = 447.3f;


			// Twelve slots fill three rows of four. At i = 4 and i = 8 the row moves down and x
			// resets to steg; for example i = 5 is drawn at x = 36.85 + 133.8 = 170.65, y = 447.3
			// − 192.4 = 254.9. Lineup entries beyond the twelfth are never drawn.
			for (int i = 0; i < 12; i++)
			{				
				if (i % 4 == 0 && i != 0)
				{
					startYPosition -= 192.4f ;
					startXPosition = steg;
				}

				// Slots past the end of the lineup and lines flagged IsEmpty both become blank
				// placeholder formations.
				if (i >= lineup.Count || lineup[i].IsEmpty)
				{
					drawEmptyFormationBig(page, startXPosition, startYPosition);
				}
				else
				{
					// Passing false selects the jersey-icon variant of the formation header rather
					// than the colour-name text.
					drawFormationBig(false, page, lineup[i], startXPosition, startYPosition);
				}


				startXPosition += 133.8f; 
			}

			// Players are taken from the team repository, not from the team object, and sorted
			// ascending by number; drawRosterBig shows at most the first 30.
			drawRosterBig(page, _teamRepository.GetAllPlayersInTeam(team).OrderBy(x => x.Number).ToList());

			// createPDF writes the finished document to filePath; nothing is written before this
			// call.
			PDFDoc.createPDF(filePath);
			page = null;
			PDFDoc = null;
		}

		/// <summary>
		/// Convenience overload: with no date the current date is printed, and with no archive
		/// previews come from the scene repository.
		/// </summary>
		public void PackageToPdf(string filePath, Package package)
		{
			PackageToPdf(filePath, package, null, null);
		}

		/// <summary>
		/// Produces an optional team page followed by exercise pages holding up to three scenes
		/// each. Previews come from the archive's files when an archive is given, otherwise from
		/// the scene repository. The date comes from dateTime when given. Every resource group is
		/// requested because the team page needs jerseys and the half court, and the scene pages
		/// need the empty-court fallback.
		/// </summary>
		public void PackageToPdf(string filePath, Package package, DateTime? dateTime, HockeyArchive archive)
		{
			var PDFDoc = new sharpPDF.pdfDocument("Package", "");

			initializeResources(PDFDoc, true, true, true, true, true);


			// Exercise page count is the scene count divided by three, rounded up: 7 scenes give 3
			// pages, and 0 scenes give no exercise pages.
			int numberOfPages = Mathf.CeilToInt((package.ScenesInPackage.Count / 3.0f));
			// Footer author text: a translated label followed by the user's first and last name.
			string autor = _localizator.GetTranslationByKey("PDF_Author_Text") + ": " + _userSettings.FirstName + " " + _userSettings.LastName;
			string currentDateString;
			if (dateTime == null)
			{
				currentDateString = DateTime.Now.ToString(_userSettings.DateFormat);
			}
			else
			{
				currentDateString = dateTime.Value.ToString(_userSettings.DateFormat);
			}

			List<Line> lineup;
			// Without a team the lineup is an empty list; a team whose Lineup is null passes null
			// through, which the slot loop below checks for.
			if (package.Team == null)
			{
				lineup = new List<Line>();
			}
			else
			{
				lineup = package.Team.Lineup;
			}

			// Total duration in minutes, summed over all scenes and shown on the first exercise
			// page.
			int time = 0;
			foreach (var scene in package.ScenesInPackage)
			{
				time += scene.Minutes;
			}

			// Page numbering defaults to exercise pages only; a team page adds one to the total
			// and shifts the first exercise page to number 2.
			int totalPages = numberOfPages;
			int firstExercisePageNumber = 1;

			// The team page is emitted only when the package has a team.
			if (package.Team != null)
			{
				sharpPDF.pdfPage page = PDFDoc.addPage(pageHeight, pageWidth);
                              
				page.addCenteredText(package.Name.ToUpper(), 297.5f, 790f, fontBold, 16);
				page.addTextAlignedToRight(currentDateString, 559.3f, 806.0f, fontNormal, 12);

                page.addImage(logoImageReference, 38.6f, 657.1f, 95.1f, 95.1f);

				// Notes area: a translated label and three grey rules 22 points apart for
				// handwriting.
				page.addText(_localizator.GetTranslationByKey("Player_Notes_Text") + ":", 145.5f, 732.0f, fontNormal, 10);
				page.drawLine(145.5f, 710.0f, 559.3f, 710.0f, new sharpPDF.pdfColor(160, 160, 160), 1);
				page.drawLine(145.5f, 688.0f, 559.3f, 688.0f, new sharpPDF.pdfColor(160, 160, 160), 1);
				page.drawLine(145.5f, 666.0f, 559.3f, 666.0f, new sharpPDF.pdfColor(160, 160, 160), 1);


				// Same 3 by 4 grid as the lineup export but with the smaller formation: x starts
				// at 143.1 and steps 107, rows step 192.5; slot i = 6 lands at x = 357.1, y =
				// 261.8.
				float x = 143.1f;
				float y = 454.3f;
				for (int i = 0; i < 12; i++)
				{

					if (i % 4 == 0 && i != 0)
					{
						y -= 192.5f;
						x = 143.1f;
					}

					// Null lineup, slots past its end and lines flagged IsEmpty all draw the blank
					// formation.
					if (lineup == null || i >= lineup.Count)
					{
						drawEmptyFormation(page, x, y);
					}
					else if (lineup[i].IsEmpty)
					{
						drawEmptyFormation(page, x, y);
					}
					else
					{
						drawFormation(false, page, lineup[i], x, y);
					}

					x += 107f;
				}

				// Roster players come from the package's team object, sorted ascending by number.
				drawRoster(page, package.Team.Players.OrderBy(p => p.Number).ToList());

				totalPages = numberOfPages + 1;
				firstExercisePageNumber = 2;

				// The team page is always page 1 of totalPages.
				drawFooter(page, 1, totalPages, autor);
			}

            // Every scene preview is registered before any exercise page is drawn, under the key
            // "SceneImage" plus the scene's index in ScenesInPackage. The page loop fetches each
            // image by that same key.
            for (int i = 0; i < package.ScenesInPackage.Count; i++)
			{
				try
				{
					byte[] preview = null;

					if (archive == null)
					{
						preview = _sceneRespoitory.GetPreview(package.ScenesInPackage[i]);
					}
					else
					{
						preview = File.ReadAllBytes(archive.GetScenePreviewPath(package.ScenesInPackage[i]));
					}

					// A null preview is replaced by the empty-court bytes so each index still gets
					// an image under its key.
					if (preview != null)
					{
                        PDFDoc.addImageReference(preview, "SceneImage" + i);
					}
					else
					{
						PDFDoc.addImageReference(emptySceneImage, "SceneImage" + i);
					}
				}
				catch
				{
					// Any exception while reading a preview, such as a missing archive file, also
					// falls back to the empty court, so one bad scene does not abort the export.
					PDFDoc.addImageReference(emptySceneImage, "SceneImage" + i);
				}
			}

			
			// Each exercise page repeats the date, the package name and the logo, then holds up to
			// three scene rows.
			for (int i = 0; i < numberOfPages; i++)
			{
				sharpPDF.pdfPage page = PDFDoc.addPage(pageHeight, pageWidth);

				page.addTextAlignedToRight(currentDateString, 559.3f, 806.0f, fontNormal, 12);
                page.addCenteredText(package.Name.ToUpper(), 277.5f, 806.0f, fontBold, 16);
				page.addImage(logoImageReference, steg, 723f, 76f, 76);

                // Only the first exercise page shows the package duration, description and
                // keypoints in two boxes; later pages show a notes label and three grey rules 16
                // points apart instead.
                if (i == 0)
				{
					drawPackageDurationDescriptionAndKeypointsOnExercisePages(page, time, package.Description, package.Keypoints, new BoundingBox(124.7f, 707f, 253.2f, 95.0f), new BoundingBox(392.9f, 707f, 166.4f, 95.0f));
				}
				else
				{
					page.addText(_localizator.GetTranslationByKey("Player_Notes_Text") + ":", 124.7f, 782f, fontNormal, 10);
					page.drawLine(124.7f, 766f, 559.3f, 766f, new sharpPDF.pdfColor(160, 160, 160), 1);
					page.drawLine(124.7f, 750f, 559.3f, 750f, new sharpPDF.pdfColor(160, 160, 160), 1);
					page.drawLine(124.7f, 734f, 559.3f, 734f, new sharpPDF.pdfColor(160, 160, 160), 1);
				}

                // Page numbers continue after the team page when there is one: with a team and 7
                // scenes, totalPages is 4 and exercise pages are numbered 2 to 4.
                drawFooter(page, i + firstExercisePageNumber, totalPages, autor);

				// Page i holds scenes 3i, 3i+1 and 3i+2 at y 489, 271 and 53; on the last page
				// missing indexes are skipped, so with 7 scenes page i = 2 holds only scene 6 in
				// the upper slot.
				if (3 * i < package.ScenesInPackage.Count)
				{
					int upperSceneIndex = 3 * i;
					SceneInPackage upperScene = package.ScenesInPackage[upperSceneIndex];
					// The upper row gets a solid black separator and the middle and lower rows a
					// dashed grey one; the aspect ratio is recomputed by reading the preview again
					// from its source.
					trainingTable(page, steg, 489f, PDFDoc.getImageReference("SceneImage" + upperSceneIndex), upperScene, upperSceneIndex, false, getRatioOfPreviewImage(package.ScenesInPackage[upperSceneIndex], archive));
				}

				if (3 * i + 1 < package.ScenesInPackage.Count)
				{
					int middleSceneIndex = 3 * i + 1;
					SceneInPackage middleScene = package.ScenesInPackage[middleSceneIndex];
					trainingTable(page, steg, 271f, PDFDoc.getImageReference("SceneImage" + middleSceneIndex), middleScene, middleSceneIndex, true, getRatioOfPreviewImage(package.ScenesInPackage[middleSceneIndex], archive));
				}

				if (3 * i + 2 < package.ScenesInPackage.Count)
				{
					int lowerSceneIndex = 3 * i + 2;
					SceneInPackage lowerScene = package.ScenesInPackage[lowerSceneIndex];
					trainingTable(page, steg, 53f, PDFDoc.getImageReference("SceneImage" + lowerSceneIndex), lowerScene, lowerSceneIndex, true, getRatioOfPreviewImage(package.ScenesInPackage[lowerSceneIndex], archive));
				}

				page = null;
			}

			PDFDoc.createPDF(filePath);
			PDFDoc = null;
		}

		/// <summary>
		/// Compact layout: each page holds up to eight scene thumbnails in four rows of two, under
		/// a strip of up to eight compact formations and three note rules. It requests both fonts,
		/// the empty-court bytes and the jerseys, and the header, lineup strip and note rules
		/// repeat on every page. There is no separate team page.
		/// </summary>
		public void PackageToPdfCompact(string filePath, Package package, DateTime? dateTime, HockeyArchive archive)
		{
			var PDFDoc = new sharpPDF.pdfDocument("Package", "");

            initializeResources(PDFDoc,true, true, false, true, true);

			
			// Page count is the scene count divided by eight, rounded up: 17 scenes give 3 pages.
			int numberOfPages = (int)Math.Ceiling(package.ScenesInPackage.Count / 8.0f);
			var autor = _localizator.GetTranslationByKey("PDF_Author_Text") + ": " + _userSettings.FirstName + " " + _userSettings.LastName;
			string currentDateString;
			if (dateTime == null)
			{
				currentDateString = DateTime.Now.ToString(_userSettings.DateFormat);
			}
			else
			{
				currentDateString = dateTime.Value.ToString(_userSettings.DateFormat);
			}

			List<Line> lineup;
			if (package.Team == null)
			{
				lineup = new List<Line>();
			}
			else
			{
				lineup = package.Team.Lineup;
			}

			int time = 0;
			foreach (var scene in package.ScenesInPackage)
			{
				time += scene.Minutes;
			}


			// Pages are numbered from 1 here, which the footer and the scene index arithmetic both
			// rely on.
			for (int i = 1; i <= numberOfPages; i++)
			{
				sharpPDF.pdfPage page = PDFDoc.addPage(pageHeight, pageWidth);

				page.addTextAlignedToRight(currentDateString, 559.3f, 806.0f, fontNormal, 12);
                page.addCenteredText(package.Name.ToUpper(), 297.5f, 806.0f, fontBold, 12);
				page.addImage(logoImageReference, steg, 690.24f, 85.5f, 85.5f);

				// Footer shows i of numberOfPages, since this layout has no team page.
				drawFooter(page, i, numberOfPages, autor );

				float x = 121.5f;
				float y = 744f;
				// Lineup strip of at most eight lines in two rows of four: x starts at 121.5 and
				// steps 109.5, and the second row sits 50.5 lower. Each formation is drawn 24
				// points right of its slot.
				for (int j = 0; j < 8; j++)
				{

					if (j % 4 == 0 && j != 0)
					{
						y -= 50.5f;
						x = 121.5f;
					}

					// The strip stops at the first slot past the lineup's end, and draws nothing
					// when the lineup is null.
					if (lineup == null || j >= lineup.Count)
					{
						break;
					}
					else
					{
						drawFormationCompact(false, page, lineup[j], x + 24f, y);
					}

					x += 109.5f;
				}

				// Three grey rules 16 points apart beneath the lineup strip form the notes area.
				page.drawLine(145.5f, 694.0f, 559.3f, 694.0f, new sharpPDF.pdfColor(160, 160, 160), 1);
				page.drawLine(145.5f, 678.0f, 559.3f, 678.0f, new sharpPDF.pdfColor(160, 160, 160), 1);
				page.drawLine(145.5f, 662.0f, 559.3f, 662.0f, new sharpPDF.pdfColor(160, 160, 160), 1);

                // Scenes on this page: eight on every page but the last, which gets the remainder.
                // With 17 scenes, page 3 gets 17 − 16 = 1, and a count that is a multiple of eight
                // gives the last page a full eight.
                int k;
				if (i < numberOfPages)
				{
					k = 8;
				}
				else
				{
					k = package.ScenesInPackage.Count - (i - 1) * 8;
				}

				// Previews are registered page by page for global indexes (i − 1) × 8 up to (i −
				// 1) × 8 + k − 1, using the same key and fallback rules as PackageToPdf.
				for (int j = 0; j < k; j++)
				{
					var index = (i - 1) * 8 + j;

					try
					{
						byte[] preview = null;
						
						if (archive == null)
						{
							preview = _sceneRespoitory.GetPreview(package.ScenesInPackage[index]);
						}
						else
						{
							preview = File.ReadAllBytes(archive.GetScenePreviewPath(package.ScenesInPackage[index]));
						}

						if (preview != null)
						{
                            PDFDoc.addImageReference(preview, "SceneImage" + index);
						}
						else
						{
							PDFDoc.addImageReference(emptySceneImage, "SceneImage" + index);
						}
					}
					catch
					{
						PDFDoc.addImageReference(emptySceneImage, "SceneImage" + index);
					}
				}


				// Thumbnails go two per row, 275.9 apart, starting at y 506 and stepping down 154
				// per row. Each page starts at a multiple of eight, so index % 8 equals the
				// position on the page and the row drops at positions 2, 4 and 6. On page 2, index
				// 8 sits at (36.85, 506), index 9 at (312.75, 506), and index 10 at y 352.
				float x2 = steg;
				float y2 = 506f;
				for (int j = 0; j < k; j++)
				{
					var index = (i - 1) * 8 + j;

					if (index % 2 == 0 && index % 8 != 0)
					{
						y2 -= 154f;
						x2 = steg;
					}

					trainingTableCompact(page, x2, y2, PDFDoc.getImageReference("SceneImage" + index), package.ScenesInPackage[index], index, false, getRatioOfPreviewImage(package.ScenesInPackage[index], archive));

					x2 += 275.9f;
				}

				page = null;
			}

			PDFDoc.createPDF(filePath);
			PDFDoc = null;
		}

		/// <summary>
		/// One-page drill sheet built from the repository preview only. Top: date, name, logo and
		/// three labelled rows for player counts, levels and tags. Then the scaled preview,
		/// description and keypoints on the left, note rules and an empty court on the right, and a
		/// footer without a page counter. It needs both fonts and the empty-court bytes.
		/// </summary>
		public void SingleDrillToPdf(string filePath, TELTALIA.Models.Scene drill, DateTime? dateTime)
		{
			var PDFDoc = new sharpPDF.pdfDocument("Drill", "");

            initializeResources(PDFDoc,true, true, false, true, false);

            string currentDateString;
			if (dateTime == null)
			{
				currentDateString = DateTime.Now.ToString(_userSettings.DateFormat);
			}
			else
			{
				currentDateString = dateTime.Value.ToString(_userSettings.DateFormat);
			}

			sharpPDF.pdfPage page = PDFDoc.addPage(pageHeight, pageWidth);

			// Tags are joined with ", " and no trailing separator: tags a and b give "a, b", and
			// no tags give an empty string.
			string showTags = "";
			for (int i = 0; i < drill.Tags.Count; i++)
			{
				showTags = (showTags + drill.Tags[i]);
				if (i < drill.Tags.Count - 1)
				{
					showTags = (showTags + ", ");
				}
			}

			// Levels are joined the same way as tags.
			string drillLevels = "";
			for (int i = 0; i < drill.Levels.Count; i++)
			{
				drillLevels = (drillLevels + drill.Levels[i]);
				if (i < drill.Levels.Count - 1)
				{
					drillLevels = (drillLevels + ", ");
				}
			}
            page.addTextAlignedToRight(currentDateString, 559.3f, 806.0f, fontNormal, 12);
            // The drill name is centred at 303.64, the x where the right column begins, and is not
            // cropped.
            page.addCenteredText(drill.Name.ToString(), 303.64f, 788.0f, fontBold, 16);
            page.addImage(logoImageReference, 111.64f, 669, 103, 103);

            // Each info row is a 255.66 by 21 box in the right column; its bold label and its
            // value paragraph both start 11 points below the box's Top.
            BoundingBox orangeBox = new BoundingBox(303.64f, 748.5f, 255.66f, 21.0f);

			page.addText(_localizator.GetTranslationByKey("Min_Number_Of_Players_Text").ToUpper() + ":", orangeBox.X, orangeBox.Top - 11f, fontBold, 10);
			// Players row: three translated short position labels, then the offence, defence and
			// goalie counts separated by slashes.
			string playersText = (_localizator.GetTranslationByKey("Creator_Objects_Player_ShortOffensive").ToUpper() + " / " + _localizator.GetTranslationByKey("Creator_Objects_Player_ShortDefensive").ToUpper() + " / " + _localizator.GetTranslationByKey("Creator_Objects_Player_ShortGoalie").ToUpper() + " -  " + drill.Players.Offense + " / " + drill.Players.Defense + " / " + drill.Players.Goalie);
			// formatParagraph takes its text by ref, so it is given a local string; the wrapped
			// result is then printed with a line cap, 1 line for players and levels and 2 for
			// tags, and text beyond the cap is not shown.
			paragraphLineList plist2 = textAdapter.formatParagraph(ref playersText, 10, fontNormal, (int)orangeBox.width, 2, 11, predefinedAlignment.csLeft);
			page.addParagraphWthMaxLineNumber(plist2, orangeBox.X, orangeBox.Top - 11f, fontNormal, 9, 10, (int)orangeBox.width, 1);

			orangeBox = new BoundingBox(303.64f, 719.0f, 255.66f, 21.0f);

			page.addText(_localizator.GetTranslationByKey("Levels_Text").ToUpper() + ":", orangeBox.X, orangeBox.Top - 11f, fontBold, 10);
			var levelsText = string.Copy(drillLevels);
			paragraphLineList plist3 = textAdapter.formatParagraph(ref levelsText, 10, fontNormal, (int)orangeBox.width, 2, 11, predefinedAlignment.csLeft);
			page.addParagraphWthMaxLineNumber(plist3, orangeBox.X, orangeBox.Top - 11f, fontNormal, 9, 10, (int)orangeBox.width, 1);

			orangeBox = new BoundingBox(303.64f, 689.0f, 255.66f, 21.0f);

			page.addText(_localizator.GetTranslationByKey("Tags_Text").ToUpper() + ":", orangeBox.X, orangeBox.Top - 11f, fontBold, 10);
			// Tags are printed lower-case, unlike the upper-case labels.
			string tagsText = string.Copy(showTags.ToLower());
			paragraphLineList plist1 = textAdapter.formatParagraph(ref tagsText, 10, fontNormal, (int)orangeBox.width, 2, 11, predefinedAlignment.csLeft);
			page.addParagraphWthMaxLineNumber(plist1, orangeBox.X, orangeBox.Top - 11f, fontNormal, 9, 10, (int)orangeBox.width, 2);


            // Solid black rule across the page separating the header block from the preview.
            page.drawLine( steg, 652.1f, 558.15f, 652.1f, predefinedLineStyle.csNormal, new sharpPDF.pdfColor(0, 0, 0), 1);


			// A missing preview registers the empty court instead, but the sizing call still
			// receives the null bytes and so returns the full frame unchanged.
			byte[] drillPreview = _sceneRespoitory.GetPreview(drill);
			PDFDoc.addImageReference(drillPreview ?? emptySceneImage, "drillPreview");
			drillImageReference = PDFDoc.getImageReference("drillPreview");
            // Preview frame starts at x = steg, y = 365.805 and is 521.3 wide and 263.755 tall;
            // the image is scaled into it keeping its aspect ratio.
            var posAndSize = getPosAndSizeForPreviewImage(drillPreview, steg, 365.805f , 263.755f , 521.3f );
            page.addImage(drillImageReference, posAndSize[0], posAndSize[1], posAndSize[2], posAndSize[3]);


            page.drawLine(steg, 344.1f, 558.15f, 344.1f, predefinedLineStyle.csOutlinedBig, new pdfColor(160, 160, 160), 1);
            // Left column, 255.64 wide from y 36, uses the 30-line budget of
            // drawExerciseDescriptionAndKeypointsLarge.
            drawExerciseDescriptionAndKeypointsLarge(page, drill.Description, drill.Keypoints, new BoundingBox(steg, 36f, 255.64f, 289));
			page.addText(_localizator.GetTranslationByKey("Player_Notes_Text").ToUpper() + ":", 303.64f, 314f, fontBold, 10);
			// Seven grey note rules 17 points apart, at PDF y = 842 − (545 + 17i): 297 for i = 0
			// down to 195 for i = 6.
			for (int i = 0; i < 7; i++)
			{
				page.drawLine(303.64f, pageHeight - (545 + i * 17), 558.15f, pageHeight - (545 + i * 17), new sharpPDF.pdfColor(160, 160, 160), 1);
			}
			
			// The empty court bytes are registered a second time under their own key and drawn
			// below the note rules in the right column.
			PDFDoc.addImageReference(emptySceneImage, "emptyRink");
			emptySceneImageReference = PDFDoc.getImageReference("emptyRink");
			page.addImage(emptySceneImageReference, 303.64f, 49.049988f, 127.672f, 255.66f);

			// The simple footer receives an empty author string, so only the fixed web address
			// text appears.
			drawSimpleFooter(page,"" );

			PDFDoc.createPDF(filePath);
			page = null;
			PDFDoc = null;
		}

        /// <summary>
        /// Variant of the drill sheet with the same header block. The preview and an empty court
        /// sit side by side, each in a 255.66 by 127.672 frame. Below them are a description of up
        /// to 40 lines on the left and keypoints of up to 24 lines on the right, with note rules
        /// under the keypoints.
        /// </summary>
        public void SingleDrillToPdfLargeText(string filePath, TELTALIA.Models.Scene drill, DateTime? dateTime)
		{
			var PDFDoc = new sharpPDF.pdfDocument("Drill", "");

            initializeResources(PDFDoc,true, true, false, true, false);

            string currentDateString;
			if (dateTime == null)
			{
				currentDateString = DateTime.Now.ToString(_userSettings.DateFormat);
			}
			else
			{
				currentDateString = dateTime.Value.ToString(_userSettings.DateFormat);
			}

			string showTags = "";
			for (int i = 0; i < drill.Tags.Count; i++)
			{
				showTags = (showTags + drill.Tags[i]);
				if (i < drill.Tags.Count - 1)
				{
					showTags = (showTags + ", ");
				}
			}

			string drillLevels = "";
			for (int i = 0; i < drill.Levels.Count; i++)
			{
				drillLevels = (drillLevels + drill.Levels[i]);
				if (i < drill.Levels.Count - 1)
				{
					drillLevels = (drillLevels + ", ");
				}
			}

			sharpPDF.pdfPage page = PDFDoc.addPage(pageHeight, pageWidth);

            page.addTextAlignedToRight(currentDateString, 559.3f, 806.0f, fontNormal, 12);
            page.addCenteredText(drill.Name.ToString(), 303.64f, 788.0f, fontBold, 16);
            page.addImage(logoImageReference, 111.64f, 669, 103, 103);

            BoundingBox orangeBox = new BoundingBox(303.64f, 748.5f, 255.66f, 21.0f);

			page.addText(_localizator.GetTranslationByKey("Min_Number_Of_Players_Text").ToUpper() + ":", orangeBox.X, orangeBox.Top - 11f, fontBold, 10);
			string playersText = (_localizator.GetTranslationByKey("Creator_Objects_Player_ShortOffensive").ToUpper() + " / " + _localizator.GetTranslationByKey("Creator_Objects_Player_ShortDefensive").ToUpper() + " / " + _localizator.GetTranslationByKey("Creator_Objects_Player_ShortGoalie").ToUpper() + " -  " + drill.Players.Offense + " / " + drill.Players.Defense + " / " + drill.Players.Goalie);
			paragraphLineList plist2 = textAdapter.formatParagraph(ref playersText, 10, fontNormal, (int)orangeBox.width, 2, 11, predefinedAlignment.csLeft);
			page.addParagraphWthMaxLineNumber(plist2, orangeBox.X, orangeBox.Top - 11f, fontNormal, 9, 10, (int)orangeBox.width, 1);

			orangeBox = new BoundingBox(303.64f, 719.0f, 255.66f, 21.0f);

			page.addText(_localizator.GetTranslationByKey("Levels_Text").ToUpper() + ":", orangeBox.X, orangeBox.Top - 11f, fontBold, 10);
			var levelsText = string.Copy(drillLevels);
			paragraphLineList plist3 = textAdapter.formatParagraph(ref levelsText, 10, fontNormal, (int)orangeBox.width, 2, 11, predefinedAlignment.csLeft);
			page.addParagraphWthMaxLineNumber(plist3, orangeBox.X, orangeBox.Top - 11f, fontNormal, 9, 10, (int)orangeBox.width, 1);

			orangeBox = new BoundingBox(303.64f, 689.0f, 255.66f, 21.0f);

			page.addText(_localizator.GetTranslationByKey("Tags_Text").ToUpper() + ":", orangeBox.X, orangeBox.Top - 11f, fontBold, 10);
			string tagsText = string.Copy(showTags.ToLower());
			paragraphLineList plist1 = textAdapter.formatParagraph(ref tagsText, 10, fontNormal, (int)orangeBox.width, 2, 11, predefinedAlignment.csLeft);
			page.addParagraphWthMaxLineNumber(plist1, orangeBox.X, orangeBox.Top - 11f, fontNormal, 9, 10, (int)orangeBox.width, 2);
            
            page.drawLine( steg, 652.1f, 558.15f, 652.1f, predefinedLineStyle.csNormal, new sharpPDF.pdfColor(0, 0, 0), 1);
                        
            byte[] drillPreview = _sceneRespoitory.GetPreview(drill);
			PDFDoc.addImageReference(drillPreview ?? emptySceneImage, "drillPreview");
			drillImageReference = PDFDoc.getImageReference("drillPreview");
            // The preview frame matches the empty court's frame beside it, so both images share
            // one row at y 505.7.
            var posAndSize = getPosAndSizeForPreviewImage(drillPreview, steg, 505.7f, 127.672f, 255.66f);  
            page.addImage(drillImageReference, posAndSize[0], posAndSize[1], posAndSize[2], posAndSize[3] );
                       
            PDFDoc.addImageReference(emptySceneImage, "emptyRink");
			emptySceneImageReference = PDFDoc.getImageReference("emptyRink");
			page.addImage(emptySceneImageReference, 303.64f, 505.7f, 127.672f, 255.66f);

            page.drawLine(steg, 488.9f, 558.15f, 488.9f, predefinedLineStyle.csOutlinedBig, new pdfColor(160, 160, 160), 1);

            orangeBox = new BoundingBox(36f, 472.3f, 255.66f, 21);
            // Labels sit 26 points below the box Top (11 + 11 + 4), matching the label offset used
            // in drawPackageDurationDescriptionAndKeypointsOnExercisePages.
            page.addText(_localizator.GetTranslationByKey("PDF_Description_Text").ToUpper() + ":", orangeBox.X, orangeBox.Top - 11f - 11f - 4f, fontBold, 10);
            var descriptionText = string.Copy(drill.Description);
            // The description is wrapped and capped at 40 lines; any text beyond that is dropped
            // from the page.
            paragraphLineList desclist = textAdapter.formatParagraph(ref descriptionText, 10, fontNormal, (int)orangeBox.width, 40, 11, predefinedAlignment.csLeft);
            page.addParagraphWthMaxLineNumber(desclist, orangeBox.X, orangeBox.Top - 11f - 11f - 4f, fontNormal, 9, 10, (int)orangeBox.width, 40);

            orangeBox = new BoundingBox(303.64f, 472.3f, 255.66f, 21);
            page.addText(_localizator.GetTranslationByKey("PDF_Keypoints_Text").ToUpper() + ":", orangeBox.X, orangeBox.Top - 11f - 11f - 4f, fontBold, 10);
            var keypointsText = string.Copy(drill.Keypoints);
            // Keypoints are capped at 24 lines in the right column, leaving room for the note
            // rules below.
            paragraphLineList keylist = textAdapter.formatParagraph(ref keypointsText, 10, fontNormal, (int)orangeBox.width, 24, 11, predefinedAlignment.csLeft);
            page.addParagraphWthMaxLineNumber(keylist, orangeBox.X, orangeBox.Top - 11f - 11f - 4f, fontNormal, 9, 10, (int)orangeBox.width, 24);

            page.addText(_localizator.GetTranslationByKey("Player_Notes_Text").ToUpper() + ":", 303.64f, 176.90002f, fontBold, 10);
			// Seven note rules 17 points apart, at PDF y = 842 − (665.1 + 17i) for i = 1 to 7,
			// from 159.9 down to 57.9.
			for (int i = 1; i <= 7; i++)
			{
				page.drawLine(303.64f, pageHeight - (665.1f + i * 17), 558.15f, pageHeight - (665.1f + i * 17), new sharpPDF.pdfColor(160, 160, 160), 1);
			}

			drawSimpleFooter(page, "");

			PDFDoc.createPDF(filePath);
			page = null;
			PDFDoc = null;
		}

		/// <summary>
		/// Page footer on a shared baseline 24.1: "n/total" centred at x 297.5, the fixed web
		/// address text at x 402 and the author at steg.
		/// </summary>
		private void drawFooter(sharpPDF.pdfPage page, int pageNumber, int numbeerOfPages, string autohor)
		{
			page.addCenteredText(pageNumber + "/" + numbeerOfPages, 297.5f, 24.1f, fontNormal, 11);
            page.addText("www.rinkplanner.example", 402.0f, 24.1f, fontNormal, 12);
            page.addText(autohor, steg, 24.1f, fontNormal, 12);
        }

		/// <summary>
		/// Same footer without the page counter, used by the single-drill pages.
		/// </summary>
		private void drawSimpleFooter(sharpPDF.pdfPage page, string autohor)
		{
			page.addText("www.rinkplanner.example", 402.0f, 24.1f, fontNormal, 12);
			page.addText(autohor, steg, 24.1f, fontNormal, 12);
		}

		/// <summary>
		/// Draws one scene row: the preview fitted into a 342.7 by 171.035 frame, the numbered name
		/// above it, the time, description and keypoints to its right, and a separator above. Here
		/// the local called height holds the horizontal extent and width the vertical one; they are
		/// passed to addImage in that order and used that way for centring.
		/// </summary>
		private void trainingTable(sharpPDF.pdfPage page, float x, float y, sharpPDF.Elements.pdfImageReference sceneImageReference, SceneInPackage tr, int trainingNumber, bool drawDashedLine, float imageRatio = 2)
		{
			
			float height = 342.7f;
			float width = 171.035f;
			float xPos = x;
			float yPos = y + 14.175f;
			float newImageWidth = 342.7f;
			float newImageHeight = 171.035f;

            // Text column to the right of the image, with a 14.175 gap, 168.228 wide and 176 tall,
            // filled by drawExerciseDescriptionAndKeypoints.
            var textBoundingBox = new BoundingBox() {
                x = x + 342.7f + 14.175f,
                y = y + 14.175f,
                width = 168.228f,
                height = 194f - 18f,   
            };


			// Images wider than the frame's 2:1 take the full 342.7 width and are centred
			// vertically: ratio 4 gives a vertical extent of 85.675 and a y offset of (171.035 −
			// 85.675) / 2 = 42.68.
			if (imageRatio > 2)
			{
				height = newImageWidth;
				width = 342.7f / imageRatio;
				yPos += (newImageHeight - width) / 2;
			}

			// Other images take the full 171.035 vertical extent and are centred horizontally:
			// ratio 1.5 gives 256.55 across and an x offset of (342.7 − 256.55) / 2 = 43.075.
			if (imageRatio <= 2)
			{
				height = newImageHeight * imageRatio;
				width = newImageHeight;
				xPos += (newImageWidth - height) / 2;
			}

            page.addImage(sceneImageReference, xPos, yPos, width, height);

			

			// The number and the name are placed as a centred pair over the image's midpoint. The
			// bold number shifts left by half the name's width, measured in the normal font it is
			// drawn in, and the name shifts right by half the number's bold width.
			page.addCenteredText((trainingNumber + 1) + ".  ", xPos + height / 2 - fontNormal.getWordWidth(tr.Name.ToUpper(), 10) / 2, y + 194.375f, fontBold, 10);
			page.addCenteredText(tr.Name.ToUpper(), xPos + height / 2 + fontBold.getWordWidth((trainingNumber + 1) + ".  ", 10) / 2, y + 194.375f, fontNormal, 10);

			// Time label in bold with the minutes right after it, offset by the label's measured
			// width including the trailing space.
			page.addText(_localizator.GetTranslationByKey("PDF_Time_Text").ToUpper() + ":", x + 342.7f + 14.175f, y + 194.375f, fontBold, 10);
			page.addText(tr.Minutes + " min.", x + 342.7f + 14.175f + fontBold.getWordWidth(_localizator.GetTranslationByKey("PDF_Time_Text").ToUpper() + ": ", 10), y + 194.375f, fontNormal, 9);


            drawExerciseDescriptionAndKeypoints(page, tr.Description, tr.Keypoints, textBoundingBox);

			// Separator 218 above the row's base and 521.64 wide: grey dashed for the middle and
			// lower rows, solid black for the upper row.
			if (drawDashedLine)
			{
				page.drawLine(x, y + 218f, x + 521.64f, y + 218f, predefinedLineStyle.csOutlinedBig, new pdfColor(160, 160, 160), 1);
			}
			else
			{
				page.drawLine(x, y + 218f, x + 521.64f, y + 218f, predefinedLineStyle.csNormal, new pdfColor(0, 0, 0), 1);
			}
		}

		/// <summary>
		/// Compact thumbnail: the preview fitted into a 246.7 by 124 frame with the same ratio
		/// rules as trainingTable, and the numbered name 5 points above the frame. It has no text
		/// column and no separator. Ratio 1, for example, gives 124 across centred with an x offset
		/// of (246.7 − 124) / 2 = 61.35.
		/// </summary>
		private void trainingTableCompact(sharpPDF.pdfPage page, float x, float y, sharpPDF.Elements.pdfImageReference sceneImageReference, SceneInPackage tr, int trainingNumber, bool drawDashedLine, float imageRatio = 2)
		{
			float height = 246.7f;
			float width = 124f;
			float xPos = x;
			float yPos = y;
			float newImageWidth = 246.7f;
			float newImageHeight = 124f;

			if (imageRatio > 2)
			{
				height = newImageWidth;
				width = 246.7f / imageRatio;
				yPos += (newImageHeight - width) / 2;
			}

			if (imageRatio <= 2)
			{
				height = newImageHeight * imageRatio;
				width = newImageHeight;
				xPos += (newImageWidth - height) / 2;
			}

			page.addImage(sceneImageReference, xPos, yPos, width, height);
			page.addCenteredText((trainingNumber + 1) + ".  ", xPos + height / 2 - fontNormal.getWordWidth(tr.Name.ToUpper(), 10) / 2, y + 124 + 5, fontBold, 10);
			page.addCenteredText(tr.Name.ToUpper(), xPos + height / 2 + fontBold.getWordWidth((trainingNumber + 1) + ".  ", 10) / 2, y + 124 + 5, fontNormal, 10);

		}

		/// <summary>
		/// Returns the preview's width divided by its height by reading the JPEG header. The image
		/// comes from the archive file or the repository, and errors or null fall back to
		/// emptySceneImage. The fallback needs the current export to have loaded the empty-court
		/// bytes. An 800 by 400 preview returns 2, which fills trainingTable's frame across its
		/// full height.
		/// </summary>
		private float getRatioOfPreviewImage(TELTALIA.Models.Scene scene, HockeyArchive archive)
		{
			byte[] image = null;

			try
			{
				if (archive != null)
				{
					image = File.ReadAllBytes(archive.GetScenePreviewPath(scene));
				}
				else
				{
					image = _sceneRespoitory.GetPreview(scene);
				}
			}
			catch
			{
				image = null;
			}

			if (image == null)
			{
				image = emptySceneImage;
			}


			// GetJpegImageSize parses JPEG data, so previews and the empty court are expected to
			// be JPEG bytes.
			sharpPDF.Size myImageSize = sharpPDF.JPEGUtils.GetJpegImageSize(image);

			return (float)myImageSize.w / (float)myImageSize.h;
		}

        /// <summary>
        /// Returns x, y, vertical extent and horizontal extent, in the argument order used by the
        /// following addImage call. maxHeight is the vertical limit and maxWidth the horizontal
        /// one. The ratio rules match trainingTable: ratio 1.6 in the 521.3 by 263.755 drill frame
        /// gives 422.008 across, shifted right by 49.646.
        /// </summary>
        private float[] getPosAndSizeForPreviewImage(byte[] image, float x, float y, float maxHeight, float maxWidth){
            
            if(image !=null){

                float height = maxWidth ;
                float width = maxHeight;
                float xPos = x;
                float yPos = y;
                float newImageWidth =  maxWidth;
                float newImageHeight = maxHeight;

                sharpPDF.Size myImageSize = sharpPDF.JPEGUtils.GetJpegImageSize(image);
			    float imageRatio = (float)myImageSize.w / (float)myImageSize.h;

			    // Ratio above 2, for example 2.5, uses the full width 521.3, a vertical extent of
			    // 208.52 and a y shift of (263.755 − 208.52) / 2 = 27.6175.
			    if (imageRatio > 2)
			    {
				    height = newImageWidth;
				    width = newImageWidth / imageRatio;
				    yPos += (newImageHeight - width) / 2;
			    }

			    if (imageRatio <= 2)
			    {
				    height = newImageHeight * imageRatio;
				    width = newImageHeight;
				    xPos += (newImageWidth - height) / 2;
			    }

                return new float[]{xPos,yPos,width,height};
            }
            
            // Null image bytes return the frame unscaled, in the same array order as the scaled
            // case.
            return new float[]{x,y,maxHeight,maxWidth};

        }
        /// <summary>
        /// Lays out a description and keypoints within a budget of 15 lines at 10-point spacing.
        /// Both texts are pre-wrapped at size 9 to the box width only to count lines. When
        /// everything fits, both are printed in full. Otherwise the description or the keypoints
        /// are truncated to their caps, chosen by the branches below, and the keypoints heading
        /// always sits 4 points below the description block.
        /// </summary>
        private void drawExerciseDescriptionAndKeypoints(sharpPDF.pdfPage page, string description, string keypoints, BoundingBox bb )
        {
            int maxLines = 15;
            float yPosForKeypointsTitle = 0;
            var descriptionCopy = string.Copy(description);
            var keypointsCopy = string.Copy(keypoints);
            paragraphLineList descriptionLineList = textAdapter.formatParagraph(ref descriptionCopy, 9, fontNormal, (int)bb.width, 0, 10, predefinedAlignment.csLeft);
            paragraphLineList keypointsLineList = textAdapter.formatParagraph(ref keypointsCopy,9, fontNormal, (int)bb.width, 0, 10, predefinedAlignment.csLeft);
            
            // All lines fit: the keypoints heading goes below the real description height, Top −
            // lines × 10 − 15, so a 6-line description puts it at Top − 75.
            if(descriptionLineList.Count + keypointsLineList.Count <= maxLines)
            {
                page.addParagraph(_localizator.GetTranslationByKey("PDF_Description_Text").ToUpper() + ":", bb.X, bb.Top, fontBold, 10, 11, (int)bb.width);
                page.addParagraph(description, bb.X, bb.Top - 11, fontNormal, 9, 10, (int)bb.width);
                yPosForKeypointsTitle = bb.Top - (descriptionLineList.Count * 10) - 11 - 4;
                page.addParagraph(_localizator.GetTranslationByKey("PDF_Keypoints_Text").ToUpper() + ":", bb.X, yPosForKeypointsTitle, fontBold, 10, 11, (int)bb.width);
                page.addParagraph(keypoints, bb.X, yPosForKeypointsTitle - 11, fontNormal, 9, 10, (int)bb.width);
            }
            else if(descriptionLineList.Count <= maxLines - 3)
            {
                page.addParagraph(_localizator.GetTranslationByKey("PDF_Description_Text").ToUpper() + ":", bb.X, bb.Top, fontBold, 10, 11, (int)bb.width);
                page.addParagraph(description, bb.X, bb.Top - 11, fontNormal, 9, 10, (int)bb.width);
                yPosForKeypointsTitle = bb.Top - (descriptionLineList.Count * 10) - 11 - 4;
                page.addParagraph(_localizator.GetTranslationByKey("PDF_Keypoints_Text").ToUpper() + ":", bb.X, yPosForKeypointsTitle, fontBold, 10, 11, (int)bb.width);
                page.addParagraphWthMaxLineNumber(keypointsLineList,bb.X, yPosForKeypointsTitle - 11, fontNormal, 9, 10, (int)bb.width,3);
            }
            else if(keypointsLineList.Count <= 1)
            {
                page.addParagraph(_localizator.GetTranslationByKey("PDF_Description_Text").ToUpper() + ":", bb.X, bb.Top, fontBold, 10, 11, (int)bb.width);
                page.addParagraphWthMaxLineNumber(descriptionLineList, bb.X, bb.Top - 11, fontNormal, 9, 10, (int)bb.width,maxLines - 1);
                yPosForKeypointsTitle = bb.Top - ((maxLines -1 ) * 10) - 11 - 4;
                page.addParagraph(_localizator.GetTranslationByKey("PDF_Keypoints_Text").ToUpper() + ":", bb.X, yPosForKeypointsTitle, fontBold, 10, 11, (int)bb.width);
                page.addParagraph(keypoints, bb.X, yPosForKeypointsTitle - 11, fontNormal, 9, 10, (int)bb.width);
            }
            else if(keypointsLineList.Count == 2)
            {
                page.addParagraph(_localizator.GetTranslationByKey("PDF_Description_Text").ToUpper() + ":", bb.X, bb.Top, fontBold, 10, 11, (int)bb.width);
                page.addParagraphWthMaxLineNumber(descriptionLineList, bb.X, bb.Top - 11, fontNormal, 9, 10, (int)bb.width, maxLines -2);
                yPosForKeypointsTitle = bb.Top - ((maxLines -2 ) * 10) - 11 - 4;
                page.addParagraph(_localizator.GetTranslationByKey("PDF_Keypoints_Text").ToUpper() + ":", bb.X, yPosForKeypointsTitle, fontBold, 10, 11, (int)bb.width);
                page.addParagraph(keypoints, bb.X, yPosForKeypointsTitle - 11, fontNormal, 9, 10, (int)bb.width);
            }
            else if(keypointsLineList.Count > 2)
            {
                page.addParagraph(_localizator.GetTranslationByKey("PDF_Description_Text").ToUpper() + ":", bb.X, bb.Top, fontBold, 10, 11, (int)bb.width);
                page.addParagraphWthMaxLineNumber(descriptionLineList, bb.X, bb.Top - 11, fontNormal, 9, 10, (int)bb.width, maxLines -3);
                yPosForKeypointsTitle = bb.Top - ((maxLines -3 ) * 10) - 11 - 4;
                page.addParagraph(_localizator.GetTranslationByKey("PDF_Keypoints_Text").ToUpper() + ":", bb.X, yPosForKeypointsTitle, fontBold, 10, 11, (int)bb.width);
                page.addParagraphWthMaxLineNumber(keypointsLineList, bb.X, yPosForKeypointsTitle - 11, fontNormal, 9, 10, (int)bb.width, 3);                
            }
        }

        /// <summary>
        /// Same branch scheme as drawExerciseDescriptionAndKeypoints with a 30-line budget, used
        /// for the single drill sheet's taller left column. A 20-line description with 5 keypoint
        /// lines totals 25, so both print in full with the keypoints heading at Top − 215.
        /// </summary>
        private void drawExerciseDescriptionAndKeypointsLarge(sharpPDF.pdfPage page, string description, string keypoints, BoundingBox bb )
        {
            int maxLines = 30;
            var descriptionCopy = string.Copy(description);
            var keypointsCopy = string.Copy(keypoints);
            paragraphLineList descriptionLineList = textAdapter.formatParagraph(ref descriptionCopy, 9, fontNormal, (int)bb.width, 0, 10, predefinedAlignment.csLeft);
            paragraphLineList keypointsLineList = textAdapter.formatParagraph(ref keypointsCopy,9, fontNormal, (int)bb.width, 0, 10, predefinedAlignment.csLeft);
            float yPosForKeypointsTitle = 0;

            if(descriptionLineList.Count + keypointsLineList.Count <= maxLines)
            {
                page.addParagraph(_localizator.GetTranslationByKey("PDF_Description_Text").ToUpper() + ":", bb.X, bb.Top, fontBold, 10, 11, (int)bb.width);
                page.addParagraph(description, bb.X, bb.Top - 11, fontNormal, 9, 10, (int)bb.width);
                yPosForKeypointsTitle = bb.Top - (descriptionLineList.Count * 10) - 11 - 4;
                page.addParagraph(_localizator.GetTranslationByKey("PDF_Keypoints_Text").ToUpper() + ":", bb.X, yPosForKeypointsTitle, fontBold, 10, 11, (int)bb.width);
                page.addParagraph(keypoints, bb.X, yPosForKeypointsTitle - 11, fontNormal, 9, 10, (int)bb.width);

            }
            else if(descriptionLineList.Count <= maxLines - 3)
            {
                page.addParagraph(_localizator.GetTranslationByKey("PDF_Description_Text").ToUpper() + ":", bb.X, bb.Top, fontBold, 10, 11, (int)bb.width);
                page.addParagraph(description, bb.X, bb.Top - 11, fontNormal, 9, 10, (int)bb.width);
                yPosForKeypointsTitle = bb.Top - (descriptionLineList.Count * 10) - 11 - 4;
                page.addParagraph(_localizator.GetTranslationByKey("PDF_Keypoints_Text").ToUpper() + ":", bb.X, yPosForKeypointsTitle, fontBold, 10, 11, (int)bb.width);
                page.addParagraphWthMaxLineNumber(keypointsLineList,bb.X, yPosForKeypointsTitle - 11, fontNormal, 9, 10, (int)bb.width,3);
            }
            else if(keypointsLineList.Count <= 1)
            {
                page.addParagraph(_localizator.GetTranslationByKey("PDF_Description_Text").ToUpper() + ":", bb.X, bb.Top, fontBold, 10, 11, (int)bb.width);
                page.addParagraphWthMaxLineNumber(descriptionLineList, bb.X, bb.Top - 11, fontNormal, 9, 10, (int)bb.width,maxLines - 1);
                yPosForKeypointsTitle = bb.Top - ((maxLines -1 )* 10) - 11 - 4;
                page.addParagraph(_localizator.GetTranslationByKey("PDF_Keypoints_Text").ToUpper() + ":", bb.X, yPosForKeypointsTitle, fontBold, 10, 11, (int)bb.width);
                page.addParagraph(keypoints, bb.X, yPosForKeypointsTitle - 11, fontNormal, 9, 10, (int)bb.width);
            }
            else if(keypointsLineList.Count == 2)
            {
                page.addParagraph(_localizator.GetTranslationByKey("PDF_Description_Text").ToUpper() + ":", bb.X, bb.Top, fontBold, 10, 11, (int)bb.width);
                page.addParagraphWthMaxLineNumber(descriptionLineList, bb.X, bb.Top - 11, fontNormal, 9, 10, (int)bb.width, maxLines -2);
                yPosForKeypointsTitle = bb.Top - ((maxLines -2 ) * 10) - 11 - 4;
                page.addParagraph(_localizator.GetTranslationByKey("PDF_Keypoints_Text").ToUpper() + ":", bb.X, yPosForKeypointsTitle, fontBold, 10, 11, (int)bb.width);
                page.addParagraph(keypoints, bb.X, yPosForKeypointsTitle - 11, fontNormal, 9, 10, (int)bb.width);
            }
            else if(keypointsLineList.Count > 2)
            {
                page.addParagraph(_localizator.GetTranslationByKey("PDF_Description_Text").ToUpper() + ":", bb.X, bb.Top, fontBold, 10, 11, (int)bb.width);
                page.addParagraphWthMaxLineNumber(descriptionLineList, bb.X, bb.Top - 11, fontNormal, 9, 10, (int)bb.width, maxLines -3);
                yPosForKeypointsTitle = bb.Top - ((maxLines -3 ) * 10) - 11 - 4;
                page.addParagraph(_localizator.GetTranslationByKey("PDF_Keypoints_Text").ToUpper() + ":", bb.X, yPosForKeypointsTitle, fontBold, 10, 11, (int)bb.width);
                page.addParagraphWthMaxLineNumber(keypointsLineList, bb.X, yPosForKeypointsTitle - 11, fontNormal, 9, 10, (int)bb.width, 3);                
            }
        }

        /// <summary>
        /// Builds one block of text with the duration line, the description and the keypoints, each
        /// under an upper-case heading line, against a 12-line budget. It wraps the block at size
        /// 10 and writes it line by line through addText at 11-point spacing.
        /// </summary>
        private void drawPackageDurationDescriptionAndKeypointsOnFirstPage(pdfBasePage page, int time, string description, string keypoints, BoundingBox bb){

            int maxLines = 12;
            string descriptionHeader = _localizator.GetTranslationByKey("PDF_Description_Text").ToUpper()+":\n";
            string keypointsHeader = _localizator.GetTranslationByKey("PDF_Keypoints_Text").ToUpper()+":\n";
            string descCopy = string.Copy(description);
            string keypointCopy = string.Copy(keypoints);

            paragraphLineList descriptionLineList = textAdapter.formatParagraph(ref descCopy, 10, fontNormal, (int)bb.width, 0, 11, predefinedAlignment.csLeft);
            paragraphLineList keypointsLineList = textAdapter.formatParagraph(ref keypointCopy, 10, fontNormal, (int)bb.width, 0, 11, predefinedAlignment.csLeft);

            // The duration uses a translated format string with the minute total inserted as
            // argument 0.
            string durationText = _localizator.GetTranslationByKey("PDF_Duration_Text").ToUpper()+": "+ String.Format(_localizator.GetTranslationByKey("PDF_Duration_In_Minutes"),time);
            string text = durationText+"\n\n";

            // The first two branches append both sections in full; exactly one keypoint line
            // appends only the description; two or more keypoint lines append the joined wrapped
            // description lines from getSubText followed by the keypoints.
            if(descriptionLineList.Count + keypointsLineList.Count <= maxLines-4)
            {
                text+=descriptionHeader+description+"\n\n"+keypointsHeader+keypoints;
            }
            else if(descriptionLineList.Count <= maxLines-7)
            {
                text+=descriptionHeader+description+"\n\n"+keypointsHeader+keypoints;
            }
            else if(keypointsLineList.Count == 1)
            {
                text += descriptionHeader+description;
            }
            else if(keypointsLineList.Count == 2)
            {
                var src = getSubText(descriptionLineList, maxLines-6);
                text+=src+"\n\n"+keypointsHeader+keypoints;
            }
            else if(keypointsLineList.Count > 2)
            {
                var src = getSubText(descriptionLineList, maxLines- 7);
                text+=src+"\n\n"+keypointsHeader+keypoints;
            }

            string copy = string.Copy(text);
            // The whole block is re-wrapped once so headings, blank lines and paragraphs share a
            // single line list for addText.
            paragraphLineList withDuration = textAdapter.formatParagraph(ref copy, 10, fontNormal, (int)bb.width, 0, 11, predefinedAlignment.csLeft);

            if(withDuration.Count > maxLines){
                addText(page, withDuration, bb.X, bb.Top - 11, 10, 11);
            }
            else{
                addText(page, withDuration, bb.X, bb.Top - 11, 10, 11);
            }
                        

        }

        /// <summary>
        /// Fills the first exercise page's two boxes. bb gets the duration line and a description
        /// of up to 5 lines at 26 points below its Top. bb2 gets the keypoints, also up to 5 lines.
        /// Each text is wrapped against its own box width.
        /// </summary>
        private void drawPackageDurationDescriptionAndKeypointsOnExercisePages(pdfBasePage page, int time, string description, string keypoints, BoundingBox bb, BoundingBox bb2){

            int maxLines = 5;
            string descCopy = string.Copy(description);
            string keypointCopy = string.Copy(keypoints);

            paragraphLineList descriptionLineList = textAdapter.formatParagraph(ref descCopy, 10, fontNormal, (int)bb.width, 0, 11, predefinedAlignment.csLeft);
            paragraphLineList keypointsLineList = textAdapter.formatParagraph(ref keypointCopy, 10, fontNormal, (int)bb2.width, 0, 11, predefinedAlignment.csLeft);

            page.addText(_localizator.GetTranslationByKey("PDF_Duration_Text").ToUpper() + ":", bb.X, bb.Top - 11, fontBold, 10);
            // The minutes follow the bold duration label, offset by its measured width including a
            // trailing space.
            page.addText(time + " min.", bb.X + fontBold.getWordWidth(_localizator.GetTranslationByKey("PDF_Duration_Text").ToUpper() + ": ", 10), bb.Top - 11, fontNormal, 9);

            page.addText(_localizator.GetTranslationByKey("PDF_Description_Text").ToUpper()+":", bb.X, bb.Top - 11-11-4, fontBold, 10);
            page.addParagraphWthMaxLineNumber(descriptionLineList, bb.X, bb.Top - 11-11-4, fontNormal, 9, 10, (int)bb.width,maxLines);


            page.addText(_localizator.GetTranslationByKey("PDF_Keypoints_Text").ToUpper()+":", bb2.X, bb2.Top - 11-11-4, fontBold, 10);
            page.addParagraphWthMaxLineNumber(keypointsLineList, bb2.X, bb2.Top - 11-11-4, fontNormal, 9, 10, (int)bb2.width, maxLines);

        }

		/// <summary>
		/// A 7-point-radius circle centred at (x + 8, y + 7) in black and white with the number
		/// centred inside in bold 8; the 4.6 y offset places the baseline so the digits sit within
		/// the circle.
		/// </summary>
		private void drawPlayer(sharpPDF.pdfPage page, int playerNumber, float x, float y)
		{
			page.drawCircle(x + 8f, y + 7f, 7f, new sharpPDF.pdfColor(0, 0, 0), new sharpPDF.pdfColor(255, 255, 255));
            page.addCenteredText(playerNumber.ToString(), x + 8f, y + 4.598255f, fontBold, 8, new sharpPDF.pdfColor(0, 0, 0));
          
        }

		/// <summary>
		/// Small formation for the compact strip: a colour heading plus six boxed player numbers in
		/// three rows, goalie, then two defenders, then three forwards. blackAndWhite true prints
		/// the translated colour name under the line name; false draws the jersey matching the
		/// colour, with Grey using the black jersey. Null lines draw nothing.
		/// </summary>
		private void drawFormationCompact(bool blackAndWhite, sharpPDF.pdfPage page, Line line, float xPosition, float yPosition)
		{
			if (line != null)
			{
				string name = "";
				if (line.Name != null)
				{
					name = line.Name.ToUpper();
				}
				if (blackAndWhite)
				{
					string colorText = "";
					// Colours outside these six cases leave the colour text empty; matched ones
					// start with a space from the concatenation.
					switch (line.Color)
					{
						case LineColor.Blue:
							colorText = colorText + " " + _localizator.GetTranslationByKey("PDF_Blue_Color_Text");
							break;
						case LineColor.Green:
							colorText = colorText + " " + _localizator.GetTranslationByKey("PDF_Green_Color_Text");
							break;
						case LineColor.Grey:
							colorText = colorText + " " + _localizator.GetTranslationByKey("PDF_Grey_Color_Text");
							break;
						case LineColor.Red:
							colorText = colorText + " " + _localizator.GetTranslationByKey("PDF_Red_Color_Text");
							break;
						case LineColor.Yellow:
							colorText = colorText + " " + _localizator.GetTranslationByKey("PDF_Yellow_Color_Text");
							break;
                        case LineColor.White:
                            colorText = colorText + " " + _localizator.GetTranslationByKey("PDF_White_Color_Text");
                            break;
					}

                    // The line name is cut to what fits in 50 points at size 8.
                    var s = cropTextToSingleLine(name,50,8,predefinedAlignment.csCenter);
                    
                    page.addCenteredText(s, xPosition + 10f, yPosition + 37.3f, fontNormal, 8);
                    page.addCenteredText(colorText, xPosition + 10f, yPosition + 27.3f, fontNormal, 8);
				}
				else
				{
					switch (line.Color)
					{
                        case LineColor.Blue:
							page.addImage(jerseyBlueImageReference, xPosition + 4.5f, yPosition + 17.3f , 22f, 22f);
							break;
						case LineColor.Green:
							page.addImage(jerseyGreenImageReference, xPosition + 4.5f, yPosition + 17.3f , 22f, 22f);
							break;
						case LineColor.Grey:
							page.addImage(jerseyBlackImageReference, xPosition + 4.5f, yPosition + 17.3f, 22f, 22f);
							break;
						case LineColor.Red:
							page.addImage(jerseyRedImageReference, xPosition + 4.5f, yPosition + 17.3f, 22f, 22f);
							break;
						case LineColor.Yellow:
							page.addImage(jerseyYellowImageReference, xPosition + 4.5f, yPosition + 17.3f, 22f, 22f);
							break;
						case LineColor.White:
							page.addImage(jerseyWhiteImageReference, xPosition + 4.5f, yPosition + 17.3f, 22f, 22f);
							break;
					}
                    
                    var s = cropTextToSingleLine(name,50,8,predefinedAlignment.csCenter);
                    page.addCenteredText(s, xPosition + 14f, yPosition + 42.2f, fontNormal, 8);

				}

                // Box rows sit at y + 18.3, 29.3 and 40.3, each 11 high; forwards at x + 42.8,
                // 57.1 and 71.4 abut because each box is 14.3 wide, and defenders sit half a box
                // inward at 49.95 and 64.25.
                drawRectangleNew(page, xPosition + 57.1f, yPosition + 18.3f, 14.3f, 11, 1);
				drawPlayerCompact(page, line.Goaltender, xPosition + 57.1f, yPosition + 20.2f);

                drawRectangleNew(page, xPosition + 49.95f, yPosition + 29.3f, 14.3f, 11, 1);
				drawPlayerCompact(page, line.LeftDefender, xPosition + 49.6f, yPosition + 31.1f);

                drawRectangleNew(page, xPosition + 64.25f, yPosition + 29.3f, 14.3f, 11, 1);
				drawPlayerCompact(page, line.RightDefender, xPosition + 64.25f, yPosition + 31.1f);

                drawRectangleNew(page, xPosition + 42.8f, yPosition + 40.3f, 14.3f, 11, 1);
				drawPlayerCompact(page, line.LeftWing, xPosition + 42.6f, yPosition + 42.2f);

                drawRectangleNew(page, xPosition + 57.1f, yPosition + 40.3f, 14.3f, 11, 1);
				drawPlayerCompact(page, line.Center, xPosition + 57, yPosition + 42.2f);

                drawRectangleNew(page, xPosition + 71.4f, yPosition + 40.3f, 14.3f, 11, 1);
				drawPlayerCompact(page, line.RightWing, xPosition + 71.2f, yPosition + 42.2f);
			}
		}

		/// <summary>
		/// Number centred 7.3 points in, about half the 14.3 box width; a null player leaves the
		/// box empty.
		/// </summary>
		private void drawPlayerCompact(sharpPDF.pdfBasePage page, Player player, float xPosition, float yPosition)
		{
			if (player != null)
			{
                page.addCenteredText(player.Number.ToString(), xPosition + 7.3f, yPosition + 0.7f , fontNormal, 8);
			}
		}

		/// <summary>
		/// Formation on a 95 by 97 half-court image with each present player drawn as a numbered
		/// circle. textForColor true appends the translated colour to the name and centres it above
		/// the court. False draws the jersey at y + 102 with the name beside it, left-aligned and
		/// cut to 123 points. Positions that are null are skipped.
		/// </summary>
		private void drawFormation(bool textForColor, sharpPDF.pdfPage page, Line line, float xPosition, float yPosition)
		{
			if (line != null)
			{
				string name = "";
				if (line.Name != null)
				{
					name = line.Name.ToUpper();
				}
				if (textForColor)
				{
					switch (line.Color)
					{
						case LineColor.Blue:
							name = name + " " + _localizator.GetTranslationByKey("PDF_Blue_Color_Text");
							break;
						case LineColor.Green:
							name = name + " " + _localizator.GetTranslationByKey("PDF_Green_Color_Text");
							break;
						case LineColor.Grey:
							name = name + " " + _localizator.GetTranslationByKey("PDF_Grey_Color_Text");
							break;
						case LineColor.Red:
							name = name + " " + _localizator.GetTranslationByKey("PDF_Red_Color_Text");
							break;
						case LineColor.Yellow:
							name = name + " " + _localizator.GetTranslationByKey("PDF_Yellow_Color_Text");
							break;
                        case LineColor.White:
                            name = name + " " + _localizator.GetTranslationByKey("PDF_White_Color_Text");
                            break;
					}
                    string s = cropTextToSingleLine(name,100,10,predefinedAlignment.csCenter);
					page.addCenteredText(s, xPosition + 47.5f, yPosition + 114.0f, fontNormal, 10);
					page.addImage(halfCourtImageReference, xPosition, yPosition, 95f, 97f);
				}
				else
				{
					switch (line.Color)
					{
                        case LineColor.Blue:
							page.addImage(jerseyBlueImageReference, xPosition, yPosition + 102.0f, 22f, 22f);
							break;
						case LineColor.Green:
							page.addImage(jerseyGreenImageReference, xPosition, yPosition + 102.0f, 22f, 22f);
							break;
						case LineColor.Grey:
							page.addImage(jerseyBlackImageReference, xPosition, yPosition + 102.0f, 22f, 22f);
							break;
						case LineColor.Red:
							page.addImage(jerseyRedImageReference, xPosition, yPosition + 102.0f, 22f, 22f);
							break;
						case LineColor.Yellow:
							page.addImage(jerseyYellowImageReference, xPosition, yPosition + 102.0f, 22f, 22f);
							break;
						case LineColor.White:
							page.addImage(jerseyWhiteImageReference, xPosition, yPosition + 102.0f, 22f, 22f);
							break;
					}

                    string s = cropTextToSingleLine(name,123,10);
                    page.addText(s, xPosition + 23, yPosition + 114.6f, fontNormal, 10);
					page.addImage(halfCourtImageReference, xPosition, yPosition, 95f, 97f);
				}

				// Circle offsets place the goalie lowest at y + 25, defenders at y + 54 and the
				// three forwards at y + 79, across the 95-point court.
				if (line.Goaltender != null)
				{
					drawPlayer(page, line.Goaltender.Number, xPosition + 40.5f, yPosition + 25.0f);
				}

				if (line.LeftDefender != null)
				{
					drawPlayer(page, line.LeftDefender.Number, xPosition + 23.5f, yPosition + 54.0f);
				}

				if (line.RightDefender != null)
				{
					drawPlayer(page, line.RightDefender.Number, xPosition + 57.5f, yPosition + 54.0f);
				}

				if (line.LeftWing != null)
				{
					drawPlayer(page, line.LeftWing.Number, xPosition + 9.1f, yPosition + 79.0f);
				}

				if (line.Center != null)
				{
					drawPlayer(page, line.Center.Number, xPosition + 40.5f, yPosition + 79.0f);
				}

				if (line.RightWing != null)
				{
					drawPlayer(page, line.RightWing.Number, xPosition + 72.0f, yPosition + 79.0f);
				}
			}
		}

		/// <summary>
		/// Larger version of drawFormation for the lineup export: a 123.6 by 124 court, 25-point
		/// jerseys and size-13 names. Player circles are placed at y + 32.9, 68.2 and 106.6.
		/// </summary>
		private void drawFormationBig(bool textForColor, sharpPDF.pdfPage page, Line line, float xPosition, float yPosition)
		{
			if (line != null)
			{
				string name = line.Name != null ? line.Name.ToUpper() : "";

				if (textForColor)
				{
					switch (line.Color)
					{
						case LineColor.Blue:
							name = name + " " + _localizator.GetTranslationByKey("PDF_Blue_Color_Text");
							break;
						case LineColor.Green:
							name = name + " " + _localizator.GetTranslationByKey("PDF_Green_Color_Text");
							break;
						case LineColor.Grey:
							name = name + " " + _localizator.GetTranslationByKey("PDF_Grey_Color_Text");
							break;
						case LineColor.Red:
							name = name + " " + _localizator.GetTranslationByKey("PDF_Red_Color_Text");
							break;
						case LineColor.Yellow:
							name = name + " " + _localizator.GetTranslationByKey("PDF_Yellow_Color_Text");
							break;
                        case LineColor.White:
                            name = name + " " + _localizator.GetTranslationByKey("PDF_White_Color_Text");
                            break;
					}

                    string s = cropTextToSingleLine(name,123,13,predefinedAlignment.csCenter);
                    page.addCenteredText(s, xPosition + 61.8f, yPosition + 132.0f , fontNormal, 13);
					page.addImage(halfCourtImageReference, xPosition, yPosition, 123.6f, 124f);
				}
				else
				{
					switch (line.Color)
					{
                        case LineColor.Blue:
							page.addImage(jerseyBlueImageReference, xPosition, yPosition + 132, 25f, 25f);
							break;
						case LineColor.Green:
							page.addImage(jerseyGreenImageReference, xPosition, yPosition + 132, 25f, 25f);
							break;
						case LineColor.Grey:
							page.addImage(jerseyBlackImageReference, xPosition, yPosition + 132, 25f, 25f);
							break;
						case LineColor.Red:
							page.addImage(jerseyRedImageReference, xPosition, yPosition + 132, 25f, 25f);
							break;
						case LineColor.Yellow:
							page.addImage(jerseyYellowImageReference, xPosition, yPosition + 132, 25f, 25f);
							break;
						case LineColor.White:
							page.addImage(jerseyWhiteImageReference, xPosition, yPosition + 132, 25f, 25f);
							break;
					}

                    string s = cropTextToSingleLine(name,123,13);
                    page.addText(s, xPosition + 27, yPosition + 146f, fontNormal, 13);
					page.addImage(halfCourtImageReference, xPosition, yPosition, 123.6f, 124f);
				}

				if (line.Goaltender != null)
				{
					drawPlayer(page, line.Goaltender.Number, xPosition + 54f , yPosition + 32.9f);
				}

				if (line.LeftDefender != null)
				{
					drawPlayer(page, line.LeftDefender.Number, xPosition + 37.5f, yPosition + 68.2f);
				}

				if (line.RightDefender != null)
				{
					drawPlayer(page, line.RightDefender.Number, xPosition + 70.5f, yPosition + 68.2f);
				}

				if (line.LeftWing != null)
				{
					drawPlayer(page, line.LeftWing.Number, xPosition + 22, yPosition + 106.6f);
				}

				if (line.Center != null)
				{
					drawPlayer(page, line.Center.Number, xPosition + 54f, yPosition + 106.6f);
				}

				if (line.RightWing != null)
				{
					drawPlayer(page, line.RightWing.Number, xPosition + 86f, yPosition + 106.6f);
				}
			}
		}

		/// <summary>
		/// Blank slot for the package team page: an underscore line for the name, the half court,
		/// and six empty 30.9 by 15.5 boxes in the goalie, defender and forward rows at y + 19.8,
		/// 49.3 and 80.3.
		/// </summary>
		private void drawEmptyFormation(sharpPDF.pdfPage page, float xPosition, float yPosition)
		{
			page.addCenteredText("______", xPosition + 47.5f, yPosition + 114.0f, fontNormal, 10);
			page.addImage(halfCourtImageReference, xPosition, yPosition, 97f, 95f);

			drawRectangleNew(page, xPosition + 31.5f, yPosition + 19.8f, 30.9f, 15.5f, 1);

			drawRectangleNew(page, xPosition + 17.5f, yPosition + 49.3f, 30.9f, 15.5f, 1);

			drawRectangleNew(page, xPosition + 48.8f, yPosition + 49.3f, 30.9f, 15.5f, 1);

			drawRectangleNew(page, xPosition + 1.2f, yPosition + 80.3f, 30.9f, 15.5f, 1);

			drawRectangleNew(page, xPosition + 32.3f, yPosition + 80.3f, 30.9f, 15.5f, 1);

			drawRectangleNew(page, xPosition + 63.6f, yPosition + 80.3f, 30.4f, 15.5f, 1);
		}

		/// <summary>
		/// Blank slot for the lineup export: underscore placeholders for the name and each of the
		/// six positions over the larger court.
		/// </summary>
		private void drawEmptyFormationBig(sharpPDF.pdfPage page, float xPosition, float yPosition)
		{
			page.addCenteredText("________", xPosition + 61.8f, yPosition + 132.0f , fontNormal, 13);
			page.addImage(halfCourtImageReference, xPosition, yPosition, 125.2f, 123.6f);
			
			page.addCenteredText("____", xPosition + 61.8f, yPosition + 30.0f, fontNormal, 13);
			page.addCenteredText("____", xPosition + 43.1f, yPosition + 71.0f, fontNormal, 13);
			page.addCenteredText("____", xPosition + 82.5f, yPosition + 71.0f, fontNormal, 13);
			page.addCenteredText("____", xPosition + 21.2f, yPosition + 104.0f, fontNormal, 13);
			page.addCenteredText("____", xPosition + 61.9f, yPosition + 104.0f, fontNormal, 13);
			page.addCenteredText("____", xPosition + 102.2f, yPosition + 104.0f, fontNormal, 13);
		}

		/// <summary>
		/// Single-column roster under a translated label at y 556; rows start 22 points below it
		/// and step down 11 per player, with no limit on the number of rows. Names are cut to 100
		/// points.
		/// </summary>
		private void drawRoster(sharpPDF.pdfPage page, List<Player> players)
		{
			string s = "";
			int fontSize = 11;
			int playerFontSize = 10;
			float rosterHeightPos = 556f;
			page.addText(_localizator.GetTranslationByKey("PDF_Roster_Text") + ":", 38.6f, rosterHeightPos, fontNormal, 10);
			rosterHeightPos -= 2 * fontSize;
			for (int i = 0; i < players.Count; i++)
			{
                s = cropTextToSingleLine(players[i].FirstName + " " + players[i].LastName,100,10,predefinedAlignment.csLeft);
				if (players[i].Number > 9)
				{
					page.addText(players[i].Number.ToString(), 38.6f, rosterHeightPos, fontBold, 10);
					page.addText(" - " + s, 38.6f + fontBold.getWordWidth(players[i].Number.ToString(), 10), rosterHeightPos, fontNormal, 10);
				}
				else
				{
					// Glyph widths are in thousandths of the font size, so 10 × 550 / 1000 = 5.5
					// is treated as one digit's width; indenting single-digit numbers by it
					// right-aligns them with two-digit ones.
					float width = (float)playerFontSize * 550.0f / 1000.0f;
					page.addText(players[i].Number.ToString(), 38.6f + width, rosterHeightPos, fontBold, 10);
					page.addText(" - " + s, 38.6f + width + fontBold.getWordWidth(players[i].Number.ToString(), 10), rosterHeightPos, fontNormal, 10);
				}
				rosterHeightPos -= fontSize;
			}			

		}

        /// <summary>
        /// Wraps the text with the normal font at the given size and width and returns only the
        /// first wrapped line, or an empty string when wrapping yields no lines.
        /// </summary>
        private string cropTextToSingleLine(string text, int width , int fontSize, predefinedAlignment alignment = predefinedAlignment.csLeft){

            string copy = string.Copy(text);
            paragraphLineList list = textAdapter.formatParagraph(ref copy,fontSize,fontNormal,width,0,fontSize,predefinedAlignment.csLeft);
            if(list.Count>0){
                return list[0].StrLine;
            }
            return "";
        }

        /// <summary>
        /// Three-column roster for the lineup page: players 0–9, 10–19 and 20–29 go into 121.8-wide
        /// boxes at x 169.8, 303.6 and 437.5; later players are not listed. Each row's box keeps
        /// its origin but loses (row + 2) × 11 of height. displayInlineText draws at the box top
        /// minus 11, so row 0 lands at 638.7 + 119.8 − 11 = 747.5, 22 points below the label at
        /// 769.5.
        /// </summary>
        private void drawRosterBig(sharpPDF.pdfPage page, List<Player> players)
		{
			string s = "";
			int fontSize = 11;
			int playerFontSize = 10;


            var test = new BoundingBox(169.8f, 638.7f, 121.8f, 141.8f);
            var test3 = new BoundingBox(303.6f, 638.7f, 121.8f, 141.8f);
            var test6 = new BoundingBox(437.5f, 638.7f, 121.8f, 141.8f);
            

            displayInlineText(page, _localizator.GetTranslationByKey("PDF_Roster_Text").ToUpper() + ":",playerFontSize, test, fontSize);

			for (int i = 0; i < System.Math.Min(players.Count, 10); i++)
			{
                var player = players[i];
                s = player.Number.ToString() + " - " + player.FirstName + " " + player.LastName;
				if (player.Number > 9)
				{
                    BoundingBox playerbb = test.NewHeight(test.height - (i % 10 + 2) * fontSize);
                    displayInlineText(page, s, playerFontSize, playerbb, fontSize);
				}
				else
				{
					// Single-digit numbers shift right by the 5.5-point digit width so the dashes
					// line up; the whole row text, number included, is in the normal font.
					var width = playerFontSize * 550f / 1000f;
                    BoundingBox playerbb = new BoundingBox(test.x + width, test.y, test.width, test.height - (i % 10 + 2) * fontSize);
                    displayInlineText(page, s, playerFontSize, playerbb, fontSize);
				}
			}

			for (int i = 10; i < System.Math.Min(players.Count, 20); i++)
			{
                var player = players[i];
                s = player.Number.ToString() + " - " + player.FirstName + " " + player.LastName;
				if (player.Number > 9)
				{
                    BoundingBox playerbb = test3.NewHeight(test3.height - (i % 10 + 2) * fontSize);
                    displayInlineText(page, s, playerFontSize, playerbb, fontSize);
				}
				else
				{
					var width = playerFontSize * 550f / 1000f;
                    BoundingBox playerbb = new BoundingBox(test3.x + width, test3.y, test3.width, test3.height - (i % 10 + 2) * fontSize);
                    displayInlineText(page, s, playerFontSize, playerbb, fontSize);
				}
			}

			for (int i = 20; i < System.Math.Min(players.Count, 30); i++)
			{
                var player = players[i];
                s = player.Number.ToString() + " - " + player.FirstName + " " + player.LastName;
				if (player.Number > 9)
				{
                    BoundingBox playerbb = test6.NewHeight(test6.height - (i % 10 + 2) * fontSize);
                    displayInlineText(page, s, playerFontSize, playerbb, fontSize);
				}
				else
				{
					var width = playerFontSize * 550f / 1000f;
                    BoundingBox playerbb = new BoundingBox(test6.x + width, test6.y, test6.width, test6.height - (i % 10 + 2) * fontSize);
					displayInlineText(page, s, playerFontSize, playerbb, fontSize);
				}
			}

		}

		/// <summary>
		/// Draws pre-wrapped lines one per row with the normal font, moving down by lineHeight
		/// after each.
		/// </summary>
		private void addText(pdfBasePage page, paragraphLineList lineList, float X, float Y, int fontSize, int lineHeight)
		{
			float YDyn = Y;
			for (int i = 0; i < lineList.Count; i++)
			{
				paragraphLine item = lineList[i];
				page.addText(item.StrLine, X, YDyn, fontNormal, fontSize);
				YDyn -= lineHeight;
			}
		}

        /// <summary>
        /// Joins the StrLine of every line in the list, in order and without separators.
        /// </summary>
        private string getSubText(paragraphLineList lineList, int numberOfLines)
        {
            string text = "";

            for (int i = 0; i < lineList.Count; i++)
            {
                paragraphLine item = lineList[i];
                text += item.StrLine;
            }
            return text;

        }

		/// <summary>
		/// Convenience form that wraps the coordinates into a BoundingBox for the box-drawing
		/// overload.
		/// </summary>
		private void drawRectangleNew(sharpPDF.pdfPage page, float x, float y, float width, float height, float lineWidth)
		{
            var bb = new BoundingBox(x, y, width, height);
            drawRectangleNew(page,bb);
		}

        /// <summary>
        /// Draws the four edges with coordinates truncated to whole points: a 14.3-wide box at x
        /// 57.1 spans 57 to 71, since 71.4 truncates to 71.
        /// </summary>
        private void drawRectangleNew(sharpPDF.pdfPage page, BoundingBox box){
            page.drawLine((int)box.x, (int)box.y, (int)(box.x + box.width), (int)box.y);
            page.drawLine((int)(box.x + box.width), (int)box.y, (int)(box.x + box.width), (int)(box.y + box.height));
            page.drawLine((int)(box.x + box.width), (int)(box.y + box.height), (int)box.x, (int)(box.y + box.height));
            page.drawLine((int)box.x, (int)(box.y + box.height), (int)box.x, (int)box.y);
        }

        /// <summary>
        /// Draws one line of text cropped to the box width, with its baseline at the box top minus
        /// the line height; coordinates are truncated to integers before drawing.
        /// </summary>
        private void displayInlineText(sharpPDF.pdfPage page, string textToDisplay, int fontSize, BoundingBox textBoundingBox, int baseLineHeight){      

                        
            float x = textBoundingBox.x;
            float y;
            float lineHeight = baseLineHeight;
            y = textBoundingBox.y  + textBoundingBox.height - lineHeight;
            string s = cropTextToSingleLine(textToDisplay,(int)textBoundingBox.Width,fontSize,predefinedAlignment.csLeft);                       
            page.addParagraph(s,(int)x,(int)y,fontNormal,fontSize,baseLineHeight,(int)textBoundingBox.Width);
        }

	}

}
