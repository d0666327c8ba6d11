// Stands in for Easy Touch 3: EasyButton and EasyJoystick on the 1280x720 screen, raising their static events from the engine's touches and mouse.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A round button; raises On_ButtonDown / On_ButtonUp with its object's name.</summary>
public class EasyButton : MonoBehaviour
{
    public delegate void ButtonUpHandler(string buttonName);
    public delegate void ButtonDownHandler(string buttonName);

    public enum ButtonAnchor
    {
        LowerLeft,
        LowerRight
    }

    const float Radius = 60;

    public static event ButtonUpHandler On_ButtonUp;
    public static event ButtonDownHandler On_ButtonDown;

    public bool enable = true;
    public bool isActivated = true;
    public bool showDebugArea;
    public ButtonAnchor Anchor { get; set; } = ButtonAnchor.LowerRight;
    public Vector2 Offset { get; set; }

    /// <summary>Where the button sits on the screen (pixels, origin lower left).</summary>
    public Vector2 ScreenCenter => EasyTouchScreen.Place(Anchor == ButtonAnchor.LowerLeft, Offset, Radius);

    Vector2? finger;

    void Update()
    {
        if (!enable || !isActivated)
        {
            finger = null;
            return;
        }
        bool wasDown = finger.HasValue;
        finger = EasyTouchScreen.Follow(finger, ScreenCenter, Radius);
        if (!wasDown && finger.HasValue)
        {
            On_ButtonDown?.Invoke(gameObject.name);
        }
        else if (wasDown && !finger.HasValue)
        {
            On_ButtonUp?.Invoke(gameObject.name);
        }
    }
}

/// <summary>A round stick; raises On_JoystickTouchStart, then On_JoystickMove every frame it is held.</summary>
public class EasyJoystick : MonoBehaviour
{
    public delegate void JoystickMoveHandler(MovingJoystick move);
    public delegate void JoystickTouchStartHandler(MovingJoystick move);

    public enum InteractionType
    {
        EventNotification
    }

    public enum JoystickAnchor
    {
        LowerLeft,
        LowerRight
    }

    const float Radius = 80;

    public static event JoystickMoveHandler On_JoystickMove;
    public static event JoystickTouchStartHandler On_JoystickTouchStart;

    public bool enable = true;
    public bool isActivated = true;
    public bool showDebugRadius;
    public Vector2 anchorPosition;
    public InteractionType Interaction { get; set; }
    public JoystickAnchor JoyAnchor { get; set; } = JoystickAnchor.LowerLeft;
    public Vector2 JoystickPositionOffset { get; set; }

    /// <summary>Where the stick's centre sits on the screen (pixels, origin lower left).</summary>
    public Vector2 ScreenCenter => EasyTouchScreen.Place(JoyAnchor == JoystickAnchor.LowerLeft, JoystickPositionOffset, Radius);

    Vector2? finger;

    void Update()
    {
        if (!enable || !isActivated)
        {
            finger = null;
            return;
        }
        bool wasDown = finger.HasValue;
        Vector2 centre = ScreenCenter;
        finger = EasyTouchScreen.Follow(finger, centre, Radius);
        if (!finger.HasValue)
        {
            return;
        }
        MovingJoystick move = new MovingJoystick
        {
            joystickName = gameObject.name,
            joystickAxis = new Vector2(
                System.Math.Clamp((finger.Value.x - centre.x) / Radius, -1f, 1f),
                System.Math.Clamp((finger.Value.y - centre.y) / Radius, -1f, 1f))
        };
        if (!wasDown)
        {
            On_JoystickTouchStart?.Invoke(move);
        }
        On_JoystickMove?.Invoke(move);
    }
}

/// <summary>The argument of the joystick events.</summary>
public class MovingJoystick
{
    public string joystickName;
    public Vector2 joystickAxis;
}

/// <summary>Placement and finger following shared by EasyButton and EasyJoystick.</summary>
static class EasyTouchScreen
{
    /// <summary>
    /// The one placement rule: the centre sits a radius in from the lower-left or lower-right corner of the
    /// 1280x720 screen, then moves by offset (x to the right, y downward as in GUI offsets).
    /// </summary>
    internal static Vector2 Place(bool left, Vector2 offset, float radius) =>
        new Vector2((left ? radius : 1280 - radius) + offset.x, radius - offset.y);

    /// <summary>
    /// The pointers down this frame (touches, then the held mouse). A press starts with the one nearest centre
    /// within radius; a held press follows the one nearest its last place within two radii, and ends (null)
    /// when there is none.
    /// </summary>
    internal static Vector2? Follow(Vector2? last, Vector2 centre, float radius)
    {
        List<Vector2> pointers = new List<Vector2>();
        for (int i = 0; i < Input.touchCount; i++)
        {
            pointers.Add(Input.GetTouch(i).position);
        }
        if (Input.GetMouseButton(0))
        {
            pointers.Add(Input.mousePosition);
        }
        Vector2 from = last ?? centre;
        float best = last.HasValue ? 2 * radius : radius;
        Vector2? found = null;
        foreach (Vector2 p in pointers)
        {
            float d = Vector3.Distance(p, from);
            if (d <= best)
            {
                best = d;
                found = p;
            }
        }
        return found;
    }
}
