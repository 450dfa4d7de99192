/*
 * Runs drag-and-drop on a Noesis canvas. A StartDrag overload shows the Floating border at the
 * pointer, captures mouse and touch on it, and raises OnDragStart. While capture is held, move
 * events reposition the border and raise OnDrag. The up event releases capture, hides the border
 * and raises OnDragDrop with a position function, so listeners can resolve the drop point against
 * any element. Separately, handlers register the data types they accept, and HasRegisteredType
 * checks against the union of all registrations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Noesis;

public class DragDropManager : Singleton<DragDropManager>
{
  private NoesisView _panel;
  private Canvas _canvas;
  private Border _floating;
  private MouseEventArgs _lastMouseArgs;
  private TouchEventArgs _lastTouchArgs;
  /// <summary>
  /// Payload of the current drag, handed to every drag event. It is not cleared after a drop.
  /// </summary>
  private object _dragDropData;
  /// <summary>
  /// Set only when CaptureTouch succeeded, so the release step knows whether touch handlers were
  /// attached. Mouse capture is checked through IsMouseCaptured instead.
  /// </summary>
  private bool _isTouchCaptured;
  private const float _defaultFloatWidth = 60;
  private const float _defaultFloatHeight = 60;

  public event Action<object> OnDragStart;
  public event Action<object, Func<UIElement, Point>> OnDrag;
  public event Action<object, Func<UIElement, Point>> OnDragDrop;

  void Start()
  {
    // Needs a NoesisView on this GameObject whose content names a Canvas and a Floating border.
    // StartDrag also looks up Path and ContentControl through that border.
    _panel = GetComponent<NoesisView>();
    _canvas = _panel.Content.FindName("Canvas") as Canvas;
    _floating = _panel.Content.FindName("Floating") as Border;
    // This handler stores the latest preview move arguments, so StartDrag can place the box where
    // the pointer last was.
    _canvas.PreviewMouseMove += OnMouseDown;
    _canvas.PreviewTouchDown += OnTouchDown;
  }

  /// <summary>
  /// Icon variant: shows the geometry in Path, hides ContentControl and uses a fixed 60x60 box
  /// centred on the pointer. If getPosition is given, it alone decides the position. Otherwise
  /// touch wins over mouse when both were recorded. With neither, the box centres on (0,0). For a
  /// pointer at (100,100), the left and top edges land at 70.
  /// </summary>
  public void StartDrag(object data, Brush backgroundBrush, Brush iconAndBorderBrush, Noesis.Geometry geometry, Func<UIElement, Point> getPosition = null)
  {
    var path = _floating.FindName("Path") as Path;
    path.Visibility = Visibility.Visible;
    path.Data = geometry;
    path.Fill = iconAndBorderBrush;
    var element = _floating.FindName("ContentControl") as ContentControl;
    element.Visibility = Visibility.Hidden;
    _floating.Visibility = Visibility.Visible;
    _floating.Background = backgroundBrush;
    _floating.BorderBrush = iconAndBorderBrush;
    _floating.Width = _defaultFloatWidth;
    _floating.Height = _defaultFloatHeight;
    _dragDropData = data;
    Point position = new Point(0, 0);
    if (getPosition == null)
    {
      if (_lastMouseArgs != null)
      {
        position = _lastMouseArgs.GetPosition(_canvas);
      }

      if (_lastTouchArgs != null)
      {
        position = _lastTouchArgs.GetTouchPoint(_canvas);
      }
    }
    else
    {
      position = getPosition(_canvas);
    }

    position.X -= _defaultFloatWidth / 2;
    position.Y -= _defaultFloatHeight / 2;

    Canvas.SetLeft(_floating, position.X);
    Canvas.SetTop(_floating, position.Y);

    captureMouseAndTouch();

    if (OnDragStart != null)
    {
      OnDragStart(_dragDropData);
    }
  }

  public void StartDrag(object data, Brush brush, Brush borderBrush)
  {
    StartDrag(data, brush, borderBrush, _defaultFloatWidth, _defaultFloatHeight);
  }

  /// <summary>
  /// Content variant: puts the data itself into ContentControl. The two offsets combine so the
  /// box's left edge and bottom edge meet at the pointer. For 60x60 at (100,100), X goes to 130 and
  /// then 100, and Y goes to 70 and then 40.
  /// </summary>
  public void StartDrag(object data, Brush brush, Brush borderBrush, float boxHeight, float boxWidth)
  {
    var path = _floating.FindName("Path") as Path;
    path.Visibility = Visibility.Collapsed;

    var element = _floating.FindName("ContentControl") as ContentControl;
    element.Visibility = Visibility.Visible;
    element.Content = data;
    _floating.Visibility = Visibility.Visible;
    _floating.Background = brush;
    _floating.BorderBrush = borderBrush;
    _floating.Width = boxWidth;
    _floating.Height = boxHeight;
    _dragDropData = data;
    Point position = new Point(0, 0);
    if (_lastMouseArgs != null)
    {
      position = _lastMouseArgs.GetPosition(_canvas);
    }

    if (_lastTouchArgs != null)
    {
      position = _lastTouchArgs.GetTouchPoint(_canvas);
    }

    position.X += boxWidth * 0.5f;
    position.Y -= boxHeight * 0.5f;

    Canvas.SetLeft(_floating, position.X - boxWidth / 2);
    Canvas.SetTop(_floating, position.Y - boxHeight / 2);

    captureMouseAndTouch();

    if (OnDragStart != null)
    {
      OnDragStart(_dragDropData);
    }
  }

  public void StartDrag(object data, Brush brush)
  {
    // Defaults the border to opaque white.
    StartDrag(data, brush, new SolidColorBrush(Color.FromRgb(255, 255, 255)));
  }

  /// <summary>
  /// Also refreshes _lastMouseArgs, so a StartDrag during capture uses the newest mouse point. The
  /// box is re-centred using the default 60x60 size.
  /// </summary>
  private void floatingDrag(object sender, MouseEventArgs e)
  {
    _lastMouseArgs = e;
    var position = e.GetPosition(_canvas);

    Canvas.SetLeft(_floating, position.X - _defaultFloatWidth / 2);
    Canvas.SetTop(_floating, position.Y - _defaultFloatHeight / 2);

    if (OnDrag != null)
    {
      OnDrag(_dragDropData, e.GetPosition);
    }
  }

  private void floatingDrop(object sender, MouseButtonEventArgs args)
  {
    // Capture is released and the border hidden before listeners run. A listener that calls
    // StartDrag again therefore gets a border that is already free.
    releaseTouchAndMouseForFloating();
    _floating.Visibility = Visibility.Collapsed;
    if (OnDragDrop != null)
    {
      OnDragDrop(_dragDropData, args.GetPosition);
    }

    // Cleared so the next drag does not reuse this gesture's point. The touch path clears
    // _lastTouchArgs the same way.
    _lastMouseArgs = null;
  }

  /// <summary>
  /// Unlike the mouse path, the border's top-left corner follows the finger without centring, and
  /// _lastTouchArgs is not updated here.
  /// </summary>
  private void touchFloatingDrag(object sender, TouchEventArgs e)
  {
    var position = e.GetTouchPoint(_canvas);

    Canvas.SetLeft( _floating, position.X);
    Canvas.SetTop(_floating, position.Y);

    if (OnDrag != null)
    {
      OnDrag(_dragDropData, e.GetTouchPoint);
    }
  }

  private void touchFloatingDrop(object sender, TouchEventArgs args)
  {
    releaseTouchAndMouseForFloating();
    _floating.Visibility = Visibility.Collapsed;
    if (OnDragDrop != null)
    {
      OnDragDrop(_dragDropData, args.GetTouchPoint);
    }

    _lastTouchArgs = null;
  }

  private void OnMouseDown(object sender, MouseEventArgs args)
  {
    _lastMouseArgs = args;
  }

  private void OnTouchDown(object sender, TouchEventArgs args)
  {
    _lastTouchArgs = args;
  }

  public void RegisterType(object handler, Type type)
  {
    // Each handler keeps its own set, so a type registered by two handlers stays registered until
    // both unregister it. Registering the same type twice from one handler collapses in the
    // HashSet.
    if (!_handlers.ContainsKey(handler))
    {
      _handlers.Add(handler, new HashSet<Type>() { type });
    }
    else
    {
      _handlers[handler].Add(type);
    }

    updateRegisteredTypes();
  }

  public void UnregisterType(object handler, Type type)
  {
    // Unknown handlers are ignored. A handler whose set becomes empty stays as a key but adds
    // nothing to the union.
    if (_handlers.ContainsKey(handler))
    {
      _handlers[handler].Remove(type);
    }

    updateRegisteredTypes();
  }

  public bool HasRegisteredType(Type type)
  {
    return _registeredType.Contains(type);
  }

  private void updateRegisteredTypes()
  {
    // Rebuilt from scratch on every change, so HasRegisteredType is a single hash lookup.
    _registeredType = new HashSet<Type>(_handlers.SelectMany(x => x.Value));
  }

  private void captureMouseAndTouch()
  {
    // Handlers are attached only if capture succeeds, so floatingDrag and floatingDrop receive
    // events only during a captured drag.
    if (_floating.CaptureMouse())
    {
      _floating.MouseMove += new MouseEventHandler(floatingDrag);
      _floating.MouseUp += new MouseButtonEventHandler(floatingDrop);
    }

    if (_floating.CaptureTouch(0ul))
    {
      _isTouchCaptured = true;
      _floating.TouchMove += new TouchEventHandler(touchFloatingDrag);
      _floating.TouchUp += new TouchEventHandler(touchFloatingDrop);
    }
  }

  private void releaseTouchAndMouseForFloating()
  {
    if (_floating.IsMouseCaptured)
    {
      _floating.ReleaseMouseCapture();
      // A newly constructed delegate removes the earlier one, because delegates compare equal by
      // target and method.
      _floating.MouseMove -= new MouseEventHandler(floatingDrag);
      _floating.MouseUp -= new MouseButtonEventHandler(floatingDrop);
    }

    if (_isTouchCaptured)
    {
      _isTouchCaptured = false;
      _floating.ReleaseAllTouchCaptures();
      _floating.TouchMove -= new TouchEventHandler(touchFloatingDrag);
      _floating.TouchUp -= new TouchEventHandler(touchFloatingDrop);
    }
  }

  private Dictionary<object, HashSet<Type>> _handlers = new Dictionary<object, HashSet<Type>>();
  private HashSet<Type> _registeredType = new HashSet<Type>();
}
