/*
 * Turns mouse-button presses into press and swipe events. Update dispatches OnPress(true) once the
 * button has been held for minPressStartTime and OnPress(false) on release. On release it also
 * dispatches a swipe whose vector is the drag in screen pixels divided by the frame time.
 * GetTouchType classifies that vector as a click, double click or one of four swipe directions. It
 * reads shared static state (_inputGap, _prevDirection) that Update and SimulateInput both set.
 */
using UnityEngine;

/// <summary>
/// Dispatch hands its argument array to the subscribed handlers and does nothing when none is
/// attached.
/// </summary>
public class MyEventDispatcher
{
    public event EventHandler AddListener;

    public void Dispatch(params object[] args)
    {
        if (AddListener != null)
        {
            AddListener(args);
        }
    }
}

public class TouchController : MonoBehaviour
{

    public static bool doubleClickEnabled = false;
    private bool _directionChosen = false;
    private static Vector2 _direction;
    private static Vector2 _prevDirection;
    private Touch _touch;
    private Vector2 startPos = Vector2.zero;
    private Vector2 _v2 = Vector2.zero;
    private float _pressTime = 0f;
    private bool _press = false;
    private bool _pressDispatched = false;
    /// <summary>
    /// Static, so the double-tap gap is measured across every TouchController instance.
    /// </summary>
    private static float _lastInputTime = 0f;
    private static float _inputGap = 0f;

    public MyEventDispatcher OnSwipe = new MyEventDispatcher();
    public MyEventDispatcher OnPress = new MyEventDispatcher();

    public static float minClickDist = 600f;
    public static float minTimeDoubleTap = 0.4f;
    public static float minPressStartTime = 0.2f;

    void Awake()
    {
        _lastInputTime = Time.timeSinceLevelLoad;
        _direction = Vector2.zero;
        _press = _pressDispatched = false;
    }



    void Update()
    {

        if (_press && !_pressDispatched)
        {
            // Counts TimeManager time since the press; the press event fires once per press
            // because _pressDispatched is set before dispatch.
            _pressTime += TimeManager.deltaTime;
            if (_pressTime >= minPressStartTime)
            {
                _pressDispatched = true;
                OnPress.Dispatch(true);
            }
        }

        if (Input.GetMouseButtonDown(0))
        {
            startPos = Input.mousePosition;
            _directionChosen = false;
            _pressDispatched = false;
            _press = true;
            _pressTime = 0;
        }
        else
        {
            if (Input.GetMouseButtonUp(0))
            {
                _press = false;
                // The time since the last input, which GetTouchType compares against
                // minTimeDoubleTap; _lastInputTime stays a timestamp.
                _inputGap = Time.timeSinceLevelLoad - _lastInputTime;
                _lastInputTime = Time.timeSinceLevelLoad;
                _v2 = Input.mousePosition;
                _direction = _v2 - startPos;
                _directionChosen = true;
                OnPress.Dispatch(false);
            }
        }

        if (_directionChosen)
        {

            if (TimeManager.deltaTime == 0)
            {
                // Falls back to the previous frame's delta when the current one is zero, to avoid
                // dividing by a zero delta.
                _direction /= TimeManager.prevDeltaTime;
            }
            else
            {
                // A 30-pixel drag over a 0.016 s frame becomes 1875, above the default
                // minClickDist of 600, so it counts as a swipe.
                _direction /= TimeManager.deltaTime;
            }

            OnSwipe.Dispatch(_direction, GetTouchType(_direction), false);
            // GetTouchType has read the previous gesture; this one becomes the previous before
            // both vectors are cleared, so the next release starts from zero. The swipe is
            // dispatched once only.
            _prevDirection = _direction;
            _direction = startPos = Vector2.zero;
            _directionChosen = false;
        }



    }


    public Vector2 direction
    {
        get
        {
            return _direction;
        }
    }


    public void SimulateInput(eTouchType touchType)
    {
        _inputGap = Time.timeSinceLevelLoad - _lastInputTime;
        _lastInputTime = Time.timeSinceLevelLoad;

        switch (touchType)
        {
            case eTouchType.USER_CLICK:
                _direction = Vector2.zero;
                break;

            case eTouchType.USER_SWIPE_UP:
                // These magnitudes sit far above the default minClickDist, so GetTouchType reads
                // them as swipes.
                _direction.Set(0, 10000000);
                break;

            case eTouchType.USER_SWIPE_DOWN:
                _direction.Set(0, -1000000);
                break;

            case eTouchType.USER_SWIPE_LEFT:
                _direction.Set(-10000000, 0);
                break;

            case eTouchType.USER_SWIPE_RIGHT:
                _direction.Set(10000000, 0);
                break;
        }

        OnSwipe.Dispatch(_direction, GetTouchType(_direction), true);
        _prevDirection = _direction;
    }

    /// <summary>
    /// Keeps only the dominant axis and scales it to unit length; a tie goes to the vertical axis,
    /// so (3, -3) becomes (0, -1), and a zero vector stays zero.
    /// </summary>
    public static Vector2 NormalizeSwipe(Vector2 vec)
    {
        if (Mathf.Abs(vec.x) > Mathf.Abs(vec.y))
        {
            vec.y = 0;
        }
        else if (Mathf.Abs(vec.x) <= Mathf.Abs(vec.y))
        {
            vec.x = 0;
        }

        vec.Normalize();
        return vec;
    }


    public static eTouchType GetTouchType(Vector2 vec)
    {
        return GetTouchType(vec, minClickDist);
    }

    public static eTouchType GetTouchType(Vector2 vec, float minClickMagnitude)
    {
        eTouchType t;
        // Vectors up to minClickMagnitude are clicks. A double click also needs
        // doubleClickEnabled, a gap since the previous input of at most minTimeDoubleTap, and a
        // previous vector that was itself click-sized.
        if (Mathf.Abs(vec.magnitude) <= minClickMagnitude)
        {
            if (doubleClickEnabled && _inputGap <= minTimeDoubleTap && Mathf.Abs(_prevDirection.magnitude) <= minClickMagnitude)
            {
                t = eTouchType.USER_DOUBLE_CLICK;
            }
            else
            {
                t = eTouchType.USER_CLICK;
            }
        }
        else if (Mathf.Abs(vec.x) >= Mathf.Abs(vec.y))
        {
            t = (vec.x < 0) ? eTouchType.USER_SWIPE_LEFT : eTouchType.USER_SWIPE_RIGHT;
        }
        else if (Mathf.Abs(vec.y) >= Mathf.Abs(vec.x))
        {
            t = (vec.y < 0) ? eTouchType.USER_SWIPE_DOWN : eTouchType.USER_SWIPE_UP;
        }
        else
        {
            t = eTouchType.USER_INVALID;
        }

        return t;
    }
}
