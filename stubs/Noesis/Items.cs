// Stand-in for NoesisGUI (the UI library is not available here): items controls and selection.
// Each item gets a container element (ContentPresenter, ListBoxItem, TreeViewItem...) holding it as Content and
// DataContext and showing it through ItemTemplate; containers are rebuilt whenever the items change, and placed one
// after another (the only layout here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Noesis
{
    /// <summary>The items of an ItemsControl: its own list, or a mirror of ItemsSource (then read-only).</summary>
    public class ItemCollection : Collection<object>
    {
        private readonly ItemsControl _owner;
        private bool _mirroring;
        internal bool UsesSource;

        internal ItemCollection(ItemsControl owner) { _owner = owner; }

        /// <summary>
        /// Every CollectionChanged action clears the list, refills it and rebuilds every container,
        /// where the library updates containers item by item. State kept only in an old container,
        /// such as a TreeViewItem's IsExpanded or selected flag, is lost.
        /// </summary>
        internal void Mirror(IEnumerable source)
        {
            _mirroring = true;
            Clear();
            if (source != null) foreach (var item in source) Add(item);
            _mirroring = false;
            _owner.RefreshContainers();
        }

        private void Check() { if (UsesSource && !_mirroring) throw new InvalidOperationException("Items can't be changed while ItemsSource is in use"); }
        protected override void InsertItem(int index, object item) { Check(); base.InsertItem(index, item); Changed(); }
        protected override void RemoveItem(int index) { Check(); base.RemoveItem(index); Changed(); }
        protected override void SetItem(int index, object item) { Check(); base.SetItem(index, item); Changed(); }
        protected override void ClearItems() { Check(); base.ClearItems(); Changed(); }
        private void Changed() { if (!_mirroring) _owner.RefreshContainers(); }
    }

    [ContentProperty("Items")]
    public class ItemsControl : Control
    {
        private readonly List<DependencyObject> _containers = new List<DependencyObject>();

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ItemsControl), new PropertyMetadata(null, ItemsSourceChanged));
        public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(ItemsControl), new PropertyMetadata(null, (d, e) => ((ItemsControl)d).RefreshContainers()));

        public ItemsControl() { Items = new ItemCollection(this); }

        public ItemCollection Items { get; }
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }

        internal override IEnumerable<Visual> ChildVisuals => base.ChildVisuals.Concat(_containers.OfType<Visual>());

        internal object ItemFromContainer(DependencyObject container)
        {
            int i = _containers.IndexOf(container);
            return i >= 0 ? Items[i] : null;
        }

        protected virtual bool IsItemItsOwnContainerOverride(object item) => item is UIElement;
        protected virtual DependencyObject GetContainerForItemOverride() => new ContentPresenter();

        internal void RefreshContainers()
        {
            foreach (var old in _containers) DetachChild(old);
            _containers.Clear();
            foreach (var item in Items)
            {
                var container = IsItemItsOwnContainerOverride(item) ? (DependencyObject)item : GetContainerForItemOverride();
                if (container != item)
                {
                    if (container is FrameworkElement fe && !(item is UIElement)) fe.DataContext = item;
                    if (container is ContentControl cc) { cc.ContentTemplate = ItemTemplate; cc.Content = item; }
                    else if (container is ContentPresenter cp) { cp.ContentTemplate = ItemTemplate; cp.Content = item; }
                    if (container is HeaderedItemsControl hic) hic.Header = item;
                }
                if (container is ListBoxItem lbi) lbi.Owner = this as Selector;
                _containers.Add(container);
                AttachChild(container);
            }
            Arrange();
            OnItemsChanged();
        }

        /// <summary>The only layout here: the containers made for items stand one after another in rows as wide as the
        /// control (as a StackPanel or WrapPanel places them), each as large as the first part of it that has a size.</summary>
        private void Arrange()
        {
            float x = 0, y = 0, row = 0;
            foreach (var container in _containers.OfType<FrameworkElement>().Where(c => !Items.Contains(c)))
            {
                var sized = VisualTreeHelper.Descendants(container).OfType<FrameworkElement>().FirstOrDefault(e => e.ActualWidth > 0 && e.ActualHeight > 0);
                float width = sized?.ActualWidth ?? 0, height = sized?.ActualHeight ?? 0;
                // In a control 100 wide, containers sized 50 by 20 and then 60 by 30 land at (0,0)
                // and, since 50 + 60 > 100, at (0,20). After a filled row, a container with no
                // sized part starts a new row and takes no space. An item that is its own
                // container is skipped and keeps its own Margin. Setting Margin on containers is
                // this stub's doing; the library leaves it alone.
                if (row > 0 && (width == 0 || x + width > ActualWidth))
                {
                    x = 0;
                    y += row;
                    row = 0;
                }
                container.Margin = new Thickness(x, y, 0, 0);
                x += width;
                row = Math.Max(row, height);
            }
        }

        internal virtual void OnItemsChanged() { }

        private static void ItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ic = (ItemsControl)d;
            if (e.OldValue is INotifyCollectionChanged oldSource) oldSource.CollectionChanged -= ic.SourceCollectionChanged;
            if (e.NewValue is INotifyCollectionChanged newSource) newSource.CollectionChanged += ic.SourceCollectionChanged;
            ic.Items.UsesSource = e.NewValue != null;
            // If Items already holds entries, setting ItemsSource replaces them here, where the
            // library throws InvalidOperationException unless Items is empty.
            ic.Items.Mirror(e.NewValue as IEnumerable);
        }

        private void SourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Items.Mirror(ItemsSource);
    }

    public class HeaderedItemsControl : ItemsControl
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(HeaderedItemsControl));
        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
    }

    /// <summary>Keeps the selected items; SelectionChanged fires on every change.</summary>
    public class Selector : ItemsControl
    {
        internal readonly List<object> Selected = new List<object>();
        private bool _updating;

        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(Selector), new PropertyMetadata(null, SelectedItemChanged));
        public static readonly RoutedEvent SelectionChangedEvent = Bubble("SelectionChanged");
        public event SelectionChangedEventHandler SelectionChanged { add => AddHandler(SelectionChangedEvent, value); remove => RemoveHandler(SelectionChangedEvent, value); }

        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public int SelectedIndex { get => Items.IndexOf(SelectedItem); set => SelectedItem = value >= 0 && value < Items.Count ? Items[value] : null; }
        internal virtual bool MultipleSelection => false;

        internal bool IsItemSelected(object item) => Selected.Contains(item);

        internal void SetItemSelected(object item, bool selected, bool only = false)
        {
            var removed = new List<object>();
            var added = new List<object>();
            bool wasSelected = Selected.Contains(item);
            if (selected)
            {
                if (!MultipleSelection || only) removed.AddRange(Selected.Where(s => !Equals(s, item)));
                if (!wasSelected) added.Add(item);
            }
            else if (wasSelected)
            {
                removed.Add(item);
            }
            if (removed.Count + added.Count == 0) return;
            Selected.RemoveAll(removed.Contains);
            Selected.AddRange(added);
            Update(removed, added);
        }

        public void UnselectAll()
        {
            var removed = Selected.ToList();
            Selected.Clear();
            if (removed.Count > 0) Update(removed, new List<object>());
        }

        private void Update(IList removed, IList added)
        {
            _updating = true;
            SelectedItem = Selected.FirstOrDefault();
            _updating = false;
            RaiseEvent(new SelectionChangedEventArgs(SelectionChangedEvent, removed, added));
        }

        internal override void OnItemsChanged()
        {
            var gone = Selected.Where(s => !Items.Contains(s)).ToList();
            if (gone.Count == 0) return;
            Selected.RemoveAll(gone.Contains);
            Update(gone, new List<object>());
        }

        private static void SelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var selector = (Selector)d;
            if (selector._updating) return;
            if (e.NewValue == null) selector.UnselectAll();
            else selector.SetItemSelected(e.NewValue, true, only: true);
        }
    }

    public class ListBox : Selector
    {
        public SelectionMode SelectionMode { get; set; }
        internal override bool MultipleSelection => SelectionMode != SelectionMode.Single;
        protected override bool IsItemItsOwnContainerOverride(object item) => item is ListBoxItem;
        protected override DependencyObject GetContainerForItemOverride() => new ListBoxItem();
    }

    /// <summary>A list item; IsSelected reads and changes the selection of the list that made it.</summary>
    public class ListBoxItem : ContentControl
    {
        private bool _isSelected;
        internal Selector Owner;

        /// <summary>A press on the item selects it (it alone), as a click does.</summary>
        public ListBoxItem()
        {
            MouseDown += (sender, e) =>
            {
                if (Owner != null) Owner.SetItemSelected(Item, true, only: true);
                else _isSelected = true;
            };
        }

        private object Item => Owner?.ItemFromContainer(this) ?? this;

        public bool IsSelected
        {
            get => Owner != null ? Owner.IsItemSelected(Item) : _isSelected;
            set { if (Owner != null) Owner.SetItemSelected(Item, value); else _isSelected = value; }
        }
    }

    public class ComboBoxItem : ListBoxItem { }

    public class ComboBox : Selector
    {
        protected override bool IsItemItsOwnContainerOverride(object item) => item is ComboBoxItem;
        protected override DependencyObject GetContainerForItemOverride() => new ComboBoxItem();
    }

    /// <summary>A tree; SelectedItem is the selected TreeViewItem's item, SelectedItemChanged fires when it changes.</summary>
    public class TreeView : ItemsControl
    {
        private object _selectedItem;
        internal TreeViewItem SelectedContainer;
        public static readonly RoutedEvent SelectedItemChangedEvent = Bubble("SelectedItemChanged");
        public event RoutedPropertyChangedEventHandler<object> SelectedItemChanged { add => AddHandler(SelectedItemChangedEvent, value); remove => RemoveHandler(SelectedItemChangedEvent, value); }
        public object SelectedItem => _selectedItem;

        protected override bool IsItemItsOwnContainerOverride(object item) => item is TreeViewItem;
        protected override DependencyObject GetContainerForItemOverride() => new TreeViewItem();

        internal void Select(TreeViewItem container, object item)
        {
            var old = _selectedItem;
            if (SelectedContainer != null && SelectedContainer != container) SelectedContainer.SelectedFlag = false;
            SelectedContainer = container;
            _selectedItem = item;
            if (!Equals(old, item)) RaiseEvent(new RoutedPropertyChangedEventArgs<object>(item, SelectedItemChangedEvent));
        }
    }

    public class TreeViewItem : HeaderedItemsControl
    {
        internal bool SelectedFlag;
        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register("IsExpanded", typeof(bool), typeof(TreeViewItem), new PropertyMetadata(false, IsExpandedChanged));
        public static readonly RoutedEvent ExpandedEvent = Bubble("Expanded");
        public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }
        public event RoutedEventHandler Expanded { add => AddHandler(ExpandedEvent, value); remove => RemoveHandler(ExpandedEvent, value); }

        protected override bool IsItemItsOwnContainerOverride(object item) => item is TreeViewItem;
        protected override DependencyObject GetContainerForItemOverride() => new TreeViewItem();

        public bool IsSelected
        {
            get => SelectedFlag;
            set
            {
                if (value == SelectedFlag) return;
                SelectedFlag = value;
                var tree = VisualTreeHelper.Ancestors(this).OfType<TreeView>().FirstOrDefault();
                var owner = ParentVisual as ItemsControl;
                var item = owner?.ItemFromContainer(this) ?? this;
                if (value) tree?.Select(this, item);
                else if (tree?.SelectedContainer == this) tree.Select(null, null);
            }
        }

        private static void IsExpandedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to true raises an event here; collapsing raises nothing, where the
            // library raises Collapsed.
            if ((bool)e.NewValue) ((UIElement)d).RaiseEvent(new RoutedEventArgs(ExpandedEvent, d));
        }
    }

    public class ContextMenu : ItemsControl
    {
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(ContextMenu));
        /// <summary>
        /// Setting IsOpen only stores the value; no popup opens.
        /// </summary>
        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
    }
}
