/*
 * Drives a tag-editing screen as a small state machine. NavigateTo resets CurrentState to Initial
 * and builds the tag lists from TagRepository. Each command either moves CurrentState into a
 * sub-mode, or, from that mode, writes changed Tag2 objects back and rebuilds the lists. Visible
 * tags with an empty SynonymOf become top-level TagViewModel entries, every other visible tag is
 * attached as a synonym under the main tag its SynonymOf chain ends at, and invisible tags go to
 * HiddenTags. Most RelayCommand predicates test CurrentState, so a command is only offered in the
 * mode that prepared its data.
 */
using GALLANIX;
using GALLANIX.Localization;
using GALLANIX.MVVM;
using TELTALIA.DataAccess;
using TELTALIA.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using UnityEngine.PlayerLoop;
using Zenject;


namespace TELTALIA
{
    /// <summary>
    /// Expects NavigateTo before any command runs, since Tags, HiddenTags and navigationRequest are
    /// only filled there.
    /// </summary>
    public class EditTagsViewModel : BaseViewModel
    {
        /// <summary>
        /// Every change is persisted through Add, Remove or Save and then re-read from here by
        /// UpdateTgaList.
        /// </summary>
        private readonly TagRepository _tagRepository;
        private readonly ITextInputDialogPresenter _textInputDialogPresenter;
        private readonly IWarningDialogPresenter _warningDialogPresenter;
        private readonly IOptionDialogPresenter _dialogPresenter;

        #region State Fields
        /// <summary>
        /// Holds top-level tags only; synonyms live inside each entry's Synonyms collection.
        /// </summary>
        private ObservableCollection<TagViewModel> tags;
        /// <summary>
        /// Holds invisible tags, each wrapped so the activation list can tick it.
        /// </summary>
        private ObservableCollection<SelectableItem<Tag2>> hiddenTags;
        /// <summary>
        /// Filled only by execute_PrepareMergeCandidates and set back to null by Cancel.
        /// </summary>
        private IEnumerable<SelectableItem<TagViewModel>> mergeCandidates;
        /// <summary>
        /// The tag a sub-mode acts on: the merge target, the group being shown, or the tag chosen
        /// by EditTagName.
        /// </summary>
        private TagViewModel selectedTag;
        private State currentState;
        private string currentStateTitle;
        private string newTagName;        
        #endregion State Fields

        #region State Properties


        public ObservableCollection<TagViewModel> Tags
        {
            get
            {
                return tags;
            }

            set
            {
                tags = value;
                NotifyPropertyChanged("Tags");
            }
        }

        public ObservableCollection<SelectableItem<Tag2>> HiddenTags
        {
            get
            {
                return hiddenTags;
            }

            set
            {
                hiddenTags = value;
                NotifyPropertyChanged("HiddenTags");
            }
        }

        public TagViewModel SelectedTag
        {
            get
            {
                return selectedTag;
            }

            set
            {
                selectedTag = value;
                NotifyPropertyChanged("SelectedTag");
            }
        }

        public IEnumerable<SelectableItem<TagViewModel>> MergeCandidates
        {
            get
            {
                return mergeCandidates;
            }

            set
            {
                mergeCandidates = value;
                NotifyPropertyChanged("MergeCandidates");
            }
        }

        public string CurrentStateTitle
        {
            get
            {
                return currentStateTitle;
            }

            set
            {
                currentStateTitle = value;
                NotifyPropertyChanged("CurrentStateTitle");
            }
        }

        public State CurrentState
        {
            get
            {
                return currentState;
            }

            // Recomputes the title before raising CurrentState, so a view reacting to the state
            // change already sees the matching title.
            set
            {
                currentState = value;
                CurrentStateTitle = GetStateTitle(currentState);
                NotifyPropertyChanged("CurrentState");
            }
        }

        public string NewTagName
        {
            get
            {
                return newTagName;
            }

            set
            {
                newTagName = value;
                NotifyPropertyChanged("NewTagName");
            }
        }

        /// <summary>
        /// Used both to translate tag names for display (GetTranslation) and to fetch UI strings by
        /// key (GetTranslationByKey).
        /// </summary>
        public Localizator Localizator { get; set; }

        #endregion State Properties

        #region Commands
        /// <summary>
        /// Commands built with BaseCommand get no can-execute predicate; those built with
        /// RelayCommand are gated by the matching canExecute_ method.
        /// </summary>
        public ICommand AddTagCommand { get; private set; }
        public ICommand RemoveTagCommand { get; private set; }
        public ICommand PrepareMergeCandidatesCommand { get; private set; }
        public ICommand MergeTagsCommand { get; private set; }
        public ICommand UnmergeTagsCommand  { get; private set; }
        public ICommand ActivateHiddenTagsCommand { get; private set; }
        public ICommand ShowTagSynonymsCommand { get; private set; }
        public ICommand StartMergingTagCommand { get; private set; }
        public ICommand SelectTagsToActivateCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        /// <summary>
        /// CloseCommand1 closes in any state; CloseCommand2 runs the same handler but only from
        /// Initial.
        /// </summary>
        public ICommand CloseCommand1 { get; private set; }
        public ICommand CloseCommand2 { get; private set; }
        public ICommand EditTagNameCommand { get; private set; }
        public ICommand ConfirmTagNameCommand{ get; private set; }

        #endregion Commands

        /// <summary>
        /// Only wires dependencies and commands; no tag data is loaded until NavigateTo.
        /// </summary>
        public EditTagsViewModel(TagRepository tagRepository, Localizator localizator, ITextInputDialogPresenter textInputDialogPresenter, IWarningDialogPresenter warningDialogPresenter, IOptionDialogPresenter dialogPresenter)
        {
            _tagRepository = tagRepository;
            _textInputDialogPresenter = textInputDialogPresenter;
            _warningDialogPresenter = warningDialogPresenter;
            _dialogPresenter = dialogPresenter;

            Localizator = localizator;

            AddTagCommand = new BaseCommand(execute_AddTag);
            RemoveTagCommand = new BaseCommand(execute_RemoveTag);
            PrepareMergeCandidatesCommand = new RelayCommand(execute_PrepareMergeCandidates, canExecute_PrepareMergeCandidates, this);
            MergeTagsCommand = new RelayCommand(execute_MergeTags, canExecute_MergeTags, this);
            UnmergeTagsCommand = new RelayCommand(execute_UnmergeTags, canExecute_UnmergeTags, this);
            ActivateHiddenTagsCommand = new RelayCommand(execute_ActivateHiddenTags, canExecute_ActivateHiddenTags, this);
            ShowTagSynonymsCommand = new BaseCommand(execute_ShowTagSynonyms);
            StartMergingTagCommand = new BaseCommand(execute_StartMergingTag);
            SelectTagsToActivateCommand = new RelayCommand(execute_SelectTagsToActivate, canExecute_SelectTagsToActivate, this);
            CloseCommand1 = new BaseCommand(execute_Close);
            CloseCommand2 = new RelayCommand(execute_Close, canExecute_Close, this);
            CancelCommand = new RelayCommand(execute_Cancel, canExecute_Cancel, this);
            EditTagNameCommand = new BaseCommand(execute_EditTagName);
            ConfirmTagNameCommand = new RelayCommand(execute_ConfirmTagName, canExecute_ConfirmTagName, this);
        }

        #region Navigation
        /// <summary>
        /// Leaving needs no work here, so both navigate-from hooks call their callback at once.
        /// </summary>
        public void NavigateFrom(Action navigationEnded)
        {
            navigationEnded.Invoke();
        }

        public void RequestNavigateFrom(Action navigateFrom)
        {
            navigateFrom.Invoke();
        }

        /// <summary>
        /// Stores the callback that execute_Close uses later, resets to Initial and reloads the
        /// lists; parameters are not read.
        /// </summary>
        public void NavigateTo(Action<string, object[]> navigationRequest, params object[] parameters)
        {
            this.navigationRequest = navigationRequest;

            CurrentState = State.Initial;
            UpdateTgaList();
        }

        private Action<string, object[]> navigationRequest;
        #endregion

        #region Add Tag

        /// <summary>
        /// Asks for a name in a text input dialog. The callback upper-cases it, so "red" is checked
        /// and stored as "RED", and drops it if it clashes with an existing tag or synonym.
        /// Otherwise it adds a visible, removable, renamable Tag2 and reloads.
        /// </summary>
        private void execute_AddTag(object o)
        {
            _textInputDialogPresenter.Show(
                Localizator.GetTranslationByKey("Create_New_Tag_Title"),
                tagName =>
                {
                    tagName = tagName.ToUpper();

                    if (TagWithTheSameNameAlreadyExists(tagName)) return;

                    var newTag = new Tag2(tagName)
                    {
                        CanBeRemoved = true,
                        CanBeRenamed = true,
                        Visible = true
                    };

                    _tagRepository.Add(newTag);

                    UpdateTgaList();
                }
            );
        }

        #endregion
        #region Remove Tag

        /// <summary>
        /// Expects the command parameter to be a TagViewModel. Nothing is removed until the user
        /// confirms: the Yes callback removes the underlying Tag2 and reloads, and No passes no
        /// action here.
        /// </summary>
        private void execute_RemoveTag(object o)
        {
            var tag = o as TagViewModel;

            _dialogPresenter.Show(
                Localizator.GetTranslationByKey("Delete_Tag_Title"),
                string.Format(Localizator.GetTranslationByKey("Delete_Tag_Message"), tag.DisplayName),
                Localizator.GetTranslationByKey("Yes_Text"),
                Localizator.GetTranslationByKey("No_Text"),
                () => {
                    _tagRepository.Remove(tag.Tag);
                    UpdateTgaList();
                }
            );
        }

        #endregion
        #region Merge Tags

        /// <summary>
        /// Builds the merge checklist from every top-level tag except the selected one, compared by
        /// DisplayName with ordinal, case-sensitive equality; groups stay in the list.
        /// </summary>
        private void execute_PrepareMergeCandidates(object o)
        {
            CurrentState = State.SelectingSynonyms;

            MergeCandidates = Tags
                .Where(x => !x.DisplayName.Equals(SelectedTag.DisplayName, StringComparison.Ordinal))
                .Select(x => new SelectableItem<TagViewModel>(x)).ToList();
        }

        /// <summary>
        /// Requires a chosen main tag while in SelectingMainTag.
        /// </summary>
        private bool canExecute_PrepareMergeCandidates(object o)
        {
            return SelectedTag != null && CurrentState == State.SelectingMainTag;
        }

        /// <summary>
        /// Points each ticked candidate, and every synonym already under it, straight at the
        /// selected tag's Name, so groups are flattened. Merging group B (with synonym C) into A
        /// saves both B and C with SynonymOf = A. After the reload, A lists B and C as synonyms and
        /// B is no longer top-level.
        /// </summary>
        private void execute_MergeTags(object o)
        {
            var tagsToSave = new List<Tag2>();

            foreach (TagViewModel vm in MergeCandidates.Where(x => x.IsChecked).Select(x => x.Item))
            {
                vm.Tag.SynonymOf = SelectedTag.Tag.Name;
                tagsToSave.Add(vm.Tag);

                foreach (var synonym in vm.Synonyms)
                {
                    synonym.Tag.SynonymOf = SelectedTag.Tag.Name;
                    tagsToSave.Add(synonym.Tag);
                }
            }

            // Only the middle argument of Save carries tags here; the other two are null.
            _tagRepository.Save(null, tagsToSave, null);

            UpdateTgaList();

            CurrentState = State.Initial;
        }

        private bool canExecute_MergeTags(object o)
        {
            return CurrentState == State.SelectingSynonyms;
        }

        #endregion

        #region Unmerge Tags

        /// <summary>
        /// Clears SynonymOf on every synonym shown under the selected group. UpdateTgaList attaches
        /// every tag whose chain ends at this group, so chained synonyms are released too, and each
        /// becomes a top-level tag after the reload.
        /// </summary>
        private void execute_UnmergeTags(object o)
        {
            var tagsToSave = new List<Tag2>();
            
            foreach(var synonym in SelectedTag.Synonyms)
            {
                synonym.Tag.SynonymOf = null;
                tagsToSave.Add(synonym.Tag);
            }

            CurrentState = State.Initial;

            _tagRepository.Save(null, tagsToSave, null);

            UpdateTgaList();
        }

        private bool canExecute_UnmergeTags(object o)
        {
            return CurrentState == State.ShowingTagSynonyms;
        }

        #endregion

        #region Reanimate Tags

        /// <summary>
        /// Makes every ticked hidden tag visible and saves them. After the reload each appears as a
        /// top-level tag or, if its SynonymOf is set, under its group.
        /// </summary>
        private void execute_ActivateHiddenTags(object o)
        {
            var tagsToSave = new List<Tag2>();

            foreach(Tag2 tag in HiddenTags.Where(x => x.IsChecked).Select(x => x.Item))
            {
                tag.Visible = true;
                tagsToSave.Add(tag);
            }

            _tagRepository.Save(null, tagsToSave, null);

            UpdateTgaList();

            CurrentState = State.Initial;
        }

        private bool canExecute_ActivateHiddenTags(object o)
        {
            return CurrentState == State.ActivatingTags;
        }

        #endregion

        #region Select Tag

        /// <summary>
        /// Expects a TagViewModel parameter. Only groups switch to ShowingTagSynonyms; a tag
        /// without synonyms leaves state and selection unchanged.
        /// </summary>
        private void execute_ShowTagSynonyms(object o)
        {
            var selectedTag = o as TagViewModel;
            if (selectedTag.IsGroup)
            {
                this.SelectedTag = selectedTag;
                CurrentState = State.ShowingTagSynonyms;
            }
        }

        /// <summary>
        /// SelectedTag must then be set before PrepareMergeCandidatesCommand can run.
        /// </summary>
        private void execute_StartMergingTag(object o)
        {
            CurrentState = State.SelectingMainTag;
        }

        private void execute_SelectTagsToActivate(object o)
        {
            CurrentState = State.ActivatingTags;
        }

        /// <summary>
        /// Gated on HiddenTags content rather than state, so the command is disabled while no tag
        /// is hidden.
        /// </summary>
        private bool canExecute_SelectTagsToActivate(object o)
        {
            return HiddenTags.Any();
        }
        #endregion

        #region Close, Cancel

        /// <summary>
        /// Uses the callback stored by NavigateTo to ask for the view named "AnyView", with no
        /// parameters.
        /// </summary>
        private void execute_Close(object o)
        {
            navigationRequest.Invoke("AnyView", null);
        }

        private bool canExecute_Close(object o)
        {
            return CurrentState == State.Initial;
        }

        /// <summary>
        /// Drops the in-progress selection and merge list without touching the repository, so
        /// unconfirmed choices are discarded.
        /// </summary>
        private void execute_Cancel(object o)
        {
            CurrentState = State.Initial;
            SelectedTag = null;
            MergeCandidates = null;
        }

        /// <summary>
        /// Every non-Initial state is listed, so Cancel and CloseCommand2 are never enabled at the
        /// same time.
        /// </summary>
        private bool canExecute_Cancel(object o)
        {
            return CurrentState == State.ReanimgTags 
                || CurrentState == State.SelectingMainTag 
                || CurrentState == State.SelectingSynonyms 
                || CurrentState == State.ShowingTagSynonyms 
                || CurrentState == State.ActivatingTags;
        }



        #endregion
        #region Edit Tag Name

        /// <summary>
        /// Enters ReanimgTags with the clicked tag selected and pre-fills NewTagName with its
        /// translated display name.
        /// </summary>
        private void execute_EditTagName(object o)
        {
            var tag = o as TagViewModel;

            CurrentState = State.ReanimgTags;

            SelectedTag = tag;

            NewTagName = SelectedTag.DisplayName;
        }

        /// <summary>
        /// Creates a new top-level tag and sets SynonymOf on the selected tag and all its synonyms
        /// to the new name. Example: editing RED (synonym CRIMSON) to "scarlet" saves the new tag
        /// SCARLET, plus RED and CRIMSON pointing to it. After the reload, SCARLET is the group and
        /// RED and CRIMSON are its synonyms. On a name clash it returns early and stays in
        /// ReanimgTags.
        /// </summary>
        private void execute_ConfirmTagName(object o)
        {
            string newTagName = NewTagName.ToUpper();

            if (TagWithTheSameNameAlreadyExists(newTagName)) return;

            var newTag = new Tag2(newTagName)
            {
                CanBeRenamed = true,
                CanBeRemoved = true,
                Visible = true
            };

            var tagsToSave = new List<Tag2>();

            SelectedTag.Tag.SynonymOf = newTag.Name;
            tagsToSave.Add(SelectedTag.Tag);

            foreach (var synonym in SelectedTag.Synonyms)
            {
                synonym.Tag.SynonymOf = newTag.Name;
                tagsToSave.Add(synonym.Tag);
            }

            // The new tag goes in the first argument of Save and the updated existing tags in the
            // second.
            _tagRepository.Save(LinqExtensionMethods.Yield(newTag), tagsToSave, null);

            UpdateTgaList();

            CurrentState = State.Initial;
            SelectedTag = null;
        }

        private bool canExecute_ConfirmTagName(object o)
        {
            return CurrentState == State.ReanimgTags;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Rebuilds HiddenTags and Tags from a fresh GetAll, replacing the collections instead of
        /// editing them, so earlier TagViewModel and SelectableItem objects, with their tick state,
        /// are discarded.
        /// </summary>
        private void UpdateTgaList()
        {
            var allTags = _tagRepository
                .GetAll();

            // OrderBy on a bool puts tags with CanBeRemoved false before removable ones.
            HiddenTags = new ObservableCollection<SelectableItem<Tag2>>(allTags
                .Where(x => !x.Visible)
                .OrderBy(x => x.CanBeRemoved)
                .Select(x => new SelectableItem<Tag2>(x)));

            // Keyed by raw Tag2.Name, which is what SynonymOf stores; ToDictionary throws if two
            // visible top-level tags share a Name.
            var mainTags = allTags
                .Where(x => x.Visible && string.IsNullOrEmpty(x.SynonymOf))
                .Select(x => new TagViewModel(x)
                {
                    DisplayName = Localizator.GetTranslation(x.Name),
                    CanBeRemoved = x.CanBeRemoved
                }).ToDictionary(x => x.Tag.Name);

            // Maps Name to SynonymOf for visible synonyms; getLeafNode walks this map to find
            // where each chain ends.
            var alteratives = allTags
                .Where(x => x.Visible && !string.IsNullOrEmpty(x.SynonymOf))
                .ToDictionary(x => x.Name, x => x.SynonymOf);

            foreach (var altTag in allTags.Where(x => x.Visible && !string.IsNullOrEmpty(x.SynonymOf)))
            {
                var leafNode = getLeafNode(alteratives, altTag.Name);
                // A main tag that gains any synonym is marked not removable, and synonyms are
                // never removable here.
                mainTags[leafNode].CanBeRemoved = false;

                mainTags[leafNode].Synonyms.Add(new TagViewModel(altTag)
                {
                    DisplayName = Localizator.GetTranslation(altTag.Name),
                    CanBeRemoved = false
                });
            }

            Tags = mainTags.Select(x => x.Value).ToObservableCollection();
        }

        /// <summary>
        /// Compares the already upper-cased name against each top-level tag's translated
        /// DisplayName and raw Tag.Name, then against synonym display names. On a match it shows a
        /// warning naming the clash, and the owning group for a synonym, then returns true. Hidden
        /// tags are not in Tags, so they are not checked.
        /// </summary>
        private bool TagWithTheSameNameAlreadyExists(string tagName)
        {
            if (Tags.Any(t => t.DisplayName == tagName || t.Tag?.Name == tagName))
            {
                _warningDialogPresenter.Show("", string.Format(Localizator.GetTranslationByKey("Tag_With_Same_Name_Already_Exists_Text"), tagName));

                return true;
            }

            if (Tags.Any(t => t.Synonyms.Any(s => s.DisplayName == tagName)))
            {
                var synonymOf = Tags.FirstOrDefault(t => t.Synonyms.Any(s => s.DisplayName == tagName));

                _warningDialogPresenter.Show("", string.Format(Localizator.GetTranslationByKey("Tag_With_Same_Name_Is_A_Synonym_Of_An_Existing_Tag_Text"), tagName, synonymOf.DisplayName));

                return true;
            }

            return false;
        }

        /// <summary>
        /// Follows SynonymOf links until it reaches a name that is not itself a synonym. With A→B
        /// and B→C, getLeafNode("A") visits B, then C, and returns C. A name not in the map is
        /// returned as is.
        /// </summary>
        private string getLeafNode(Dictionary<string, string> dictionary, string name)
        {
            if (dictionary.TryGetValue(name, out var child))
            {
                return getLeafNode(dictionary, child);
            }
            else
            {
                return name;
            }
        }

        /// <summary>
        /// SelectingMainTag and SelectingSynonyms share the merge title; Initial,
        /// ShowingTagSynonyms and ReanimgTags fall to the default edit title.
        /// </summary>
        private string GetStateTitle(State state)
        {
            switch (state)
            {
                case State.ActivatingTags:
                    return Localizator.GetTranslationByKey("Activate_Tags_Text");
                case State.SelectingSynonyms:
                case State.SelectingMainTag:
                    return Localizator.GetTranslationByKey("Merge_Tags_Text");
                default:
                    return Localizator.GetTranslationByKey("Edit_Tags_Text");
            }
        }

        #endregion

        /// <summary>
        /// Initial is 0, which is also default(State), the value currentState holds before
        /// NavigateTo first sets it.
        /// </summary>
        public enum State
        {
            Initial = 0,
            SelectingMainTag = 1,
            SelectingSynonyms = 2,
            ShowingTagSynonyms = 3,
            ReanimgTags = 4,
            ActivatingTags = 5
        }
    }
}
