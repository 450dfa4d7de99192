/*
 * Places a text drawing on the ice from its DrawText_DataModel. zeichnen copies position,
 * rotation, text and scale from the model into the Container, Form and CenterHandle children.
 * Edits such as SetText, SetBold and Verschieben change the model first and then redraw. Rotation
 * runs the other way: the Rotator turns Form, and SaveRotation copies that angle back into the
 * model.
 */
using UnityEngine;

//Ein Text auf dem Eis ("Form", drehbar); Dreh- und Loeschen-Griff liegen im Kind "Container" an seiner Stelle
public class DrawText : Zeichnung
{
    private DrawText_DataModel textDM;

    /// <summary>
    /// The base class reads the data model through this property.
    /// </summary>
    protected override DrawElement element { get { return textDM; } }

    public void Initialisieren(DrawText_DataModel par)
    {
        textDM = par;
        zeichnen();
        SelectText(false, false);
        MakeVisible(true, true);
    }

    public DrawText_DataModel GetTextDM() { return textDM; }

    public override DrawingType Typ { get { return DrawingType.Text; } }

    public void SelectText(bool par, bool ocMode) { Auswaehlen(par, ocMode); }

    public override void Auswaehlen(bool par, bool ocMode)
    {
        base.Auswaehlen(par, ocMode);
        Transform delete = transform.Find("Container/Delete");
        // The delete and rotate handles work only while the text is selected in ocMode; being
        // selected alone leaves them off.
        delete.GetComponent<Renderer>().enabled = par && ocMode;
        delete.GetComponent<Collider>().enabled = par && ocMode;
        transform.Find("Container/Rotator/Hook").GetComponent<Collider>().enabled = par && ocMode;
    }

    public void SetText(string par)
    {
        textDM.Text = par;
        zeichnen();
    }

    public void SetBold(bool par)
    {
        textDM.Bold = par;
        zeichnen();
    }

    public void StartRotator(bool par)
    {
        transform.Find("Container/Rotator").GetComponent<Rotator>().SetOn(par);
    }

    public void SaveRotation()
    {
        // Call this after rotating, because the next zeichnen resets Form's angle from the stored
        // Rotation.
        textDM.Rotation = transform.Find("Form").localEulerAngles.y;
    }

    public override Vector3 GetMitte()
    {
        return new Vector3(textDM.StartX, 0, textDM.StartZ);
    }

    public override void Verschieben(Vector3 delta)
    {
        // Only X and Z move, because the text lies on the ice.
        textDM.StartX += delta.x;
        textDM.StartZ += delta.z;
        zeichnen();
    }

    protected override void setAlpha(float alpha)
    {
        transform.Find("Form").GetComponent<TextMesh>().color = farbe(alpha);
    }

    protected override void zeichnen()
    {
        setzePunkt("Container", textDM.StartX, textDM.StartZ);
        setzePunkt("Form", textDM.StartX, textDM.StartZ);
        setzePunkt("CenterHandle", textDM.StartX, textDM.StartZ);
        transform.Find("Form").localEulerAngles = new Vector3(0, textDM.Rotation, 0);
        TextMesh text = transform.Find("Form").GetComponent<TextMesh>();
        text.text = textDM.Text;
        // Bold text is drawn 20% larger: at Size 2 the scale is 0.2 normally and 0.24 when bold.
        transform.Find("Form").localScale = Vector3.one * (textDM.Bold ? 0.12f : 0.1f) * textDM.Size;
        // Every redraw restores full opacity.
        setAlpha(1f);
    }
}
