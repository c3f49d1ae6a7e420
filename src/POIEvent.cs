/*
 * Base for point-of-interest events. It holds alert text keys and outcome messages for success and
 * for failure in four kinds (genome, resource, research and breakthrough), plus an alert for
 * ignoring the event. It also holds the associated crew member, a completion flag and whether the
 * sub is destroyed on failure.
 */
using Assets.SimpleLocalization;
using UnityEngine;
using UnityEngine.UI;

public class POIEvent : EventBase
{
    #region Serialized Fields

    /// <summary>
    /// The alert keys are protected for subclasses, while the outcome messages are private to this
    /// class.
    /// </summary>
    [SerializeField][Header("POI Event Properties")]
    protected string outcomeAlertGenomeSuccess;
    [SerializeField]
    protected string outcomeAlertResourceSuccess;
    [SerializeField]
    protected string outcomeAlertResearchSuccess;
    [SerializeField]
    protected string outcomeAlertBreakthroughSuccess;
    [SerializeField]
    protected string outcomeAlertGenomeFailure;
    [SerializeField]
    protected string outcomeAlertResourceFailure;
    [SerializeField]
    protected string outcomeAlertResearchFailure;
    [SerializeField]
    protected string outcomeAlertBreakthroughFailure;
    [SerializeField]
    protected string outcomeAlertIgnore;

    [SerializeField]
    MessageObject outcomeMessageGenomeSuccess;

    [SerializeField]
    MessageObject outcomeMessageResourceSuccess;

    [SerializeField]
    MessageObject outcomeMessageResearchSuccess;

    [SerializeField]
    MessageObject outcomeMessageBreakthroughSuccess;

    [SerializeField]
    MessageObject outcomeMessageGenomeFailure;

    [SerializeField]
    MessageObject outcomeMessageResourceFailure;

    [SerializeField]
    MessageObject outcomeMessageResearchFailure;

    [SerializeField]
    MessageObject outcomeMessageBreakthroughFailure;

    #endregion

    #region Public Fields

    [HideInInspector]
    public Crew associatedCrew;

    [HideInInspector]
    public bool eventComplete;

    /// <summary>
    /// Defaults to true for each event unless changed in the inspector.
    /// </summary>
    public bool destroySubOnFailure = true;

    #endregion
}
