/*
 * Converts notes between the entity and the row form, with ids stored as strings and the colour as
 * stored text.
 */
using System;

namespace TELTALIA.Models.Mappers
{
    using Queryable = TELTALIA.Models.Queryable;

    public class NoteMapper : IEntityMapper<Note, Queryable.Note>
    {
        public Note ToEntity(Queryable.Note queryable)
        {
            // A null team_id becomes Guid.Empty, and ToQueryable then writes Guid.Empty as its
            // string, so a missing team does not come back as null. The colour uses Yellow as its
            // default.
            return new Note
            {
                Id = new Guid(queryable.id),
                Date = queryable.date,
                Title = queryable.title,
                Description = queryable.description,
                TeamId = queryable.team_id == null ? Guid.Empty : new Guid(queryable.team_id),
                Color = EnumMapper.FromDbValue(queryable.color, NoteColor.Yellow)
            };
        }

        public Queryable.Note ToQueryable(Note note)
        {
            return new Queryable.Note
            {
                id = note.Id.ToString(),
                date = note.Date,
                title = note.Title,
                description = note.Description,
                team_id = note.TeamId.ToString(),
                color = EnumMapper.ToDbValue(note.Color)
            };
        }
    }
}
