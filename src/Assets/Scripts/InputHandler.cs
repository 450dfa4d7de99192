/*
 * Turns each frame's raw Unity input into at most one touch event, one mouse event and one
 * keyboard event, together with drag and zoom values. Update clears everything first, so an event
 * lasts for exactly one frame and must be read after Update in that same frame. SetOn and the
 * three listen flags decide which sources are read. Drag and zoom values are shared between
 * sources, so a later source that sets them overwrites an earlier one.
 */
using UnityEngine;

//Liest pro Frame Touch, Maus und Tastatur und meldet daraus je ein Ereignis;
//die Logiken des Creators fragen diese Ereignisse in ihrem LateUpdate ab
public class InputHandler : Singleton<InputHandler>
{
    /// <summary>
    /// Starts off, so nothing is reported until SetOn(true) is called.
    /// </summary>
    private bool on;
    private bool listenToTouch = true, listenToMouse = true, listenToKeyboard = true;
    private TouchEvent touchEvent;
    private MouseEvent mouseEvent;
    private KeyboardEvent keyboardEvent;
    private Vector2 dragDistance, mouseMoveDistance;
    private float zoomValue, letzteFingerDistanz;
    private Vector3 letzteMausPosition;

    private void Update()
    {
        touchEvent = TouchEvent.NOTHING;
        mouseEvent = MouseEvent.NOTHING;
        keyboardEvent = KeyboardEvent.NOTHING;
        dragDistance = Vector2.zero;
        zoomValue = 0;
        // Mouse movement is tracked even while input is off, so the first frame after switching on
        // does not jump from an old position.
        mouseMoveDistance = Input.mousePosition - letzteMausPosition;
        letzteMausPosition = Input.mousePosition;
        if (!on)
            return;
        if (listenToTouch)
            leseTouch();
        if (listenToMouse)
            leseMaus();
        if (listenToKeyboard)
            leseTastatur();
    }

    private void leseTouch()
    {
        // Exactly one finger gives a tap, drag or hold, and two fingers give a zoom; three or more
        // fingers report nothing.
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    // A tapCount of 2 is a double tap, 3 or more is a triple tap, and anything
                    // else is a single tap.
                    touchEvent = touch.tapCount == 2 ? TouchEvent.DOUBLE_TAP : touch.tapCount >= 3 ? TouchEvent.TRIPPLE_TAP : TouchEvent.TAP;
                    break;
                case TouchPhase.Moved:
                    touchEvent = TouchEvent.DRAG;
                    dragDistance = touch.deltaPosition;
                    break;
                case TouchPhase.Stationary:
                    touchEvent = TouchEvent.HOLD;
                    break;
                default:
                    // Ended and Canceled phases both count as a release.
                    touchEvent = TouchEvent.TAP_RELEASED;
                    break;
            }
        }
        else if (Input.touchCount == 2)
        {
            float distanz = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
            // On the frame a finger lands there is no previous distance yet, so only the distance
            // is stored and zoom starts the next frame. For example, a distance of 200 px and then
            // 230 px gives zoomValue 30.
            if (Input.GetTouch(0).phase != TouchPhase.Began && Input.GetTouch(1).phase != TouchPhase.Began)
            {
                touchEvent = TouchEvent.ZOOM;
                zoomValue = distanz - letzteFingerDistanz;
            }
            letzteFingerDistanz = distanz;
        }
    }

    private void leseMaus()
    {
        // Pressing and releasing take priority over holding, and scrolling counts only while the
        // button is not held.
        if (Input.GetMouseButtonDown(0))
            mouseEvent = MouseEvent.CLICK_STARTED;
        else if (Input.GetMouseButtonUp(0))
            mouseEvent = MouseEvent.CLICK_FINISHED;
        else if (Input.GetMouseButton(0))
        {
            mouseEvent = MouseEvent.DRAG;
            // Mouse drag uses the raw pointer movement in pixels.
            dragDistance = mouseMoveDistance;
        }
        else if (Input.mouseScrollDelta.y != 0)
        {
            mouseEvent = MouseEvent.ZOOM;
            zoomValue = Input.mouseScrollDelta.y;
        }
    }

    private void leseTastatur()
    {
        // The first key that matches wins, in this order. Space, H and F fire once per press, and
        // the rest repeat while held.
        if (Input.GetKeyDown(KeyCode.Space)) keyboardEvent = KeyboardEvent.PLAY;
        else if (Input.GetKeyDown(KeyCode.H)) keyboardEvent = KeyboardEvent.HIDE_GUI;
        else if (Input.GetKeyDown(KeyCode.F)) keyboardEvent = KeyboardEvent.FREE_FLY_MODE;
        else if (Input.GetKey(KeyCode.KeypadPlus) || Input.GetKey(KeyCode.KeypadMinus))
        {
            keyboardEvent = KeyboardEvent.ZOOM;
            // If plus and minus are both held, plus wins with a value of 1.
            zoomValue = Input.GetKey(KeyCode.KeypadPlus) ? 1f : -1f;
        }
        else if (Input.GetKey(KeyCode.LeftAlt) && mouseMoveDistance != Vector2.zero)
        {
            // Holding Alt while moving the mouse drags without a click.
            keyboardEvent = KeyboardEvent.DRAG;
            dragDistance = mouseMoveDistance;
        }
        else if (Input.GetKey(KeyCode.W)) keyboardEvent = KeyboardEvent.FORWARD;
        else if (Input.GetKey(KeyCode.S)) keyboardEvent = KeyboardEvent.BACKWARDS;
        else if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow)) keyboardEvent = KeyboardEvent.LEFT;
        else if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow)) keyboardEvent = KeyboardEvent.RIGHT;
        else if (Input.GetKey(KeyCode.E) || Input.GetKey(KeyCode.UpArrow)) keyboardEvent = KeyboardEvent.UP;
        else if (Input.GetKey(KeyCode.Q) || Input.GetKey(KeyCode.DownArrow)) keyboardEvent = KeyboardEvent.DOWN;
    }

    public TouchEvent GetCurrentTouchEvent() { return touchEvent; }
    public MouseEvent GetCurrentMouseEvent() { return mouseEvent; }
    public KeyboardEvent GetCurrentKeyboardEvent() { return keyboardEvent; }
    public Vector2 GetDragDistance() { return dragDistance; }
    public Vector2 GetMouseMoveDistance() { return mouseMoveDistance; }
    public float GetZoomValue() { return zoomValue; }

    public void SetOn(bool par) { on = par; }
    public void SetListenToTouch(bool par) { listenToTouch = par; }
    public void SetListenToMouse(bool par) { listenToMouse = par; }
    public void SetListenToKeyboard(bool par) { listenToKeyboard = par; }
}
