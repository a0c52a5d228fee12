using UnityEngine;

public class CameraAspectAdjuster : MonoBehaviour
{
    // Target aspect ratio (for example, 16:9)
    public float referenceAspect = 16f / 9f;

    private void Start()
    {
        Camera cam = GetComponent<Camera>();
        // At 4:3 against a 16:9 reference the size grows by a third, keeping the full width in
        // view.
        float currentAspect = (float)Screen.width / Screen.height;
        // Adjust orthographic size: if the current aspect is smaller than the reference, increase size
        cam.orthographicSize = cam.orthographicSize * (referenceAspect / currentAspect);
    }
}
