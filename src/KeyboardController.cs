using System;
using UnityEngine;

/// <summary>
/// Keyboard controller.
/// </summary>
public class KeyboardController : MonoBehaviour
{
    /// <summary>
    /// Instance.
    /// </summary>
    public static KeyboardController Instance;
    /// <summary>
    /// Action on key down delegate.
    /// </summary>
    public delegate void OnKeyDownAction(KeyCode keyCode);
    /// <summary>
    /// The on key down.
    /// </summary>
    public static OnKeyDownAction OnKeyDown;
    /// <summary>
    /// Action on key up delegate.
    /// </summary>
    public delegate void OnKeyUpAction(KeyCode keyCode);
    /// <summary>
    /// Action on key up
    /// </summary>
    public static OnKeyUpAction OnKeyUp;

    // Use this for initialization
    void Start()
    {
        // Instance is assigned in Start, so scripts reading it in their own Awake, or before this
        // Start has run, get null.
        Instance = this;
    }

    void Update()
    {
        // Only these five keys raise events. A key not listed here never reaches OnKeyDown or
        // OnKeyUp.
        CheckKey(KeyCode.W);
        CheckKey(KeyCode.A);
        CheckKey(KeyCode.S);
        CheckKey(KeyCode.D);
        CheckKey(KeyCode.T);
    }

    void CheckKey(KeyCode keyCode)
    {
        // Down is checked before up, so when both happen in one frame, listeners receive the down
        // first.
        CheckKeyDown(keyCode);
        CheckKeyUp(keyCode);
    }

    void CheckKeyDown(KeyCode keyCode)
    {
        if (Input.GetKeyDown(keyCode))
        {
            FireOnKeyDown(keyCode);
        }
    }

    void CheckKeyUp(KeyCode keyCode)
    {
        if (Input.GetKeyUp(keyCode))
        {
            FireOnKeyUp(keyCode);
        }
    }

    void FireOnKeyDown(KeyCode keyCode)
    {
        if (OnKeyDown != null)
        {
            OnKeyDown(keyCode);
        }
    }

    void FireOnKeyUp(KeyCode keyCode)
    {
        if (OnKeyUp != null)
        {
            OnKeyUp(keyCode);
        }
    }
}
