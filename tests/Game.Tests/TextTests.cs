/*
 * Checks localized texts end to end. A language switch in the menu relabels TextMeshPro and legacy
 * Text labels and swaps their fonts with a size offset. A document read in the reader pages in the
 * chosen language. Lookups fall back to English, and an unknown id gives an empty string plus a
 * console line. Some tests set Settings.Lang and call TextAssetsManager.LangChanged themselves,
 * and most finish with NoExceptions.
 */
using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
    public class TextTests : GameTest {
        [Fact]
        public void ALanguageSwitchInTheMenuRelabelsAndRefontsItsTexts() {
            LoadScene("MainMenu");
            MainMenu menu = Find<MainMenu>();
            TMP_FontAsset latin = new TMP_FontAsset(), russian = new TMP_FontAsset();
            Font latinLegacy = new Font(), russianLegacy = new Font();
            TextMeshProUGUI label = null;
            Text legacyLabel = null;
            // The labels are built inside Engine.Build and captured through the outer variables,
            // so the asserts can read them after the build returns.
            Engine.Build(() => {
                var go = new GameObject("Controller label");
                go.transform.SetParent(menu.canvas.transform);
                go.AddComponent<TextMeshProUGUI>().font = latin;
                go.AddComponent<TMPLocalizer>().TextAssetId = "Controller";
                FontAssetChanger changer = go.AddComponent<FontAssetChanger>();
                (changer.russianFont, changer.russianFontSizeOffset) = (russian, 2);
                label = go.GetComponent<TextMeshProUGUI>();
                var legacy = new GameObject("Mouse label");
                legacy.transform.SetParent(menu.canvas.transform);
                legacy.AddComponent<Text>().font = latinLegacy;
                legacy.AddComponent<UITextLocalizer>().TextAssetId = "Mouse";
                FontAssetChangerForUnityText legacyChanger = legacy.AddComponent<FontAssetChangerForUnityText>();
                (legacyChanger.russianFont, legacyChanger.russianFontSizeOffset) = (russianLegacy, 2);
                legacyLabel = legacy.GetComponent<Text>();
            });
            menu.AcceptDisplaimer();
            // Accepting the disclaimer and running 3.5 seconds gives the localizers time to fill
            // both labels before the first assert.
            Engine.RunSeconds(3.5f);
            Assert.Equal(("Controller", "Mouse"), (label.text, legacyLabel.text));

            // Blanking both labels means the next assert can only pass if the language switch
            // writes them again.
            label.text = legacyLabel.text = ""; // whatever the labels showed before
            menu.OpenSettings();
            menu.languageSelector.value = 4; // RU: no Russian texts here, so the English ones stand in
            // The asserts that follow run right after CloseSettings, so the relabel and refont
            // must already be done by then.
            menu.CloseSettings();
            Assert.Equal(("Controller", "Mouse"), (label.text, legacyLabel.text));
            Assert.Equal((russian, 38f, russianLegacy, 16), (label.font, label.fontSize, legacyLabel.font, legacyLabel.fontSize));
            // The control type dropdown's second option is relabeled by the same switch.
            Assert.Equal("Controller", menu.controlTypeSelector.options[1].text);

            menu.OpenSettings();
            menu.languageSelector.value = 0;
            menu.CloseSettings();
            // Going back to index 0 takes the offset off again: 38 becomes 36 and 16 becomes 14,
            // with the Latin fonts restored.
            Assert.Equal((latin, 36f, latinLegacy, 14), (label.font, label.fontSize, legacyLabel.font, legacyLabel.fontSize));
            NoExceptions();
        }

        [Fact]
        public void ADocumentReadsPageByPageInTheChosenLanguage() {
            LoadScene("Map_Office");
            Settings.Lang = "IT"; // as the settings chose it
            Player player = Player.Instance;

            player.ReadItem(ItemCode.Newspaper);
            Assert.True(player.readingCanvas.activeSelf);
            Assert.Contains("OMICIDIO", player.readingPanelTextUI.text);
            // On the first page only the forward button shows.
            Assert.Equal((false, true), (player.pageBackBtn.gameObject.activeSelf, player.pageForwardBtn.gameObject.activeSelf));

            player.pageForwardBtn.onClick.Invoke();
            Assert.Contains("sindaco", player.readingPanelTextUI.text);
            // After one step forward the back button shows and the forward button hides, so in
            // Italian this newspaper ends on its second page.
            Assert.Equal((true, false), (player.pageBackBtn.gameObject.activeSelf, player.pageForwardBtn.gameObject.activeSelf));

            player.pageBackBtn.onClick.Invoke();
            Assert.Contains("OMICIDIO", player.readingPanelTextUI.text);
            NoExceptions();
        }

        [Fact]
        public void TextsFallBackToEnglishAndAnUnknownIdGivesAnEmptyTextAndALogLine() {
            Settings.Lang = "IT";
            // The manager reloads its texts for the new Settings.Lang only when LangChanged is
            // called.
            TextAssetsManager.LangChanged();
            // The Italian lookup for this id returns the English string.
            Assert.Equal("Out of ammo.", TextAssetsManager.GetText("OutOfAmmo"));
            Assert.NotEmpty(TextAssetsManager.GetText("INTRO_1")); // IntroTexts, loaded on a miss
            Assert.NotEmpty(TextAssetsManager.GetText("FirstTimeDeathSeq1")); // RareTexts, loaded on a miss

            TextWriter console = Console.Out;
            var log = new StringWriter();
            // Console output is redirected so the miss's log line can be read back; the finally
            // puts the old writer back even if the assert throws.
            Console.SetOut(log);
            try {
                Assert.Equal("", TextAssetsManager.GetText("NoSuchText"));
            } finally {
                Console.SetOut(console);
            }
            Assert.Contains("could not find text for id: NoSuchText, lang: IT", log.ToString());
            // The miss is reported only as a console line, not as an engine error.
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AnUnknownLanguageGivesBlankDocumentsButEnglishMenuTextsAndNoControlsScreen() {
            LoadScene("Map_Office");
            Settings.Lang = "XX";
            TextAssetsManager.LangChanged();

            Player.Instance.ReadItem(ItemCode.AtticLetter);
            // With an unknown language the document comes out blank, yet a menu lookup still falls
            // back to English and the controls screen lists nothing.
            Assert.Equal("", Player.Instance.readingPanelTextUI.text);
            Assert.Equal("Take", TextAssetsManager.GetText("Take"));
            Assert.Empty(MenuTests.ShownControls());
            NoExceptions();
        }
    }
}
