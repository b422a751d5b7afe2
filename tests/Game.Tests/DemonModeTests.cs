using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
    public class DemonModeTests : PlayerRoomTest {
        [Fact]
        public void TheFlaskMakesADemonFlashbacksFollowItAndTheRedemptionCrossTakesDeathsBack() {
            EnterRoom();
            GiveDeathCounter();
            Padre.FoundNewInventoryItem(ItemCode.FilledFlask, 1);
            Padre.Inventory.PopupClosed();

            // The flask from the combat panel.
            GameManager.Instance.GetInGameCanvas().bottomFlaskBtn.onClick.Invoke();
            var drinking = ScriptableObject.CreateInstance<Drinking>();
            drinking.OnStateEnter(PadreAnimator, default, 0);
            Engine.RunSeconds(2);
            EndAnimation(drinking);
            Assert.True(Padre.IsDemonMode);
            Assert.Equal(10000, Padre.Health);
            Assert.Equal(1, GameState.GetDeathCounter());
            Assert.True(PadreAnimator.IsTriggerSet("DemonOn"));
            Engine.RunSeconds(2.5f);
            Assert.True(Padre.tentacleObject.activeSelf);

            // A room turns the padre back: health is capped, and flashbacks are owed.
            Padre.SwitchToNormalMode();
            Assert.False(Padre.IsDemonMode);
            Assert.Equal(100, Padre.Health);
            Assert.InRange(GameState.GetRemainingFlashbackCounter(), 2, 4);

            // Every room entered makes a flashback likelier; by the fourth since the last it is certain.
            for (int i = 0; i < 3 && GameState.GetFlashbackCounterSincelastDeath() == 0; i++) {
                GoTo("Map_WC");
                Engine.RunSeconds(5);
            }
            Assert.Equal(1, GameState.GetFlashbackCounterSincelastDeath());
            Engine.RunSeconds(3);
            Assert.False(Padre.IsFlashbacking);

            // The redemption cross: the padre prays and his deaths are taken back.
            GoTo("Map_WC");
            Animate<NormalIdle>();
            GameObject cross = Place("Cross", new Vector3(2, 0, 0), "UsableObject", typeof(RedemptionCross));
            cross.tag = "RedemptionCross";
            // (Long enough for a flashback this room may bring to pass.)
            Engine.RunSeconds(6);
            Click(cross.transform.position);
            Engine.RunSeconds(1);
            Assert.True(PadreAnimator.IsTriggerSet("DoRedemption"));
            Assert.True(GameManager.Instance.UserControlDisabled);
            Engine.RunSeconds(7);
            Assert.Equal(0, GameState.GetDeathCounter());
            Assert.Equal(0, GameState.GetRemainingFlashbackCounter());
            Assert.False(GameState.CanDoRedemption());
            Assert.False(GameManager.Instance.UserControlDisabled);
            Assert.True(cross.GetComponent<RedemptionCross>().Deactivated);
            NoExceptions();
        }
    

        [Fact]
        public void AFlashbackOwedIsCertainInTheFourthRoomSinceTheLast() {
            EnterRoom();
            GoTo("Map_WC");
            GoTo("Map_WC");
            // Back from a demon: flashbacks are owed.
            GameState.IncreaseRemainingFlashbackCounter(2);

            GoTo("Map_WC");
            Engine.RunSeconds(4);

            Assert.Equal(1, GameState.GetFlashbackCounterSincelastDeath());
            Assert.Equal(1, GameState.GetRemainingFlashbackCounter());
            NoExceptions();
        }
    }
}
