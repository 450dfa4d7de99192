using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Text entry field shown in its child "Text" TextMesh. It reads the physical keyboard every frame,
/// or a TouchScreenKeyboard when one is open. It does nothing while off.
/// </summary>
public class MyInputField : MonoBehaviour
{
    //INPUT STRINGS
    string finalText = "";
    /// <summary>
    /// Cursor glyph shown after the text. Update toggles it between "l" and "" to make it blink.
    /// </summary>
    string blinkText = "l";

    //BLINKING CURSOR
    bool zeigeL = true;

    //ON_OFF
    bool on;

    //TEXT
    TextMesh textM;

    //TextTyping
    float vergangeneZeit;
    /// <summary>
    /// Time since the last backspace deletion. It limits deletions to one per 0.15 s while
    /// Backspace is held.
    /// </summary>
    float warteZeit;
    /// <summary>
    /// Set by useInput when the text changed. Update resets it after pushing the change, so the
    /// next frame does not send it again.
    /// </summary>
    bool typed;
    /// <summary>
    /// Length limit used by addKeyToText, and also passed as the character limit to the virtual
    /// keyboard.
    /// </summary>
    const short maxStringLength = 40;

    //LinkOtherTextScript
    bool linkedTextEditor;
    DrawText linkedTextScript;

    //MOBILE
    TouchScreenKeyboard keyboard;
    TouchScreenKeyboard.Status status;
    /// <summary>
    /// Text at the moment the virtual keyboard opened. It is restored when the input is canceled.
    /// </summary>
    string textBefore;

    //####-INITIAL_SET-########################################################

    /// <summary>
    /// Sets important values for a chosen InputField and is called when a player selects a field.
    /// </summary>
    private void initialisieren()
    {
        vergangeneZeit = 0;
        warteZeit = 0;
        // updateUIText writes to textM. SetOn(true) must therefore run before anything that
        // updates the displayed text.
        textM = transform.Find("Text").GetComponent<TextMesh>();
    }

    //####-SET_UI_TEXT-########################################################

    void Update()
    {
        if(on) //InputField was selected
        {
            if(keyboard != null) //checks if a virtual tablet keyboard is used for input
            {
                status = keyboard.status; //actualize status

                // While the keyboard is Visible, its text is copied every frame so the field and
                // any linked DrawText update live.
                if (status == TouchScreenKeyboard.Status.Visible || status == TouchScreenKeyboard.Status.Done || status == TouchScreenKeyboard.Status.LostFocus) //set when keyboard is closed to confirm input or the user starts typing
                {
                    finalText = keyboard.text;
                    updateUIText();
                    updateTextIfSelected();
                } 
                else if (status == TouchScreenKeyboard.Status.Canceled) //set when the input is discarded and the old value needs to be restored
                {
                    finalText = textBefore;
                    updateUIText();
                    updateTextIfSelected();
                }
                // Once the keyboard closes, the reference is dropped. The Done or Cancel result is
                // then applied only once, and from the next frame the physical keyboard branch
                // runs.
                if (status != TouchScreenKeyboard.Status.Visible)
                    keyboard = null;
            }
            else //otherwise desktop method is used (physical keyboard)
            {
                if (useInput())
                {
                    updateUIText();
                    updateTextIfSelected();
                    typed = false;
                }

                vergangeneZeit = vergangeneZeit + Time.deltaTime;
                // Toggles every 0.5 s, giving a full blink cycle of 1 s. The counter is reset to
                // 0, not reduced by 0.5, so frame overshoot is dropped.
                if (vergangeneZeit > 0.5f)
                {
                    if (zeigeL)
                    {
                        blinkText = "";
                        zeigeL = false;
                        updateUIText();
                    }
                    else
                    {
                        blinkText = "l";
                        zeigeL = true;
                        updateUIText();
                    }
                    vergangeneZeit = 0;
                }
            }
        }
    }

    /// <summary>
    /// Actualize UI text including the finalText string and the blinking cursor (updated by automatic UI control in Update()).
    /// </summary>
    private void updateUIText()
    {
        // The cursor glyph is part of the displayed text only. finalText and GetFinalText never
        // include it.
        textM.text = finalText + blinkText;
    }

    //####-LINK_SELECTED_TEXT-#################################################

    /// <summary>
    /// Links the InputField with a selected text from the editor so the text can be edited.
    /// </summary>
    public void SetLinkSelectedText_toEditor(DrawText par)
    {
        // The field first shows the DrawText's current text. Later edits flow back to it through
        // updateTextIfSelected.
        finalText = par.GetTextDM().Text;
        updateUIText();
        linkedTextEditor = true;
        linkedTextScript = par;

        //DE-SELECT TEXT OBJECT
        transform.Find("Select").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
    }

    /// <summary>
    /// Passes the InputField text on to the linked DrawText script, if one is linked.
    /// </summary>
    private void updateTextIfSelected()
    {
        if(linkedTextEditor)
        {
            // The reference is kept after unlinking; only the flag decides whether edits are
            // forwarded.
            linkedTextScript.SetText(finalText);
        }
    }

    /// <summary>
    /// Removes the link between the selected DrawText script and the InputField.
    /// </summary>
    public void UnlinkTextEditor()
    {
        linkedTextEditor = false;

        //SELECT TEXT OBJECT
        transform.Find("Select").GetComponent<ColorSetter>().SetUnitySpriteColor(2);

        deactivateVirtualKeyboard();
    }

    //####-TEXT_INPUT-#########################################################

    /// <summary>
    /// Adds given string to the end of the InputField.
    /// </summary>
    bool addKeyToText(string par)
    {
        // The length is checked before appending, and the whole input string is added. A frame
        // carrying two characters at length 39 ends at 41.
        if(finalText.Length < maxStringLength)
        {
            finalText = finalText + par;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads physical keyboard input and choices wether to delete the last character or add the typed character to the end of the InputField text. Returns true when a character has been added or deleted.
    /// </summary>
    bool useInput()
    {
        // Frames where Backspace or Return is held are skipped, so their control characters are
        // never appended. Any other character typed in those frames is dropped as well.
        if(Input.inputString != "" && !Input.GetKey(KeyCode.Backspace) && !Input.GetKey(KeyCode.Return))
        {
            // Overwrites typed. It is false when the text is already at the limit.
            typed = addKeyToText(Input.inputString);
        }

        //Delte character if backspace pressed
        warteZeit = warteZeit + Time.deltaTime;
        if (warteZeit >= 0.15f && Input.GetKey(KeyCode.Backspace) && finalText.Length > 0)
        {
            finalText = finalText.Remove(finalText.Length - 1, 1);
            warteZeit = 0;
            typed = true;
        }

        return typed;
    }

    /// <summary>
    /// Retruns the InputField text as a string.
    /// </summary>
    public string GetFinalText()
    {
        return finalText;
    }

    //####-TVSwitch-###########################################################

    /// <summary>
    /// Possibility to put the script into an on- or off-state so text input and the blinking cursor will be enabled. Default state is off.
    /// </summary>
    public void SetOn(bool par) //TVSwitch
    {
        on = par;

        if (on)
            initialisieren();
        else
            linkedTextEditor = false;

        // On handheld devices the text collider is always disabled. Elsewhere it follows the on
        // state.
        if (SystemInfo.deviceType == DeviceType.Handheld)
            transform.Find("Text").GetComponent<Collider>().enabled = false;
        else
            transform.Find("Text").GetComponent<Collider>().enabled = par;
    }

    //####-MOBILE-#############################################################

    /// <summary>
    /// Hides the virtual mobile keyboard.
    /// </summary>
    public void deactivateVirtualKeyboard()
    {
        if (keyboard != null)
        {
            keyboard.active = false;
        }
    }

    /// <summary>
    /// Opens the virtual mobile keyboard.
    /// </summary>
    public void TextField_Select() //called from parent TextBox_Script
    {
        // Snapshot taken before opening, so a Canceled status can restore it.
        textBefore = finalText;
        // No autocorrection, single line, not secure, not alert, no placeholder, and limited to
        // maxStringLength characters.
        keyboard = TouchScreenKeyboard.Open(finalText, TouchScreenKeyboardType.Default, false, false, false, false, "", maxStringLength);
    }
}
