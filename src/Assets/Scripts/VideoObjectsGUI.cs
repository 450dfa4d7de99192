/*
 * Controls the video objects panel. It has two tabs, a drawing panel and a DRAWING_FREE panel, and
 * inside the drawing panel a choice of line, square, circle or text, each showing its own option
 * groups. Every change first hides the affected children or sets them to the INACTIVE color, then
 * turns on those for the new choice, so nothing from an earlier selection stays visible. All
 * children are found by fixed paths under NORMAL/VIDEO/VIDEO_OBJECTS, so renaming or moving one in
 * the scene breaks the matching Find call. drawingSelected links the two levels: switchTab only
 * re-enables the text input when the text type is selected.
 */
using UnityEngine;

public class VideoObjectsGUI : Singleton<VideoObjectsGUI>
{
    /// <summary>
    /// Color indices passed to ColorSetter for the selected and unselected look of tab buttons and
    /// type icons.
    /// </summary>
    private const int ACTIVE = 1;
    private const int INACTIVE = 3;

    private bool inRec = true;

    /// <summary>
    /// Current drawing type: 1 line, 2 square, 3 circle, 4 text. It starts at 0, so the first
    /// sub-select call always rebuilds the panel.
    /// </summary>
    private short drawingSelected;

    /// <summary>
    /// Resets to the first tab with the line type. If line is already selected, the sub-select call
    /// skips switchVideoDrawing, and the option groups stay as the line type last set them.
    /// </summary>
    public void InitGUIToDefault()
    {
      
        this.inRec = false;
        VideoDrawing_Select();
        VideoDrawing_SubSelect_Line_Select();
      
        this.inRec = true;
    }

    public void VideoDrawing_Select()
    {
        // switchTab(1) reads drawingSelected, so before any sub-select has run the text input
        // stays off.
        switchTab(1);
    }

    public void VideoDrawingFree_Select()
    {
        switchTab(2);
    }

    /// <summary>
    /// Hides both panels, switches off the text input and greys both tab buttons, then shows the
    /// chosen panel and colors its tab ACTIVE. On tab 1 the text input is switched on again only
    /// when drawingSelected is 4; the active flag of the VO_TEXT_INPUT object is left as
    /// switchVideoDrawing set it. A tab number other than 1 or 2 prints a message and leaves both
    /// panels hidden.
    /// </summary>
    private void switchTab(short tabNr)
    {
        this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING").gameObject.SetActive(false);
        this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/VO_TEXT_INPUT").GetComponent<MyInputField>().SetOn(false);
        this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING_FREE").gameObject.SetActive(false);

        this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_Tabs/1_Drawing_TabButton/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(INACTIVE);
        this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_Tabs/1_Drawing_TabButton/Graphic/Text").GetComponent<ColorSetter>().SetTextMeshColor(INACTIVE);
        this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_Tabs/2_DrawingFree_TabButton/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(INACTIVE);
        this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_Tabs/2_DrawingFree_TabButton/Graphic/Text").GetComponent<ColorSetter>().SetTextMeshColor(INACTIVE);

        switch (tabNr)
        {
            case 1:
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING").gameObject.SetActive(true);
                if (this.drawingSelected == 4)
                {
                    this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/VO_TEXT_INPUT").GetComponent<MyInputField>().SetOn(true);
                }
              
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_Tabs/1_Drawing_TabButton/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(ACTIVE);
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_Tabs/1_Drawing_TabButton/Graphic/Text").GetComponent<ColorSetter>().SetTextMeshColor(ACTIVE);
                break;

            case 2:
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING_FREE").gameObject.SetActive(true);
               
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_Tabs/2_DrawingFree_TabButton/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(ACTIVE);
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_Tabs/2_DrawingFree_TabButton/Graphic/Text").GetComponent<ColorSetter>().SetTextMeshColor(ACTIVE);
                break;

            default:
                print("Achtung! falscher parameter!");
                break;
        }
    }

    /// <summary>
    /// Each sub-select stores its type number and rebuilds the options only when that number
    /// differs from the current one, so selecting the current type again does nothing.
    /// </summary>
    public void VideoDrawing_SubSelect_Line_Select()
    {

        if (this.drawingSelected != 1)
        {

            this.drawingSelected = 1;
            switchVideoDrawing(this.drawingSelected);
        }
    }

    public void VideoDrawing_SubSelect_Square_Select()
    {

        if (this.drawingSelected != 2)
        {

            this.drawingSelected = 2;
            switchVideoDrawing(this.drawingSelected);
        }
    }

    public void VideoDrawing_SubSelect_Circle_Select()
    {
        if (this.drawingSelected != 3)
        {

            this.drawingSelected = 3;
            switchVideoDrawing(this.drawingSelected);
        }
    }

    public void VideoDrawing_SubSelect_Text_Select()
    {
 
        if (this.drawingSelected != 4)
        {
            this.drawingSelected = 4;
            switchVideoDrawing(this.drawingSelected);
        }
    }
    
    /// <summary>
    /// Greys every type icon and hides ARROW, FILL, BOLD, COLOR, SIZE, the help and the text input,
    /// then enables the set for par. Line gets ARROW, square and circle get FILL, text gets BOLD
    /// and the text input, and all four get COLOR and SIZE. The help group is shown for every type
    /// except text. Any other value leaves everything hidden and prints a message.
    /// </summary>
    private void switchVideoDrawing(short par)
    {
        this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/TYPE_SELECT/StraightLine/Line").GetComponent<ColorSetter>().SetUnitySpriteColor(INACTIVE);
        this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/TYPE_SELECT/StraightLine/Triangle").GetComponent<ColorSetter>().SetUnitySpriteColor(INACTIVE);
        this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/TYPE_SELECT/Square/Line").GetComponent<ColorSetter>().SetUnitySpriteColor(INACTIVE);
        this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/TYPE_SELECT/Square/Line (1)").GetComponent<ColorSetter>().SetUnitySpriteColor(INACTIVE);
        this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/TYPE_SELECT/Square/Line (2)").GetComponent<ColorSetter>().SetUnitySpriteColor(INACTIVE);
        this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/TYPE_SELECT/Square/Line (3)").GetComponent<ColorSetter>().SetUnitySpriteColor(INACTIVE);
        this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/TYPE_SELECT/Circle/Selected").GetComponent<ColorSetter>().SetUnitySpriteColor(INACTIVE);
        this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/TYPE_SELECT/Text/Line (1)").GetComponent<ColorSetter>().SetUnitySpriteColor(INACTIVE);
        this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/TYPE_SELECT/Text/Line (2)").GetComponent<ColorSetter>().SetUnitySpriteColor(INACTIVE);



        this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/ARROW").gameObject.SetActive(false);
        this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/FILL").gameObject.SetActive(false);
        this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/BOLD").gameObject.SetActive(false);
        this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_HELP").gameObject.SetActive(false);
        // The text input is both deactivated and switched off through MyInputField; case 4 undoes
        // both.
        this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/VO_TEXT_INPUT").gameObject.SetActive(false);
        this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/VO_TEXT_INPUT").GetComponent<MyInputField>().SetOn(false);
        this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/COLOR").gameObject.SetActive(false);
        this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/SIZE").gameObject.SetActive(false);

        switch (par)
        {
            // linie
            case 1:
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/TYPE_SELECT/StraightLine/Line").GetComponent<ColorSetter>().SetUnitySpriteColor(ACTIVE);
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/TYPE_SELECT/StraightLine/Triangle").GetComponent<ColorSetter>().SetUnitySpriteColor(ACTIVE);
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/ARROW").gameObject.SetActive(true);
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/COLOR").gameObject.SetActive(true);
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/SIZE").gameObject.SetActive(true);
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_HELP").gameObject.SetActive(true);
                break;

            // quadrat
            case 2:
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/TYPE_SELECT/Square/Line").GetComponent<ColorSetter>().SetUnitySpriteColor(ACTIVE);
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/TYPE_SELECT/Square/Line (1)").GetComponent<ColorSetter>().SetUnitySpriteColor(ACTIVE);
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/TYPE_SELECT/Square/Line (2)").GetComponent<ColorSetter>().SetUnitySpriteColor(ACTIVE);
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/TYPE_SELECT/Square/Line (3)").GetComponent<ColorSetter>().SetUnitySpriteColor(ACTIVE);
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/FILL").gameObject.SetActive(true);
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/COLOR").gameObject.SetActive(true);
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/SIZE").gameObject.SetActive(true);
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_HELP").gameObject.SetActive(true);
                break;
            // kreis
            case 3:
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/TYPE_SELECT/Circle/Selected").GetComponent<ColorSetter>().SetUnitySpriteColor(ACTIVE);
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/FILL").gameObject.SetActive(true);
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/COLOR").gameObject.SetActive(true);
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/SIZE").gameObject.SetActive(true);
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_HELP").gameObject.SetActive(true);
                break;
            //Text
            case 4:
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/TYPE_SELECT/Text/Line (1)").GetComponent<ColorSetter>().SetUnitySpriteColor(ACTIVE);
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/TYPE_SELECT/Text/Line (2)").GetComponent<ColorSetter>().SetUnitySpriteColor(ACTIVE);
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/BOLD").gameObject.SetActive(true);
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/COLOR").gameObject.SetActive(true);
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/SIZE").gameObject.SetActive(true);
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/VO_TEXT_INPUT").gameObject.SetActive(true);
                this.transform.Find("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/VO_TEXT_INPUT").GetComponent<MyInputField>().SetOn(true);
                break;

            default:
                print("This group box was not defined!!!");
                break;
        }
        
    }

}
