/*
 * Reads and writes a training archive whose details.json describes a single scene, a list of
 * scenes, or a package of ordered scenes with an optional team. The two path constructors load an
 * archive: they parse the JSON into Scene, SceneInPackage, Team, Player and Line objects. For each
 * scene they record the media, preview and optional audio file paths after checking that those
 * paths resolve inside the working folder. Writing goes the other way: an archive built with the
 * parameterless constructor gets its Scene or Package set, then its file paths registered through
 * the setters, and Compress turns the model back into details.json plus one zip entry per
 * registered file. Loading errors are stored in Exception and IsValid instead of being thrown.
 */
using TELTALIA.Models;
using TELTALIA.Models.Mappers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;

namespace TELTALIA
{
    /// <summary>
    /// An instance is either loaded, with a working folder, or built in memory, with no working
    /// folder. Only a built instance can be compressed, and every path map is keyed by the exact
    /// scene instances that make up the current payload.
    /// </summary>
    public class HockeyArchive
    {
        /// <summary>
        /// Rewrites legacy tag keys while parsing; for example, the tag "WARMUP" becomes "WARM UP".
        /// Tags not in the table pass through unchanged, so saved archives carry the mapped form.
        /// </summary>
        private static Dictionary<string, string> LegacyTagsMapping = new Dictionary<string, string>()
        {
            { "STICK_HANDLING", "STICK-HANDLING" },
            { "WARMUP", "WARM UP" }
        };

        /// <summary>
        /// True only after details.json yielded a package, a scene or at least one entry of scenes.
        /// It stays false, with Exception null, when the JSON has none of those keys.
        /// </summary>
        public bool IsValid { get; private set; }
        /// <summary>
        /// Holds the exception caught by a path constructor, or null when loading did not fail.
        /// </summary>
        public Exception Exception { get; private set; }

        /// <summary>
        /// Typed view over data: it returns null unless the last payload assigned was a scene, so
        /// Scene and Package are never both non-null.
        /// </summary>
        public Scene Scene
        {
            get
            {
                if (archiveType != typeof(Scene))
                {
                    return null;
                }

                return (data as Scene);
            }

            set
            {
                // Replaces any package payload without clearing the path maps. Compress raises
                // ArgumentException for map entries whose scene is no longer part of the payload.
                data = value;
                archiveType = typeof(Scene);
            }
        }

        /// <summary>
        /// Typed view over data for package payloads; it returns null when the payload is a scene
        /// or nothing has been set.
        /// </summary>
        public Package Package
        {
            get
            {
                if (archiveType != typeof(Package))
                {
                    return null;
                }

                return (data as Package);
            }
            set
            {
                // Setting a package replaces a scene payload; the same rule about stale path map
                // entries applies as for Scene.
                data = value;
                archiveType = typeof(Package);
            }
        }

        /// <summary>
        /// Package date: read from details.json on load and written back by Compress only when the
        /// payload is a package.
        /// </summary>
        public DateTime? Date { get; set; }

        /// <summary>
        /// Folder that holds the extracted archive files; it is null for archives built in memory,
        /// and Compress works only in that state.
        /// </summary>
        private string _workingFolder;

        /// <summary>
        /// archiveType tags what data holds so the Scene and Package getters can hand out the right
        /// typed view; the setters and the loading code always assign both together.
        /// </summary>
        private System.Type archiveType;
        private object data;

        /// <summary>
        /// The three maps hold disk paths for each scene's media, preview image and audio comment,
        /// keyed by scene reference. On load they are filled from details.json; when building they
        /// are filled through the Set methods, and Compress copies every file they list.
        /// </summary>
        private Dictionary<Scene, string> scenePreviewFileName;
        private Dictionary<Scene, string> sceneFileName;
        private Dictionary<Scene, string> audioCommentFileName;

        private static int currentSceneVersion = 2;

        /// <summary>
        /// Starts an empty archive for export. The caller must set Scene or Package first, then
        /// register the paths of each scene, then call Compress.
        /// </summary>
        public HockeyArchive()
        {
            scenePreviewFileName = new Dictionary<Scene, string>();
            sceneFileName = new Dictionary<Scene, string>();
            audioCommentFileName = new Dictionary<Scene, string>();
        }

        /// <summary>
        /// Loads a hockey archive off the file system
        /// </summary>
        /// <param name="folderPath">The absolute path to the unzipped archive</param>
        public HockeyArchive(string folderPath)
        {
            sceneFileName = new Dictionary<Scene, string>();
            scenePreviewFileName = new Dictionary<Scene, string>();
            audioCommentFileName = new Dictionary<Scene, string>();
            _workingFolder = folderPath;
            // Any failure below, such as a missing details.json, a required JSON key that is
            // absent or a path that escapes the folder, ends up in Exception instead of
            // propagating.
            try
            {
                string detailsString = System.IO.File.ReadAllText(_workingFolder + "/details.json");
                var jsonObject = JObject.Parse(detailsString);

                // When both keys are present, package takes precedence over scene; this
                // constructor does not read a scenes array.
                if (jsonObject["package"] != null)
                {
                    this.IsValid = parsePackage(jsonObject["package"]);
                }
                else if (jsonObject["scene"] != null)
                {
                    string filePath, previewFilePath, audioFilePath;
                    Scene scene = parseScene(jsonObject["scene"], out filePath, out previewFilePath, out audioFilePath);
                    // Each relative path from the JSON is joined to the working folder and
                    // rejected if it resolves outside it. The preview path is required; the audio
                    // path is optional.
                    this.sceneFileName.Add(scene, ensureInsideWorkingFolder(_workingFolder + "/" + filePath));
                    this.scenePreviewFileName.Add(scene, ensureInsideWorkingFolder(_workingFolder + "/" + previewFilePath));
                    if (audioFilePath != null)
                    {
                        this.audioCommentFileName.Add(scene, ensureInsideWorkingFolder(_workingFolder + "/" + audioFilePath));
                    }
                    archiveType = typeof(Scene);
                    data = scene;
                    this.IsValid = true;
                }
            }
            catch (System.Exception e)
            {
                Exception = e;
                IsValid = false;
            }
        }

        /// <summary>
        /// Extracts archivePath into workingFolder, then loads it like the folder constructor.
        /// Unlike that constructor, it also rejects the index.xml layout and accepts a scenes
        /// array.
        /// </summary>
        public HockeyArchive(string archivePath, string workingFolder)
        {
            sceneFileName = new Dictionary<Scene, string>();
            scenePreviewFileName = new Dictionary<Scene, string>();
            audioCommentFileName = new Dictionary<Scene, string>();
            _workingFolder = workingFolder;

            try
            {
                ZipUtils.UnZip(archivePath, workingFolder);

                // The check runs after extraction, so the extracted files are already in
                // workingFolder when this throws.
                if (File.Exists(workingFolder + "/index.xml"))
                {
                    throw new System.Exception("File has a format that is no longer supported.");
                }

                string detailsString = File.ReadAllText(_workingFolder + "/details.json");
                var jsonObject = JObject.Parse(detailsString);

                if (jsonObject["package"] != null)
                {
                    this.IsValid = parsePackage(jsonObject["package"]);
                }
                else if (jsonObject["scene"] != null)
                {
                    string filePath, previewFilePath, audioFilePath;
                    Scene scene = parseScene(jsonObject["scene"], out filePath, out previewFilePath, out audioFilePath);
                    // When its second argument is rooted, Path.Combine returns that argument
                    // alone, so an absolute filePath would ignore the working folder;
                    // ensureInsideWorkingFolder rejects such a path.
                    this.sceneFileName.Add(scene, ensureInsideWorkingFolder(Path.Combine(_workingFolder, filePath)));
                    this.scenePreviewFileName.Add(scene, ensureInsideWorkingFolder(Path.Combine(_workingFolder, previewFilePath)));
                    if (audioFilePath != null)
                    {
                        this.audioCommentFileName.Add(scene, ensureInsideWorkingFolder(_workingFolder + "/" + audioFilePath));
                    }
                    this.IsValid = true;
                    archiveType = typeof(Scene);
                    data = scene;
                }
                else if (jsonObject["scenes"] != null)
                {
                    // Every scene is registered in the path maps, but data is overwritten on each
                    // pass, so Scene ends up as the last entry. An empty array leaves IsValid
                    // false.
                    foreach (var token in jsonObject["scenes"] as JArray)
                    {
                        string filePath, previewFilePath, audioFilePath;
                        Scene scene = parseScene(token, out filePath, out previewFilePath, out audioFilePath);
                        this.sceneFileName.Add(scene, ensureInsideWorkingFolder(_workingFolder + "/" + filePath));
                        this.scenePreviewFileName.Add(scene, ensureInsideWorkingFolder(_workingFolder + "/" + previewFilePath));
                        if (audioFilePath != null)
                        {
                            this.audioCommentFileName.Add(scene, ensureInsideWorkingFolder(_workingFolder + "/" + audioFilePath));
                        }
                        this.IsValid = true;
                        archiveType = typeof(Scene);
                        data = scene;
                    }
                }
            }
            catch (System.Exception e)
            {
                Exception = e;
                IsValid = false;
            }
        }

        /// <summary>
        /// Returns null for a scene with no registered path instead of throwing, like the other two
        /// path getters.
        /// </summary>
        public string GetSceneFilePath(Scene scene)
        {
            if (sceneFileName == null)
            {
                return null;
            }

            if (sceneFileName.ContainsKey(scene))
            {
                return sceneFileName[scene];
            }
            return null;
        }

        /// <summary>
        /// The scene must be the current Scene payload, or one of Package.ScenesInPackage, by
        /// reference; an equal but distinct instance is rejected. An existing entry is overwritten.
        /// </summary>
        public void SetSceneFilePath(Scene scene, string filePath)
        {
            if (!this.doesSceneExistsInArchive(scene))
            {
                throw new ArgumentException("This scene does not exist in the archive data");
            }

            if (sceneFileName.ContainsKey(scene))
            {
                sceneFileName[scene] = filePath;
            }
            else
            {
                sceneFileName.Add(scene, filePath);
            }
        }

        /// <summary>
        /// Returns null when no preview path is registered for this scene instance.
        /// </summary>
        public string GetScenePreviewPath(Scene scene)
        {
            if (scenePreviewFileName == null)
            {
                return null;
            }

            if (scenePreviewFileName.ContainsKey(scene))
            {
                return scenePreviewFileName[scene];
            }

            return null;
        }

        /// <summary>
        /// Same membership rule as SetSceneFilePath. A preview path is required for every scene
        /// before Compress runs.
        /// </summary>
        public void SetScenePreviewPath(Scene scene, string filePath)
        {
            if (!this.doesSceneExistsInArchive(scene))
            {
                throw new ArgumentException("This scene does not exist in the archive data");
            }

            if (scenePreviewFileName.ContainsKey(scene))
            {
                scenePreviewFileName[scene] = filePath;
            }
            else
            {
                scenePreviewFileName.Add(scene, filePath);
            }
        }

        /// <summary>
        /// Returns null when the scene has no audio comment, which is a normal state.
        /// </summary>
        public string GetAudioCommentFilePath(Scene scene)
        {
            if (audioCommentFileName == null)
            {
                return null;
            }

            if (audioCommentFileName.ContainsKey(scene))
            {
                return audioCommentFileName[scene];
            }

            return null;
        }

        /// <summary>
        /// Same membership rule as SetSceneFilePath. Scenes with an entry here get an audioPath in
        /// details.json and an extra zip entry.
        /// </summary>
        public void SetAudioCommentPath(Scene scene, string filePath)
        {
            if (!this.doesSceneExistsInArchive(scene))
            {
                throw new ArgumentException("This scene does not exist in the archive data");
            }

            if (audioCommentFileName.ContainsKey(scene))
            {
                audioCommentFileName[scene] = filePath;
            }
            else
            {
                audioCommentFileName.Add(scene, filePath);
            }
        }

        /// <summary>
        /// Writes details.json first, then the scene files, previews and audio comments. Entry
        /// names come from the same helpers that sceneToJToken uses for filePath, previewPath and
        /// audioPath, so the JSON references match the entry names inside the zip.
        /// </summary>
        public void Compress(string filePath)
        {
            if (data == null)
            {
                throw new InvalidOperationException("Could not compress archive without a valid data type");
            }

            // A loaded archive skips this block and reaches the NotSupportedException at the end.
            if (_workingFolder == null)
            {
                var detailsData = new Dictionary<string, object>();
                if (data is Scene)
                {
                    // sceneToJToken looks up sceneFileName and scenePreviewFileName for every
                    // scene in the payload, so both paths must be registered before this call or
                    // the lookup throws.
                    detailsData.Add("scene", sceneToJToken(data as Scene));
                }

                if (data is Package)
                {
                    detailsData.Add("package", packageToJToken(data as Package, this.Date));
                }

                using (var fsOut = System.IO.File.Create(filePath))
                using (var zipStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(fsOut))
                {
                    var detailsEntry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(ICSharpCode.SharpZipLib.Zip.ZipEntry.CleanName("details.json"));
                    // Plain dictionaries and lists serialise to the same object shape that the
                    // constructors parse back.
                    byte[] detailsArray = Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(detailsData));
                    detailsEntry.Size = detailsArray.Length;
                    zipStream.PutNextEntry(detailsEntry);
                    zipStream.Write(detailsArray, 0, detailsArray.Length);

                    foreach (var sceneKV in this.sceneFileName)
                    {
                        var zipEntry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(ICSharpCode.SharpZipLib.Zip.ZipEntry.CleanName(this.getSceneFileName(sceneKV.Key)));
                        // putZipEntry closes each file stream it is handed, so no stream stays
                        // open across iterations.
                        this.putZipEntry(zipStream, zipEntry, System.IO.File.OpenRead(sceneKV.Value));
                    }

                    foreach (var sceneKV in this.scenePreviewFileName)
                    {
                        var zipEntry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(ICSharpCode.SharpZipLib.Zip.ZipEntry.CleanName(this.getScenPreviewFileName(sceneKV.Key)));
                        this.putZipEntry(zipStream, zipEntry, System.IO.File.OpenRead(sceneKV.Value));
                    }

                    foreach (var sceneKV in this.audioCommentFileName)
                    {
                        var zipEntry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(ICSharpCode.SharpZipLib.Zip.ZipEntry.CleanName(this.getScenAudioCommentFileName(sceneKV.Key)));
                        this.putZipEntry(zipStream, zipEntry, System.IO.File.OpenRead(sceneKV.Value));
                    }

                    // Finish writes the zip directory after the last entry; the using blocks then
                    // dispose the underlying file.
                    zipStream.Finish();
                    zipStream.Close();
                }

                return;
            }

            throw new NotSupportedException("Compressing an archive loaded from a working folder is not supported");
        }

        /// <summary>
        /// Builds the package, registers each scene's paths and sets the payload. It returns true
        /// or throws, so a false IsValid after a package only comes from the caller's catch.
        /// </summary>
        private bool parsePackage(JToken packageObject)
        {
            Package package = new Package();
            // A JSON null uid yields 0; otherwise the token text is parsed, so both "42" and 42
            // give 42.
            if (packageObject["uid"].Type == JTokenType.Null)
            {
                // for old packages without uid
                package.Uid = 0;
            }
            else
            {
                package.Uid = long.Parse(packageObject["uid"].ToString());
            }

            if (packageObject["name"] != null)
            {
                package.Name = packageObject["name"].ToString();
            }

            if (packageObject["description"] != null)
            {
                package.Description = packageObject["description"].ToString();
            }

            if (packageObject["keypoints"] != null)
            {
                package.Keypoints = packageObject["keypoints"].ToString();
            }

            // A date that is absent or JSON null leaves Date unchanged.
            if (packageObject["date"] != null && packageObject["date"].Type != JTokenType.Null)
            {
                this.Date = (DateTime)packageObject["date"];
            }
            
            var scenes = packageObject["scenes"] as JArray;
            // Order is 1-based and follows array position; for example, the third entry gets Order
            // 3. Order itself is never written, so positions decide it again on every load.
            int orderCount = 0;
            foreach (var sceneToken in scenes)
            {
                orderCount++;
                string filePath, previewFilePath, audioCommentPath;
                var sceneInPackage = parseSceneInPackage(sceneToken, out filePath, out previewFilePath, out audioCommentPath);
                sceneInPackage.Order = orderCount;
                package.ScenesInPackage.Add(sceneInPackage);
                // The keys are the SceneInPackage instances, which is what
                // doesSceneExistsInArchive later compares by reference.
                this.sceneFileName.Add(sceneInPackage, ensureInsideWorkingFolder(_workingFolder + "/" + filePath));
                this.scenePreviewFileName.Add(sceneInPackage, ensureInsideWorkingFolder(_workingFolder + "/" + previewFilePath));
                if (audioCommentPath != null)
                {
                    this.audioCommentFileName.Add(sceneInPackage, ensureInsideWorkingFolder(_workingFolder + "/" + audioCommentPath));
                }
            }

            // team is optional and is parsed only after the scenes.
            if (packageObject["team"] != null)
            {
                package.Team = parseTeam(packageObject["team"]);
            }

            archiveType = typeof(Package);
            data = package;
            return true;
        }

        /// <summary>
        /// Maps one scene object. name, description, keypoints, the four rating values, players,
        /// type, levels, tags, filePath and previewPath are read without null checks, so each one
        /// is required.
        /// </summary>
        private Scene parseScene(JToken token, out string relativeFilePath, out string relativePreviewPath, out string audioCommentPath)
        {
            Scene scene = new Scene();
            // When uid is absent, Uid keeps the default that Scene gives it.
            if (token["uid"] != null)
            {
                scene.Uid = long.Parse(token["uid"].ToString());
            }

            scene.Name = token["name"].ToString();
            scene.Description = token["description"].ToString();
            scene.Keypoints = token["keypoints"].ToString();
            var portalIdNode = token["portalId"];
            if (portalIdNode != null)
            {
                // portalId is optional and is stored as the organisation id.
                scene.OrganisationUid = (int)token["portalId"];
            }
            scene.Fitness = (int)token["fitness"];
            scene.Technics = (int)token["technics"];
            scene.Tactics = (int)token["tactics"];
            scene.Fun = (int)token["fun"];
            Players players = new Players();
            players.Goalie = (int)token["players"]["goalie"];
            players.Defense = (int)token["players"]["defense"];
            players.Offense = (int)token["players"]["offense"];
            scene.Players = players;
            // ownerId is read first and userId after it, so when both are present userId wins.
            if (token["ownerId"] != null)
            {
                scene.OwnerId = (int)token["ownerId"];
            }

            // a little bit of ugly fix to scenes from portal
            if (token["userId"] != null)
            {
                scene.OwnerId = (int)token["userId"];
            }

            // Type strings that are not listed leave Type at its default. IMAGE is accepted as an
            // alias of PICTURE, and export always writes PICTURE.
            switch (token["type"].ToString())
            {
                case "ANIMATION":
                    scene.Type = SceneType.Animation;
                    break;
                case "PICTURE":
                case "IMAGE":
                    scene.Type = SceneType.Picture;
                    break;
                case "VIDEO":
                    scene.Type = SceneType.Video;
                    break;
            }

            var levels = token["levels"] as JArray;
            var tags = token["tags"] as JArray;
            scene.Levels = new List<Level>();
            scene.Tags = new List<string>();
            // Only keys that LevelMapper recognises as legacy are kept, each becoming a Level
            // holding the mapped Guid; other level keys are dropped without error.
            foreach (var levelToken in levels)
            {
                var levelKey = levelToken.ToString();
                if (LevelMapper.IsLegacyKey(levelKey))
                {
                    var level = new Level();
                    level.Id = LevelMapper.GetGuidFromKey(levelKey);
                    scene.Levels.Add(level);
                }
            }

            // Each tag passes through LegacyTagsMapping; mapped names replace the legacy ones and
            // all others are kept as they are.
            scene.Tags.AddRange(tags.Select(tagToken =>
            {
                var tagName = tagToken.ToString();
                if (LegacyTagsMapping.TryGetValue(tagName, out var result))
                {
                    return result;
                }
                return tagName;
            }));

            // These are paths relative to the archive root; callers join them to the working
            // folder.
            relativeFilePath = token["filePath"].ToString();

            relativePreviewPath = token["previewPath"].ToString();
            // audioPath may be absent or JSON null; both leave the out value null, so callers skip
            // the audio map.
            audioCommentPath = null;
            if (token["audioPath"] != null && token["audioPath"].Type != JTokenType.Null)
            {
                audioCommentPath = token["audioPath"].ToString();
            }

            return scene;
        }

        /// <summary>
        /// Parses the shared scene fields, then wraps them in a SceneInPackage with its duration.
        /// </summary>
        private SceneInPackage parseSceneInPackage(JToken token, out string relativeFilePath, out string relativePreviewPath, out string audioComment)
        {
            var scene = this.parseScene(token, out relativeFilePath, out relativePreviewPath, out audioComment);
            var sceneInPackage = new SceneInPackage();
            sceneInPackage.SetScene(scene);

            if (token["minutes"] != null)
            {
                sceneInPackage.Minutes = (int)token["minutes"];
            }
            else
            {
                // A missing minutes value defaults to 10.
                sceneInPackage.Minutes = 10;
            }

            return sceneInPackage;
        }

        /// <summary>
        /// Players are parsed before the lineup because each line refers to players by their index
        /// in team.Players.
        /// </summary>
        private Team parseTeam(JToken teamToken)
        {
            Team team = new Team();
            team.Name = teamToken["name"].ToString();
            team.Players = new List<Player>();
            team.Lineup = new List<Line>();
            foreach (var playerToken in teamToken["players"])
            {
                team.Players.Add(parsePlayer(playerToken));
            }

            foreach (var lineToken in teamToken["lineup"])
            {
                team.Lineup.Add(parseLine(lineToken, team.Players));
            }

            return team;
        }

        /// <summary>
        /// name, contact fields, number, stickSide and position are all required. Strings that are
        /// not listed for stickSide or position leave the default enum value.
        /// </summary>
        private Player parsePlayer(JToken playerToken)
        {
            Player player = new Player();
            player.FirstName = playerToken["firstName"].ToString();
            player.LastName = playerToken["lastName"].ToString();
            player.Email = playerToken["email"].ToString();
            player.Phone = playerToken["phone"].ToString();
            player.Number = (int)playerToken["number"];

            switch (playerToken["stickSide"].ToString())
            {
                case "LEFT":
                    player.StickSide = StickSide.Left;
                    break;
                case "RIGHT":
                    player.StickSide = StickSide.Right;
                    break;
            }

            switch (playerToken["position"].ToString())
            {
                case "GOALTENDER":
                    player.Position = PlayerPosition.Goaltender;
                    break;
                case "LEFTDEFENDER":
                    player.Position = PlayerPosition.LeftDefender;
                    break;
                case "RIGHTDEFENDER":
                    player.Position = PlayerPosition.RightDefender;
                    break;
                case "LEFTWING":
                    player.Position = PlayerPosition.LeftWing;
                    break;
                case "CENTER":
                    player.Position = PlayerPosition.Center;
                    break;
                case "RIGHTWING":
                    player.Position = PlayerPosition.RightWing;
                    break;
                case "COACH":
                    player.Position = PlayerPosition.Coach;
                    break;
                case "ASSISTANT":
                    player.Position = PlayerPosition.Assistant;
                    break;
                case "PARENT":
                    player.Position = PlayerPosition.Parent;
                    break;
                case "FORWARD":
                    player.Position = PlayerPosition.Forward;
                    break;
                case "DEFENSE":
                    player.Position = PlayerPosition.Defense;
                    break;
                case "DEFENSIVE_FORWARD":
                    player.Position = PlayerPosition.DefensiveForward;
                    break;
            }

            return player;
        }

        /// <summary>
        /// Each slot holds an index into players. A missing key, or an index outside 0 to Count-1,
        /// leaves the slot null; for example, center 7 with 5 players is ignored.
        /// </summary>
        private Line parseLine(JToken lineToken, List<Player> players)
        {
            Line line = new Line();
            line.Name = lineToken["name"].ToString();

            // The colour string is translated by LineColorMapper, the counterpart of ToJsonValue
            // used on export.
            line.Color = LineColorMapper.FromJsonValue(lineToken["color"].ToString());

            if (lineToken["goaltender"] != null)
            {
                var index = (int)lineToken["goaltender"];

                if (index >= 0 && index < players.Count)
                {
                    line.Goaltender = players[index];
                }
            }

            if (lineToken["leftDefender"] != null)
            {
                var index = (int)lineToken["leftDefender"];

                if (index >= 0 && index < players.Count)
                {
                    line.LeftDefender = players[index];
                }
            }

            if (lineToken["rightDefender"] != null)
            {
                var index = (int)lineToken["rightDefender"];

                if (index >= 0 && index < players.Count)
                {
                    line.RightDefender = players[index];
                }
            }

            if (lineToken["leftWing"] != null)
            {
                var index = (int)lineToken["leftWing"];

                if (index >= 0 && index < players.Count)
                {
                    line.LeftWing = players[index];
                }
            }

            if (lineToken["center"] != null)
            {
                var index = (int)lineToken["center"];

                if (index >= 0 && index < players.Count)
                {
                    line.Center = players[index];
                }
            }

            if (lineToken["rightWing"] != null)
            {
                var index = (int)lineToken["rightWing"];

                if (index >= 0 && index < players.Count)
                {
                    line.RightWing = players[index];
                }
            }

            return line;
        }

        /// <summary>
        /// Produces the object that parsePackage reads back. uid is written as a string, and scenes
        /// keep list order, which parsePackage turns back into a 1-based Order.
        /// </summary>
        private Dictionary<string, object> packageToJToken(Package package, DateTime? dateTime)
        {
            var packageObject = new Dictionary<string, object>();
            packageObject.Add("uid", package.Uid.ToString());
            packageObject.Add("name", package.Name);
            packageObject.Add("description", package.Description);
            packageObject.Add("keypoints", package.Keypoints);

            // A null Date omits the key, and reloading then leaves Date null.
            if (dateTime.HasValue)
            {
                packageObject.Add("date", dateTime);
            }

            var sceneArray = new List<Dictionary<string, object>>();

            foreach (var sceneInPackage in package.ScenesInPackage)
            {
                var sceneToken = this.sceneInPackageToJToken(sceneInPackage);
                sceneArray.Add(sceneToken);
            }

            packageObject.Add("scenes", sceneArray);

            if (package.Team != null)
            {
                packageObject.Add("team", teamToJtoken(package.Team));
            }

            return packageObject;
        }

        /// <summary>
        /// Adds minutes on top of the plain scene fields; parseSceneInPackage reads the same key.
        /// </summary>
        private Dictionary<string, object> sceneInPackageToJToken(SceneInPackage scene)
        {
            var sceneObject = this.sceneToJToken(scene);
            sceneObject.Add("minutes", scene.Minutes);
            return sceneObject;
        }

        /// <summary>
        /// Generates a new scene JSON object for a hockey archive
        /// </summary>
        /// <param name="scene">The scene that should be exported</param>
        /// <returns>The resulting json object structured for a hockey archive</returns>
        private Dictionary<string, object> sceneToJToken(Scene scene)
        {
            // Keys and literal values mirror parseScene, so a saved scene loads back to the same
            // fields, apart from the filtered levels and omitted optional values.
            var sceneObject = new Dictionary<string, object>();
            sceneObject.Add("uid", scene.Uid.ToString());
            sceneObject.Add("name", scene.Name);
            sceneObject.Add("description", scene.Description);
            sceneObject.Add("keypoints", scene.Keypoints);
            if (scene.OrganisationUid.HasValue)
            {
                sceneObject.Add("portalId", scene.OrganisationUid);
            }
            sceneObject.Add("fitness", scene.Fitness);
            sceneObject.Add("technics", scene.Technics);
            sceneObject.Add("tactics", scene.Tactics);
            sceneObject.Add("fun", scene.Fun);

            var playersObject = new Dictionary<string, object>();
            playersObject.Add("goalie", scene.Players.Goalie);
            playersObject.Add("defense", scene.Players.Defense);
            playersObject.Add("offense", scene.Players.Offense);
            sceneObject.Add("players", playersObject);

            // An OwnerId of 0 or below is omitted, so on reload OwnerId is not set from the JSON.
            if (scene.OwnerId > 0)
            {
                sceneObject.Add("ownerId", scene.OwnerId);
            }

            switch (scene.Type)
            {
                case SceneType.Animation:
                    sceneObject.Add("type", "ANIMATION");
                    break;
                case SceneType.Picture:
                    sceneObject.Add("type", "PICTURE");
                    break;
                case SceneType.Video:
                    sceneObject.Add("type", "VIDEO");
                    break;
            }

            // Only levels with CanBeRemoved false are written, each converted back to its legacy
            // key through LevelMapper.
            var levels = new List<string>();
            foreach (var level in scene.Levels)
            {
                var levelKey = LevelMapper.GetKeyFromGuid(level.Id);
                if (!level.CanBeRemoved)
                    levels.Add(levelKey);
            }

            sceneObject.Add("levels", levels);
            sceneObject.Add("tags", scene.Tags);
            // filePath and previewPath are zip entry names, not disk paths. The helpers throw
            // ArgumentException for a scene that is not in the payload.
            sceneObject.Add("filePath", getSceneFileName(scene));
            sceneObject.Add("previewPath", getScenPreviewFileName(scene));
            // audioPath is written only for scenes registered in the audio map, which matches the
            // audio entries Compress adds.
            if (this.audioCommentFileName.ContainsKey(scene))
            {
                sceneObject.Add("audioPath", getScenAudioCommentFileName(scene));
            }
            return sceneObject;
        }

        /// <summary>
        /// Players are written in list order so that the indexes from lineToJtoken point into the
        /// same array that parseTeam rebuilds.
        /// </summary>
        private Dictionary<string, object> teamToJtoken(Team team)
        {
            var obj = new Dictionary<string, object>();
            obj.Add("name", team.Name);

            var playersArray = new List<Dictionary<string, object>>();
            foreach (var player in team.Players)
            {
                playersArray.Add(playerToJtoken(player));
            }

            obj.Add("players", playersArray);

            var lineupArray = new List<Dictionary<string, object>>();
            foreach (var line in team.Lineup)
            {
                lineupArray.Add(lineToJtoken(line, team.Players));
            }

            obj.Add("lineup", lineupArray);

            return obj;
        }

        /// <summary>
        /// Enum values are written as the upper-case strings that parsePlayer matches; a value with
        /// no case here omits its key.
        /// </summary>
        private Dictionary<string, object> playerToJtoken(Player player)
        {
            var obj = new Dictionary<string, object>();
            obj.Add("firstName", player.FirstName);
            obj.Add("lastName", player.LastName);
            obj.Add("email", player.Email);
            obj.Add("phone", player.Phone);
            obj.Add("number", player.Number);

            switch (player.StickSide)
            {
                case StickSide.Left:
                    obj.Add("stickSide", "LEFT");
                    break;
                case StickSide.Right:
                    obj.Add("stickSide", "RIGHT");
                    break;
            }

            switch (player.Position)
            {
                case PlayerPosition.Goaltender:
                    obj.Add("position", "GOALTENDER");
                    break;
                case PlayerPosition.LeftDefender:
                    obj.Add("position", "LEFTDEFENDER");
                    break;
                case PlayerPosition.RightDefender:
                    obj.Add("position", "RIGHTDEFENDER");
                    break;
                case PlayerPosition.LeftWing:
                    obj.Add("position", "LEFTWING");
                    break;
                case PlayerPosition.Center:
                    obj.Add("position", "CENTER");
                    break;
                case PlayerPosition.RightWing:
                    obj.Add("position", "RIGHTWING");
                    break;
                case PlayerPosition.Coach:
                    obj.Add("position", "COACH");
                    break;
                case PlayerPosition.Assistant:
                    obj.Add("position", "ASSISTANT");
                    break;
                case PlayerPosition.Parent:
                    obj.Add("position", "PARENT");
                    break;
                case PlayerPosition.Forward:
                    obj.Add("position", "FORWARD");
                    break;
                case PlayerPosition.Defense:
                    obj.Add("position", "DEFENSE");
                    break;
                case PlayerPosition.DefensiveForward:
                    obj.Add("position", "DEFENSIVE_FORWARD");
                    break;
            }

            return obj;
        }

        /// <summary>
        /// A slot is written only when its player is found in players. Indexes are written as
        /// strings, and parseLine reads them back through its int conversion.
        /// </summary>
        private Dictionary<string, object> lineToJtoken(Line line, List<Player> players)
        {
            var lineObject = new Dictionary<string, object>();
            lineObject.Add("name", line.Name);
            lineObject.Add("color", LineColorMapper.ToJsonValue(line.Color));

            if (line.Goaltender != null)
            {
                var index = findIndexOfPlayer(line.Goaltender, players);
                if (index != -1)
                {
                    lineObject.Add("goaltender", index.ToString());
                }
            }

            if (line.LeftDefender != null)
            {
                var index = findIndexOfPlayer(line.LeftDefender, players);
                if (index != -1)
                {
                    lineObject.Add("leftDefender", index.ToString());
                }
            }

            if (line.RightDefender != null)
            {
                var index = findIndexOfPlayer(line.RightDefender, players);
                if (index != -1)
                {
                    lineObject.Add("rightDefender", index.ToString());
                }
            }

            if (line.LeftWing != null)
            {
                var index = findIndexOfPlayer(line.LeftWing, players);
                if (index != -1)
                {
                    lineObject.Add("leftWing", index.ToString());
                }
            }

            if (line.Center != null)
            {
                var index = findIndexOfPlayer(line.Center, players);
                if (index != -1)
                {
                    lineObject.Add("center", index.ToString());
                }
            }

            if (line.RightWing != null)
            {
                var index = findIndexOfPlayer(line.RightWing, players);
                if (index != -1)
                {
                    lineObject.Add("rightWing", index.ToString());
                }
            }

            return lineObject;
        }

        /// <summary>
        /// Copies fs into the current entry in 1024-byte chunks and closes fs even when writing
        /// fails, so the caller hands ownership of the stream to this method.
        /// </summary>
        public void putZipEntry(ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipOStream, ICSharpCode.SharpZipLib.Zip.ZipEntry zipEntry, FileStream fs)
        {
            zipOStream.PutNextEntry(zipEntry);
            try
            {
                byte[] buffer = new byte[1024];
                int size;
                do
                {
                    size = fs.Read(buffer, 0, buffer.Length);
                    // The final read returns 0 and writes an empty chunk before the loop stops.
                    zipOStream.Write(buffer, 0, size);
                } while (size > 0);
            }
            finally
            {
                FileStream fileStream = fs;
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
        }

        /// <summary>
        /// Returns the position of player in players, or -1. A player with an empty Id is found by
        /// List.IndexOf; otherwise list entries with an Id match on Id, and entries without one
        /// match only the same reference. For example, searching for Id A in [no Id, Id B, Id A]
        /// gives 2.
        /// </summary>
        public int findIndexOfPlayer(Player player, List<Player> players)
        {
            int index = -1;

            // in case player doesn't have id generate from underlying storage (probably from migration from old legacy app)
            if (player.Id == Guid.Empty)
            {
                return players.IndexOf(player);
            }

            for (int i = 0; i < players.Count; i++)
            {
                var currentPlayer = players[i];

                if (currentPlayer.Id != Guid.Empty)
                {
                    // generate index if there are guids equal
                    if (currentPlayer.Id.Equals(player.Id))
                    {
                        index = i;
                        break;
                    }
                }
                else if (object.ReferenceEquals(currentPlayer, player))
                {
                    index = i;
                    break;
                }
            }

            return index;
        }

        /// <summary>
        /// Membership is by reference. A package payload takes precedence and only its
        /// ScenesInPackage are checked; with a scene payload only that single instance counts, and
        /// with no payload every scene is rejected.
        /// </summary>
        private bool doesSceneExistsInArchive(Scene scene)
        {
            var package = this.Package;
            if (package != null)
            {
                if (this.Package.ScenesInPackage == null)
                {
                    return false;
                }

                foreach (var sceneInPackage in this.Package.ScenesInPackage)
                {
                    if (object.ReferenceEquals(sceneInPackage, scene))
                    {
                        return true;
                    }
                }

                return false;
            }

            if (this.Scene != null && object.ReferenceEquals(this.Scene, scene))
            {
                return true;
            }
            return false;
        }

        private string ensureInsideWorkingFolder(string combinedPath)
        {
            // The base is made absolute with exactly one trailing separator. With working folder
            // /tmp/a, /tmp/a/x.png passes, /tmp/ab/x.png fails the prefix test, and
            // /tmp/a/../b.png resolves to /tmp/b.png and throws.
            var baseFull = Path.GetFullPath(_workingFolder + "/").TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var full = Path.GetFullPath(combinedPath);
            // The comparison is ordinal, so a path differing from the base only in letter case is
            // rejected.
            if (!full.StartsWith(baseFull, StringComparison.Ordinal))
            {
                throw new InvalidDataException("Archive references a file outside of its folder.");
            }

            // The combined path is returned as given, not in its normalised form.
            return combinedPath;
        }

        /// <summary>
        /// Builds the entry name for the scene's media from the scene hash code plus the extension
        /// of its registered disk path; hash 12345 with clip.mp4 gives 12345.mp4. The dictionary
        /// lookup throws when no path is registered.
        /// </summary>
        private string getSceneFileName(Scene scene)
        {
            if (!this.doesSceneExistsInArchive(scene))
            {
                throw new ArgumentException();
            }

            var extension = Path.GetExtension(sceneFileName[scene]);

            return scene.GetHashCode().ToString() + extension;
        }

        /// <summary>
        /// Preview entry name: hash 12345 with a PNG preview gives 12345-preview.png, which keeps
        /// it apart from the media entry.
        /// </summary>
        private string getScenPreviewFileName(Scene scene)
        {
            if (!this.doesSceneExistsInArchive(scene))
            {
                throw new ArgumentException();
            }

            var extension = Path.GetExtension(scenePreviewFileName[scene]);

            return scene.GetHashCode().ToString() + "-preview" + extension;
        }

        /// <summary>
        /// Audio entry name: hash 12345 with an MP3 comment gives 12345-audio.mp3. Only scenes
        /// present in the audio map reach this method.
        /// </summary>
        private string getScenAudioCommentFileName(Scene scene)
        {
            if (!this.doesSceneExistsInArchive(scene))
            {
                throw new ArgumentException();
            }

            var extension = Path.GetExtension(audioCommentFileName[scene]);

            return scene.GetHashCode().ToString() + "-audio" + extension;
        }
    }
}
