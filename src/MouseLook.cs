using UnityEngine;

public class MouseLook : MonoBehaviour
{
    [SerializeField] private float mouseSensitivity = 100f;
    [SerializeField] private Transform playerBody;

    private float xRotation = 0f;

    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;

        // 1. Grab the euler angles from the Inspector
        Vector3 startEuler = transform.localEulerAngles;

        // We need to convert the 0-360 range to -180 to 180 so the clamp works correctly
        xRotation = startEuler.x > 180f ? startEuler.x - 360f : startEuler.x;
    }

    void Update()
    {
        // This waits 5 frames before it allows the script to rotate 
        if (Time.frameCount < 5) return;

        float mouseX = Input.GetAxis("Mouse X") * mouseSensitivity * Time.deltaTime;
        float mouseY = Input.GetAxis("Mouse Y") * mouseSensitivity * Time.deltaTime;

        // Yaw rotates the body, while pitch is applied only to this transform and clamped to ±90
        // so the view cannot flip.
        playerBody.Rotate(Vector3.up * mouseX);

        xRotation -= mouseY;
        xRotation = Mathf.Clamp(xRotation, -90f, 90f);
        transform.localRotation = Quaternion.Euler(xRotation, 0f, 0f);
    }
}
