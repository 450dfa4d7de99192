/*
 * Switches the creator GUI between its modes by activating child panels found by path, enabling
 * cameras and turning the matching logic singletons on or off. The drill modes are object creator,
 * record action and play animation, plus a read-only player. The video modes are video objects,
 * video timings and play video, plus a video player, and each side has mobile variants.
 * ActivateCreatorGUI_For is the entry point: it either tears down whatever mode creatorState holds
 * or builds the requested one. The tab *_Select handlers move between tabs by pairing turnOff for
 * the current state with turnOn for the new one, and turnOn writes creatorState. Close, Done,
 * freeze and path helpers then read creatorState and currentCamSetting to pick GUI paths, to
 * choose between exiting directly and showing the save popup, and to store the chosen view in the
 * field data model.
 */
using UnityEngine;

/// <summary>
/// Derives from Singleton&lt;CreatorGUI&gt;, the same Singleton&lt;T&gt;.Instance pattern used
/// throughout to reach the logic, camera and popup controllers it drives.
/// </summary>
public class CreatorGUI : Singleton<CreatorGUI> {

	void Awake()
	{
		// Runs the OFF path at startup. creatorState starts as OFF, so the teardown switch takes
		// its OFF case, which deactivates all six tab panels. Passing false also leaves the file
		// marked as editable in CreatorControl.
		ActivateCreatorGUI_For (CreatorState.OFF, "", false, CameraSetting.DEFAULT);
	}

	/// <summary>
	/// With par OFF this shuts down the previous mode; any other value builds that mode. sceneName
	/// is only shown in the PLAYER case. showErrorInSceneName both blocks editing and, in PLAYER,
	/// replaces the name with a red error text. parCamSetting is stored and applied only when
	/// turning on.
	/// </summary>
	public void ActivateCreatorGUI_For (CreatorState par, string sceneName, bool showErrorInSceneName, CameraSetting parCamSetting) {


		Debug.Log ("activate gui for creator state: " + par.ToString ());

        // Set before either branch, so every call, including OFF, resets the edit flag; for
        // example showErrorInSceneName true gives SetFileCanBeEdited(false).
        Singleton<CreatorControl>.Instance.SetFileCanBeEdited(!showErrorInSceneName);

		if (par == CreatorState.OFF) {
			Singleton<AspectRatioController>.Instance.SetOn (false);
			// Shuts down the tab that was active before. PLAYER maps to PLAY_ANIMATION and
			// VIDEO_PLAYER to PLAY_VIDEO because they share those panels and logic singletons.
			// MOBILE_PLAYER and MOBILE_VIDEO_PLAYER are not listed and reach default, which only
			// prints; their MOBILE panels are hidden further down.
			switch (creatorState) {
				
				case CreatorState.OBJECT_CREATOR:
					turnOff_MainTabGameObjectAndLogic (CreatorState.OBJECT_CREATOR);
					break;
				case CreatorState.RECORD_ACTION:
					turnOff_MainTabGameObjectAndLogic (CreatorState.RECORD_ACTION);
					break;
				case CreatorState.PLAY_ANIMATION:
				case CreatorState.PLAYER:
					turnOff_MainTabGameObjectAndLogic (CreatorState.PLAY_ANIMATION);
					break;
                case CreatorState.VIDEO_OBJECTS:
					turnOff_MainTabGameObjectAndLogic (CreatorState.VIDEO_OBJECTS);
					break;
                case CreatorState.VIDEO_TIMINGS:
					turnOff_MainTabGameObjectAndLogic (CreatorState.VIDEO_TIMINGS);
					break;
                case CreatorState.PLAY_VIDEO:
                case CreatorState.VIDEO_PLAYER:
					turnOff_MainTabGameObjectAndLogic (CreatorState.PLAY_VIDEO);
					break;
				case CreatorState.OFF:
					turnOff_MainTabGameObjectAndLogic (CreatorState.OFF);
				break;
				default:
					print("Achtung dieser Case wurde nicht berücksichtigt!");
					break;
			}
			// Written directly here because turnOff_MainTabGameObjectAndLogic never changes
			// creatorState; turnOn_MainTabGameObjectAndLogic is the only other writer.
			creatorState = CreatorState.OFF;

			Singleton<AspectRatioController>.Instance.SetOn (false);

			//cams
			GameObject.Find("Kameras/BlackBG").GetComponent<Camera>().enabled = false;
			// Every camera that the turn-on branch can enable is disabled again here, so a later
			// activation starts from a known camera set.
			GameObject.Find ("Kameras/TaktikCam").GetComponent<Camera> ().enabled = false;
			GameObject.Find ("Kameras/CreatorGUICamCustom").GetComponent<Camera> ().enabled = false;
			//scene
			this.transform.parent.Find("StadionAlles").gameObject.SetActive(false);
			// The Leinwand renderer belongs to the video modes, while StadionAlles above belongs
			// to the drill modes; both are hidden whichever mode was on.
			Singleton<SpielfeldLogik>.Instance.transform.Find ("Leinwand").GetComponent<MeshRenderer> ().enabled = false;
			//fehlermeldung!
			this.transform.Find("NORMAL/DRILL/PLAY_ANIMATION/SceneName").GetComponent<TextMesh>().text = "";
			// Resetting the colour to white keeps the red error colour from a previous PLAYER
			// activation from carrying over into the next scene name.
			this.transform.Find("NORMAL/DRILL/PLAY_ANIMATION/SceneName").GetComponent<TextMesh>().color = Color.white;
			this.transform.Find("NORMAL/DRILL/PLAY_ANIMATION/SceneName").GetComponent<MeshRenderer>().enabled = false;


			//desactivate
			this.gameObject.transform.Find("MOBILE").gameObject.SetActive(false);
			// Hides both root panels; the DRILL and VIDEO children are also deactivated below.
			this.gameObject.transform.Find("NORMAL").gameObject.SetActive(false);

			//DRILLS
			this.gameObject.transform.Find("MOBILE/DRILL").gameObject.SetActive(false);
			// Children keep their own active flag under an inactive parent, so without these calls
			// re-activating MOBILE or NORMAL later would bring back whichever branch was last
			// shown.
			this.gameObject.transform.Find("MOBILE/VIDEO").gameObject.SetActive(false);

			this.gameObject.transform.Find("NORMAL/DRILL").gameObject.SetActive(false);
			this.gameObject.transform.Find("NORMAL/VIDEO").gameObject.SetActive(false);

			// Returns the mobile build to portrait; MOBILE_PLAYER switches to LandscapeLeft when
			// turned on.
			if (Singleton<CreatorControl>.Instance.MobileVersion) {
				Screen.orientation = ScreenOrientation.Portrait;
			}
				

		} else {
			// Common setup for every non-OFF state. The GUI camera and the black background camera
			// are always enabled, while TaktikCam is enabled only in the drill-based cases.
			Singleton<AspectRatioController>.Instance.SetOn (true);

			//activate
			GameObject.Find ("Kameras/CreatorGUICamCustom").GetComponent<Camera> ().enabled = true;
			GameObject.Find("Kameras/BlackBG").GetComponent<Camera>().enabled = true;
			// Stored before the switch because SetLogoFlipRotation_AccordingToCurrentCamSetting,
			// called inside the drill cases, reads currentCamSetting.
			currentCamSetting = parCamSetting;

			// Only six states are built here. RECORD_ACTION, PLAY_ANIMATION, VIDEO_TIMINGS and
			// PLAY_VIDEO reach default and just print, but SetView and the ratio setup after the
			// switch still run for them.
			switch (par) {
				
				// Mobile drill player: MOBILE/DRILL with the stadium and tactic camera. turnOn has
				// no MOBILE_PLAYER case and prints, but still stores MOBILE_PLAYER in
				// creatorState, which Close_Select and the path helpers depend on.
				case CreatorState.MOBILE_PLAYER:
                    
					//activate
					this.transform.Find("MOBILE").gameObject.SetActive(true);
					this.transform.Find("MOBILE/DRILL").gameObject.SetActive(true);
					   
					//scene
					this.transform.parent.Find("StadionAlles").gameObject.SetActive(true);
					SetLogoFlipRotation_AccordingToCurrentCamSetting ();

					turnOn_MainTabGameObjectAndLogic (CreatorState.MOBILE_PLAYER);

					//cam
					GameObject.Find ("Kameras/TaktikCam").GetComponent<Camera> ().enabled = true;

                    // Landscape for the mobile player; the OFF path puts the mobile build back
                    // into portrait.
                    Screen.orientation = ScreenOrientation.LandscapeLeft;



                    break;

                // Mobile video player: MOBILE/VIDEO plus the Leinwand surface. As with
                // MOBILE_PLAYER, turnOn only prints for this state and records it in creatorState;
                // no TaktikCam is enabled.
                case CreatorState.MOBILE_VIDEO_PLAYER:

                    //activate
                    this.transform.Find("MOBILE").gameObject.SetActive(true);
                    this.transform.Find("MOBILE/VIDEO").gameObject.SetActive(true);


                    //scene
                    Singleton<SpielfeldLogik>.Instance.transform.Find ("Leinwand").GetComponent<MeshRenderer> ().enabled = true;

                    turnOn_MainTabGameObjectAndLogic (CreatorState.MOBILE_VIDEO_PLAYER);
                    break;

                // Full drill editor. It shows the stadium, tactic camera, creator tabs and upper
                // area, and starts on the object creator tab. The audio comment button follows
                // CreatorControl's recorder flag.
                case CreatorState.OBJECT_CREATOR:
					//activate
					this.transform.Find("NORMAL").gameObject.SetActive(true);

					//DRILLS
					this.transform.Find("NORMAL/DRILL").gameObject.SetActive(true);
					//scene
					this.transform.parent.Find("StadionAlles").gameObject.SetActive(true);
					SetLogoFlipRotation_AccordingToCurrentCamSetting ();
  

					turnOn_MainTabGameObjectAndLogic (CreatorState.OBJECT_CREATOR);

					//Audiorecorder
					this.transform.Find("NORMAL/DRILL/PLAY_ANIMATION/PLAYBAR/AudioComment").gameObject.SetActive(Singleton<CreatorControl>.Instance.GetAudioRecorderOn ());

					//cam
					GameObject.Find ("Kameras/TaktikCam").GetComponent<Camera> ().enabled = true;

					// Tabs, the play-animation tab icon and the upper area are switched on here
					// and off in PLAYER, because both modes share the same DRILL panel.
					this.transform.Find ("NORMAL/DRILL/Creator_Tabs").gameObject.SetActive (true);
					this.transform.Find ("NORMAL/DRILL/Creator_Tabs/3_PlayAnimation_TabButton/PA_Icon").GetComponent<SpriteRenderer> ().enabled = true;
					this.transform.Find ("NORMAL/DRILL/Creator_AreaUp").GetComponent<SpriteRenderer> ().enabled = true;

					//set position
					this.transform.Find("NORMAL/DRILL/PLAY_ANIMATION/SET").localPosition = new Vector3(-6.1f, 3.61f, 0.0f);

					//timeline reset
					this.transform.Find ("NORMAL/DRILL/RECORD_ACTION/TIMINGBAR/TimingLine/TimePassedButton").GetComponent<TimingCheckLogic> ().ResetToStartPos ();

					// Presets the show-shapes checkbox in the close popup to checked. This only
					// sets shapesOn and the two check sprites; it does not change shape visibility
					// on the field.
					setShapesChecked (true);


					break;

				// Read-only drill player. It reuses the PLAY_ANIMATION panel and logic, hides the
				// editing tabs, upper area and audio comment button, and moves SET to y 4.03
				// instead of the editor's 3.61.
				case CreatorState.PLAYER:
					//activate
					this.transform.Find("NORMAL").gameObject.SetActive(true);
					//DRILLS
					this.transform.Find("NORMAL/DRILL").gameObject.SetActive(true);
					//scene
					this.transform.parent.Find("StadionAlles").gameObject.SetActive(true);
					SetLogoFlipRotation_AccordingToCurrentCamSetting ();

					turnOn_MainTabGameObjectAndLogic (CreatorState.PLAYER);
					//Audiorecorder
					this.transform.Find("NORMAL/DRILL/PLAY_ANIMATION/PLAYBAR/AudioComment").gameObject.SetActive(false);

					//cam
					GameObject.Find ("Kameras/TaktikCam").GetComponent<Camera> ().enabled = true;

					this.transform.Find ("NORMAL/DRILL/Creator_Tabs").gameObject.SetActive (false);
					this.transform.Find ("NORMAL/DRILL/Creator_Tabs/3_PlayAnimation_TabButton/PA_Icon").GetComponent<SpriteRenderer> ().enabled = false;
					this.transform.Find ("NORMAL/DRILL/Creator_AreaUp").GetComponent<SpriteRenderer> ().enabled = false;

					//set position
					this.transform.Find("NORMAL/DRILL/PLAY_ANIMATION/SET").localPosition = new Vector3(-6.1f, 4.03f, 0.0f);

					// sceneName must not be null here, since ToUpper is called on it; for example
					// "drill 1" is shown as "DRILL 1".
					sceneName = sceneName.ToUpper ();
					this.transform.Find("NORMAL/DRILL/PLAY_ANIMATION/SceneName").GetComponent<TextMesh>().text = sceneName;
					this.transform.Find("NORMAL/DRILL/PLAY_ANIMATION/SceneName").GetComponent<MeshRenderer>().enabled = true;

					// The error text overwrites the name just set, and the red colour stays until
					// the OFF path resets it to white.
					if (showErrorInSceneName) {
						this.transform.Find("NORMAL/DRILL/PLAY_ANIMATION/SceneName").GetComponent<TextMesh>().text = "OUTDATED DRILL DATAMODEL, FILE CANNOT BE EDITED!";
						this.transform.Find("NORMAL/DRILL/PLAY_ANIMATION/SceneName").GetComponent<TextMesh>().color = Color.red;
					}


					break;
			// Video editor. The Leinwand surface is shown instead of the stadium and TaktikCam is
			// left off; the video tabs, upper area and SET are shown, and the timing line is
			// reset.
			case CreatorState.VIDEO_OBJECTS:
					//activate
					this.transform.Find("NORMAL").gameObject.SetActive(true);
					//VIDEO
					this.transform.Find("NORMAL/VIDEO").gameObject.SetActive(true);
					//scene
                    Singleton<SpielfeldLogik>.Instance.transform.Find ("Leinwand").GetComponent<MeshRenderer> ().enabled = true;

					turnOn_MainTabGameObjectAndLogic (CreatorState.VIDEO_OBJECTS);
					//Audiorecorder
					this.transform.Find("NORMAL/VIDEO/PLAY_VIDEO/PLAYBAR/AudioComment").gameObject.SetActive(Singleton<CreatorControl>.Instance.GetAudioRecorderOn ());

					this.transform.Find ("NORMAL/VIDEO/Video_Tabs").gameObject.SetActive (true);
					this.transform.Find ("NORMAL/VIDEO/Video_Tabs/3_PlayVideo_TabButton/PV_Icon").GetComponent<SpriteRenderer> ().enabled = true;
					this.transform.Find ("NORMAL/VIDEO/AreaUp").GetComponent<SpriteRenderer> ().enabled = true;

					//set position
					this.transform.Find("NORMAL/VIDEO/PLAY_VIDEO/SET").gameObject.SetActive (true);

					//timeline reset
					this.transform.Find ("NORMAL/VIDEO/VIDEO_TIMINGS/TIMINGBAR/TimingLine/TimePassedButton").GetComponent<TimingCheckLogic> ().ResetToStartPos ();

					// Presets the same checkbox under NORMAL/DRILL/CRE_CLOSE that the drill editor
					// uses, even though this is the video branch.
					setShapesChecked (true);


					break;

                // Read-only video player. It shares the PLAY_VIDEO panel with the video editor,
                // hides the tabs, upper area, SET and audio comment button, and turnOn passes true
                // as the second argument to PlayVideoLogic.SetOn.
                case CreatorState.VIDEO_PLAYER:
					//activate
					this.transform.Find("NORMAL").gameObject.SetActive(true);
                    //VIDEO
					this.transform.Find("NORMAL/VIDEO").gameObject.SetActive(true);
					//scene
					Singleton<SpielfeldLogik>.Instance.transform.Find ("Leinwand").GetComponent<MeshRenderer> ().enabled = true;

					turnOn_MainTabGameObjectAndLogic (CreatorState.VIDEO_PLAYER);

					this.transform.Find ("NORMAL/VIDEO/Video_Tabs").gameObject.SetActive (false);
					this.transform.Find ("NORMAL/VIDEO/Video_Tabs/3_PlayVideo_TabButton/PV_Icon").GetComponent<SpriteRenderer> ().enabled = false;
					this.transform.Find ("NORMAL/VIDEO/AreaUp").GetComponent<SpriteRenderer> ().enabled = false;

					//set position
					this.transform.Find("NORMAL/VIDEO/PLAY_VIDEO/SET").gameObject.SetActive (false);

					//Audiorecorder
					this.transform.Find("NORMAL/VIDEO/PLAY_VIDEO/PLAYBAR/AudioComment").gameObject.SetActive(false);


					break;

				default:
					print("Macht keinen Sinn diese Creator States hier zu aktivieren");
					break;
			}




			// Runs for every non-OFF state after the switch. The camera view is applied first and
			// the GUI size is then fitted to the screen ratio.
			Singleton<TaktikKamera>.Instance.SetView(parCamSetting);
			Singleton<AspectRatioController>.Instance.InitGUIsizeAndTaktikCamToScreenRatio ();
		}
	}

	/// <summary>
	/// Tab handlers all follow the same two steps: turn off whatever creatorState holds, then turn
	/// on the chosen tab, which also updates creatorState. Selecting the already active tab just
	/// runs both steps for that tab.
	/// </summary>
	public void ObjectCreator_Select()
	{
		turnOff_MainTabGameObjectAndLogic (creatorState);
		turnOn_MainTabGameObjectAndLogic (CreatorState.OBJECT_CREATOR);
	}

	public void RecordAction_Select()
	{
		turnOff_MainTabGameObjectAndLogic (creatorState);
		turnOn_MainTabGameObjectAndLogic (CreatorState.RECORD_ACTION);
	}

	public void PlayAnimation_Select(){
		turnOff_MainTabGameObjectAndLogic (creatorState);
		turnOn_MainTabGameObjectAndLogic (CreatorState.PLAY_ANIMATION);
	}

    public void VideoObjects_Select()
	{
		turnOff_MainTabGameObjectAndLogic (creatorState);
		turnOn_MainTabGameObjectAndLogic (CreatorState.VIDEO_OBJECTS);
	}

    public void VideoTimings_Select(){
		turnOff_MainTabGameObjectAndLogic (creatorState);
		turnOn_MainTabGameObjectAndLogic (CreatorState.VIDEO_TIMINGS);
	}

    public void PlayVideo_Select(){
		turnOff_MainTabGameObjectAndLogic (creatorState);
		turnOn_MainTabGameObjectAndLogic (CreatorState.PLAY_VIDEO);
	}



	/// <summary>
	/// Undoes one tab. It switches its logic singleton off, colours the tab icon, graphic and text
	/// with the DOWN state and deactivates the tab panel. It never changes creatorState.
	/// </summary>
	void turnOff_MainTabGameObjectAndLogic(CreatorState oldState)
	{
		switch(oldState)
		{
			
		case CreatorState.OBJECT_CREATOR:
			Singleton<ObjectCreatorLogic>.Instance.SetOn(false);

			this.transform.Find("NORMAL/DRILL/Creator_Tabs/1_ObjectCreator_TabButton/OC_Icon").GetComponent<ColorSetter>().SetUnitySpriteColor(colorState.DOWN);


				this.transform.Find ("NORMAL/DRILL/OBJECT_CREATOR").gameObject.SetActive (false);
				this.transform.Find ("NORMAL/DRILL/Creator_Tabs/1_ObjectCreator_TabButton/Graphic").GetComponent<ColorSetter> ().SetUnitySpriteColor (colorState.DOWN);
				this.transform.Find ("NORMAL/DRILL/Creator_Tabs/1_ObjectCreator_TabButton/Graphic/Text").GetComponent<ColorSetter> ().SetTextMeshColor (colorState.DOWN);

			break;

		case CreatorState.RECORD_ACTION:
			
				Singleton<RecordActionLogic>.Instance.SetOn(false);

				this.transform.Find("NORMAL/DRILL/Creator_Tabs/2_RecordAction_TabButton/RA_Icon").GetComponent<ColorSetter>().SetUnitySpriteColor(colorState.DOWN);

				this.transform.Find ("NORMAL/DRILL/RECORD_ACTION").gameObject.SetActive (false);
				this.transform.Find ("NORMAL/DRILL/Creator_Tabs/2_RecordAction_TabButton/Graphic").GetComponent<ColorSetter> ().SetUnitySpriteColor (colorState.DOWN);
				this.transform.Find ("NORMAL/DRILL/Creator_Tabs/2_RecordAction_TabButton/Graphic/Text").GetComponent<ColorSetter> ().SetTextMeshColor (colorState.DOWN);


			break;

		case CreatorState.PLAY_ANIMATION:

			
				Singleton<PlayAnimationLogic>.Instance.SetOn(false);

				this.transform.Find("NORMAL/DRILL/Creator_Tabs/3_PlayAnimation_TabButton/PA_Icon").GetComponent<ColorSetter>().SetUnitySpriteColor(colorState.DOWN);


				this.transform.Find ("NORMAL/DRILL/PLAY_ANIMATION").gameObject.SetActive (false);
				this.transform.Find ("NORMAL/DRILL/Creator_Tabs/3_PlayAnimation_TabButton/Graphic").GetComponent<ColorSetter> ().SetUnitySpriteColor (colorState.DOWN);
				this.transform.Find ("NORMAL/DRILL/Creator_Tabs/3_PlayAnimation_TabButton/Graphic/Text").GetComponent<ColorSetter> ().SetTextMeshColor (colorState.DOWN);


			break;

		// Used when nothing was active. It deactivates all six tab panels but touches no logic
		// singleton and no tab colour.
		case CreatorState.OFF:
			this.transform.Find ("NORMAL/DRILL/OBJECT_CREATOR").gameObject.SetActive (false);
			this.transform.Find ("NORMAL/DRILL/RECORD_ACTION").gameObject.SetActive (false);
			this.transform.Find ("NORMAL/DRILL/PLAY_ANIMATION").gameObject.SetActive (false);

            this.transform.Find ("NORMAL/VIDEO/VIDEO_OBJECTS").gameObject.SetActive (false);
            this.transform.Find ("NORMAL/VIDEO/VIDEO_TIMINGS").gameObject.SetActive (false);
            this.transform.Find ("NORMAL/VIDEO/PLAY_VIDEO").gameObject.SetActive (false);
            break;

        case CreatorState.VIDEO_OBJECTS:
			Singleton<VideoObjectsLogic>.Instance.SetOn(false);

			this.transform.Find("NORMAL/VIDEO/Video_Tabs/1_VideoObjects_TabButton/VO_Icon").GetComponent<ColorSetter>().SetUnitySpriteColor(colorState.DOWN);
				this.transform.Find ("NORMAL/VIDEO/VIDEO_OBJECTS").gameObject.SetActive (false);
				this.transform.Find ("NORMAL/VIDEO/Video_Tabs/1_VideoObjects_TabButton/Graphic").GetComponent<ColorSetter> ().SetUnitySpriteColor (colorState.DOWN);
				this.transform.Find ("NORMAL/VIDEO/Video_Tabs/1_VideoObjects_TabButton/Graphic/Text").GetComponent<ColorSetter> ().SetTextMeshColor (colorState.DOWN);
			break;

        case CreatorState.VIDEO_TIMINGS:
			
			Singleton<VideoTimingsLogic>.Instance.SetOn(false);

			this.transform.Find("NORMAL/VIDEO/Video_Tabs/2_VideoTimings_TabButton/VT_Icon").GetComponent<ColorSetter>().SetUnitySpriteColor(colorState.DOWN);
				this.transform.Find ("NORMAL/VIDEO/VIDEO_TIMINGS").gameObject.SetActive (false);
				this.transform.Find ("NORMAL/VIDEO/Video_Tabs/2_VideoTimings_TabButton/Graphic").GetComponent<ColorSetter> ().SetUnitySpriteColor (colorState.DOWN);
				this.transform.Find ("NORMAL/VIDEO/Video_Tabs/2_VideoTimings_TabButton/Graphic/Text").GetComponent<ColorSetter> ().SetTextMeshColor (colorState.DOWN);
			break;

        // The second false mirrors the PLAY_VIDEO turn-on call. VIDEO_PLAYER is routed here by the
        // caller, so the player's SetOn(true, true) is also undone with (false, false).
        case CreatorState.PLAY_VIDEO:
			Singleton<PlayVideoLogic>.Instance.SetOn(false, false);

			this.transform.Find("NORMAL/VIDEO/Video_Tabs/3_PlayVideo_TabButton/PV_Icon").GetComponent<ColorSetter>().SetUnitySpriteColor(colorState.DOWN);
				this.transform.Find ("NORMAL/VIDEO/PLAY_VIDEO").gameObject.SetActive (false);
				this.transform.Find ("NORMAL/VIDEO/Video_Tabs/3_PlayVideo_TabButton/Graphic").GetComponent<ColorSetter> ().SetUnitySpriteColor (colorState.DOWN);
				this.transform.Find ("NORMAL/VIDEO/Video_Tabs/3_PlayVideo_TabButton/Graphic/Text").GetComponent<ColorSetter> ().SetTextMeshColor (colorState.DOWN);
			break;

		// OFF-only states such as PLAYER, VIDEO_PLAYER and the mobile states land here if passed
		// directly, for example by the tab handlers while in those modes; nothing is turned off.
		default:
			print ("wurde noch nicht definiert");
			break;

		}
	}

	/// <summary>
	/// Mirror of the turn-off step. The panel is activated and its icon set to UP before the logic
	/// singleton is switched on, and then the graphic and text are set to UP.
	/// </summary>
	void turnOn_MainTabGameObjectAndLogic(CreatorState newState)
	{
		switch (newState) {
		
		case CreatorState.OBJECT_CREATOR:
			
				this.transform.Find ("NORMAL/DRILL/OBJECT_CREATOR").gameObject.SetActive (true);
				this.transform.Find ("NORMAL/DRILL/Creator_Tabs/1_ObjectCreator_TabButton/OC_Icon").GetComponent<ColorSetter> ().SetUnitySpriteColor (colorState.UP);
			
			Singleton<ObjectCreatorLogic>.Instance.SetOn(true);


				this.transform.Find ("NORMAL/DRILL/Creator_Tabs/1_ObjectCreator_TabButton/Graphic").GetComponent<ColorSetter> ().SetUnitySpriteColor (colorState.UP);
				this.transform.Find ("NORMAL/DRILL/Creator_Tabs/1_ObjectCreator_TabButton/Graphic/Text").GetComponent<ColorSetter> ().SetTextMeshColor (colorState.UP);

			break;

		case CreatorState.RECORD_ACTION:

				this.transform.Find ("NORMAL/DRILL/RECORD_ACTION").gameObject.SetActive (true);
				this.transform.Find ("NORMAL/DRILL/Creator_Tabs/2_RecordAction_TabButton/RA_Icon").GetComponent<ColorSetter> ().SetUnitySpriteColor (colorState.UP);


			Singleton<RecordActionLogic>.Instance.SetOn (true);


				this.transform.Find ("NORMAL/DRILL/Creator_Tabs/2_RecordAction_TabButton/Graphic").GetComponent<ColorSetter> ().SetUnitySpriteColor (colorState.UP);
				this.transform.Find ("NORMAL/DRILL/Creator_Tabs/2_RecordAction_TabButton/Graphic/Text").GetComponent<ColorSetter> ().SetTextMeshColor (colorState.UP);
			break;

		// PLAYER shares the PLAY_ANIMATION panel and logic; the tab colours are still set although
		// the tabs are hidden in PLAYER.
		case CreatorState.PLAY_ANIMATION:
		case CreatorState.PLAYER:
		
				this.transform.Find ("NORMAL/DRILL/PLAY_ANIMATION").gameObject.SetActive (true);
				this.transform.Find ("NORMAL/DRILL/Creator_Tabs/3_PlayAnimation_TabButton/PA_Icon").GetComponent<ColorSetter> ().SetUnitySpriteColor (colorState.UP);
			
			 
			Singleton<PlayAnimationLogic>.Instance.SetOn (true);


				this.transform.Find ("NORMAL/DRILL/Creator_Tabs/3_PlayAnimation_TabButton/Graphic").GetComponent<ColorSetter> ().SetUnitySpriteColor (colorState.UP);
				this.transform.Find ("NORMAL/DRILL/Creator_Tabs/3_PlayAnimation_TabButton/Graphic/Text").GetComponent<ColorSetter> ().SetTextMeshColor (colorState.UP);
			break;

		case CreatorState.VIDEO_OBJECTS:
			this.transform.Find ("NORMAL/VIDEO/VIDEO_OBJECTS").gameObject.SetActive (true);
			this.transform.Find ("NORMAL/VIDEO/Video_Tabs/1_VideoObjects_TabButton/VO_Icon").GetComponent<ColorSetter> ().SetUnitySpriteColor (colorState.UP);


			Singleton<VideoObjectsLogic>.Instance.SetOn (true);

			this.transform.Find ("NORMAL/VIDEO/Video_Tabs/1_VideoObjects_TabButton/Graphic").GetComponent<ColorSetter> ().SetUnitySpriteColor (colorState.UP);
			this.transform.Find ("NORMAL/VIDEO/Video_Tabs/1_VideoObjects_TabButton/Graphic/Text").GetComponent<ColorSetter> ().SetTextMeshColor (colorState.UP);
			break;

		case CreatorState.VIDEO_TIMINGS:
			
				this.transform.Find ("NORMAL/VIDEO/VIDEO_TIMINGS").gameObject.SetActive (true);
				this.transform.Find ("NORMAL/VIDEO/Video_Tabs/2_VideoTimings_TabButton/VT_Icon").GetComponent<ColorSetter> ().SetUnitySpriteColor (colorState.UP);
			 
			Singleton<VideoTimingsLogic>.Instance.SetOn (true);


			this.transform.Find ("NORMAL/VIDEO/Video_Tabs/2_VideoTimings_TabButton/Graphic").GetComponent<ColorSetter> ().SetUnitySpriteColor (colorState.UP);
			this.transform.Find ("NORMAL/VIDEO/Video_Tabs/2_VideoTimings_TabButton/Graphic/Text").GetComponent<ColorSetter> ().SetTextMeshColor (colorState.UP);
			break;

		case CreatorState.PLAY_VIDEO:
				this.transform.Find ("NORMAL/VIDEO/PLAY_VIDEO").gameObject.SetActive (true);
				this.transform.Find ("NORMAL/VIDEO/Video_Tabs/3_PlayVideo_TabButton/PV_Icon").GetComponent<ColorSetter> ().SetUnitySpriteColor (colorState.UP);


			// The false second argument separates the video editor's play tab from VIDEO_PLAYER,
			// which passes true.
			Singleton<PlayVideoLogic>.Instance.SetOn (true, false);

			this.transform.Find ("NORMAL/VIDEO/Video_Tabs/3_PlayVideo_TabButton/Graphic").GetComponent<ColorSetter> ().SetUnitySpriteColor (colorState.UP);
			this.transform.Find ("NORMAL/VIDEO/Video_Tabs/3_PlayVideo_TabButton/Graphic/Text").GetComponent<ColorSetter> ().SetTextMeshColor (colorState.UP);
			break;

		case CreatorState.VIDEO_PLAYER:
			this.transform.Find ("NORMAL/VIDEO/PLAY_VIDEO").gameObject.SetActive (true);
			this.transform.Find ("NORMAL/VIDEO/Video_Tabs/3_PlayVideo_TabButton/PV_Icon").GetComponent<ColorSetter> ().SetUnitySpriteColor (colorState.UP);


			Singleton<PlayVideoLogic>.Instance.SetOn (true, true);

			this.transform.Find ("NORMAL/VIDEO/Video_Tabs/3_PlayVideo_TabButton/Graphic").GetComponent<ColorSetter> ().SetUnitySpriteColor (colorState.UP);
			this.transform.Find ("NORMAL/VIDEO/Video_Tabs/3_PlayVideo_TabButton/Graphic/Text").GetComponent<ColorSetter> ().SetTextMeshColor (colorState.UP);
			break;

		// OFF and both mobile states end here and only print.
		default:
			print ("wurde noch nicht definiert");
			break;

		}

		// Stored even when the switch hit default, so an unhandled state such as MOBILE_PLAYER
		// still becomes the current state.
		creatorState = newState;
	}

	/// <summary>
	/// Builds the close button path from the two helpers; for example the mobile build in
	/// MOBILE_VIDEO_PLAYER resolves to "MOBILE/VIDEO/CRE_CLOSE/Graphic" and the desktop drill
	/// editor to "NORMAL/DRILL/CRE_CLOSE/Graphic".
	/// </summary>
	public void Close_Down()
	{
		this.transform.Find(GetGuiModePath()+GetGuiPathDrillOrVideo()+"/CRE_CLOSE/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(colorState.DOWN);
	}

	public void Close_Up()
	{
		this.transform.Find(GetGuiModePath()+GetGuiPathDrillOrVideo()+"/CRE_CLOSE/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(colorState.UP);
	}

	/// <summary>
	/// First stops any running animation or video by pressing their play buttons while IN_PROGRESS
	/// and closes open select dialogs. It then exits directly for player and video states, and for
	/// drill editing states opens the save popup handled by Done_Select.
	/// </summary>
	public void Close_Select()
	{
		Close_Up ();

		//AniPlayer zuruecksetzen
		if (Singleton<PlayAnimationLogic>.Instance.GetPlayAnimationState () == PlayAnimationState.IN_PROGRESS) {
			Singleton<PlayAnimationLogic>.Instance.PlayButton_Select ();
		}

		//SelectDialogs und LoadOverlay ausschalten
		Singleton<PlayAnimationGUI>.Instance.CancelAllSelectDialogs ();


		//Video zuruecksetzen
		if (Singleton<PlayVideoLogic>.Instance.GetPlayVideoState () == PlayVideoState.IN_PROGRESS) {
			Singleton<PlayVideoLogic>.Instance.PlayVideoButton_Select ();
		}

		//if in player or video -> exit creator, otherwise show popup to ask for exit
		if (creatorState == CreatorState.PLAYER
			|| creatorState == CreatorState.MOBILE_PLAYER
			|| creatorState == CreatorState.VIDEO_OBJECTS
			|| creatorState == CreatorState.VIDEO_TIMINGS
			|| creatorState == CreatorState.PLAY_VIDEO
			|| creatorState == CreatorState.VIDEO_PLAYER
			|| creatorState == CreatorState.MOBILE_VIDEO_PLAYER)
		{

            if (creatorState == CreatorState.VIDEO_PLAYER) {
                this.transform.Find ("NORMAL/VIDEO/PLAY_VIDEO").gameObject.SetActive (false);
            }

            // The current state is handed to the exit callback, so its receiver can tell which
            // mode is being left.
            Singleton<CreatorControl>.Instance.OnExitFunction.Invoke(creatorState);
		

		} else {

			// Reached for OBJECT_CREATOR, RECORD_ACTION, PLAY_ANIMATION and OFF. It switches to
			// camera 1 and shows the exit popup with its translated text and the time-range
			// dialog. The show-shapes row appears only if the field has shapes, and the Time8
			// option is preselected.
			Singleton<PlayAnimationGUI>.Instance.SwitchToCam (1);
			Singleton<PopUpLayer>.Instance.SetOn (true, PopupState.EXIT_CREATOR, Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Other_ChoosePrevTime"));
			this.transform.Find ("NORMAL/DRILL/CRE_CLOSE/POPUP_PictureTimeRange").gameObject.SetActive (true);
			this.transform.Find ("NORMAL/DRILL/CRE_CLOSE/POPUP_PictureTimeRange/ShowShapes").gameObject.SetActive (Singleton<SpielfeldLogik>.Instance.HasShapes ());


			this.transform.Find ("NORMAL/DRILL/CRE_CLOSE/POPUP_PictureTimeRange").GetComponent<TimeRangeSelection> ().Time8_Select ();
		}
	}

	/// <summary>
	/// Keeps shapesOn and the two check sprites in step; Sprite1 is the checked look and Sprite2
	/// the unchecked one, and exactly one is rendered.
	/// </summary>
	void setShapesChecked (bool par)
	{
		if (par) {
			shapesOn = true;
			this.transform.Find ("NORMAL/DRILL/CRE_CLOSE/POPUP_PictureTimeRange/ShowShapes/Check/Sprite1").GetComponent<Renderer> ().enabled = true;
			this.transform.Find ("NORMAL/DRILL/CRE_CLOSE/POPUP_PictureTimeRange/ShowShapes/Check/Sprite2").GetComponent<Renderer> ().enabled = false;
		} else {
			shapesOn = false;
			this.transform.Find ("NORMAL/DRILL/CRE_CLOSE/POPUP_PictureTimeRange/ShowShapes/Check/Sprite1").GetComponent<Renderer> ().enabled = false;
			this.transform.Find ("NORMAL/DRILL/CRE_CLOSE/POPUP_PictureTimeRange/ShowShapes/Check/Sprite2").GetComponent<Renderer> ().enabled = true;
		}
	}

	/// <summary>
	/// Toggles the checkbox, applies the new value to every shape on the field and stores a
	/// CHANGE_SHAPE_VISIBILITY record with the current data model so the change takes part in undo;
	/// the undo button is then refreshed.
	/// </summary>
	public void Check_ShowShapes_Select()
	{
		setShapesChecked (!shapesOn);

		Singleton<SpielfeldLogik>.Instance.ZeigeAlleShapes (shapesOn);

		// add record
		Record record = new Record(RecordType.CHANGE_SHAPE_VISIBILITY, -1, Singleton<SpielfeldLogik>.Instance.GetSpielfeldDM());
		Singleton<SpielfeldLogik>.Instance.GetAufnahmen().MakeNewRecord(record);
		Singleton<ObjectCreatorGUI>.Instance.Enable_UndoIfRecords ();
	}

	/// <summary>
	/// Re-syncs the checkbox from the field: checked when at least one shape is on, unchecked
	/// otherwise, without adding a record.
	/// </summary>
	public void RefreshShowShapesChecked()
	{
		if (Singleton<SpielfeldLogik>.Instance.IsAnyShapeOn ()) {
			setShapesChecked (true);
		} else {
			setShapesChecked (false);
		}
	}

	public void Done_Down()
	{
		this.transform.Find("NORMAL/DRILL/CRE_CLOSE/POPUP_PictureTimeRange/Done/Text").GetComponent<ColorSetter>().SetTextMeshColor(colorState.DOWN);
		this.transform.Find("NORMAL/DRILL/CRE_CLOSE/POPUP_PictureTimeRange/Done/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(colorState.DOWN);
	}

	public void Done_Up()
	{
		this.transform.Find("NORMAL/DRILL/CRE_CLOSE/POPUP_PictureTimeRange/Done/Text").GetComponent<ColorSetter>().SetTextMeshColor(colorState.UP);
		this.transform.Find("NORMAL/DRILL/CRE_CLOSE/POPUP_PictureTimeRange/Done/Graphic").GetComponent<ColorSetter>().SetUnitySpriteColor(colorState.UP);
	}

	/// <summary>
	/// Confirms the close popup. It removes hands from shapes, writes currentCamSetting into the
	/// data model so the chosen view is saved with the drill, swaps the time-range dialog for the
	/// saving message and then calls the exit callback with the current state.
	/// </summary>
	public void Done_Select()
	{
		Done_Up ();

		Singleton<SpielfeldLogik>.Instance.RemoveAllHandsOnShapes ();

		//Save Cam Setting
		Singleton<SpielfeldLogik>.Instance.GetSpielfeldDM ().CamSetting = currentCamSetting;

		
		Singleton<PopUpLayer>.Instance.SetOn(true, PopupState.EXIT_CREATOR, Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Other_Saving"));
		this.transform.Find("NORMAL/DRILL/CRE_CLOSE/POPUP_PictureTimeRange").gameObject.SetActive(false);
		
		Singleton<CreatorControl>.Instance.OnExitFunction.Invoke(creatorState);

	}

	public void EditTacticView_Down()
	{
		this.transform.Find ("NORMAL/DRILL/TAC_VIEWS/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(colorState.DOWN);
	}

	public void EditTacticView_Up()
	{
		this.transform.Find ("NORMAL/DRILL/TAC_VIEWS/Sprite").GetComponent<ColorSetter>().SetUnitySpriteColor(colorState.UP);
	}

	/// <summary>
	/// Cancelling and then confirming the record action GUI closes any open recording step before
	/// the view dialog opens. The tactic perspective is selected, the views dialog and popup are
	/// shown, and the active tab's interaction is frozen.
	/// </summary>
	public void EditTacticView_Select()
	{
		EditTacticView_Up ();

		Singleton<RecordActionGUI>.Instance.RA_Cancel_Select ();
		Singleton<RecordActionGUI>.Instance.RA_OK_Select ();

		Singleton<PlayAnimationGUI>.Instance.Perspective_Tactic_Select();

		//SelectDialog
		this.transform.Find("NORMAL/DRILL/TAC_VIEWS/VIEWS").gameObject.SetActive(true);
		Singleton<PopUpLayer>.Instance.SetOn(true, PopupState.EDIT_TAC_VIEW, Singleton<LanguageSetter>.Instance.GetLocalizator().GetTranslationByKey("Creator_Other_View"));

		//freeze creator state
		FreezeCreatorState (true);
	}

	/// <summary>
	/// Freezes or releases interaction of the active drill tab only; PLAYER uses the play animation
	/// logic. Video and mobile states reach default and only print. The VIEW_*_Select handlers
	/// below do not call this with false.
	/// </summary>
	public void FreezeCreatorState(bool par)
	{
		switch (creatorState) {


		case CreatorState.OBJECT_CREATOR:
			Singleton<ObjectCreatorLogic>.Instance.SetInterActionFreeze (par);
			break;
		case CreatorState.RECORD_ACTION:
			Singleton<RecordActionLogic>.Instance.SetInterActionFreeze (par);
			break;
		case CreatorState.PLAY_ANIMATION:
		case CreatorState.PLAYER:
			Singleton<PlayAnimationLogic>.Instance.SetInterActionFreeze (par);
			break;
		default:
			print ("darf nicht vorkommen!");
			break;
		}
	}

	/// <summary>
	/// Each VIEW_*_Select handler stores its setting, applies it to the tactic camera, refits the
	/// GUI to the screen ratio and turns the logo; Done_Select later saves the stored setting.
	/// </summary>
	public void VIEW_DEFAULT_Select()
	{
		currentCamSetting = CameraSetting.DEFAULT;
		Singleton<TaktikKamera>.Instance.SetView (currentCamSetting);
		Singleton<AspectRatioController>.Instance.InitGUIsizeAndTaktikCamToScreenRatio ();
		SetLogoFlipRotation_AccordingToCurrentCamSetting ();
	}

	public void VIEW_HALF_ICE_DEF_Select()
	{
		currentCamSetting = CameraSetting.HALF_ICE_DEF;
		Singleton<TaktikKamera>.Instance.SetView (currentCamSetting);
		Singleton<AspectRatioController>.Instance.InitGUIsizeAndTaktikCamToScreenRatio ();
		SetLogoFlipRotation_AccordingToCurrentCamSetting ();
	}

	public void VIEW_HALF_ICE_OFF_Select()
	{
		currentCamSetting = CameraSetting.HALF_ICE_OFF;
		Singleton<TaktikKamera>.Instance.SetView (currentCamSetting);
		Singleton<AspectRatioController>.Instance.InitGUIsizeAndTaktikCamToScreenRatio ();
		SetLogoFlipRotation_AccordingToCurrentCamSetting ();
	}

	public void VIEW_PERIOD_DEF_Select()
	{
		currentCamSetting = CameraSetting.PERIOD_DEF;
		Singleton<TaktikKamera>.Instance.SetView (currentCamSetting);
		Singleton<AspectRatioController>.Instance.InitGUIsizeAndTaktikCamToScreenRatio ();
		SetLogoFlipRotation_AccordingToCurrentCamSetting ();
	}

	public void VIEW_PERIOD_NEUT_Select()
	{
		currentCamSetting = CameraSetting.PERIOD_NEUT;
		Singleton<TaktikKamera>.Instance.SetView (currentCamSetting);
		Singleton<AspectRatioController>.Instance.InitGUIsizeAndTaktikCamToScreenRatio ();
		SetLogoFlipRotation_AccordingToCurrentCamSetting ();
	}

	public void VIEW_PERIOD_OFF_Select()
	{
		currentCamSetting = CameraSetting.PERIOD_OFF;
		Singleton<TaktikKamera>.Instance.SetView (currentCamSetting);
		Singleton<AspectRatioController>.Instance.InitGUIsizeAndTaktikCamToScreenRatio ();
		SetLogoFlipRotation_AccordingToCurrentCamSetting ();

	}

	/// <summary>
	/// Turns the logo about its local Y axis: 180 degrees when seen from the tribune, 90 degrees
	/// otherwise.
	/// </summary>
	public void SetLogoFlipRotation(bool fromTribune)
	{
		if (fromTribune)
			Logo.transform.localEulerAngles = new Vector3 (0, 180, 0);
		else
			Logo.transform.localEulerAngles = new Vector3 (0, 90, 0);
	}

	/// <summary>
	/// Maps views to the logo turn: DEFAULT, PERIOD_DEF, PERIOD_OFF and MOBILE_LANDSCAPE use the
	/// tribune angle of 180, while PERIOD_NEUT and both HALF_ICE views use 90. Any other setting
	/// only logs a warning and leaves the logo as it was.
	/// </summary>
	public void SetLogoFlipRotation_AccordingToCurrentCamSetting()
	{
		switch (currentCamSetting) {
		case CameraSetting.DEFAULT:
		case CameraSetting.PERIOD_DEF:
		case CameraSetting.PERIOD_OFF:
		case CameraSetting.MOBILE_LANDSCAPE:
				SetLogoFlipRotation (true);
				break;
		case CameraSetting.PERIOD_NEUT:
		case CameraSetting.HALF_ICE_DEF:
		case CameraSetting.HALF_ICE_OFF:
				SetLogoFlipRotation (false);
				break;
		default:
				Debug.LogWarning ("Achtung, diese Camerasetting wurde noch nicht beachtet! " + currentCamSetting);
			break;
		}
	}


	public CameraSetting GetCurrentCamSetting ()
	{
		return currentCamSetting;
	}

	public CreatorState GetCreatorState()
	{
		return creatorState;
	}

	/// <summary>
	/// First part of the GUI paths used by the close button, chosen by the mobile flag in
	/// CreatorControl.
	/// </summary>
	public string GetGuiModePath()
	{
        if (Singleton<CreatorControl>.Instance.MobileVersion)
			return "MOBILE/";
        return "NORMAL/";
	}

	/// <summary>
	/// Second part of those paths. Drill-based states give "DRILL" and video-based states "VIDEO";
	/// OFF reaches default, prints and falls back to "DRILL".
	/// </summary>
	public string GetGuiPathDrillOrVideo()
	{
        switch (creatorState) {
            case CreatorState.OBJECT_CREATOR:
            case CreatorState.RECORD_ACTION:
            case CreatorState.PLAY_ANIMATION:
            case CreatorState.PLAYER:
            case CreatorState.MOBILE_PLAYER:
                return "DRILL";
            case CreatorState.VIDEO_OBJECTS:
            case CreatorState.VIDEO_TIMINGS:
            case CreatorState.PLAY_VIDEO:
            case CreatorState.VIDEO_PLAYER:
            case CreatorState.MOBILE_VIDEO_PLAYER:
                return "VIDEO";
            default:
                print ("hier sollte man eigentlich nicht hinkommen");
                return "DRILL";
        }
	}

	/// <summary>
	/// Same grouping as GetGuiPathDrillOrVideo as a flag: true for drill states, false for video
	/// states, and true for OFF through the default.
	/// </summary>
	public bool GetDrillOverVideo()
	{
        switch (creatorState) {
            case CreatorState.OBJECT_CREATOR:
            case CreatorState.RECORD_ACTION:
            case CreatorState.PLAY_ANIMATION:
            case CreatorState.PLAYER:
            case CreatorState.MOBILE_PLAYER:
                return true;
            case CreatorState.VIDEO_OBJECTS:
            case CreatorState.VIDEO_TIMINGS:
            case CreatorState.PLAY_VIDEO:
            case CreatorState.VIDEO_PLAYER:
            case CreatorState.MOBILE_VIDEO_PLAYER:
                return false;
            default:
                print ("hier sollte man eigentlich nicht hinkommen");
                return true;
        }
	}

    /// <summary>
    /// The mute flag is only stored and returned here; nothing in this class reads it.
    /// </summary>
    public bool GetMuteOn()
    {
        return muteOn;
    }
    public void SetMuteOn(bool par)
    {
        muteOn = par;
    }

    /// <summary>
    /// Set by ActivateCreatorGUI_For when turning on and by the VIEW handlers; the OFF path in
    /// Awake leaves it at the enum's default value.
    /// </summary>
    private CameraSetting currentCamSetting;

	/// <summary>
	/// Current mode. It starts as OFF and is written only by the OFF path of ActivateCreatorGUI_For
	/// and by turnOn_MainTabGameObjectAndLogic.
	/// </summary>
	private CreatorState creatorState = CreatorState.OFF;

	/// <summary>
	/// Mirrors the show-shapes checkbox in the close popup; written only by setShapesChecked.
	/// </summary>
	private bool shapesOn;


    private bool muteOn;

    /// <summary>
    /// Rotated by SetLogoFlipRotation; it needs a reference before any drill activation or view
    /// change calls that method.
    /// </summary>
    public GameObject Logo;

    }
