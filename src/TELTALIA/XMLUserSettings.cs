/*
 * Keeps all IUSerSettings values of the current user in one in-memory dictionary keyed by property
 * name. Each property reads and writes that dictionary through get and set, which take the
 * caller's member name as the key, and each write raises a change notification. The constructor
 * loads the user marked as logged in, LoadUser switches to the user with a given email, and Save
 * rewrites that user's element and the logged-in marker in the file. UserRight is recomputed
 * whenever ApplicationType or ExpirationDate is set and after each load. Changes reach the file
 * only through Save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using GALLANIX.Localization;
using GALLANIX.MVVM;
using Newtonsoft.Json;
using TELTALIA.Models;

namespace TELTALIA
{
    /// <summary>
    /// Settings of the users of this device, kept in settings.xml of the app data folder: one User element for each user
    /// (each setting an element holding its JSON value) and the id of the logged in user.
    /// UserRight is not stored: it follows from the application type and licence expiration the login answered.
    /// </summary>
    public class XMLUserSettings : BaseViewModel, IUSerSettings
    {
        private const string LogedInUserIdAttribute = "LogedInUserId";
        /// <summary>
        /// Save writes exactly one element for each name in this list. Preferences is included even
        /// though it has no setter here.
        /// </summary>
        private static readonly string[] StoredSettings = typeof(IUSerSettings).GetProperties().Select(x => x.Name).Where(x => x != nameof(UserRight)).ToArray();

        private readonly string _filePath;
        /// <summary>
        /// Replaced on each load with one entry for every IUSerSettings property, so get finds the
        /// key for any interface property.
        /// </summary>
        private Dictionary<string, object> _values;

        public string FirstName { get => get<string>(); set => set(value); }
        public string LastName { get => get<string>(); set => set(value); }
        public string Email { get => get<string>(); set => set(value); }
        public string Password { get => get<string>(); set => set(value); }
        public int PasswordLength { get => get<int>(); set => set(value); }
        public byte[] ClubIcon { get => get<byte[]>(); set => set(value); }
        /// <summary>
        /// Setting this also recomputes UserRight, which raises a second notification for
        /// UserRight.
        /// </summary>
        public ApplicationType ApplicationType { get => get<ApplicationType>(); set { set(value); UserRight = deriveUserRight(); } }
        public int UserId { get => get<int>(); set => set(value); }
        public UserPermission Permission { get => get<UserPermission>(); set => set(value); }
        public DateTime LastUserVerification { get => get<DateTime>(); set => set(value); }
        public int DebugMode { get => get<int>(); set => set(value); }
        /// <summary>
        /// Read-only here: callers change the dictionary's contents, and Save writes them out.
        /// </summary>
        public Dictionary<string, string> Preferences => get<Dictionary<string, string>>();
        public int AppBackgroundId { get => get<int>(); set => set(value); }
        public string SessionId { get => get<string>(); set => set(value); }
        public DateTime? ExpirationDate { get => get<DateTime?>(); set { set(value); UserRight = deriveUserRight(); } }
        public List<MemberInOrganisation> Organisations { get => get<List<MemberInOrganisation>>(); set => set(value); }
        public bool LastSynchronizationFinishedWithErrors { get => get<bool>(); set => set(value); }
        public bool UseLogoOnIce { get => get<bool>(); set => set(value); }
        public string DateFormat { get => get<string>(); set => set(value); }
        public LanguageTag SelectedLanguageTag { get => get<LanguageTag>(); set => set(value); }
        public UserRight UserRight { get => get<UserRight>(); set => set(value); }
        public SportMode SportMode { get => get<SportMode>(); set => set(value); }
        public NewsletterConfirmationState NewsletterConfirmationState { get => get<NewsletterConfirmationState>(); set => set(value); }

        public XMLUserSettings(IHCVApplication application)
        {
            // The file may not exist yet, and readDocument covers that case.
            _filePath = Path.Combine(application.AppDataFolder, "settings.xml");
            LoadLogedInUser();
        }

        /// <summary>
        /// Stores the settings of the current user (if it has an id) and marks the user as logged in.
        /// </summary>
        public void Save()
        {
            var document = readDocument();
            // The user's old element is removed first, so saving twice still leaves one element.
            // Because a missing UserId element reads as 0, with UserId 0 this removes elements
            // whose UserId is 0 or missing.
            getUserElements(document).Where(x => readValue<int>(x, nameof(UserId)) == UserId).Remove();
            // A null value removes the attribute, so with UserId 0 nobody is marked as logged in.
            document.Root.SetAttributeValue(LogedInUserIdAttribute, UserId > 0 ? (object)UserId : null);
            if (UserId > 0)
            {
                // Each stored setting becomes an element holding its JSON text. For example, a
                // PasswordLength of -1 is stored as the text -1.
                document.Root.Add(new XElement("User", StoredSettings.Select(x => new XElement(x, JsonConvert.SerializeObject(_values[x])))));
            }
            // Creates the folder on the first save. Each save then rewrites the whole file.
            Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
            document.Save(_filePath);
        }

        /// <summary>
        /// The settings now belong to the user with the id (0: nobody is logged in).
        /// </summary>
        public void ChangeUser(int userId)
        {
            // Only the id changes. All other values stay in memory and are written under the new
            // id at the next Save.
            UserId = userId;
        }

        public void LoadLogedInUser()
        {
            var document = readDocument();
            // A missing attribute gives null, which equals no stored id, so every default is
            // loaded.
            var userId = (int?)document.Root.Attribute(LogedInUserIdAttribute);
            loadValues(getUserElements(document).FirstOrDefault(x => readValue<int>(x, nameof(UserId)) == userId));
        }

        public bool LoadUser(string email)
        {
            // The email comparison is exact and case-sensitive, and the first match wins.
            var user = getUserElements(readDocument()).FirstOrDefault(x => readValue<string>(x, nameof(Email)) == email);
            // Kept across loadValues, which would otherwise replace it with the stored or default
            // tag.
            var selectedLanguageTag = SelectedLanguageTag; // chosen at the login
            loadValues(user);
            SelectedLanguageTag = selectedLanguageTag;
            // False means no stored user has this email. In that case the defaults are loaded,
            // except for the language tag.
            return user != null;
        }

        private T get<T>([CallerMemberName] string name = null)
        {
            // The cast succeeds because loadValues stores each value with its property's declared
            // type.
            return (T)_values[name];
        }

        private void set(object value, [CallerMemberName] string name = null)
        {
            _values[name] = value;
            NotifyPropertyChanged(name);
        }

        private UserRight deriveUserRight()
        {
            if (ApplicationType != ApplicationType.Coach)
            {
                return UserRight.Player;
            }
            // For example, a Coach whose ExpirationDate is yesterday in UTC gets ExpiredCoach.
            // With no date or a future date it gets Coach, and any other application type gets
            // Player whatever the date.
            return ExpirationDate.HasValue && ExpirationDate.Value < DateTime.UtcNow ? UserRight.ExpiredCoach : UserRight.Coach;
        }

        /// <summary>
        /// Takes the stored settings of the user element, the defaults where it has none (all of them without element).
        /// </summary>
        private void loadValues(XElement user)
        {
            // These defaults differ from the type defaults. Every other property falls back to the
            // default value for value types, or to null.
            _values = new Dictionary<string, object>
            {
                { nameof(PasswordLength), -1 },
                { nameof(Preferences), new Dictionary<string, string>() },
                { nameof(Organisations), new List<MemberInOrganisation>() },
                { nameof(DateFormat), Const.SupportedDateFormats[0] },
            };
            foreach (var property in typeof(IUSerSettings).GetProperties())
            {
                var element = user?.Element(property.Name);
                if (element != null)
                {
                    // A stored value overrides the defaults above and is deserialized to the
                    // property's declared type.
                    _values[property.Name] = JsonConvert.DeserializeObject(element.Value, property.PropertyType);
                }
                else if (!_values.ContainsKey(property.Name))
                {
                    _values[property.Name] = property.PropertyType.IsValueType ? Activator.CreateInstance(property.PropertyType) : null;
                }
            }
            // Any UserRight read from the file or set as a default is replaced by the one derived
            // from the loaded type and expiration date.
            _values[nameof(UserRight)] = deriveUserRight();
            // Notifications are raised only after all values are in place, so bindings never see a
            // half-loaded user.
            foreach (var property in typeof(IUSerSettings).GetProperties())
            {
                NotifyPropertyChanged(property.Name);
            }
        }

        private XDocument readDocument()
        {
            // Without a file an empty Settings root is used, so the first load yields defaults and
            // the first save creates the file.
            return File.Exists(_filePath) ? XDocument.Load(_filePath) : new XDocument(new XElement("Settings"));
        }

        private static IEnumerable<XElement> getUserElements(XDocument document)
        {
            return document.Root.Elements("User");
        }

        private static T readValue<T>(XElement user, string name)
        {
            var element = user.Element(name);
            // A missing element reads as the type default, for example 0 for UserId.
            return element == null ? default(T) : JsonConvert.DeserializeObject<T>(element.Value);
        }
    }
}
