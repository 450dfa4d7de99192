/*
 * Writes Line entities through the sync service, converting them with the LineMapper built in the
 * constructor. Add gives each line a new id, while Update and Remove need ids that are already
 * set.
 */
using TELTALIA.Models;
using TELTALIA.Models.Mappers;
using SqliteExtensions.Synchronization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELTALIA.DataAccess.Repositories
{
    using Queryable = TELTALIA.Models.Queryable;

    public class LineRepository : ILineRepository
    {
        private SynchronizationService _syncService;

        private LineMapper _lineMapper;

        public LineRepository(SynchronizationService syncService)
        {
            _syncService = syncService;

            _lineMapper = new LineMapper();
        }

        public void Add(IEnumerable<Line> lines)
        {
            foreach (var line in lines)
            {
                // Any existing id is overwritten, so the caller's objects carry the new ids after
                // the call.
                line.Id = Guid.NewGuid();
            }
            _syncService.InsertMany(lines.Select(x => _lineMapper.ToQueryable(x)).ToList());
        }

        public void Update(Line line)
        {
            // An empty id means the line was never added, so the update is refused.
            if(line.Id == Guid.Empty)
            {
                throw new ArgumentException();
            }
            _syncService.Update(_lineMapper.ToQueryable(line));
        }

        public void Remove(IEnumerable<Line> lines)
        {
            if (lines.Any(x=>x.Id == Guid.Empty))
            {
                throw new ArgumentException();
            }

            // Duplicate ids are collapsed, stored rows are fetched by id and deleted, and ids with
            // no stored row are skipped.
            List<Queryable.Line> linesToRemove = lines.Select(x => x.Id.ToString()).Distinct()
                .SelectMany(id => _syncService.Query<Queryable.Line>("select * from Line where id = @id", new { id = id }))
                .ToList();
            _syncService.DeleteMany<Queryable.Line>(linesToRemove);
        }
    }
}
