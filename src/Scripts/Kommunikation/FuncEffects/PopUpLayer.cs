/*
 * Shows and hides a popup overlay whose look depends on a popup state. SetOn records the state,
 * lays out its bars and texts when turning on, then hides every child part and re-enables only the
 * ones that state uses. PopUp_Outside_Select reads the recorded state and only acts for
 * EDIT_TAC_VIEW. There it hides the tactic views, switches the popup off through SetOn and
 * unfreezes the creator, so SetOn must have set that state first.
 */
using UnityEngine;

public class PopUpLayer : Singleton<PopUpLayer>
{
    /// <summary>
    /// Written on every SetOn call, including calls with par false, and read by
    /// PopUp_Outside_Select to decide what a click outside means.
    /// </summary>
    private PopupState currentPopupState;
    /// <summary>
    /// Each call resets all parts to hidden and then enables a subset, so what shows depends only
    /// on this call's state, never on an earlier one.
    /// </summary>
    public void SetOn(bool par, PopupState parPopupState, string customText)
    {
        currentPopupState = parPopupState;
        // Layout is only recomputed when switching on; with par false the last positions and sizes
        // are kept and only the visibility reset below runs.
        if (par == true)
        {
            var drawDimens = new Vector2(13.34f, 1.3f);
            // In PLAYER state the top bar is thinner (1.3 high at y 4.45), the bottom bar is 0.92
            // high at y -4.53 and the views are lifted 0.4.
            if (Singleton<CreatorGUI>.Instance.GetCreatorState() == CreatorState.PLAYER)
            {
                transform.Find("TextUp").localPosition = new Vector3(0f, 4.31f, -0.2f);
                // Reached through the parent, so this object needs a sibling with the path
                // NORMAL/DRILL/TAC_VIEWS/VIEWS, or Find returns null and the assignment throws.
                transform.parent.Find("NORMAL/DRILL/TAC_VIEWS/VIEWS").localPosition = new Vector3(0f, 0.4f, -1.2f);
                transform.Find("LayerUp").localPosition = new Vector3(0f, 4.45f, 0f);
                drawDimens.x = 13.34f;
                drawDimens.y = 1.3f;
                transform.Find("LayerUp").GetComponent<SpriteRenderer>().size = drawDimens;
                transform.Find("LayerDown").localPosition = new Vector3(0f, -4.53f, 0f);
                drawDimens.x = 13.35f;
                drawDimens.y = 0.92f;
                transform.Find("LayerDown").GetComponent<SpriteRenderer>().size = drawDimens;
            }
            else
            {
                // Outside PLAYER the bars are taller (1.8 and 1.7) and sit nearer the centre (y
                // 4.05 and -4.25), and the views go back to y 0.
                transform.Find("TextUp").localPosition = new Vector3(0f, 4.31f, -0.2f);
                transform.parent.Find("NORMAL/DRILL/TAC_VIEWS/VIEWS").localPosition = new Vector3(0f, 0f, -1.2f);
                transform.Find("LayerUp").localPosition = new Vector3(0f, 4.05f, 0f);
                drawDimens.x = 13.34f;
                drawDimens.y = 1.8f;
                transform.Find("LayerUp").GetComponent<SpriteRenderer>().size = drawDimens;
                transform.Find("LayerDown").localPosition = new Vector3(0f, -4.25f, 0f);
                drawDimens.x = 13.35f;
                drawDimens.y = 1.7f;
                transform.Find("LayerDown").GetComponent<SpriteRenderer>().size = drawDimens;
            }

        }

        // Both texts get the same string; the switch below decides which of them, if any, is
        // drawn.
        transform.Find("TextUp").GetComponent<TextMesh>().text = customText;
        transform.Find("TextCenter").GetComponent<TextMesh>().text = customText;

        // Hide every renderer, collider and the help object first, so that a part enabled by an
        // earlier state does not stay visible or clickable.
        transform.Find("LayerUp").GetComponent<SpriteRenderer>().enabled = false;
        transform.Find("LayerDown").GetComponent<SpriteRenderer>().enabled = false;
        transform.Find("Block_WholeArea").GetComponent<SpriteRenderer>().enabled = false;
        transform.Find("TextUp").GetComponent<MeshRenderer>().enabled = false;
        transform.Find("TextCenter").GetComponent<MeshRenderer>().enabled = false;
        transform.Find("HelpMeasure").gameObject.SetActive(false);
        transform.Find("Block_WholeArea").GetComponent<BoxCollider>().enabled = false;
        transform.Find("LayerUp").GetComponent<BoxCollider>().enabled = false;
        transform.Find("LayerDown").GetComponent<BoxCollider>().enabled = false;

        switch (currentPopupState)
        {
            case PopupState.EDIT_TAC_VIEW:
                // The full-area blocker only catches clicks while the popup is on, but the bars
                // and top text are drawn even when par is false.
                transform.Find("Block_WholeArea").GetComponent<BoxCollider>().enabled = par;
                transform.Find("LayerUp").GetComponent<SpriteRenderer>().enabled = true;
                transform.Find("LayerDown").GetComponent<SpriteRenderer>().enabled = true;
                transform.Find("TextUp").GetComponent<MeshRenderer>().enabled = true;
                break;
            case PopupState.EXIT_CREATOR:
                // Only the two bars take clicks here; the full area stays passable and no text is
                // shown.
                transform.Find("LayerUp").GetComponent<BoxCollider>().enabled = true;
                transform.Find("LayerDown").GetComponent<BoxCollider>().enabled = true;
                transform.Find("LayerUp").GetComponent<SpriteRenderer>().enabled = true;
                transform.Find("LayerDown").GetComponent<SpriteRenderer>().enabled = true;
                break;
            case PopupState.LOADING_VIDEO:
            // Both states share one look: a blocking full-area layer with the centred text.
            case PopupState.RESIZING_WINDOW:
                transform.Find("Block_WholeArea").GetComponent<BoxCollider>().enabled = true;
                transform.Find("Block_WholeArea").GetComponent<SpriteRenderer>().enabled = true;
                transform.Find("TextCenter").GetComponent<MeshRenderer>().enabled = true;
                break;
            case PopupState.RESIZE_HELP_NARROW:
                transform.Find("Block_WholeArea").GetComponent<BoxCollider>().enabled = true;
                transform.Find("Block_WholeArea").GetComponent<SpriteRenderer>().enabled = true;
                transform.Find("TextCenter").GetComponent<MeshRenderer>().enabled = true;
                // The parent HelpMeasure must be active, or its active TooNarrow child still would
                // not show.
                transform.Find("HelpMeasure").gameObject.SetActive(true);
                transform.Find("HelpMeasure/TooNarrow").gameObject.SetActive(true);
                transform.Find("HelpMeasure/TooWide").gameObject.SetActive(false);
                break;
            case PopupState.RESIZE_HELP_WIDE:
                transform.Find("Block_WholeArea").GetComponent<BoxCollider>().enabled = true;
                transform.Find("Block_WholeArea").GetComponent<SpriteRenderer>().enabled = true;
                transform.Find("TextCenter").GetComponent<MeshRenderer>().enabled = true;
                transform.Find("HelpMeasure").gameObject.SetActive(true);
                transform.Find("HelpMeasure/TooNarrow").gameObject.SetActive(false);
                transform.Find("HelpMeasure/TooWide").gameObject.SetActive(true);
                break;
            // DRAW_MODE and OFF leave everything hidden after the reset above.
            case PopupState.DRAW_MODE:
                break;
            case PopupState.OFF:
                break;

        }

    }

    /// <summary>
    /// Only EDIT_TAC_VIEW reacts. The other listed states ignore the click, and OFF or any unlisted
    /// state falls to the default log line.
    /// </summary>
    public void PopUp_Outside_Select()
    {
        switch (currentPopupState)
        {
            case PopupState.EDIT_TAC_VIEW:
                transform.parent.Find("NORMAL/DRILL/TAC_VIEWS/VIEWS").gameObject.SetActive(false);
                // Passing OFF with an empty text hides all parts and clears both texts, so a
                // second outside click lands in the default branch.
                SetOn(false, PopupState.OFF, "");
                Singleton<CreatorGUI>.Instance.FreezeCreatorState(false);
                break;
            case PopupState.EXIT_CREATOR:
                break;
            case PopupState.DRAW_MODE:
                break;
            case PopupState.LOADING_VIDEO:
                break;
            case PopupState.RESIZING_WINDOW:
                break;
            case PopupState.RESIZE_HELP_NARROW:
                break;
            case PopupState.RESIZE_HELP_WIDE:
                break;
            default: print("this should not happen");
                break;
        }


    }

}
