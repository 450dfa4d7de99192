/*
 * Stores calendar notes through the shared SynchronizationService and NoteMapper. After each add,
 * update or remove it raises CalendarEventsChanged with the note in the argument slot for that
 * kind of change. Reads select one team's notes in an inclusive date range.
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

    /// <summary>
    /// Notes on calendar days.
    /// </summary>
    public class NoteRepository : INoteRepository
    {
        private SynchronizationService _syncService;
        private NoteMapper _mapper;

        /// <summary>Added, updated, removed note (the others null).</summary>
        public event Action<Note, Note, Note> CalendarEventsChanged;

        public NoteRepository(SynchronizationService syncService)
        {
            _syncService = syncService;
            _mapper = new NoteMapper();
        }

        public void Add(Note calendarEvent)
        {
            // A fresh id is set on the caller's object before the insert, so both the caller and
            // the event subscribers see the id that was stored.
            calendarEvent.Id = Guid.NewGuid();
            _syncService.Insert(_mapper.ToQueryable(calendarEvent));
            // The event fires only after Insert returns, so listeners are not told about an insert
            // that threw.
            CalendarEventsChanged?.Invoke(calendarEvent, null, null);
        }

        public void Update(Note calendarEvent)
        {
            _syncService.Update(_mapper.ToQueryable(calendarEvent));
            CalendarEventsChanged?.Invoke(null, calendarEvent, null);
        }

        public void Remove(Note calendarEvent)
        {
            _syncService.Delete(_mapper.ToQueryable(calendarEvent));
            CalendarEventsChanged?.Invoke(null, null, calendarEvent);
        }

        /// <summary>
        /// The team's notes from fromDate to toDate (both included).
        /// </summary>
        public List<Note> GetBetwen(DateTime fromDate, DateTime toDate, Team team)
        {
            // Both bounds use >= and <=, so a note dated exactly toDate is included; the team is
            // matched by its id as a string, so team must not be null.
            return _syncService.Query<Queryable.Note>("SELECT * FROM Note WHERE date >= @fromDate AND date <= @toDate AND team_id = @team_id",
                new { fromDate = fromDate, toDate = toDate, team_id = team.Id.ToString() })
                .Select(x => _mapper.ToEntity(x)).ToList();
        }
    }
}
