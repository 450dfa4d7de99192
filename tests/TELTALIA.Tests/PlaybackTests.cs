/*
 * Drives the board through its recording and playback tools frame by frame, then checks the data
 * model, scene transforms, cameras and saved files. Small helpers place players, record skating by
 * dragging, and build a shared pass-and-shot scene that several tests replay, retime or edit.
 * Every test except the video drill starts from a model handed to edit. The tests then switch
 * tools through CreatorGUI before acting. Timings are read back from the waypoint lists and puck
 * animations. Positions are compared with a tolerance through near or the Near comparer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TELTALIA.Utilities;
using UnityEngine;
using UnityEngine.Video;
using Xunit;

namespace TELTALIA.Tests
{
    /// <summary>Recording, playback, cameras, video drills and audio comments on the board that player/ builds.</summary>
    public class PlaybackTests : BoardTestBase
    {
        /// <summary>
        /// Puts a board point on the ice plane: the second argument becomes z and y stays 0,
        /// matching the x,z pairs that click takes.
        /// </summary>
        static Vector3 v(float x, float z) => new Vector3(x, 0, z);

        /// <summary>
        /// Expression-bodied, so the singleton is read again on every access rather than cached.
        /// </summary>
        RecordActionGUI actions => Singleton<RecordActionGUI>.Instance;
        PlayAnimationLogic play => Singleton<PlayAnimationLogic>.Instance;
        /// <summary>
        /// The tests rely on the index following the order in which players() placed the players,
        /// so 0 is the first player clicked.
        /// </summary>
        List<SpielerWegpunkt> path(int player) => dm.SpielerListe[player].SpielerWegpunkte;
        /// <summary>
        /// Single throws unless the model holds exactly one puck.
        /// </summary>
        List<PuckAnimation> puck => dm.PuckListe.Single().PuckAnimationen;

        /// <summary>
        /// Runs one frame per step; the tests treat 30 frames as one second of board time, as the
        /// pass check at 1 s shows.
        /// </summary>
        static void frames(int count)
        {
            for (int i = 0; i < count; i++)
                frame();
        }

        //the player is dragged along the points; the path is closed in the frame after the release
        void skate(params Vector3[] points)
        {
            drag(points);
            // Without this extra frame the path's closing event is not there yet, and checks on
            // the last waypoint would fail.
            frame();
        }

        //the players placed, a puck lying at the stick of the first if asked, then on to recording
        void players(bool puckAtFirst, params Vector3[] at)
        {
            edit(Spielfeld_DataModel.GetDetaultDatamodel());
            foreach (Vector3 p in at)
                click(p.x, p.z);
            // The puck is clicked 1.2 m along x from the first player, the spot where the playback
            // test later expects the puck to lie at the start.
            if (puckAtFirst)
            {
                _gui.Puck_Select();
                click(at[0].x + 1.2f, at[0].z);
            }
            // Ends in the recording tool, where callers select a player by clicking its spot
            // before any action.
            Singleton<CreatorGUI>.Instance.RecordAction_Select();
        }

        //A at (0,0) takes the puck lying at its stick, skates to (4,0) and passes to B at (10,5); B skates to (18,2) and shoots on the right goal
        void recordPassAndShot(bool shoot = true)
        {
            players(true, v(0, 0), v(10, 5));
            // Selects A so that the take-puck action and the following drag apply to it.
            click(0, 0);
            actions.TakePuck_Select();
            skate(v(0, 0), v(2, 0), v(4, 0));
            actions.Pass_Select();
            click(10, 5);
            // After the first click aims the pass at B, the repeated click selects B, whose path
            // the next drag then extends.
            click(10, 5);
            skate(v(10, 5), v(14, 3), v(18, 2));
            if (!shoot)
                return;
            actions.Shoot_Select();
            // The shot target; the pass-and-shot test expects the shot's last puck waypoint at
            // exactly this point.
            click(26.69f, 0);
        }

        [Fact]
        public void DraggingAPlayerRecordsItsSkatingPathAsWaypointsHalfAMetreApart()
        {
            players(false, v(-4, 0));
            click(-4, 0);
            skate(v(-4, 0), v(-1, 0), v(-1, 3.2f));

            // Drops the final END waypoint so that only the start and skating points are checked
            // for spacing.
            var skating = path(0).Take(path(0).Count - 1).ToList();
            // Worked numbers: the drag covers 3 m to the corner plus 3.2 m up, 6.2 m in all. Steps
            // of 0.5 m give START plus 12 SKATE points covering 6.0 m, with one point landing
            // exactly on the corner. END then sits at the release point, 0.2 m further.
            Assert.Equal(new[] { OnIceEventType.START }.Concat(Enumerable.Repeat(OnIceEventType.SKATE, 12)), skating.Select(w => w.SpielerEvent.OnIceEventType));
            Assert.All(skating.Zip(skating.Skip(1), (a, b) => Vector3.Distance(a.Position, b.Position)), d => Assert.Equal(0.5f, d, 3));
            Assert.Equal(OnIceEventType.ENDE, path(0).Last().SpielerEvent.OnIceEventType);
            near(-1, 3.2f, path(0).Last().Position.x, path(0).Last().Position.z);
            // Timing must rise strictly from each waypoint to the next, END included.
            Assert.True(path(0).Zip(path(0).Skip(1), (a, b) => b.Timing > a.Timing).All(later => later));
        }

        [Fact]
        public void PassAndShotAreRecordedAsPuckEvents()
        {
            recordPassAndShot();

            // The puck lies still, is passed, is shot, and lies still again once the shot is over.
            Assert.Equal(new[] { PuckAnimationType.STILL, PuckAnimationType.PASS, PuckAnimationType.SHOT, PuckAnimationType.STILL },
                puck.Select(a => a.PuckAnimationType).ToArray());
            SpielerWegpunkt pass = path(0).Last(), reception = path(1).Single(w => w.SpielerEvent.OnIceEventType == OnIceEventType.PUCK_AUFNAHME);
            Assert.Equal(OnIceEventType.PASS, pass.SpielerEvent.OnIceEventType);
            // Both ends of the pass animation are tied to player events by timing. The receiving
            // end also stores the index of B's reception waypoint.
            Assert.Equal(pass.Timing, puck[1].Wegpunkte[0].Timing);
            Assert.Equal(reception.Timing, puck[1].Wegpunkte[1].Timing);
            Assert.Equal(reception.Index, puck[1].Wegpunkte[1].SpielerWegpunktIndex);
            Assert.Equal(OnIceEventType.SCHUSS_GEZOGEN, path(1).Last().SpielerEvent.OnIceEventType);
            near(26.69f, 0, puck[2].Wegpunkte[1].Position.x, puck[2].Wegpunkte[1].Position.z);
            // The shot leaves when B's last event, the drawn shot, happens.
            Assert.Equal(path(1).Last().Timing, puck[2].Wegpunkte[0].Timing);
        }

        [Fact]
        public void EventIconOptionsChangeTheShotTypeAndRemoveTheLastPath()
        {
            recordPassAndShot();
            click(18, 2); //the shooter selected again: its last event icon opens
            Option[] options = timingLine.GetComponentsInChildren<Option>();
            // Four shot types plus removal, read from each option's Type label in display order.
            Assert.Equal(new[] { "WRIST", "SNAP", "SLAP", "BACK", "REMOVE" }, options.Select(o => o.transform.Find("Type").GetComponent<TextMesh>().text));
            timingLine.GetComponentInChildren<EventIconDetails>().NaviLeft_Select(); //the arrows open the previous event, then the next
            Assert.Same(timingLine.GetEventIconScript(timingLine.AnzahlEventIcons() - 2).transform, timingLine.GetComponentInChildren<EventIconDetails>().transform.parent);
            timingLine.GetComponentInChildren<EventIconDetails>().NaviRight_Select();
            // Array equality compares the components by reference, so navigating back must show
            // the very same option objects again.
            Assert.Equal(options, timingLine.GetComponentsInChildren<Option>());

            // Option_Down on the third option picks SLAP, which rewrites B's last event in place.
            options[2].Option_Down();
            Assert.Equal(OnIceEventType.SCHUSS_SLAP, path(1).Last().SpielerEvent.OnIceEventType);
            options[4].Option_Select();

            Assert.Equal(OnIceEventType.PUCK_AUFNAHME, path(1).Last().SpielerEvent.OnIceEventType);
            Assert.Equal(PuckAnimationType.PASS, puck.Last().PuckAnimationType);
            // With the shot path removed, B stands again at its reception point.
            near(10, 5, rink.GetSpieler(1).position.x, rink.GetSpieler(1).position.z);
        }

        [Fact]
        public void PlaybackPutsPlayersAndPuckOnTheirRecordedPathsAndTheTimelineJumps()
        {
            // Without the shot, the puck's last move is the pass, so before playback it rests at
            // B's stick.
            recordPassAndShot(false);
            Transform b = rink.GetSpieler(1), puckOnIce = rink.GetPuck(0);
            Singleton<CreatorGUI>.Instance.PlayAnimation_Select();
            near(1.2f, 0, puckOnIce.position.x, puckOnIce.position.z); //from B's stick back to where it lay
            near(10, 5, b.position.x, b.position.z);

            play.PlayButton_Select();
            frames(30);
            PuckWegpunkt from = puck[1].Wegpunkte[0], to = puck[1].Wegpunkte[1]; //the pass is under way at 1 s
            // Lerp by the elapsed share of the pass flight at 1 s. For example, a pass leaving at
            // 0.8 s and arriving at 1.3 s gives (1 - 0.8) / 0.5 = 0.4 of the way.
            Vector3 flying = Vector3.Lerp(from.Position, to.Position, (1f - from.Timing) / (to.Timing - from.Timing));
            near(flying.x, flying.z, puckOnIce.position.x, puckOnIce.position.z);
            // A has already reached the end of its skate before passing.
            near(4, 0, rink.GetSpieler(0).position.x, rink.GetSpieler(0).position.z);

            // Five waypoints before B's end, B already carries the puck, as the stick check below
            // relies on.
            SpielerWegpunkt waypoint = path(1)[path(1).Count - 5];
            // The slider takes a fraction of the board's maximum time, so the waypoint's seconds
            // are divided by GetMaxZeit.
            play.Touched_Slider(waypoint.Timing / rink.GetMaxZeit());
            frame();
            Assert.Equal(PlayAnimationState.PAUSE, play.GetPlayAnimationState());
            near(waypoint.Position.x, waypoint.Position.z, b.position.x, b.position.z);
            // While B holds the puck, the puck is parented to B's stick position.
            Assert.Equal(b.Find("Container/Body/KellenPosition"), puckOnIce.parent);

            play.PlayButton_Select();
            // 60 more frames carry playback past the end of the recording.
            frames(60);
            Assert.Equal(PlayAnimationState.END, play.GetPlayAnimationState());
            near(18, 2, b.position.x, b.position.z);
            play.PlayButton_Select();
            // Pressing play at the end restarts from the beginning, so the puck is back where it
            // first lay.
            near(1.2f, 0, puckOnIce.position.x, puckOnIce.position.z);
        }

        [Fact]
        public void CamerasSwitchBetweenTacticTribuneAndAPlayersViews()
        {
            players(false, v(3, 4));
            Singleton<CreatorGUI>.Instance.PlayAnimation_Select();
            var views = Singleton<PlayAnimationGUI>.Instance;
            Camera tribune = Singleton<TribuneKamera>.Instance.GetComponent<Camera>();
            Camera eyes = rink.GetSpieler(0).Find("Container/Blick/Camera").GetComponent<Camera>();
            Camera behind = rink.GetSpieler(0).Find("Container/Blick/AussenCamera").GetComponent<Camera>();
            // Returns every enabled camera among the four, so each check demands exactly one
            // active view.
            Func<Camera[]> on = () => new[] { _cam, tribune, eyes, behind }.Where(c => c.enabled).ToArray();
            // When playback opens, only the tactic camera _cam is on.
            Assert.Equal(new[] { _cam }, on());

            views.Perspective_Tribune_Select();
            Assert.Equal(new[] { tribune }, on());
            views.Perspective_1st_Select(); //then the player is picked in the tribune view
            click(3, 4, tribune);
            Assert.Equal(new[] { eyes }, on());
            views.Perspective_3rd_Select();
            Assert.Equal(new[] { behind }, on());
            views.Perspective_Tactic_Select();
            Assert.Equal(new[] { _cam }, on());
        }

        [Fact]
        public void VideoDrillShowsItsOverlaysAtTheirTimesAndKeepsThem()
        {
            var video = Path.Combine(Folder, "playback-test-video.mp4");
            File.WriteAllBytes(video, Mp4(640, 360, 120, 30));
            var model = Spielfeld_DataModel.GetDefaultDataModel_ForVideo();
            // The line is timed from 1 s to 2 s. The flag marks its end time as set by hand, as
            // dragging an end icon does in the last test.
            model.AddNewLinie(new StraightLine_DataModel(model.NaechsteLineID, 2, 2, false, -5, 0, 5, 0, false, true) { StartTiming = 1, EndTiming = 2, EndTimingHasBeenEdited = true });
            // The text is expected to stay visible at every check below.
            model.AddNewDrawText(new DrawText_DataModel(model.NaechsteTextID, 3, 1, false, "Go", 0, 8, 0, false));
            Spielfeld_DataModel back = null;
            // The callback ignores its argument and stores the model the controller holds when the
            // editor is left; the asserts after Close_Select read it.
            _control.EditExistingVideo(model, s => back = _control.GetSpielfeld_DataModel(), video, null);
            Renderer line = rink.GetDrawLine(0).Find("Form").GetComponent<Renderer>(), text = rink.GetDrawText(0).Find("Form").GetComponent<Renderer>();

            frames(3 + 15); //loads, then plays by itself
            Assert.Equal(PlayVideoState.PLAY, Singleton<PlayVideoLogic>.Instance.GetPlayVideoState());
            // About 0.5 s into the video, the line, timed from 1 s, is still hidden.
            Assert.Equal(new[] { false, true }, new[] { line.enabled, text.enabled });
            frames(30);
            Assert.Equal(new[] { true, true }, new[] { line.enabled, text.enabled });
            // After 30 more frames, the video's own clock must be near 1.5 s, inside the line's 1
            // to 2 s window.
            Assert.InRange(Singleton<VideoCreatorPlayer>.Instance.GetComponent<VideoPlayer>().time, 1.4, 1.6);
            frames(30);
            // Around 2.5 s the line is past its end time and hidden again.
            Assert.Equal(new[] { false, true }, new[] { line.enabled, text.enabled });
            Singleton<CreatorGUI>.Instance.Close_Select();

            var kept = back.LinieListe.Single();
            Assert.Equal(new[] { 1f, 2f }, new[] { kept.StartTiming, kept.EndTiming });
            Assert.Equal("Go", back.TextListe.Single().Text);

            back = null; //closed from the overlay creator's tab, it leaves as well
            Singleton<CreatorGUI>.Instance.VideoObjects_Select();
            Singleton<CreatorGUI>.Instance.Close_Select();
            Assert.NotNull(back);
        }

        [Fact]
        public void AudioCommentRecordedAlongThePlaybackIsSavedAsAnMp3ThatDecodes()
        {
            players(false, v(0, 0));
            click(0, 0);
            skate(v(0, 0), v(5, 0));
            Singleton<CreatorGUI>.Instance.PlayAnimation_Select();
            // With the microphone turned on before play, the comment records along the playback.
            Singleton<PlayAnimationGUI>.Instance.MicOn_Select();
            play.PlayButton_Select();
            frames(40); //to the end, where the recording stops
            AudioClip comment = _control.GetAudioCommentClip();
            var file = Path.Combine(Folder, "playback-test-comment.mp3");

            // Round trip through an MP3 file on disk; channels and sample rate must survive
            // unchanged.
            Mp3Utility.SaveAudioClip(comment, file);
            AudioClip decoded = AudioUtilities.LoadAudioClipFromFile(file);

            // The comment spans the short playback, so the clip must last between 0.3 s and 1 s.
            Assert.InRange(comment.length, 0.3f, 1f);
            Assert.Equal(new[] { comment.channels, comment.frequency }, new[] { decoded.channels, decoded.frequency });
            Assert.InRange(decoded.length, comment.length, comment.length + 0.1f); //plus the encoder's delay and padding
        }

        [Fact]
        public void TimingFollowsTheSpeedSettingAndSoDoesPlayback()
        {
            players(false, v(0, -5), v(0, 0), v(0, 5));
            // Each player gets its own speed setting, chosen after selecting it and before its
            // drag.
            Action[] speeds = { actions.Skate_Speed10_Select, actions.Skate_Speed14_Select, actions.Skate_Speed20_Select };
            for (int i = 0; i < 3; i++)
            {
                click(0, 5 * i - 5);
                speeds[i]();
                skate(v(0, 5 * i - 5), v(5.2f, 5 * i - 5));
            }
            // km/h turned into m/s by dividing by 3.6; for example, 10 km/h is about 2.78 m/s.
            float[] metresPerSecond = { 10 / 3.6f, 14 / 3.6f, 20 / 3.6f };
            // Each path is 5.2 m, so its end time is 5.2 divided by the speed: about 1.87 s at 10
            // km/h, 1.34 s at 14 km/h and 0.94 s at 20 km/h.
            Assert.Equal(metresPerSecond.Select(s => 5.2f / s), dm.SpielerListe.Select(s => s.GetLetzterWegpunkt().Timing), new Near(0.001f));

            Singleton<CreatorGUI>.Instance.PlayAnimation_Select();
            play.PlayButton_Select();
            frames(15);
            // After 15 frames, half a second, each player has covered speed × 0.5 m from x = 0,
            // e.g. about 1.39 m at 10 km/h.
            Assert.Equal(metresPerSecond.Select(s => s * 0.5f), Enumerable.Range(0, 3).Select(i => rink.GetSpieler((short)i).position.x), new Near(0.01f));
        }

        [Fact]
        public void APassIsTakenOnlyAfterTheReceiversLastEvent()
        {
            players(true, v(0, 0), v(0, 8));
            click(0, 8);
            skate(v(0, 8), v(6, 8));
            actions.Time_Select(); //B's timing point at about 1.1 s
            click(0, 0);
            actions.TakePuck_Select();

            actions.Pass_Select();
            // A has no path yet, so its only event lies before B's timing point and the pass is
            // refused. The puck keeps a single animation and B's path still ends at the timing
            // point.
            click(6, 8);
            Assert.Single(puck);
            Assert.Equal(OnIceEventType.TIMING_PUNKT, path(1).Last().SpielerEvent.OnIceEventType);

            // A's path now ends after B's last event, so the next pass is accepted.
            skate(v(0, 0), v(7, 0));
            actions.Pass_Select();
            click(6, 8);
            Assert.Equal(PuckAnimationType.PASS, puck.Last().PuckAnimationType);
            // The reception is appended after B's timing point, strictly later in time.
            Assert.True(path(1).Last().Timing > path(1)[path(1).Count - 2].Timing);
            Assert.Equal(OnIceEventType.PUCK_AUFNAHME, path(1).Last().SpielerEvent.OnIceEventType);
        }

        TimingLine timingLine => Singleton<RecordActionLogic>.Instance.transform.Find("NORMAL/DRILL/RECORD_ACTION/TIMINGBAR/TimingLine").GetComponent<TimingLine>();

        //the event icon pressed, dragged along the timing line to the time (through the GUI camera) and let go
        void slide(int icon, float to)
        {
            Camera gui = GameObject.Find("Kameras").transform.Find("CreatorGUICamCustom").GetComponent<Camera>();
            EventIcon e = timingLine.GetEventIconScript(icon);
            // The timing line spans local x from -5 to 5 for times 0 to the maximum. For example,
            // with a 10 s maximum, 2.5 s maps to local x -2.5.
            Vector3 target = timingLine.transform.TransformPoint(new Vector3(Mathf.Lerp(-5, 5, to / rink.GetMaxZeit()), 0, 0));
            mouse(new Vector3(e.transform.position.x, 0, 0), false, gui);
            // The icon is grabbed directly between the first hover and the held moves that drag
            // it.
            e.EventIcon_Down();
            mouse(new Vector3(e.transform.position.x, 0, 0), true, gui);
            mouse(new Vector3(target.x, 0, 0), true, gui);
            mouse(new Vector3(target.x, 0, 0), false, gui);
        }

        [Fact]
        public void DraggingAnEventIconRetimesThePathUpToTheNextEventAndPlaybackFollows()
        {
            players(false, v(0, 0));
            click(0, 0);
            skate(v(0, 0), v(4, 0));
            actions.Time_Select();
            skate(v(4, 0), v(4, 4));
            SpielerWegpunkt timing = path(0).Single(w => w.SpielerEvent.OnIceEventType == OnIceEventType.TIMING_PUNKT), end = path(0).Last();
            float endTime = end.Timing, before = timing.Timing;

            slide(1, endTime + 1); //not past the next event
            // The drag is clamped to 0.1 s before the next event, the path's end.
            Assert.Equal(endTime - 0.1f, timing.Timing, 3);
            actions.RA_Undo_Select();
            // Undo must bring back the timing from before the drag; the waypoints are looked up
            // again before the second drag.
            Assert.Equal(before, path(0).Single(w => w.SpielerEvent.OnIceEventType == OnIceEventType.TIMING_PUNKT).Timing, 3);
            timing = path(0).Single(w => w.SpielerEvent.OnIceEventType == OnIceEventType.TIMING_PUNKT);
            end = path(0).Last();
            slide(1, endTime - 0.3f);

            Assert.Equal(endTime - 0.3f, timing.Timing, 2);
            Assert.Equal(endTime, end.Timing);
            // Only the stretch before the timing point is retimed. (2,0), halfway to (4,0), lands
            // at half the new time, while the end keeps its time.
            Assert.Equal((endTime - 0.3f) / 2, path(0).Single(w => w.Position == v(2, 0)).Timing, 2);
            Singleton<CreatorGUI>.Instance.PlayAnimation_Select();
            // A quarter of the timing point's new time puts the player a quarter of the way to
            // (4,0), at x = 1.
            play.Touched_Slider((endTime - 0.3f) / 4 / rink.GetMaxZeit());
            frame();
            near(1, 0, rink.GetSpieler(0).position.x, rink.GetSpieler(0).position.z);
        }

        [Fact]
        public void TheTimingCheckButtonDraggedAlongTheTimingLineShowsThePlayersAtThatTimeUntilLetGo()
        {
            players(false, v(0, 0));
            click(0, 0);
            skate(v(0, 0), v(4, 0));
            Camera gui = GameObject.Find("Kameras").transform.Find("CreatorGUICamCustom").GetComponent<Camera>();
            Transform button = timingLine.transform.Find("TimePassedButton");
            // The line's centre at the button's own local z, so the drag stays on the button's
            // track.
            Vector3 middle = timingLine.transform.TransformPoint(new Vector3(0, 0, button.localPosition.z));

            mouse(button.position, true, gui);
            mouse(middle, true, gui);
            Assert.Equal(TimingCheckState.ACTIVE, button.GetComponent<TimingCheckLogic>().GetStatus());
            Assert.InRange(rink.GetSpieler(0).position.x, 1, 3.5f); //on its way at half the time
            mouse(middle, false, gui);
            // On release the player returns to its recorded end at (4,0).
            near(4, 0, rink.GetSpieler(0).position.x, rink.GetSpieler(0).position.z);
        }

        [Fact]
        public void AMovedPassTakesThePuckAlongButStaysBeforeItsReception()
        {
            recordPassAndShot(false);
            // Selects A by its pass spot so that its pass icon, icon 2, can be dragged.
            click(4, 0);
            SpielerWegpunkt pass = path(0).Last(), reception = path(1).Single(w => w.SpielerEvent.OnIceEventType == OnIceEventType.PUCK_AUFNAHME);

            // Dragged past the reception, the pass stops 0.1 s short of it, and the puck's pass
            // start moves along with it.
            slide(2, reception.Timing + 1);
            Assert.Equal(reception.Timing - 0.1f, pass.Timing, 3);
            Assert.Equal(pass.Timing, puck[1].Wegpunkte[0].Timing);
        }

        [Fact]
        public void DraggingAShapesEndIconEndsItsVisibilityThere()
        {
            var model = Spielfeld_DataModel.GetDetaultDatamodel();
            model.AddNewLinie(new StraightLine_DataModel(model.NaechsteLineID, 2, 2, false, -5, 0, 5, 0, false, true));
            edit(model);
            Singleton<CreatorGUI>.Instance.RecordAction_Select();
            click(3, 0); //beside its centre handle

            // Icon 1 is the line's end icon here; dropping it at 0.5 s sets the line's end timing.
            slide(1, 0.5f);
            StraightLine_DataModel line = dm.LinieListe.Single();
            Assert.True(line.EndTimingHasBeenEdited);
            Assert.Equal(0.5f, line.EndTiming, 2);
            Singleton<CreatorGUI>.Instance.PlayAnimation_Select();
            Renderer form = rink.GetDrawLine(0).Find("Form").GetComponent<Renderer>();
            // Samples visibility just before and just after 0.5 s, advancing a frame after each
            // slider touch before reading.
            bool[] seen = new[] { 0.4f, 0.6f }.Select(t => { play.Touched_Slider(t / rink.GetMaxZeit()); frame(); return form.enabled; }).ToArray();
            Assert.Equal(new[] { true, false }, seen);
        }

        /// <summary>
        /// Float comparer with an absolute tolerance, used by Assert.Equal on sequences.
        /// </summary>
        class Near : IEqualityComparer<float>
        {
            readonly float _tolerance;
            public Near(float tolerance) { _tolerance = tolerance; }
            public bool Equals(float a, float b) => Math.Abs(a - b) <= _tolerance;
            /// <summary>
            /// A constant hash sends every value to one bucket, so hashed lookups fall back to
            /// Equals. A tolerance-based equality admits no finer hash that stays consistent with
            /// it.
            /// </summary>
            public int GetHashCode(float f) => 0;
        }
    }
}
