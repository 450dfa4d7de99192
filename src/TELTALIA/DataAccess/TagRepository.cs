using System;
using System.Collections.Generic;
using System.Linq;
using SqliteExtensions.Synchronization;
using TELTALIA.Models;
using TELTALIA.Models.Mappers;

namespace TELTALIA.DataAccess
{
    using Queryable = TELTALIA.Models.Queryable;

    /// <summary>
    /// Tags (table Tag2, keyed by name, case-insensitive). Hidden tags (Visible false) came with imported drills and
    /// can be activated; a tag merged into another one, or renamed, is a synonym of it.
    /// </summary>
    public class TagRepository
    {
        private SynchronizationService _syncService;
        private TagMapper _mapper;

        public event Action TagsChanged;

        public TagRepository(SynchronizationService syncService)
        {
            _syncService = syncService;
            _mapper = new TagMapper();
        }

        public IEnumerable<Tag2> GetAll()
        {
            return _syncService.Query<Queryable.Tag2>("SELECT * FROM Tag2").Select(x => _mapper.ToEntity(x)).ToList();
        }

        /// <summary>
        /// The visible main tags, each with its visible synonyms.
        /// </summary>
        public IEnumerable<TagWithSynonyms> GetAllTagsWithSynonyms()
        {
            var visible = GetAll().Where(x => x.Visible).ToList();
            return visible
                .Where(x => string.IsNullOrEmpty(x.SynonymOf))
                .Select(tag => new TagWithSynonyms(tag, visible.Where(x => string.Equals(x.SynonymOf, tag.Name, StringComparison.OrdinalIgnoreCase))))
                .ToList();
        }

        public void Add(Tag2 tag)
        {
            Save(new[] { tag }, null, null);
        }

        public void Remove(Tag2 tag)
        {
            Save(null, null, new[] { tag });
        }

        public void Save(IEnumerable<Tag2> toInsert)
        {
            Save(toInsert, null, null);
        }

        /// <summary>
        /// Inserts, updates and deletes the tags in one go. A tag to insert whose name already exists is left out.
        /// </summary>
        public void Save(IEnumerable<Tag2> toInsert, IEnumerable<Tag2> toUpdate, IEnumerable<Tag2> toDelete)
        {
            var existingNames = new HashSet<string>(GetAll().Select(x => x.Name), StringComparer.OrdinalIgnoreCase);
            var inserts = (toInsert ?? new Tag2[0]).Where(x => existingNames.Add(x.Name)).Select(x => _mapper.ToQueryable(x)).ToList();
            _syncService.ExecuteInTransactionIfAlreadyExists(transaction =>
            {
                _syncService.InsertMany(inserts);
                _syncService.UpdateMany((toUpdate ?? new Tag2[0]).Select(x => _mapper.ToQueryable(x)).ToList());
                _syncService.DeleteMany((toDelete ?? new Tag2[0]).Select(x => _mapper.ToQueryable(x)).ToList());
            });
            TagsChanged?.Invoke();
        }
    }
}
