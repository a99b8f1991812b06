/*
 * Drives the desktop player: camera look, a gradual move to a teleport target, and a
 * timeline-driven jump hidden behind a screen fade. Look comes either from mouse deltas passed to
 * MouseLook or, in the alt mode, from the stored mouse position touching a screen border, which
 * FixedUpdate checks. Both modes and the timeline jump write the same yaw and pitch pair, so
 * switching between them keeps the view continuous. _lockMovement blocks looking but not teleport
 * movement.
 */
using UnityEngine;
using UnityEngine.Timeline;
using System.Collections;

public class PlayerMovement : MonoBehaviour
{
    [SerializeField] private Camera _camera;
    [SerializeField] private float _mouseSensitivity = 1.0f;
    [SerializeField] private float _scrollPercent = 2.5f;
    [SerializeField] private bool _usingAltMouselook = false;
    public bool _lockMovement = false;

    private ScreenFade2D _screenFade;
    private PlayerController _playerController;
    /// <summary>
    /// x holds yaw and y holds pitch, in degrees; pitch is kept within plus or minus 89.9.
    /// </summary>
    private Vector2 _cameraAngles;
    private Quaternion _cameraRotation;
    private Vector3 _targetPos;
    private bool _isTeleporting;
    private Vector2 _mousePos = new Vector2(Screen.width / 2f, Screen.height / 2f);
    private Vector2 _scrollSize;

    public Transform CameraTransform => _camera.transform;
    public Vector2 MousePos { get => _mousePos; set => _mousePos = value; }
    public bool UseAltMouseLook { get => _usingAltMouselook; set => _usingAltMouselook = value; }

    private void Start()
    {
        _screenFade = FindObjectOfType<ScreenFade2D>();
        // Border width as a share of the screen: for example, 2.5 percent of 1920 by 1080 gives 48
        // by 27 pixels. It is computed only once, here.
        _scrollSize = new Vector2(Screen.width, Screen.height) * _scrollPercent / 100;
        _playerController = FindObjectOfType<PlayerController>();
        // Taking the starting yaw from the body keeps the first look input from snapping the
        // camera to yaw zero.
        _cameraAngles.x = transform.eulerAngles.y;
    }

    private void FixedUpdate()
    {
        MoveToNewPosition();
        MouseLookAlt();
    }

    /// <summary>
    /// This function is used to rotate the camera with a changing amount on the mouse position to look around with the mouse
    /// </summary>
    /// <param name="deltaPos">the amount that the mouse position has changed</param>
    public void MouseLook(Vector2 deltaPos)
    {
        // Returning if the mouselook is the screen border version
        if (_usingAltMouselook) return;

        // Return if the player has a locked movement
        if (_lockMovement) return;

        // calculate the new camera angles using the changing mouse position
        _cameraAngles.x += deltaPos.x * _mouseSensitivity;
        // Subtracting makes upward mouse motion lower the pitch angle, which in Unity's Euler
        // convention tilts the view up.
        _cameraAngles.y -= deltaPos.y * _mouseSensitivity;

        // making sure the camera doesn't go to far vertically, this is to prevent any bugs im pretty sure it does mess with gimbal lock a little
        _cameraAngles.y = Mathf.Clamp(_cameraAngles.y, -89.9f, 89.9f);

        // rotate the camera using the angles
        _cameraRotation = Quaternion.Euler(_cameraAngles.y, _cameraAngles.x, 0);
        _camera.transform.rotation = _cameraRotation;
    }

    /// <summary>
    /// This function is used to rotate the camera with the mouse position near the borders of the screen to look around with the mouse
    /// </summary>
    public void MouseLookAlt()
    {
        // Returning if the mouselook is the normal version version
        if (!_usingAltMouselook) return;

        // Return if the player has a locked movement
        if (_lockMovement) return;

        // calculate the new camera angles using the changing mouse position
        _cameraAngles.x += _mousePos.x >= Screen.width - _scrollSize.x ? _mouseSensitivity * 5 : 0;
        _cameraAngles.x -= _mousePos.x <= _scrollSize.x ? _mouseSensitivity * 5 : 0;
        // A low y raises the pitch, tilting the view down, and a high y lowers it.
        _cameraAngles.y += _mousePos.y <= _scrollSize.y ? _mouseSensitivity * 5 : 0;
        _cameraAngles.y -= _mousePos.y >= Screen.height - _scrollSize.y ? _mouseSensitivity * 5 : 0;

        // making sure the camera doesn't go to far vertically, this is to prevent any bugs im pretty sure it does mess with gimbal lock a little
        _cameraAngles.y = Mathf.Clamp(_cameraAngles.y, -89.9f, 89.9f);

        // rotate the camera using the angles
        _cameraRotation = Quaternion.Euler(_cameraAngles.y, _cameraAngles.x, 0);
        _camera.transform.rotation = _cameraRotation;
    }

    /// <summary>
    /// This function starts the teleport process used by the eye laser to start the movement
    /// </summary>
    public void Teleport(Vector3 position)
    {
        _targetPos = position;
        // Only stores the target; MoveToNewPosition does the moving, and a new call mid-move
        // redirects it.
        _isTeleporting = true;
    }

    /// <summary>
    /// This function is used to move the player over time by moving towards the target position
    /// </summary>
    public void MoveToNewPosition()
    {
        if (_isTeleporting)
        {
            // Moves at most one unit per FixedUpdate. A target 3.5 units away takes four steps,
            // and the last step lands exactly on it.
            transform.position = Vector3.MoveTowards(transform.position, _targetPos, 1f);
        }

        // if the position is reached stop the movement
        if (_isTeleporting && Vector3.Distance(transform.position, _targetPos) < 0.1f)
        {
            // Once within 0.1, the body snaps onto the target and the flag is cleared, ending the
            // move.
            transform.position = _targetPos;
            _isTeleporting = false;
        }

    }

    public void TeleportPlayerTimeline(Vector3 targetPos, Quaternion targetRot)
    {
        StartCoroutine(TeleportPlayerTimelineCoroutine(targetPos, targetRot));
    }

    private IEnumerator TeleportPlayerTimelineCoroutine(Vector3 targetPos, Quaternion targetRot)
    {
        _screenFade.FadeIn();
        yield return new WaitForSeconds(.5f);
        transform.position = targetPos;
        transform.rotation = targetRot;
        // The camera takes the body's new rotation, and the angles are rebuilt from it so later
        // look input continues from there.
        CameraTransform.rotation = transform.rotation;
        _cameraAngles.x = transform.eulerAngles.y;
        // DeltaAngle maps Euler values such as 350 to -10, so the pitch clamp range applies.
        _cameraAngles.y = Mathf.DeltaAngle(0, transform.eulerAngles.x);
        yield return new WaitForSeconds(0.25f);
        _screenFade.FadeOut();
        yield return new WaitForSeconds(.5f);
    }
}
