/*
 * Exception that carries a read-only list of messages meant for the user. The single-message
 * constructors also pass that message to the base Exception, while the list constructor leaves the
 * base Message at its default.
 */
using System;
using System.Collections.Generic;

namespace TELTALIA
{
    public class UserException : Exception
    {
        public IReadOnlyCollection<string> UserMessages { get; private set; }

        public UserException(IEnumerable<string> userMessages)
        {
            // Copies the sequence, so later changes to the caller's collection don't show here; a
            // null argument makes the List constructor throw ArgumentNullException.
            UserMessages = new List<string>(userMessages).AsReadOnly();
        }

        /// <summary>
        /// Leaves UserMessages null, so readers must check for null before using it.
        /// </summary>
        public UserException()
        {
        }

        public UserException(string message) : base(message)
        {
            List<string> messages = new List<string>();
            messages.Add(message);
            UserMessages = messages.AsReadOnly();
        }

        public UserException(string message, Exception inner) : base(message, inner)
        {
            List<string> messages = new List<string>();
            messages.Add(message);
            UserMessages = messages.AsReadOnly();
        }
    }
}
