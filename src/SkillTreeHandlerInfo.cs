using System.Collections.Generic;

/// <summary>
/// Skill tree save data: the ids of the skills taken.
/// </summary>
[System.Serializable]
public class SkillTreeHandlerInfo
{
    public List<int> unlockedSkillIDs;

    public SkillTreeHandlerInfo(List<int> pUnlockedSkillIDs)
    {
        this.unlockedSkillIDs = pUnlockedSkillIDs;
    }
}
