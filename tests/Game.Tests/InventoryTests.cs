using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
    public class InventoryTests : PlayerRoomTest {
        static InventoryCanvas Canvas => Padre.Inventory.inventoryCanvas;

        static InventoryItemUIElement Row(ItemCode code) =>
            Canvas.GetComponentsInChildren<InventoryItemUIElement>(true).FirstOrDefault(r => r.ItemToShow?.Code == code);

        /// <summary>A pickup of the room: a usable object with the tag that SceneBase hands an item over for.</summary>
        static UsableObject Pickup(string tag, Vector3 position) {
            GameObject go = Place(tag, position, "UsableObject", typeof(UsableObject));
            go.tag = tag;
            Engine.Step();
            return go.GetComponent<UsableObject>();
        }

        /// <summary>The drinking animation plays through: its state is entered and left after two seconds.</summary>
        static void Drink() {
            Assert.True(PadreAnimator.IsTriggerSet("Drinking"));
            PadreAnimator.ResetTrigger("Drinking");
            var drinking = ScriptableObject.CreateInstance<Drinking>();
            drinking.OnStateEnter(PadreAnimator, default, 0);
            Engine.RunSeconds(2);
            EndAnimation(drinking);
        }

        [Fact]
        public void PickingUpAnItemShowsItInThePopupAndAddsItsRow() {
            EnterRoom();
            UsableObject arrows = Pickup("PickableCrossbowArrows", new Vector3(2, 0, 0));

            Click(arrows.transform.position);
            Engine.RunSeconds(2);

            Assert.True(arrows == null);
            Assert.Equal(6, Padre.Inventory.GetQuantityByCode(ItemCode.CrossbowArrow));
            Assert.Equal(GamePlayMode.Inventory, GameManager.Instance.CurrentMode);
            Assert.Equal(0, Time.timeScale);
            Assert.True(Padre.inventoryPopupUIRoot.activeSelf);
            InventoryPopup popup = Padre.Inventory.foundItemPopup;
            Assert.Equal(TextAssetsManager.GetText("CrossbowArrow"), popup.foundItemDisplayName.text);
            Assert.Equal("6", popup.foundItemQuantity.text);
            Assert.Equal(TextAssetsManager.GetText("Take"), popup.buttonText.text);
            Assert.NotNull(Row(ItemCode.CrossbowArrow));

            // The popup's button.
            Padre.Inventory.PopupClosed();
            Assert.Equal(GamePlayMode.InGame, GameManager.Instance.CurrentMode);
            Assert.Equal(1, Time.timeScale);
            Assert.False(Padre.inventoryPopupUIRoot.activeSelf);
            Assert.Equal(6, Padre.Inventory.GetQuantityByCode(ItemCode.CrossbowArrow));
            NoExceptions();
        }

        [Fact]
        public void TheInventoryOpensAndItsItemsAreEquippedOrDrunk() {
            EnterRoom();
            Padre.Health = 40;
            Padre.Inventory.AddItemWithoutPopup(ItemCode.Torch, 1);
            Padre.Inventory.AddItemWithoutPopup(ItemCode.FilledFlask, 1);
            Padre.Inventory.AddItemWithoutPopup(ItemCode.Medicine, 2);
            Engine.Step();

            // The I key opens it; a row is selected and used: the torch goes to the hand.
            Key(KeyCode.I);
            Assert.Equal(GamePlayMode.Inventory, GameManager.Instance.CurrentMode);
            Assert.True(Padre.inventoryUIRoot.activeSelf);
            Assert.Equal(0, Time.timeScale);
            Row(ItemCode.Torch).Select();
            Engine.Step();
            Assert.Equal(TextAssetsManager.GetText("Equip"), Canvas.useButtonText.text);
            Canvas.UseSelectedItem();
            Assert.Equal(ItemCode.Torch, Padre.ItemInHand);
            Assert.True(Padre.torchFireObject.activeSelf);
            Assert.Equal(GamePlayMode.InGame, GameManager.Instance.CurrentMode);
            Assert.False(Padre.inventoryUIRoot.activeSelf);
            Assert.Equal(1, Time.timeScale);

            // Medicine from the combat panel's button: health is back to 100.
            GameManager.Instance.GetInGameCanvas().bottomMedicineBtn.onClick.Invoke();
            Drink();
            Assert.Equal(100, Padre.Health);
            Assert.Equal(1, Padre.Inventory.GetQuantityByCode(ItemCode.Medicine));
            Assert.Equal(ItemCode.None, Padre.ItemInHand);

            // The flask from the inventory turns the padre into the demon.
            Key(KeyCode.I);
            Row(ItemCode.FilledFlask).Select();
            Engine.Step();
            Assert.Equal(TextAssetsManager.GetText("Drink"), Canvas.useButtonText.text);
            Canvas.UseSelectedItem();
            Drink();
            Assert.True(Padre.IsDemonMode);
            Assert.False(Padre.HasPlayerItem(ItemCode.FilledFlask));
            Assert.Equal(1, Padre.Inventory.GetQuantityByCode(ItemCode.EmptyFlask));
            Assert.Equal(1, GameState.GetDeathCounter());

            // Its close button closes it.
            Key(KeyCode.I);
            Canvas.closeButton.onClick.Invoke();
            Assert.Equal(GamePlayMode.InGame, GameManager.Instance.CurrentMode);
            NoExceptions();
        }
    

        /// <summary>A room hands an item over, and the popup's button is pressed.</summary>
        static void Found(ItemCode code, int quantity) {
            Padre.FoundNewInventoryItem(code, quantity);
            Padre.Inventory.PopupClosed();
        }

        [Fact]
        public void StackingAddsToTheHeldCountAndAmmoGoesIntoItsWeapon() {
            EnterRoom();
            Inventory inventory = Padre.Inventory;

            Found(ItemCode.Medicine, 1);
            Found(ItemCode.Medicine, 1);
            Assert.Equal(2, inventory.GetQuantityByCode(ItemCode.Medicine));
            Found(ItemCode.FilledFlask, 1);
            Found(ItemCode.FilledFlask, 2);
            Assert.Equal(3, inventory.GetQuantityByCode(ItemCode.FilledFlask));

            // Loose ammo keeps the count found (a barrel of 4 arrows, a chest of one bullet, a box of 6
            // rifle bullets), and later finds add to it.
            Found(ItemCode.CrossbowArrow, 4);
            Assert.Equal(4, inventory.GetQuantityByCode(ItemCode.CrossbowArrow));
            Found(ItemCode.PistolBullet, 1);
            Assert.Equal(1, inventory.GetQuantityByCode(ItemCode.PistolBullet));
            Found(ItemCode.RifleBullet, 6);
            Found(ItemCode.RifleBullet, 4);
            Assert.Equal(10, inventory.GetQuantityByCode(ItemCode.RifleBullet));

            // A weapon found takes the loose ammo in, and ammo found later goes into the weapon.
            Found(ItemCode.Pistol, 6);
            Assert.Equal(7, inventory.GetQuantityByCode(ItemCode.Pistol));
            Assert.False(inventory.HasItem(ItemCode.PistolBullet));
            Found(ItemCode.PistolBullet, 6);
            Assert.Equal(13, inventory.GetQuantityByCode(ItemCode.Pistol));
            Assert.False(inventory.HasItem(ItemCode.PistolBullet));
            Engine.Step();
            Assert.Null(Row(ItemCode.PistolBullet));
            Found(ItemCode.Crossbow, 0);
            Assert.Equal(4, inventory.GetQuantityByCode(ItemCode.Crossbow));
            Assert.False(inventory.HasItem(ItemCode.CrossbowArrow));

            // A second pistol adds nothing; without a popup the ammo goes in at once.
            Found(ItemCode.Pistol, 6);
            Assert.Equal(13, inventory.GetQuantityByCode(ItemCode.Pistol));
            inventory.AddItemWithoutPopup(ItemCode.PistolBullet, 18);
            Assert.Equal(31, inventory.GetQuantityByCode(ItemCode.Pistol));
            Assert.Single(inventory.GetItems(), i => i.Code == ItemCode.Pistol);
            NoExceptions();
        }
    

        [Fact]
        public void ReadingTurnsThePagesOfPagedTextsAndStartsAgainOnPageOne() {
            EnterRoom();

            // A newspaper found is read at once: two pages.
            Found(ItemCode.Newspaper, 1);
            Assert.True(Padre.readingCanvas.activeSelf);
            Assert.Equal(Texts.NewspaperMurder(1), Padre.readingPanelTextUI.text);
            Assert.True(Padre.pageForwardBtn.gameObject.activeSelf);
            Assert.False(Padre.pageBackBtn.gameObject.activeSelf);
            Padre.pageForwardBtn.onClick.Invoke();
            Assert.Equal(Texts.NewspaperMurder(2), Padre.readingPanelTextUI.text);
            Assert.False(Padre.pageForwardBtn.gameObject.activeSelf);
            Assert.True(Padre.pageBackBtn.gameObject.activeSelf);
            Padre.pageBackBtn.onClick.Invoke();
            Assert.Equal(Texts.NewspaperMurder(1), Padre.readingPanelTextUI.text);
            // Its close button.
            Padre.CloseReading();
            Assert.False(Padre.readingCanvas.activeSelf);
            Assert.Equal(GamePlayMode.InGame, GameManager.Instance.CurrentMode);

            // The tale has six pages; read again, it opens on the first.
            Found(ItemCode.GombocMese, 1);
            for (int i = 0; i < 6; i++) Padre.pageForwardBtn.onClick.Invoke();
            Assert.Equal(Texts.GomboMese(6), Padre.readingPanelTextUI.text);
            Assert.False(Padre.pageForwardBtn.gameObject.activeSelf);
            Padre.CloseReading();
            Padre.ReadItem(ItemCode.GombocMese);
            Assert.Equal(Texts.GomboMese(1), Padre.readingPanelTextUI.text);
            Padre.CloseReading();

            // A letter is one page.
            Found(ItemCode.AtticLetter, 1);
            Assert.Equal(Texts.AtticLetter, Padre.readingPanelTextUI.text);
            Assert.False(Padre.pageForwardBtn.gameObject.activeSelf || Padre.pageBackBtn.gameObject.activeSelf);
            NoExceptions();
        }
    }
}
