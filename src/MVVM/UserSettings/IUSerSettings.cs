/*
 * Declares the user settings as read-write properties and extends INotifyPropertyChanged, so views
 * can bind to them. Preferences is get-only, so callers change the dictionary's entries rather
 * than replace it, and ExpirationDate is nullable, which leaves room for no date. Four methods act
 * on the whole set: Save, ChangeUser with an int id, LoadLogedInUser, and LoadUser with an email,
 * which returns a bool.
 */
using GALLANIX.Localization;
using TELTALIA.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace TELTALIA
{
    public interface IUSerSettings : INotifyPropertyChanged
    {
        string FirstName { get; set; }
        string LastName { get; set; }
        string Email { get; set; }
        string Password { get; set; }
        int PasswordLength { get; set; }
        byte[] ClubIcon { get; set; }
        ApplicationType ApplicationType { get; set; }
        int UserId { get; set; }
        UserPermission Permission { get; set; }
        DateTime LastUserVerification { get; set; }
        int DebugMode { get; set; }
        Dictionary<string, string> Preferences { get; }
        int AppBackgroundId { get; set; }
        string SessionId { get; set; }
        DateTime? ExpirationDate { get; set; }
        List<MemberInOrganisation> Organisations { get; set; }
        bool LastSynchronizationFinishedWithErrors { get; set; }
        bool UseLogoOnIce { get; set; }
        string DateFormat { get; set; }
        LanguageTag SelectedLanguageTag { get; set; }
        UserRight UserRight { get; set; }
        SportMode SportMode { get; set; }
        // Membership
        NewsletterConfirmationState NewsletterConfirmationState { get; set; } 



        void Save();
        void ChangeUser(int userId);
        void LoadLogedInUser();
        bool LoadUser(string email);
    }
}
