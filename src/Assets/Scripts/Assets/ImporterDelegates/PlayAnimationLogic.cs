/*
 * Plays back a drill animation over time as a state machine driven by paStatus, which LateUpdate
 * checks once per frame while on is true. In PLAY it adds frame time to playTime and hands that
 * time to the field logic, which moves players and free pucks and fades drawings, then updates the
 * timeline slider and time text. GUI callers change paStatus through the public methods, and the
 * next LateUpdate acts on the new state. SetupTimeLineGUIReferences has to run before SetOn(true)
 * or playback, because those paths use timeLineScript and playTimeText without checks. Selection
 * modes and the interaction freeze each save the prior state in their own field, so a freeze can
 * sit on top of a selection.
 */
using System;
using UnityEngine;

public class PlayAnimationLogic : Singleton<PlayAnimationLogic> {
	
	/// <summary>
	/// Gates all of LateUpdate; it is assigned at the end of SetOn.
	/// </summary>
	private bool 							on;
	private PlayAnimationState 				paStatus;
	/// <summary>
	/// Single slot holding the state to return to after a selection mode, so entering a second
	/// selection before leaving the first overwrites it.
	/// </summary>
	private PlayAnimationState 				oldStatus;
	/// <summary>
	/// Kept apart from oldStatus so that freezing during a selection mode still restores the
	/// selection state afterwards.
	/// </summary>
	private PlayAnimationState 				beforeFreezeStatus;
	private SpielfeldLogik 					spielfeldScript;
	private InputHandler 					inputScript;
	/// <summary>
	/// Current playback position in seconds, kept within 0..maxTime by the PLAY clamp and the
	/// slider fraction.
	/// </summary>
	private float 							playTime;
	/// <summary>
	/// Total animation length, read from the field logic in SetOn(true).
	/// </summary>
	private float 							maxTime;
	private TimeLine 						timeLineScript;
	private TextMesh 						playTimeText;
	private bool 							timelineInit;

	/// <summary>
	/// True means the first-person view (camera 3) and false the third-person view (camera 4) once
	/// a player is picked.
	/// </summary>
	private bool 							trueFirst_falseThird;

	ScreenTouchObjectHit 					tacticViewScreenTouchScript;
	ScreenTouchObjectHit 					tribuneViewScreenTouchScript;
	private Spieler 						selectedSpielerScript;

	private bool							gesturesAllowed;   //das verhindert das gleiche Ausloesung vom doubleTaps
	/// <summary>
	/// Seconds counted toward the 0.5 s delay before gestures are allowed.
	/// </summary>
	private float							counter;

	void Awake () {
		playTime = 0;
		maxTime = 0;
		inputScript = Singleton<InputHandler>.Instance;
		spielfeldScript = Singleton<SpielfeldLogik>.Instance;
		// The two hit testers are built once, each bound to the camera name it is given, and are
		// reused every frame.
		tacticViewScreenTouchScript = new ScreenTouchObjectHit("TaktikCam");
		tribuneViewScreenTouchScript = new ScreenTouchObjectHit("TribuneCam");
	}

	/// <summary>
	/// The paths start with the current GUI mode prefix, so this must be called again if that mode
	/// changes.
	/// </summary>
	public void SetupTimeLineGUIReferences() {
		timeLineScript 	= transform.Find( Singleton<CreatorGUI>.Instance.GetGuiModePath() + "DRILL/PLAY_ANIMATION/PLAYBAR/TimeLine").GetComponent<TimeLine>();
		playTimeText 	= transform.Find( Singleton<CreatorGUI>.Instance.GetGuiModePath() + "DRILL/PLAY_ANIMATION/PLAYBAR/PlayTime/Text").GetComponent<TextMesh>();
		timelineInit = true;
	}

	/// <summary>
	/// Returns null and prints a warning until SetupTimeLineGUIReferences has run.
	/// </summary>
	public TimeLine GetTimelineScript() {
		if (timelineInit) {
			return timeLineScript;
		} else {
			print ("Achtung diese Variable wurde noch nicht initialisiert!");
			return null;
		}
	}

	/// <summary>
	/// Runs after all Update calls each frame, so it acts on the input events the handler reports
	/// for this frame.
	/// </summary>
	void LateUpdate () {
		if (on) {
			switch (paStatus) {
				// Does nothing, so the gesture flag stays as it was.
				case PlayAnimationState.ZOOM_VIEW:
				{
					break;
				}
				case PlayAnimationState.INTERACTION_FREEZE:
				{
					activateGesturesWithinASec(false);
					break;
				}
				case PlayAnimationState.SELECT_PLAYER_FROM_TACTIC_CAM:
				{
					// Only a click start or tap on an object tagged Spieler ends the selection. A
					// miss or any other hit leaves the state unchanged and waits for the next tap.
					if (inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_STARTED ||
						inputScript.GetCurrentTouchEvent() == TouchEvent.TAP) {
						if (tacticViewScreenTouchScript.CheckIfRayHitSomething ()) {
							if (tacticViewScreenTouchScript.GetHitTransform ().tag == "Spieler") {
								selectedSpielerScript = tacticViewScreenTouchScript.GetHitTransform ().GetComponent<Spieler> ();

								if (trueFirst_falseThird) {
									Singleton<PlayAnimationGUI>.Instance.SwitchToCam (3);
									selectedSpielerScript.FirstPersonCamOn (true);
								} else {
									Singleton<PlayAnimationGUI>.Instance.SwitchToCam (4);
									selectedSpielerScript.ThirdPersonCamOn (true);
								}

								if (Singleton<CreatorControl>.Instance.MobileVersion) {
									Singleton<PlayAnimationGUI>.Instance.SetHelpText (Singleton<LanguageSetter>.Instance.GetLocalizator ().GetTranslationByKey ("Creator_Mobile_Play_Help_Play"), false);
								} else {
									Singleton<PlayAnimationGUI>.Instance.SetHelpText (Singleton<LanguageSetter>.Instance.GetLocalizator ().GetTranslationByKey ("Creator_Play_Help_Play"), false);
								}

								// Returns to the state saved in SetPlayerToSelect and hides the
								// cancel button, which ends selection after one successful pick.
								paStatus = oldStatus;
								transform.Find (Singleton<CreatorGUI>.Instance.GetGuiModePath() + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/CANCEL").gameObject.SetActive (false);
							}
						}

					}
					activateGesturesWithinASec(false);
					break;
				}
				case PlayAnimationState.SELECT_PLAYER_FROM_TRIBUNE_CAM:
				{
					if (inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_STARTED ||
						inputScript.GetCurrentTouchEvent() == TouchEvent.TAP) {
						if (tribuneViewScreenTouchScript.CheckIfRayHitSomething ()) {
							if (tribuneViewScreenTouchScript.GetHitTransform ().tag == "Spieler") {
								selectedSpielerScript = tribuneViewScreenTouchScript.GetHitTransform ().GetComponent<Spieler> ();

								if (trueFirst_falseThird) {
									Singleton<PlayAnimationGUI>.Instance.SwitchToCam (3);
									selectedSpielerScript.FirstPersonCamOn (true);
								} else {
									Singleton<PlayAnimationGUI>.Instance.SwitchToCam (4);
									selectedSpielerScript.ThirdPersonCamOn (true);
								}
								if (Singleton<CreatorControl>.Instance.MobileVersion) {
									Singleton<PlayAnimationGUI>.Instance.SetHelpText (Singleton<LanguageSetter>.Instance.GetLocalizator ().GetTranslationByKey ("Creator_Mobile_Play_Help_Play"), false);
								}else{
									Singleton<PlayAnimationGUI>.Instance.SetHelpText (Singleton<LanguageSetter>.Instance.GetLocalizator ().GetTranslationByKey ("Creator_Play_Help_Play"), false);
								}
								paStatus = oldStatus;
								transform.Find (Singleton<CreatorGUI>.Instance.GetGuiModePath() + "DRILL/PLAY_ANIMATION/SET/PA_PERSPECTIVES/CANCEL").gameObject.SetActive (false);


							}
						}

					}
					activateGesturesWithinASec(false);
					break;
				}
				case PlayAnimationState.SELECT_PLAYER_FOR_PATHS:
				{
					if (inputScript.GetCurrentMouseEvent() == MouseEvent.CLICK_STARTED ||
						inputScript.GetCurrentTouchEvent() == TouchEvent.TAP) {
						// Uses the hit tester that matches the active camera, 1 for tactic and 2
						// for tribune, and only those two are handled.
						if (Singleton<PlayAnimationGUI>.Instance.GetActiveCam() == 1) {
							if (tacticViewScreenTouchScript.CheckIfRayHitSomething ()) {
								if (tacticViewScreenTouchScript.GetHitTransform ().tag == "Spieler") {
									// Toggles icons and notations for the tapped player's ID, so
									// tapping the same player again switches them back.
									spielfeldScript.IconsUndNotationenEinOderAusblendenFuer (tacticViewScreenTouchScript.GetHitTransform ().GetComponent<Spieler> ().GetSpielerID ());

								}
							}
						} else if (Singleton<PlayAnimationGUI>.Instance.GetActiveCam() == 2) {
							if (tribuneViewScreenTouchScript.CheckIfRayHitSomething ()) {
								if (tribuneViewScreenTouchScript.GetHitTransform ().tag == "Spieler") {
									spielfeldScript.IconsUndNotationenEinOderAusblendenFuer (tribuneViewScreenTouchScript.GetHitTransform ().GetComponent<Spieler> ().GetSpielerID ());
								}
							}
						} else {
							print ("darf nicht vorkommen!");
						}
					}
					activateGesturesWithinASec(false);
					break;
				}
				case PlayAnimationState.PLAY:
				{
					// The play key or a double tap here pauses through PlayButton_Select and skips
					// the time advance for this frame.
					if (inputScript.GetCurrentKeyboardEvent() == KeyboardEvent.PLAY ||
						inputScript.GetCurrentTouchEvent() == TouchEvent.DOUBLE_TAP) {
						PlayButton_Select();
					} else {
						
						// At 60 fps each frame adds about 0.0167 s.
						playTime += Time.deltaTime;

						if (playTime < maxTime) {
							spielfeldScript.BewegeAlleSpielerZurZeitUndFuehreEventAusFallsDa (playTime);
							spielfeldScript.BewegeAlleFreienPucks (playTime);
							spielfeldScript.AlleDrawingsBlendenNachTiming (playTime);
							timeLineScript.UpdateSliderDistanceAufMaxZeit (playTime);
						} else {
							playTime = maxTime;
							spielfeldScript.BewegeAlleSpielerZurZeitUndFuehreEventAusFallsDa (playTime);
							spielfeldScript.BewegeAlleFreienPucks (playTime);
							spielfeldScript.AlleDrawingsBlendenNachTiming (playTime);
							timeLineScript.UpdateSliderDistanceAufMaxZeit (playTime);
							paStatus = PlayAnimationState.END;
							Singleton<PlayAnimationGUI>.Instance.SwitchPlayButton (PlayButtonMode.REWIND);
							// A running recording is ended here through the mic toggle when
							// playback reaches the end.
							if(Singleton<PlayAnimationGUI>.Instance.GetMicOn()){
								Singleton<PlayAnimationGUI>.Instance.MicOn_Select ();
							}
						}
						playTimeText.text = playTime.ToString ("0.00");

						// Gestures become allowed only after about half a second of continuous
						// play, which keeps the double tap that started playback from firing
						// again.
						activateGesturesWithinASec(true);
					}
						break;
				}
				case PlayAnimationState.PAUSE:
				case PlayAnimationState.START:
				case PlayAnimationState.END:
				{
					// The play key or a double tap starts, resumes or rewinds. Checks run in
					// order, so only one keyboard action is taken per frame.
					if (inputScript.GetCurrentKeyboardEvent() == KeyboardEvent.PLAY	||
						inputScript.GetCurrentTouchEvent() == TouchEvent.DOUBLE_TAP) {
						PlayButton_Select ();
					} else if(inputScript.GetCurrentKeyboardEvent() == KeyboardEvent.HIDE_GUI) {
						Singleton<PlayAnimationGUI>.Instance.Hide_Gui_ExternalFuntion ();
					} else if(inputScript.GetCurrentKeyboardEvent() == KeyboardEvent.FREE_FLY_MODE) {
						Singleton<PlayAnimationGUI>.Instance.Activate_FreeFlyMode_ExternalFunction();
					} else {
						activateGesturesWithinASec(true);
					}
					break;
				}
				case PlayAnimationState.SLIDER_MOVE:
				{
					// Applies the playTime set by Touched_Slider once and then drops to PAUSE, so
					// the scene is repositioned only on the frame after a slider change.
					spielfeldScript.BewegeAlleSpielerZurZeitUndFuehreEventAusFallsDa (playTime);
					spielfeldScript.BewegeAlleFreienPucks (playTime);
					spielfeldScript.AlleDrawingsBlendenNachTiming (playTime);
					paStatus = PlayAnimationState.PAUSE;
					Singleton<PlayAnimationGUI>.Instance.SwitchPlayButton (PlayButtonMode.PLAY);
					activateGesturesWithinASec(false);
					break;
				}
			}
		}
	}
			
	/// <summary>
	/// Passing true adds frame time until counter reaches 0.5, and the call after that sets
	/// gesturesAllowed, which is about 31 frames at 60 fps. Passing false clears the flag and
	/// resets counter only if the flag was set.
	/// </summary>
	private void activateGesturesWithinASec(bool par){
		if (par) {
			if (!gesturesAllowed) {
				if (counter < 0.5f) {
					counter += Time.deltaTime;
				} else {
					gesturesAllowed = true;
				}
			}
		} else {
			if (gesturesAllowed) {
				gesturesAllowed = false;
				counter = 0;
			}
		}
	}

	/// <summary>
	/// sliderPart is a fraction of maxTime, e.g. 0.25 with maxTime 12 gives 3.0 s. The whole method
	/// is ignored while the mic is on.
	/// </summary>
	public void Touched_Slider (float sliderPart) {
		if (Singleton<CreatorControl>.Instance.GetComponent<AudioSource> ().isPlaying) {
			Singleton<AudioComment>.Instance.PausePlay ();
		}
		if (!Singleton<PlayAnimationGUI>.Instance.GetMicOn()) {
			float newPlayTime = maxTime * sliderPart;

			// Changes smaller than 1 ms count as no move, which avoids repositioning the scene for
			// a tap that did not shift the slider.
			if (Math.Abs(newPlayTime - playTime) > 0.001f) {
				playTime = newPlayTime;

				paStatus = PlayAnimationState.SLIDER_MOVE;

			} else {      //die Playtime ist nicht veraendert worden.
				// An unchanged slider at its far end means the end was reached, so the button
				// shows rewind.
				if (sliderPart < 1) {
					paStatus = PlayAnimationState.PAUSE;
				} else {
					paStatus = PlayAnimationState.END;
					Singleton<PlayAnimationGUI>.Instance.SwitchPlayButton (PlayButtonMode.REWIND);
				}
			}

			playTimeText.text = playTime.ToString ("0.00");
		}
	}

	/// <summary>
	/// Advances the play button cycle from the current state: START starts, PAUSE resumes, PLAY
	/// pauses or ends a recording, and END rewinds.
	/// </summary>
	public void PlayButton_Select () {
		switch (paStatus) {
			case PlayAnimationState.START:
			{
				if (Singleton<PlayAnimationGUI>.Instance.GetMicOn()) {
					if (Singleton<CreatorGUI>.Instance.GetMuteOn ()) {
						Singleton<CreatorGUI>.Instance.SetMuteOn(false);
					}
						
					// Recording length is rounded up to whole seconds, e.g. maxTime 12.3 gives 13.
					Singleton<AudioComment>.Instance.StartRecording (Mathf.CeilToInt (maxTime)); 
					Singleton<PlayAnimationGUI>.Instance.SwitchPlayButton (PlayButtonMode.RECORDING);
				} else {
					Singleton<AudioComment>.Instance.PlayAudioFrom (0);
					Singleton<PlayAnimationGUI>.Instance.SwitchPlayButton (PlayButtonMode.PAUSE);
				}

				paStatus = PlayAnimationState.PLAY;
				break;
			}
			case PlayAnimationState.PAUSE:
			{
				Singleton<PlayAnimationGUI>.Instance.SwitchPlayButton (PlayButtonMode.PAUSE);
				// Audio resumes from the current playTime, so a slider move made while paused is
				// followed.
				Singleton<AudioComment>.Instance.PlayAudioFrom (playTime);
				paStatus = PlayAnimationState.PLAY;
				break;
			}
			case PlayAnimationState.PLAY:
			{
				if (Singleton<PlayAnimationGUI>.Instance.GetMicOn()) { 
					// With the mic on, pressing during play resets to the start and toggles the
					// mic off instead of pausing.
					SetzePlayerAufStart ();
					Singleton<PlayAnimationGUI>.Instance.MicOn_Select ();
				} else {
					Singleton<PlayAnimationGUI>.Instance.SwitchPlayButton (PlayButtonMode.PLAY);
					Singleton<AudioComment>.Instance.PausePlay ();
					paStatus = PlayAnimationState.PAUSE;
				}
				break;
			}
			case PlayAnimationState.END:
			{
				SetzePlayerAufStart ();
				break;
			}
			default:
			{
				print ("achtung, dieser status wurde noch nicht berücksichtigt");
				break;
			}
		}
	}

	/// <summary>
	/// Resets time, slider, scene and text to zero and leaves the state at START with the play
	/// button shown.
	/// </summary>
	public void SetzePlayerAufStart() {
		playTime = 0;
		timeLineScript.UpdateSliderDistanceAufMaxZeit (playTime);
		spielfeldScript.SetzeAllesAufStart ();
		paStatus = PlayAnimationState.START;
		Singleton<PlayAnimationGUI>.Instance.SwitchPlayButton (PlayButtonMode.PLAY);
		playTimeText.text = playTime.ToString ("0.00");
	}

	/// <summary>
	/// Passing true enters playback and false returns the field to editor state. on is set last, so
	/// LateUpdate does not run the state machine for playback until setup is done.
	/// </summary>
	public void SetOn (bool par) {
		Singleton<PlayAnimationGUI>.Instance.InitGUIToDefault ();
		spielfeldScript.IniziereAlleSpielerAnimationen (par);
		spielfeldScript.SetAllePucksAufPlay (par);
		spielfeldScript.AktiviereAlleDrawings (!par);
		spielfeldScript.AlleIconsUndNotationenEinblenden (!par);

		if (par) {
			spielfeldScript.AlleSpielerBlickeVerhaltenAufPlay (true);
			spielfeldScript.AlleEventIconsAufBold (false);
			spielfeldScript.AlleDrawingsBlendenNachTiming (0);
			playTime = 0;
			// The max time is recalculated before it is read, so edits made since the last
			// playback are included.
			spielfeldScript.ReCalculateMaxZeitAllerSpielerPucksUndDrawings ();
			maxTime = spielfeldScript.GetMaxZeit ();
			spielfeldScript.SetzeAllesAufStart ();
			Singleton<PlayAnimationGUI>.Instance.SwitchPlayButton (PlayButtonMode.PLAY);
			paStatus = PlayAnimationState.START;
			timeLineScript.UpdateSliderDistanceAufMaxZeit (0);
			// Max time is shown with one decimal and play time with two.
			transform.Find (Singleton<CreatorGUI>.Instance.GetGuiModePath() + "DRILL/PLAY_ANIMATION/PLAYBAR/MaxTime/Text").GetComponent<TextMesh> ().text = maxTime.ToString ("0.0");
			playTimeText.text = playTime.ToString ("0.00");
		}
		else{
			// The mic cancel is called only outside the mobile version.
			if(!Singleton<CreatorControl>.Instance.MobileVersion){				
				Singleton<PlayAnimationGUI>.Instance.MicCancel_Select ();
			}
			spielfeldScript.BewegeAllePucksAnLetztePosition ();
			spielfeldScript.AlleSpielerBlickeVerhaltenAufPlay(false);
			spielfeldScript.AlleSpielerBackToEditorState ();
			spielfeldScript.AlleDrawingsResettenAufVisible ();
		}
		on = par;
	}

	public void SetSeletctPlayerPathsStatus(bool par){
		// Pausing first means oldStatus stores PAUSE (or START after ending a recording) rather
		// than PLAY, so leaving selection does not resume playback.
		if (paStatus == PlayAnimationState.PLAY) {
			PlayButton_Select ();
		}
		if (par) {
			oldStatus = paStatus;
			paStatus = PlayAnimationState.SELECT_PLAYER_FOR_PATHS;
		} else {
			paStatus = oldStatus;
		}
	}

	public void PauseIfPlaying(){
		if (paStatus == PlayAnimationState.PLAY) {
			PlayButton_Select ();
		}
	}

	public void SetPlayerToSelect(bool par, bool firstOrThird, bool fromTactic){
		if (paStatus == PlayAnimationState.PLAY) {
			PlayButton_Select ();
		}
		if (par) {
			oldStatus = paStatus;
			if(fromTactic){
				paStatus = PlayAnimationState.SELECT_PLAYER_FROM_TACTIC_CAM;	
			}else{
				paStatus = PlayAnimationState.SELECT_PLAYER_FROM_TRIBUNE_CAM;
			}
		} else {
			paStatus = oldStatus;
		}
		// The view choice is stored even when par is false, where it has no effect until the next
		// selection.
		trueFirst_falseThird = firstOrThird;
	}
		
	public Spieler GetSelectedSpielerScript(){
		return selectedSpielerScript;
	}

	//zentrale Funktion um gesten handling zu blockieren.
	public void SetInterActionFreeze(bool par){
		// Freezing twice in a row overwrites beforeFreezeStatus with INTERACTION_FREEZE, so the
		// unfreeze would not restore the earlier state.
		if (par) {
			beforeFreezeStatus = paStatus;
			paStatus = PlayAnimationState.INTERACTION_FREEZE;
		} else {
			paStatus = beforeFreezeStatus;
		}
	}


	public PlayAnimationState GetPlayAnimationState(){
		return paStatus;
	}

	/// <summary>
	/// Stays false until playback or an idle START, PAUSE or END state has lasted about half a
	/// second.
	/// </summary>
	public bool GetGesturesAllowed(){
		return gesturesAllowed;
	}

}
