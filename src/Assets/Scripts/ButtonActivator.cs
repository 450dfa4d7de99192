using UnityEngine;

//Schaltet einen GUI-Button an oder aus: aus heisst nicht mehr klickbar und halb durchsichtig
public class ButtonActivator : MonoBehaviour
{
    public void Activate(bool par)
    {
        foreach (Collider c in GetComponentsInChildren<Collider>())
            c.enabled = par;
        foreach (ColorSetter cs in GetComponentsInChildren<ColorSetter>())
            if (cs.GetComponent<SpriteRenderer>() != null)
                cs.SetUnitySpriteColorAlphaHalf(!par);
    }
}
