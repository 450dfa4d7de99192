/*
 * Stores the levels that drills can carry, converting between Level entities and Level table rows
 * through LevelMapper and the shared SynchronizationService. Removing a level first deletes its
 * SceneLevel links, so no drill keeps pointing at a level that is gone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SqliteExtensions.Synchronization;
using TELTALIA.Models;
using TELTALIA.Models.Mappers;

namespace TELTALIA.DataAccess
{
    using Queryable = TELTALIA.Models.Queryable;

    public class LevelRepository
    {
        private SynchronizationService _syncService;
        private LevelMapper _mapper;

        public LevelRepository(SynchronizationService syncService)
        {
            _syncService = syncService;
            _mapper = new LevelMapper();
        }

        public IEnumerable<Level> GetAll()
        {
            // ToList runs the query and the mapping right away, so the caller gets a filled list
            // rather than a deferred sequence.
            return _syncService.Query<Queryable.Level>("SELECT * FROM Level").Select(x => _mapper.ToEntity(x)).ToList();
        }

        public void Add(Level level)
        {
            // The id is set here, replacing any id the caller gave, so the caller's Level object
            // carries the stored id once Add returns.
            level.Id = Guid.NewGuid();
            _syncService.Insert(_mapper.ToQueryable(level));
        }

        public void Update(Level level)
        {
            _syncService.Update(_mapper.ToQueryable(level));
        }

        /// <summary>
        /// Removes the level and takes it from the drills.
        /// </summary>
        public void Remove(Level level)
        {
            _syncService.ExecuteInTransactionIfAlreadyExists(transaction =>
            {
                // The SceneLevel links are deleted before the level row itself, both inside the
                // same block.
                _syncService.DeleteMany(_syncService.Query<Queryable.SceneLevel>("SELECT * FROM SceneLevel WHERE level_id = @level_id", new { level_id = level.Id.ToString() }));
                _syncService.Delete(_mapper.ToQueryable(level));
            });
        }
    }
}
