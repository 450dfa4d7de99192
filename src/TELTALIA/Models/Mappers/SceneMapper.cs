/*
 * Converts scenes between entity and row. Fill is generic so scene subtypes such as SceneInPackage
 * reuse it. ToQueryable carries the file-id columns over from an existing row because Fill does
 * not read them.
 */
using System;

namespace TELTALIA.Models.Mappers
{
    using Queryable = TELTALIA.Models.Queryable;

    /// <summary>
    /// Maps a scene row (without its files, tags and levels, which the repository joins).
    /// </summary>
    public class SceneMapper
    {
        public static Guid UidToId(long uid)
        {
            return UidMapping.UidToId(uid);
        }

        public static T Fill<T>(T scene, Queryable.Scene queryable) where T : Scene
        {
            int ownerId;
            scene.Id = new Guid(queryable.id);
            scene.Uid = UidMapping.IdToUid(scene.Id);
            scene.Name = queryable.name;
            // owner is stored as text: a null or non-numeric value such as "abc" gives 0, while
            // "17" gives 17.
            scene.OwnerId = int.TryParse(queryable.owner, out ownerId) ? ownerId : 0;
            scene.Description = queryable.description;
            scene.Keypoints = queryable.keypoints;
            scene.Fitness = queryable.fitness;
            scene.Technics = queryable.technics;
            scene.Tactics = queryable.tactics;
            scene.Fun = queryable.fun;
            // A new Players object is created on each fill, replacing any the scene already had.
            scene.Players = new Players { Goalie = queryable.goalie, Defense = queryable.defense, Offense = queryable.offense };
            scene.Type = EnumMapper.FromDbValue(queryable.type, SceneType.Animation);
            // The integer is cast straight to the flags enum, so bits without a named member are
            // kept as they are.
            scene.Flags = (SceneFlags)queryable.flags;
            scene.IsHidden = queryable.is_hidden != 0;
            scene.IsEdited = queryable.is_edited != 0;
            // organisation_uid is copied as is, so a stored 0 stays 0, and ToQueryable writes a
            // null OrganisationUid as 0.
            scene.OrganisationUid = queryable.organisation_uid;
            return scene;
        }

        /// <summary>
        /// The row of the scene with the file ids of the existing row (null for a new scene).
        /// </summary>
        public Queryable.Scene ToQueryable(Scene scene, Queryable.Scene existing)
        {
            // scene.Players is dereferenced here, so it must not be null.
            return new Queryable.Scene
            {
                id = scene.Id.ToString(),
                name = scene.Name,
                owner = scene.OwnerId.ToString(),
                description = scene.Description,
                keypoints = scene.Keypoints,
                fitness = scene.Fitness,
                technics = scene.Technics,
                tactics = scene.Tactics,
                fun = scene.Fun,
                goalie = scene.Players.Goalie,
                defense = scene.Players.Defense,
                offense = scene.Players.Offense,
                type = EnumMapper.ToDbValue(scene.Type),
                flags = (int)scene.Flags,
                is_hidden = scene.IsHidden ? 1 : 0,
                is_edited = scene.IsEdited ? 1 : 0,
                organisation_uid = scene.OrganisationUid ?? 0,
                preview_id = existing?.preview_id,
                file_id = existing?.file_id,
                audio_comment_id = existing?.audio_comment_id,
                animation_id = existing?.animation_id
            };
        }
    }
}
