/*
 * Eases the object's scale toward a target scale every frame, so callers only need to set targets.
 * On appearing it starts small and grows, while dragged it aims for 1.5 times normal size, and
 * afterwards it returns to normal.
 */
using UnityEngine;

//Sitzt auf dem "Container" eines Objekts: laesst das Icon beim Erscheinen aufploppen und beim Ziehen groesser werden
public class IconScaler : MonoBehaviour
{
    private Vector3 normalGroesse = Vector3.one;
    private Vector3 zielGroesse = Vector3.one;
    private float geschwindigkeit = 5f;

    private void Awake()
    {
        // The scale at Awake is the reference size, and every later target is a multiple of it.
        normalGroesse = transform.localScale;
        zielGroesse = normalGroesse;
    }

    private void Update()
    {
        // Each frame closes speed times deltaTime of the remaining gap, capped at all of it; at
        // speed 5 and 60 fps that is about 8% per frame.
        transform.localScale = Vector3.Lerp(transform.localScale, zielGroesse, Mathf.Clamp01(geschwindigkeit * Time.deltaTime));
    }

    public void ScaleUpAtBeginning()
    {
        transform.localScale = normalGroesse * 0.1f;
        zielGroesse = normalGroesse;
    }

    public void ScaleToDragSize(float parGeschwindigkeit)
    {
        geschwindigkeit = parGeschwindigkeit;
        zielGroesse = normalGroesse * 1.5f;
    }

    public void ScaleToNormalSize(float parGeschwindigkeit)
    {
        geschwindigkeit = parGeschwindigkeit;
        zielGroesse = normalGroesse;
    }
}
