/*
 * Wraps LocalizationManager.Localize so that a string which makes it throw KeyNotFoundException
 * comes back unchanged instead; other exceptions still propagate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.SimpleLocalization
{
    public class LocalizationHelper
    {
        public static string TryToLocalize(string pPossibleKey)
        {
            try
            {
                return LocalizationManager.Localize(pPossibleKey);
            }
            catch (KeyNotFoundException)
            {
                return pPossibleKey;
            }
        }
        
        public static string TryToLocalize(string pPossibleKey, object[] pVars)
        {
            try
            {
                return LocalizationManager.Localize(pPossibleKey, pVars);
            }
            catch (KeyNotFoundException)
            {
                // When the key lookup fails, the key itself is used as the format string, so
                // "Score {0}" with { 5 } gives "Score 5".
                return string.Format(pPossibleKey, pVars);
            }
        }
    }
}
