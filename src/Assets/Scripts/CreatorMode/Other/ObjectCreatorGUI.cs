/*
 * Keeps the drill creator panel's current choices in private fields and mirrors each change on
 * child objects found by path under "NORMAL/DRILL/OBJECT_CREATOR". The choices are preset, player
 * position, stick side, colour block, number, puck count, goal size, other object kind and drawing
 * type, size, colour, fill, bold and arrows. Tab selectors swap panels and tell ObjectCreatorLogic
 * which creation state is active. Sub-selectors change a field, redraw its buttons and, when
 * ObjectCreatorLogic reports a matching object selected, push every current value onto that
 * object. They then append an undo Record to spielfeldScript.GetAufnahmen() and refresh the undo
 * button. Awake must run before any method that touches spielfeldScript, and InitGUIToDefault
 * clears inRec while it resets, so the reset creates no undo records.
 */
using UnityEngine;

public class ObjectCreatorGUI : Singleton<ObjectCreatorGUI> {

	// variables for the 7 different tabs in the Object Creator GUI...
	
	// Presets...
	private short presetSelected = 1;
		
	// Players...
	private bool inRec = true;
	/// <summary>
	/// Stick side shown on the player tab: false means the left button is highlighted and true
	/// means the right one. Only SetRightSelectedOnlyGUI writes it, and the guarded stick-side
	/// selectors compare against it so a repeated tap does nothing.
	/// </summary>
	private bool rightSelected = false;
	/// <summary>
	/// Starts as VERTEIDIGUNG, so the first Player_SubPosition_Offense_Select (as made by
	/// InitGUIToDefault) passes its guard and redraws. It also decides which range limits
	/// playerNumberAktualisieren applies, because COACH has its own bounds.
	/// </summary>
	private SpielerPosition pos = SpielerPosition.VERTEIDIGUNG;
	/// <summary>
	/// Index 1 to 6 of the colour block swatch highlighted on the player tab, in the order of the
	/// six Col_Select_ children in SetBlockSelectedOnlyGUI.
	/// </summary>
	private short blockSelected = 1;
	/// <summary>
	/// Besides the encoded negatives, zero is shown as "-" and positive values as digits. Stepping
	/// keeps values between -10 and 99, or between 0 and 9 while the position is COACH.
	/// </summary>
	private short playerNumber = 1; // -1 = coach, -2 = left, -3 = right, -4 = left-winger(LW), -5 = right-winger(RW), -6 = left-dman(LD), -7 = right-dman(RD), -8 = goalie(G), -9 = forward(F), -10 = dman(D)
	// number hold...
	private bool numberHoldStarted = false;
	/// <summary>
	/// Accumulator for the hold-to-repeat timing that Update advances. Reset to 0 on each press of
	/// the number buttons and to 1 after each repeated step.
	/// </summary>
	private float numberHoldTime = 0f;
	/// <summary>
	/// Direction of the repeated step while a number button is held. The Add button sets it to true
	/// and the Substract button sets it to false.
	/// </summary>
	private bool numberHoldIncrement = true;
	
	// Obstacles...
	private short obstacleSelected = 1;
	
	// Pucks...
	private bool manyPucksSelected = true;
	
	// Goals...
	private bool tinyGoalSelected = true;
	
	// Other...
	private short otherSelected = 1;
	
	// Drawing...
	private short drawingSelected = 0;
	/// <summary>
	/// Stroke or text size for new and selected drawings. drawingSizeAktualisieren keeps it between
	/// 1 and 3, but SetDrawingSizeOnGUI itself stores any value it is given.
	/// </summary>
	private short drawingSize = 2;
	/// <summary>
	/// Index 1 to 6 of the highlighted drawing colour swatch, as laid out in
	/// SetDrawingColorSelectedOnGUI.
	/// </summary>
	private short drawingColor = 1;
	/// <summary>
	/// Fill flag used only for the square and circle drawing types. Toggled by
	/// Drawing_SubFill_Select.
	/// </summary>
	private bool drawingFill = true;
	/// <summary>
	/// Bold flag used only for the text drawing type.
	/// </summary>
	private bool drawingTextBold = true;
	/// <summary>
	/// Arrowhead flags for the line drawing type. With the defaults set by InitGUIToDefault, a new
	/// line has an arrow at its end and none at its start.
	/// </summary>
	private bool drawingLineArrowStart = false;
	private bool drawingLineArrowEnd = true;
		
	/// <summary>
	/// Field logic used for the data model, deletions and the undo record list. It is cached once
	/// in Awake.
	/// </summary>
	private SpielfeldLogik spielfeldScript;
	
	// methods...
	void Awake() {
		// Cached here so that later handlers do not look up the singleton each time. Handlers that
		// use spielfeldScript would fail with a null reference if they ran before this.
		spielfeldScript = Singleton<SpielfeldLogik>.Instance;
	}

	/// <summary>
	/// Auto-repeat for a held number button. Each frame adds 2×deltaTime, so the threshold of 1 is
	/// reached after about 0.5 s. From then on each frame adds 12×deltaTime in total, so crossing 2
	/// takes about 1/12 s. The step then resets the value to 1, and this gives roughly twelve steps
	/// per second after the first half second.
	/// </summary>
	void Update() {
		if (numberHoldStarted) {
			numberHoldTime += Time.deltaTime * (2f);
			if (numberHoldTime >= (1f)) {
				// This runs in the same frame as the 2×deltaTime increment, which makes the fast
				// phase 12×deltaTime per frame rather than 10×deltaTime.
				numberHoldTime += Time.deltaTime * (10f);
				if (numberHoldTime >= (2f)) {
					// Resetting to 1 rather than 0 keeps the timer in the fast phase, so only the
					// first step waits for the slow half second.
					numberHoldTime = 1f;
					// Steps relative to the current number. Each repeated step can replace the
					// previous CHANGE_NUMBER record instead of piling up new ones (see
					// playerNumberAktualisieren).
					playerNumberAktualisieren(playerNumber, numberHoldIncrement);
				}
			}
		}
	}
	

	/// <summary>
	/// Puts every tab back to its default choices. Many selectors below only redraw when the stored
	/// value differs from the target, so the result depends on the fields' current values. For
	/// example, presetSelected starts at 1, so the preset call redraws only after another preset
	/// was chosen earlier.
	/// </summary>
	public void InitGUIToDefault() {

		// Turned off so that the player selectors below, which record changes to a selected
		// player, add no undo entries during the reset.
		inRec = false;
		
		// setting the selected tab and the variables on the GUI...
		Presets_Reg_5on5_Select();
		// Forces the "many" state first, so that the guard in Puck_SubCount_One_Select passes and
		// the single-puck icons and labels are really redrawn.
		manyPucksSelected = true;
		// Also sets the creation state to CREATE_PUCK. This is overwritten later by Player_Select.
		Puck_SubCount_One_Select();
		// Redraws only when tinyGoalSelected is true. The field starts true, so on a first call
		// the normal goal sprite and label are turned on.
		Goal_SubSize_Normal_Select();
		// Has no guard, so the cone preview and label are always redrawn. It also sets the state
		// to CREATE_OTHER.
		Other_SubSelect_Cone_Select();
		// drawingSelected starts at 0, so the first call passes the guard and runs switchDrawing
		// for the line type. A later reset while line is already chosen leaves the drawing panel
		// as it is.
		Drawing_SubSelect_Line_Select();
		// The colour, arrow, fill, bold and size setters only change the GUI and the fields. No
		// drawing on the ice is edited here.
		SetDrawingColorSelectedOnGUI(1);
		SetLineStartArrowOnGUI(false);
		SetLineEndArrowOnGUI(true);
		SetDrawingFillOnGUI(true);
		SetDrawingTextBoldOnGUI(true);
		SetDrawingSizeOnGUI(2);
		// Called after the puck, goal, other and drawing selectors on purpose. It leaves tab 2
		// visible and the creation state at CREATE_PLAYER, overriding the states those selectors
		// set.
		Player_Select();
		// pos starts as VERTEIDIGUNG, so this changes it to STURM and redraws. Because inRec is
		// false, a selected player would be updated but no record would be made.
		Player_SubPosition_Offense_Select();
		// Acts only when rightSelected is true. When the field is already false, this call changes
		// nothing.
		Player_SubStickSide_Left_Select();
		// Has no guard, so swatch 1 is always marked.
		Player_SubColor_1_Select();
		// Runs after the position is set to STURM, so the non-coach bounds (-10 to 99) apply to
		// the suggested number.
		Update_NR_by_LastPlus1();
		
		// Recording is turned back on only after every reset step has run.
		inRec = true;
		
	}


	/// <summary>
	/// Suggests the next number by taking the number of the last player in SpielerListe and
	/// stepping it up once through playerNumberAktualisieren, which applies the range limits.
	/// Example: last player 7 shows 8. Last player 99 stays 99 for a non-coach position. An empty
	/// list starts from 0 and shows 1.
	/// </summary>
	public void Update_NR_by_LastPlus1() {
		if(spielfeldScript.GetSpielfeldDM().SpielerListe.Count > 0) {
			// The last player's number is stored first because playerNumberAktualisieren compares
			// the new number against this starting value when deciding whether to record.
			playerNumber = spielfeldScript.GetSpielfeldDM().GetLetztesSpielerDMInListe().Nummer;
			playerNumberAktualisieren(playerNumber, true);
		}
		else {
			// Empty field: stepping up from 0 gives 1 under both the coach and non-coach bounds.
			playerNumberAktualisieren(0, true);
		}
	}
	
	/// <summary>
	/// Setting the player number scrollwheel onGui...
	/// </summary>
	public void SetPlayerNRonGUI(short parNr) {
		// The number is stored before it is checked. A value below -10 is therefore kept in
		// playerNumber even though the label text is left unchanged and only a console message is
		// printed.
		playerNumber = parNr;
		if(parNr > 0) {
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/NR/Text").GetComponent<TextMesh>().text = parNr.ToString(); 
		}
		else if(parNr == 0) {
			// Zero is shown as a dash. Coach selection lands here, because
			// Player_SubPosition_Coach_Select steps from -1 to 0.
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/NR/Text").GetComponent<TextMesh>().text = "-";
		}
		else if(parNr == -1) {
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/NR/Text").GetComponent<TextMesh>().text = "C";
		}
		else if(parNr == -2) {
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/NR/Text").GetComponent<TextMesh>().text = "L";
		}
		else if(parNr == -3) {
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/NR/Text").GetComponent<TextMesh>().text = "R";
		}
		else if(parNr == -4) {
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/NR/Text").GetComponent<TextMesh>().text = "LW";
		}
		else if(parNr == -5) {
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/NR/Text").GetComponent<TextMesh>().text = "RW";
		}
		else if(parNr == -6) {
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/NR/Text").GetComponent<TextMesh>().text = "LD";
		}
		else if(parNr == -7) {
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/NR/Text").GetComponent<TextMesh>().text = "RD";
		}
		else if(parNr == -8) {
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/NR/Text").GetComponent<TextMesh>().text = "G";
		}
		else if(parNr == -9) {
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/NR/Text").GetComponent<TextMesh>().text = "F";
		}
		else if(parNr == -10) {
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/NR/Text").GetComponent<TextMesh>().text = "D";
		}
		else {
			// Values below -10 fall through to this console message. The label keeps whatever it
			// showed before.
			print("Achtung, Nummer zu klein, dies darf nicht vorkommen!");
		}
	}
	
	/// <summary>
	/// Set drawing size on GUI...
	/// </summary>
	public void SetDrawingSizeOnGUI(short par) {
		// No clamping here. Callers such as drawingSizeAktualisieren and InitGUIToDefault are
		// relied on to pass 1 to 3.
		drawingSize = par;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/SIZE/Text").GetComponent<TextMesh>().text = par.ToString();
	}

	
	
	

	
	/// <summary>
	/// called when the player selects the tab button with the presets
	/// </summary>
	public void Presets_Select() {
		
		// switches the tab...
		switchTab(1);
		
		//stops editing a selected object and opens up a new window in the object creator if necessary
		Singleton<ObjectCreatorLogic>.Instance.UnselectSelectedObj();
		
		//tell the logic class, that a preset is selected the mouse down button will be the position to place it on the ice
	    Singleton<ObjectCreatorLogic>.Instance.SetObjectCreatorStatus(ObjectCreatorState.SET_PRESET, false, false);
		
		// unselect all markers...
		UnselectAllMarkers();
		
		// adding up the warning sign if there is no object on the ice...
		SetHelpText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Field_Tap") + "\n" + 
                    Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Help_Field_Attention"), false);
		
	}
	
	
	
	
	
	/// <summary>
	/// called when the player selects the tab button to switch to players
	/// </summary>
	public void Player_Select() {
		
		// switches the tab...
		switchTab(2);
		
		//stops editing a selected object and opens up a new window in the object creator if necessary
		Singleton<ObjectCreatorLogic>.Instance.UnselectSelectedObj();
		
		//tell the logic class, that a player is selected the mouse down button will be the position to place it on the ice
	    Singleton<ObjectCreatorLogic>.Instance.SetObjectCreatorStatus(ObjectCreatorState.CREATE_PLAYER, false, true);
		
		// unselect all markers...
		UnselectAllMarkers();
		
	}
	
	
	
	
	
	/// <summary>
	/// called when the player selects the tab button to switch to pucks
	/// </summary>
	public void Puck_Select() {

		// switches the tab...
		switchTab(3);

		//stops editing a selected object and opens up a new window in the object creator if necessary
		Singleton<ObjectCreatorLogic>.Instance.UnselectSelectedObj();

		//tell the logic class, that a puck is selected the mouse down button will be the position to place it on the ice
	    Singleton<ObjectCreatorLogic>.Instance.SetObjectCreatorStatus(ObjectCreatorState.CREATE_PUCK, false, true);
		
		// unselect all markers...
		UnselectAllMarkers();
		
		// init variables...
		Puck_SubCount_One_Select();
		
	}
	
	
	
	
	
	/// <summary>
	/// called when the player selects the tab button to switch to goals
	/// </summary>
	public void Goal_Select() {
		
		// switches the tab...
		switchTab(4);
				
		// stops editing a selected object and opens up a new window in the object creator if necessary
		Singleton<ObjectCreatorLogic>.Instance.UnselectSelectedObj();
		
		// tell the logic class, that a goal is selected the mouse down button will be the position to place it on the ice
	    Singleton<ObjectCreatorLogic>.Instance.SetObjectCreatorStatus(ObjectCreatorState.CREATE_GOAL, false, true);
		
		// unselect all markers...
		UnselectAllMarkers();
		
		// init variables...
		Goal_SubSize_Normal_Select();
		
	}
	
	/// <summary>
	/// Same sequence as Goal_Select on the shared goal tab (4), but it ends by choosing the tiny
	/// goal size. Goal_SubSize_Tiny_Select then sets CREATE_GOAL a second time, which has no extra
	/// effect on the state value.
	/// </summary>
	public void GoalTiny_Select() {
		
		// switches the tab...
		switchTab(4);
				
		// stops editing a selected object and opens up a new window in the object creator if necessary
		Singleton<ObjectCreatorLogic>.Instance.UnselectSelectedObj();
		
		// tell the logic class, that a goal is selected the mouse down button will be the position to place it on the ice
	    Singleton<ObjectCreatorLogic>.Instance.SetObjectCreatorStatus(ObjectCreatorState.CREATE_GOAL, false, true);
		
		// unselect all markers...
		UnselectAllMarkers();
		
		// init variables...
		Goal_SubSize_Tiny_Select();
		
	}
		
	
	
	
	
	/// <summary>
	/// called when the player selects the tab button to switch to other objects
	/// </summary>
	public void Other_Select() {
		
		// switches the tab...
		switchTab(5);
		
		// stops editing a selected object and opens up a new window in the object creator if necessary
		Singleton<ObjectCreatorLogic>.Instance.UnselectSelectedObj();
		
		// tell the logic class, that a obstacle is selected the mouse down button will be the position to place it on the ice
	    Singleton<ObjectCreatorLogic>.Instance.SetObjectCreatorStatus(ObjectCreatorState.CREATE_OTHER, false, true);
		
		// unselect all markers...
		UnselectAllMarkers();
		
		// init variables...
		Other_SubSelect_Cone_Select();
		
	}
	
	
	
	
	
	/// <summary>
	/// called when the player selects the tab button to switch to drawing objects
	/// </summary>
	public void Drawing_Select() {
		
		// switches the tab...
		switchTab(6);
				
		// stops editing a selected object and opens up a new window in the object creator if necessary
		Singleton<ObjectCreatorLogic>.Instance.UnselectSelectedObj();
		
		// tell the logic class, that a drawing object is selected the mouse down button will be the position to place it on the ice
	    Singleton<ObjectCreatorLogic>.Instance.SetObjectCreatorStatus(ObjectCreatorState.CREATE_DRAWING, false, true);
		
		// unselect all markers...
		UnselectAllMarkers();
		
		// init variables...
		Drawing_SubSelect_Line_Select();
		
	}
	
	
	
	/// <summary>
	/// Opens tab 7 and sets CREATE_DRAWING_FREE. Unlike the other tab selectors it makes no
	/// sub-selection afterwards, so none of the drawing type, size or colour setters run.
	/// </summary>
	public void DrawingFree_Select() {
		// switches the tab...
		switchTab(7);
		
		// stops editing a selected object and opens up a new window in the object creator if necessary
		Singleton<ObjectCreatorLogic>.Instance.UnselectSelectedObj();
		
		// tell the logic class, that free drawing is selected...
		Singleton<ObjectCreatorLogic>.Instance.SetObjectCreatorStatus(ObjectCreatorState.CREATE_DRAWING_FREE, false, true);
		
		// unselect all markers...
		UnselectAllMarkers();
	}
	
	
	
	
	
	//switching the tabs----------------------------------------------------------------
	private void switchTab(short tabNr) {
		// First hides every tab panel, then re-enables only the one for tabNr. An unknown tabNr
		// therefore leaves all panels hidden and all tab buttons dimmed, apart from the console
		// message.
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS").gameObject.SetActive(false);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER").gameObject.SetActive(false);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK").gameObject.SetActive(false);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_GOAL").gameObject.SetActive(false);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER").gameObject.SetActive(false);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING").gameObject.SetActive(false);
		// The drawing text input is also switched off through its own SetOn, not only by hiding
		// its parent panel. switchDrawing turns it back on only for the text type.
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/OC_TEXT_INPUT").GetComponent<MyInputField>().SetOn(false);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING_FREE").gameObject.SetActive(false);
		
		// deselect all graphics on the tab buttons...
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/1_Presets_TabButton/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
		// Colour index 3 is used throughout this class for an unselected control and 1 for a
		// selected one. Both are passed to ColorSetter for the sprite and for the label text of
		// each tab button.
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/1_Presets_TabButton/Graphic/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);	
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/2_Player_TabButton/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/2_Player_TabButton/Graphic/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/3_Puck_TabButton/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/3_Puck_TabButton/Graphic/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/4_Goal_TabButton/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/4_Goal_TabButton/Graphic/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/5_Other_TabButton/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/5_Other_TabButton/Graphic/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/6_Drawing_TabButton/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/6_Drawing_TabButton/Graphic/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/7_DrawingFree_TabButton/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/7_DrawingFree_TabButton/Graphic/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
		
		
		// Tab numbers: 1 presets, 2 player, 3 puck, 4 goal, 5 other, 6 drawing, 7 free drawing.
		// The same numbers are passed by the tab selectors above.
		switch (tabNr) {

		case 1:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS").gameObject.SetActive(true);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/1_Presets_TabButton/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/1_Presets_TabButton/Graphic/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
			break;
		case 2:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER").gameObject.SetActive(true);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/2_Player_TabButton/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/2_Player_TabButton/Graphic/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
			break;
		case 3:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK").gameObject.SetActive(true);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/3_Puck_TabButton/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/3_Puck_TabButton/Graphic/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
			break;
		case 4:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_GOAL").gameObject.SetActive(true);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/4_Goal_TabButton/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/4_Goal_TabButton/Graphic/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
			break;
		case 5:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER").gameObject.SetActive(true);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/5_Other_TabButton/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/5_Other_TabButton/Graphic/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
			break;
		case 6:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING").gameObject.SetActive(true);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/6_Drawing_TabButton/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/6_Drawing_TabButton/Graphic/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
			break;
		case 7:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING_FREE").gameObject.SetActive(true);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/7_DrawingFree_TabButton/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Tabs/7_DrawingFree_TabButton/Graphic/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
			break;
		// Any tabNr outside 1 to 7 only prints a console warning.
		default:
			print("Achtung! falscher parameter!");
			break;
		}

	}
	//----------------------------------------------------------------------------------

	
	
	
	//presets...
	public void Presets_Reg_5on5_Select() {
		// Preset indices: 1 to 3 are the REGULAR group, 4 to 6 POWERPLAY and 7 to 9 BOXPLAY. Each
		// selector skips the redraw when its index is already stored. Presets only change this
		// field and the label colours; GetPresetSelected is how other code reads the choice.
		if(presetSelected != 1) {
			setPresetSelection(1);
		}
	}
	/// <summary>
	/// Index 2, the REG_4on4 label.
	/// </summary>
	public void Presets_Reg_4on4_Select() {
		if(presetSelected != 2) {
			setPresetSelection(2);
		}
	}
	/// <summary>
	/// Index 3, the REG_3on3 label.
	/// </summary>
	public void Presets_Reg_3on3_Select() {
		if(presetSelected != 3) {
			setPresetSelection(3);
		}
	}
	/// <summary>
	/// Index 4, the first POWERPLAY entry (POW_5on4).
	/// </summary>
	public void Presets_Pow_5on4_Select() {
		if(presetSelected != 4) {
			setPresetSelection(4);
		}
	}
	/// <summary>
	/// Index 5, POW_5on3.
	/// </summary>
	public void Presets_Pow_5on3_Select() {
		if(presetSelected != 5) {
			setPresetSelection(5);
		}
	}
	/// <summary>
	/// Index 6, POW_4on3.
	/// </summary>
	public void Presets_Pow_4on3_Select() {
		if(presetSelected != 6) {
			setPresetSelection(6);
		}
	}
	/// <summary>
	/// Index 7, the first BOXPLAY entry (BOX_4on5).
	/// </summary>
	public void Presets_Box_4on5_Select() {
		if(presetSelected != 7) {
			setPresetSelection(7);
		}
	}
	/// <summary>
	/// Index 8, BOX_3on5.
	/// </summary>
	public void Presets_Box_3on5_Select() {
		if(presetSelected != 8) {
			setPresetSelection(8);
		}
	}
	/// <summary>
	/// Index 9, BOX_3on4.
	/// </summary>
	public void Presets_Box_3on4_Select() {
		if(presetSelected != 9) {
			setPresetSelection(9);
		}
	}
	
	/// <summary>
	/// Sets the preset selection.
	/// </summary>
	private void setPresetSelection(short par) {
		// deselect the gui last selection...
		switch (presetSelected) {
		// presetSelected still holds the previous index here. That is why it is assigned only at
		// the end: the old label must be dimmed before the new one is lit.
		case 1:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS/REGULAR/REG_5on5/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
			break;
		case 2:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS/REGULAR/REG_4on4/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
			break;
		case 3:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS/REGULAR/REG_3on3/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
			break;
		case 4:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS/POWERPLAY/POW_5on4/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
			break;
		case 5:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS/POWERPLAY/POW_5on3/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
			break;
		case 6:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS/POWERPLAY/POW_4on3/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
			break;
		case 7:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS/BOXPLAY/BOX_4on5/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
			break;
		case 8:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS/BOXPLAY/BOX_3on5/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
			break;
		case 9:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS/BOXPLAY/BOX_3on4/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
			break;
		default:
			// Reached only if presetSelected was outside 1 to 9. Nothing is dimmed, but the new
			// label is still lit below.
			print ("Achtung Fehler eingeschlichen!");
			break;
		}
		// change the gui to the new selection...
		switch (par) {
		// Lights the newly chosen preset label with colour index 1.
		case 1:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS/REGULAR/REG_5on5/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
			break;
		case 2:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS/REGULAR/REG_4on4/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
			break;
		case 3:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS/REGULAR/REG_3on3/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
			break;
		case 4:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS/POWERPLAY/POW_5on4/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
			break;
		case 5:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS/POWERPLAY/POW_5on3/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
			break;
		case 6:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS/POWERPLAY/POW_4on3/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
			break;
		case 7:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS/BOXPLAY/BOX_4on5/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
			break;
		case 8:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS/BOXPLAY/BOX_3on5/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
			break;
		case 9:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PRESETS/BOXPLAY/BOX_3on4/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
			break;
		default:
			// A par outside 1 to 9 lights nothing, but is still stored by the next statement.
			print ("Achtung Fehler eingeschlichen!");
			break;
		}
		// Stored last, so the next call dims this label.
		presetSelected = par;
	}
	
	/// <summary>
	/// Called when the player presses the Clear Field button...
	/// </summary>
	public void ClearField_Down() {
		// Pressed look for the Clear Field label. ClearField_Up restores it.
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/CLEAR_FIELD/Graphic/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
	}
	public void ClearField_Up() {
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/CLEAR_FIELD/Graphic/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
	}
	/// <summary>
	/// The button look is reset inside Select as well, so a completed tap ends in the normal colour
	/// whatever order the press events arrive in.
	/// </summary>
	public void ClearField_Select() {
		ClearField_Up();
		// The field is cleared first, and the selection is dropped after it. The record built
		// below is then made from the cleared field's data model.
		spielfeldScript.ClearField(false, true);
		Singleton<ObjectCreatorLogic>.Instance.UnselectSelectedObj();
		
		// make the record...
		Record rec = new Record(RecordType.CLEAR_FIELD, -1, spielfeldScript.GetSpielfeldDM());
		// The record carries -1 where other records carry an object id, together with the current
		// field data model.
		spielfeldScript.GetAufnahmen().MakeNewRecord(rec);
		// Called through the singleton, which is this same component. It enables the undo button
		// because a record now exists.
		Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
	}
	
	
	
	
	
	//thing the player can choose for EACH of the 7 groups of objects (e.g. player, puck...)
	//set the position of the player to offense...
	public void Player_SubPosition_Offense_Select() {
		// Acts only on a real change of position, so tapping the highlighted button again neither
		// updates a player nor adds a record. The GUI is changed first so that
		// spielerAufDemEisAktualisieren copies the new pos onto a selected player.
		if(pos != SpielerPosition.STURM) {
			SetSpielerPosOnlyGUI(SpielerPosition.STURM);
			spielerAufDemEisAktualisieren();
			
			// put into records if selected...
			if(inRec) {
				// A record is made only while recording is on and a player is selected. In create
				// mode the new position just becomes the default for the next player placed.
				if(Singleton<ObjectCreatorLogic>.Instance.GetObjectCreatorStatus() == ObjectCreatorState.PLAYER_SELECTED) {
					// The record is keyed by the selected player's id and built from the current
					// field data model, after the player was already updated.
					Record rec = new Record(RecordType.CHANGE_POSITION, Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<Spieler>().GetSpielerID(), spielfeldScript.GetSpielfeldDM());
					spielfeldScript.GetAufnahmen().MakeNewRecord(rec);
					Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
				}
			}
		}
	}
	//set the position of the player to defense...
	public void Player_SubPosition_Defense_Select() {
		// Defence works like offence: guarded by pos, GUI first, then the selected player, then a
		// CHANGE_POSITION record.
		if(pos != SpielerPosition.VERTEIDIGUNG) {
			SetSpielerPosOnlyGUI(SpielerPosition.VERTEIDIGUNG);
			spielerAufDemEisAktualisieren();
			
			// put into records if selected...
			if(inRec) {
				if(Singleton<ObjectCreatorLogic>.Instance.GetObjectCreatorStatus() == ObjectCreatorState.PLAYER_SELECTED) {
					Record rec = new Record(RecordType.CHANGE_POSITION, Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<Spieler>().GetSpielerID(), spielfeldScript.GetSpielfeldDM());
					spielfeldScript.GetAufnahmen().MakeNewRecord(rec);
					Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
				}
			}
		}
	}
	//set the position of the player to coach...
	public void Player_SubPosition_Coach_Select() {
		if(pos != SpielerPosition.COACH) {
			SetSpielerPosOnlyGUI(SpielerPosition.COACH);
			// Coach uses the number path instead of spielerAufDemEisAktualisieren: stepping up
			// from -1 under the coach bounds gives 0, shown as "-". With a player selected and
			// recording on, that step itself updates the player and adds a CHANGE_NUMBER record.
			// The CHANGE_POSITION record below then follows it, so one tap can add two records.
			playerNumberAktualisieren(-1, true);
			
			// put into records if selected...
			if(inRec) {
				if(Singleton<ObjectCreatorLogic>.Instance.GetObjectCreatorStatus() == ObjectCreatorState.PLAYER_SELECTED) {
					Record rec = new Record(RecordType.CHANGE_POSITION, Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<Spieler>().GetSpielerID(), spielfeldScript.GetSpielfeldDM());
					spielfeldScript.GetAufnahmen().MakeNewRecord(rec);
					Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
				}
			}
		}
	}
	//set the position of the player to goalie...
	public void Player_SubPosition_Goalie_Select() { 
		// Goalie works like offence and defence. The goalie preview sprite is chosen inside
		// SetSpielerPosOnlyGUI.
		if(pos != SpielerPosition.TORHUETER) {
			SetSpielerPosOnlyGUI(SpielerPosition.TORHUETER);
			spielerAufDemEisAktualisieren();
			
			// put into records if selected...
			if(inRec) {
				if(Singleton<ObjectCreatorLogic>.Instance.GetObjectCreatorStatus() == ObjectCreatorState.PLAYER_SELECTED) {
					Record rec = new Record(RecordType.CHANGE_POSITION, Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<Spieler>().GetSpielerID(), spielfeldScript.GetSpielfeldDM());
					spielfeldScript.GetAufnahmen().MakeNewRecord(rec);
					Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
				}
			}
		}
	}
	// only change GUI but not the parameters of a seletcted player/puck/obstacle/goal/"other" on the ice...
	public void SetSpielerPosOnlyGUI(SpielerPosition par) {
		// Resets all four position buttons and hides the three preview sprites, then lights only
		// the chosen ones. Stores pos last. Offence and defence share the same preview sprite,
		// coach uses "Sprite (1)" and goalie "Sprite (2)".
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/POSITION/POS_Select_D/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/POSITION/POS_Select_D/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/POSITION/POS_Select_O/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/POSITION/POS_Select_O/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/POSITION/POS_Select_C/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/POSITION/POS_Select_C/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/POSITION/POS_Select_G/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/POSITION/POS_Select_G/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);

		// All three previews are hidden here, so exactly one is visible after the switch for a
		// handled position.
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/Sprite").GetComponent<SpriteRenderer>().enabled = false;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/Sprite (1)").GetComponent<SpriteRenderer>().enabled = false;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/Sprite (2)").GetComponent<SpriteRenderer>().enabled = false;

		switch (par) {
		case SpielerPosition.STURM:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/POSITION/POS_Select_O/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/POSITION/POS_Select_O/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/Sprite").GetComponent<SpriteRenderer>().enabled = true;
			// Every non-coach position shows the colour block panel again.
			setPlayerGUIforCoach(false);
			break;
			
		case SpielerPosition.VERTEIDIGUNG:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/POSITION/POS_Select_D/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/POSITION/POS_Select_D/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/Sprite").GetComponent<SpriteRenderer>().enabled = true;
			setPlayerGUIforCoach(false);
			break;
			
		case SpielerPosition.COACH:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/POSITION/POS_Select_C/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/POSITION/POS_Select_C/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/Sprite (1)").GetComponent<SpriteRenderer>().enabled = true;
			// Coach hides the colour block panel. blockSelected itself is left unchanged.
			setPlayerGUIforCoach(true);
			break;
			
		case SpielerPosition.TORHUETER:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/POSITION/POS_Select_G/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/POSITION/POS_Select_G/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/Sprite (2)").GetComponent<SpriteRenderer>().enabled = true;
			setPlayerGUIforCoach(false);
			break;
				
		default:
			// An unhandled position leaves all buttons dimmed and no preview visible, yet it is
			// still stored in pos below.
			print("Achtung, dieser Fall wurde noch nicht berücksichtig");
			break;
		}
		// Assigned after the switch so that every branch sees the old value if it ever needs it.
		// Also assigned in the default case.
		pos = par;
	}

	//coach doesnt have any block selection...
	private void setPlayerGUIforCoach(bool par) {
		// The colour block panel is hidden for coach and shown for every other position. Only
		// visibility changes, not the stored block.
		if(par) {
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/COLOR").gameObject.SetActive(false);
		}
		else {
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/COLOR").gameObject.SetActive(true);
		}
	}



	/// <summary>
	/// Acts only when right was selected, so repeated taps on left do nothing. Otherwise it follows
	/// the same GUI, then selected player, then CHANGE_STICKSIDE record sequence as the position
	/// selectors.
	/// </summary>
	public void Player_SubStickSide_Left_Select() {
		if(rightSelected == true) {
			SetRightSelectedOnlyGUI(false);
			spielerAufDemEisAktualisieren();
	
			// put into records if selected...
			if(inRec) {
				if(Singleton<ObjectCreatorLogic>.Instance.GetObjectCreatorStatus() == ObjectCreatorState.PLAYER_SELECTED) {
					Record rec = new Record(RecordType.CHANGE_STICKSIDE, Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<Spieler>().GetSpielerID(), spielfeldScript.GetSpielfeldDM());
					spielfeldScript.GetAufnahmen().MakeNewRecord(rec);
					Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
				}
			}
		}
	}
	/// <summary>
	/// Mirror of the left selector, guarded on rightSelected being false.
	/// </summary>
	public void Player_SubStickSide_Right_Select() {
		if(rightSelected == false) {
			SetRightSelectedOnlyGUI(true);
			spielerAufDemEisAktualisieren();
	
			// put into records if selected...
			if(inRec) {
				if(Singleton<ObjectCreatorLogic>.Instance.GetObjectCreatorStatus() == ObjectCreatorState.PLAYER_SELECTED) {
					Record rec = new Record(RecordType.CHANGE_STICKSIDE, Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<Spieler>().GetSpielerID(), spielfeldScript.GetSpielfeldDM());
					spielfeldScript.GetAufnahmen().MakeNewRecord(rec);
					Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
				}
			}
		}
	}
	// only change GUI but not the parameters of a seletcted player/puck/obstacle/goal/"other" on the ice...
	public void SetRightSelectedOnlyGUI(bool par) {
		// No guard: both buttons are always repainted, one lit with index 1 and the other dimmed
		// with index 3, and then the flag is stored.
		if (par == true) {
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/STICKSIDE/STICK_Select_L/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/STICKSIDE/STICK_Select_L/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/STICKSIDE/STICK_Select_R/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/STICKSIDE/STICK_Select_R/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
		}
		else {
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/STICKSIDE/STICK_Select_L/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/STICKSIDE/STICK_Select_L/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/STICKSIDE/STICK_Select_R/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/STICKSIDE/STICK_Select_R/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
		}
		rightSelected = par;
	}
	
	
	
	/// <summary>
	/// Unlike position and stick side there is no guard. Tapping the already marked swatch while a
	/// player is selected still pushes all values to that player and adds another CHANGE_COLOR
	/// record.
	/// </summary>
	public void Player_SubColor_1_Select() {
		SetBlockSelectedOnlyGUI(1);
		spielerAufDemEisAktualisieren();
	
		// put into records if selected...
		if(inRec) {
			if(Singleton<ObjectCreatorLogic>.Instance.GetObjectCreatorStatus() == ObjectCreatorState.PLAYER_SELECTED) {
				// The record uses the selected player's id, read again from the selected object
				// after the update.
				Record rec = new Record(RecordType.CHANGE_COLOR, Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<Spieler>().GetSpielerID(), spielfeldScript.GetSpielfeldDM());
				spielfeldScript.GetAufnahmen().MakeNewRecord(rec);
				Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
			}
		}
	}
	/// <summary>
	/// Block 2. The sequence is the same as for block 1.
	/// </summary>
	public void Player_SubColor_2_Select() {
		SetBlockSelectedOnlyGUI(2);
		spielerAufDemEisAktualisieren();
	
		// put into records if selected...
		if(inRec) {
			if(Singleton<ObjectCreatorLogic>.Instance.GetObjectCreatorStatus() == ObjectCreatorState.PLAYER_SELECTED) {
				Record rec = new Record(RecordType.CHANGE_COLOR, Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<Spieler>().GetSpielerID(), spielfeldScript.GetSpielfeldDM());
				spielfeldScript.GetAufnahmen().MakeNewRecord(rec);
				Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
			}
		}
	}
	/// <summary>
	/// Block 3. The sequence is the same as for block 1.
	/// </summary>
	public void Player_SubColor_3_Select() {
		SetBlockSelectedOnlyGUI(3);
		spielerAufDemEisAktualisieren();
	
		// put into records if selected...
		if(inRec) {
			if(Singleton<ObjectCreatorLogic>.Instance.GetObjectCreatorStatus() == ObjectCreatorState.PLAYER_SELECTED) {
				Record rec = new Record(RecordType.CHANGE_COLOR, Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<Spieler>().GetSpielerID(), spielfeldScript.GetSpielfeldDM());
				spielfeldScript.GetAufnahmen().MakeNewRecord(rec);
				Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
			}
		}
	}
	/// <summary>
	/// Block 4. The sequence is the same as for block 1.
	/// </summary>
	public void Player_SubColor_4_Select() {
		SetBlockSelectedOnlyGUI(4);
		spielerAufDemEisAktualisieren();
	
		// put into records if selected...
		if(inRec) {
			if(Singleton<ObjectCreatorLogic>.Instance.GetObjectCreatorStatus() == ObjectCreatorState.PLAYER_SELECTED) {
				Record rec = new Record(RecordType.CHANGE_COLOR, Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<Spieler>().GetSpielerID(), spielfeldScript.GetSpielfeldDM());
				spielfeldScript.GetAufnahmen().MakeNewRecord(rec);
				Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
			}
		}
	}
	/// <summary>
	/// Block 5. The sequence is the same as for block 1.
	/// </summary>
	public void Player_SubColor_5_Select() {
		SetBlockSelectedOnlyGUI(5);
		spielerAufDemEisAktualisieren();
	
		// put into records if selected...
		if(inRec) {
			if(Singleton<ObjectCreatorLogic>.Instance.GetObjectCreatorStatus() == ObjectCreatorState.PLAYER_SELECTED) {
				Record rec = new Record(RecordType.CHANGE_COLOR, Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<Spieler>().GetSpielerID(), spielfeldScript.GetSpielfeldDM());
				spielfeldScript.GetAufnahmen().MakeNewRecord(rec);
				Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
			}
		}
	}
	/// <summary>
	/// Block 6. The sequence is the same as for block 1.
	/// </summary>
	public void Player_SubColor_6_Select() {
		SetBlockSelectedOnlyGUI(6);
		spielerAufDemEisAktualisieren();
	
		// put into records if selected...
		if(inRec) {
			if(Singleton<ObjectCreatorLogic>.Instance.GetObjectCreatorStatus() == ObjectCreatorState.PLAYER_SELECTED) {
				Record rec = new Record(RecordType.CHANGE_COLOR, Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<Spieler>().GetSpielerID(), spielfeldScript.GetSpielfeldDM());
				spielfeldScript.GetAufnahmen().MakeNewRecord(rec);
				Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
			}
		}
	}
	// only change GUI but not the parameters of a seletcted player/puck/obstacle/goal/"other" on the ice...	
	public void SetBlockSelectedOnlyGUI(short par) {
		// Stored before it is checked, so a value outside 1 to 6 is kept while all six markers
		// stay hidden. The markers are switched off first so that exactly one is visible for a
		// valid value.
		blockSelected = par;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/COLOR/Col_Select_RO/Selected").GetComponent<Renderer>().enabled = false;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/COLOR/Col_Select_GE/Selected").GetComponent<Renderer>().enabled = false;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/COLOR/Col_Select_GR/Selected").GetComponent<Renderer>().enabled = false;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/COLOR/Col_Select_BL/Selected").GetComponent<Renderer>().enabled = false;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/COLOR/Col_Select_WH/Selected").GetComponent<Renderer>().enabled = false;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/COLOR/Col_Select_BK/Selected").GetComponent<Renderer>().enabled = false;
		
		switch (par) {
		// Values 1 to 6 map to the six swatches in the order RO, GE, GR, BL, WH, BK.
		case 1:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/COLOR/Col_Select_RO/Selected").GetComponent<Renderer>().enabled = true;
			break;
		case 2:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/COLOR/Col_Select_GE/Selected").GetComponent<Renderer>().enabled = true;
			break;
		case 3:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/COLOR/Col_Select_GR/Selected").GetComponent<Renderer>().enabled = true;
			break;
		case 4:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/COLOR/Col_Select_BL/Selected").GetComponent<Renderer>().enabled = true;
			break;
		case 5:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/COLOR/Col_Select_WH/Selected").GetComponent<Renderer>().enabled = true;
			break;
		case 6:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/COLOR/Col_Select_BK/Selected").GetComponent<Renderer>().enabled = true;
			break;
		default:
			print("Achtung, dieser Fall wurde noch nicht berücksichtig");
			break;
		}
	}
	
	
	
	/// <summary>
	/// Pressing only lights the button and arms the hold timer for Update. The number itself
	/// changes on Select, or after about half a second of holding.
	/// </summary>
	public void Player_SubNr_Add_Down() {
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/NR/Add_1/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
		numberHoldTime = 0f;
		numberHoldStarted = true;
		numberHoldIncrement = true;
	}
	/// <summary>
	/// Releasing stops the auto-repeat and dims the button. numberHoldTime is left as is and is
	/// reset on the next press.
	/// </summary>
	public void Player_SubNr_Add_Up() {
		numberHoldStarted = false;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/NR/Add_1/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
	}
	/// <summary>
	/// A plain tap steps once here. When a hold already produced steps through Update and Select
	/// also fires for the same press, Select adds one more step.
	/// </summary>
	public void Player_SubNr_Add_Select() {
		Player_SubNr_Add_Up();
		playerNumberAktualisieren(playerNumber, true);
	}
	/// <summary>
	/// Same as the Add press, but with numberHoldIncrement false, so Update steps down.
	/// </summary>
	public void Player_SubNr_Substract_Down() {
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/NR/Sub_1/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
		numberHoldTime = 0f;
		numberHoldStarted = true;
		numberHoldIncrement = false;
	}
	public void Player_SubNr_Substract_Up() {
		numberHoldStarted = false;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/NR/Sub_1/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
	}
	/// <summary>
	/// Stops any hold, then steps down once.
	/// </summary>
	public void Player_SubNr_Substract_Select() {
		Player_SubNr_Substract_Up();
		playerNumberAktualisieren(playerNumber, false);
	}
	/// <summary>
	/// increments / decreases the player number by 1 number and sets on GUI...
	/// </summary>
	private void playerNumberAktualisieren(short lastNumber, bool increment) {
		playerNumber = lastNumber;
		if (increment == true) {
			if (pos == SpielerPosition.COACH) {
				if (playerNumber < 9)
					playerNumber++;
			}
			else {
				if (playerNumber < 99)
					playerNumber++;
			}
		}
		else { // decrement...
			if (pos == SpielerPosition.COACH) {
				if (playerNumber > 0)
					playerNumber--;
			}
			else {
				if (playerNumber > -10)
					playerNumber--;
			}
		}
		// The label is always rewritten, even when a bound blocked the step.
		SetPlayerNRonGUI(playerNumber);
		
		// do the action if in rec mode and new number actually set...
		if(inRec) {
			// Compared with the starting value, so a step blocked at a bound updates nothing and
			// records nothing.
			if(playerNumber != lastNumber) {
				if(Singleton<ObjectCreatorLogic>.Instance.GetObjectCreatorStatus() == ObjectCreatorState.PLAYER_SELECTED) {
					// All five GUI values are copied to the selected player, not just the number.
					spielerAufDemEisAktualisieren();
					
					// make sure that by holding down the number key the there will always be always only the last action recorded (until a new action has began)...
					if(!spielfeldScript.GetAufnahmen().IstLetzterRecordEinCHANGE_NUMBERvonDiesemSpieler(Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<Spieler>().GetSpielerID())) {	
						// make the record...
						Record rec = new Record(RecordType.CHANGE_NUMBER, Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<Spieler>().GetSpielerID(), spielfeldScript.GetSpielfeldDM());
						// First number change in a row for this player: a new CHANGE_NUMBER record
						// is appended.
						spielfeldScript.GetAufnahmen().MakeNewRecord(rec);
						Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
					}
					else {
						// remove the last action...
						spielfeldScript.GetAufnahmen().LetzteAufnahmeEntfernen();
						// make the record...
						Record rec = new Record(RecordType.CHANGE_NUMBER, Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<Spieler>().GetSpielerID(), spielfeldScript.GetSpielfeldDM());
						// The previous CHANGE_NUMBER record for the same player was removed first,
						// so a run of steps leaves a single entry. Holding from 5 to 8 gives one
						// record built from the field data at 8, and one undo step covers the
						// whole run.
						spielfeldScript.GetAufnahmen().MakeNewRecord(rec);
						Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
					}
				}
			}
		}
		
	}
	/// <summary>
	/// Ändert die Spieler-Lemuren entsprechend, auf deren Eingaben...
	/// </summary>
	private void spielerAufDemEisAktualisieren() {
		// Does nothing unless a player is selected. When one is, it writes position, colour block,
		// stick side and number from the GUI fields onto that player, whichever of them just
		// changed.
		if(Singleton<ObjectCreatorLogic>.Instance.GetObjectCreatorStatus() == ObjectCreatorState.PLAYER_SELECTED) {
			Spieler spieler = Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<Spieler>();
			spieler.SetSpielerPosition(pos);
			spieler.SetBlock(blockSelected);
			spieler.SetIstRechtshaender(rightSelected);
			// The icon number is set before the start icon is refreshed, because the refresh reads
			// it back through GetPlayerIconNummer.
			spieler.SetPlayerIconNummer(playerNumber);
			spieler.GetSpielerAnimation().SetSpielerNummerAufStartIcon(spieler.GetPlayerIconNummer());
		}
	}
	
	
	
	/// <summary>
	/// Redraws only when switching from many to one. All ten icons of both sports are hidden first,
	/// then the single icon for the current sport is shown (RingSprites for RINGETTE, PuckSprites
	/// otherwise).
	/// </summary>
	public void Puck_SubCount_One_Select() {
		if (manyPucksSelected == true) {
			deselectAllPuckAndRingIcons();
			if(Singleton<CreatorControl>.Instance.SportSelected == Sportmode.RINGETTE) {
				transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/RingSprites/Sprite_One").GetComponent<Renderer>().enabled = true;
			} else {
				transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/PuckSprites/Sprite_One").GetComponent<Renderer>().enabled = true;
			}
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/PUCK_COUNT/Count_1/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/PUCK_COUNT/Count_Many/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
			manyPucksSelected = false;
		}
		// The state is set to CREATE_PUCK on every call, including when the guard skipped the
		// redraw.
		Singleton<ObjectCreatorLogic>.Instance.SetObjectCreatorStatus(ObjectCreatorState.CREATE_PUCK, false, true);
	}
	/// <summary>
	/// Mirror of the single-puck selector: it shows the four icons of the current sport and lights
	/// the "many" label.
	/// </summary>
	public void Puck_SubCount_Many_Select() {
		if (manyPucksSelected == false) {
			deselectAllPuckAndRingIcons();
			if(Singleton<CreatorControl>.Instance.SportSelected == Sportmode.RINGETTE) {
				transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/RingSprites/Sprite1").GetComponent<Renderer>().enabled = true;
				transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/RingSprites/Sprite2").GetComponent<Renderer>().enabled = true;
				transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/RingSprites/Sprite3").GetComponent<Renderer>().enabled = true;
				transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/RingSprites/Sprite4").GetComponent<Renderer>().enabled = true;
			} else {
				transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/PuckSprites/Sprite1").GetComponent<Renderer>().enabled = true;
				transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/PuckSprites/Sprite2").GetComponent<Renderer>().enabled = true;
				transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/PuckSprites/Sprite3").GetComponent<Renderer>().enabled = true;
				transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/PuckSprites/Sprite4").GetComponent<Renderer>().enabled = true;
			}
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/PUCK_COUNT/Count_1/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/PUCK_COUNT/Count_Many/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
			
			manyPucksSelected = true;
		}
		// CREATE_PUCK is set whether or not anything was redrawn.
		Singleton<ObjectCreatorLogic>.Instance.SetObjectCreatorStatus(ObjectCreatorState.CREATE_PUCK, false, true);
	}
	/// <summary>
	/// Hides both the puck and the ring sets, so switching sport between calls never leaves icons
	/// of the other set visible.
	/// </summary>
	private void deselectAllPuckAndRingIcons() {
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/PuckSprites/Sprite_One").GetComponent<Renderer>().enabled = false;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/PuckSprites/Sprite1").GetComponent<Renderer>().enabled = false;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/PuckSprites/Sprite2").GetComponent<Renderer>().enabled = false;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/PuckSprites/Sprite3").GetComponent<Renderer>().enabled = false;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/PuckSprites/Sprite4").GetComponent<Renderer>().enabled = false;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/RingSprites/Sprite_One").GetComponent<Renderer>().enabled = false;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/RingSprites/Sprite1").GetComponent<Renderer>().enabled = false;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/RingSprites/Sprite2").GetComponent<Renderer>().enabled = false;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/RingSprites/Sprite3").GetComponent<Renderer>().enabled = false;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/RingSprites/Sprite4").GetComponent<Renderer>().enabled = false;
	}
	
	
	
	// Called when making the goal normal again...
	public void Goal_SubSize_Normal_Select() {
		// Redraws only when switching from tiny to normal: it shows the normal sprite and lights
		// its label, and hides the tiny ones.
		if (tinyGoalSelected == true) {
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_GOAL/Sprite").GetComponent<Renderer>().enabled = true;
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_GOAL/GOAL_SELECT/Normal/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_GOAL/SpriteTiny").GetComponent<Renderer>().enabled = false;
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_GOAL/GOAL_SELECT/Tiny/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
			tinyGoalSelected = false;
		}
		// CREATE_GOAL is set on every call, as in the puck selectors.
		Singleton<ObjectCreatorLogic>.Instance.SetObjectCreatorStatus(ObjectCreatorState.CREATE_GOAL, false, true);
	}
	// Called when making the goal tiny...
	public void Goal_SubSize_Tiny_Select() {
		// Mirror of the normal selector. The tiny choice is also what Delete_Goal_Select uses to
		// pick the component to delete.
		if (tinyGoalSelected == false) {
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_GOAL/Sprite").GetComponent<Renderer>().enabled = false;
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_GOAL/GOAL_SELECT/Normal/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_GOAL/SpriteTiny").GetComponent<Renderer>().enabled = true;
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_GOAL/GOAL_SELECT/Tiny/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
			tinyGoalSelected = true;
		}
		Singleton<ObjectCreatorLogic>.Instance.SetObjectCreatorStatus(ObjectCreatorState.CREATE_GOAL, false, true);
	}
	
	
	
	
	/// <summary>
	/// Other object kinds: 1 Cone, 2 Stick, 3 RinkDivider, 4 Tire, 5 TireCart. There is no guard,
	/// so each call redraws. The same index later picks the component type in Delete_Other_Select.
	/// </summary>
	public void Other_SubSelect_Cone_Select() {
		otherSelected = 1;
		switchOther(otherSelected);
	}
	/// <summary>
	/// Index 2, the Stick preview.
	/// </summary>
	public void Other_SubSelect_Stick_Select() {
		otherSelected = 2;
		switchOther(otherSelected);
	}
	/// <summary>
	/// Index 3, shown through the RinkD children.
	/// </summary>
	public void Other_SubSelect_RinkDivider_Select() {
		otherSelected = 3;
		switchOther(otherSelected);
	}
	/// <summary>
	/// Index 4, Tire.
	/// </summary>
	public void Other_SubSelect_Tire_Select() {
		otherSelected = 4;
		switchOther(otherSelected);
	}
	/// <summary>
	/// Index 5, TireCart.
	/// </summary>
	public void Other_SubSelect_TireCart_Select() {
		otherSelected = 5;
		switchOther(otherSelected);
	}
	private void switchOther(short par) {
		// All five previews are hidden and all five labels dimmed before the chosen one is lit, so
		// exactly one preview is visible for an index of 1 to 5.
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/Cone").GetComponent<Renderer>().enabled = false;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/OTHER_SELECT/Cone/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);

		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/Stick").GetComponent<Renderer>().enabled = false;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/OTHER_SELECT/Stick/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
		
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/RinkD").GetComponent<Renderer>().enabled = false;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/OTHER_SELECT/RinkD/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
		
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/Tire").GetComponent<Renderer>().enabled = false;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/OTHER_SELECT/Tire/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
		
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/TireCart").GetComponent<Renderer>().enabled = false;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/OTHER_SELECT/TireCart/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
		
		switch (par) {
		case 1:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/Cone").GetComponent<Renderer>().enabled = true;
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/OTHER_SELECT/Cone/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
			break;
		case 2:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/Stick").GetComponent<Renderer>().enabled = true;
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/OTHER_SELECT/Stick/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
			break;
		case 3:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/RinkD").GetComponent<Renderer>().enabled = true;
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/OTHER_SELECT/RinkD/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
			break;
		case 4:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/Tire").GetComponent<Renderer>().enabled = true;
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/OTHER_SELECT/Tire/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
			break;
		case 5:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/TireCart").GetComponent<Renderer>().enabled = true;
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/OTHER_SELECT/TireCart/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
			break;
		default:
			// An unknown index leaves every preview hidden, but the state below is still set.
			print("This group box was not defined!!!");
			break;
		}
		
		// CREATE_OTHER is set after every call, so picking a kind always returns the creator to
		// placing new objects.
		Singleton<ObjectCreatorLogic>.Instance.SetObjectCreatorStatus(ObjectCreatorState.CREATE_OTHER, false, true);
	}
	
	
	
	
	
	
	//Drawing_SubSelect is called when the player clickes the different drawing object groups buttons basically by SELECTING them but not MAKING them...
	public void Drawing_SubSelect_Line_Select() {
		// Drawing types: 1 line, 2 square, 3 circle, 4 text. Each selector skips the switch when
		// the type is already chosen. The value also decides which component Delete_Drawing_Select
		// and DrawingSelectedMarker use.
		if (drawingSelected != 1) {
			drawingSelected = 1;
			switchDrawing(drawingSelected);
		}
	}
	/// <summary>
	/// Type 2, square.
	/// </summary>
	public void Drawing_SubSelect_Square_Select() {
		if (drawingSelected != 2) {
			drawingSelected = 2;
			switchDrawing(drawingSelected);
		}
	}
	/// <summary>
	/// Type 3, circle.
	/// </summary>
	public void Drawing_SubSelect_Circle_Select() {
		if (drawingSelected != 3) {
			drawingSelected = 3;
			switchDrawing(drawingSelected);
		}
	}
	/// <summary>
	/// Type 4, text, the only type that opens the text input.
	/// </summary>
	public void Drawing_SubSelect_Text_Select() {
		if (drawingSelected != 4) {
			drawingSelected = 4;
			switchDrawing(drawingSelected);
		}
	}
	/// <summary>
	/// zuerst Objekte auf GUI deaktivieren, dann die ausgewählten entsprechend aktivieren
	/// </summary>
	private void switchDrawing(short par) {
		// Every type icon is dimmed first, and the lit one is chosen in the switch below.
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/TYPE_SELECT/StraightLine/Line").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/TYPE_SELECT/StraightLine/Triangle").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/TYPE_SELECT/Square/Line").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/TYPE_SELECT/Square/Line (1)").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/TYPE_SELECT/Square/Line (2)").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/TYPE_SELECT/Square/Line (3)").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/TYPE_SELECT/Circle/Selected").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/TYPE_SELECT/Text/Line (1)").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/TYPE_SELECT/Text/Line (2)").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
			
		// All option panels are hidden first. Line then shows ARROW; square and circle show FILL;
		// text shows BOLD and the text input. Every type shows COLOR and SIZE.
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/ARROW").gameObject.SetActive(false);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/FILL").gameObject.SetActive(false);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/BOLD").gameObject.SetActive(false);
		// The help area is hidden here and re-shown only for line, square and circle, so it stays
		// hidden for text.
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_HELP").gameObject.SetActive(false);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/OC_TEXT_INPUT").gameObject.SetActive(false);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/OC_TEXT_INPUT").GetComponent<MyInputField>().SetOn(false);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/COLOR").gameObject.SetActive(false);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/SIZE").gameObject.SetActive(false);
		
		switch (par) {
		case 1:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/TYPE_SELECT/StraightLine/Line").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/TYPE_SELECT/StraightLine/Triangle").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
			
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/ARROW").gameObject.SetActive(true);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/COLOR").gameObject.SetActive(true);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/SIZE").gameObject.SetActive(true);
			// The help area is shown again for line. It is also shown for square and circle, but
			// not for text.
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_HELP").gameObject.SetActive(true);
			break;
		case 2:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/TYPE_SELECT/Square/Line").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/TYPE_SELECT/Square/Line (1)").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/TYPE_SELECT/Square/Line (2)").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/TYPE_SELECT/Square/Line (3)").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
			
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/FILL").gameObject.SetActive(true);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/COLOR").gameObject.SetActive(true);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/SIZE").gameObject.SetActive(true);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_HELP").gameObject.SetActive(true);
			break;
		case 3:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/TYPE_SELECT/Circle/Selected").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
			
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/FILL").gameObject.SetActive(true);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/COLOR").gameObject.SetActive(true);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/SIZE").gameObject.SetActive(true);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_HELP").gameObject.SetActive(true);
			break;
		case 4:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/TYPE_SELECT/Text/Line (1)").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/TYPE_SELECT/Text/Line (2)").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
			
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/BOLD").gameObject.SetActive(true);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/COLOR").gameObject.SetActive(true);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/SIZE").gameObject.SetActive(true);
			// Text is the only type whose input is both activated and switched on through SetOn.
			// The other paths leave it off.
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/OC_TEXT_INPUT").gameObject.SetActive(true);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/OC_TEXT_INPUT").GetComponent<MyInputField>().SetOn(true);
			break;
		default:
			print("This group box was not defined!!!");
			break;
		}
		
		// Set on every switch, so changing type returns the creator to CREATE_DRAWING.
		Singleton<ObjectCreatorLogic>.Instance.SetObjectCreatorStatus(ObjectCreatorState.CREATE_DRAWING, false, true);
	}

	
	
	
	
	/// <summary>
	/// The size buttons have no hold-repeat, unlike the player number: press and release only
	/// change the button colour.
	/// </summary>
	public void Drawing_SubSize_Substract_Down() {
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/SIZE/Sub_1/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
		
	}
	public void Drawing_SubSize_Substract_Up() {
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/SIZE/Sub_1/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
	}
	/// <summary>
	/// One step down per tap. The button look is reset first.
	/// </summary>
	public void Drawing_SubSize_Substract_Select() {
		Drawing_SubSize_Substract_Up();
		drawingSizeAktualisieren(drawingSize, false);
	}
	public void Drawing_SubSize_Add_Down() {
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/SIZE/Add_1/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
	}
	public void Drawing_SubSize_Add_Up() {
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/SIZE/Add_1/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
	}
	/// <summary>
	/// One step up per tap.
	/// </summary>
	public void Drawing_SubSize_Add_Select() {
		Drawing_SubSize_Add_Up();
		drawingSizeAktualisieren(drawingSize, true);
	}
	
	/// <summary>
	/// increments / decreases the plot's size by 1 number and sets on GUI...
	/// </summary>
	private void drawingSizeAktualisieren(short lastNumber, bool increment) {
		drawingSize = lastNumber;
		if (increment == true) {
			if (drawingSize < 3)
				drawingSize++;
		}
		else { // decrement...
			if (drawingSize > 1)
				drawingSize--;
		}
		// The label is rewritten even when the bound blocked the step.
		SetDrawingSizeOnGUI(drawingSize);
		
		// do the action if in rec mode and new number actually set...
		if(inRec) {
			// Compared with the starting value, so a blocked step at 1 or 3 adds no record.
			if(drawingSize != lastNumber) {
				DrawingAufDemEisAktualisierenFallsSelected();
			}
		}
	}
	
	
	/// <summary>
	/// Stores the flag and colours the start-arrow button to match.
	/// </summary>
	public void SetLineStartArrowOnGUI(bool par) {
		if(par)	{	
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/ARROW/Start/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
			drawingLineArrowStart = true;
		}
		else {
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/ARROW/Start/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
			drawingLineArrowStart = false;
		}
	}
	/// <summary>
	/// Toggles the stored flag, then edits a selected drawing. Unlike the size step this is not
	/// gated by inRec, so a record is added whenever a drawing is selected.
	/// </summary>
	public void Line_StartArrow_Select() {
		SetLineStartArrowOnGUI(!drawingLineArrowStart);
		DrawingAufDemEisAktualisierenFallsSelected();
	}
	
	
	/// <summary>
	/// Same as the start arrow, for the end arrow.
	/// </summary>
	public void SetLineEndArrowOnGUI(bool par) 	{
		if(par)	{	
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/ARROW/End/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
			drawingLineArrowEnd = true;
		}
		else {
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/ARROW/End/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
			drawingLineArrowEnd = false;
		}
	}
	/// <summary>
	/// Toggles the end arrow and updates a selected drawing.
	/// </summary>
	public void Line_EndArrow_Select() {
		SetLineEndArrowOnGUI(!drawingLineArrowEnd);
		DrawingAufDemEisAktualisierenFallsSelected();
	}

	
	//fill...
	public void SetDrawingFillOnGUI(bool par) {
		// On: the sprite is lit and the Cover renderer is hidden. Off: the sprite is dimmed and
		// Cover is shown.
		if(par) {
			drawingFill = true;
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/FILL/Check/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/FILL/Check/Cover").GetComponent<Renderer>().enabled = false;
		}
		else {
			drawingFill = false;
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/FILL/Check/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/FILL/Check/Cover").GetComponent<Renderer>().enabled = true;
		}
	}
	/// <summary>
	/// Toggles fill, then edits a selected drawing.
	/// </summary>
	public void Drawing_SubFill_Select() {
		SetDrawingFillOnGUI(!drawingFill);
		DrawingAufDemEisAktualisierenFallsSelected();
	}
	
	
	//bold...
	public void SetDrawingTextBoldOnGUI(bool par) {
		// The bold checkbox works like fill, with the same sprite and Cover handling.
		if(par) {
			drawingTextBold = true;
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/BOLD/Check/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/BOLD/Check/Cover").GetComponent<Renderer>().enabled = false;
		}
		else {
			drawingTextBold = false;
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/BOLD/Check/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/BOLD/Check/Cover").GetComponent<Renderer>().enabled = true;
		}
	}
	/// <summary>
	/// Toggles bold, then edits a selected drawing.
	/// </summary>
	public void Drawing_SubBold_Select() {
		SetDrawingTextBoldOnGUI(!drawingTextBold);
		DrawingAufDemEisAktualisierenFallsSelected();
	}
	
	
	//color...
	public void Drawing_SubColor_1_Select() {
		// There is no guard, so re-picking the current colour with a drawing selected still edits
		// it and adds another record.
		SetDrawingColorSelectedOnGUI(1);
		DrawingAufDemEisAktualisierenFallsSelected();
	}
	/// <summary>
	/// Colour 2. The sequence is the same as for colour 1.
	/// </summary>
	public void Drawing_SubColor_2_Select(){
		SetDrawingColorSelectedOnGUI(2);
		DrawingAufDemEisAktualisierenFallsSelected();
	}
	/// <summary>
	/// Colour 3. The sequence is the same as for colour 1.
	/// </summary>
	public void Drawing_SubColor_3_Select() {
		SetDrawingColorSelectedOnGUI(3);
		DrawingAufDemEisAktualisierenFallsSelected();
	}
	/// <summary>
	/// Colour 4. The sequence is the same as for colour 1.
	/// </summary>
	public void Drawing_SubColor_4_Select() {
		SetDrawingColorSelectedOnGUI(4);
		DrawingAufDemEisAktualisierenFallsSelected();
	}
	/// <summary>
	/// Colour 5. The sequence is the same as for colour 1.
	/// </summary>
	public void Drawing_SubColor_5_Select() {
		SetDrawingColorSelectedOnGUI(5);
		DrawingAufDemEisAktualisierenFallsSelected();
	}
	/// <summary>
	/// Colour 6. The sequence is the same as for colour 1.
	/// </summary>
	public void Drawing_SubColor_6_Select() {
		SetDrawingColorSelectedOnGUI(6);
		DrawingAufDemEisAktualisierenFallsSelected();
	}
	public void SetDrawingColorSelectedOnGUI(short par)	{
		// Stored before it is checked. All six markers are hidden before one is shown. The fifth
		// swatch is GY here, where the player block panel uses WH.
		drawingColor = par;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/COLOR/Col_Select_RO/Selected").GetComponent<Renderer>().enabled = false;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/COLOR/Col_Select_GE/Selected").GetComponent<Renderer>().enabled = false;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/COLOR/Col_Select_GR/Selected").GetComponent<Renderer>().enabled = false;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/COLOR/Col_Select_BL/Selected").GetComponent<Renderer>().enabled = false;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/COLOR/Col_Select_GY/Selected").GetComponent<Renderer>().enabled = false;
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/COLOR/Col_Select_BK/Selected").GetComponent<Renderer>().enabled = false;
		
		switch (par) {
		case 1:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/COLOR/Col_Select_RO/Selected").GetComponent<Renderer>().enabled = true;
			break;
		case 2:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/COLOR/Col_Select_GE/Selected").GetComponent<Renderer>().enabled = true;
			break;
		case 3:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/COLOR/Col_Select_GR/Selected").GetComponent<Renderer>().enabled = true;
			break;
		case 4:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/COLOR/Col_Select_BL/Selected").GetComponent<Renderer>().enabled = true;
			break;
		case 5:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/COLOR/Col_Select_GY/Selected").GetComponent<Renderer>().enabled = true;
			break;
		case 6:
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/COLOR/Col_Select_BK/Selected").GetComponent<Renderer>().enabled = true;
			break;
		default:
			// An index outside 1 to 6 leaves all markers hidden, although it is still stored.
			print("Achtung, dieser Fall wurde noch nicht berücksichtig");
			break;
		}
	}
	
	
	
	
	
	
	
	
	
	/// <summary>
	/// Ändert das Spielfeld-Plot Objekt entsprechend, auf deren Eingaben...
	/// </summary>
	private void DrawingAufDemEisAktualisierenFallsSelected() {
		// Dispatches on the creator state. For a selected line, square, circle or text it copies
		// the relevant GUI fields onto that object and appends an EDIT_DRAWING_* record keyed by
		// its DrawingID. A record is added on every call in those states, even when the values did
		// not differ.
		switch (Singleton<ObjectCreatorLogic>.Instance.GetObjectCreatorStatus()) {
			
			case ObjectCreatorState.LINE_SELECTED:
			// Lines take size, colour and both arrow flags. Fill and bold are not applied to
			// lines.
			StraightLine linie = Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<StraightLine>();
			linie.SetSize(drawingSize);
			linie.SetColor(drawingColor);
			linie.ArrowStartActivate(drawingLineArrowStart);
			linie.ArrowEndActivate(drawingLineArrowEnd);
			
			// put into records if selected...
			Record rec = new Record(RecordType.EDIT_DRAWING_LINE, Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<StraightLine>().GetLinieDM().DrawingID, spielfeldScript.GetSpielfeldDM());
			// The record is made after the line was edited, so it is built from the field data
			// with the new values.
			spielfeldScript.GetAufnahmen().MakeNewRecord(rec);
			Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
				
			break;
			
			case ObjectCreatorState.SQUARE_SELECTED:
			// Squares take size, colour and fill. The arrow and bold flags are not applied.
			Square square = Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<Square>();
			square.SetSize(drawingSize);
			square.SetColor(drawingColor);
			square.SetFill(drawingFill);
			
			// put into records if selected...
			Record rec2 = new Record(RecordType.EDIT_DRAWING_SQUARE, Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<Square>().GetSquareDM().DrawingID, spielfeldScript.GetSpielfeldDM());
			// Square edits are recorded with the square's DrawingID.
			spielfeldScript.GetAufnahmen().MakeNewRecord(rec2);
			Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
			
			break;
			
			case ObjectCreatorState.CIRCLE_SELECTED:
			// Circles take the same three values as squares.
			Circle circle = Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<Circle>();
			circle.SetSize(drawingSize);
			circle.SetColor(drawingColor);
			circle.SetFill(drawingFill);
			
			// put into records if selected...
			Record rec3 = new Record(RecordType.EDIT_DRAWING_CIRCLE, Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<Circle>().GetCircleDM().DrawingID, spielfeldScript.GetSpielfeldDM());
			// Circle edits are recorded with the circle's DrawingID.
			spielfeldScript.GetAufnahmen().MakeNewRecord(rec3);
			Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
			
			break;
			
			case ObjectCreatorState.TEXT_SELECTED:
			// Text takes size, colour and bold.
			DrawText text = Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<DrawText>(); 
			text.SetSize(drawingSize);
			text.SetColor(drawingColor);
			text.SetBold(drawingTextBold);
			
			// put into records if selected...
			Record rec4 = new Record(RecordType.EDIT_DRAWING_TEXT, Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<DrawText>().GetTextDM().DrawingID, spielfeldScript.GetSpielfeldDM());
			// Text edits are recorded with the text's DrawingID.
			spielfeldScript.GetAufnahmen().MakeNewRecord(rec4);
			Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
			
			break;
			
			// A drawing being started, or plain drawing create mode, is left alone and nothing is
			// recorded. The changed GUI values just apply to the next drawing.
			case ObjectCreatorState.LINE_STARTED:
			case ObjectCreatorState.SQUARE_STARTED:
			case ObjectCreatorState.CIRCLE_STARTED:
			case ObjectCreatorState.CREATE_DRAWING:
				// do nothing...
			break;
			
			default:
			// Any other state only prints its name to the console. Nothing is edited and nothing
			// is recorded.
			print("Attention, needs to be defined! -> " + Singleton<ObjectCreatorLogic>.Instance.GetObjectCreatorStatus().ToString());
			break;
		}
	}
	
	
	
	
	
	
	
	/// <summary>
	/// Requires the selected object to carry a Spieler. The id is read before the deletion and the
	/// unselect, because both go through the selected object.
	/// </summary>
	public void Delete_Player_Select()  {
		short id = Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<Spieler>().GetSpielerID();
		spielfeldScript.DeleteSpielerUndSeinePucks(id);
		// The selection is dropped before the record is made, after the player is gone from the
		// field.
		Singleton<ObjectCreatorLogic>.Instance.UnselectSelectedObj();
		
		// make the record...
		Record rec = new Record(RecordType.DELETE_PLAYER, id, spielfeldScript.GetSpielfeldDM());
		// DELETE_PLAYER is recorded with the id captured before the deletion.
		spielfeldScript.GetAufnahmen().MakeNewRecord(rec);
		Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
	}
	/// <summary>
	/// Pressed look for the puck Delete label. Delete_Puck_Up restores it.
	/// </summary>
	public void Delete_Puck_Down()  {
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/DELETE/Graphic/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
	}
	public void Delete_Puck_Up()  {
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/DELETE/Graphic/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
	}
	/// <summary>
	/// Requires a selected Puck. As with players, the id is captured first, then the puck is
	/// deleted, unselected and recorded.
	/// </summary>
	public void Delete_Puck_Select()  {
		Delete_Puck_Up();
		short id = Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<Puck>().GetPuckID();
		spielfeldScript.DeletePuckDataAndGameObject(id);
		Singleton<ObjectCreatorLogic>.Instance.UnselectSelectedObj();
		
		// make the record...
		Record rec = new Record(RecordType.DELETE_PUCK, id, spielfeldScript.GetSpielfeldDM());
		spielfeldScript.GetAufnahmen().MakeNewRecord(rec);
		Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
	}
	
	
	
	/// <summary>
	/// Pressed look for the other-object Delete label.
	/// </summary>
	public void Delete_Other_Down()	{
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/DELETE/Graphic/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
	}
	public void Delete_Other_Up() {
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/DELETE/Graphic/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
	}
	/// <summary>
	/// The component type is chosen from otherSelected, not from the selected object. otherSelected
	/// must therefore match the kind of the selected object. Each case records before the shared
	/// unselect at the end.
	/// </summary>
	public void Delete_Other_Select() {
		Delete_Other_Up();
		short id;
		Record rec;
		switch (otherSelected) {
		
		case 1: // CONE...
			// Cone: the id comes from the cone's data model.
			id = Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<Cone>().GetConeDM().ConeID;
			spielfeldScript.DeleteConeDataAndGameObject(id);
			
			// make the record...
			rec = new Record(RecordType.DELETE_CONE, id, spielfeldScript.GetSpielfeldDM());
			spielfeldScript.GetAufnahmen().MakeNewRecord(rec);
			Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
			break;
			
			
		case 2: // STICK...
			// Stick: the id comes from the stick's data model.
			id = Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<Stick>().GetStickDM().StickID;
			spielfeldScript.DeleteStickDataAndGameObject(id);
			
			// make the record...
			rec = new Record(RecordType.DELETE_STICK, id, spielfeldScript.GetSpielfeldDM());
			spielfeldScript.GetAufnahmen().MakeNewRecord(rec);
			Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
			break;
			
			
		case 3: // RINKDIVIDER...
			// RinkDiv: the id comes from its data model.
			id = Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<RinkDiv>().GetRinkDivDM().RinkDivID;
			spielfeldScript.DeleteRinkDivDataAndGameObject(id);
			
			// make the record...
			rec = new Record(RecordType.DELETE_RINKDIV, id, spielfeldScript.GetSpielfeldDM());
			spielfeldScript.GetAufnahmen().MakeNewRecord(rec);
			Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
			break;
			
			
		case 4: // TIRE...
			// Tire: the id comes from its data model.
			id = Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<Tire>().GetTireDM().TireID;
			spielfeldScript.DeleteTireDataAndGameObject(id);
			
			// make the record...
			rec = new Record(RecordType.DELETE_TIRE, id, spielfeldScript.GetSpielfeldDM());
			spielfeldScript.GetAufnahmen().MakeNewRecord(rec);
			Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
			break;
			
			
		case 5: // TIRECART...
			// TireCart: the id comes from its data model.
			id = Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<TireCart>().GetTireCartDM().TireCartID;
			spielfeldScript.DeleteTireCartDataAndGameObject(id);
			
			// make the record...
			rec = new Record(RecordType.DELETE_TIRECART, id, spielfeldScript.GetSpielfeldDM());
			spielfeldScript.GetAufnahmen().MakeNewRecord(rec);
			Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
			break;
			
			
		default:
			// An unknown index deletes and records nothing, but the selection is still dropped
			// below.
			print("This object has to be declared!!");
			break;
		}
		// Unselect runs for every case, including the default.
		Singleton<ObjectCreatorLogic>.Instance.UnselectSelectedObj();
	}
	
	
	
	/// <summary>
	/// Pressed look for the goal Delete label.
	/// </summary>
	public void Delete_Goal_Down()  {
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_GOAL/DELETE/Graphic/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
	}
	public void Delete_Goal_Up() {
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_GOAL/DELETE/Graphic/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
	}
	/// <summary>
	/// tinyGoalSelected decides whether a GoalTiny or a Goal component is read, so it must match
	/// the selected goal. Here the unselect comes before the record, as for players.
	/// </summary>
	public void Delete_Goal_Select() {
		Delete_Goal_Up();
		short id;
		Record rec;
		if (tinyGoalSelected == true) {
			// Tiny goal: the id comes from the GoalTiny data model.
			id = Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<GoalTiny>().GetGoalTinyDM().GoalTinyID;
			spielfeldScript.DeleteGoalTinyDataAndGameObject(id);
			Singleton<ObjectCreatorLogic>.Instance.UnselectSelectedObj();
			
			// make the record...
			rec = new Record(RecordType.DELETE_GOAL_TINY, id, spielfeldScript.GetSpielfeldDM());
			spielfeldScript.GetAufnahmen().MakeNewRecord(rec);
			Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
		}
		else {
			// Normal goal: the id comes from the Goal data model.
			id = Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<Goal>().GetGoalDM().GoalID;
			spielfeldScript.DeleteGoalDataAndGameObject(id);
			Singleton<ObjectCreatorLogic>.Instance.UnselectSelectedObj();
			
			// make the record...
			Record rec2 = new Record(RecordType.DELETE_GOAL, id, spielfeldScript.GetSpielfeldDM());
			spielfeldScript.GetAufnahmen().MakeNewRecord(rec2);
			Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
		}
	}
	
	
	
	/// <summary>
	/// Pressed look for the drawing Delete label.
	/// </summary>
	public void Delete_Drawing_Down() {
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/DELETE/Graphic/Text").GetComponent<ColorSetter>().SetTextMeshColor(1);
	}
	public void Delete_Drawing_Up() {
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/DELETE/Graphic/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
	}
	/// <summary>
	/// drawingSelected picks the component: 1 StraightLine, 2 Square, 3 Circle, 4 DrawText. Each
	/// case records before the shared unselect.
	/// </summary>
	public void Delete_Drawing_Select() {
		Delete_Drawing_Up();
		short id;
		Record rec;
		switch (drawingSelected) {
			
		case 1:
			// Line: the id is the line data model's DrawingID.
			id = Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<StraightLine>().GetLinieDM().DrawingID;
			spielfeldScript.DeleteDrawLineDataAndGameObject(id);
			
			// make the record...
			rec = new Record(RecordType.DELETE_DRAWING_LINE, id, spielfeldScript.GetSpielfeldDM());
			spielfeldScript.GetAufnahmen().MakeNewRecord(rec);
			Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
			break;
			
		case 2:
			// Square: the id is its DrawingID.
			id = Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<Square>().GetSquareDM().DrawingID;
			spielfeldScript.DeleteSquareDataAndGameObject(id);
			
			// make the record...
			rec = new Record(RecordType.DELETE_DRAWING_SQUARE, id, spielfeldScript.GetSpielfeldDM());
			spielfeldScript.GetAufnahmen().MakeNewRecord(rec);
			Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
			break;
			
		case 3:
			// Circle: the id is its DrawingID.
			id = Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<Circle>().GetCircleDM().DrawingID;
			spielfeldScript.DeleteCircleDataAndGameObject(id);
			
			// make the record...
			rec = new Record(RecordType.DELETE_DRAWING_CIRCLE, id, spielfeldScript.GetSpielfeldDM());
			spielfeldScript.GetAufnahmen().MakeNewRecord(rec);
			Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
			break;
			
		case 4:
			// Text: the id is its DrawingID.
			id = Singleton<ObjectCreatorLogic>.Instance.GetSelectedObject().GetComponent<DrawText>().GetTextDM().DrawingID;
			spielfeldScript.DeleteDrawTextDataAndGameObject(id);
			
			// make the record...
			rec = new Record(RecordType.DELETE_DRAWING_TEXT, id, spielfeldScript.GetSpielfeldDM());
			spielfeldScript.GetAufnahmen().MakeNewRecord(rec);
			Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords();
			break;
			
		default:
			print("This object has to be declared!!");
			break;
		}
		// The selection is dropped for every case, including an unknown type.
		Singleton<ObjectCreatorLogic>.Instance.UnselectSelectedObj();
	} 
	
	
	
	
	// undo...
	public void OC_Undo_Down() {
		// Pressed look for the undo button.
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Undo/UNDO/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
	}
	public void OC_Undo_Up() {
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Undo/UNDO/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
	}
	/// <summary>
	/// Resets the button look, steps the record list back, and then starts MoveFromAtoB.
	/// </summary>
	public void OC_Undo_Select() {
		OC_Undo_Up();
		spielfeldScript.GetAufnahmen().Undo();
		Singleton<MoveFromAtoB>.Instance.StartMove();
	}
	/// <summary>
	/// Enables undo exactly when HatAufnahmen reports records. Every record-making path in this
	/// class calls it right after MakeNewRecord.
	/// </summary>
	public void Enable_UndoIfRecords() {
		if(spielfeldScript.GetAufnahmen().HatAufnahmen()) {
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Undo/UNDO").GetComponent<ButtonActivator>().Activate(true);
		}
		else {
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_Undo/UNDO").GetComponent<ButtonActivator>().Activate(false);
		}
	}
	
	
	
	
	
	//help info screet...
	
	// The ATTENTIONS text shows information about not every object has a animation path, in case a user tries to do it without, this text disappears when every Object has a animation path...
	public void SetHelpText(string par, bool strongHighlighted) {
		// The text is replaced first. With strongHighlighted the area uses index 1 and the title
		// and text index 2; otherwise the area uses 2, the title 1 and the text 3. Presets_Select
		// passes false.
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_HELP/Text").GetComponent<TextMesh>().text = par;
		if(strongHighlighted) {
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_HELP/HELP_Area").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_HELP/Title").GetComponent<ColorSetter>().SetTextMeshColor(2);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_HELP/Text").GetComponent<ColorSetter>().SetTextMeshColor(2);
		}
		else {
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_HELP/HELP_Area").GetComponent<ColorSetter>().SetUnitySpriteColor(2);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_HELP/Title").GetComponent<ColorSetter>().SetTextMeshColor(1);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_HELP/Text").GetComponent<ColorSetter>().SetTextMeshColor(3);
		}
	}
	/// <summary>
	/// Only the mode line's text is changed. Colours are left as they are.
	/// </summary>
	private void setModeText(string par) {
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_ModeText").GetComponent<TextMesh>().text = par;
	}
	
	
	
	
	
	//markers if a certain object is selected...
	public void PlayerSelectedMarker(bool parOn) {
		// The edit-mode text is set only when turning the marker on. When turning off, the text is
		// left alone; UnselectAllMarkers sets the create-new text before it calls this.
		if(parOn) {
			setModeText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Mode_EditSelected_1") + "\n" +
                        Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Mode_EditSelected_2"));
		}
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PLAYER/Selected").GetComponent<Renderer>().enabled = parOn;
	}
	
	
	
	
	
	
	/// <summary>
	/// if a weared puck is selected: you only can change position, noc create or delete it...
	/// </summary>
	public void PuckSelectedMarker(bool on, bool puckHasAnimationWithPlayers) {
		// On: shows the single-puck icon of the current sport and hides its four-puck icons,
		// without changing manyPucksSelected. If the puck has no animation with players, DELETE is
		// shown and the count buttons hidden; otherwise the other way round. Off: hides the marker
		// and DELETE and shows the count again. The icons are not put back to the stored count.
		if (on) {
			setModeText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Mode_EditSelected_1") + "\n" + 
                        Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Mode_EditSelected_2"));
			if(Singleton<CreatorControl>.Instance.SportSelected == Sportmode.RINGETTE) {
				transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/RingSprites/Sprite1").GetComponent<Renderer>().enabled = false;
				transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/RingSprites/Sprite2").GetComponent<Renderer>().enabled = false;
				transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/RingSprites/Sprite3").GetComponent<Renderer>().enabled = false;
				transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/RingSprites/Sprite4").GetComponent<Renderer>().enabled = false;
				transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/RingSprites/Sprite_One").GetComponent<Renderer>().enabled = true;
			} else {
				transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/PuckSprites/Sprite1").GetComponent<Renderer>().enabled = false;
				transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/PuckSprites/Sprite2").GetComponent<Renderer>().enabled = false;
				transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/PuckSprites/Sprite3").GetComponent<Renderer>().enabled = false;
				transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/PuckSprites/Sprite4").GetComponent<Renderer>().enabled = false;
				transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/PuckSprites/Sprite_One").GetComponent<Renderer>().enabled = true;
			}
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/Selected").GetComponent<Renderer>().enabled = true;
			if(!puckHasAnimationWithPlayers) {
				transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/DELETE").gameObject.SetActive(true);
				transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/PUCK_COUNT").gameObject.SetActive(false);
			}
			else {
				transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/DELETE").gameObject.SetActive(false);
				transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/PUCK_COUNT").gameObject.SetActive(true);
			}
		}
		else {
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/Selected").GetComponent<Renderer>().enabled = false;
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/DELETE").gameObject.SetActive(false);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_PUCK/PUCK_COUNT").gameObject.SetActive(true);
		}
	}
	
	

	
	
	/// <summary>
	/// if an object is selected: you only can change position, but not create or delete it...
	/// </summary>
	public void OtherSelectedMarker(bool on) {
		// On: swaps the kind buttons for DELETE and sets the edit-mode text. Off: restores the
		// kind buttons.
		if (on) {
			setModeText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Mode_EditSelected_1") + "\n" + 
                        Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Mode_EditSelected_2"));
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/Selected").GetComponent<Renderer>().enabled = true;
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/DELETE").gameObject.SetActive(true);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/OTHER_SELECT").gameObject.SetActive(false);
		}
		else {
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/Selected").GetComponent<Renderer>().enabled = false;
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/DELETE").gameObject.SetActive(false);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_OTHER/OTHER_SELECT").gameObject.SetActive(true);
		}
	}
	
	
	
	
	
	
	/// <summary>
	/// if a weared goal is selected: you only can change position, but not create or delete it...
	/// </summary>
	public void GoalSelectedMarker(bool on) {
		// Works like the other-object marker, but with the goal size buttons.
		if (on) {
			setModeText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Mode_EditSelected_1") + "\n" + 
                        Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Mode_EditSelected_2"));
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_GOAL/Selected").GetComponent<Renderer>().enabled = true;
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_GOAL/DELETE").gameObject.SetActive(true);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_GOAL/GOAL_SELECT").gameObject.SetActive(false);
		}
		else {
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_GOAL/Selected").GetComponent<Renderer>().enabled = false;
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_GOAL/DELETE").gameObject.SetActive(false);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_GOAL/GOAL_SELECT").gameObject.SetActive(true);
		}
	}
	
	
	
	
	
	/// <summary>
	/// if a weared drawingobject is selected: you only can change position, but not create or delete it...
	/// </summary>
	public void DrawingSelectedMarker(bool on) {
		// The four type badges are hidden first. When on, the one for drawingSelected is shown,
		// which relies on drawingSelected matching the selected drawing.
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/Select_Line").gameObject.SetActive(false);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/Select_Square").gameObject.SetActive(false);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/Select_Circle").gameObject.SetActive(false);
		transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/Select_Text").gameObject.SetActive(false);
		if (on) {
			switch (drawingSelected) {
			
			case 1:
				transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/Select_Line").gameObject.SetActive(true);
				break;
				
			case 2:
				transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/Select_Square").gameObject.SetActive(true);
				break;
				
			case 3:
				transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/Select_Circle").gameObject.SetActive(true);
				break;
				
			case 4:
				transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/Select_Text").gameObject.SetActive(true);
				break;
				
			default:
				// An out-of-range drawingSelected only prints a message. The other on-state
				// changes below still run.
				print("darf nicht vorkommen!");
				break;
			}
			setModeText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Mode_EditSelected_1") + "\n" + 
                        Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Mode_EditSelected_2"));
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/Selected").GetComponent<Renderer>().enabled = true;
			// When on, TYPE_SELECT is hidden and DELETE shown, so the type cannot be changed while
			// a drawing is selected.
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/DELETE").gameObject.SetActive(true);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/TYPE_SELECT").gameObject.SetActive(false);
		}
		else {
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/Selected").GetComponent<Renderer>().enabled = false;
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/DELETE").gameObject.SetActive(false);
			transform.Find("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/TYPE_SELECT").gameObject.SetActive(true);
		}
	}
	
	//makes sure that there are no markers showing...
	public void UnselectAllMarkers() {
		// The create-new text is set first. None of the off paths below touch the mode text, so it
		// stays. Then every marker is turned off, including the puck marker, which also re-shows
		// PUCK_COUNT.
		setModeText(Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Mode_CreateNew_1") + "\n" + 
                    Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Objects_Mode_CreateNew_2"));
		PlayerSelectedMarker(false);
		PuckSelectedMarker(false, false);
		OtherSelectedMarker(false);
		GoalSelectedMarker(false);
		DrawingSelectedMarker(false);
	}

	
	
	
	
	
	
	// making the member variables accessable to other scripts
	public bool GetRightSelected() {
		// Read-only access to the GUI state for other scripts. None of these getters touches the
		// scene or the records.
		return rightSelected;
	}
	public SpielerPosition GetSpielerPos() {
		return pos;
	}
	public short GetBlockSelected() {
		return blockSelected;
	}
	public short GetPlayerNumber() {
		// Can be negative, using the codes listed on the field.
		return playerNumber;
	}
	public short GetObstacleSelected() {
		return obstacleSelected;
	}
	public short GetPresetSelected() {
		// 1 to 9, as set by the preset selectors.
		return presetSelected;
	}
	public bool GetManyPucksSelected() {
		return manyPucksSelected;
	}
	public bool GetTinyGoalSelected() {
		return tinyGoalSelected;
	}
	public short GetOtherSelected() {
		// The 1 to 5 kind index that Delete_Other_Select also depends on.
		return otherSelected;
	}
	public short GetDrawingSelected() {
		// 0 until the first drawing type is chosen, then 1 to 4.
		return drawingSelected;
	}
	public short GetDrawingSize() {
		// Normally 1 to 3.
		return drawingSize;
	}
	public short GetDrawingColor() {
		return drawingColor;
	}
	public bool GetDrawingFill() {
		return drawingFill;
	}
	public bool GetDrawingTextBold() {
		return drawingTextBold;
	}
	public bool GetDrawingLineArrowStart() {
		return drawingLineArrowStart;
	}
	public bool GetDrawingLineArrowEnd() {
		return drawingLineArrowEnd;
	}


}
