using System.IO;
using System.Linq;
using GALLANIX.Localization;
using TELTALIA.DataAccess;
using UnityEngine;
using UnityEngine.PlayerLoop;
using Xunit;

namespace TELTALIA.Tests
{
    /// <summary>The creator board that player/ builds, and mouse input on the ice through the tactic camera.</summary>
    public abstract class BoardTestBase : TestEnvironment
    {
        protected readonly CreatorControl _control;
        protected readonly Camera _cam;
        protected readonly ObjectCreatorGUI _gui;

        protected BoardTestBase()
        {
            Input.SetMouseButton(0, false);
            // The button is released before the board is built, so the first frame sees no press.
            _control = UnityPlayer.CreatorBoard.Build(false).GetComponent<CreatorControl>();
            frame();
            _control.UpdateTranslation(new Localizator("Localization/KeyTranslations", "Localization/TextTranslations", "****"));
            _cam = Singleton<TaktikKamera>.Instance.GetComponent<Camera>();
            _gui = Singleton<ObjectCreatorGUI>.Instance;
        }

        protected Spielfeld_DataModel dm => _control.GetSpielfeld_DataModel();
        protected SpielfeldLogik rink => Singleton<SpielfeldLogik>.Instance;

        /// <summary>
        /// Every frame advances 1/30 s, as at 30 frames per second.
        /// </summary>
        protected static void frame() => Runner.Frame(1f / 30f);

        /// <summary>
        /// The world point becomes a screen position through the tactic camera unless another
        /// camera is given. One frame then runs so the board reads the new position and button
        /// state.
        /// </summary>
        protected void mouse(Vector3 world, bool pressed, Camera cam = null)
        {
            Input.mousePosition = (cam ?? _cam).WorldToScreenPoint(world);
            Input.SetMouseButton(0, pressed);
            frame();
        }

        /// <summary>
        /// A press and a release take a frame each, so the board sees a button going down and then
        /// up on the ice plane (y = 0).
        /// </summary>
        protected void click(float x, float z, Camera cam = null)
        {
            mouse(new Vector3(x, 0, z), true, cam);
            mouse(new Vector3(x, 0, z), false, cam);
        }

        /// <summary>Press on the first point, move through the others, release on the last.</summary>
        protected void drag(params Vector3[] points)
        {
            mouse(points[0], true);
            foreach (Vector3 point in points)
                mouse(point, true);
            mouse(points[points.Length - 1], false);
        }

        /// <summary>
        /// One frame runs after the model is opened, before any input.
        /// </summary>
        protected void edit(Spielfeld_DataModel model)
        {
            _control.EditExistingScene(model, s => { }, null);
            frame();
        }

        /// <summary>
        /// Each axis may differ by 0.01 at most; for x = 5 that accepts 4.99 to 5.01.
        /// </summary>
        protected static void near(float x, float z, float actualX, float actualZ)
        {
            Assert.InRange(actualX, x - 0.01f, x + 0.01f);
            Assert.InRange(actualZ, z - 0.01f, z + 0.01f);
        }
    }

    /// <summary>The tactics board (creator) on the objects that player/ builds, driven by mouse input.</summary>
    public class BoardTests : BoardTestBase
    {
        ObjectCreatorState state => Singleton<ObjectCreatorLogic>.Instance.GetObjectCreatorStatus();

        [Fact]
        public void PresenterOpensADrillAndGivesItBackOnExit()
        {
            // The default model brings two goals; the test adds one cone.
            var model = Spielfeld_DataModel.GetDetaultDatamodel();
            model.AddNewCone(new Cone_DataModel(model.NaechsteConeID, 4, -6));
            var app = Compose();
            var mainPanel = AddGui(app);
            var presenter = app.Resolve<ICreatorPresenter>();
            Spielfeld_DataModel returned = null;
            byte[] preview = null;

            // The callback stores the model and the JPEG preview when editing ends.
            presenter.Edit(model, null, (m, jpg, clip) => { returned = m; preview = jpg; });
            frame();
            Assert.Equal(Noesis.Visibility.Hidden, mainPanel.Content.Visibility);
            Assert.NotNull(rink.GetCone(0));
            // With no tool chosen, a click places a player, which is read back at its first
            // waypoint below.
            click(-3, 5);
            Singleton<CreatorGUI>.Instance.Close_Select();
            Singleton<CreatorGUI>.Instance.Done_Select();
            // The callback gets up to three frames to arrive; if it is still missing then, the
            // checks below fail.
            for (int i = 0; i < 3 && returned == null; i++)
                frame();

            Assert.NotEmpty(preview);
            var path = Path.Combine(Folder, "board-test-drill.xml");
            // The returned model must survive a write and read of the drill file.
            new SpielfeldModelSerializer().Serialize(path, returned);
            var read = new SpielfeldModelSerializer().Deserialize(path);
            Assert.Equal(2, read.GoalListe.Count);
            near(4, -6, read.ConeListe.Single().StartX, read.ConeListe.Single().StartZ);
            near(-3, 5, read.SpielerListe.Single().SpielerWegpunkte[0].Position.x, read.SpielerListe.Single().SpielerWegpunkte[0].Position.z);
            Assert.Equal(Noesis.Visibility.Visible, mainPanel.Content.Visibility);
        }

        [Fact]
        public void ObjectsArePlacedWhereTheIceIsClicked()
        {
            // With no tool chosen, the first click places a player.
            edit(new Spielfeld_DataModel());
            click(5, 3);
            _gui.Puck_Select();
            click(-5, 2);
            _gui.Goal_Select();
            click(10, -5);
            _gui.Other_Select();
            click(0, 10);
            _gui.Drawing_Select();
            drag(new Vector3(2, 0, -8), new Vector3(8, 0, -8));
            _gui.Drawing_SubSelect_Text_Select();
            // The text is typed for exactly one frame and then cleared, so it is not entered again
            // on later frames.
            Input.inputString = "Go";
            frame();
            Input.inputString = "";
            // This click places the typed text.
            click(-10, -10);

            near(5, 3, dm.SpielerListe.Single().SpielerWegpunkte[0].Position.x, dm.SpielerListe.Single().SpielerWegpunkte[0].Position.z);
            near(-5, 2, dm.PuckListe.Single().StartX, dm.PuckListe.Single().StartZ);
            near(10, -5, dm.GoalListe.Single().StartX, dm.GoalListe.Single().StartZ);
            near(0, 10, dm.ConeListe.Single().StartX, dm.ConeListe.Single().StartZ);
            var line = dm.LinieListe.Single();
            near(2, -8, line.StartX, line.StartZ);
            near(8, -8, line.EndX, line.EndZ);
            Assert.Equal("Go", dm.TextListe.Single().Text);
            near(-10, -10, dm.TextListe.Single().StartX, dm.TextListe.Single().StartZ);
        }

        [Fact]
        public void SelectedObjectsMoveRotateAndAreDeleted()
        {
            edit(Spielfeld_DataModel.GetDetaultDatamodel());
            click(5, 3);
            _gui.Other_Select();
            // This click places the cone.
            click(0, 10);

            // A click on an existing cone selects it instead of placing another.
            click(0, 10);
            Assert.Equal(ObjectCreatorState.OTHER_SELECTED, state);
            drag(new Vector3(0, 0, 10), new Vector3(3, 0, 12));
            near(3, 12, dm.ConeListe[0].StartX, dm.ConeListe[0].StartZ);

            // This selects the second goal of the default model, the one rotated below.
            click(26.69f, 0);
            Assert.Equal(ObjectCreatorState.GOAL_SELECTED, state);
            drag(rink.GetGoal(1).Find("Rotator/Hook").position, new Vector3(26.69f, 0, 6));
            // The rotation is compared to one decimal place.
            Assert.Equal(180f, dm.GoalListe[1].Rotation, 1);

            click(5, 3);
            Assert.Equal(ObjectCreatorState.PLAYER_SELECTED, state);
            Vector3 delete = rink.GetSpieler(0).Find("Delete").position;
            // A press and release on the player's delete handle removes it.
            mouse(delete, true);
            mouse(delete, false);
            Assert.Empty(dm.SpielerListe);
        }

        [Fact]
        public void UndoRestoresTheStepBeforeAndClearKeepsTheGoals()
        {
            edit(Spielfeld_DataModel.GetDetaultDatamodel());
            click(5, 3);
            click(-5, 3);
            // Clearing removes the players and keeps both goals.
            _gui.ClearField_Select();
            Assert.Empty(dm.SpielerListe);
            Assert.Equal(2, dm.GoalListe.Count);

            // The first undo brings back both players; the second goes back to the step after the
            // first click.
            _gui.OC_Undo_Select();
            Assert.Equal(2, dm.SpielerListe.Count);
            _gui.OC_Undo_Select();
            Assert.Single(dm.SpielerListe);
            near(5, 3, dm.SpielerListe[0].SpielerWegpunkte[0].Position.x, dm.SpielerListe[0].SpielerWegpunkte[0].Position.z);
        }

        [Fact]
        public void UndoGoesBackAtMostFourteenSteps()
        {
            edit(new Spielfeld_DataModel());
            _gui.Other_Select();
            // 20 cones are placed at x = -19, -17, ..., 19, one undo step each.
            for (int i = 0; i < 20; i++)
                click(-19 + 2 * i, 0);
            // Undo is repeated until no recordings are left.
            while (rink.GetAufnahmen().HatAufnahmen())
                _gui.OC_Undo_Select();

            // 20 placed minus 14 undone leaves 6.
            Assert.Equal(6, dm.ConeListe.Count);
        }

        [Fact]
        public void PresetPutsBothTeamsAndThePuckOnTheClickedFaceOffDot()
        {
            edit(Spielfeld_DataModel.GetDetaultDatamodel());
            click(3, 3);
            _gui.Presets_Select();
            _gui.Presets_Pow_5on4_Select();
            // A click at (-18, 6) must put the puck at (-20, 8), not where the mouse was.
            click(-18, 6);

            near(-20, 8, dm.PuckListe.Single().StartX, dm.PuckListe.Single().StartZ);
            Assert.Equal(6, dm.SpielerListe.Count(s => s.Block == 1));
            Assert.Equal(5, dm.SpielerListe.Count(s => s.Block == 4));
            Assert.Equal(2, dm.SpielerListe.Count(s => s.SpielerPosition == SpielerPosition.TORHUETER));
            Assert.Equal(2, dm.GoalListe.Count);
        }

        [Fact]
        public void SerializerReadsBackEveryObjectAndTheNextIds()
        {
            var model = Spielfeld_DataModel.GetDetaultDatamodel();
            model.AddNewGoalTiny(new GoalTiny_DataModel(model.NaechsteGoalTinyID, 1, 2, 90));
            model.AddNewSquare(new Square_DataModel(model.NaechsteSquareID, 2, 3, true, 0, 0, 2, 0, 2, 2, 0, 2));
            model.AddNewCircle(new Circle_DataModel(model.NaechsteCircleID, 2, 4, false, -1, 5, 0, 6, 1, 5, 0, 4));
            // The text holds <, & and >, which must come back unchanged from the XML file.
            model.AddNewDrawText(new DrawText_DataModel(model.NaechsteTextID, 3, 1, false, "Tor! <Sieg & Punkte>", 7, 8, 45, true));
            model.AddNewLinie(new StraightLine_DataModel(model.NaechsteLineID, 2, 2, false, 1, 1, 9, 9, false, true));
            var spieler = new Spieler_DataModel(model.NaechsteSpielerID, 2, SpeedSetting.MEDIUM, true, SpielerPosition.VERTEIDIGUNG, 7);
            spieler.SpielerWegpunkte.Add(new SpielerWegpunkt(0, new Vector3(3, 0, -4), 90, true, 0, new SpielerEvent(OnIceEventType.START, -1, 0, -1, -1)));
            model.AddNewPlayer(spieler);
            var path = Path.Combine(Folder, "board-test-roundtrip.xml");

            new SpielfeldModelSerializer().Serialize(path, model);
            var read = new SpielfeldModelSerializer().Deserialize(path);

            // Each next ID equals the number of objects of that type. The default model's two
            // goals give 2, and one added object of each other type gives 1.
            Assert.Equal(new short[] { 2, 1, 1, 1, 1, 1, 1 },
                new[] { read.NaechsteGoalID, read.NaechsteGoalTinyID, read.NaechsteSquareID, read.NaechsteCircleID, read.NaechsteTextID, read.NaechsteLineID, read.NaechsteSpielerID });
            Assert.Equal(new Vector2(2, 2), read.SquareListe.Single().Corners[2]);
            Assert.Equal(new Vector2(0, 6), read.CircleListe.Single().Edges[1]);
            Assert.Equal("Tor! <Sieg & Punkte>", read.TextListe.Single().Text);
            Assert.True(read.LinieListe.Single().EndArrow);
            Assert.Equal(90f, read.GoalTinyListe.Single().Rotation);
            var wegpunkt = read.SpielerListe.Single().SpielerWegpunkte.Single();
            Assert.Equal(new Vector3(3, 0, -4), wegpunkt.Position);
            Assert.Equal(OnIceEventType.START, wegpunkt.SpielerEvent.OnIceEventType);
            Assert.Equal(SpeedSetting.MEDIUM, read.SpielerListe[0].DefaultSpeedSetting);
        }
    }
}
