/*
 * Swaps this renderer's main material texture between the two assigned textures when either method
 * is called.
 */
using UnityEngine;

public class TextureSwitcher : MonoBehaviour {

    public Texture Tex1;
    public Texture Tex2;

    public void SwitchToTex2()
    {
        GetComponent<Renderer>().material.mainTexture = Tex2;
    }

    public void SwitchToTex1()
    {
        GetComponent<Renderer>().material.mainTexture = Tex1;
    }

	
}
