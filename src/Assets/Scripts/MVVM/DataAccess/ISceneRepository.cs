using TELTALIA.Models;
using System;
using System.Collections.Generic;

namespace TELTALIA.DataAccess
{
    public interface ISceneRepository
    {
        /// <summary>
        /// Called when something in the SceneRepository changes.
        /// </summary>
        event Action ScenesChanged;
        /// <summary>
        /// Called wehn id of scene was replaced by another id. 
        /// First param is old id, second param is new id.
        /// </summary>
        event Action<Guid, Guid> IdReplaced;
        void Add(Scene scene);
        /// <summary>
        /// Applies three separate sets in one call: inserted, updated and deleted scenes.
        /// </summary>
        void Save(IEnumerable<Scene> toInsert, IEnumerable<Scene> toUpdate, IEnumerable<Scene> toDelete);
        Scene GetById(Guid id);
        /// <summary>
        /// Takes ids as strings, while GetById takes a Guid.
        /// </summary>
        List<Scene> GetByIds(List<string> ids);
        Scene GetByUid(long uid);
        void Update(Scene scene);
        void Remove(Scene scene);
        /// <summary>
        /// Takes a long, while IdReplaced reports the change as an old and a new Guid.
        /// </summary>
        void ReplaceId(Scene scene, long id);
        IEnumerable<Scene> GetAll();
        /// <summary>
        /// The result depends on the user id as well as on the filter.
        /// </summary>
        IEnumerable<Scene> GetFiltered(SceneFilter filter, int userid);
        /// <summary>
        /// Count only scenes imported into the application and created in the application 
        /// - does not count scenes dowloaded from the server.
        /// </summary>
        /// <returns></returns>
        int GetCustomSceneCount(SceneType sceneType);

        /// <summary>
        /// Add preview image to saved scene.
        /// Corectly handle id mapping.
        /// </summary>
        /// <param name="scene"></param>
        /// <param name="image"></param>
        void AddPreview(Scene scene, byte[] image);
        /// <summary>
        /// Overload of AddPreview that also marks whether the image came from the server.
        /// </summary>
        void AddPreview(Scene scene, byte[] image, bool isFileFromServer);
        /// <summary>
        /// Return path to preview for saved scene.
        /// </summary>
        /// <param name="scene"></param>
        /// <returns></returns>
        string GetPreviewPath(Scene scene);
        /// <summary>
        /// Return preview for saved scene.
        /// </summary>
        /// <param name="scene"></param>
        /// <returns></returns>
        byte[] GetPreview(Scene scene);
        /// <summary>
        /// Path counterparts of GetAnimation; the 2 variants pair with GetAnimation2 and
        /// AddAnimation2.
        /// </summary>
        string GetAnimationPath(Scene scene);
        string GetAnimationPath2(Scene scene);
        string GetAudioCommentPath(Scene scene);
        void AddAudioComment(Scene scene, string path);

        /// <summary>
        /// Return data model for saved scene.
        /// Correctly handle id mapping.
        /// </summary>
        /// <param name="scene"></param>
        /// <returns></returns>
        Spielfeld_DataModel GetAnimation(Scene scene);
        Spielfeld_DataModel GetAnimation2(Scene scene);
        /// <summary>
        /// Picture and video come back as strings, not as loaded content.
        /// </summary>
        string GetPicture(Scene scene);
        string GetVideo(Scene scene);
        string GetFilePath(Scene scene);

        /// <summary>
        /// Add data model to saved scene.
        /// Corectly handle id mapping.
        /// </summary>
        /// <param name="scene"></param>
        /// <param name="model"></param>
        void AddAnimation(Scene scene, Spielfeld_DataModel model);
        /// <summary>
        /// Path-based overload: the animation comes from a file instead of a model.
        /// </summary>
        void AddAnimation(Scene scene, string animationPath);
        /// <summary>
        /// Writes the second animation that GetAnimation2 reads back.
        /// </summary>
        void AddAnimation2(Scene scene, Spielfeld_DataModel model);
        void AddPicture(Scene scene, string picturePath);
        void AddVideo(Scene scene, string videoPath);

        /// <summary>
        /// Add data model to saved scene.
        /// Corectly handle id mapping.
        /// </summary>
        /// <param name="scene"></param>
        /// <param name="model"></param>
        /// <param name="isFileFromServer">True if is downloaded from server.</param>
        void AddAnimation(Scene scene, Spielfeld_DataModel model, bool isFileFromServer);
        /// <summary>
        /// Same as the path and media overloads above, plus the server-origin flag.
        /// </summary>
        void AddAnimation(Scene scene, string animationPath, bool isFileFromServer);
        void AddPicture(Scene scene, string picturePath, bool isFileFromServer);
        void AddVideo(Scene scene, string videoPath, bool isFileFromServer);
    }
}
