/*
 * Stores drills (scenes) with their tags, levels and attached files through the shared
 * SynchronizationService. Reads go through the SceneBrowse view, and its comma-separated tags and
 * level ids are split and joined to the Level table in memory. Writes go to the Scene table and
 * its link tables; tags and levels are saved by comparing the stored links with the entity. Each
 * file goes to the file repository, and the id it returns is stored in a named Scene column.
 * ScenesChanged fires after every save, every id replacement and every finished synchronization.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SqliteExtensions.Synchronization;
using TELTALIA.Models;
using TELTALIA.Models.Mappers;

namespace TELTALIA.DataAccess
{
    using Queryable = TELTALIA.Models.Queryable;

    /// <summary>
    /// Drills with their tags (SceneTag2, by name), levels (SceneLevel) and files (FileContent ids in the columns
    /// file_id: animation, picture or video; preview_id; audio_comment_id; animation_id: second animation format).
    /// A drill from the server (Uid) has the id made from its uid; its files are marked "scene-uid:{uid}" when they
    /// come from the server, so they are downloaded again instead of being uploaded.
    /// </summary>
    public class SceneRepository : ISceneRepository
    {
        private SynchronizationService _syncService;
        private IFileContentRepository _fileContentRepository;
        /// <summary>
        /// Turns Spielfeld_DataModel animations into files and reads them back; it is used for the
        /// file_id and animation_id columns.
        /// </summary>
        private ISpielfeldModelSerializer _modelSerializer;
        /// <summary>
        /// Supplies TemporaryFolderPath, where previews and serialized animations are written
        /// before they are handed to the file repository.
        /// </summary>
        private IHCVApplication _application;
        private SceneMapper _mapper;

        public event Action ScenesChanged;
        /// <summary>
        /// Raised with the old id and then the new id after ReplaceId, so holders of the old id can
        /// swap it.
        /// </summary>
        public event Action<Guid, Guid> IdReplaced;

        public SceneRepository(SynchronizationService syncService, IFileContentRepository fileContentRepository, ISpielfeldModelSerializer modelSerializer, IHCVApplication application)
        {
            _syncService = syncService;
            _fileContentRepository = fileContentRepository;
            _modelSerializer = modelSerializer;
            _application = application;
            _mapper = new SceneMapper();
            _syncService.SynchronizationCompleted += results => ScenesChanged?.Invoke(); // what the sync wrote
        }

        #region Scenes

        public void Add(Scene scene)
        {
            // Add, Update and Remove each pass one drill to Save and leave the other two sets
            // null.
            Save(new[] { scene }, null, null);
        }

        public void Update(Scene scene)
        {
            Save(null, new[] { scene }, null);
        }

        public void Remove(Scene scene)
        {
            Save(null, null, new[] { scene });
        }

        public void Save(IEnumerable<Scene> toInsert, IEnumerable<Scene> toUpdate, IEnumerable<Scene> toDelete)
        {
            // Inserts run first, then updates, then deletes, all in one
            // ExecuteInTransactionIfAlreadyExists block; a null set counts as empty, and
            // ScenesChanged fires once after the block rather than once per drill.
            _syncService.ExecuteInTransactionIfAlreadyExists(transaction =>
            {
                foreach (var scene in toInsert ?? new Scene[0])
                {
                    // A drill from the server gets the id derived from its Uid, so GetByUid finds
                    // it again through the same conversion; Uid 0 marks a local drill, which gets
                    // a random id.
                    scene.Id = scene.Uid != 0 ? SceneMapper.UidToId(scene.Uid) : Guid.NewGuid();
                    _syncService.Insert(_mapper.ToQueryable(scene, null));
                    saveTagsAndLevels(scene);
                }
                foreach (var scene in toUpdate ?? new Scene[0])
                {
                    // Unlike an insert, the stored row is passed to the mapper together with the
                    // entity; getRow throws if the drill is not stored.
                    _syncService.Update(_mapper.ToQueryable(scene, getRow(scene.Id)));
                    saveTagsAndLevels(scene);
                }
                foreach (var scene in toDelete ?? new Scene[0])
                {
                    remove(scene);
                }
            });
            ScenesChanged?.Invoke();
        }

        public Scene GetById(Guid id)
        {
            // Null when no drill has the id.
            return query("WHERE id = @id", new { id = id.ToString() }).FirstOrDefault();
        }

        public List<Scene> GetByIds(List<string> ids)
        {
            // Each string must be a valid Guid or new Guid throws; all drills are loaded and then
            // filtered in memory.
            var idSet = new HashSet<Guid>(ids.Select(x => new Guid(x)));
            return query("", null).Where(x => idSet.Contains(x.Id)).ToList();
        }

        public Scene GetByUid(long uid)
        {
            return GetById(SceneMapper.UidToId(uid));
        }

        public IEnumerable<Scene> GetAll()
        {
            return query("", null);
        }

        /// <summary>
        /// The drills of the filter: of one of its types, with one of its flags (MyFiles also: owned by the user),
        /// one of its levels, a tag of each tag group and the search pattern in the name; hidden ones only if asked.
        /// </summary>
        public IEnumerable<Scene> GetFiltered(SceneFilter filter, int userid)
        {
            // An empty Types, Flags or Levels list lets every drill through. Example: with
            // TagGroups [[Defense, Zone], [U12]], a drill tagged zone and u12 passes because each
            // group needs one case-insensitive match, while a drill tagged only Zone fails. With
            // Flags [MyFiles], a drill passes if it has that bit or its OwnerId equals userid. A
            // null name is searched as empty.
            return query("", null).Where(x =>
                (filter.IncludeHidden || !x.IsHidden)
                && (filter.Types.Count == 0 || filter.Types.Contains(x.Type))
                && (filter.Flags.Count == 0 || filter.Flags.Any(f => (x.Flags & f) != 0 || f == SceneFlags.MyFiles && x.OwnerId == userid))
                && (filter.Levels.Count == 0 || x.Levels.Any(l => filter.Levels.Contains(l)))
                && filter.TagGroups.All(g => x.Tags.Any(t => g.Contains(t, StringComparer.OrdinalIgnoreCase)))
                && (string.IsNullOrEmpty(filter.SearchPattern) || (x.Name ?? "").IndexOf(filter.SearchPattern, StringComparison.OrdinalIgnoreCase) >= 0))
                .ToList();
        }

        /// <summary>
        /// Drills of the type created or imported here (not bought).
        /// </summary>
        public int GetCustomSceneCount(SceneType sceneType)
        {
            // The type is filtered in SQL and the flag test runs in memory; a drill counts unless
            // every Purchased bit is set.
            return query("WHERE type = @type", new { type = EnumMapper.ToDbValue(sceneType) })
                .Count(x => (x.Flags & SceneFlags.Purchased) != SceneFlags.Purchased);
        }

        /// <summary>
        /// Gives the drill the id of the uid the server gave it, everywhere it is used.
        /// </summary>
        public void ReplaceId(Scene scene, long id)
        {
            // The old id is kept as a string for the link-table queries and for the event.
            var oldId = scene.Id.ToString();
            var newId = SceneMapper.UidToId(id);
            _syncService.ExecuteInTransactionIfAlreadyExists(transaction =>
            {
                // The primary key changes, so the Scene row is deleted and inserted again under
                // the new id instead of being updated; getRow throws if the drill is not stored.
                var row = getRow(scene.Id);
                _syncService.Delete(row);
                row.id = newId.ToString();
                _syncService.Insert(row);
                // Tag, level and package links are moved the same way through relink, so they
                // point to the new id.
                relink<Queryable.SceneTag2>("SceneTag2", oldId, x => x.scene_id = row.id);
                relink<Queryable.SceneLevel>("SceneLevel", oldId, x => x.scene_id = row.id);
                relink<Queryable.SceneInPackage>("SceneInPackage", oldId, x => x.scene_id = row.id);
                // RecievedFile rows get the new scene id through UpdateMany rather than through
                // delete and reinsert.
                var recievedFiles = _syncService.Query<Queryable.RecievedFile>("SELECT * FROM RecievedFile WHERE scene_id = @id", new { id = oldId });
                recievedFiles.ForEach(x => x.scene_id = row.id);
                _syncService.UpdateMany(recievedFiles);
            });
            // The entity changes only after the block, so if the block throws, the caller's object
            // keeps its old Id and Uid and no event fires.
            scene.Id = newId;
            scene.Uid = id;
            IdReplaced?.Invoke(new Guid(oldId), newId);
            ScenesChanged?.Invoke();
        }

        #endregion

        #region Files

        public void AddPreview(Scene scene, byte[] image)
        {
            // The overloads without isFileFromServer pass false, so the file is not marked with
            // the drill's uid.
            AddPreview(scene, image, false);
        }

        public void AddPreview(Scene scene, byte[] image, bool isFileFromServer)
        {
            // The bytes are first written to a random .png file in the temporary folder, because
            // setFile takes a path.
            var path = temporaryPath(".png");
            File.WriteAllBytes(path, image);
            setFile(scene, "preview_id", path, isFileFromServer);
        }

        public string GetPreviewPath(Scene scene)
        {
            return getFilePath(scene, "preview_id");
        }

        public byte[] GetPreview(Scene scene)
        {
            var path = GetPreviewPath(scene);
            // Null when the drill has no preview or its file is not on disk.
            return path != null && File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        public string GetAnimationPath(Scene scene)
        {
            // GetPicture, GetVideo and GetFilePath return this same file_id path.
            return getFilePath(scene, "file_id");
        }

        public string GetAnimationPath2(Scene scene)
        {
            return getFilePath(scene, "animation_id");
        }

        public string GetAudioCommentPath(Scene scene)
        {
            return getFilePath(scene, "audio_comment_id");
        }

        public void AddAudioComment(Scene scene, string path)
        {
            setFile(scene, "audio_comment_id", path, false);
        }

        public Spielfeld_DataModel GetAnimation(Scene scene)
        {
            var path = GetAnimationPath(scene);
            // A drill without an animation file gives null without calling the serializer.
            return path == null ? null : _modelSerializer.Deserialize(path);
        }

        public Spielfeld_DataModel GetAnimation2(Scene scene)
        {
            var path = GetAnimationPath2(scene);
            return path == null ? null : _modelSerializer.Deserialize(path);
        }

        public string GetPicture(Scene scene)
        {
            return getFilePath(scene, "file_id");
        }

        public string GetVideo(Scene scene)
        {
            return getFilePath(scene, "file_id");
        }

        public string GetFilePath(Scene scene)
        {
            return getFilePath(scene, "file_id");
        }

        public void AddAnimation(Scene scene, Spielfeld_DataModel model)
        {
            AddAnimation(scene, model, false);
        }

        public void AddAnimation(Scene scene, Spielfeld_DataModel model, bool isFileFromServer)
        {
            // The model is serialized to a new temporary .xml file, which setFile then stores as
            // the drill's file_id.
            setFile(scene, "file_id", serialize(model), isFileFromServer);
        }

        public void AddAnimation(Scene scene, string animationPath)
        {
            AddAnimation(scene, animationPath, false);
        }

        public void AddAnimation(Scene scene, string animationPath, bool isFileFromServer)
        {
            setFile(scene, "file_id", animationPath, isFileFromServer);
        }

        public void AddAnimation2(Scene scene, Spielfeld_DataModel model)
        {
            // No overload here takes isFileFromServer, so this second animation is never marked
            // with the drill's uid.
            setFile(scene, "animation_id", serialize(model), false);
        }

        public void AddPicture(Scene scene, string picturePath)
        {
            AddPicture(scene, picturePath, false);
        }

        public void AddPicture(Scene scene, string picturePath, bool isFileFromServer)
        {
            setFile(scene, "file_id", picturePath, isFileFromServer);
        }

        public void AddVideo(Scene scene, string videoPath)
        {
            AddVideo(scene, videoPath, false);
        }

        public void AddVideo(Scene scene, string videoPath, bool isFileFromServer)
        {
            setFile(scene, "file_id", videoPath, isFileFromServer);
        }

        #endregion

        #region Private

        private List<Scene> query(string where, object parameters)
        {
            // All levels are loaded once per query into a case-insensitive map by id, so the level
            // list in SceneBrowse becomes Level entities without one query per drill.
            var levels = _syncService.Query<Queryable.Level>("SELECT * FROM Level").ToDictionary(x => x.id, x => new LevelMapper().ToEntity(x), StringComparer.OrdinalIgnoreCase);
            // The where text is appended to the select as it stands; callers pass an empty string
            // for all drills or a WHERE clause with @ parameters.
            return _syncService.Query<Queryable.SceneBrowse>("SELECT * FROM SceneBrowse " + where, parameters ?? new object()).Select(x =>
            {
                var scene = SceneMapper.Fill(new Scene(), x);
                scene.Tags = split(x.tags);
                // Level ids that have no Level row are dropped from the drill's levels.
                scene.Levels = split(x.levels).Where(levels.ContainsKey).Select(id => levels[id]).ToList();
                return scene;
            }).ToList();
        }

        private static List<string> split(string value)
        {
            // Null or empty gives an empty list; otherwise "a,b" gives ["a","b"], with no trimming
            // of spaces.
            return string.IsNullOrEmpty(value) ? new List<string>() : value.Split(',').ToList();
        }

        private Queryable.Scene getRow(Guid id)
        {
            // First throws when no Scene row has the id.
            return _syncService.Query<Queryable.Scene>("SELECT * FROM Scene WHERE id = @id", new { id = id.ToString() }).First();
        }

        private void saveTagsAndLevels(Scene scene)
        {
            var id = scene.Id.ToString();
            // Tags are compared case-insensitively throughout. Example: stored [Zone, Press] and
            // entity [zone, Sprint, sprint] gives the distinct list [zone, Sprint]; Press is
            // deleted, Sprint is inserted, and the stored Zone row stays with its own spelling.
            var tags = scene.Tags.Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            var existingTags = _syncService.Query<Queryable.SceneTag2>("SELECT * FROM SceneTag2 WHERE scene_id = @id", new { id = id });
            _syncService.DeleteMany(existingTags.Where(x => !tags.Contains(x.tag_name, StringComparer.OrdinalIgnoreCase)).ToList());
            _syncService.InsertMany(tags.Where(t => !existingTags.Any(x => string.Equals(x.tag_name, t, StringComparison.OrdinalIgnoreCase)))
                .Select(t => new Queryable.SceneTag2 { scene_id = id, tag_name = t }).ToList());

            // Levels follow the same diff by id, so links that did not change are neither deleted
            // nor inserted again.
            var levels = scene.Levels.Select(x => x.Id).Distinct().ToList();
            var existingLevels = _syncService.Query<Queryable.SceneLevel>("SELECT * FROM SceneLevel WHERE scene_id = @id", new { id = id });
            _syncService.DeleteMany(existingLevels.Where(x => !levels.Contains(new Guid(x.level_id))).ToList());
            _syncService.InsertMany(levels.Where(l => !existingLevels.Any(x => new Guid(x.level_id) == l))
                .Select(l => new Queryable.SceneLevel { scene_id = id, level_id = l.ToString() }).ToList());
        }

        /// <summary>
        /// Removes the drill with its tags, levels, places in packages and files.
        /// </summary>
        private void remove(Scene scene)
        {
            var id = scene.Id.ToString();
            var row = getRow(scene.Id);
            // Link rows are deleted before the Scene row; the files are removed only after it,
            // using ids read from the row fetched before the delete.
            _syncService.DeleteMany(_syncService.Query<Queryable.SceneTag2>("SELECT * FROM SceneTag2 WHERE scene_id = @id", new { id = id }));
            _syncService.DeleteMany(_syncService.Query<Queryable.SceneLevel>("SELECT * FROM SceneLevel WHERE scene_id = @id", new { id = id }));
            _syncService.DeleteMany(_syncService.Query<Queryable.SceneInPackage>("SELECT * FROM SceneInPackage WHERE scene_id = @id", new { id = id }));
            _syncService.Delete(row);
            // Only columns that hold an id are removed, so a drill with just a preview removes one
            // file.
            foreach (var fileId in new[] { row.file_id, row.preview_id, row.audio_comment_id, row.animation_id }.Where(x => x != null))
            {
                _fileContentRepository.Remove(new Guid(fileId));
            }
        }

        private void relink<T>(string table, string oldId, Action<T> setSceneId)
        {
            // The table name is joined into the SQL text; rows are deleted, given the new scene id
            // by setSceneId and inserted again, so link rows are never updated in place.
            var rows = _syncService.Query<T>("SELECT * FROM " + table + " WHERE scene_id = @id", new { id = oldId });
            _syncService.DeleteMany(rows);
            rows.ForEach(setSceneId);
            _syncService.InsertMany(rows);
        }

        private string getFilePath(Scene scene, string column)
        {
            var row = _syncService.Query<Queryable.Scene>("SELECT * FROM Scene WHERE id = @id", new { id = scene.Id.ToString() }).FirstOrDefault();
            // The column is read by reflection on Queryable.Scene, so its name must match a
            // property exactly; a missing row or an empty column gives null.
            var fileId = row == null ? null : (string)typeof(Queryable.Scene).GetProperty(column).GetValue(row, null);
            return fileId == null ? null : _fileContentRepository.GetPath(new Guid(fileId));
        }

        /// <summary>
        /// Moves the file into the app's files as the drill's file of the column, in place of the one it had.
        /// </summary>
        private void setFile(Scene scene, string column, string path, bool isFileFromServer)
        {
            var property = typeof(Queryable.Scene).GetProperty(column);
            _syncService.ExecuteInTransactionIfAlreadyExists(transaction =>
            {
                var row = getRow(scene.Id);
                var oldFileId = (string)property.GetValue(row, null);
                // The new file is stored before the old one is removed; the mark uses scene.Uid as
                // it is at the call, e.g. Uid 42 gives "scene-uid:42".
                var file = _fileContentRepository.Add(path, isFileFromServer ? "scene-uid:" + scene.Uid : null);
                property.SetValue(row, file.Id.ToString(), null);
                _syncService.Update(row);
                // The old file is removed only when the column held one, and only after the row
                // has been updated to point to the new file.
                if (oldFileId != null)
                {
                    _fileContentRepository.Remove(new Guid(oldFileId));
                }
            });
        }

        private string serialize(Spielfeld_DataModel model)
        {
            // Each call writes the model to a new temporary file and returns its path.
            var path = temporaryPath(".xml");
            _modelSerializer.Serialize(path, model);
            return path;
        }

        private string temporaryPath(string extension)
        {
            // The folder is created if it is missing, and GetRandomFileName gives each call its
            // own file name.
            Directory.CreateDirectory(_application.TemporaryFolderPath);
            return Path.Combine(_application.TemporaryFolderPath, Path.GetRandomFileName() + extension);
        }

        #endregion
    }
}
