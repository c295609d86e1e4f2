/*
 * On every enable, puts the Christmas texture on the renderer's material when the GameManager's
 * Christmas flag is set and both the renderer and the texture are assigned.
 */
using UnityEngine;

public class SpecialEventTexture : MonoBehaviour
{
    public Texture2D christmasTexture;
    public MeshRenderer mRenderer;

    void OnEnable()
    {
        if ( mRenderer != null && GameManager.instance.isChristmas && mRenderer.material.mainTexture != christmasTexture && christmasTexture != null )
        {
            mRenderer.material.mainTexture = christmasTexture;
        }
    }
}
