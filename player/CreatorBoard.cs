/*
 * Builds the creator's object tree and its prefabs from compact spec strings, then drives and
 * reads the built board. Build must run first: it parses the specs with Node, Nodes, Read and Typ,
 * wires the prefabs into SpielfeldLogik and the GUI scripts, sets up the time lines and cameras,
 * and keeps the GUI root in a static field that the other methods read. Mouse turns a rink point
 * into a screen position through the tactic camera, raycasts from the GUI camera and calls the
 * pressed element's _Down, _Up and _Select handlers by reflection, keeping the pressed element
 * from down until up. CanClick checks the handler table against enabled GUI colliders. Shows
 * writes the active tab's state and the tagged objects on the rink as one comma-separated string,
 * mapping GUI points back to rink points.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.PlayerLoop;

namespace UnityPlayer
{
    /// <summary>
    /// Builds in code what the Unity scene and its prefabs hold for the creator (tactics board): the objects
    /// under CREATOR with the names, tags, children and components that the creator scripts look up, and the
    /// prefabs that SpielfeldLogik, SpielerAnimation, Puck and the timelines clone. Art is blank.
    /// Trees are written as Name#Tag[Component Component]{Child,Child}; every node under GUI also carries the
    /// generic GUI parts (sprite, text, color setter, collider, button activator).
    /// Also the user's hands on the board: the mouse over a point of the rink, typed text, which buttons can be pressed; and what the board shows.
    /// </summary>
    public static class CreatorBoard
    {
        /// <summary>
        /// Four roller meshes, spliced under both feet of each rig below.
        /// </summary>
        const string Rollen = "Rolle[M],Rolle (1)[M],Rolle (2)[M],Rolle (3)[M]";
        /// <summary>
        /// Skeleton shared by the field player and the trainer model: the rollers sit under both
        /// feet, the stick under the right hand, FixSphere under the hips.
        /// </summary>
        const string Metarig = "metarig{root{hips_Main{hips_bone{hips{FixSphere[M],thigh_L{shin_L{foot_L{RollersL{" + Rollen + "}}}},"
            + "thigh_R{shin_R{foot_R{RollersR{" + Rollen + "}}}},spine{chest{upper_arm_R{forearm_R{hand_R{hockeystick{Ringette_Stick[M]}}}}}}}}}}}";
        /// <summary>
        /// Rig of the goalie model: the same roller set hangs under both toes, and FixSphere sits
        /// under the torso control.
        /// </summary>
        const string GoalieRig = "null{main{player_obj{player[M]},Charakter{Biped_rig{Master_con_{Torso_con_{FixSphere[M]}},Root_null_jnt{Spine_FK_null{"
            + "L_Leg_null{L_Hip_jnt{L_Knee_jnt{L_Foot_jnt{L_Toe_jnt{RollersL{" + Rollen + "}}}}}},"
            + "R_Leg_null{R_Hip_jnt{R_Knee_jnt{R_Foot_jnt{R_Toe_jnt{RollersR{" + Rollen + "}}}}}}}}}}}}";
        /// <summary>
        /// Handles for rotatable objects: a Rotator whose Hook child carries sprite, color setter
        /// and collider, plus a Delete node tagged Delete. Objekt with drehbar, the player prefab
        /// and the text prefab splice this in, so each of them gets one Rotator and one Delete.
        /// </summary>
        const string Griffe = "Rotator[Rotator]{Hook#Rotator[S C B]},Delete#Delete[S B]{Tex[M]}";

        /// <summary>
        /// Player prefab: a root tagged Spieler with a collider, three model variants under
        /// Container/Body tagged typePlayer, typeGoalie and typeTrainer, the head with two cameras,
        /// and Griffe and the SpielerAnimation at the root. Build later places KellenPosition,
        /// points the Rotator at Container/Body and switches the cameras off.
        /// </summary>
        const string Feldspieler = "Feldspieler#Spieler[Spieler B]{Container[IconScaler]{Body{KellenPosition,StockIcon[S],"
            + "hockey010#typePlayer[Animation ModellAnimation]{Player_Cunucks[K],Hockey_Stick[K]," + Metarig + "},"
            + "Goalie_Melribex#typeGoalie[Animation ModellAnimation]{" + GoalieRig + "},"
            + "Trainer_Melribex#typeTrainer[Animation ModellAnimation]{Hockey_Stick[K]," + Metarig + "}},"
            + "Blick[BlickVerhalten]{Camera[Camera FollowHead],AussenCamera[Camera]},TimingSchatten,Position[S],Nummer[T],Select[S C]},"
            + Griffe + ",Animation[L SpielerAnimation]}";

        /// <summary>
        /// Every GUI element for the NORMAL and MOBILE layouts and the POPUP layer. Apart from
        /// PopUpLayer the nodes carry names only, because Node adds the generic GUI parts to each
        /// of them. The paths used in Build, CanClick and Spielzeit must match these names exactly.
        /// </summary>
        const string Gui =
            "MOBILE{DRILL{PLAY_ANIMATION{HIDE{Sprite1,Sprite2},PLAYBAR{Area,AudioComment{CANCEL{Text},Mic{Sprite}," +
            "MicButton{Text},Text},MaxTime{Text},MuteButton{Sprite (1),Sprite (2),Text (1)},PlayButton{Pause{Sprite," +
            "Sprite1},Record,Rewind{Sprite,Sprite1},Sprite,Stop},PlayTime{Text},TimeLine{TimePassedButton{Sprite}," +
            "Graphic1}},SET{PA_DETAILS{DONE{Text},PATH{Sprite,Text},STADIUM{Sprite,Text}},PA_HELP{HELP_Area,Text,Title}," +
            "PA_PERSPECTIVES{CANCEL{Text},PERS_OUTSIDE{PERS_TACTIC{Text},PERS_TRIBUNE{Text}},PERS_PLAYER{PERS_1ST{Sprite," +
            "Text},PERS_3RD{Sprite,Text}}}}},CRE_CLOSE{Graphic}},VIDEO{HIDE{Sprite1,Sprite2},PLAY_VIDEO{HIDE,PLAYBAR{Area," +
            "AudioComment{CANCEL{Text},Mic{Sprite},MicButton{Text},Text},MaxTime{Text},MuteButton{Sprite (1),Sprite (2)," +
            "Text (1)},PlayButton{Pause{Sprite,Sprite1},Record,Rewind{Sprite,Sprite1},Sprite,Stop},PlayTime{Text}," +
            "TimeLine{TimePassedButton{Sprite},Graphic1}},SET{PV_HELP{HELP_Area,Text,Title}}},CRE_CLOSE{Graphic}}}," +
            "NORMAL{DRILL{CRE_CLOSE{POPUP_PictureTimeRange{Done{Graphic,Text},ShowShapes{Check{Sprite1,Sprite2},Title}," +
            "TimeRangeSlider{TimeRange,TimeSelected}},Graphic},Creator_AreaUp," +
            "Creator_Tabs{1_ObjectCreator_TabButton{Graphic{Text},OC_Icon},2_RecordAction_TabButton{Graphic{Text},RA_Icon}," +
            "3_PlayAnimation_TabButton{Graphic{Text},PA_Icon}},OBJECT_CREATOR{CLEAR_FIELD{Graphic{Text}}," +
            "OC_DRAWING{ARROW{End{Sprite},Start{Sprite},Title},BOLD{Check{Cover,Sprite},Title}," +
            "COLOR{Col_Select_BK{Selected},Col_Select_BL{Selected},Col_Select_GE{Selected},Col_Select_GR{Selected}," +
            "Col_Select_GY{Selected},Col_Select_RO{Selected},Title},DELETE{Graphic{Text}},FILL{Check{Cover,Sprite},Title}," +
            "OC_TEXT_INPUT{BG_Area,Select,Text,Title},SIZE{Add_1{Sprite},Sub_1{Sprite},Text,Title},Select_Circle," +
            "Select_Line,Select_Square,Select_Text,Selected,TYPE_SELECT{Circle{Selected},Square{Line,Line (1),Line (2)," +
            "Line (3)},StraightLine{Line,Triangle},Text{Line (1),Line (2)},Title}},OC_DRAWING_FREE," +
            "OC_GOAL{DELETE{Graphic{Text}},GOAL_SELECT{Normal{Text},Tiny{Text},Title},Selected,Sprite,SpriteTiny}," +
            "OC_HELP{HELP_Area,Text,Title},OC_ModeText,OC_OTHER{Cone,DELETE{Graphic{Text}},OTHER_SELECT{Cone{Text}," +
            "RinkD{Text},Stick{Text},Tire{Text},TireCart{Text},Title},RinkD,Selected,Stick,Tire,TireCart}," +
            "OC_PLAYER{COLOR{Col_Select_BK{Selected},Col_Select_BL{Selected},Col_Select_GE{Selected}," +
            "Col_Select_GR{Selected},Col_Select_RO{Selected},Col_Select_WH{Selected},Title},NR{Add_1{Sprite},Sub_1{Sprite}," +
            "Text,Title},POSITION{POS_Select_C{Sprite,Text},POS_Select_D{Sprite,Text},POS_Select_G{Sprite,Text}," +
            "POS_Select_O{Sprite,Text},Title},STICKSIDE{STICK_Select_L{Sprite,Text},STICK_Select_R{Sprite,Text},Title}," +
            "Selected,Sprite,Sprite (1),Sprite (2)},OC_PRESETS{BOXPLAY{BOX_3on4{Text},BOX_3on5{Text},BOX_4on5{Text},Title}," +
            "POWERPLAY{POW_4on3{Text},POW_5on3{Text},POW_5on4{Text},Title},REGULAR{REG_3on3{Text},REG_4on4{Text}," +
            "REG_5on5{Text},Title}},OC_PUCK{DELETE{Graphic{Text}},PUCK_COUNT{Count_1{Text},Count_Many{Text},Title}," +
            "PuckSprites{Sprite1,Sprite2,Sprite3,Sprite4,Sprite_One},RingSprites{Sprite1,Sprite2,Sprite3,Sprite4," +
            "Sprite_One},Selected},OC_Tabs{1_Presets_TabButton{Graphic{Text}},2_Player_TabButton{Graphic{Text}}," +
            "3_Puck_TabButton{Graphic{Text}},4_Goal_TabButton{Graphic{Text}},5_Other_TabButton{Graphic{Text}}," +
            "6_Drawing_TabButton{Graphic{Text}},7_DrawingFree_TabButton{Graphic{Text}}},OC_Undo{UNDO{Sprite,Title}," +
            "UndoMove}},PLAY_ANIMATION{HIDE{Sprite1,Sprite2},PLAYBAR{Area,AudioComment{CANCEL{Text},Mic{Sprite}," +
            "MicButton{Text},Text},MaxTime{Text},MuteButton{Sprite (1),Sprite (2),Text (1)},PlayButton{Pause{Sprite," +
            "Sprite1},Record,Rewind{Sprite,Sprite1},Sprite,Stop},PlayTime{Text},TimeLine{TimePassedButton{Sprite}," +
            "Graphic1}},SET{PA_DETAILS{DONE{Text},PATH{Sprite,Text},STADIUM{Sprite,Text},Text},PA_HELP{HELP_Area,Text," +
            "Title},PA_PERSPECTIVES{CANCEL{Text},PERS_OUTSIDE{PERS_TACTIC{Text},PERS_TRIBUNE{Text}}," +
            "PERS_PLAYER{PERS_1ST{Sprite,Text},PERS_3RD{Sprite,Text}},Text}},SceneName}," +
            "RECORD_ACTION{ACTIONS_Puck{ACT_Select_DUMP{Graphic,Text},ACT_Select_PASS{Graphic,Text}," +
            "ACT_Select_SHOOT{Graphic,Text},ACT_Select_TAKEPUCK{Graphic,Text},CANCEL{Text},OK{Text},Title}," +
            "ACTIONS_Skate{ACT_Select_SKATE{Graphic,Graphic1,SKATE_Select_Back{Sprite,Text},SKATE_Select_Forw{Sprite1," +
            "Sprite2,Text},SKATE_Speed_10{Text},SKATE_Speed_14{Text},SKATE_Speed_20{Text},Title},ACT_Select_TIME{Graphic," +
            "Text}},RA_HELP{HELP_Area,Text,Title},RA_Undo{UNDO{Sprite,Title}}," +
            "TIMINGBAR{TimingLine{TimePassedButton{Icon{Text}},Graphic1,PreviewIcon{PlayerIcon{Select,HilfsEventIcon,Nummer," +
            "StockIcon}}}},TempObjekte},TAC_VIEWS{Sprite,VIEWS}},VIDEO{AreaUp,CRE_CLOSE{Graphic},HIDE{Sprite1,Sprite2}," +
            "PLAYBAR{PlayButton,PlayTime},PLAY_ANIMATION{SceneName},PLAY_VIDEO{HIDE,PLAYBAR{Area,AudioComment{CANCEL{Text}," +
            "Mic{Sprite},MicButton{Text},Text},MaxTime{Text},MuteButton{Sprite (1),Sprite (2),Text (1)}," +
            "PlayButton{Pause{Sprite,Sprite1},Record,Rewind{Sprite,Sprite1},Sprite,Stop},PlayTime{Text}," +
            "TimeLine{TimePassedButton{Sprite},Graphic1}},SET{PV_HELP{HELP_Area,Text,Title}}},TAC_VIEWS," +
            "VIDEO_OBJECTS{VO_DRAWING{ARROW,BOLD,COLOR,FILL,SIZE,TYPE_SELECT{Circle{Selected},Square{Line,Line (1),Line (2)," +
            "Line (3)},StraightLine{Line,Triangle},Text{Line (1),Line (2)}},VO_TEXT_INPUT{Text,Select}},VO_DRAWING_FREE," +
            "VO_HELP,VO_Tabs{1_Drawing_TabButton{Graphic{Text}},2_DrawingFree_TabButton{Graphic{Text}}}}," +
            "VIDEO_TIMINGS{TIMINGBAR{TimingLine{TimePassedButton{Icon{Text}},Graphic1,PreviewIcon{PlayerIcon{Select," +
            "HilfsEventIcon,Nummer,StockIcon}}}}},Video_Tabs{1_VideoObjects_TabButton{Graphic{Text},VO_Icon}," +
            "2_VideoTimings_TabButton{Graphic{Text},VT_Icon},3_PlayVideo_TabButton{Graphic{Text},PV_Icon}}}}," +
            "POPUP[PopUpLayer]{Block_WholeArea,HelpMeasure{TooNarrow,TooWide},LayerDown,LayerUp,TextCenter,TextUp}";

        //die Knoepfe, die der Creator aus- und einschaltet (ButtonActivator), nach ihren Handlern (Name ohne _Select/_Down/_Up)
        static readonly Dictionary<string, string> Knoepfe = new Dictionary<string, string>
        {
            { "Skate_Backwards", "SKATE_Select_Back" }, { "Skate_Forwards", "SKATE_Select_Forw" }, { "Skate_Speed10", "SKATE_Speed_10" },
            { "Skate_Speed14", "SKATE_Speed_14" }, { "Skate_Speed20", "SKATE_Speed_20" }, { "Time", "ACT_Select_TIME" },
            { "TakePuck", "ACT_Select_TAKEPUCK" }, { "Pass", "ACT_Select_PASS" }, { "Shoot", "ACT_Select_SHOOT" }, { "Dump", "ACT_Select_DUMP" },
            { "RA_Undo", "RA_Undo/UNDO" }, { "OC_Undo", "OC_Undo/UNDO" }, { "Details_Stadium", "PA_DETAILS/STADIUM" }, { "Details_Path", "PA_DETAILS/PATH" },
            { "Perspective_Tactic", "PERS_TACTIC" }, { "Perspective_Tribune", "PERS_TRIBUNE" }, { "Perspective_1st", "PERS_1ST" }, { "Perspective_3rd", "PERS_3RD" },
            { "PlayButton", "PlayButton" }, { "PlayVideoButton", "PlayButton" }, { "Mute", "MuteButton" }, { "MuteVideo", "MuteButton" },
            { "MicOn", "MicButton" }, { "MicOnVideo", "MicButton" }, { "Hide", "HIDE" }, { "HideVideo", "HIDE" }, { "EditTacticView", "TAC_VIEWS" }
        };

        /// <summary>
        /// gui is set by Build and read by every other public method, so Build has to run before
        /// them. gedrueckt keeps the element hit on mouse down until the next up, so the release
        /// can be compared with it; it is null when nothing was hit.
        /// </summary>
        static GameObject gui, gedrueckt; //gedrueckt: das Element der GUI, auf dem die Maus gedrueckt wurde

        /// <summary>Builds the CREATOR objects and the prefabs; Awake runs for them as at scene load.</summary>
        public static GameObject Build(bool mobileVersion)
        {
            //Script Execution Order des Projekts: Eingaben vor allem anderen, das Spielfeld vor dem Creator
            Runner.ExecutionOrder[typeof(InputHandler)] = -200;
            Runner.ExecutionOrder[typeof(SpielfeldLogik)] = -100;
            // From here to EndLoad the whole tree is built and every prefab field is set, all
            // inside one load.
            Runner.BeginLoad();
            // Root of the board, built without a parent; Node returns it as the first node of the
            // spec. It holds the rink with its video canvas, both floors, the four cameras, and
            // the GUI object that carries all of the creator's logic and GUI scripts.
            GameObject creator = Node(null, "CREATOR[LanguageSetter InputHandler AudioSource AudioComment AppLogic]{"
                + "Spielfeld[SpielfeldLogik]{Leinwand[M VideoPlayer VideoCreatorPlayer]},"
                + "StadionAlles{Logo[M C],Konstruktion{NetzKonstruktionen{Netz_LeftUp[M],Netz_LeftDown[M],Netz_LeftMiddle[M],"
                + "Netz_RightUp[M],Netz_RightDown[M],Netz_RightMiddle[M]}},TaktikViewElemente{EbeneOben[M],EbeneUnten[M]},"
                + "Sports{Eishockey{2D{Linien[S C]}},Inline{2D{Linien[S C]}},Ringette{2D{Linien[S C]}}},"
                + "Floors{Ice{Eis#Eis[B]},Rubber{Eis#Eis[B]}}},"
                + "Kameras[AspectRatioController]{TaktikCam[Camera TaktikKamera],TribuneCam[Camera TribuneKamera],"
                + "CreatorGUICamCustom[Camera GUI_TouchSender],BlackBG[Camera]},"
                + "GUI[CreatorGUI ObjectCreatorLogic ObjectCreatorGUI RecordActionLogic RecordActionGUI PlayAnimationLogic PlayAnimationGUI "
                + "PlayVideoLogic PlayVideoGUI VideoObjectsLogic VideoObjectsGUI VideoTimingsLogic VideoTimingsGUI]}");
            // Kept in a static field: Add, CanClick, Shows and the helpers look up their GUI paths
            // from here.
            gui = creator.transform.Find("GUI").gameObject;
            // The GUI tree goes under GUI with the generic parts on every node. Background is
            // appended as the last sibling so that Build can hand it to PlayAnimationGUI.
            Node(gui.transform, Gui + ",Background", true);
            gui.transform.localPosition = new Vector3(0, 0, 10000); //weit weg vom Eis: die GUI hat keine Flaechen

            foreach (string text in new[] { "POPUP/TextCenter", "POPUP/TextUp" }) //nur zu lesen: der Strahl geht durch sie auf die Leisten
                gui.transform.Find(text).GetComponent<BoxCollider>().enabled = false;
            // Scripts that only single GUI nodes need are added by path once the tree exists,
            // since the spec gives GUI nodes no components of their own.
            Add("NORMAL/DRILL/CRE_CLOSE/POPUP_PictureTimeRange", typeof(TimeRangeSelection));
            Add("NORMAL/DRILL/OBJECT_CREATOR/OC_DRAWING/OC_TEXT_INPUT", typeof(MyInputField));
            Add("NORMAL/VIDEO/VIDEO_OBJECTS/VO_DRAWING/VO_TEXT_INPUT", typeof(MyInputField));
            Add("NORMAL/DRILL/OBJECT_CREATOR/OC_Undo/UndoMove", typeof(MoveFromAtoB));
            // One second-tick prefab, shared by all four time lines.
            GameObject sekunde = Prefab("SekundenStrich[SekundenStrich]{Time[T],Frame{Time[T]}}");
            foreach (string mode in new[] { "NORMAL/", "MOBILE/" })
            {
                // Playback bars of both layouts: the drill bar has slider and drill on, the video
                // bar has slider on and drill off.
                Leiste(Add(mode + "DRILL/PLAY_ANIMATION/PLAYBAR/TimeLine", typeof(TimeLine)), sekunde, true, true);
                Leiste(Add(mode + "VIDEO/PLAY_VIDEO/PLAYBAR/TimeLine", typeof(TimeLine)), sekunde, true, false);
            }
            // Option and EventIcon prefabs for the timing bars; each EventIcon's details panel
            // clones its options from this Option prefab.
            GameObject option = Prefab("Option[Option B]{Type[T C],Select[S C]}");
            GameObject eventIcon = Prefab("EventIcon[EventIcon S C B]{EventIconDetails[EventIconDetails]{Options,NaviLeft[B]{White[S C]},NaviRight[B]{White[S C]}},Speed[T],ExplosionIcon[ExplosionIcon S]}");
            eventIcon.transform.Find("EventIconDetails").GetComponent<EventIconDetails>().OptionPrefab = option;
            foreach (GameObject knopf in new[] { option, eventIcon, eventIcon.transform.Find("EventIconDetails/NaviLeft").gameObject, eventIcon.transform.Find("EventIconDetails/NaviRight").gameObject })
                knopf.GetComponent<BoxCollider>().size = new Vector3(0.3f, 2, 0.4f); //nehmen die Maus selbst (Mouse): hoeher als die Knoepfe der GUI, schmaler als ihre Abstaende
            foreach (string bar in new[] { "NORMAL/DRILL/RECORD_ACTION/TIMINGBAR/TimingLine", "NORMAL/VIDEO/VIDEO_TIMINGS/TIMINGBAR/TimingLine" })
            {
                // TimingLine is handed to Leiste and read as a TimeLine, so it gets the same -5 to
                // 5 range. With slider off its collider has zero height, which keeps it below its
                // button and its icons.
                GameObject leiste = Leiste(Add(bar, typeof(TimingLine)), sekunde, false, true);
                leiste.GetComponent<TimingLine>().EventIcon = eventIcon;
                leiste.transform.localPosition = new Vector3(0, 0, 0.5f); //ueber dem Fuss des Bildschirms: die Event-Icons darunter liegen noch auf ihm
                Transform zeitKontrolle = Add(bar + "/TimePassedButton", typeof(TimingCheckLogic)).transform;
                zeitKontrolle.localPosition = new Vector3(0, 0, 0.6f); //ueber der Leiste, die Event-Icons liegen darunter
                zeitKontrolle.GetComponent<BoxCollider>().size = new Vector3(0.4f, 2, 0.6f); //der Strahl trifft ihn vor seinen Teilen (TimingCheckLogic liest ihn selbst)
                // Preview icon and its player icon get their scripts; Shows later reads this bar
                // through Zeitleiste.
                Add(bar + "/PreviewIcon", typeof(VorschauIcon));
                Add(bar + "/PreviewIcon/PlayerIcon", typeof(IconSetter));
            }

            // The prefabs below are cloned by the rink logic, so they are assigned directly to its
            // fields.
            SpielfeldLogik spielfeld = creator.GetComponentInChildren<SpielfeldLogik>();
            // The notation line and the notation icon refer to each other, so both are created
            // before either field is set.
            GameObject linie = Prefab("NotationsLinie[L NotationsLinie]"), icon = Prefab("NotationsIcon[S NotationsIcon]");
            linie.GetComponent<NotationsLinie>().NotationsIconPrefab = icon;
            icon.GetComponent<NotationsIcon>().NotationsLiniePrefab = linie;
            spielfeld.FeldspielerPrefab = Prefab(Feldspieler);
            // The SpielerAnimation sits on the player's Animation child. It gets the same line and
            // icon prefabs, plus a number prefab.
            SpielerAnimation animation = spielfeld.FeldspielerPrefab.GetComponentInChildren<SpielerAnimation>();
            animation.NotationsLiniePrefab = linie;
            animation.NotationsIconPrefab = icon;
            animation.NummerPrefab = Prefab("Nummer[T]");
            // Puck prefab: its Container holds the puck, ring, shadow and Select sprites, next to
            // its own Delete node and a BewegungsPfade node.
            spielfeld.PuckPrefab = Prefab("Puck#Puck[Puck B]{Container[IconScaler]{PuckSprite[S],RingSprite[S],PuckSchatten[S],Select[S C]},"
                + "Delete#Delete[S B]{Tex[M]},BewegungsPfade}");
            spielfeld.PuckPrefab.GetComponent<Puck>().NotationsLiniePrefab = linie;
            spielfeld.PuckPrefab.GetComponent<BoxCollider>().size = new Vector3(0.6f, 0.2f, 0.6f); //flach: am Stock wird der Spieler zuerst getroffen
            // Cone, tire and tire cart get only a Delete node; goals, stick and rink divider get
            // the rotatable handles. For example, Objekt("Tor", true) yields a root Tor tagged Tor
            // with a Goal component, the icon and ZielOrt in its Container, and Griffe.
            spielfeld.ConePrefab = Prefab(Objekt("Cone", false));
            spielfeld.TirePrefab = Prefab(Objekt("Tire", false));
            spielfeld.TireCartPrefab = Prefab(Objekt("TireCart", false));
            spielfeld.GoalPrefab = Prefab(Objekt("Tor", true));
            spielfeld.GoalTinyPrefab = Prefab(Objekt("TorTiny", true));
            spielfeld.StickPrefab = Prefab(Objekt("Stick", true));
            spielfeld.RinkDivPrefab = Prefab(Objekt("RinkDiv", true));
            // Handle set of the drawn shapes: a center handle and a Delete node. Square and circle
            // add the four anchors, while the line has a start and an end anchor instead.
            const string handles = "CenterHandle[S C B],Delete#Delete[S B]";
            const string anker = "Anchor1#Anchor[S B],Anchor2#Anchor[S B],Anchor3#Anchor[S B],Anchor4#Anchor[S B],";
            spielfeld.LiniePrefab = Prefab("Linie#DrawLine[StraightLine DrawObjectBehaviour]{Form#DrawLine[L B]{ArrowStart[S],ArrowEnd[S]},"
                + "AnchorStart#Anchor[S B],AnchorEnd#Anchor[S B]," + handles + "}");
            spielfeld.SquarePrefab = Prefab("Square#Square[Square DrawObjectBehaviour]{Form#Square[L B]{Fill[S]}," + anker + handles + "}");
            spielfeld.CirclePrefab = Prefab("Circle#Circle[Circle DrawObjectBehaviour]{Form#Circle[L B]{Fill[S]}," + anker + handles + "}");
            // The text keeps its Griffe inside Container, so its Rotator and Delete are one level
            // lower than in the other prefabs.
            spielfeld.DrawTextPrefab = Prefab("DrawText#DrawText[DrawText DrawObjectBehaviour]{Form#DrawText[T B],"
                + "Container{" + Griffe + "},CenterHandle[S C B]}");
            // Free drawing has a bare LineRenderer form and only a center handle, with no Delete
            // and no Rotator.
            spielfeld.FreeDrawPrefab = Prefab("FreeDraw#FreeForm[FreeDraw DrawObjectBehaviour]{Form[L],CenterHandle[S C B]}");
            // Six prefabs with a Rotator; GetComponentInChildren(true) finds it even on an
            // inactive object.
            foreach (Rotator rotator in new[] { spielfeld.FeldspielerPrefab, spielfeld.GoalPrefab, spielfeld.GoalTinyPrefab, spielfeld.StickPrefab,
                spielfeld.RinkDivPrefab, spielfeld.DrawTextPrefab }.Select(p => p.GetComponentInChildren<Rotator>(true)))
            {
                // Of these, only the text prefab has a root Form, so it turns its Form; the others
                // turn their Container.
                rotator.transformToRotate = rotator.transform.root.Find(rotator.transform.root.Find("Form") != null ? "Form" : "Container"); //beim Text liegt der Rotator im Container
                rotator.transform.Find("Hook").localPosition = new Vector3(0, 0.3f, 1.6f); //vor dem Objekt, wohin es gedreht wird (Rotator)
            }
            // For the player, the Container chosen above is replaced by Container/Body, the node
            // that holds the three models.
            spielfeld.FeldspielerPrefab.GetComponentInChildren<Rotator>().transformToRotate = spielfeld.FeldspielerPrefab.transform.Find("Container/Body");
            spielfeld.FeldspielerPrefab.transform.Find("Container/Body/KellenPosition").localPosition = new Vector3(0, 0, 0.8f); //die Kelle vor dem Spieler
            foreach (Camera kamera in spielfeld.FeldspielerPrefab.GetComponentsInChildren<Camera>(true))
                kamera.enabled = false; //die Kameras der Spieler sind aus, bis ihre Perspektive gewaehlt wird
            spielfeld.DrawTextPrefab.transform.Find("Form").GetComponent<BoxCollider>().size = new Vector3(10, 1, 3);
            // Sets the Delete node of ten prefabs to the same offset; the text prefab's Delete
            // lies under Container, hence the fallback path.
            foreach (GameObject prefab in new[] { spielfeld.FeldspielerPrefab, spielfeld.PuckPrefab, spielfeld.ConePrefab, spielfeld.TirePrefab, spielfeld.TireCartPrefab,
                spielfeld.GoalPrefab, spielfeld.GoalTinyPrefab, spielfeld.StickPrefab, spielfeld.RinkDivPrefab, spielfeld.DrawTextPrefab })
                (prefab.transform.Find("Delete") ?? prefab.transform.Find("Container/Delete")).localPosition = new Vector3(1.2f, 0.3f, 1.2f);

            // Both floors get the same ice collider, 61 by 31 and 0.1 thick. Lowering it by 0.05
            // puts its top face at height 0: -0.05 + 0.1/2 = 0.
            foreach (Transform eis in new[] { "Ice", "Rubber" }.Select(f => creator.transform.Find("StadionAlles/Floors/" + f + "/Eis")))
            {
                eis.localPosition = new Vector3(0, -0.05f, 0);
                eis.GetComponent<BoxCollider>().size = new Vector3(61f, 0.1f, 31f);
            }
            // Orthographic tactic camera; Mouse and Bildpunkt convert rink metres through it.
            creator.transform.Find("Kameras/TaktikCam").GetComponent<Camera>().orthographic = true;
            Transform tribune = creator.transform.Find("Kameras/TribuneCam");
            tribune.position = new Vector3(0, 12, -22.5f); //auf der Tribuene an der langen Seite, schaut schraeg aufs Eis
            tribune.eulerAngles = new Vector3(30, 0, 0);
            Transform guiCam = creator.transform.Find("Kameras/CreatorGUICamCustom");
            // Orthographic size 16 gives a view 32 units high. Placed 16 ahead of the GUI origin
            // and looking straight down, the camera's lower edge falls on that origin, where each
            // GUI node sits unless moved. This is why the timing bars are lifted to 0.5 and 0.6.
            guiCam.GetComponent<Camera>().orthographic = true;
            guiCam.GetComponent<Camera>().orthographicSize = 16;
            guiCam.position = gui.transform.position + new Vector3(0, 50, 16); //zeigt die GUI wie die TaktikCam das Eis: die Zeitleisten am Fuss, unter dem Eis
            guiCam.eulerAngles = new Vector3(90, 0, 0);
            // Scene references that the creator scripts would otherwise receive from the
            // inspector.
            gui.GetComponent<CreatorGUI>().Logo = creator.transform.Find("StadionAlles/Logo").gameObject;
            gui.GetComponent<PlayAnimationGUI>().GUI_Background = gui.transform.Find("Background").gameObject;
            gui.GetComponent<RecordActionLogic>().NotationsLiniePrefab = linie;
            gui.GetComponent<RecordActionLogic>().TempDot = Prefab("TempDot[S]");
            creator.GetComponent<AppLogic>().DefaultFont = new Font("Default");

            // CreatorControl is added last, still inside the load: the creator is not started, and
            // the mobile flag comes from the caller.
            CreatorControl control = creator.AddComponent<CreatorControl>();
            control.StartWithCreator = false;
            control.MobileVersion = mobileVersion;
            Runner.EndLoad();
            return creator;
        }

        /// <summary>The left mouse button pressed (down), moved (move) or let go (up) over the rink point x z (metres, as the tactic camera shows the ice).</summary>
        public static void Mouse(string action, string punkt)
        {
            // Parses "x z" with the invariant culture, so "12.5 -3" gives 12.5 and -3. Null text
            // becomes an empty array and fails the check below; a word that is not a number makes
            // float.Parse throw.
            float[] xz = (punkt ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
            if (!new[] { "down", "move", "up" }.Contains(action) || xz.Length != 2)
                throw new ArgumentException("mouse down|move|up x z");
            // The rink point at height 0 becomes a screen position through the tactic camera; the
            // GUI raycast below starts from this same screen position.
            Input.mousePosition = Singleton<TaktikKamera>.Instance.GetComponent<Camera>().WorldToScreenPoint(new Vector3(xz[0], 0, xz[1]));
            // A move only shifts the pointer; the button state and the handlers are left alone.
            if (action == "move")
                return;
            Input.SetMouseButton(0, action == "down");
            //wie die GUI ihre Touch-Empfaenger: ein Element, das seine Handler selbst traegt (Event-Icon, Option), bekommt beim Druecken
            //Name_Down, beim Loslassen Name_Up und, liegt die Maus noch darauf, Name_Select; die Pfeile der Details (NaviLeft, NaviRight) bei ihrem Eltern-Element
            Camera kamera = Singleton<GUI_TouchSender>.Instance.GetComponent<Camera>();
            RaycastHit treffer;
            // The GUI camera casts through the pointer up to 1000 units. If the camera is disabled
            // or the ray hits nothing, no element counts as under the pointer.
            GameObject darunter = kamera.enabled && Physics.Raycast(kamera.ScreenPointToRay(Input.mousePosition), out treffer, 1000f) ? treffer.transform.gameObject : null;
            // On down, the hit element becomes the pressed one. On up, the element pressed earlier
            // is the target, and the stored one is cleared.
            GameObject knopf = action == "down" ? darunter : gedrueckt;
            gedrueckt = action == "down" ? darunter : null;
            // Down calls _Down. Up calls _Up, and also _Select if the release lands on the pressed
            // element. Methods are looked up by name, with "(Clone)" removed, on the scripts of
            // the element and of its parent, and are invoked without arguments; scripts without
            // such a method are skipped. Pressing and releasing on NaviLeft gives NaviLeft_Down,
            // then NaviLeft_Up and NaviLeft_Select. With no target nothing is called.
            foreach (string handler in action == "down" ? new[] { "_Down" } : darunter == knopf ? new[] { "_Up", "_Select" } : new[] { "_Up" })
                foreach (MonoBehaviour teil in knopf?.GetComponents<MonoBehaviour>().Concat(knopf.transform.parent?.GetComponents<MonoBehaviour>() ?? new MonoBehaviour[0]) ?? new MonoBehaviour[0])
                    teil.GetType().GetMethod(knopf.name.Replace("(Clone)", "") + handler)?.Invoke(teil, null);
        }

        /// <summary>Text typed on the keyboard: what Input.inputString holds in the next frame.</summary>
        public static void Type(string text)
        {
            // Replaces any earlier text rather than appending to it.
            Input.inputString = text;
        }

        /// <summary>Whether a user can press the button of this handler: a button that the creator switches on and off must be shown and on.</summary>
        public static bool CanClick(string handler)
        {
            string knopf;
            // The suffix after the last underscore is dropped to get the key, so
            // Skate_Speed10_Select gives Skate_Speed10 and then SKATE_Speed_10; a name without an
            // underscore is used whole. Handlers that are not in the table count as pressable.
            if (!Knoepfe.TryGetValue(handler.Substring(0, handler.LastIndexOf('_') < 0 ? handler.Length : handler.LastIndexOf('_')), out knopf))
                return true;
            // Pressable when some enabled collider on an active GUI object has a name ending in
            // the entry. The parent's name is joined in so that entries like RA_Undo/UNDO match.
            // Since the whole GUI is searched, either layout can satisfy the check.
            return gui.GetComponentsInChildren<Collider>().Any(c => c.enabled && ("/" + c.transform.parent.name + "/" + c.name).EndsWith("/" + knopf));
        }

        /// <summary>What the board shows: the state of its tab (and the play time), then each object on the ice where it stands,
        /// how it is turned, its text and a player's path.</summary>
        public static string Shows()
        {
            Transform spielfeld = Singleton<SpielfeldLogik>.Instance.transform;
            var teile = new List<string>();
            // The first part is the active tab's state: the record tab adds its timing bar, and
            // the play tabs append the shown play time.
            switch (Singleton<CreatorGUI>.Instance.GetCreatorState())
            {
                case CreatorState.OBJECT_CREATOR: teile.Add(Singleton<ObjectCreatorLogic>.Instance.GetObjectCreatorStatus().ToString()); break;
                case CreatorState.RECORD_ACTION:
                    teile.Add(Singleton<RecordActionLogic>.Instance.GetState().ToString());
                    teile.AddRange(Zeitleiste(gui.transform.Find("NORMAL/DRILL/RECORD_ACTION/TIMINGBAR/TimingLine").GetComponent<TimingLine>()));
                    break;
                case CreatorState.PLAY_ANIMATION: teile.Add(Singleton<PlayAnimationLogic>.Instance.GetPlayAnimationState() + Spielzeit("DRILL/PLAY_ANIMATION")); break;
                case CreatorState.PLAY_VIDEO:
                case CreatorState.VIDEO_PLAYER:
                case CreatorState.MOBILE_VIDEO_PLAYER: teile.Add(Singleton<PlayVideoLogic>.Instance.GetPlayVideoState() + Spielzeit("VIDEO/PLAY_VIDEO")); break;
            }
            // && binds before ||, so this keeps a direct child of the rink that has a tag, or a
            // puck at any depth under the rink.
            foreach (Transform t in spielfeld.GetComponentsInChildren<Transform>().Where(t => t.parent == spielfeld && t.tag != "Untagged" || t.GetComponent<Puck>() != null))
            {
                // Shapes report the position of their Form, other objects their own, as x and z.
                string teil = t.tag + " " + Punkt((t.Find("Form") ?? t).position);
                Rotator rotator = t.GetComponentInChildren<Rotator>(true);
                // The angle is the turned transform's y rotation, rounded to whole degrees. The
                // hook point is added only while the hook's collider is enabled.
                if (rotator != null)
                    teil += " turned " + Mathf.RoundToInt(rotator.transformToRotate.eulerAngles.y)
                        + (rotator.transform.Find("Hook").GetComponent<Collider>().enabled ? " hook " + Punkt(rotator.transform.Find("Hook").position) : "");
                if (t.GetComponent<DrawText>() != null)
                    teil += " \"" + t.Find("Form").GetComponent<TextMesh>().text + "\"";
                SpielerAnimation weg = t.GetComponentInChildren<SpielerAnimation>();
                // A path appears only with at least two waypoints: the count, the last waypoint
                // and its timing, for example "path of 3 to 4.0 -2.5 in 3.20 s".
                if (weg != null && weg.GetAnzahlWegpunkte() > 1)
                    teil += " path of " + weg.GetAnzahlWegpunkte() + " to " + Punkt(weg.GetLetzterWegpunktDM().Position) + " in " + weg.GetLetzterWegpunktDM().Timing.ToString("0.00", CultureInfo.InvariantCulture) + " s";
                teile.Add(teil);
            }
            // Parts are joined with ", "; with no tab state and no objects the result is empty.
            return string.Join(", ", teile);
        }

        /// <summary>
        /// Reads the PlayTime text of the active layout's tab; the path is GetGuiModePath()
        /// followed by the tab.
        /// </summary>
        static string Spielzeit(string tab) => " at " + gui.transform.Find(Singleton<CreatorGUI>.Instance.GetGuiModePath() + tab + "/PLAYBAR/PlayTime/Text").GetComponent<TextMesh>().text + " s";

        //die Zeitleiste: ihr Knopf zur Zeitkontrolle und die Event-Icons, mit ihrer Zeit und wo sie die Maus nimmt (mouse), beim ausgewaehlten seine Optionen und Pfeile
        static IEnumerable<string> Zeitleiste(TimingLine leiste)
        {
            Transform knopf = leiste.transform.Find("TimePassedButton");
            // First comes the time-control button: its status, its time, and the rink point at
            // which Mouse reaches it.
            yield return "timing check " + knopf.GetComponent<TimingCheckLogic>().GetStatus() + " at " + Zeitpunkt(leiste, knopf) + " s " + Bildpunkt(knopf);
            for (int i = 0; i < leiste.AnzahlEventIcons(); i++)
            {
                EventIcon icon = leiste.GetEventIconScript(i);
                // On a player's timing bar, each icon reports its own event type. Otherwise the
                // first icon is START and every later one ENDE. The icon's options and its visible
                // Navi arrows follow, each with its click point.
                yield return "event " + (leiste.IstFuerSpieler() ? icon.GetOnIceEventType() : i == 0 ? OnIceEventType.START : OnIceEventType.ENDE) + " at " + Zeitpunkt(leiste, icon.transform) + " s " + Bildpunkt(icon.transform)
                    + string.Concat(icon.GetComponentsInChildren<Option>().Select(o => " " + o.transform.Find("Type").GetComponent<TextMesh>().text + " " + Bildpunkt(o.transform)))
                    + string.Concat(new[] { "NaviLeft", "NaviRight" }.Select(n => icon.transform.Find("EventIconDetails/" + n)).Where(n => n.gameObject.activeInHierarchy).Select(n => " " + n.name + " " + Bildpunkt(n)));
            }
        }

        /// <summary>
        /// The position on the bar as a share of the button range, times the maximum time. With
        /// Leiste's range of -5 to 5 and a maximum of 20 s, x = 0 gives (0+5)/10*20 = 10.00.
        /// </summary>
        static string Zeitpunkt(TimeLine leiste, Transform t)
            => ((t.localPosition.x - leiste.TimeButtonStartPos) / (leiste.TimeButtonEndPos - leiste.TimeButtonStartPos) * Singleton<SpielfeldLogik>.Instance.GetMaxZeit()).ToString("0.00", CultureInfo.InvariantCulture);

        //der Punkt des Eises, an dem die Maus (mouse) das Element der GUI trifft
        static string Bildpunkt(Transform t)
            => Punkt(Singleton<TaktikKamera>.Instance.GetComponent<Camera>().ScreenToWorldPoint(Singleton<GUI_TouchSender>.Instance.GetComponent<Camera>().WorldToScreenPoint(t.position)));

        /// <summary>
        /// Only x and z, one decimal, invariant culture: (12.34, 0, -3.06) gives "12.3 -3.1".
        /// </summary>
        static string Punkt(Vector3 p) => p.x.ToString("0.0", CultureInfo.InvariantCulture) + " " + p.z.ToString("0.0", CultureInfo.InvariantCulture);

        //einfaches Objekt auf dem Eis: Icon im Container (traegt Tag und Trefferflaeche), drehbare mit Dreh-Griff
        static string Objekt(string name, bool drehbar)
        {
            // Name, tag and component all come from the same word. Typ maps Tor and TorTiny to
            // Goal and GoalTiny, and other names to the class of that name. Goals also get a
            // ZielOrt node in their Container.
            return name + "#" + name + "[" + Typ(name).Name + "]{Container[IconScaler]{"
                + name + "#" + name + "[S C B],Select[S C]" + (name.StartsWith("Tor") ? ",ZielOrt" : "") + "},"
                + (drehbar ? Griffe : "Delete#Delete[S B]{Tex[M]}") + "}";
        }

        //Werte der Zeitleisten aus dem Inspector: 10 breit um die Mitte, Knopf und Balken laufen von links nach rechts
        static GameObject Leiste(GameObject go, GameObject sekunde, bool slider, bool drill)
        {
            TimeLine leiste = go.GetComponent<TimeLine>();
            // Button and bar both run from -5 to 5 around the centre, and the bar scales up to 10
            // at its end.
            leiste.TimeButtonStartPos = leiste.TimeBarStartPos = -5;
            leiste.TimeButtonEndPos = leiste.TimeBarEndPos = 5;
            leiste.TimeBarEndScale = 10;
            leiste.activeSlider = slider;
            leiste.ForDrillOverVideo = drill;
            leiste.SekundenStrichPrefab = sekunde;
            go.GetComponent<BoxCollider>().size = new Vector3(10, slider ? 2 : 0, 1); //Wiedergabe: hoeher als ihr Knopf, der Strahl trifft die Leiste; Zeitleiste: unter ihrem Knopf und ihren Event-Icons
            return go;
        }

        static GameObject Prefab(string spec)
        {
            // Built without a parent, then passed to Runner.MakePrefab before being returned for
            // cloning.
            GameObject root = Node(null, spec);
            Runner.MakePrefab(root);
            return root;
        }

        static GameObject Add(string guiPath, Type component)
        {
            // The path is relative to GUI; the object is returned so that Build can go on setting
            // it up.
            GameObject go = gui.transform.Find(guiPath).gameObject;
            go.AddComponent(component);
            return go;
        }

        /// <summary>Builds the tree of spec under parent and returns the first node.</summary>
        static GameObject Node(Transform parent, string spec, bool guiTeile = false)
        {
            // The parse position starts at 0, and Nodes moves it past everything it reads.
            int i = 0;
            return Nodes(parent, spec, ref i, guiTeile);
        }

        static GameObject Nodes(Transform parent, string spec, ref int i, bool guiTeile)
        {
            GameObject first = null;
            // Reads sibling nodes until the parent's closing brace or the end of the spec, leaving
            // i on that brace for the caller to skip. For "A#T[S B]{C,D},E" this gives name A, tag
            // T, SpriteRenderer and BoxCollider, children C and D, then the sibling E; A is
            // returned.
            while (i < spec.Length && spec[i] != '}')
            {
                // The name runs to the next marker. Spaces around it are trimmed, while inner
                // ones, as in Sprite (1), are kept.
                GameObject go = new GameObject(Read(spec, ref i, "#[{,}").Trim());
                go.transform.SetParent(parent, false);
                first = first ?? go;
                // The generic GUI parts are added before any components listed in the spec.
                if (guiTeile)
                    foreach (Type t in new[] { typeof(SpriteRenderer), typeof(MeshRenderer), typeof(TextMesh), typeof(ColorSetter), typeof(BoxCollider), typeof(ButtonActivator) })
                        go.AddComponent(t);
                if (At(spec, i, '#'))
                {
                    i++;
                    // The tag runs to the next [, {, comma or }.
                    go.tag = Read(spec, ref i, "[{,}");
                }
                if (At(spec, i, '['))
                {
                    i++;
                    // The component list is separated by spaces, and each name goes through Typ;
                    // each TextMesh also gets a MeshRenderer.
                    foreach (string c in Read(spec, ref i, "]").Split(' '))
                    {
                        go.AddComponent(Typ(c));
                        if (c == "T")
                            go.AddComponent<MeshRenderer>();
                    }
                    // Skips the closing ].
                    i++;
                }
                if (At(spec, i, '{'))
                {
                    i++;
                    Nodes(go.transform, spec, ref i, guiTeile);
                    // Skips the closing } of the children.
                    i++;
                }
                // A comma separates the next sibling.
                if (At(spec, i, ','))
                    i++;
            }
            return first;
        }

        /// <summary>
        /// Checks the bounds, so reaching the end of the spec simply ends the parse.
        /// </summary>
        static bool At(string s, int i, char c) => i < s.Length && s[i] == c;

        static string Read(string s, ref int i, string stops)
        {
            // Returns the text up to the first stop character or the end; it is empty when i
            // already stands on a stop.
            int start = i;
            while (i < s.Length && stops.IndexOf(s[i]) < 0)
                i++;
            return s.Substring(start, i - start);
        }

        //Kuerzel der Engine-Teile, sonst ein Typ der Engine oder des Projekts
        static Type Typ(string name)
        {
            // Short codes for engine components, plus the two goal words used by Objekt.
            switch (name)
            {
                case "S": return typeof(SpriteRenderer);
                case "M": return typeof(MeshRenderer);
                case "K": return typeof(SkinnedMeshRenderer);
                case "L": return typeof(LineRenderer);
                case "B": return typeof(BoxCollider);
                case "C": return typeof(ColorSetter);
                case "T": return typeof(TextMesh);
                case "Tor": return typeof(Goal);
                case "TorTiny": return typeof(GoalTiny);
            }
            // Otherwise the name is looked up in the project assembly, then by simple name among
            // the engine's types, as with Camera or Animation. First throws when no engine type
            // matches.
            return typeof(SpielfeldLogik).Assembly.GetType(name) ?? typeof(GameObject).Assembly.GetTypes().First(t => t.Name == name);
        }
    }
}
