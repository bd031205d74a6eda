/*
 * Turns local keyboard input into movement and actions for the local player. Key events set four
 * direction flags; whenever a flag changes while connected, the combined direction becomes a
 * far-away target position on the player's aggregate, which InvokeClientUpdate then pushes to the
 * network. The local player's transform and controller are found through NetworkPlayerFactory by
 * EZN.CurrentId and cached in static fields that every instance shares. Pressing T while connected
 * spawns a bomb at the player's position.
 */
using EasyNetwork;
using UnityEngine;

public class MainPlayerController : MonoBehaviour {

    /// <summary>
    /// The cache is refilled only while empty or after the cached object has been destroyed, since
    /// Unity's == reports a destroyed object as null.
    /// </summary>
    private static Transform _playerTransform;
    private static PlayerController _playerController;

    public static Transform MainPlayerTransform {
        get {
            if (_playerTransform == null) {
                _playerTransform = NetworkPlayerFactory.RetrieveTransform(EZN.CurrentId);
            }
            return _playerTransform;
        }
    }

    public static PlayerController MainPlayerControllerComponent {
        get {
            if (_playerController == null) {
                _playerController = NetworkPlayerFactory.RetrieveController(EasyNetwork.EZN.CurrentId);
            }
            return _playerController;
        }
    }

    public bool forward = false;
    public bool backward = false;
    public bool left = false;
    public bool right = false;

    void OnEnable() {
        KeyboardController.OnKeyDown += new KeyboardController.OnKeyDownAction(KeyDown);
        KeyboardController.OnKeyUp += new KeyboardController.OnKeyUpAction(KeyUp);
    }

    void OnDisable() {
        // Removal works with fresh delegate objects because delegates compare equal when target
        // and method match.
        KeyboardController.OnKeyDown -= new KeyboardController.OnKeyDownAction(KeyDown);
        KeyboardController.OnKeyUp -= new KeyboardController.OnKeyUpAction(KeyUp);
    }

    private void KeyDown(KeyCode keyCode) {
        if (keyCode == KeyCode.T && EasyNetwork.EZN.Connected) {
            BombFactory.CreateBomb(EasyNetwork.EZN.CurrentId, MainPlayerTransform.position, 10f, 100);
        }
        // Runs for every key, including T; keys other than W, A, S and D fall through the switch
        // without changing a flag.
        SetKeyDirection(keyCode, true);
    }

    private void KeyUp(KeyCode keyCode) {
        SetKeyDirection(keyCode, false);
    }

    private void InflictDamage(int amount) {
        MainPlayerControllerComponent.InflictDamage();
    }

    private void SetKeyDirection(KeyCode keyCode, bool pressed) {
        switch (keyCode) {
            case KeyCode.W:
                forward = pressed;
                break;
            case KeyCode.A:
                left = pressed;
                break;
            case KeyCode.S:
                backward = pressed;
                break;
            case KeyCode.D:
                right = pressed;
                break;
            default:
                break;
        }
        // Key flags still update while disconnected or before the local player exists, so held keys
        // take effect on the next change after that.
        if (EasyNetwork.EZN.Connected && MainPlayerControllerComponent != null) {
            SetMainPlayerDirection();
        }
    }

    private void SetMainPlayerDirection() {
        // Opposite keys cancel out. Example: W and D held give (1,0,1); W and S give zero, so the
        // target becomes the current position and the player stops.
        Vector3 direction = Vector3.zero;
        if (forward) {
            direction += Vector3.forward;
        }
        if (left) {
            direction += Vector3.left;
        }
        if (backward) {
            direction += Vector3.back;
        }
        if (right) {
            direction += Vector3.right;
        }
        // Scaling by 1000 puts the target far ahead, so the player keeps walking while the key is
        // held instead of reaching it. Movement normalizes the step, so a diagonal is not faster.
        MainPlayerControllerComponent.OrganicObjectInfoAggregate.TargetPosition = direction * 1000f + MainPlayerTransform.position;
        // Copies the current transform into the aggregate before forcing the property out, so
        // remote sides get position and target together.
        MainPlayerControllerComponent.InvokeClientUpdate();
    }
}
