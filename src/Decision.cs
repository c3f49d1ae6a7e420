/*
 * Serializable data for one decision choice: its text, success chance, success and failure
 * messages and outcome list. The constructor defaults chanceOfSuccess to 100 and leaves outcomes
 * null unless given; hasFailedByChance starts false.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Decision
{
    public string decisionText;
    public int chanceOfSuccess;
    public string successMessageText;
    public string failureMessageText;
    public List<EventOutcome> outcomes;

    public bool hasFailedByChance;

    public Decision(string decisionText = null, int chanceOfSuccess = 100, string successMessageText = null,
        string failureMessageText = null, List<EventOutcome> outcomes =null)
    {
        this.decisionText = decisionText;
        this.chanceOfSuccess = chanceOfSuccess;
        this.successMessageText = successMessageText;
        this.failureMessageText = failureMessageText;
        this.outcomes = outcomes;
    }
}
