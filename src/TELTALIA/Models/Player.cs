/*
 * A player entity whose properties, apart from Id, go through ObservableEntity.Set, so bound views
 * are told of each real change; PlayerMapper fills and reads it.
 */
using System;

namespace TELTALIA.Models
{
    public class Player : ObservableEntity
    {
        /// <summary>
        /// Backing fields start at their defaults (0, false, null, or the enum's zero value) until
        /// PlayerMapper or a caller sets them.
        /// </summary>
        private int _number;
        private int _block;
        private StickSide _stickSide;
        private PlayerPosition _position;
        private string _email;
        private string _phone;
        private string _firstName;
        private string _lastName;
        private ApplicationType _applicationType;
        private bool _sendInvitation;
        private UserStatus _userStatus;

        /// <summary>
        /// Id is a plain property and raises no PropertyChanged when set.
        /// </summary>
        public Guid Id { get; set; }
        public int Number { get { return _number; } set { Set(ref _number, value); } }
        public int Block { get { return _block; } set { Set(ref _block, value); } }
        public StickSide StickSide { get { return _stickSide; } set { Set(ref _stickSide, value); } }
        public PlayerPosition Position { get { return _position; } set { Set(ref _position, value); } }
        public string Email { get { return _email; } set { Set(ref _email, value); } }
        public string Phone { get { return _phone; } set { Set(ref _phone, value); } }
        public string FirstName { get { return _firstName; } set { Set(ref _firstName, value); } }
        public string LastName { get { return _lastName; } set { Set(ref _lastName, value); } }
        public ApplicationType ApplicationType { get { return _applicationType; } set { Set(ref _applicationType, value); } }
        /// <summary>
        /// Assigning the current value again, for example SendInvitation = true when it is already
        /// true, raises no event.
        /// </summary>
        public bool SendInvitation { get { return _sendInvitation; } set { Set(ref _sendInvitation, value); } }
        public UserStatus UserStatus { get { return _userStatus; } set { Set(ref _userStatus, value); } }
    }
}
