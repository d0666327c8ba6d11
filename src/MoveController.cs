/*
 * Drives the player tank from the on-screen joystick and, on desktop, from the W/A/S/D keys. Both
 * inputs feed Move, which raises moveEvent, turns the object to face the input on the ground plane
 * and moves it through its CharacterController. Joystick placement and activation follow the
 * operate mode and game events, as the fire button does. A joystick touch records the time that
 * FireController uses to ignore clicks.
 */
using System;
using UniRx;
using UnityEngine;

public class MoveController : MonoBehaviour
{
    private CharacterController _characterController;

    public EasyJoystick moveEasyJoystick;

    Vector3 pos;

    /**角色控制器组件*/

    CharacterController CharacterController
    {
        // Fetched once and then cached; the object needs a CharacterController component.
        get
        {
            if (_characterController == null)
            {
                _characterController = GetComponent<CharacterController>();
            }
            return _characterController;
        }
    }

    void Awake()
    {
        moveEasyJoystick = GameObject.FindGameObjectWithTag(EasyJoysticName.move.ToString()).GetComponent<EasyJoystick>();
        moveEasyJoystick.isActivated = true;
        moveEasyJoystick.Interaction = EasyJoystick.InteractionType.EventNotification;
        moveEasyJoystick.showDebugRadius = false;
        EasyJoystick.On_JoystickMove += OnJoystickMove;
        EasyJoystick.On_JoystickTouchStart += OnJoystickTap;

        GameManager.Instance.operateMode.Subscribe(x =>
        {
            if (moveEasyJoystick != null)
            {
                SetMovePos(x);
            }
        });
        Debug.Log("moveEasyJoystickPos:" + moveEasyJoystick.anchorPosition);

    }

    void Start()
    {
        GameEvent.gameOverEvent.AddListener(SetMoveEasyJoysticInactive);
        GameEvent.gamePassAllEvent.AddListener(SetMoveEasyJoysticInactive);
        GameEvent.gameRestarEvent.AddListener(SetMoveEasyJoysticactive);
    }

    void Update()
    {
        // Only one key counts per frame, checked in the order W, S, A, D, so the keyboard cannot
        // move diagonally.
        if (Input.GetKey(KeyCode.W))
        {
            Move(Vector2.up);
        }
        else if (Input.GetKey(KeyCode.S))
        {
            Move(Vector2.down);
        }
        else if (Input.GetKey(KeyCode.A))
        {
            Move(Vector2.left);
        }
        else if (Input.GetKey(KeyCode.D))
        {
            Move(Vector2.right);
        }
    }

    void SetMovePos(OperateMode operateMode)
    {
        // Left mode puts the joystick lower right and right mode lower left, the opposite corner
        // to the fire button; other modes leave it in place.
        switch (operateMode)
        {
            case OperateMode.left:
                moveEasyJoystick.JoyAnchor = EasyJoystick.JoystickAnchor.LowerRight;
                moveEasyJoystick.JoystickPositionOffset = new Vector2(-28f, 14f);
                break;
            case OperateMode.right:
                moveEasyJoystick.JoyAnchor = EasyJoystick.JoystickAnchor.LowerLeft;
                moveEasyJoystick.JoystickPositionOffset = new Vector2(-16f, 14f);
                break;
        }
    }

    void SetMoveEasyJoysticInactive(bool isWin)
    {
        moveEasyJoystick.isActivated = false;
    }

    void SetMoveEasyJoysticInactive()
    {
        moveEasyJoystick.isActivated = false;
    }

    void SetMoveEasyJoysticactive()
    {
        moveEasyJoystick.isActivated = true;
    }

    void OnJoystickMove(MovingJoystick move)
    {
        // Input is ignored only in the Pause state; other non-playing states still move the tank.
        if (move.joystickName == EasyJoysticName.move.ToString() && GameManager.Instance.gameState != GameState.Pause)
        {
            float joyPositionX = move.joystickAxis.x;
            // joystick position y?
            float joyPositionY = move.joystickAxis.y;

            // A centred stick sends no move, so the tank keeps its heading.
            if (joyPositionY != 0 || joyPositionX != 0)
            {
                Move(new Vector2(joyPositionX,joyPositionY));
            }
        }
    }

    void OnJoystickTap(MovingJoystick js)
    {
        if (js.joystickName == EasyJoysticName.move.ToString() && GameManager.Instance.gameState != GameState.Pause)
        {
            // FireController reads this to ignore mouse clicks within 0.5 s of a joystick touch.
            GameCtrl.clickTouchOrJoysticTime = DateTime.Now;
        }
    }

    void Move(Vector2 v2)
    {
        GameEvent.moveEvent.Invoke(v2);
        // Input x maps to world x and input y to world z, so (0,1) faces +z and (-1,0) faces -x;
        // the target's height is kept so the tank does not tilt.
        transform.LookAt( new Vector3(transform.position.x+v2.x,transform.position.y,transform.position.z+v2.y));
        // Movement follows the forward vector rather than the input's length, so stick deflection
        // sets only direction; speed is moveSpeed per second.
        CharacterController.Move(new Vector3(transform.forward.x,0, transform.forward.z)*
                                 Time.deltaTime *
                                 GameManager.Instance.PlayerTank.moveSpeed);
    }

    void OnDestroy()
    {
        // Removed so the static events stop calling a destroyed controller.
        EasyJoystick.On_JoystickMove -= OnJoystickMove;
        EasyJoystick.On_JoystickTouchStart -= OnJoystickTap;
        GameEvent.gameOverEvent.RemoveListener(SetMoveEasyJoysticInactive);
        GameEvent.gamePassAllEvent.RemoveListener(SetMoveEasyJoysticInactive);
        GameEvent.gameRestarEvent.RemoveListener(SetMoveEasyJoysticactive);
    }
}
