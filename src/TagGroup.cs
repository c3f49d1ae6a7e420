/*
 * Holds every tag entry for one tagged object together with the single UI tag that shows them; it
 * also picks the highest-priority entry for display and turns the entries into save records.
 */
using System.Collections.Generic;
using UnityEngine;



public class TagGroup
{
    public UITag uiTag; //Our object tag site class
    public string followObjectName;
    public GameObject followObject; //The ClickableObject that will be followed/tagged

    public List<TagInformation> statusTagList = new List<TagInformation>();

    /// <summary>
    /// Returns the first entry with the strictly greatest tagPriority, so ties keep the earlier
    /// entry: priorities 1, 3, 3 return the second entry. An empty list returns a new
    /// TagInformation with default fields.
    /// </summary>
    public TagInformation ReturnHighestTag()
    {
        TagInformation tagToReturn = new TagInformation();
        for (int i = 0; i < statusTagList.Count; i++)
        {
            if (i == 0)
            {
                tagToReturn = statusTagList[i];
            }
            else
            {
                if (statusTagList[i].tagPriority > tagToReturn.tagPriority)
                {
                    tagToReturn = statusTagList[i];
                }
            }
        }
        return tagToReturn;
    }

    /// <summary>
    /// Every record gets the same object ID, which is why LoadData can locate the tagged object
    /// from the first record alone.
    /// </summary>
    public List<TagInformation.TagData> GetSaveData(string ID)
    {
        List<TagInformation.TagData> tagData = new List<TagInformation.TagData>(statusTagList.Count);
        for(int i = 0; i < statusTagList.Count; i++)
        {
            tagData.Add(statusTagList[i].GetTagData(ID));
        }
        return tagData;
    }
}
