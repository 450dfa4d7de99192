using System;
using System.Collections.Generic;

namespace TELTALIA.Models
{
    /// <summary>
    /// A package (training unit) of drills, or a group of packages.
    /// </summary>
    public class Package : ObservableEntity
    {
        private string _name;
        private string _description = "";
        private string _keypoints = "";

        public Guid Id { get; set; }
        /// <summary>Server id of a package from the store, 0 for a local one.</summary>
        public long Uid { get; set; }
        public Guid? GroupId { get; set; }
        public string Name { get { return _name; } set { Set(ref _name, value); } }
        public string Description { get { return _description; } set { Set(ref _description, value); } }
        public string Keypoints { get { return _keypoints; } set { Set(ref _keypoints, value); } }
        public PackageType Type { get; set; }
        public Team Team { get; set; }
        public List<SceneInPackage> ScenesInPackage { get; set; }

        public Package()
        {
            ScenesInPackage = new List<SceneInPackage>();
            Type = PackageType.Single;
        }
    }
}
