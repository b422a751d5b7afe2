using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// To get locally specific text for the current game language
/// </summary>
public static class TextAssetsManager
{
    private static Dictionary<string, string> texts = new Dictionary<string, string>();

    /// <summary>
    /// Reload all texts based on the current chosen language
    /// </summary>
    public static void LangChanged()
    {
        texts.Clear();

        LoadTexts("MenuTexts");
        LoadTexts("GeneralNarrationAndInventoryTexts");
    }

    /// <summary>
    /// Retrieve a text based on the text id
    /// </summary>
    /// <param name="id">A unique id for the text</param>
    /// <returns>The text in a specific language or an empty string if the id cannot be found</returns>
    public static string GetText(string id)
    {
        // Ensures Settings.Lang is loaded before texts are picked by language.
        Settings.Init();

        // An empty dictionary means nothing is cached yet; the two common files load lazily.
        if (texts.Count == 0)
        {
            LoadTexts("MenuTexts");
            LoadTexts("GeneralNarrationAndInventoryTexts");
        }

        if (texts.ContainsKey(id))
        {
            return texts[id];
        }
        else
        {
            // Intro and rare texts load only on a miss. They are merged into the cache without
            // clearing, so later reloads of the same file only log duplicate warnings.
            if (id.StartsWith("INTRO"))
            {
                LoadTexts("IntroTexts");

                if (texts.ContainsKey(id))
                {
                    return texts[id];
                }
                
            }
            else
            {
                LoadTexts("RareTexts");

                if (texts.ContainsKey(id))
                {
                    return texts[id];
                }
            }

            Debug.Log(string.Format("TextAssetManager could not find text for id: {0}, lang: {1}", id, Settings.Lang));
        }

        return string.Empty;
    }

    /// <summary>
    /// Load all texts based on the currently set language
    /// </summary>
    private static void LoadTexts(string fileName)
    {
        if (!string.IsNullOrEmpty(fileName))
        {
            TextAsset textAsset = Resources.Load(string.Format("TextAssets/{0}", fileName)) as TextAsset;

            if (textAsset != null)
            {
                XmlDocument xmlDoc = new XmlDocument();
                // No external entities or DTDs are resolved from the XML.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(textAsset.text);

                XmlNodeList textAdvNodes = xmlDoc.SelectNodes("//text");

                foreach (XmlNode textNode in textAdvNodes)
                {
                    // Each text node needs an id attribute, or this throws.
                    string advKey = textNode.Attributes["id"].Value;

                    if (!string.IsNullOrEmpty(advKey))
                    {
                        XmlNode xmlNode = textNode.SelectSingleNode(Settings.Lang);
                        if (xmlNode == null)
                        {
                            // Falls back to English when the current language has no entry; if ENG
                            // is missing too, the InnerText read below throws.
                            xmlNode = textNode.SelectSingleNode("ENG");
                        }

                        // The first loaded value for a key wins; later duplicates are only logged.
                        if (!texts.ContainsKey(advKey))
                        {
                            texts.Add(advKey, xmlNode.InnerText);
                        }
                        else
                        {
                            Debug.LogWarning(string.Format("TextAssetManager.LoadTexts trying to load and add with existing key: {0}, text: {1}, language: {2}", advKey, xmlNode.InnerText, Settings.Lang));
                        }
                    }
                }
            }
            else
            {
                Debug.LogError("Could not load narration file: " + fileName);
            }
        }
        else
        {
            Debug.LogWarning("NO narration file set!");
        }
    }
}
