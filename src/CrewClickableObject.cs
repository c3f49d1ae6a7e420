using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Clickable body of a crew member; the pool links it to its Crew through crew and crewRefUID
/// ("-1" while the body is in the pool). The lens flags say whether the crew lens shows it, keeps
/// it shown, or keeps it hidden.
/// </summary>
public class CrewClickableObject : ClickableObject
{
    [Header("Crew Object Properties")]
    public Crew crew;
    public string crewRefUID = "-1";
    public Animator animator;
    public NavMeshAgent navMeshAgent;
    public SkinnedMeshRenderer skinnedMeshRenderer;

    [Header("Crew Lens")]
    public bool isCrewLensActive;
    public bool isCrewLensLockedOn;
    public bool isCrewLensLockedOff;
}
