/*
 * Holds a drill's content, ratings, owner, type, flags, player counts, levels and tags, with the
 * editable values stored in fields whose setters all go through the inherited Set. Clone builds a
 * new scene and fills it through SetScene, so a clone keeps Id and Uid; CreateCopy starts from a
 * clone and clears both. SetScene copies the values one by one, builds a new Players object and
 * new lists, and shares only the Level objects with the source. The constructor creates Players
 * and both lists, so a scene made here never has them null.
 */
using System;
using System.Collections.Generic;

namespace TELTALIA.Models
{
    /// <summary>
    /// A drill: an animation, a picture or a video with its description, attributes, tags and levels.
    /// </summary>
    public class Scene : ObservableEntity
    {
        private string _name;
        /// <summary>
        /// Description and key points start as empty strings; the name has no default and stays
        /// null until set.
        /// </summary>
        private string _description = "";
        private string _keypoints = "";
        private int _fitness;
        private int _technics;
        private int _tactics;
        private int _fun;
        private int _ownerId;
        private SceneType _type;
        private SceneFlags _flags;
        private bool _isEdited;
        private bool _isHidden;

        /// <summary>
        /// Id and Uid are plain properties without Set, unlike the fields above.
        /// </summary>
        public Guid Id { get; set; }
        /// <summary>Server id of a drill bought or published, 0 for a local one.</summary>
        public long Uid { get; set; }
        public string Name { get { return _name; } set { Set(ref _name, value); } }
        public string Description { get { return _description; } set { Set(ref _description, value); } }
        public string Keypoints { get { return _keypoints; } set { Set(ref _keypoints, value); } }
        public int Fitness { get { return _fitness; } set { Set(ref _fitness, value); } }
        public int Technics { get { return _technics; } set { Set(ref _technics, value); } }
        public int Tactics { get { return _tactics; } set { Set(ref _tactics, value); } }
        public int Fun { get { return _fun; } set { Set(ref _fun, value); } }
        public int OwnerId { get { return _ownerId; } set { Set(ref _ownerId, value); } }
        public SceneType Type { get { return _type; } set { Set(ref _type, value); } }
        public SceneFlags Flags { get { return _flags; } set { Set(ref _flags, value); } }
        public bool IsEdited { get { return _isEdited; } set { Set(ref _isEdited, value); } }
        public bool IsHidden { get { return _isHidden; } set { Set(ref _isHidden, value); } }
        public int? OrganisationUid { get; set; }
        public Players Players { get; set; }
        public List<Level> Levels { get; set; }
        /// <summary>Tag names.</summary>
        public List<string> Tags { get; set; }

        /// <summary>
        /// Players and both lists exist from the start, which SetScene relies on when it reads them
        /// from the source.
        /// </summary>
        public Scene()
        {
            Players = new Players();
            Levels = new List<Level>();
            Tags = new List<string>();
        }

        /// <summary>
        /// A copy with the same identity (id and uid).
        /// </summary>
        public Scene Clone()
        {
            var clone = new Scene();
            clone.SetScene(this);
            return clone;
        }

        /// <summary>
        /// A copy of the content as a new drill (no id, no uid).
        /// </summary>
        public Scene CreateCopy()
        {
            // Clearing Id to Guid.Empty and Uid to 0 leaves the copy with the same content but
            // without the identity of the original.
            var copy = Clone();
            copy.Id = Guid.Empty;
            copy.Uid = 0;
            return copy;
        }

        /// <summary>
        /// Takes over every value of the scene.
        /// </summary>
        public void SetScene(Scene scene)
        {
            // Each value goes through its own setter, so a scene that is shown gets updated
            // property by property rather than replaced.
            Id = scene.Id;
            Uid = scene.Uid;
            Name = scene.Name;
            Description = scene.Description;
            Keypoints = scene.Keypoints;
            Fitness = scene.Fitness;
            Technics = scene.Technics;
            Tactics = scene.Tactics;
            Fun = scene.Fun;
            OwnerId = scene.OwnerId;
            Type = scene.Type;
            Flags = scene.Flags;
            IsEdited = scene.IsEdited;
            IsHidden = scene.IsHidden;
            OrganisationUid = scene.OrganisationUid;
            // A new Players object with the three counts copied, so changing the counts of one
            // scene leaves the other alone; the source must have a non-null Players.
            Players = new Players { Goalie = scene.Players.Goalie, Defense = scene.Players.Defense, Offense = scene.Players.Offense };
            // New lists, so adding or removing a level or tag on one scene does not change the
            // other, but both lists hold the same Level objects.
            Levels = new List<Level>(scene.Levels);
            Tags = new List<string>(scene.Tags);
        }
    }
}
