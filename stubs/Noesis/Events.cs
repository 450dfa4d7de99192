// Stand-in for NoesisGUI (the UI library is not available here): routed events and their arguments.
// Events are plain CLR events stored per element; RaiseEvent routes them (bubble/tunnel/direct) over the element tree.
using System.Collections;

namespace Noesis
{
    public class EventArgs : System.EventArgs
    {
        public static new readonly EventArgs Empty = new EventArgs();
    }

    public delegate void EventHandler(object sender, EventArgs e);

    public enum RoutingStrategy { Tunnel, Bubble, Direct }

    public sealed class RoutedEvent
    {
        public RoutedEvent(string name, RoutingStrategy routingStrategy)
        {
            Name = name;
            RoutingStrategy = routingStrategy;
        }

        public string Name { get; }
        public RoutingStrategy RoutingStrategy { get; }
        public override string ToString() => Name;
    }

    public class RoutedEventArgs : EventArgs
    {
        public RoutedEventArgs() { }
        public RoutedEventArgs(RoutedEvent routedEvent) { RoutedEvent = routedEvent; }
        public RoutedEventArgs(RoutedEvent routedEvent, object source) { RoutedEvent = routedEvent; Source = source; OriginalSource = source; }

        public RoutedEvent RoutedEvent { get; set; }
        public bool Handled { get; set; }
        public object Source { get; set; }
        public object OriginalSource { get; set; }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public enum MouseButtonState { Released, Pressed }

    /// <summary>
    /// Only Enter is defined here; the library's Key lists the whole keyboard.
    /// </summary>
    public enum Key { Enter }

    /// <summary>Mouse input at a position in root (screen) coordinates; GetPosition translates it by the element's offsets.</summary>
    public class MouseEventArgs : RoutedEventArgs
    {
        public MouseEventArgs(RoutedEvent routedEvent, Point position) : base(routedEvent) { Position = position; }

        public Point Position { get; set; }
        public MouseButtonState LeftButton { get; set; }
        public Point GetPosition(UIElement relativeTo) => relativeTo == null ? Position : relativeTo.PointFromScreen(Position);
    }

    public class MouseButtonEventArgs : MouseEventArgs
    {
        public MouseButtonEventArgs(RoutedEvent routedEvent, Point position) : base(routedEvent, position) { }
    }

    public class MouseWheelEventArgs : MouseEventArgs
    {
        public MouseWheelEventArgs(RoutedEvent routedEvent, Point position, int delta) : base(routedEvent, position) { Delta = delta; }
        public int Delta { get; set; }
    }

    /// <summary>Touch input at a position in root (screen) coordinates; GetTouchPoint translates it by the element's offsets.</summary>
    public class TouchEventArgs : RoutedEventArgs
    {
        public TouchEventArgs(RoutedEvent routedEvent, Point position) : base(routedEvent) { Position = position; }

        public Point Position { get; set; }
        public Point GetTouchPoint(UIElement relativeTo) => relativeTo == null ? Position : relativeTo.PointFromScreen(Position);
    }

    public class KeyEventArgs : RoutedEventArgs
    {
        public KeyEventArgs(RoutedEvent routedEvent, Key key) : base(routedEvent) { Key = key; }
        public Key Key { get; set; }
    }

    public class TextChangedEventArgs : RoutedEventArgs
    {
        public TextChangedEventArgs(RoutedEvent routedEvent) : base(routedEvent) { }
    }

    public class SizeChangedEventArgs : RoutedEventArgs
    {
        public SizeChangedEventArgs(RoutedEvent routedEvent, Size newSize) : base(routedEvent) { NewSize = newSize; }

        public Size NewSize { get; }
    }

    public class ScrollChangedEventArgs : RoutedEventArgs
    {
        public ScrollChangedEventArgs(RoutedEvent routedEvent) : base(routedEvent) { }
        public float VerticalOffset { get; set; }
    }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(RoutedEvent routedEvent, IList removedItems, IList addedItems) : base(routedEvent)
        {
            RemovedItems = removedItems;
            AddedItems = addedItems;
        }

        public IList AddedItems { get; }
        public IList RemovedItems { get; }
    }

    public class RoutedPropertyChangedEventArgs<T> : RoutedEventArgs
    {
        public RoutedPropertyChangedEventArgs(T newValue, RoutedEvent routedEvent) : base(routedEvent) { NewValue = newValue; }

        public T NewValue { get; }
    }

    public delegate void MouseEventHandler(object sender, MouseEventArgs e);
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
    public delegate void MouseWheelEventHandler(object sender, MouseWheelEventArgs e);
    public delegate void TouchEventHandler(object sender, TouchEventArgs e);
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);
    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);
    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);
    public delegate void ScrollChangedEventHandler(object sender, ScrollChangedEventArgs e);
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
    public delegate void RoutedPropertyChangedEventHandler<T>(object sender, RoutedPropertyChangedEventArgs<T> e);
}
