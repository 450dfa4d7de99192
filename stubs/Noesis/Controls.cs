// Stand-in for NoesisGUI (the UI library is not available here): panels, decorators, content controls, buttons, text,
// shapes and popups. Children and content join the element tree; nothing is measured or drawn.
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Noesis
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    /// <summary>A panel's children: adding or removing one joins it to or takes it out of the element tree.</summary>
    public class UIElementCollection : Collection<UIElement>
    {
        private readonly Visual _owner;
        internal UIElementCollection(Visual owner) { _owner = owner; }

        protected override void InsertItem(int index, UIElement item) { base.InsertItem(index, item); _owner.AttachChild(item); }
        protected override void RemoveItem(int index) { var old = this[index]; base.RemoveItem(index); _owner.DetachChild(old); }
        protected override void SetItem(int index, UIElement item) { var old = this[index]; base.SetItem(index, item); _owner.DetachChild(old); _owner.AttachChild(item); }
        protected override void ClearItems() { var old = this.ToList(); base.ClearItems(); old.ForEach(o => _owner.DetachChild(o)); }
    }

    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(Panel));
        public Panel() { Children = new UIElementCollection(this); }
        public UIElementCollection Children { get; }
        public Brush Background { get => (Brush)GetValue(BackgroundProperty); set => SetValue(BackgroundProperty, value); }
        internal override IEnumerable<Visual> ChildVisuals => Children;
    }

    public class StackPanel : Panel { }

    public class VirtualizingStackPanel : StackPanel
    {
        /// <summary>The ScrollViewer around the panel.</summary>
        public ScrollViewer ScrollOwner => VisualTreeHelper.Ancestors(this).OfType<ScrollViewer>().FirstOrDefault();
    }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty = DependencyProperty.RegisterAttached("Left", typeof(float), typeof(Canvas), new PropertyMetadata(float.NaN));
        public static readonly DependencyProperty TopProperty = DependencyProperty.RegisterAttached("Top", typeof(float), typeof(Canvas), new PropertyMetadata(float.NaN));
        public static float GetLeft(UIElement element) => (float)element.GetValue(LeftProperty);
        public static void SetLeft(UIElement element, float length) => element.SetValue(LeftProperty, length);
        public static float GetTop(UIElement element) => (float)element.GetValue(TopProperty);
        public static void SetTop(UIElement element, float length) => element.SetValue(TopProperty, length);
    }

    public class Grid : Panel
    {
        public static readonly DependencyProperty ColumnProperty = DependencyProperty.RegisterAttached("Column", typeof(int), typeof(Grid));
        public static readonly DependencyProperty ColumnSpanProperty = DependencyProperty.RegisterAttached("ColumnSpan", typeof(int), typeof(Grid), new PropertyMetadata(1));

        public static void SetColumn(UIElement element, int value) => element.SetValue(ColumnProperty, value);
        public static void SetColumnSpan(UIElement element, int value) => element.SetValue(ColumnSpanProperty, value);
    }

    [ContentProperty("Child")]
    public class Decorator : FrameworkElement
    {
        public static readonly DependencyProperty ChildProperty = DependencyProperty.Register("Child", typeof(UIElement), typeof(Decorator), new PropertyMetadata(null, ReparentChanged));
        public UIElement Child { get => (UIElement)GetValue(ChildProperty); set => SetValue(ChildProperty, value); }
        internal override IEnumerable<Visual> ChildVisuals { get { if (Child != null) yield return Child; } }

        internal static void ReparentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = (Visual)d;
            owner.DetachChild(e.OldValue);
            owner.AttachChild(e.NewValue);
        }
    }

    public class Border : Decorator
    {
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(Border));
        public static readonly DependencyProperty BorderBrushProperty = DependencyProperty.Register("BorderBrush", typeof(Brush), typeof(Border));
        public Brush Background { get => (Brush)GetValue(BackgroundProperty); set => SetValue(BackgroundProperty, value); }
        public Brush BorderBrush { get => (Brush)GetValue(BorderBrushProperty); set => SetValue(BorderBrushProperty, value); }
    }

    public class Viewbox : Decorator { }

    public class Control : FrameworkElement
    {
        private FrameworkElement _templateRoot;

        public static readonly DependencyProperty TemplateProperty = DependencyProperty.Register("Template", typeof(ControlTemplate), typeof(Control));

        public ControlTemplate Template { get => (ControlTemplate)GetValue(TemplateProperty); set => SetValue(TemplateProperty, value); }

        /// <summary>Builds the Template's element tree (once) as this control's first child.</summary>
        public bool ApplyTemplate()
        {
            // The tree is built only once, so setting Template afterwards leaves the old tree in
            // place here. NoesisGUI, like WPF, replaces the tree on the next template pass.
            if (_templateRoot != null || Template == null) return false;
            _templateRoot = Template.LoadContent() as FrameworkElement;
            AttachChild(_templateRoot);
            return true;
        }

        protected internal DependencyObject GetTemplateChild(string childName) => _templateRoot?.FindName(childName) as DependencyObject;
        internal override void ApplyTemplateOnLoad() => ApplyTemplate();
        internal override IEnumerable<Visual> ChildVisuals { get { if (_templateRoot != null) yield return _templateRoot; } }
    }

    /// <summary>Shows Content: a UIElement joins the tree; other data is shown through ContentTemplate (DataContext = the data).</summary>
    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        private Visual _contentVisual;

        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(ContentControl), new PropertyMetadata(null, ContentChanged));
        public static readonly DependencyProperty ContentTemplateProperty = DependencyProperty.Register("ContentTemplate", typeof(DataTemplate), typeof(ContentControl), new PropertyMetadata(null, ContentChanged));
        public object Content { get => GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public DataTemplate ContentTemplate { get => (DataTemplate)GetValue(ContentTemplateProperty); set => SetValue(ContentTemplateProperty, value); }

        internal override IEnumerable<Visual> ChildVisuals => base.ChildVisuals.Concat(_contentVisual != null ? new[] { _contentVisual } : new Visual[0]);

        private static void ContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var cc = (ContentControl)d;
            cc._contentVisual = ContentPresenter.ShowContent(cc, cc._contentVisual, cc.Content, cc.ContentTemplate);
        }
    }

    public class ContentPresenter : FrameworkElement
    {
        private Visual _contentVisual;

        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(ContentPresenter), new PropertyMetadata(null, ContentChanged));
        public static readonly DependencyProperty ContentTemplateProperty = DependencyProperty.Register("ContentTemplate", typeof(DataTemplate), typeof(ContentPresenter), new PropertyMetadata(null, ContentChanged));
        public object Content { get => GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public DataTemplate ContentTemplate { get => (DataTemplate)GetValue(ContentTemplateProperty); set => SetValue(ContentTemplateProperty, value); }
        internal override IEnumerable<Visual> ChildVisuals { get { if (_contentVisual != null) yield return _contentVisual; } }

        private static void ContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var cp = (ContentPresenter)d;
            cp._contentVisual = ShowContent(cp, cp._contentVisual, cp.Content, cp.ContentTemplate);
        }

        internal static Visual ShowContent(Visual owner, Visual oldVisual, object content, DataTemplate template)
        {
            owner.DetachChild(oldVisual);
            var visual = content as Visual;
            // Content that is neither a Visual nor paired with a ContentTemplate, such as a plain
            // string, gets no visual here. NoesisGUI shows such a string as text through its
            // default template.
            if (visual == null && content != null && template != null)
            {
                var root = template.LoadContent() as FrameworkElement;
                if (root != null) root.DataContext = content;
                visual = root;
            }
            owner.AttachChild(visual);
            return visual;
        }
    }

    public class UserControl : ContentControl { }

    public class Expander : ContentControl
    {
        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register("IsExpanded", typeof(bool), typeof(Expander), new PropertyMetadata(false, IsExpandedChanged));
        public static readonly RoutedEvent ExpandedEvent = Bubble("Expanded");
        public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }
        public event RoutedEventHandler Expanded { add => AddHandler(ExpandedEvent, value); remove => RemoveHandler(ExpandedEvent, value); }

        private static void IsExpandedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only expanding raises an event here. NoesisGUI, like WPF, also raises Collapsed when
            // IsExpanded turns false, and this stub has no Collapsed event.
            if ((bool)e.NewValue) ((UIElement)d).RaiseEvent(new RoutedEventArgs(ExpandedEvent, d));
        }
    }

    public class ScrollViewer : ContentControl
    {
        private const float LineSize = 16;
        public static readonly RoutedEvent ScrollChangedEvent = Bubble("ScrollChanged");
        public event ScrollChangedEventHandler ScrollChanged { add => AddHandler(ScrollChangedEvent, value); remove => RemoveHandler(ScrollChangedEvent, value); }

        public float HorizontalOffset { get; private set; }
        public float VerticalOffset { get; private set; }

        public void ScrollToHorizontalOffset(float offset) => ScrollTo(offset, VerticalOffset);
        public void ScrollToVerticalOffset(float offset) => ScrollTo(HorizontalOffset, offset);
        public void LineLeft() => ScrollTo(HorizontalOffset - LineSize, VerticalOffset);
        public void LineRight() => ScrollTo(HorizontalOffset + LineSize, VerticalOffset);

        private void ScrollTo(float horizontal, float vertical)
        {
            // Offsets are kept at zero or above but have no upper limit here, since nothing is
            // measured. NoesisGUI clamps them to the scrollable extent. For example,
            // HorizontalOffset 10 followed by LineLeft gives -6, which is clamped to 0.
            horizontal = Math.Max(0, horizontal);
            vertical = Math.Max(0, vertical);
            if (horizontal == HorizontalOffset && vertical == VerticalOffset) return;
            HorizontalOffset = horizontal;
            VerticalOffset = vertical;
            // Only VerticalOffset is filled in the event args here. NoesisGUI's
            // ScrollChangedEventArgs also report the horizontal offset and the size of each
            // change.
            RaiseEvent(new ScrollChangedEventArgs(ScrollChangedEvent) { VerticalOffset = vertical });
        }
    }

    /// <summary>A button: PerformClick() does what a user's click does (toggle, Click event, Command when it can execute).</summary>
    public class ButtonBase : ContentControl
    {
        public static readonly RoutedEvent ClickEvent = Bubble("Click");
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(ButtonBase));
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(ButtonBase));
        public event RoutedEventHandler Click { add => AddHandler(ClickEvent, value); remove => RemoveHandler(ClickEvent, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

        /// <summary>Clicks the button unless it is disabled (IsEnabled false, or its Command can't execute).</summary>
        public void PerformClick()
        {
            if (!IsEnabled || Command?.CanExecute(CommandParameter) == false) return;
            OnClick();
        }

        protected virtual void OnClick()
        {
            RaiseEvent(new RoutedEventArgs(ClickEvent, this));
            Command?.Execute(CommandParameter);
        }
    }

    public class Button : ButtonBase { }

    public class ToggleButton : ButtonBase
    {
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool?), typeof(ToggleButton), new PropertyMetadata(false, IsCheckedChanged));
        public static readonly RoutedEvent CheckedEvent = Bubble("Checked");
        public static readonly RoutedEvent UncheckedEvent = Bubble("Unchecked");
        public bool? IsChecked { get => (bool?)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public event RoutedEventHandler Checked { add => AddHandler(CheckedEvent, value); remove => RemoveHandler(CheckedEvent, value); }
        public event RoutedEventHandler Unchecked { add => AddHandler(UncheckedEvent, value); remove => RemoveHandler(UncheckedEvent, value); }

        protected override void OnClick()
        {
            OnToggle();
            base.OnClick();
        }

        protected virtual void OnToggle() => IsChecked = IsChecked != true;

        private static void IsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = (ToggleButton)d;
            if (e.NewValue as bool? == true) button.OnChecked();
            // A null IsChecked raises Unchecked here. NoesisGUI, like WPF, raises Indeterminate
            // when IsChecked becomes null.
            button.RaiseEvent(new RoutedEventArgs(e.NewValue as bool? == true ? CheckedEvent : UncheckedEvent, button));
        }

        internal virtual void OnChecked() { }
    }

    public class CheckBox : ToggleButton { }

    /// <summary>Checking a radio button unchecks the others of its GroupName (or, without one, those in the same parent).</summary>
    public class RadioButton : ToggleButton
    {
        public string GroupName { get; set; }

        protected override void OnToggle() => IsChecked = true;

        internal override void OnChecked()
        {
            IEnumerable<RadioButton> others;
            if (string.IsNullOrEmpty(GroupName))
            {
                others = ParentVisual?.ChildVisuals.OfType<RadioButton>() ?? Enumerable.Empty<RadioButton>();
            }
            else
            {
                Visual root = this;
                while (root.ParentVisual != null) root = root.ParentVisual;
                others = VisualTreeHelper.Descendants(root).OfType<RadioButton>().Where(r => r.GroupName == GroupName);
            }
            foreach (var other in others.ToList()) if (other != this) other.IsChecked = false;
        }
    }

    public class Label : ContentControl { }

    public abstract class Inline : DependencyObject
    {
        public static readonly DependencyProperty FontWeightProperty = DependencyProperty.Register("FontWeight", typeof(FontWeight), typeof(Inline), new PropertyMetadata(FontWeight.Normal));
        public FontWeight FontWeight { get => (FontWeight)GetValue(FontWeightProperty); set => SetValue(FontWeightProperty, value); }
    }

    /// <summary>
    /// Run holds no Text here, unlike NoesisGUI's Run, so an inline's text can't be set or read.
    /// </summary>
    public class Run : Inline { }

    [ContentProperty("Inlines")]
    public class TextBlock : FrameworkElement
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextBlock), new PropertyMetadata(""));
        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register("Foreground", typeof(Brush), typeof(TextBlock));
        public static readonly DependencyProperty FontWeightProperty = DependencyProperty.Register("FontWeight", typeof(FontWeight), typeof(TextBlock), new PropertyMetadata(FontWeight.Normal));
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Brush Foreground { get => (Brush)GetValue(ForegroundProperty); set => SetValue(ForegroundProperty, value); }
        public FontWeight FontWeight { get => (FontWeight)GetValue(FontWeightProperty); set => SetValue(FontWeightProperty, value); }
        /// <summary>
        /// Inlines and Text are kept apart here: adding inlines leaves Text unchanged, and setting
        /// Text leaves Inlines alone. In NoesisGUI, as in WPF, setting Text replaces the inlines
        /// with a single Run.
        /// </summary>
        public List<Inline> Inlines { get; } = new List<Inline>();
    }

    /// <summary>A text box; setting Text raises TextChanged.</summary>
    public class TextBox : Control
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextBox), new PropertyMetadata("", TextPropertyChanged));
        public static readonly RoutedEvent TextChangedEvent = Bubble("TextChanged");
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public event TextChangedEventHandler TextChanged { add => AddHandler(TextChangedEvent, value); remove => RemoveHandler(TextChangedEvent, value); }

        private static void TextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            => ((UIElement)d).RaiseEvent(new TextChangedEventArgs(TextChangedEvent));
    }

    /// <summary>A password box; setting Password raises PasswordChanged.</summary>
    public class PasswordBox : Control
    {
        private string _password = "";
        public static readonly RoutedEvent PasswordChangedEvent = Bubble("PasswordChanged");
        public event RoutedEventHandler PasswordChanged { add => AddHandler(PasswordChangedEvent, value); remove => RemoveHandler(PasswordChangedEvent, value); }

        public string Password
        {
            get => _password;
            set
            {
                value = value ?? "";
                if (value == _password) return;
                _password = value;
                RaiseEvent(new RoutedEventArgs(PasswordChangedEvent, this));
            }
        }
    }

    public class Image : FrameworkElement
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(ImageSource), typeof(Image));
        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
    }

    public abstract class Shape : FrameworkElement
    {
        public static readonly DependencyProperty FillProperty = DependencyProperty.Register("Fill", typeof(Brush), typeof(Shape));
        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register("Stroke", typeof(Brush), typeof(Shape));
        public Brush Fill { get => (Brush)GetValue(FillProperty); set => SetValue(FillProperty, value); }
        public Brush Stroke { get => (Brush)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }
    }

    public class Path : Shape
    {
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(Geometry), typeof(Path));
        public Geometry Data { get => (Geometry)GetValue(DataProperty); set => SetValue(DataProperty, value); }
    }

    public class Ellipse : Shape { }
    public class Rectangle : Shape { }

    public class Track : FrameworkElement
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(float), typeof(Track));
        public float Value { get => (float)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
    }

    /// <summary>A popup: its Child is part of the element tree whether open or not.</summary>
    [ContentProperty("Child")]
    public class Popup : FrameworkElement
    {
        public static readonly DependencyProperty ChildProperty = DependencyProperty.Register("Child", typeof(UIElement), typeof(Popup), new PropertyMetadata(null, Decorator.ReparentChanged));
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(Popup));
        public UIElement Child { get => (UIElement)GetValue(ChildProperty); set => SetValue(ChildProperty, value); }
        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
        internal override IEnumerable<Visual> ChildVisuals { get { if (Child != null) yield return Child; } }
    }
}
