// Stand-in for NoesisGUI (the UI library is not available here): Visual, UIElement and FrameworkElement.
// One element tree (logical = visual), DataContext inherited down it, Loaded/Unloaded when joining/leaving a loaded
// tree, routed events raised with RaiseEvent. No layout: an element's offset in its parent is Margin + Canvas.Left/Top,
// ActualWidth/ActualHeight are Width/Height (0 when unset).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Noesis
{
    public class Visual : DependencyObject
    {
        internal Visual ParentVisual;
        internal bool LoadedFlag;

        internal override DependencyObject InheritanceParent => ParentVisual;
        internal virtual IEnumerable<Visual> ChildVisuals => Enumerable.Empty<Visual>();
        internal virtual Vector OffsetInParent => new Vector();

        internal Vector OffsetFromRoot
        {
            get
            {
                var v = new Vector();
                for (var e = this; e != null; e = e.ParentVisual) v += e.OffsetInParent;
                return v;
            }
        }

        /// <summary>
        /// Only the Margin and Canvas.Left/Top offsets of the element and its ancestors are
        /// subtracted here. RenderTransform, layout and the window's position are ignored, whereas
        /// the library maps the point through the element's full transform to the screen.
        /// </summary>
        public Point PointFromScreen(Point point) => point - OffsetFromRoot;

        internal void AttachChild(object child)
        {
            if (child is Visual v && v != this) v.SetParent(this);
        }

        internal void DetachChild(object child)
        {
            if (child is Visual v && v.ParentVisual == this) v.SetParent(null);
        }

        private void SetParent(Visual parent)
        {
            bool wasLoaded = LoadedFlag;
            ParentVisual = parent;
            if (parent != null && this is FrameworkElement fe && !fe.IsInitialized) fe.RaiseInitialized();
            bool loaded = parent != null && parent.LoadedFlag;
            if (loaded && !wasLoaded) LoadTree();
            else if (!loaded && wasLoaded) UnloadTree();
        }

        internal void LoadTree()
        {
            LoadedFlag = true;
            OnLoadedInternal();
            foreach (var child in ChildVisuals.ToList())
            {
                if (child.ParentVisual == this && !child.LoadedFlag) child.LoadTree();
            }
        }

        internal void UnloadTree()
        {
            LoadedFlag = false;
            OnUnloadedInternal();
            foreach (var child in ChildVisuals.ToList())
            {
                if (child.ParentVisual == this && child.LoadedFlag) child.UnloadTree();
            }
        }

        internal virtual void OnLoadedInternal() { }
        internal virtual void OnUnloadedInternal() { }
    }

    public class UIElement : Visual
    {
        private static UIElement _mouseCaptured;
        private readonly HashSet<ulong> _touchCaptures = new HashSet<ulong>();
        private Dictionary<RoutedEvent, List<Delegate>> _handlers;

        public static readonly DependencyProperty VisibilityProperty = DependencyProperty.Register("Visibility", typeof(Visibility), typeof(UIElement));
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register("IsEnabled", typeof(bool), typeof(UIElement), new PropertyMetadata(true));
        public static readonly DependencyProperty IsHitTestVisibleProperty = DependencyProperty.Register("IsHitTestVisible", typeof(bool), typeof(UIElement), new PropertyMetadata(true));
        public static readonly DependencyProperty RenderTransformProperty = DependencyProperty.Register("RenderTransform", typeof(Transform), typeof(UIElement));
        public static readonly DependencyProperty ClipProperty = DependencyProperty.Register("Clip", typeof(Geometry), typeof(UIElement));

        public Visibility Visibility { get => (Visibility)GetValue(VisibilityProperty); set => SetValue(VisibilityProperty, value); }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public bool IsHitTestVisible { get => (bool)GetValue(IsHitTestVisibleProperty); set => SetValue(IsHitTestVisibleProperty, value); }
        public Transform RenderTransform { get => (Transform)GetValue(RenderTransformProperty); set => SetValue(RenderTransformProperty, value); }
        public Geometry Clip { get => (Geometry)GetValue(ClipProperty); set => SetValue(ClipProperty, value); }
        /// <summary>
        /// In this stub a Visible element with no parent counts as visible. In WPF-style libraries
        /// IsVisible stays false until the element is part of a tree connected to a rendered root.
        /// </summary>
        public bool IsVisible => Visibility == Visibility.Visible && (ParentVisual as UIElement)?.IsVisible != false;

        // Focus and capture: only remembered (no input system here).
        public bool Focus() => true;
        public bool IsMouseCaptured => _mouseCaptured == this;
        /// <summary>
        /// Capture here is only a static field, so no GotMouseCapture or LostMouseCapture events
        /// are raised when it moves from one element to another, unlike the library.
        /// </summary>
        public bool CaptureMouse() { _mouseCaptured = this; return true; }
        public void ReleaseMouseCapture() { if (_mouseCaptured == this) _mouseCaptured = null; }
        public bool CaptureTouch(ulong touchDevice) => _touchCaptures.Add(touchDevice) || true;
        public bool ReleaseTouchCapture(ulong touchDevice) => _touchCaptures.Remove(touchDevice);
        public void ReleaseAllTouchCaptures() => _touchCaptures.Clear();

        public static readonly RoutedEvent MouseDownEvent = Bubble("MouseDown");
        public static readonly RoutedEvent MouseUpEvent = Bubble("MouseUp");
        public static readonly RoutedEvent MouseMoveEvent = Bubble("MouseMove");
        public static readonly RoutedEvent PreviewMouseDownEvent = Tunnel("PreviewMouseDown");
        public static readonly RoutedEvent PreviewMouseMoveEvent = Tunnel("PreviewMouseMove");
        public static readonly RoutedEvent PreviewMouseWheelEvent = Tunnel("PreviewMouseWheel");
        public static readonly RoutedEvent TouchDownEvent = Bubble("TouchDown");
        public static readonly RoutedEvent TouchUpEvent = Bubble("TouchUp");
        public static readonly RoutedEvent TouchMoveEvent = Bubble("TouchMove");
        public static readonly RoutedEvent PreviewTouchDownEvent = Tunnel("PreviewTouchDown");
        public static readonly RoutedEvent KeyDownEvent = Bubble("KeyDown");
        public static readonly RoutedEvent KeyUpEvent = Bubble("KeyUp");

        public event MouseButtonEventHandler MouseDown { add => AddHandler(MouseDownEvent, value); remove => RemoveHandler(MouseDownEvent, value); }
        public event MouseButtonEventHandler MouseUp { add => AddHandler(MouseUpEvent, value); remove => RemoveHandler(MouseUpEvent, value); }
        public event MouseEventHandler MouseMove { add => AddHandler(MouseMoveEvent, value); remove => RemoveHandler(MouseMoveEvent, value); }
        public event MouseButtonEventHandler PreviewMouseDown { add => AddHandler(PreviewMouseDownEvent, value); remove => RemoveHandler(PreviewMouseDownEvent, value); }
        public event MouseEventHandler PreviewMouseMove { add => AddHandler(PreviewMouseMoveEvent, value); remove => RemoveHandler(PreviewMouseMoveEvent, value); }
        public event MouseWheelEventHandler PreviewMouseWheel { add => AddHandler(PreviewMouseWheelEvent, value); remove => RemoveHandler(PreviewMouseWheelEvent, value); }
        public event TouchEventHandler TouchDown { add => AddHandler(TouchDownEvent, value); remove => RemoveHandler(TouchDownEvent, value); }
        public event TouchEventHandler TouchUp { add => AddHandler(TouchUpEvent, value); remove => RemoveHandler(TouchUpEvent, value); }
        public event TouchEventHandler TouchMove { add => AddHandler(TouchMoveEvent, value); remove => RemoveHandler(TouchMoveEvent, value); }
        public event TouchEventHandler PreviewTouchDown { add => AddHandler(PreviewTouchDownEvent, value); remove => RemoveHandler(PreviewTouchDownEvent, value); }
        public event KeyEventHandler KeyDown { add => AddHandler(KeyDownEvent, value); remove => RemoveHandler(KeyDownEvent, value); }
        public event KeyEventHandler KeyUp { add => AddHandler(KeyUpEvent, value); remove => RemoveHandler(KeyUpEvent, value); }

        internal static RoutedEvent Bubble(string name) => new RoutedEvent(name, RoutingStrategy.Bubble);
        internal static RoutedEvent Tunnel(string name) => new RoutedEvent(name, RoutingStrategy.Tunnel);
        internal static RoutedEvent Direct(string name) => new RoutedEvent(name, RoutingStrategy.Direct);

        public void AddHandler(RoutedEvent routedEvent, Delegate handler)
        {
            if (handler == null) return;
            if (_handlers == null) _handlers = new Dictionary<RoutedEvent, List<Delegate>>();
            if (!_handlers.TryGetValue(routedEvent, out var list)) _handlers[routedEvent] = list = new List<Delegate>();
            list.Add(handler);
        }

        public void RemoveHandler(RoutedEvent routedEvent, Delegate handler)
        {
            if (_handlers != null && _handlers.TryGetValue(routedEvent, out var list))
            {
                int i = list.LastIndexOf(handler);
                if (i >= 0) list.RemoveAt(i);
            }
        }

        /// <summary>Raises a routed event: Direct on this element, Bubble from it up to the root, Tunnel from the root down to it.</summary>
        public void RaiseEvent(RoutedEventArgs e)
        {
            if (e.Source == null) e.Source = this;
            if (e.OriginalSource == null) e.OriginalSource = this;
            var route = new List<UIElement> { this };
            if (e.RoutedEvent.RoutingStrategy != RoutingStrategy.Direct)
            {
                for (var p = ParentVisual; p != null; p = p.ParentVisual) if (p is UIElement u) route.Add(u);
                if (e.RoutedEvent.RoutingStrategy == RoutingStrategy.Tunnel) route.Reverse();
            }
            foreach (var element in route)
            {
                if (element._handlers == null || !element._handlers.TryGetValue(e.RoutedEvent, out var list)) continue;
                foreach (var handler in list.ToList())
                {
                    if (e.Handled) return;
                    Invoke(handler, element, e);
                }
            }
        }

        internal static void Invoke(Delegate handler, object sender, object args)
        {
            try
            {
                handler.DynamicInvoke(sender, args);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
        }
    }

    public class FrameworkElement : UIElement
    {
        private ResourceDictionary _resources;
        internal Dictionary<string, object> NameScope;
        private Size _lastSize;

        public static readonly DependencyProperty DataContextProperty = DependencyProperty.Register("DataContext", typeof(object), typeof(FrameworkElement),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
        public static readonly DependencyProperty TagProperty = DependencyProperty.Register("Tag", typeof(object), typeof(FrameworkElement));
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(float), typeof(FrameworkElement), new PropertyMetadata(float.NaN, SizePropertyChanged));
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof(float), typeof(FrameworkElement), new PropertyMetadata(float.NaN, SizePropertyChanged));
        public static readonly DependencyProperty MarginProperty = DependencyProperty.Register("Margin", typeof(Thickness), typeof(FrameworkElement));
        public static readonly DependencyProperty HorizontalAlignmentProperty = DependencyProperty.Register("HorizontalAlignment", typeof(HorizontalAlignment), typeof(FrameworkElement), new PropertyMetadata(HorizontalAlignment.Stretch));
        public static readonly DependencyProperty StyleProperty = DependencyProperty.Register("Style", typeof(Style), typeof(FrameworkElement), new PropertyMetadata(null, StylePropertyChanged));
        public static readonly DependencyProperty DefaultStyleKeyProperty = DependencyProperty.Register("DefaultStyleKey", typeof(object), typeof(FrameworkElement));
        public static readonly DependencyProperty ContextMenuProperty = DependencyProperty.Register("ContextMenu", typeof(ContextMenu), typeof(FrameworkElement));

        public static readonly RoutedEvent LoadedEvent = Direct("Loaded");
        public static readonly RoutedEvent UnloadedEvent = Direct("Unloaded");
        public static readonly RoutedEvent SizeChangedEvent = Direct("SizeChanged");

        public event RoutedEventHandler Loaded { add => AddHandler(LoadedEvent, value); remove => RemoveHandler(LoadedEvent, value); }
        public event RoutedEventHandler Unloaded { add => AddHandler(UnloadedEvent, value); remove => RemoveHandler(UnloadedEvent, value); }
        public event SizeChangedEventHandler SizeChanged { add => AddHandler(SizeChangedEvent, value); remove => RemoveHandler(SizeChangedEvent, value); }
        public event EventHandler Initialized;

        public string Name { get; set; }
        public object DataContext { get => GetValue(DataContextProperty); set => SetValue(DataContextProperty, value); }
        public object Tag { get => GetValue(TagProperty); set => SetValue(TagProperty, value); }
        public float Width { get => (float)GetValue(WidthProperty); set => SetValue(WidthProperty, value); }
        public float Height { get => (float)GetValue(HeightProperty); set => SetValue(HeightProperty, value); }
        /// <summary>
        /// Without layout this is just Width, or 0 when unset. In the library ActualWidth is the
        /// arranged size, so there a Stretch element with no Width still gets its parent's width.
        /// </summary>
        public float ActualWidth => float.IsNaN(Width) ? 0 : Width;
        public float ActualHeight => float.IsNaN(Height) ? 0 : Height;
        public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }
        public HorizontalAlignment HorizontalAlignment { get => (HorizontalAlignment)GetValue(HorizontalAlignmentProperty); set => SetValue(HorizontalAlignmentProperty, value); }
        public Style Style { get => (Style)GetValue(StyleProperty); set => SetValue(StyleProperty, value); }
        public ContextMenu ContextMenu { get => (ContextMenu)GetValue(ContextMenuProperty); set => SetValue(ContextMenuProperty, value); }
        protected internal object DefaultStyleKey { get => GetValue(DefaultStyleKeyProperty); set => SetValue(DefaultStyleKeyProperty, value); }

        public bool IsLoaded => LoadedFlag;
        public bool IsInitialized { get; private set; }

        internal ResourceDictionary ResourcesIfCreated => _resources;

        public ResourceDictionary Resources
        {
            get => _resources ?? (_resources = new ResourceDictionary());
            set => _resources = value;
        }

        /// <summary>
        /// Canvas.Left/Top count here under any parent, not only a Canvas, and alignment and panels
        /// never position the element, unlike the library's layout.
        /// </summary>
        internal override Vector OffsetInParent
        {
            get
            {
                var left = Canvas.GetLeft(this);
                var top = Canvas.GetTop(this);
                return new Vector(Margin.Left + (float.IsNaN(left) ? 0 : left), Margin.Top + (float.IsNaN(top) ? 0 : top));
            }
        }

        /// <summary>Finds an element by x:Name in the name scope this element belongs to (the XAML it was loaded from).</summary>
        public object FindName(string name)
        {
            for (Visual e = this; e != null; e = e.ParentVisual)
            {
                if (e is FrameworkElement fe && fe.NameScope != null)
                {
                    return fe.NameScope.TryGetValue(name, out var found) ? found : null;
                }
            }
            return null;
        }

        public object FindResource(object resourceKey)
            => TryFindResource(resourceKey) ?? throw new InvalidOperationException("Resource '" + resourceKey + "' not found");

        public object TryFindResource(object resourceKey)
        {
            for (Visual e = this; e != null; e = e.ParentVisual)
            {
                if (e is FrameworkElement fe && fe._resources != null && fe._resources.TryGetValue(resourceKey, out var value)) return value;
            }
            object app = null;
            NoesisApp.Application.Current?.Resources.TryGetValue(resourceKey, out app);
            return app;
        }

        internal void RaiseInitialized()
        {
            IsInitialized = true;
            Initialized?.Invoke(this, EventArgs.Empty);
        }

        internal override void OnLoadedInternal()
        {
            // The implicit style is looked up only when the element joins a loaded tree, and it is
            // then stored as the element's local Style value, which the library's implicit styles
            // are not.
            if (Style == null && TryFindResource(DefaultStyleKey ?? GetType()) is Style style) Style = style;
            ApplyTemplateOnLoad();
            RaiseEvent(new RoutedEventArgs(LoadedEvent, this));
        }

        internal override void OnUnloadedInternal() => RaiseEvent(new RoutedEventArgs(UnloadedEvent, this));

        internal virtual void ApplyTemplateOnLoad() { }

        /// <summary>
        /// SizeChanged fires at once when Width or Height is set, and only then. The library raises
        /// it after a layout pass, for any change of the arranged size.
        /// </summary>
        private static void SizePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var fe = (FrameworkElement)d;
            var size = new Size(fe.ActualWidth, fe.ActualHeight);
            if (fe._lastSize.Width == size.Width && fe._lastSize.Height == size.Height) return;
            fe._lastSize = size;
            fe.RaiseEvent(new SizeChangedEventArgs(SizeChangedEvent, size));
        }

        private static void StylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => (e.NewValue as Style)?.ApplyTo(d);
    }
}
