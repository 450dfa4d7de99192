/*
 * Converts players between entity and row, turning enum properties into stored text via EnumMapper
 * and the invitation flag into an integer.
 */
using System;

namespace TELTALIA.Models.Mappers
{
    using Queryable = TELTALIA.Models.Queryable;

    public class PlayerMapper : IEntityMapper<Player, Queryable.Player>
    {
        public Player ToEntity(Queryable.Player queryable)
        {
            // Each enum column passes its own default to EnumMapper.FromDbValue (Left, Center,
            // None, InvalidEmail). send_invitation counts any nonzero value as true, so 2 reads as
            // true and is written back as 1.
            return new Player
            {
                Id = new Guid(queryable.id),
                Number = queryable.player_number,
                Block = queryable.block,
                StickSide = EnumMapper.FromDbValue(queryable.stickside, StickSide.Left),
                Position = EnumMapper.FromDbValue(queryable.position, PlayerPosition.Center),
                Email = queryable.email,
                Phone = queryable.phone,
                FirstName = queryable.first_name,
                LastName = queryable.last_name,
                ApplicationType = EnumMapper.FromDbValue(queryable.application_type, ApplicationType.None),
                SendInvitation = queryable.send_invitation != 0,
                UserStatus = EnumMapper.FromDbValue(queryable.user_status, UserStatus.InvalidEmail)
            };
        }

        public Queryable.Player ToQueryable(Player player)
        {
            // The notes column is not set and stays null, since Player has no property for it. The
            // id is written in Guid string form.
            return new Queryable.Player
            {
                id = player.Id.ToString(),
                player_number = player.Number,
                block = player.Block,
                stickside = EnumMapper.ToDbValue(player.StickSide),
                position = EnumMapper.ToDbValue(player.Position),
                email = player.Email,
                phone = player.Phone,
                first_name = player.FirstName,
                last_name = player.LastName,
                application_type = EnumMapper.ToDbValue(player.ApplicationType),
                send_invitation = player.SendInvitation ? 1 : 0,
                user_status = EnumMapper.ToDbValue(player.UserStatus)
            };
        }
    }
}
