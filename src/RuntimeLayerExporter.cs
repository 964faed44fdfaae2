/*
 * Renders only the selected layers through a temporary orthographic camera into an offscreen
 * texture, optionally crops the result, rescales the colour of semi-transparent pixels by their
 * alpha, and writes a timestamped PNG. The file goes either to a RuntimeCaptures folder on the
 * Desktop or to one under the persistent data path. The capture runs from the component's context
 * menu, and the render texture, the readback texture and the camera object are all destroyed at
 * the end.
 */
using UnityEngine;
using System.IO;

public class RuntimeLayerExporter : MonoBehaviour
{
    [Header("1. Layer Settings")]
    [Tooltip("Select layers to capture.")]
    public LayerMask targetLayer;

    [Tooltip("Enable crop feature.")]
    public bool useCrop = false;

    [Header("2. Resolution & Crop Settings")]
    [Tooltip("Full canvas resolution for capture (e.g., 640x640).")]
    public Vector2Int fullResolution = new Vector2Int(640, 640);

    [Tooltip("Crop start X position in pixels (Bottom-Left origin).")]
    public int cropX = 100;
    [Tooltip("Crop start Y position in pixels (Bottom-Left origin).")]
    public int cropY = 100;
    [Tooltip("Width of cropped area in pixels.")]
    public int cropWidth = 400;
    [Tooltip("Height of cropped area in pixels.")]
    public int cropHeight = 400;

    [Header("3. Camera Settings")]
    [Tooltip("Camera Orthographic Size.")]
    public float cameraSize = 3.5f;
    [Tooltip("Camera position.")]
    public Vector3 cameraPosition = new Vector3(0, -2.5f, -10);

    [Header("4. Save Settings")]
    [Tooltip("Prefix string for output PNG file name.")]
    public string fileNamePrefix = "LayerCapture";
    [Tooltip("Save to Desktop if true; otherwise save to Application.persistentDataPath.")]
    public bool saveToDesktop = true;

    [ContextMenu("Execute Layer Capture")]
    public void ExportLayerToPNG()
    {
        string folderPath;
        if (saveToDesktop)
        {
            // Both targets use a RuntimeCaptures subfolder, which is created when missing.
            folderPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop), "RuntimeCaptures");
        }
        else
        {
            folderPath = System.IO.Path.Combine(Application.persistentDataPath, "RuntimeCaptures");
        }

        if (!Directory.Exists(folderPath))
        {
            Directory.CreateDirectory(folderPath);
        }

        RenderTexture rt = new RenderTexture(fullResolution.x, fullResolution.y, 24, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Linear);
        rt.Create();

        GameObject camObj = new GameObject("Temp_ExportCamera");
        Camera exportCam = camObj.AddComponent<Camera>();

        exportCam.targetTexture = rt;
        exportCam.clearFlags = CameraClearFlags.SolidColor;
        // Clearing to transparent black leaves alpha 0 wherever no selected layer draws, so the
        // PNG keeps its transparency.
        exportCam.backgroundColor = new Color(0, 0, 0, 0);
        exportCam.orthographic = true;
        exportCam.orthographicSize = cameraSize;
        camObj.transform.position = cameraPosition;
        exportCam.cullingMask = targetLayer;
        exportCam.Render();

        // ReadPixels reads from the active RenderTexture, so the texture must be made active
        // before the copy.
        RenderTexture.active = rt;

        Rect readRect;
        int saveWidth, saveHeight;

        if (useCrop)
        {
            // The crop is clamped to the canvas, with its origin at the bottom left. For example,
            // on a 640-wide canvas with cropX 500 and cropWidth 400, validX is 500 and the width
            // is cut to 140.
            int validX = Mathf.Clamp(cropX, 0, fullResolution.x);
            int validY = Mathf.Clamp(cropY, 0, fullResolution.y);
            saveWidth = Mathf.Clamp(cropWidth, 1, fullResolution.x - validX);
            saveHeight = Mathf.Clamp(cropHeight, 1, fullResolution.y - validY);
            readRect = new Rect(validX, validY, saveWidth, saveHeight);
        }
        else
        {
            saveWidth = fullResolution.x;
            saveHeight = fullResolution.y;
            readRect = new Rect(0, 0, saveWidth, saveHeight);
        }

        Texture2D tex = new Texture2D(saveWidth, saveHeight, TextureFormat.RGBA32, false);
        tex.ReadPixels(readRect, 0, 0);

        Color32[] pixels = tex.GetPixels32();
        // Pixels with alpha 0 become fully clear and opaque pixels stay as they are. Partial
        // pixels have their colour scaled by 255 / alpha: at alpha 128, red 64 becomes 64 * 255 /
        // 128 = 127.5, which is stored as 127. The clamp caps results above 255.
        for (int i = 0; i < pixels.Length; i++)
        {
            byte alpha = pixels[i].a;

            if (alpha == 0)
            {
                pixels[i] = new Color32(0, 0, 0, 0);
            }
            else if (alpha < 255)
            {
                float invAlpha = 255f / alpha;
                byte r = (byte)Mathf.Clamp(pixels[i].r * invAlpha, 0, 255);
                byte g = (byte)Mathf.Clamp(pixels[i].g * invAlpha, 0, 255);
                byte b = (byte)Mathf.Clamp(pixels[i].b * invAlpha, 0, 255);
                pixels[i] = new Color32(r, g, b, alpha);
            }
        }

        tex.SetPixels32(pixels);
        tex.Apply();

        byte[] bytes = tex.EncodeToPNG();
        // Milliseconds in the timestamp keep captures taken in quick succession from overwriting
        // each other.
        string timestamp = System.DateTime.Now.ToString("yyyyMMdd_HHmmss_fff");
        string filePath = Path.Combine(folderPath, $"{fileNamePrefix}_{timestamp}.png");
        File.WriteAllBytes(filePath, bytes);

        // The render texture is deactivated before it is released and destroyed.
        RenderTexture.active = null;
        rt.Release();
        Destroy(rt);
        Destroy(tex);
        Destroy(camObj);

        Debug.Log($"[SUCCESS] Layer capture saved. Resolution: ({saveWidth}x{saveHeight}) / Path: {filePath}");
    }
}
