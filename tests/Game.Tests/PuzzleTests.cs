/*
 * Plays through the game's puzzles in hosted scenes: the study globe, the carpet's knots, the
 * corridor clock, the vases of the corridor of eternity, the doll in the bedroom, the case table,
 * the mirror world well and its levers, the switch of MirrorWorld09 and the boss of CellarE. Each
 * test loads a room with LoadRoom, whose setup lambda fills in objects and components the room's
 * fields need. It then acts as the player would: giving and selecting items, using objects, and
 * running engine time between moves. Helpers group the setup and moves for the knots, the clock,
 * the vases and the well. Results are read from room fields, the inventory, persistent memory and
 * the game mode, and most tests end with NoExceptions.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
    public class PuzzleTests : SceneTest {
        /// <summary>The carpet's knots: a column of knots for each count given (the rows it has), on a grid under the
        /// puzzle's view, each with a small collider on the usable layer so a click picks it.</summary>
        static void Knots(KnotPuzzle puzzle, Transform view, params int[] rows) {
            // Always builds nine columns; a column past the counts given gets an empty array. Knot
            // (r, c) stands at x = 10 + 0.5c, y = 7.1, z = 10 − 0.5r, so row 2 of column 3 is at
            // (11.5, 7.1, 9) and is named "Knot23", with the row before the column. The view is
            // put at (12, 11, 8) and turned 90° about x, so it looks straight down on the grid.
            var columns = new GameObject[9][];
            for (int c = 0; c < 9; c++) {
                columns[c] = new GameObject[c < rows.Length ? rows[c] : 0];
                for (int r = 0; r < columns[c].Length; r++) {
                    columns[c][r] = new GameObject("Knot" + r + c) { layer = LayerHelper.UsableLayer };
                    columns[c][r].AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                    columns[c][r].transform.position = new Vector3(10f + c * 0.5f, 7.1f, 10f - r * 0.5f);
                }
            }
            // The nine columns are handed to the puzzle's own fields, in order.
            puzzle.column0Knots = columns[0]; puzzle.column1Knots = columns[1]; puzzle.column2Knots = columns[2];
            puzzle.column3Knots = columns[3]; puzzle.column4Knots = columns[4]; puzzle.column5Knots = columns[5];
            puzzle.column6Knots = columns[6]; puzzle.column7Knots = columns[7]; puzzle.column8Knots = columns[8];
            view.position = new Vector3(12f, 11f, 8f);
            view.rotation = Quaternion.Euler(90f, 0f, 0f);
        }

        /// <summary>
        /// Takes the row before the column but indexes the column first; a row past that column's
        /// count throws.
        /// </summary>
        static GameObject Knot(KnotPuzzle p, int row, int column) => new[] { p.column0Knots, p.column1Knots, p.column2Knots,
            p.column3Knots, p.column4Knots, p.column5Knots, p.column6Knots, p.column7Knots, p.column8Knots }[column][row];

        /// <summary>A tied knot stands up at enabledKnotObjectY.</summary>
        static bool Tied(KnotPuzzle p, int row, int column) => Knot(p, row, column).transform.position.y > 7.15f;

        /// <summary>A click on a knot, and the time the knots take to turn.</summary>
        static void Pull(KnotPuzzle p, int row, int column) {
            Click(Knot(p, row, column));
            // Tied reads positions, so a check right after the click could see a knot still
            // moving; the wait comes first. Tied's 7.15 lies just above the 7.1 the knots are
            // built at.
            Engine.RunSeconds(2.5f);
        }

        [Fact]
        public void TheGlobeTurnedUntilItsMarkIsNearGivesTheDetectivesDiary() {
            // Pad input for the OK and Use presses below.
            Rewired.Player pad = UsePad();
            // Earth, mark and view lie on one line along z: the earth at (0, 1, 0), the mark 1
            // unit beyond it, the view at z = −2.5. The earth therefore stands between the view
            // and the mark.
            StudyRoom study = LoadRoom<StudyRoom>(r => {
                // The mark sits on the far side of the earth, seen from the puzzle's view.
                r.globePuzzle.earth.SetActive(true);
                r.globePuzzle.earth.transform.position = new Vector3(0f, 1f, 0f);
                r.xTargetUsable.transform.SetParent(r.globePuzzle.earth.transform);
                r.xTargetUsable.transform.localPosition = new Vector3(0f, 0f, 1f);
                r.globePuzzleCamView.camTransform.position = new Vector3(0f, 1f, -2.5f);
            });
            Engine.RunSeconds(1);
            Press(pad, "OK");
            // The pendulum is given and selected, so using the globe places it.
            Give(ItemCode.ClockPendulumDeformed);
            Select(ItemCode.ClockPendulumDeformed);

            // The pendulum used on the globe opens the puzzle and is placed in it.
            study.InspectOrUseObject(study.globeUsable.gameObject);
            Engine.RunSeconds(1.5f);
            Assert.Equal(GamePlayMode.Puzzle, GameManager.Instance.CurrentMode);
            Assert.True(study.globePuzzle.moonClokcPendulumItem.activeSelf);
            Assert.False(Player.Instance.HasPlayerItem(ItemCode.ClockPendulumDeformed));

            // Wrong move: the mark is too far from the view to be used.
            Assert.False(study.xTargetUsable.gameObject.activeSelf);
            Press(pad, "Use");
            Engine.RunSeconds(1);
            Assert.False(Player.Instance.HasPlayerItem(ItemCode.DetectiveLostDiary));

            // The on-screen button held turns the earth until the mark faces the view; used, it solves the puzzle.
            GlobeRotateButton left = GameManager.Instance.GetInGameCanvas().globeRotateLeftButton;
            // The button is driven through its pointer calls with null event data: entered,
            // pressed, held for 1.5 s of turning, then released.
            left.OnPointerEnter(null);
            left.OnPointerDown(null);
            Engine.RunSeconds(1.5f);
            left.OnPointerUp(null);
            // After the turning, the mark's usable has come active. Use now gives the diary,
            // records GlobePuzzleSolved and leaves puzzle mode.
            Assert.True(study.xTargetUsable.gameObject.activeSelf);
            Press(pad, "Use");
            Engine.RunSeconds(1);
            Assert.True(Player.Instance.HasPlayerItem(ItemCode.DetectiveLostDiary));
            Assert.True(Player.Instance.IsExistsInPersistentMemory("GlobePuzzleSolved"));
            Assert.NotEqual(GamePlayMode.Puzzle, GameManager.Instance.CurrentMode);
            NoExceptions();
        }

        [Fact]
        public void UntyingEveryKnotOfTheCarpetGivesTheCandleSnuffer() {
            Library1 library = LoadRoom<Library1>(r => {
                // Five columns of 3, 4, 4, 3 and 2 knots; columns 5 to 8 stay empty.
                Knots(r.knotPuzzle, r.knotPuzzleCamView.camTransform, 3, 4, 4, 3, 2);
                r.shelfsUsable = Host.Placeholders.Array<UsableObject>(r.transform, "Shelf", 4);
            });
            KnotPuzzle carpet = library.knotPuzzle;
            Engine.RunSeconds(1);
            // Opening the carpet puzzle; the 3 s let it settle before IsActive is read.
            library.InspectOrUseObject(library.carpetPuzzleUsable.gameObject);
            Engine.RunSeconds(3);
            Assert.True(carpet.IsActive);

            // Wrong move: a knot pulled at the top turns the lowest ones beside it, one more knot tied in all;
            // left unsolved, the carpet starts over.
            Pull(carpet, 0, 1);
            Assert.True(Tied(carpet, 0, 1) && Tied(carpet, 3, 2));
            Assert.False(Tied(carpet, 2, 0));
            // The exit button leaves the puzzle and the carpet can be used again. Reopening shows
            // the starting pattern, with (2, 0) tied once more.
            GameManager.Instance.GetInGameCanvas().exitFromPuzzleButton.onClick.Invoke();
            Assert.False(carpet.IsActive);
            Assert.True(library.carpetPuzzleUsable.CanBeUsed);
            library.InspectOrUseObject(library.carpetPuzzleUsable.gameObject);
            Engine.RunSeconds(3);
            Assert.False(Tied(carpet, 0, 1) || Tied(carpet, 3, 2));
            Assert.True(Tied(carpet, 2, 0));

            // The five pulls that solve the start pattern. The last one closes the puzzle,
            // deactivates the carpet and gives the snuffer.
            foreach (var (row, column) in new[] { (0, 2), (0, 4), (1, 1), (2, 0), (2, 2) }) Pull(carpet, row, column);
            Assert.False(carpet.IsActive);
            Assert.True(library.carpetPuzzleUsable.Deactivated);
            Assert.True(Player.Instance.HasPlayerItem(ItemCode.CandleSnuffer));
            Assert.NotEqual(GamePlayMode.Puzzle, GameManager.Instance.CurrentMode);
            NoExceptions();
        }

        [Fact]
        public void AKnotTogglesItselfAndTheKnotsARowUpBesideItOrTheLowestOnesOfThoseColumns() {
            // Nine columns of 2, 4, 9, 6, 5, 6, 7, 7 and 3 knots, so neighbours differ in height
            // and the rule for a missing row can be met.
            MirrorWorld01 room = LoadRoom<MirrorWorld01>(r => Knots(r.knotPuzzle, r.knotPuzzleCamView.camTransform, 2, 4, 9, 6, 5, 6, 7, 7, 3));
            KnotPuzzle carpet = room.knotPuzzle;
            Engine.RunSeconds(1);
            room.InspectOrUseObject(room.carpetPuzzleUsable.gameObject);
            Engine.RunSeconds(3);

            // (3, 4): the knots at (2, 3) and (2, 5) are untied along with it.
            Pull(carpet, 3, 4);
            // All three start tied, and one pull unties them together.
            Assert.False(Tied(carpet, 3, 4) || Tied(carpet, 2, 3) || Tied(carpet, 2, 5));
            // (5, 3): (4, 2) is untied and (4, 4) tied.
            Pull(carpet, 5, 3);
            Assert.False(Tied(carpet, 5, 3) || Tied(carpet, 4, 2));
            Assert.True(Tied(carpet, 4, 4));
            // (6, 2): column 1 has no row 5, so its lowest knot (3, 1) is tied; (5, 3) tied again.
            Pull(carpet, 6, 2);
            Assert.True(Tied(carpet, 6, 2) && Tied(carpet, 3, 1) && Tied(carpet, 5, 3));
            // (0, 8): the last column has no right side; row 0 has no row above, so column 7's lowest knot (6, 7) turns.
            Pull(carpet, 0, 8);
            Assert.True(Tied(carpet, 0, 8));
            Assert.False(Tied(carpet, 6, 7));
            // The pattern reached is not a solution, so the puzzle is still open.
            Assert.True(carpet.IsActive);
            NoExceptions();
        }

        /// <summary>The corridor's clock: the hour hand's detector with the marked hours it can touch, and the
        /// minute hand with the twelve it passes. The puzzle is started at the clock.</summary>
        static CorridorOfTime Clock(out ClockHourDetection hourHand, out ClockMinuteHand minuteHand) {
            // A lambda cannot use out parameters, so the new components are kept in locals and
            // copied out once the room has loaded.
            ClockHourDetection hours = null;
            ClockMinuteHand minutes = null;
            // Each mark is a bare object with a box collider, so Touch can hand its Collider to
            // the hands. The names are the ones the theory below matches against.
            GameObject Mark(string name) => new GameObject(name, typeof(BoxCollider));
            CorridorOfTime corridor = LoadRoom<CorridorOfTime>(r => {
                r.hourHand.SetActive(true);
                r.minuteHand.SetActive(true);
                // The hour detector and the minute hand get their behaviours here, wired to the
                // room and to the marks.
                hours = r.hourDetector.AddComponent<ClockHourDetection>();
                hours.corridorOfTime = r;
                hours.deathHours = Mark("DeathHours");
                hours.winHour = Mark("Six");
                hours.midnight = Mark("Twelve");
                hours.nine = Mark("Nine");
                minutes = r.minuteHand.AddComponent<ClockMinuteHand>();
                minutes.midnightDetector = Mark("MinuteTwelve");
            });
            Engine.RunSeconds(1);
            // Using the clock starts the puzzle, as the first clock test checks through the game
            // mode.
            corridor.InspectOrUseObject(corridor.clockPuzzleUsable.gameObject);
            Engine.RunSeconds(1);
            hourHand = hours;
            minuteHand = minutes;
            return corridor;
        }

        /// <summary>
        /// Instead of a physics contact, the hand's OnTriggerEnter or OnTriggerExit is called by
        /// name with the mark's collider, so no hand has to move.
        /// </summary>
        static void Touch(Component hand, GameObject mark, bool enters = true) => Send(hand, enters ? "OnTriggerEnter" : "OnTriggerExit", mark.GetComponent<Collider>());

        [Fact]
        public void TheHourHandOnSixAtTheFullHourDropsThePendulumAndOnTheDeathHoursKills() {
            CorridorOfTime corridor = Clock(out ClockHourDetection hours, out ClockMinuteHand minutes);
            Assert.Equal(GamePlayMode.Puzzle, GameManager.Instance.CurrentMode);
            // The hour hand touches six, then the minute hand reaches twelve. 2.1 s later the
            // pendulum shows and puzzle mode has ended.
            Touch(hours, hours.winHour);
            Touch(minutes, minutes.midnightDetector);
            Engine.RunSeconds(2.1f);
            Assert.True(corridor.clockPendulumItem.activeSelf);
            Assert.NotEqual(GamePlayMode.Puzzle, GameManager.Instance.CurrentMode);
            // The fallen pendulum is taken, and it arrives as the deformed pendulum that the globe
            // puzzle uses.
            corridor.InspectOrUseObject(corridor.clockPendulumUsable.gameObject);
            Engine.RunSeconds(2.5f);
            Assert.True(Player.Instance.HasPlayerItem(ItemCode.ClockPendulumDeformed));

            // Wrong move, on a new start: the hour hand reaching the death hours brings the scythe down.
            Restart();
            Clock(out hours, out _);
            // No minute hand is touched here: the hour hand alone on the death hours kills within
            // 1.1 s.
            Touch(hours, hours.deathHours);
            Engine.RunSeconds(1.1f);
            Assert.False(Player.Instance.IsAlive);
            NoExceptions();
        }

        [Theory]
        [InlineData("Nine", false, true)]
        [InlineData("Six", true, false)]
        [InlineData("MinuteTwelve", false, false)]
        public void AtTheFullHourTheClockKillsOnNineAndLetsAnUnmarkedHourOrAMarkedOneLeftPass(string mark, bool leftBeforeTheHour, bool kills) {
            // Three cases. Nine still touched at the hour kills. Six touched and then left does
            // not. The minute twelve mark, touched by the hour hand, is no marked hour and does
            // not kill. None of them drops the pendulum.
            CorridorOfTime corridor = Clock(out ClockHourDetection hours, out ClockMinuteHand minutes);
            // The mark is picked by the name that Mark gave it.
            GameObject touched = new[] { hours.nine, hours.winHour, minutes.midnightDetector }.First(m => m.name == mark);
            Touch(hours, touched);
            if (leftBeforeTheHour) Touch(hours, touched, false);
            // The player is still alive after a second, so no case kills before the minute hand
            // reaches twelve.
            Engine.RunSeconds(1);
            Assert.True(Player.Instance.IsAlive);
            Touch(minutes, minutes.midnightDetector);
            // The same 2.1 s the solving path waits after the minute hand's touch.
            Engine.RunSeconds(2.1f);
            Assert.Equal(kills, !Player.Instance.IsAlive);
            Assert.False(corridor.clockPendulumItem.activeSelf);
            NoExceptions();
        }

        [Fact]
        public void TheWatchTurnedWhileTheHourglassJumpsTheClockLeavesTheClockRunningBackwards() {
            CorridorOfTime corridor = Clock(out _, out _);
            // The watch and the hourglass are each given, selected and used on the clock, one
            // after the other.
            foreach (ItemCode item in new[] { ItemCode.Watch, ItemCode.SandClock }) {
                Give(item);
                Select(item);
                Engine.Step();
                corridor.InspectOrUseObject(corridor.clockPuzzleUsable.gameObject);
                Engine.Step();
            }
            // The hourglass is used first; half a second later, while it is still running, the
            // watch is used.
            corridor.InspectOrUseObject(corridor.sandGlassPuzzleUsable.gameObject);
            Engine.RunSeconds(0.5f);
            corridor.InspectOrUseObject(corridor.watchPuzzleUsable.gameObject);
            Engine.RunSeconds(1.5f);
            // The minute hand's z angle is sampled 1 s apart.
            float minute = corridor.minuteHand.transform.eulerAngles.z;
            Engine.RunSeconds(1);
            // The difference is folded into −180 to 180 so the wrap at 360 does no harm. Going
            // from 5 to 353 gives (353 − 5 + 540) % 360 − 180 = −12, which is in range, so z must
            // fall by about 12° a second.
            Assert.InRange((corridor.minuteHand.transform.eulerAngles.z - minute + 540f) % 360f - 180f, -13f, -11f);
            NoExceptions();
        }

        /// <summary>The corridor of eternity, its vases on the pillars in a wrong order: blue, pink, yellow, green.</summary>
        static CorridorOfEternity Eternity() {
            // Every pillar gets a UsableObject, and the four vases are shown and numbered as
            // standing on pillars 1 to 4. A number of 0 means a vase stands on no pillar, as the
            // second vase test checks.
            CorridorOfEternity corridor = LoadRoom<CorridorOfEternity>(r => {
                foreach (GameObject pillar in new[] { r.pillarIUsable, r.pillarIIUsable, r.pillarIIIUsable, r.pillarIVUsable })
                    Host.Placeholders.Fill(pillar.AddComponent<UsableObject>());
                foreach (GameObject vase in new[] { r.blueVaseObject, r.pinkVaseObject, r.greenVaseObject, r.yellowVaseObject }) vase.SetActive(true);
                r.blueVaseOnPillar = 1;
                r.pinkVaseOnPillar = 2;
                r.yellowVaseOnPillar = 3;
                r.greenVaseOnPillar = 4;
            });
            Engine.RunSeconds(1);
            return corridor;
        }

        /// <summary>A vase taken from its pillar, and the found-item popup closed.</summary>
        static void Take(CorridorOfEternity corridor, UsableObject vase) {
            corridor.InspectOrUseObject(vase.gameObject);
            Engine.RunSeconds(1.5f);
            // Taking a vase brings up the found-item popup, which is closed before the next move.
            Player.Instance.Inventory.PopupClosed();
        }

        /// <summary>A vase chosen in the inventory and used on a pillar.</summary>
        static void Put(CorridorOfEternity corridor, ItemCode vase, GameObject pillar) {
            // Selecting and using are a step apart, and a step follows the use.
            Select(vase);
            Engine.Step();
            corridor.InspectOrUseObject(pillar);
            Engine.Step();
        }

        [Fact]
        public void TheVasesInTheirOrderOnThePillarsOpenTheWayOutOfTheCorridorOfEternity() {
            CorridorOfEternity corridor = Eternity();
            // The way out starts blocked.
            Assert.True(corridor.sceneChanger.IsBlockedToActivate);

            // Wrong move: walking on down the corridor while the order is wrong brings the player back to its start.
            Player.Instance.transform.position = new Vector3(40f, 1f, -8.8f);
            Enter(corridor.backToStartColl);
            Assert.Equal(new Vector3(19.21f, 1f, -8.8f), Player.Instance.transform.position);

            Take(corridor, corridor.blueVaseUsableObject);
            Take(corridor, corridor.pinkVaseUsableObject);
            Put(corridor, ItemCode.PinkVase, corridor.pillarIUsable);
            Put(corridor, ItemCode.BlueVase, corridor.pillarIIUsable);
            Assert.True(corridor.sceneChanger.IsBlockedToActivate);
            Take(corridor, corridor.yellowVaseUsableObject);
            Take(corridor, corridor.greenVaseUsableObject);
            // The order becomes pink, blue, green, yellow. After 2 s the way opens, the trigger is
            // gone, the green light is on, and the yellow vase stands over pillar IV at a height
            // of 5.02.
            Put(corridor, ItemCode.GreenVase, corridor.pillarIIIUsable);
            Put(corridor, ItemCode.YellowVase, corridor.pillarIVUsable);
            Engine.RunSeconds(2);
            Assert.False(corridor.sceneChanger.IsBlockedToActivate);
            Assert.False(corridor.backToStartColl.gameObject.activeSelf);
            Assert.True(corridor.greenLight.intensity > 0);
            Assert.Equal(new Vector3(corridor.pillarIVUsable.transform.position.x, 5.02f, corridor.pillarIVUsable.transform.position.z), corridor.yellowVaseObject.transform.position);
            NoExceptions();
        }

        [Fact]
        public void APillarTakesOneVaseOnlyAndALiftedVaseLocksTheWayAgain() {
            CorridorOfEternity corridor = Eternity();
            UsableObject pillarI = corridor.pillarIUsable.GetComponent<UsableObject>();
            Assert.False(pillarI.CanBeUsed);

            Take(corridor, corridor.blueVaseUsableObject);
            Engine.Step();
            // With its vase taken, the pillar is free to use.
            Assert.True(pillarI.CanBeUsed);
            // With no vase chosen, the free pillar stays free.
            corridor.InspectOrUseObject(corridor.pillarIUsable);
            Engine.Step();
            Assert.True(pillarI.CanBeUsed);
            // 0 marks the blue vase as standing on no pillar.
            Assert.Equal(0, corridor.blueVaseOnPillar);

            // Solved, then a vase lifted again: the way out locks and the corridor sends the player back once more.
            Take(corridor, corridor.pinkVaseUsableObject);
            Take(corridor, corridor.yellowVaseUsableObject);
            Take(corridor, corridor.greenVaseUsableObject);
            Put(corridor, ItemCode.PinkVase, corridor.pillarIUsable);
            Put(corridor, ItemCode.BlueVase, corridor.pillarIIUsable);
            Put(corridor, ItemCode.GreenVase, corridor.pillarIIIUsable);
            Put(corridor, ItemCode.YellowVase, corridor.pillarIVUsable);
            Assert.False(corridor.sceneChanger.IsBlockedToActivate);
            // Taking green back off its pillar undoes the solve by the next step.
            Take(corridor, corridor.greenVaseUsableObject);
            Engine.Step();
            Assert.True(corridor.sceneChanger.IsBlockedToActivate);
            Assert.True(corridor.backToStartColl.gameObject.activeSelf);
            Assert.Equal(0, corridor.greenLight.intensity);
            NoExceptions();
        }

        [Fact]
        public void TheDollGivenToTheZombieLadyGoesToBedAndTakesNoOtherItemAlong() {
            // The bed gets a UsableObject filled in.
            BedRoom bedroom = LoadRoom<BedRoom>(r => Host.Placeholders.Fill(r.bedUsable.AddComponent<UsableObject>()));
            Give(ItemCode.Doll);
            Give(ItemCode.Matches);
            Select(ItemCode.Doll);

            bedroom.InspectOrUseObject(bedroom.zombieUsable.gameObject);
            // While she hears of it, the player picks the matches in the inventory.
            Engine.RunSeconds(0.5f);
            // The matches are selected while the doll's scene runs. Afterwards the doll lies in
            // bed and the matches are still owned, so only the doll was spent.
            Select(ItemCode.Matches);
            Engine.RunSeconds(3);

            Assert.True(bedroom.dollInBed.activeSelf);
            Assert.True(Player.Instance.HasPlayerItem(ItemCode.Matches));
            NoExceptions();
        }

        [Fact]
        public void TheKnifeAndTheDiaryOnTheTableSolveTheCaseAndOpenTheDoors() {
            RoomWithWindows room = LoadRoom<RoomWithWindows>(r => {
                // Each figure gets an Animator, and the detective a skinned mesh child.
                foreach (GameObject figure in new[] { r.murderer, r.victim, r.detective }) figure.AddComponent<Animator>();
                new GameObject("DetectiveMesh", typeof(SkinnedMeshRenderer)).transform.SetParent(r.detective.transform);
                r.murdererPos = Host.Placeholders.Array<Transform>(r.transform, "MurdererPos", 3);
                r.doorToCorridor = Host.Placeholders.Array<Door>(r.transform, "DoorToCorridor", 2);
            });
            Give(ItemCode.Knife);
            Give(ItemCode.DetectiveLostDiary);
            Engine.RunSeconds(1);
            // Using the knife's place opens the case puzzle.
            room.InspectOrUseObject(room.knifePlaceUsable.gameObject);
            Assert.Equal(GamePlayMode.Puzzle, GameManager.Instance.CurrentMode);

            // Wrong move: the diary on the knife's place stays in the inventory.
            Select(ItemCode.DetectiveLostDiary);
            room.InspectOrUseObject(room.knifePlaceUsable.gameObject);
            Assert.False(room.knife.activeSelf);
            Assert.True(Player.Instance.HasPlayerItem(ItemCode.DetectiveLostDiary));

            // The diary goes on its own place first. Only then is the knife put on its place, and
            // both show.
            room.InspectOrUseObject(room.detectiveLostDiaryUsable.gameObject);
            Select(ItemCode.Knife);
            room.InspectOrUseObject(room.knifePlaceUsable.gameObject);
            Assert.True(room.knife.activeSelf && room.lostDiary.activeSelf);
            Assert.False(Player.Instance.HasPlayerItem(ItemCode.Knife) || Player.Instance.HasPlayerItem(ItemCode.DetectiveLostDiary));
            // 1.1 s later puzzle mode has ended, but control stays off and the doors are still
            // shut. 7.5 s more opens both doors and gives control back.
            Engine.RunSeconds(1.1f);
            Assert.Equal(GamePlayMode.InGame, GameManager.Instance.CurrentMode);
            Assert.True(GameManager.Instance.UserControlDisabled);
            Assert.False(room.doorToCorridor[0].IsOpened);
            Engine.RunSeconds(7.5f);
            Assert.True(room.doorToCorridor[0].IsOpened && room.doorToCorridor[1].IsOpened);
            Assert.False(GameManager.Instance.UserControlDisabled);
            NoExceptions();
        }

        /// <summary>The well of the mirror world, with its thirteen portals (each turning, and flashing when locked), their
        /// destinations and the five shard places of the broken mirror; the intro cut scene is skipped.</summary>
        static MirrorWorldWell Well() {
            MirrorWorldWell well = LoadRoom<MirrorWorldWell>(r => {
                // Thirteen portals, each with an Animator and a ParticleSystem. Portal i leads to
                // (3i, 0, 10), so portal 3 leads to (9, 0, 10).
                r.portalUsables = Host.Placeholders.Array<UsableObject>(r.transform, "Portal", 13);
                foreach (UsableObject portal in r.portalUsables) {
                    portal.gameObject.AddComponent<Animator>();
                    portal.gameObject.AddComponent<ParticleSystem>();
                }
                r.portalDestinationPositions = Host.Placeholders.Array<Transform>(r.transform, "PortalDestination", 13);
                for (int i = 0; i < 13; i++) r.portalDestinationPositions[i].position = new Vector3(i * 3f, 0f, 10f);
                r.brokenMirrorShards = Host.Placeholders.Array<GameObject>(r.transform, "Shard", 5);
            });
            // After 9 s of the intro, Space is pressed for one step and then released to skip the
            // rest.
            Engine.RunSeconds(9);
            Input.Press(KeyCode.Space);
            Engine.Step();
            Input.Release(KeyCode.Space);
            Engine.Step();
            return well;
        }

        [Fact]
        public void TheMirrorMadeWholeWithThePortalsTurnedRightStartsTheFinalCutScene() {
            MirrorWorldWell well = Well();
            Assert.False(GameManager.Instance.UserControlDisabled);
            Give(ItemCode.EmpoweredMirror2);

            // Wrong move: the empowered mirror on the empty frame only makes it flare.
            Select(ItemCode.EmpoweredMirror2);
            well.InspectOrUseObject(well.brokenMirrorUsable.gameObject);
            Engine.RunSeconds(1);
            Assert.True(well.brokenMirrorEffect.activeSelf);
            Assert.False(well.evilPadre.activeSelf);

            foreach (ItemCode shard in new[] { ItemCode.MirrorShard_1, ItemCode.MirrorShard_2, ItemCode.MirrorShard_3, ItemCode.MirrorShard_4, ItemCode.MirrorShard_5 }) {
                Give(shard);
                Select(shard);
                well.InspectOrUseObject(well.brokenMirrorUsable.gameObject);
                // Each shard is given, selected and placed. RunUntil waits, within its bound, for
                // the frame to be usable again, and the assertion fails if it never is.
                Assert.True(Engine.RunUntil(() => well.brokenMirrorUsable.CanBeUsed, 2400));
            }
            Assert.All(well.brokenMirrorShards, shard => Assert.True(shard.activeSelf));
            // Yellow twice, purple twice, red once: the lever uses that set the portals right
            // here.
            foreach (UsableObject lever in new[] { well.switchYellowUsable, well.switchYellowUsable, well.switchPurpleUsable, well.switchPurpleUsable, well.switchRedUsable }) {
                well.InspectOrUseObject(lever.gameObject);
                Engine.RunSeconds(2.5f);
            }
            Select(ItemCode.EmpoweredMirror2);
            well.InspectOrUseObject(well.brokenMirrorUsable.gameObject);
            // One step after the mirror, the final scene has begun: the padre shows and control is
            // off. 9 s later the dropped items and the sitting figure show, and the padre is gone.
            Engine.Step();
            Assert.True(well.evilPadre.activeSelf);
            Assert.True(GameManager.Instance.UserControlDisabled);
            Engine.RunSeconds(9);
            Assert.True(well.droppedItems.activeSelf && well.benedictusSitting.activeSelf);
            Assert.False(well.evilPadre.activeSelf);
            NoExceptions();
        }

        [Fact]
        public void EachLeverTurnsTwoPortalsOnTheirOwnCyclesAndALockedPortalLeavesThePlayerWhereHeIs() {
            MirrorWorldWell well = Well();
            // Portal 3 is the one the comments call b2.
            UsableObject b2 = well.portalUsables[3];
            Vector3 start = Player.Instance.transform.position;

            // b2 takes the player only while b1 stands in its second position; locked, it flashes.
            well.InspectOrUseObject(b2.gameObject);
            // A locked portal plays its particle flash and leaves the player where he was.
            Assert.True(b2.GetComponent<ParticleSystem>().isPlaying);
            Engine.RunSeconds(1.5f);
            Assert.Equal(start, Player.Instance.transform.position);

            // The yellow lever turns b1 through two positions and b2 through three.
            foreach (int _ in new[] { 1, 2, 3 }) {
                well.InspectOrUseObject(well.switchYellowUsable.gameObject);
                Engine.RunSeconds(2.5f);
            }
            Assert.Equal((1, 0), (well.b1PortalState, well.b2PortalState));
            well.InspectOrUseObject(b2.gameObject);
            Engine.RunSeconds(1.5f);
            // The player arrives at the destination with the portal's own index.
            Assert.Equal(well.portalDestinationPositions[3].position, Player.Instance.transform.position);

            // The e portals stay locked until the purple lever has turned e1 off its first position.
            well.InspectOrUseObject(well.portalUsables[9].gameObject);
            Engine.RunSeconds(1.5f);
            Assert.Equal(well.portalDestinationPositions[3].position, Player.Instance.transform.position);
            well.InspectOrUseObject(well.switchPurpleUsable.gameObject);
            Engine.RunSeconds(2.5f);
            well.InspectOrUseObject(well.portalUsables[9].gameObject);
            Engine.RunSeconds(1.5f);
            Assert.Equal(well.portalDestinationPositions[9].position, Player.Instance.transform.position);
            NoExceptions();
        }

        [Fact]
        public void TheSwitchOfMirrorWorld09TrapsTheCrawlerAndTurnsItsMirrorsOnlyWhichStayTurnedOnComingBack() {
            MirrorWorld09 room = LoadRoom<MirrorWorld09>(r => {
                // The crawler prefab and a single spawn point, made with no parent.
                r.crawlerMirrorWorldPrefab = Host.Prefabs.Make("CrawlerMirrorWorld", typeof(CrawlerMirrorWorld));
                r.crawlerSpawnPoints = Host.Placeholders.Array<Transform>(null, "CrawlerSpawnPoint", 1);
            });
            Engine.RunSeconds(1);

            // The switch stays blocked until the crawler is caught on the island; then the mirrors have turned.
            room.InspectOrUseObject(room.switchUsable.gameObject);
            Engine.RunSeconds(5);
            Assert.False(room.switchUsable.CanBeUsed);
            Engine.RunSeconds(9);
            Assert.True(room.switchUsable.CanBeUsed);
            Assert.True(room.rotatingMirrorsAnimator.GetBool("IsMirrorRotated"));
            Assert.True(Player.Instance.IsExistsInPersistentMemory("CrawlerTrapped"));

            // Through the portal, the mirrors of MirrorWorld10 stand as they were; back again, these are still turned.
            room.InspectOrUseObject(room.portalUsableToMw10.gameObject);
            Engine.RunSeconds(3);
            Assert.False(Find<MirrorWorld10>().rotatingMirrorsAnimator.GetBool("IsMirrorRotated"));
            Find<MirrorWorld10>().InspectOrUseObject(Find<MirrorWorld10>().portalUsableToMw9.gameObject);
            Engine.RunSeconds(3);
            // Back in MirrorWorld09, the room is found anew after the scene change.
            room = Find<MirrorWorld09>();
            Assert.True(room.rotatingMirrorsAnimator.GetBool("IsMirrorRotated"));

            // Used again, the switch turns the mirrors back.
            room.InspectOrUseObject(room.switchUsable.gameObject);
            Engine.RunSeconds(1);
            Assert.False(room.rotatingMirrorsAnimator.GetBool("IsMirrorRotated"));
            NoExceptions();
        }

        [Fact]
        public void TheTenVasesBrokenKillTheBossOfCellarEAndOpenThePortalToTheLimboPrison() {
            // Filled by the setup lambda, so the test can reach the vases afterwards.
            Vase[] vases = null;
            CellarE cellar = LoadRoom<CellarE>(r => {
                // Two doors, a scene changer, one chain target, and the boss with its mesh and the
                // golden glasses.
                r.door = Host.Placeholders.Array<Door>(r.transform, "Door", 2);
                r.sceneChanger.AddComponent<SceneChanger>();
                // The boss, brought in by the chains, and the ten vases, each on a chain of seven links.
                r.chainTarget = Host.Placeholders.Array<GameObject>(r.transform, "ChainTarget", 1);
                Host.Placeholders.Fill(r.monsterBoss.AddComponent<BossCellarE>());
                new GameObject("BossMesh", typeof(SkinnedMeshRenderer)).transform.SetParent(r.monsterBoss.transform);
                Host.Placeholders.Fill(r.goldenGlasses.AddComponent<UsableObject>());
                // Ten vases with no parent. Each chain gets seven active links carrying
                // ParticleSystem, SpringJoint, BoxCollider and Rigidbody, and the room's vase
                // array takes their game objects.
                vases = Host.Placeholders.Array<Vase>(null, "Vase", 10);
                foreach (Vase vase in vases) {
                    vase.gameObject.AddComponent<SkinnedMeshRenderer>();
                    vase.chain.chains = Host.Placeholders.Array<GameObject>(vase.chain.transform, "Link", 7);
                    foreach (GameObject link in vase.chain.chains) {
                        link.SetActive(true);
                        foreach (System.Type t in new[] { typeof(ParticleSystem), typeof(SpringJoint), typeof(BoxCollider), typeof(Rigidbody) }) link.AddComponent(t);
                    }
                }
                r.vase = vases.Select(v => v.gameObject).ToArray();
            });
            Engine.RunSeconds(1);
            // Space is tapped for one step as the room opens.
            Input.Press(KeyCode.Space);
            Engine.Step();
            Input.Release(KeyCode.Space);

            // Wrong move: before the fight the mirror is no portal.
            cellar.InspectOrUseObject(cellar.portalLimboPrisonUsable.gameObject);
            Engine.RunSeconds(2);
            Assert.Equal("Map_CellarE", SceneManager.GetActiveScene().name);

            // Opening the chest starts the fight. Once its popup is closed and 6.5 s pass, the
            // boss is in the room.
            cellar.InspectOrUseObject(cellar.chestUsable.gameObject);
            Engine.RunSeconds(3);
            Player.Instance.Inventory.PopupClosed();
            Assert.True(cellar.IsBossAlive());
            Engine.RunSeconds(6.5f);
            Assert.True(cellar.monsterBoss.activeSelf);
            // Nine vases broken leave the boss alive; the tenth kills it.
            foreach (Vase vase in vases.Take(9)) vase.GetHit(Player.Instance.transform.position, 10);
            Engine.RunSeconds(1);
            Assert.True(cellar.IsBossAlive());
            vases[9].GetHit(Player.Instance.transform.position, 10);
            Engine.RunSeconds(10);
            // 10 s later the boss is gone, CellarEBossDead is stored and a saved game exists.
            Assert.False(cellar.IsBossAlive());
            Assert.False(cellar.monsterBoss.activeSelf);
            Assert.True(Player.Instance.IsExistsInPersistentMemory("CellarEBossDead"));
            Assert.True(GameState.IsThereAnySavedGames());
            Player.Instance.Inventory.PopupClosed();
            // NoExceptions is checked before the portal, so it covers the fight only.
            NoExceptions();

            // After the fight, the mirror works as a portal to the limbo prison.
            cellar.InspectOrUseObject(cellar.portalLimboPrisonUsable.gameObject);
            Engine.RunSeconds(3);
            Assert.Equal("Map_MirrorWorldLimboPrison", SceneManager.GetActiveScene().name);
        }
    }
}
