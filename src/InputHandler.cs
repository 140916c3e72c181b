/*
 * Per-frame input state machine, registered as the singleton in Awake. On Android or in the
 * editor, Update first raises the back, menu and enter key events, takes an F12 screenshot, and
 * pauses the editor on P in debug builds. It then sets InputState. The state is forced to None
 * while the world is paused, no level is loaded, or the pointer is over UI. Otherwise it comes
 * from the mouse in the editor or from the first touch on a device. update_swipe accumulates
 * movement and may turn a Release into SwipeRelease. InputPosition is refreshed last, so each
 * frame's delta is measured against the previous frame. IdleTime and on_input_changed_event
 * follow.
 */
using UnityEngine;
using System;

public class InputHandler : MonoBehaviourSingleton<InputHandler>
{
    /// <summary>
    /// Both thresholds are in world units, because positions come from ScreenToWorldPoint.
    /// </summary>
    private const float DRAG_THRESHOLD = 0.018f;
    private const float SWIPE_THRESHOLD = 0.054f;

    /// <summary>
    /// This is the magnitude removed from the accumulated swipe per second of Hold or Drag. At 60
    /// fps that is about 2.67 per frame, so any smaller accumulated value drops to zero before the
    /// frame's delta is added.
    /// </summary>
    private const float SWIPE_BLEED_PER_SEC = 160.0f;

    public static event Action<InputState, InputState> on_input_changed_event;
    public static event Action on_android_back_button_event = null;
    public static event Action on_android_menu_button_event = null;
    public static event Action on_enter_button_event = null;
    
    private Vector2 m_swipe_delta = Vector2.zero;
    /// <summary>
    /// Counts the frames during which Update skips reading real input, so a state set through
    /// debug_set_input persists.
    /// </summary>
    private int m_debug_sticky_frames = 0;

    //properties
    public Vector2 InputPosition { get; private set; }
    public SwipeDirection SwipeDirection { get; private set; }
    public InputState InputState { get; private set; }
    public float IdleTime { get; private set; }

    // debug
    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public void debug_set_input(InputState input_state, Vector3 world_position, int sticky_frames = 1)
    {
        // Calls are compiled out unless DEBUG or UNITY_EDITOR is defined. While an earlier debug
        // state is still counting down, further calls are ignored.
        if(m_debug_sticky_frames > 0)
        {
            return;
        }
    
        InputState = input_state;
        InputPosition = world_position;
        m_debug_sticky_frames = sticky_frames;
    }

    //private functions
    private void update_editor_input()
    {
        if (Input.GetMouseButtonDown(0))
        {
            InputState = InputState.NewTouch;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            InputState = InputState.Release;
        }
        else if (Input.GetMouseButton(0))
        {
            Vector2 position = get_input_coordinates();
            // Compares the mouse against the previous frame's InputPosition. Moving at least
            // DRAG_THRESHOLD within one frame counts as Drag.
            if ((position - InputPosition).magnitude >= DRAG_THRESHOLD)
            {
                InputState = InputState.Drag;
            }
            else
            {
                InputState = InputState.Hold;
            }
        }
        else
        {
            InputState = InputState.None;
        }
    }
    
    private void update_device_input()
    {
        if (Input.touchCount == 0)
        {
            InputState = InputState.None;
            return;
        }

        // Only the first touch is read. Canceled and any other phase fall to None.
        TouchPhase phase = Input.GetTouch(0).phase;

        switch (phase)
        {
        case TouchPhase.Began:
            InputState = InputState.NewTouch;
            break;
        case TouchPhase.Ended:
            InputState = InputState.Release;
            break;
        case TouchPhase.Moved:
            InputState = InputState.Drag;
            break;
        case TouchPhase.Stationary:
            InputState = InputState.Hold;
            break;
        default:
            InputState = InputState.None;
            return;
        }        
    }

    private void update_swipe()
    {
        if (InputState.None == InputState)
        {
            return;
        }

        Vector2 new_position = get_input_coordinates();
        Vector2 delta = (new_position - InputPosition);

        if (InputState.NewTouch == InputState)
        {
            // A new touch starts a fresh swipe accumulation.
            m_swipe_delta = Vector2.zero;
        }
        else
        if (InputState.Release == InputState)
        {
            // Either axis past the threshold makes a swipe, and the larger axis picks the
            // direction, with ties going vertical. Example: accumulated (0.1, -0.03) gives Right.
            if (Mathf.Abs(m_swipe_delta.x) > SWIPE_THRESHOLD || Mathf.Abs(m_swipe_delta.y) > SWIPE_THRESHOLD)
            {
                InputState = InputState.SwipeRelease;
                if (Mathf.Abs(m_swipe_delta.x) > Mathf.Abs(m_swipe_delta.y))
                {
                    SwipeDirection = m_swipe_delta.x > 0.0f ? SwipeDirection.Right : SwipeDirection.Left;
                }
                else
                {
                    SwipeDirection = m_swipe_delta.y > 0.0f ? SwipeDirection.Up : SwipeDirection.Down;
                }
            }
            m_swipe_delta = Vector2.zero;
        }
        else
        if (InputState.Drag == InputState)
        {
            // The existing accumulation is shrunk first and this frame's movement added
            // afterwards. A zero vector normalizes to zero, so it stays zero.
            m_swipe_delta = m_swipe_delta.normalized * Mathf.Max(m_swipe_delta.magnitude - SWIPE_BLEED_PER_SEC * Time.deltaTime, 0.0f);
            m_swipe_delta.x += delta.x;
            m_swipe_delta.y += delta.y;
        }
        else
        if (InputState.Hold == InputState)
        {
            m_swipe_delta = m_swipe_delta.normalized * Mathf.Max(m_swipe_delta.magnitude - SWIPE_BLEED_PER_SEC * Time.deltaTime, 0.0f);
        }
    }

    private void update_level_input()
    {
        // These checks come first, so no device input is read while play is paused or no level is
        // loaded.
        if (Main.IsWorldPaused || null == MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel)
        {
            InputState = InputState.None;
            return;
        }
        
        if (UICamera.isOverUI)
        {
            InputState = InputState.None;
            return;
        }

        if (Application.isEditor)
        {
            update_editor_input();
        }
        else
        {
            update_device_input();
        }

        update_swipe();

        // The position is read only for non-None states, so InputPosition keeps the last touched
        // point while idle.
        if (InputState.None != InputState)
        {
            InputPosition = get_input_coordinates();
        }
    }

    private Vector2 get_input_coordinates()
    {
        // The editor reads the mouse, as update_editor_input does.
        return Main.Camera.ScreenToWorldPoint(Application.isEditor ? Input.mousePosition : (Vector3)Input.GetTouch(0).position);
    }

    //
    // monobehaviour
    //
    private void Update()
    {
        if (Application.platform == RuntimePlatform.Android ||
            Application.isEditor)
        {
            if (null != on_android_back_button_event && Input.GetKeyUp(KeyCode.Escape))
            {
                on_android_back_button_event();
            }

            if (null != on_android_menu_button_event &&
                (Input.GetKeyUp(KeyCode.Menu) ||
                 Input.GetKeyUp(KeyCode.RightControl)))
            {
                on_android_menu_button_event();
            }

            if (null != on_enter_button_event &&
                (Input.GetKeyUp(KeyCode.Return) ||
                 Input.GetKeyUp(KeyCode.KeypadEnter)))
            {
                on_enter_button_event();
            }

            if (Input.GetKeyUp(KeyCode.F12))
            {
                Application.CaptureScreenshot("Screenshot.png", 4);
            }

            if (Debug.isDebugBuild && Application.isEditor && Input.GetKeyDown(KeyCode.P))
            {
                Debug.Break();
            }
        }

        // The state is captured before updating so the change event can report both the old and
        // the new value.
        InputState previous_state = InputState;
        if(m_debug_sticky_frames > 0)
        {
            m_debug_sticky_frames--;
        }
        else
        {
            update_level_input();
        }
        
        if (InputState.None == InputState)
        {
            IdleTime += Time.deltaTime;
        }
        else
        {
            IdleTime = 0.0f;
        }

        // Subscribers are notified only on frames where the state actually changed.
        if (previous_state != InputState)
        {
            if (null != on_input_changed_event)
            {
                on_input_changed_event(previous_state, InputState);
            }
        }
    }

    private void Awake()
    {
        // Registering here spares the singleton's FindObjectOfType search.
        MonoBehaviourSingleton<InputHandler>.Instance = this;
    }
}
