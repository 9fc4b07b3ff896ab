/*
 * Loads JPEG textures from the streaming assets folder onto a GameObject's renderer material.
 * Static caches mean each path is downloaded once per Cleanup cycle. LoadTextureIntoObject is a
 * coroutine: a cache hit reuses the stored material at once. Otherwise it downloads with WWW,
 * decodes either directly or through a TextureLoadManager if one is found, and records the
 * material and texture. Cleanup destroys everything recorded in the two lists, empties the path
 * cache and asks Unity to release unused assets.
 */
using System;
using System.Collections;
using Storm.Jacks.Logging;
using UnityEngine;
using System.Collections.Generic;

public class TextureLoader {
    static Dictionary<string, Material> cacheDictionary = new Dictionary<string, Material>( );
    static List<Texture2D> loadedTextures = new List<Texture2D>( );
    static List<Material> allMaterials = new List<Material>( );

    public static void Cleanup() {
        LoggingUtils.Log( "!!!! CLEANING UP!!!!!" );
        // Removing at i and stepping i back takes element 0 on each pass, so the loop drains the
        // list; with 3 textures, i stays 0 while Count falls 3, 2, 1, 0.
        for ( int i = 0; i < loadedTextures.Count; i++ ) {
            Texture2D t = loadedTextures[i];
            loadedTextures.RemoveAt( i );
            i--;
            UnityEngine.Object.Destroy( t );
            t = null;
        }
        for ( int i = 0; i < allMaterials.Count; i++ ) {
            Material m = allMaterials[i];
            allMaterials.RemoveAt( i );
            i--;
            UnityEngine.Object.Destroy( m.mainTexture );
            UnityEngine.Object.Destroy( m );
            m = null;
        }
        cacheDictionary.Clear();
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    static void AddMaterial(Material mat) {
        if ( allMaterials.Contains( mat ) ) {
            return;
        }
        allMaterials.Add( mat );
    }

    public static Texture2D GenerateBlankTexture() {
        Texture2D texture = new Texture2D( 512, 512, TextureFormat.ETC_RGB4, true );
        texture.anisoLevel = 0;
        texture.filterMode = FilterMode.Point;
        texture.wrapMode = TextureWrapMode.Clamp;
        return texture;
    }

    public static IEnumerator LoadTextureIntoObject(MonoBehaviour behaviour, string objTexturePath, GameObject obj, bool generateMipMaps = true) {

        // A hit means an earlier call already started or finished this path; the material is
        // assigned even if its download is still running.
        if ( cacheDictionary.ContainsKey( objTexturePath ) ) {
            obj.renderer.material = cacheDictionary[objTexturePath];
            obj.renderer.enabled = true;
            yield break;
        }

        string textureName = objTexturePath + ".jpg";
        string path = Application.streamingAssetsPath + "/" + textureName;

        using ( WWW textureLoader = new WWW( path ) ) {
            // The material is cached before the yield, so a second call for the same path during
            // the download gets this material instead of starting another download.
            Material mat = obj.renderer.material;
            AddMaterial( mat );
            cacheDictionary[objTexturePath] = mat;
            yield return textureLoader;

            if ( textureLoader.error == null ) {
                TextureLoadManager loader = TextureLoadManager.FindTextureLoadManager();
                Texture2D texture;
                if ( loader == null ) {
                    // With no manager, a mipmapped load decodes into a fresh texture from
                    // GenerateBlankTexture, and Apply(true, true) builds its mip levels and makes
                    // it non-readable. Otherwise WWW's own non-readable texture is used.
                    if ( generateMipMaps ) {
                        texture = GenerateBlankTexture();
                        textureLoader.LoadImageIntoTexture( texture );
                        texture.Apply( true, true);
                    } else {
                        texture = textureLoader.textureNonReadable;
                    }
                } else {
                    TextureLoadManager.TextureUnwrapper textureUnwrapper = loader.CreateTextureUnwrapper( textureLoader, generateMipMaps );
                    yield return loader.StartCoroutine( textureUnwrapper.WaitForUnwrapCompletion() );
                    texture = textureUnwrapper.Texture;
                    textureUnwrapper.Texture = null;
                    textureUnwrapper = null;
                }
                mat.mainTexture = texture;
                AddMaterial( mat );
                obj.renderer.enabled = true;
                // Recorded so that Cleanup destroys it.
                loadedTextures.Add( texture );
                texture = null;
            } else {
                LoggingUtils.Log( "Error loading file: " + path + ", " + textureLoader.error );
                // Uncached again, so a later call tries the download anew.
                cacheDictionary.Remove( objTexturePath );
            }
        }

        yield return 0;
    }
}
