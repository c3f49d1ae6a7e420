/*
 * Rewrites display text by wrapping configured phrases in TextMeshPro rich-text tags. Each method
 * copies the input and runs string.Replace with a case-insensitive ordinal match once per phrase,
 * list after list, returning the rewritten string. The list entry, not the matched text, is
 * written back, so the output takes the list's casing. The methods do not call each other, so
 * callers pick one or chain several. ClickLinkCallback answers the link ID that SetKeyWordLink
 * writes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
public class SpecialWordsManager : ScriptableObject
{
    #region Variables

    [Header("Special Word Colours")]
    public List<string> allKeyPhrases = new List<string>(); // a list of all the phrases that could need attention. these phrases may or may not have specific functionality.
    public List<string> allPowerRelatedPhrases = new List<string>();
    public List<string> allResourceRelatedPhrases = new List<string>();
    public List<string> allBuildingRelatedPhrases = new List<string>();
    public List<string> allOxygenRelatedPhrases = new List<string>();
    public List<string> allFoodRelatedPhrases = new List<string>();
    public List<string> allScienceRelatedPhrases = new List<string>();

    [Header("Special Word Colours")]
    public Color buildingColour;
    public Color keyPhraseColour;
    public Color resourceColour;
    public Color fuelColour;
    public Color oxygenColour;
    public Color foodColour;
    public Color scienceColour;
    #endregion

    #region Methods

    public string SetKeyWordUpperCase(string currentText)
    {
        string newString = currentText;
        // Example: with "power" listed, "Low POWER" becomes "Low <uppercase>power</uppercase>". An
        // empty entry in any list makes string.Replace throw ArgumentException.
        for (int i = 0; i < allKeyPhrases.Count; i++)
        {
            newString = newString.Replace(allKeyPhrases[i], "<uppercase>" + allKeyPhrases[i] + "</uppercase>", System.StringComparison.OrdinalIgnoreCase);
        }

        return newString;
    }
    public string SetKeyWordItalic(string currentText)
    {
        string newString = currentText;
        for (int i = 0; i < allKeyPhrases.Count; i++)
        {
            newString = newString.Replace(allKeyPhrases[i], "<i>" + allKeyPhrases[i] + "</i>", System.StringComparison.OrdinalIgnoreCase);
        }

        return newString;
    }
    public string SetKeyWordSprite(string currentText)
    {
        string newString = currentText;
        for (int i = 0; i < allKeyPhrases.Count; i++)
        {
             // Only an opening sprite tag is inserted in front of each phrase, so the phrase text
             // stays and an icon is drawn before it; no closing tag is written.
             newString= newString.Replace(allKeyPhrases[i], "<sprite index=1"+">"+allKeyPhrases[i], System.StringComparison.OrdinalIgnoreCase);
        }

        return newString;
    }
    public string SetKeyWordBold(string currentText)
    {
        string newString = currentText;
        for (int i = 0; i < allKeyPhrases.Count; i++)
        {
            newString = newString.Replace(allKeyPhrases[i], "<b>" + allKeyPhrases[i] + "</b>", System.StringComparison.OrdinalIgnoreCase);
        }

        return newString;
    }
    public string SetKeyWordLink(string currentText)
    {
        string newString = currentText;
        for (int i = 0; i < allKeyPhrases.Count; i++)
        {
            // Every phrase gets the same link ID, the one ClickLinkCallback checks for.
            newString = newString.Replace(allKeyPhrases[i], "<link="+"test" +">"+allKeyPhrases[i]+"</link>", System.StringComparison.OrdinalIgnoreCase);
        }

        return newString;
    }
    public string SetKeyWordUnderline(string currentText)
    {
        string newString = currentText;
        for (int i = 0; i < allKeyPhrases.Count; i++)
        {
            newString = newString.Replace(allKeyPhrases[i], "<u>" + allKeyPhrases[i] + "</u>", System.StringComparison.OrdinalIgnoreCase);
        }

        return newString;
    }
    public string SetCustomStyle(string currentText)
    {
        string newString = currentText;
        for (int i = 0; i < allKeyPhrases.Count; i++)
        {
            // Lists run in a fixed order and each pass scans the already tagged text, so a phrase
            // in two lists ends up with nested style tags, the later list's tag inside; each style
            // name must exist in the text's style sheet.
            newString = newString.Replace(allKeyPhrases[i], "<style=KeyPhrase>" + allKeyPhrases[i] + "</style>", System.StringComparison.OrdinalIgnoreCase);
        }

        for (int i = 0; i < allPowerRelatedPhrases.Count; i++)
        {
            newString = newString.Replace(allPowerRelatedPhrases[i], "<style=PowerPhrase>" + allPowerRelatedPhrases[i] + "</style>", System.StringComparison.OrdinalIgnoreCase);
        }

        for (int i = 0; i < allResourceRelatedPhrases.Count; i++)
        {
            newString = newString.Replace(allResourceRelatedPhrases[i], "<style=ResourcePhrase>" + allResourceRelatedPhrases[i] + "</style>", System.StringComparison.OrdinalIgnoreCase);
        }

        for (int i = 0; i < allOxygenRelatedPhrases.Count; i++)
        {
            newString = newString.Replace(allOxygenRelatedPhrases[i], "<style=OxyPhrase>" + allOxygenRelatedPhrases[i] + "</style>", System.StringComparison.OrdinalIgnoreCase);
        }

        for (int i = 0; i < allFoodRelatedPhrases.Count; i++)
        {
            newString = newString.Replace(allFoodRelatedPhrases[i], "<style=FooPhrase>" + allFoodRelatedPhrases[i] + "</style>", System.StringComparison.OrdinalIgnoreCase);
        }

        for (int i = 0; i < allScienceRelatedPhrases.Count; i++)
        {
            newString = newString.Replace(allScienceRelatedPhrases[i], "<style=SciPhrase>" + allScienceRelatedPhrases[i] + "</style>", System.StringComparison.OrdinalIgnoreCase);
        }

        return newString;
    }
    public string SetKeyWordColours(string currentText)  
    {
        string newString = currentText;
        for (int i = 0; i < allKeyPhrases.Count; i++)
        {
             // ToHtmlStringRGB gives six hex digits without alpha, so colour alpha is dropped;
             // pure red yields <color=#FF0000>.
             newString = newString.Replace(allKeyPhrases[i], "<color=#" + ColorUtility.ToHtmlStringRGB(keyPhraseColour)+">" + allKeyPhrases[i] + "</color>", System.StringComparison.OrdinalIgnoreCase);
        }

        for (int i = 0; i < allPowerRelatedPhrases.Count; i++)
        {
            newString = newString.Replace(allPowerRelatedPhrases[i], "<color=#" + ColorUtility.ToHtmlStringRGB(fuelColour)+">" + allPowerRelatedPhrases[i] + "</color>", System.StringComparison.OrdinalIgnoreCase);
        }

        for (int i = 0; i < allResourceRelatedPhrases.Count; i++)
        {
            newString = newString.Replace(allResourceRelatedPhrases[i], "<color=#" + ColorUtility.ToHtmlStringRGB(resourceColour) + ">" + allResourceRelatedPhrases[i] + "</color>", System.StringComparison.OrdinalIgnoreCase);
        }

        for (int i = 0; i < allFoodRelatedPhrases.Count; i++)
        {
            newString = newString.Replace(allFoodRelatedPhrases[i], "<color=#" + ColorUtility.ToHtmlStringRGB(foodColour) + ">" + allFoodRelatedPhrases[i] + "</color>", System.StringComparison.OrdinalIgnoreCase);
        }

        for (int i = 0; i < allScienceRelatedPhrases.Count; i++)
        {
            newString = newString.Replace(allScienceRelatedPhrases[i], "<color=#" + ColorUtility.ToHtmlStringRGB(scienceColour) + ">" + allScienceRelatedPhrases[i] + "</color>", System.StringComparison.OrdinalIgnoreCase);
        }

        // Oxygen runs last here, unlike SetCustomStyle, where it comes before food and science;
        // the order only matters for phrases listed twice.
        for (int i = 0; i < allOxygenRelatedPhrases.Count; i++)
        {
            newString = newString.Replace(allOxygenRelatedPhrases[i], "<color=#" + ColorUtility.ToHtmlStringRGB(oxygenColour) + ">" + allOxygenRelatedPhrases[i] + "</color>", System.StringComparison.OrdinalIgnoreCase);
        }

        return newString;
    }

    public void ClickLinkCallback(string linkID)
    {
        // Any link ID other than the fixed one written by SetKeyWordLink does nothing.
        if(linkID == "test")
        {
            Debug.Log("I just clicked the test link");
        }
    }

    #endregion
}
