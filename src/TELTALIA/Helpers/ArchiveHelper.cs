using System.IO;
using TELTALIA.DataAccess;
using TELTALIA.Models;

namespace TELTALIA.Helpers
{
    public static class ArchiveHelper
    {
        /// <summary>
        /// Writes a HockeyArchive with the scene (owned by the uploading user) and its files into the temporary folder.
        /// </summary>
        /// <returns>The path of the archive.</returns>
        public static string GenerateArchiveForScene(Scene scene, int userId, ISceneRepository sceneRepository, string temporaryFolderPath)
        {
            var archivePath = Path.Combine(temporaryFolderPath, Path.GetRandomFileName());

            var archive = new HockeyArchive();
            var sceneInArchive = scene.Clone();
            sceneInArchive.OwnerId = userId;
            archive.Scene = sceneInArchive;
            archive.SetSceneFilePath(sceneInArchive, sceneRepository.GetFilePath(scene));
            archive.SetScenePreviewPath(sceneInArchive, sceneRepository.GetPreviewPath(scene));

            var audioCommentPath = sceneRepository.GetAudioCommentPath(scene);
            if (audioCommentPath != null)
            {
                archive.SetAudioCommentPath(sceneInArchive, audioCommentPath);
            }

            archive.Compress(archivePath);
            return archivePath;
        }
    }
}
