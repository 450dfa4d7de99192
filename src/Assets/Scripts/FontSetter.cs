using UnityEngine;

//Setzt eine Schrift auf alle TextMeshes eines Objekts und seiner Kinder
public class FontSetter
{
    public void LoadFontOnThisAndItsChildren(Font font, Transform parent, bool includeInactive)
    {
        foreach (TextMesh text in parent.GetComponentsInChildren<TextMesh>(includeInactive))
        {
            text.font = font;
            text.GetComponent<MeshRenderer>().material = font.material;
        }
    }
}
