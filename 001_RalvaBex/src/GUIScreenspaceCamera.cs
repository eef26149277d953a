/*
 * Fits an orthographic camera to the main camera's pixel rectangle so its view spans world
 * coordinates from 0 to the height vertically, centred on half the width and height.
 */
using UnityEngine;

public class GUIScreenspaceCamera : MonoBehaviour
{
    [SerializeField]
    private Camera _camera;
    private Transform _cameraTransform;

    private Rect rect;

    private void Awake()
    {
        _cameraTransform = _camera.transform;
    }

    private void Update()
    {
        // Recomputes only when the rectangle changes and is nonzero; e.g. 1920x1080 gives size 540
        // and position (960, 540).
        if (_camera == null || Camera.main == null || rect == Camera.main.pixelRect)
            return;

        if (Camera.main.pixelRect.height == 0 || Camera.main.pixelRect.width == 0)
            return;

        rect = Camera.main.pixelRect;
        _camera.orthographicSize = rect.height * 0.5f;

        Vector3 position = _cameraTransform.position;
        position.x = rect.width * 0.5f;
        position.y = rect.height * 0.5f;
        _cameraTransform.position = position;
    }
}
