/*
 * Declares note storage with add, update, remove and a team-filtered date-range query;
 * CalendarEventsChanged carries three Note arguments.
 */
using TELTALIA.Models;
using System;
using System.Collections.Generic;

namespace TELTALIA.DataAccess
{
    public interface INoteRepository
    {
        event Action<Note, Note, Note> CalendarEventsChanged;
        void Add(Note calendarEvent);
        void Update(Note calendarEvent);
        void Remove(Note calendarEvent);
        List<Note> GetBetwen(DateTime fromDate, DateTime toDate, Team team);
    }
}
