/*
 * Scrolls the renderer's main texture along v at iSpeed units per second and, when an AudioSource
 * exists, mirrors GlobalVars.isSound into its volume.
 */
using System;
using UnityEngine;

[Serializable]
public class TextureAnim : MonoBehaviour
{
    public float iSpeed;
    private Material mMaterial;
    private float mTime;
    
    public virtual void Start()
    {
        mMaterial = renderer.material;
        mTime = 0;
    }
    
    public virtual void Update()
    {
        // For a positive iSpeed the offset keeps falling; for example, iSpeed 0.5 after 2 s gives
        // (0, -1).
        mTime -= Time.deltaTime * iSpeed;
        mMaterial.SetTextureOffset("_MainTex", new Vector2(0, mTime));
        if (audio)
        {
            if (Mathf.Abs(GlobalVars.isSound - 1) != 0 && audio.volume == 0)
                audio.volume = 1;
            else
            {
                if (Mathf.Abs(GlobalVars.isSound - 1) == 0 && audio.volume == 1)
                    audio.volume = 0;
            }
        }
    }
}
