/*
 * Colors this object's SpriteRenderer, TextMesh or MeshRenderer from three colors set in the
 * inspector. The color is chosen by a number (1, 2, or anything else), by a colorState cast to
 * that number, or by an ORIGINAL/BLACK choice. Each setter looks the renderer up with GetComponent
 * on every call, so the renderer must sit on the same GameObject as this component.
 */
using UnityEngine;

//Setzt die Farbe eines GUI- oder Spielfeldelements (Sprite, TextMesh, MeshRenderer) auf eine seiner drei Farben:
//1 = aktiv, 2 = hervorgehoben, 3 = inaktiv
public class ColorSetter : MonoBehaviour
{
    public enum Colors { sprite1 = 1, sprite2 = 2, sprite3 = 3, textmesh1 = 1, textmesh2 = 2, textmesh3 = 3 }
    public enum SpriteColors { ORIGINAL, BLACK }
    public enum MeshColors { ORIGINAL, BLACK }

    public Color Color1 = Color.white;
    public Color Color2 = Color.yellow;
    public Color Color3 = Color.grey;

    private Color getColor(int par)
    {
        // Any value other than 1 or 2, for example 0 or 3, falls through to Color3.
        return par == 1 ? Color1 : par == 2 ? Color2 : Color3;
    }

    public void SetUnitySpriteColor(int par)
    {
        GetComponent<SpriteRenderer>().color = getColor(par);
    }

    public void SetUnitySpriteColor(colorState par)
    {
        SetUnitySpriteColor((int)par);
    }

    public void SetUnitySpriteColor(SpriteColors par)
    {
        // Black keeps Color1's alpha, so a half-transparent original stays just as transparent.
        GetComponent<SpriteRenderer>().color = par == SpriteColors.ORIGINAL ? Color1 : new Color(0, 0, 0, Color1.a);
    }

    public void SetUnitySpriteColorAlphaHalf(bool par)
    {
        SpriteRenderer sprite = GetComponent<SpriteRenderer>();
        Color c = sprite.color;
        // Only alpha changes, and the RGB of whichever color was set last is kept.
        c.a = par ? 0.5f : 1f;
        sprite.color = c;
    }

    public void SetTextMeshColor(int par)
    {
        GetComponent<TextMesh>().color = getColor(par);
    }

    public void SetTextMeshColor(colorState par)
    {
        SetTextMeshColor((int)par);
    }

    public void SetMeshRendererColor(MeshColors par)
    {
        GetComponent<MeshRenderer>().material.color = par == MeshColors.ORIGINAL ? Color1 : Color3;
    }
}
