// Replacement of the TELTALIA app server: the accounts, shared by the areas (ServerRoutes.Shared).
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELTALIA.Server
{
    public class Accounts
    {
        public List<Account> All { get; } = new List<Account>();

        public Account Find(string email)
        {
            return All.FirstOrDefault(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase));
        }

        public Account Add(string email, string password, bool coach)
        {
            var account = new Account { Id = All.Count + 1, Email = email, Password = password, Coach = coach, Registered = DateTime.UtcNow };
            All.Add(account);
            return account;
        }

        /// <summary>Organisations are managed outside the app: 1 is the drill store, the others go by their id.</summary>
        public static string OrganisationName(int id)
        {
            return id == 1 ? "Drill Store" : "Organisation " + id;
        }
    }
}
