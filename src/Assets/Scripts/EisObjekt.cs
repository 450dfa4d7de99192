/*
 * Provides selection and coloring shared by simple ice objects, and relies on a fixed child
 * layout: Container/Select, Delete, and an optional Rotator/Hook. markieren colors the select
 * sprite 1 when selected, 2 when selected in ocMode, and 3 when not selected. It enables the
 * handles only when the object is selected in ocMode.
 */
using UnityEngine;

//Gemeinsames der einfachen Objekte auf dem Eis (Puck, Tor, Huetchen, Stock, Bande, Reifen):
//Markieren (Select-Sprite, Delete- und Dreh-Griff) und Schwarzfaerben
public abstract class EisObjekt : MonoBehaviour
{
    protected void markieren(bool par, bool ocMode, bool loeschbar = true)
    {
        transform.Find("Container/Select").GetComponent<ColorSetter>().SetUnitySpriteColor(par ? (ocMode ? 2 : 1) : 3);
        // loeschbar lets a subclass keep the delete handle hidden even while selected; Puck uses
        // this.
        griffAktivieren(transform.Find("Delete"), par && ocMode && loeschbar);
        Transform hook = transform.Find("Rotator/Hook");
        // Objects without a Rotator child skip the rotate handle.
        if (hook != null)
        {
            hook.GetComponent<ColorSetter>().SetUnitySpriteColor(par && ocMode ? 2 : 3);
            hook.GetComponent<Collider>().enabled = par && ocMode;
        }
    }

    private void griffAktivieren(Transform griff, bool par)
    {
        foreach (Renderer r in griff.GetComponentsInChildren<Renderer>())
            r.enabled = par;
        griff.GetComponent<Collider>().enabled = par;
    }

    protected void schwarzFaerben(bool par)
    {
        foreach (ColorSetter cs in transform.Find("Container").GetComponentsInChildren<ColorSetter>())
            if (cs.transform.name != "Select")
                cs.SetUnitySpriteColor(par ? ColorSetter.SpriteColors.BLACK : ColorSetter.SpriteColors.ORIGINAL);
    }

    public void StartRotator(bool par)
    {
        transform.Find("Rotator").GetComponent<Rotator>().SetOn(par);
    }
}
