// Stand-in for the CaptureAndSave screenshot plugin: no renderer exists, so a "screenshot" is a blank
// texture of the asked size; saving writes it as a PNG into a gallery folder under persistentDataPath.
using System;
using System.IO;
using UnityEngine;

public class CaptureAndSave : MonoBehaviour
{
    public string FILENAME_PREFIX = "Screenshot";

    public Texture2D GetScreenShot(int width, int height, Camera camera)
    {
        return new Texture2D(width, height);
    }

    /// <summary>Writes the texture to Gallery/&lt;prefix&gt;_&lt;time stamp&gt;.png.</summary>
    public void SaveTextureToGallery(Texture2D texture)
    {
        string folder = Path.Combine(Application.persistentDataPath, "Gallery");
        Directory.CreateDirectory(folder);
        string path = Path.Combine(folder, FILENAME_PREFIX + "_" + DateTime.Now.ToString("HHmmssfff") + ".png");
        File.WriteAllBytes(path, texture.EncodeToPNG());
        Debug.Log("Saved to gallery: " + path);
    }
}
