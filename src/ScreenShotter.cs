/*
 * Renders the main camera into a screen-sized render texture, reads it into a texture, and shrinks
 * it to 30% by bilinear resampling. The caller receives the small texture, or null when there is
 * no main camera. ScaleTexture builds a new texture by sampling the source at evenly spaced
 * coordinates.
 */
using UnityEngine;

public static class ScreenShotter
{
    public static Texture2D GetRTPixels()
    {
        int screenWidth = Screen.width;
        int screenHeight = Screen.height;

        RenderTexture rt = new RenderTexture(screenWidth, screenHeight, 16);
        Camera cam = Camera.main;
        // The render texture created above is destroyed before returning null.
        if (cam == null)
        {
            Object.Destroy(rt);
            return null;
        }

        cam.targetTexture = rt;        
        Texture2D result = new Texture2D(screenWidth, screenHeight, TextureFormat.RGB24, false);

        cam.Render();
        RenderTexture.active = rt;
        result.ReadPixels(new Rect(0, 0, screenWidth, screenHeight), 0, 0);
        result.Apply();

        Texture2D smallResult = ScaleTexture(result, 0.3f);
        // The full-size copy is destroyed because only the scaled texture is returned. That is
        // possible here because a factor of 0.3 always produces a new texture.
        Object.Destroy(result);

        cam.targetTexture = null;
        RenderTexture.active = null;
        Object.Destroy(rt);

        return smallResult;
    }

    public static Texture2D ScaleTexture(Texture2D source,float scaleFactor)
    {
        // A factor of 1 returns the same instance and 0 returns the shared black texture;
        // otherwise a 1920x1080 source at 0.3 gives 576x324.
        if (scaleFactor == 1f)
            return source;
        if (scaleFactor == 0f)
            return Texture2D.blackTexture;
        
        int newWidth = Mathf.RoundToInt(source.width * scaleFactor);
        int newHeight = Mathf.RoundToInt(source.height * scaleFactor);
        Color[] pixels = new Color[newWidth * newHeight];
        
        for ( int y =0; y < newHeight;y++)
        {
            // Samples are taken at y / newHeight and x / newWidth, so the first row and column
            // sample exactly at 0.
            float v = y / (newHeight * 1f);
            int indexOffset = y * newWidth;
            for (int x =0;x< newWidth; x++)
            {
                float u = x / (newWidth * 1f);                
                pixels[indexOffset + x] = source.GetPixelBilinear(u,v);
            }
        }
        Texture2D result = new Texture2D(newWidth, newHeight, source.format,false);
        result.SetPixels(pixels,0);
        result.Apply();
        return result;
    }
}
