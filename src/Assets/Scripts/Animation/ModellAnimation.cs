/*
 * Drives a character model's Unity Animation clips from a scene time supplied from outside, not
 * from normal playback. Awake must run first, since it sets up the clip layers, finds the
 * SpielerAnimation and creates the window list. InitAnimationDetails then turns the waypoints of
 * the SpielerDM into time windows for passes, dump-ins, shots and turns. SetCurrentAnimation takes
 * a time and picks the layer-1 action whose window contains it, or else a layer-0 skating or
 * standing state, and stores that time and window in fields. Update reads those fields each frame
 * to fade clips, set each clip's time by hand and, for goalies, turn the model, while GetRotation
 * reuses the turn windows to interpolate body rotation.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ModellAnimation : MonoBehaviour {
    /// <summary>
    /// Only y is ever changed, so writing this vector to localEulerAngles also keeps the goalie's
    /// local x and z rotation at 0.
    /// </summary>
    Vector3 tempGoalieRotation = new Vector3(0,180,0);
    /// <summary>
    /// Multiplier on Time.deltaTime for the Lerp in rotateModel; at 60 frames per second the factor
    /// is about 0.17, so each frame closes roughly a sixth of the gap to the target angle.
    /// </summary>
    float damping = 10;
    
    Animation modell3dAnimation;
    /// <summary>
    /// Action chosen by SetCurrentAnimation for shots and passes; NONE makes Update fall back to
    /// the layer-0 clips.
    /// </summary>
    AnimationType currentLayer1Animation = AnimationType.NONE;
    /// <summary>
    /// Skating or standing state, set only when no layer-1 action covers the scene time.
    /// </summary>
    AnimationType currentLayer0Animation = AnimationType.NONE;

    SpielerAnimation spielerAnimation;
    /// <summary>
    /// Window last matched by SetCurrentAnimation; shoot, pass and calculateTowardsRotationAndBack
    /// measure elapsed time from its StartTime.
    /// </summary>
    AnimationsDetail currentAniDetail;
    /// <summary>
    /// Set by InitAnimationDetails; while false, Update does nothing.
    /// </summary>
    bool on;

    void Awake() {
        modell3dAnimation = GetComponent<Animation>();

        // Speed 0 freezes every clip, so a clip moves only when the code sets its time. All clips
        // start on layer 0, and only the clips listed below are lifted to higher layers.
        foreach (AnimationState state in modell3dAnimation) {
            state.speed = 0;
            state.layer = 0;
        }

        // Action clips go to layer 1 and look clips to layer 2, above the layer-0 skating clips.
        // The tag also picks which clip set the rest of the class uses. Any other tag only logs an
        // error and leaves playerNotGoalie false, so the goalie paths run.
        if (tag == "typePlayer" || tag == "typeTrainer") {
            modell3dAnimation["player_2_4_schussSlap"].layer = 1;
            modell3dAnimation["player_2_4_schussSnap"].layer = 1;
            modell3dAnimation["player_2_4_schussGezogen"].layer = 1;
            modell3dAnimation["player_2_4_schussBackhand"].layer = 1;
            modell3dAnimation["player_2_4_passLeft"].layer = 1;
            modell3dAnimation["player_2_4_passRight"].layer = 1;
            modell3dAnimation["player_2_4_passSaucerLeft"].layer = 1;
            modell3dAnimation["player_2_4_passSaucerRight"].layer = 1;
            modell3dAnimation["player_2_4_lookLeft"].layer = 2;
            modell3dAnimation["player_2_4_lookRight"].layer = 2;
            playerNotGoalie = true;
        } else if (tag == "typeGoalie") {
            modell3dAnimation["goalie_saveFanghand"].layer = 1;
            modell3dAnimation["goalie_saveStockhand"].layer = 1;
            modell3dAnimation["goalie_saveButterflyFlat"].layer = 1;
            modell3dAnimation["goalie_saveButterflyLeftKick"].layer = 1;
            modell3dAnimation["goalie_saveButterflyRightKick"].layer = 1;
            modell3dAnimation["goalie_saveButterflyStandingPuck"].layer = 1;
            modell3dAnimation["goalie_passForehand"].layer = 1;
            modell3dAnimation["goalie_lookLeft"].layer = 2;
            modell3dAnimation["goalie_lookRight"].layer = 2;
            playerNotGoalie = false;
        } else {
            Debug.LogError("Achtung: type of model ist nicht gesetzt!");
        }

        // The model must sit three levels below the object whose child "Animation" holds the
        // SpielerAnimation that supplies waypoints, speed and handedness.
        spielerAnimation = transform.parent.parent.parent.Find("Animation").GetComponent<SpielerAnimation>();
        // The list is created here, so InitAnimationDetails, SetCurrentAnimation and GetRotation
        // all need Awake to have run.
        aniDetails = new List<AnimationsDetail>();
    }
    
    float tempRotationDistanz;
    bool playerNotGoalie;
    /// <summary>
    /// True unless SetCurrentAnimation found a shot, pass or dump-in window; rotateModel then eases
    /// the goalie back to 180.
    /// </summary>
    bool centerGoalieRotation;
    float tempRoatationProgress;
    /// <summary>
    /// Midpoint of the current window, recomputed on every call to calculateTowardsRotationAndBack.
    /// </summary>
    float halftime;

    /// <summary>
    /// With true, appends one window per relevant waypoint and enables Update; with false, empties
    /// the list and disables Update. Windows accumulate across repeated calls with true, because
    /// only a call with false clears them.
    /// </summary>
    public void InitAnimationDetails(bool parOn) {
        if (parOn) {
            foreach (SpielerWegpunkt spielerWegpunkt in spielerAnimation.GetSpielerDM().SpielerWegpunkte) {
                // Waypoints whose IconIndex is -1 get no window.
                if (spielerWegpunkt.SpielerEvent.IconIndex == -1) {
                    continue;
                }

                switch (spielerWegpunkt.SpielerEvent.OnIceEventType) {
                    // Puck pick-up and puck drop create no window, so they never change the
                    // animation.
                    case OnIceEventType.PUCK_AUFNAHME:
                        break;
                    case OnIceEventType.PUCK_DROP:
                        break;
                    // All three turn kinds use a window spanning the neighbouring waypoints; see
                    // turnTimingsSetzen.
                    case OnIceEventType.DREHEN_LINKS:
                        turnTimingsSetzen(spielerWegpunkt);                        
                        break;
                    case OnIceEventType.DREHEN_RECHTS:
                        turnTimingsSetzen(spielerWegpunkt);
                        break;
                    case OnIceEventType.DREHEN:
                        turnTimingsSetzen(spielerWegpunkt);                        
                        break;
                    // Windows open before the event timing and close after it, so the clip's
                    // release lines up with the timing. For a player pass at Timing 5.0 the window
                    // is 4.65 to 5.28, and a goalie gets 0.3 seconds on either side for every
                    // action.
                    case OnIceEventType.PASS:
                        if (playerNotGoalie) {
                            aniDetails.Add(new AnimationsDetail((spielerWegpunkt.Timing-0.35f), (spielerWegpunkt.Timing+0.28f), spielerWegpunkt));
                        } else {
                            aniDetails.Add(new AnimationsDetail((spielerWegpunkt.Timing-0.30f), (spielerWegpunkt.Timing+0.3f), spielerWegpunkt));
                        }
                        break;
                    case OnIceEventType.PUCK_DUMP_IN:
                        if (playerNotGoalie) {
                            aniDetails.Add(new AnimationsDetail((spielerWegpunkt.Timing-0.35f), (spielerWegpunkt.Timing+0.28f), spielerWegpunkt));
                        } else {
                            aniDetails.Add(new AnimationsDetail((spielerWegpunkt.Timing-0.3f), (spielerWegpunkt.Timing+0.3f), spielerWegpunkt));
                        }
                        break;

                    // For a player wrist shot at Timing 5.0 the window is 4.14 to 5.4, so the clip
                    // has played 0.86 seconds when the event timing is reached.
                    case OnIceEventType.SCHUSS_GEZOGEN:
                        if (playerNotGoalie) {
                            aniDetails.Add(new AnimationsDetail((spielerWegpunkt.Timing-0.86f), (spielerWegpunkt.Timing+0.4f), spielerWegpunkt));
                        } else {
                            aniDetails.Add(new AnimationsDetail((spielerWegpunkt.Timing-0.3f), (spielerWegpunkt.Timing+0.3f), spielerWegpunkt));
                        }
                        break;

                    case OnIceEventType.SCHUSS_SLAP:
                        if (playerNotGoalie) {
                            aniDetails.Add(new AnimationsDetail((spielerWegpunkt.Timing-0.63f), (spielerWegpunkt.Timing+0.4f), spielerWegpunkt));
                        } else {
                            aniDetails.Add(new AnimationsDetail((spielerWegpunkt.Timing-0.3f), (spielerWegpunkt.Timing+.3f), spielerWegpunkt));
                        }
                        break;
                    
                    case OnIceEventType.SCHUSS_SNAP:
                        if (playerNotGoalie) {
                            aniDetails.Add(new AnimationsDetail((spielerWegpunkt.Timing-0.5f), (spielerWegpunkt.Timing+0.2f), spielerWegpunkt));
                        } else {
                            aniDetails.Add(new AnimationsDetail((spielerWegpunkt.Timing-.3f), (spielerWegpunkt.Timing+.3f), spielerWegpunkt));
                        }
                        break;

                    case OnIceEventType.SCHUSS_BACKHAND:
                        if (playerNotGoalie) {
                            aniDetails.Add(new AnimationsDetail((spielerWegpunkt.Timing-0.34f), (spielerWegpunkt.Timing+0.22f), spielerWegpunkt));
                        } else {
                            aniDetails.Add(new AnimationsDetail((spielerWegpunkt.Timing-.3f), (spielerWegpunkt.Timing+0.3f), spielerWegpunkt));
                        }
                        break;

                    default:
                        break;
                }
            }
            // Update is enabled only after the list is filled.
            on = true;
        } else {
            aniDetails.Clear();
            on = false;
        }
    }

    /// <summary>
    /// Scratch indices and timings shared by turnTimingsSetzen and GetRotation; each method
    /// recomputes them before use.
    /// </summary>
    int tempIndexDavor;
    int tempIndexDanach;
    float tempTimingDavor;
    float tempTimingDanach;

    /// <summary>
    /// The turn window runs from the timing of the waypoint two places before to the timing of the
    /// one two places after, clamped to the ends of the list. For example, Index 1 in a list of 3
    /// gives indices 0 (from -1) and 2 (from 3). GetRotation clamps the same way, so its
    /// interpolation starts and ends on the waypoints whose timings bound the window.
    /// </summary>
    void turnTimingsSetzen(SpielerWegpunkt parWp) {
        tempIndexDavor = parWp.Index - 2;
        if (tempIndexDavor < 0) {
            tempIndexDavor = 0;
        }
        tempTimingDavor = spielerAnimation.GetSpielerDM().GetTimingBei(tempIndexDavor);

        tempIndexDanach = parWp.Index + 2;
        if (tempIndexDanach >= spielerAnimation.GetSpielerDM().SpielerWegpunkte.Count) {
            tempIndexDanach = spielerAnimation.GetSpielerDM().SpielerWegpunkte.Count - 1;
        }
        tempTimingDanach = spielerAnimation.GetSpielerDM().GetTimingBei(tempIndexDanach);

        aniDetails.Add(new AnimationsDetail(tempTimingDavor, tempTimingDanach, parWp));
    }

    /// <summary>
    /// Applies, frame by frame, the state last set by SetCurrentAnimation. If that method is not
    /// called again, the clips keep blending toward the last chosen state.
    /// </summary>
    void Update() {
        if (on) {
            // While a layer-1 action runs, the layer-0 clips are neither faded nor re-timed, so
            // they keep their last weight and time underneath the action.
            if (!(currentLayer1Animation == AnimationType.NONE)) {
                fadeOutAllLayer1ExceptCurrent();
                fadeInCurrentLayer1AndPlay();
            } else {
                fadeOutAllLayer1ExceptCurrent();
                fadeOutAllLayer0ExceptCurrent();
                fadeInCurrentLayer0AndPlay();
            }

            // Only goalies are turned here; the rotation of players is not set in this class's
            // Update.
            if (!playerNotGoalie) {
                rotateModel(centerGoalieRotation);
            }
        }
    }

    /// <summary>
    /// Fades in the clip for currentLayer1Animation and sets its time from the window start.
    /// Players get one clip per type, while goalies use goalie_passForehand for every shot and pass
    /// type.
    /// </summary>
    void fadeInCurrentLayer1AndPlay() {
        if (playerNotGoalie) {
            if (currentLayer1Animation == AnimationType.SHOOT_BACK) {
                fadeIn("player_2_4_schussBackhand");
                shoot("player_2_4_schussBackhand");
            } else if (currentLayer1Animation == AnimationType.SHOOT_SLAP) {
                fadeIn("player_2_4_schussSlap");
                shoot("player_2_4_schussSlap");
            } else if (currentLayer1Animation == AnimationType.SHOOT_SNAP) {
                fadeIn("player_2_4_schussSnap");
                shoot("player_2_4_schussSnap");
            } else if (currentLayer1Animation == AnimationType.SHOOT_WRIST) {
                fadeIn("player_2_4_schussGezogen");
                shoot("player_2_4_schussGezogen");
            } else if (currentLayer1Animation == AnimationType.PASS_LEFT) {
                fadeIn("player_2_4_passLeft");
                pass("player_2_4_passLeft");
            } else if (currentLayer1Animation == AnimationType.PASS_RIGHT) {
                fadeIn("player_2_4_passRight");
                pass("player_2_4_passRight");
            } else {
                print("Layer1 AnimationType not defined");
            }
        } else {
            if (currentLayer1Animation == AnimationType.SHOOT_WRIST || currentLayer1Animation == AnimationType.SHOOT_SNAP || currentLayer1Animation == AnimationType.SHOOT_SLAP || 
                currentLayer1Animation == AnimationType.SHOOT_BACK || currentLayer1Animation == AnimationType.PASS_LEFT || currentLayer1Animation == AnimationType.PASS_RIGHT)
            {
                fadeIn("goalie_passForehand");
                shoot("goalie_passForehand");
            } else {
                print("Layer1 AnimationType not defined");
            }
        }
    }

    /// <summary>
    /// Eases the goalie's local yaw toward a target. The target is 180 when centred; during shots
    /// it swings to 120 and back, during PASS_LEFT it swings to 40 and back, and during PASS_RIGHT
    /// it stays at 180.
    /// </summary>
    void rotateModel(bool towardsCenter) {
        if (towardsCenter) {
            // Lerp with deltaTime times damping smooths the turn at a rate that depends on frame
            // rate; it is not a timed move. At 60 fps, starting from 120, the first step gives
            // about 130.
            tempGoalieRotation.y = Mathf.Lerp(transform.localEulerAngles.y, 180, Time.deltaTime * damping);
            transform.localEulerAngles = tempGoalieRotation;
        } else {
            if (currentLayer1Animation == AnimationType.SHOOT_WRIST || currentLayer1Animation == AnimationType.SHOOT_SNAP
                || currentLayer1Animation == AnimationType.SHOOT_SLAP || currentLayer1Animation == AnimationType.SHOOT_BACK )
            {
                tempGoalieRotation.y = Mathf.Lerp(transform.localEulerAngles.y, calculateTowardsRotationAndBack(180,120), Time.deltaTime * damping);
                transform.localEulerAngles = tempGoalieRotation;               
            } else if (currentLayer1Animation == AnimationType.PASS_LEFT) {
                tempGoalieRotation.y = Mathf.Lerp(transform.localEulerAngles.y, calculateTowardsRotationAndBack(180,40), Time.deltaTime * damping);
                transform.localEulerAngles = tempGoalieRotation;
            } else if (currentLayer1Animation == AnimationType.PASS_RIGHT) {
                tempGoalieRotation.y = Mathf.Lerp(transform.localEulerAngles.y, 180, Time.deltaTime * damping);
                transform.localEulerAngles = tempGoalieRotation;
            } else {
                print("Layer1 AnimationType not defined");
            }
        }
    }

    /// <summary>
    /// Triangle profile: the value moves linearly from startValue at StartTime to towardsValue at
    /// the window midpoint, then back to startValue at EndTime. For a window of 4 to 6 with (180,
    /// 120), halftime is 5; sceneTime 4.5 gives 180 + (-60)*0.5 = 150, and sceneTime 5.5 gives 120
    /// + 60*0.5 = 150. It reads currentAniDetail and sceneTime, so SetCurrentAnimation must have
    /// run.
    /// </summary>
    float calculateTowardsRotationAndBack(float startValue, float towardsValue) {
        halftime = currentAniDetail.StartTime + ((currentAniDetail.EndTime - currentAniDetail.StartTime)/2);
        if (sceneTime < halftime) {
            return startValue + ((towardsValue - startValue) * (1.0f / (halftime - currentAniDetail.StartTime) * (sceneTime - currentAniDetail.StartTime))); 
        } else {
            return (towardsValue) + ((startValue - towardsValue) * (1.0f / (currentAniDetail.EndTime - halftime) * (sceneTime - halftime)));
        }
    }

    /// <summary>
    /// Layer-0 counterpart of the action method. Skating clips are faded in and re-timed, but
    /// standing clips are only faded in and keep their frozen time. Players share one standReady
    /// clip for both standing states, while goalies have separate clips with and without the puck.
    /// </summary>
    void fadeInCurrentLayer0AndPlay() {
        if (playerNotGoalie) {
            if (currentLayer0Animation == AnimationType.SKATE_FWD_WITHOUT_PUCK) {
                fadeIn("player_2_4_forwardWithoutPuck");
                skate("player_2_4_forwardWithoutPuck");
            } else if (currentLayer0Animation == AnimationType.SKATE_BWD_WITHOUT_PUCK) {
                fadeIn("player_2_4_backwardsOhnePuck");
                skate("player_2_4_backwardsOhnePuck");
            } else if (currentLayer0Animation == AnimationType.SKATE_FWD_WITH_PUCK) { 
                fadeIn("player_2_4_forwardWithPuck");
                skate("player_2_4_forwardWithPuck");
            } else if (currentLayer0Animation == AnimationType.SKATE_BWD_WITH_PUCK) {
                fadeIn("player_2_4_backwardsMitPuck");
                skate("player_2_4_backwardsMitPuck");
            } else if (currentLayer0Animation == AnimationType.STAND_READY || currentLayer0Animation == AnimationType.STAND_READY_WITH_PUCK) {
                fadeIn("player_2_4_standReady");
            } else {
                print(currentLayer1Animation);
                print(currentLayer0Animation);
                print("Layer0 AnimationType not defined");
            }
        } else{
            if (currentLayer0Animation == AnimationType.SKATE_FWD_WITHOUT_PUCK) {
                fadeIn("goalie_skateForward");
                skate("goalie_skateForward");
            } else if (currentLayer0Animation == AnimationType.SKATE_BWD_WITHOUT_PUCK) {
                fadeIn("goalie_skateBackwards");
                skate("goalie_skateBackwards");
            } else if (currentLayer0Animation == AnimationType.SKATE_FWD_WITH_PUCK) {
                fadeIn("goalie_skateForwardMitPuck");
                skate("goalie_skateForwardMitPuck");
            } else if (currentLayer0Animation == AnimationType.SKATE_BWD_WITH_PUCK) {
                fadeIn("goalie_skateBackwardsMitPuck");
                skate("goalie_skateBackwardsMitPuck");
            } else if (currentLayer0Animation == AnimationType.STAND_READY) {
                fadeIn("goalie_standReadyOhnePuck");
            } else if (currentLayer0Animation == AnimationType.STAND_READY_WITH_PUCK) {
                fadeIn("goalie_standReadyMitPuck");
            } else {
                print(currentLayer1Animation);
                print(currentLayer0Animation);
                print("Layer0 AnimationType not defined");
            }
        }
    }

    /// <summary>
    /// Animation.Blend with only a name blends the clip toward full weight using the library's
    /// default fade; the call is skipped once the clip is at full weight.
    /// </summary>
    void fadeIn(string animationName) {
        if (modell3dAnimation[animationName].weight < 1.0f) {
            modell3dAnimation.Blend(animationName);
        }
    }

    /// <summary>
    /// Each player action clip that is not current loses weight at rate 4.
    /// </summary>
    void fadeOutAllLayer1ExceptCurrent() {
        if (playerNotGoalie) {
            if (currentLayer1Animation != AnimationType.SHOOT_WRIST) {
                fadeOut("player_2_4_schussGezogen", 4);
            }
            if (currentLayer1Animation != AnimationType.SHOOT_SNAP) {
                fadeOut("player_2_4_schussSnap", 4);
            }
            if (currentLayer1Animation != AnimationType.SHOOT_SLAP) {
                fadeOut("player_2_4_schussSlap", 4);
            }
            if (currentLayer1Animation != AnimationType.SHOOT_BACK) {
                fadeOut("player_2_4_schussBackhand", 4);
            }
            if (currentLayer1Animation != AnimationType.PASS_LEFT) {
                fadeOut("player_2_4_passLeft", 4);
            }
            if (currentLayer1Animation != AnimationType.PASS_RIGHT) {
                fadeOut("player_2_4_passRight", 4);
            }
        } else {
            // Goalies have one action clip. It fades out only when no shot or pass type is
            // current, which is the same condition that keeps fadeInCurrentLayer1AndPlay from
            // fading it in.
            if (!(currentLayer1Animation == AnimationType.SHOOT_WRIST || currentLayer1Animation == AnimationType.SHOOT_SNAP || 
                currentLayer1Animation == AnimationType.SHOOT_SLAP || currentLayer1Animation == AnimationType.SHOOT_BACK || currentLayer1Animation == AnimationType.PASS_LEFT ||
                currentLayer1Animation == AnimationType.PASS_RIGHT )) 
            {
                fadeOut("goalie_passForehand", 4);
            } 
        }
    }

    void fadeOutAllLayer0ExceptCurrent() {
        if (playerNotGoalie) {
           if (currentLayer0Animation != AnimationType.SKATE_BWD_WITH_PUCK) {
                fadeOut("player_2_4_backwardsMitPuck", 4);
            }
            if (currentLayer0Animation != AnimationType.SKATE_FWD_WITH_PUCK) {
                fadeOut("player_2_4_forwardWithPuck", 4);
            }
            if (currentLayer0Animation != AnimationType.SKATE_FWD_WITHOUT_PUCK) {
                fadeOut("player_2_4_forwardWithoutPuck", 4);
            }
            if (currentLayer0Animation != AnimationType.SKATE_BWD_WITHOUT_PUCK) {
                fadeOut("player_2_4_backwardsOhnePuck", 4);
            }
            // The player stand clip stays while either standing state is current, matching the
            // shared clip in fadeInCurrentLayer0AndPlay.
            if (currentLayer0Animation != AnimationType.STAND_READY && currentLayer0Animation != AnimationType.STAND_READY_WITH_PUCK) {
                fadeOut("player_2_4_standReady", 4);
            }
        } else {
            if (currentLayer0Animation != AnimationType.SKATE_BWD_WITH_PUCK) {
                fadeOut("goalie_skateBackwardsMitPuck", 4);
            }
            if (currentLayer0Animation != AnimationType.SKATE_FWD_WITH_PUCK) {
                fadeOut("goalie_skateForwardMitPuck", 4);
            }
            if (currentLayer0Animation != AnimationType.SKATE_FWD_WITHOUT_PUCK) {
                fadeOut("goalie_skateForward", 4);
            }
            if (currentLayer0Animation != AnimationType.SKATE_BWD_WITHOUT_PUCK) {
                fadeOut("goalie_skateBackwards", 4);
            }
            if (currentLayer0Animation != AnimationType.STAND_READY) {
                fadeOut("goalie_standReadyOhnePuck", 4);
            }
            if (currentLayer0Animation != AnimationType.STAND_READY_WITH_PUCK) {
                fadeOut("goalie_standReadyMitPuck", 4); 
            }
        }
    }

    /// <summary>
    /// Linear fade: weight drops by speed per second, so with speed 4 a clip at weight 1 reaches 0
    /// after 0.25 seconds. The subtraction can go below 0 for one frame; the next call sets it to 0
    /// and stops the clip.
    /// </summary>
    void fadeOut(string animName, int speed) {
        if (modell3dAnimation[animName].weight > 0) {
            modell3dAnimation[animName].weight -= Time.deltaTime * speed;
        } else {
            modell3dAnimation[animName].weight = 0;
            modell3dAnimation.Stop(animName);
        }
    }

    /// <summary>
    /// Returns true when body rotation exceeds look rotation, after 360 is added to the smaller
    /// angle whenever the two differ by more than 180. Body 350 and look 10 differ by 340, so look
    /// becomes 370, the difference is -20, and the result is false. Body 10 and look 350 make body
    /// 370, the difference is 20, and the result is true. Equal angles give false.
    /// </summary>
    bool passLinks (float blickRotation, float koerperRotation) {
        if (koerperRotation - blickRotation > 180) {
            blickRotation += 360;
        } else if ((koerperRotation - blickRotation) < -180) {
            koerperRotation += 360;
        }
        if (koerperRotation - blickRotation > 0) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Because clip speed is 0, the pose shown is the one at the time elapsed since the window
    /// start. A player slap shot with Timing 5.0 has a window start of 4.37, so at scene time 5.0
    /// the clip sits at 0.63 seconds.
    /// </summary>
    void shoot(string shotAniName) {
        modell3dAnimation[shotAniName].time = sceneTime - currentAniDetail.StartTime;
    }

    void pass(string passAniName) {
        modell3dAnimation[passAniName].time = sceneTime - currentAniDetail.StartTime;
    }

    /// <summary>
    /// Clip time is the scene time scaled by the speed percentage at that time, so a slower skater
    /// shows an earlier point of the clip; at percentage 0 the clip stays at time 0.
    /// </summary>
    void skate(string skateAniName) {
        modell3dAnimation[skateAniName].time = sceneTime * spielerAnimation.GetSpeedPercentageAt(sceneTime);
    }

    /// <summary>
    /// Time last passed to SetCurrentAnimation; read by the helper methods that Update calls.
    /// </summary>
    float sceneTime;

    SpielerWegpunkt tempSpielerWegpunkt;
    
    /// <summary>
    /// Windows built by InitAnimationDetails, searched linearly in insertion order by
    /// SetCurrentAnimation and GetRotation.
    /// </summary>
    List<AnimationsDetail> aniDetails;
    /// <summary>
    /// Resets both layers and goalie centring, then scans the windows that contain forTime, with
    /// both bounds inclusive. The first shot, pass or dump-in window found sets layer 1 and returns
    /// at once, leaving layer 0 as NONE. Otherwise the layer-0 state comes from the speed and the
    /// waypoint found for that time.
    /// </summary>
    public void SetCurrentAnimation(float forTime) {
        sceneTime = forTime;
        
        currentLayer1Animation = AnimationType.NONE;
        currentLayer0Animation = AnimationType.NONE;

        centerGoalieRotation = true;
        foreach (AnimationsDetail animationsDetail in aniDetails) {

            if (forTime >= animationsDetail.StartTime && forTime <= animationsDetail.EndTime) {
                // This is updated for every containing window, turns included. It is read only
                // while a layer-1 action is set, and in that case it holds the action's own
                // window, because the method returns right after.
                currentAniDetail = animationsDetail;
                switch (animationsDetail.SpielerEventType) {
                    // Turns set no clip here; their only effect is the body rotation returned by
                    // GetRotation.
                    case OnIceEventType.DREHEN:
                        break;
                    case OnIceEventType.DREHEN_LINKS:
                        break;
                    case OnIceEventType.DREHEN_RECHTS:
                        break;
                    case OnIceEventType.SCHUSS_GEZOGEN:
                        currentLayer1Animation = AnimationType.SHOOT_WRIST;
                        centerGoalieRotation = false;
                        break;

                    case OnIceEventType.SCHUSS_SLAP:
                        currentLayer1Animation = AnimationType.SHOOT_SLAP;
                        centerGoalieRotation = false;
                        break;

                    case OnIceEventType.SCHUSS_SNAP:
                        currentLayer1Animation = AnimationType.SHOOT_SNAP;
                        centerGoalieRotation = false;
                        break;

                    case OnIceEventType.SCHUSS_BACKHAND:
                        currentLayer1Animation = AnimationType.SHOOT_BACK;
                        centerGoalieRotation = false;
                        break;

                    case OnIceEventType.PASS:
                        // The side comes from passLinks on the waypoint's look and body rotation,
                        // swapped by handedness. True with a right-hander gives PASS_RIGHT, and
                        // true with a left-hander gives PASS_LEFT.
                        if (passLinks(animationsDetail.ReferenzSpielerWegpunkt.SpielerEvent.BlickRotation, animationsDetail.ReferenzSpielerWegpunkt.KoerperRotation)) {
                            if (spielerAnimation.GetIstRechtsHaender()) {
                                currentLayer1Animation = AnimationType.PASS_RIGHT;
                            } else {
                                currentLayer1Animation = AnimationType.PASS_LEFT;
                            }
                        } else {
                            if (spielerAnimation.GetIstRechtsHaender()) {
                                currentLayer1Animation = AnimationType.PASS_LEFT;
                            } else {
                                currentLayer1Animation = AnimationType.PASS_RIGHT;
                            }
                        }
                        centerGoalieRotation = false;
                        break;

                    // Dump-ins pick their side exactly like passes.
                    case OnIceEventType.PUCK_DUMP_IN:
                        if (passLinks(animationsDetail.ReferenzSpielerWegpunkt.SpielerEvent.BlickRotation, animationsDetail.ReferenzSpielerWegpunkt.KoerperRotation)) {
                            if (spielerAnimation.GetIstRechtsHaender()) {
                                currentLayer1Animation = AnimationType.PASS_RIGHT;
                            } else {
                                currentLayer1Animation = AnimationType.PASS_LEFT;
                            }
                        } else {
                            if (spielerAnimation.GetIstRechtsHaender()) {
                                currentLayer1Animation = AnimationType.PASS_LEFT;
                            } else {
                                currentLayer1Animation = AnimationType.PASS_RIGHT;
                            }
                        }
                        centerGoalieRotation = false;
                        break;
                    default:
                        print("Animation nicht definiert");
                        break;
                }
                // The first action window wins, and any later overlapping windows are ignored.
                if (currentLayer1Animation != AnimationType.NONE) {
                    return;
                }
            }
        }

        // Positive speed means skating, otherwise standing. In both cases the waypoint found for
        // sceneTime decides the rest: a BeteiligtePuckID of -1 picks the without-puck state, and
        // Vorwaerts picks forward or backward.
        if (spielerAnimation.GetSpeedPercentageAt(sceneTime) > 0) {
            tempSpielerWegpunkt = spielerAnimation.GetSpielerDM().SpielerWegpunkte[CalculationHelper.SchnelleSucheSpielerWegpunktTiming(true, true, sceneTime, spielerAnimation.GetSpielerDM().SpielerWegpunkte, 0, spielerAnimation.GetSpielerDM().SpielerWegpunkte.Count - 1)];
            if (tempSpielerWegpunkt.SpielerEvent.BeteiligtePuckID == -1) {
                if (tempSpielerWegpunkt.Vorwaerts) {
                    currentLayer0Animation = AnimationType.SKATE_FWD_WITHOUT_PUCK;
                } else {
                    currentLayer0Animation = AnimationType.SKATE_BWD_WITHOUT_PUCK;
                }
            } else {
                if (tempSpielerWegpunkt.Vorwaerts) {
                    currentLayer0Animation = AnimationType.SKATE_FWD_WITH_PUCK;
                } else {
                    currentLayer0Animation = AnimationType.SKATE_BWD_WITH_PUCK;
                }
            }
        } else {
            tempSpielerWegpunkt = spielerAnimation.GetSpielerDM().SpielerWegpunkte[CalculationHelper.SchnelleSucheSpielerWegpunktTiming(true, true, sceneTime, spielerAnimation.GetSpielerDM().SpielerWegpunkte, 0, spielerAnimation.GetSpielerDM().SpielerWegpunkte.Count - 1)];
            if (tempSpielerWegpunkt.SpielerEvent.BeteiligtePuckID == -1) {
                currentLayer0Animation = AnimationType.STAND_READY;
            } else {
                currentLayer0Animation = AnimationType.STAND_READY_WITH_PUCK;
            }
        }
    }

    /// <summary>
    /// Returns the body rotation at zurZeit. Inside a turn window it interpolates linearly from the
    /// rotation two waypoints before the turn, adding the distance from the helper: a fixed
    /// direction for DREHEN_LINKS and DREHEN_RECHTS, the shortest way for DREHEN. Outside any turn
    /// window it interpolates between the two given waypoints by their timings. The result is not
    /// wrapped back into 0 to 360.
    /// </summary>
    public float GetRotation(SpielerWegpunkt hintererPunkt, SpielerWegpunkt vordererPunkt, float zurZeit) {
        foreach (AnimationsDetail animationsDetail in aniDetails) {

            if(animationsDetail.SpielerEventType == OnIceEventType.DREHEN_LINKS || animationsDetail.SpielerEventType == OnIceEventType.DREHEN_RECHTS || animationsDetail.SpielerEventType == OnIceEventType.DREHEN) { 
                if (zurZeit >= animationsDetail.StartTime && zurZeit <= animationsDetail.EndTime) {
                    tempIndexDavor = animationsDetail.ReferenzSpielerWegpunkt.Index - 2;
                    if (tempIndexDavor < 0) {
                        tempIndexDavor = 0;
                    }
                    tempIndexDanach = animationsDetail.ReferenzSpielerWegpunkt.Index + 2;
                    if (tempIndexDanach >= spielerAnimation.GetSpielerDM().SpielerWegpunkte.Count) {
                        tempIndexDanach = spielerAnimation.GetSpielerDM().SpielerWegpunkte.Count - 1;
                    }

                    if(animationsDetail.SpielerEventType == OnIceEventType.DREHEN_LINKS) {
                        tempRotationDistanz = CalculationHelper.GetRotationDistanceBetween(spielerAnimation.GetSpielerDM().SpielerWegpunkte[tempIndexDavor].KoerperRotation, spielerAnimation.GetSpielerDM().SpielerWegpunkte[tempIndexDanach].KoerperRotation, false);
                    } else if (animationsDetail.SpielerEventType == OnIceEventType.DREHEN_RECHTS) {
                        tempRotationDistanz = CalculationHelper.GetRotationDistanceBetween(spielerAnimation.GetSpielerDM().SpielerWegpunkte[tempIndexDavor].KoerperRotation, spielerAnimation.GetSpielerDM().SpielerWegpunkte[tempIndexDanach].KoerperRotation, true);
                    } else {
                        tempRotationDistanz = CalculationHelper.GetShortestRotationDistanceBetween(spielerAnimation.GetSpielerDM().SpielerWegpunkte[tempIndexDavor].KoerperRotation, spielerAnimation.GetSpielerDM().SpielerWegpunkte[tempIndexDanach].KoerperRotation);
                    }
                                        
                    // Example: a window of 2 to 4, start rotation 90 and distance 180 give 90 +
                    // 90*1 = 180 at zurZeit 3.
                    return spielerAnimation.GetSpielerDM().SpielerWegpunkte[tempIndexDavor].KoerperRotation + ((tempRotationDistanz / (animationsDetail.EndTime - animationsDetail.StartTime)) * (zurZeit - animationsDetail.StartTime));
                }
            }
        }
        
        tempRotationDistanz = CalculationHelper.GetShortestRotationDistanceBetween(hintererPunkt.KoerperRotation, vordererPunkt.KoerperRotation);
        // Example: hintererPunkt at Timing 2 with rotation 10, vordererPunkt at Timing 4, and a
        // distance of 40 give 10 + 20*1 = 30 at zurZeit 3.
        return hintererPunkt.KoerperRotation + ((tempRotationDistanz / (vordererPunkt.Timing - hintererPunkt.Timing)) * (zurZeit - hintererPunkt.Timing));
    }
}
