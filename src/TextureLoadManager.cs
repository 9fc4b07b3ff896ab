using System.Collections;
using UnityEngine;

/// <summary>
/// Turns downloaded images into textures over several frames, so that loading many skins at once
/// does not stall one frame. One lives in the first scene and stays for the whole run.
/// </summary>
public class TextureLoadManager : MonoBehaviour
{
    private static TextureLoadManager sInstance;

    /// <summary>
    /// Textures unwrapped in one frame at most; the others wait for the next frames.
    /// </summary>
    private const int UNWRAPS_PER_FRAME = 1;

    private int UnwrapsThisFrame;

    /// <summary>
    /// The manager of this run, or null when none was created.
    /// </summary>
    public static TextureLoadManager FindTextureLoadManager()
    {
        return sInstance;
    }

    void Awake()
    {
        if (sInstance != null && sInstance != this)
        {
            Destroy(gameObject);
            return;
        }
        sInstance = this;
        DontDestroyOnLoad(gameObject);
    }

    void LateUpdate()
    {
        UnwrapsThisFrame = 0;
    }

    public TextureUnwrapper CreateTextureUnwrapper(WWW www, bool generateMipMaps)
    {
        return new TextureUnwrapper(this, www, generateMipMaps);
    }

    /// <summary>
    /// One image of a finished download, unwrapped into Texture when its turn comes.
    /// </summary>
    public class TextureUnwrapper
    {
        private readonly TextureLoadManager Manager;
        private readonly WWW Www;
        private readonly bool GenerateMipMaps;

        public Texture2D Texture { get; set; }

        public TextureUnwrapper(TextureLoadManager manager, WWW www, bool generateMipMaps)
        {
            Manager = manager;
            Www = www;
            GenerateMipMaps = generateMipMaps;
        }

        public IEnumerator WaitForUnwrapCompletion()
        {
            while (Manager.UnwrapsThisFrame >= UNWRAPS_PER_FRAME)
            {
                yield return null;
            }
            Manager.UnwrapsThisFrame++;
            if (GenerateMipMaps)
            {
                Texture = TextureLoader.GenerateBlankTexture();
                Www.LoadImageIntoTexture(Texture);
                Texture.Apply(true, true);
            }
            else
            {
                Texture = Www.textureNonReadable;
            }
        }
    }
}
