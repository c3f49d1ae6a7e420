/*
 * Keeps one TagGroup in tagDictionary per pair of tagged object and TagType; each group holds a
 * list of TagInformation entries and a single UI tag built by the status-tag menu controller.
 * Initialise subscribes to the sonar tower's scanned resources, points of interest and habitats,
 * and to tracked habitats. Items added to those collections create entries with ID "1" through
 * RequestTag, and items removed drop them through RemoveTagProcess. RequestTag merges entries by
 * ID into an existing group, and the group's UI sprite follows its highest-priority entry. Groups
 * are saved per tagged object under its SavableEntity unique ID and rebuilt on load by passing
 * each entry back through RequestTag.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using UnityEngine;



public class StatusTagController : MonoBehaviour, IInitialise, ISaveable 
{
    /// <summary>
    /// Tuple keys compare by value, so a freshly built (object, TagType) tuple finds the entry made
    /// for the same object and type. The key object is whatever the caller passed: the collection
    /// item (such as a Resource) for scan events, or the ClickableObject on load. The group's
    /// followObject is instead the GameObject from the TagInformation.
    /// </summary>
    public Dictionary<System.Tuple<object, TagType>, TagGroup> tagDictionary = new Dictionary<System.Tuple<object, TagType>, TagGroup>();
    SonarTowerManager sonarTowerManager;
    MenuControllerStatusTags menuControllerStatusTags;

    /// <summary>
    /// Changes to these collections create or remove tags only after this runs. The habitat handler
    /// is subscribed to two collections, so a habitat already tagged from one is skipped by the
    /// ContainsKey check when it enters the other.
    /// </summary>
    public void Initialise(bool isLoaded)
    {
        sonarTowerManager = SceneReferenceController.SR.sonarTowerManager;
        menuControllerStatusTags = SceneReferenceController.SR.menuController.menuControllerStatusTags;

        sonarTowerManager.scannedResources.CollectionChanged += CheckResourceStatusTags;
        sonarTowerManager.scannedPointsOfInterest.CollectionChanged += CheckPOIScannedObjectStatusTags;
        sonarTowerManager.scannedHabitats.CollectionChanged += CheckHabitatStatusTags;

        SceneReferenceController.SR.wildlifeAcquisitionManager.trackedHabitats.CollectionChanged += CheckHabitatStatusTags;
    }




    public void RequestTag(object objectToTag, TagInformation tagInfo) //adds the tag type to the associated clickable object tag grouping, if it already exists or not
    {

        if (objectToTag == null)
        {
            Debug.LogError("Object to Tag is null of TagInformation: " + tagInfo.ToString());
            return;
        }
        Tuple<object, TagType> key = new Tuple<object, TagType>(objectToTag, tagInfo.tagType); //We create our key from the clickable object and tag type
        if (tagDictionary.ContainsKey(key)) //If our dictonary contains this tag type already, go through the query process
        {
            TagGroup foundTagGroup = tagDictionary[key];
            bool isTagFound = false;
            for (int i = 0; i < foundTagGroup.statusTagList.Count; i++) //For each possible sub-tag within our main tag, check for a string ID match with all existing tag IDs
            {

                // A matching ID leaves the list unchanged but still refreshes the sprite, so
                // repeated requests, such as on load or a re-scan, add no duplicates.
                if (foundTagGroup.statusTagList[i].ID == tagInfo.ID) //If we get a match (can be multiple of different types), don't add
                {
                    isTagFound = true;
                    UpdateTagGroupSprite(foundTagGroup);
                }
            }
            if (!isTagFound) //If the loop is completed without finding a match, add it to the list and update
            {
                foundTagGroup.statusTagList.Add(tagInfo);
                // ObjectTag UIs also keep their own list of event IDs, kept in step with
                // statusTagList here and in RemoveObjectiveTagProcess.
                if (foundTagGroup.uiTag is ObjectTag)
                {
                    ((ObjectTag)foundTagGroup.uiTag).associatedEventUID.Add(tagInfo.ID);
                }
                tagDictionary[key] = foundTagGroup; //assign this new information to our dictionary
                
                UpdateTagGroupSprite(foundTagGroup);
            }
        }
        else //Otherwise, create a new entry and tag in the dictionary
        {
            CreateNewTagGroup(objectToTag, tagInfo);
        }
    }

    /// <summary>
    /// The sprite index is the int value of the highest-priority entry's tagStatus; with entries of
    /// priority 1 and 2, the priority-2 entry's status picks the sprite. Only ObjectTag and
    /// BuildingStatusTag UIs have their sprite changed.
    /// </summary>
    public void UpdateTagGroupSprite(TagGroup tagGroup)
    {
        if (tagGroup.uiTag.GetComponent<ObjectTag>() != null)
        {
            tagGroup.uiTag.GetComponent<ObjectTag>().objectTagImage.sprite = SceneReferenceController.SR.menuController.menuControllerStatusTags.objectStatusTagSprites[(int)tagGroup.ReturnHighestTag().tagStatus];
        }

        if (tagGroup.uiTag.GetComponent<BuildingStatusTag>() != null)
        {
            tagGroup.uiTag.GetComponent<BuildingStatusTag>().objectTagImage.sprite = SceneReferenceController.SR.menuController.menuControllerStatusTags.objectStatusTagSprites[(int)tagGroup.ReturnHighestTag().tagStatus];
        }
    }

    /// <summary>
    /// followObject and its name come from tagInfo.objectToTag, not from the key object; the UI tag
    /// is built only after the group is stored in the dictionary.
    /// </summary>
    public void CreateNewTagGroup(object objectToTag, TagInformation tagInfo)
    {
        Tuple<object, TagType> key = new Tuple<object, TagType>(objectToTag, tagInfo.tagType);
        TagGroup newTagGroup = new TagGroup(); //Create the tag group that will follow our object
        
        newTagGroup.followObjectName = tagInfo.objectToTag.name;
        newTagGroup.followObject = tagInfo.objectToTag;
        newTagGroup.statusTagList.Add(tagInfo); //Add the tag to our new tag group
        tagDictionary.Add(key, newTagGroup); //Add our key and tag group to the dictionary

        CrewNewTagGameObject(tagInfo, newTagGroup);
    }

    /// <summary>
    /// Picks the menu-controller factory for the tag type and stamps that type on the created
    /// UITag. Submarine reuses the habitat factory with its own type, and None builds an object tag
    /// and logs an error. Biome and any unlisted type get no UI, so uiTag stays null.
    /// </summary>
    public void CrewNewTagGameObject(TagInformation tagInformation, TagGroup newTagGroup)
    {
        switch (tagInformation.tagType)
        {
            default:
                break;
            case TagType.None:
                newTagGroup.uiTag = menuControllerStatusTags.CreateObjectTag(tagInformation);
                Debug.LogError("Tag with no type: " + tagInformation.tagStatus.ToString());
                break;
            case TagType.Building:
                newTagGroup.uiTag = menuControllerStatusTags.CreateBuildingTag(tagInformation);
                newTagGroup.uiTag.tagType = TagType.Building;
                break;
            case TagType.PointOfInterest:
                newTagGroup.uiTag = menuControllerStatusTags.CreatePointOfInterestTag(tagInformation);
                newTagGroup.uiTag.tagType = TagType.PointOfInterest;
                break;
            case TagType.Resource:
                newTagGroup.uiTag = menuControllerStatusTags.CreateResourceTag(tagInformation);
                newTagGroup.uiTag.tagType = TagType.Resource;
                break;
            case TagType.Habitat:
                newTagGroup.uiTag = menuControllerStatusTags.CreateHabitatTag(tagInformation);
                newTagGroup.uiTag.tagType = TagType.Habitat;
                break;
            case TagType.Submarine:
                newTagGroup.uiTag = menuControllerStatusTags.CreateHabitatTag(tagInformation);
                newTagGroup.uiTag.tagType = TagType.Submarine;
                break;
            case TagType.ObjectTag:
                newTagGroup.uiTag = menuControllerStatusTags.CreateObjectTag(tagInformation);
                newTagGroup.uiTag.tagType = TagType.ObjectTag;
                break;
            case TagType.Biome:
                break;
        }
    }

    /// <summary>
    /// Each removed resource loses its entry with ID "1". Each added resource not yet keyed gets a
    /// priority-1 entry with status RawMaterial, or Fuel for fuel resources, unless it is Lit, in
    /// which case it gets no tag. Added items are cast to Resource, so the collection must hold
    /// only Resources.
    /// </summary>
    public void CheckResourceStatusTags(object senderTagPair, NotifyCollectionChangedEventArgs args)
    {
        var old = args.OldItems;
        var recent = args.NewItems;

        //remove tag of all removed objects

        if (old != null)
        {
            for (int i = 0; i < old.Count; i++)
            {
                Tuple<object, TagType> dictionaryKey = new Tuple<object, TagType>(old[i], TagType.Resource);
                RemoveTagProcess(dictionaryKey, "1");
            }
        }

        //add tags to entered objects
        if (recent != null)
        {
            for (int i = 0; i < recent.Count; i++)
            {
                Tuple<object, TagType> dictionaryKey = new Tuple<object, TagType>(recent[i], TagType.Resource);
                if (!tagDictionary.ContainsKey(dictionaryKey))
                {
                    Resource resource = (Resource)recent[i];
                    if (!resource.Lit)
                    {
                        TagInformation tagInfo = new TagInformation() { tagType = TagType.Resource, ID = "1", tagPriority = 1f, tagStatus = SubTagTypes.RawMaterial, objectToTag = resource.gameObject, objectPosition = resource.transform.position };
                        if (resource.resourceCategory == ResourceCategory.Fuel)
                        {
                            tagInfo.tagStatus = SubTagTypes.Fuel;
                        }
                        RequestTag(dictionaryKey.Item1, tagInfo);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same flow as the resource handler, for points of interest, with status Unknown and no
    /// category switch.
    /// </summary>
    public void CheckPOIScannedObjectStatusTags(object sender, NotifyCollectionChangedEventArgs args)
    {
        var old = args.OldItems;
        var recent = args.NewItems;

        //remove tag of all removed objects
        if (old != null)
        {
            for (int i = 0; i < old.Count; i++)
            {
                Tuple<object, TagType> dictionaryKey = new Tuple<object, TagType>(old[i], TagType.PointOfInterest);
                RemoveTagProcess(dictionaryKey, "1");
            }
        }

        //add tags to entered objects
        if (recent != null)
        {
            for (int i = 0; i < recent.Count; i++)
            {
                Tuple<object, TagType> dictionaryKey = new Tuple<object, TagType>(recent[i], TagType.PointOfInterest);
                if (!tagDictionary.ContainsKey(dictionaryKey))
                {
                    PointOfInterest poi = (PointOfInterest)recent[i];
                    if (!poi.Lit)
                    {
                        TagInformation tagInfo = new TagInformation() { tagType = TagType.PointOfInterest, ID = "1", tagPriority = 1f, tagStatus = SubTagTypes.Unknown, objectToTag = poi.gameObject, objectPosition = poi.transform.position };
                        RequestTag(dictionaryKey.Item1, tagInfo);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Biome entries follow the biome's gameObjectReference and have no Lit check, unlike the other
    /// handlers.
    /// </summary>
    public void CheckBiomeStatusTags(object sender, NotifyCollectionChangedEventArgs args)
    {
        var old = args.OldItems;
        var recent = args.NewItems;

        //remove tag of all removed objects
        if (old != null)
        {
            for (int i = 0; i < old.Count; i++)
            {
                Tuple<object, TagType> dictionaryKey = new Tuple<object, TagType>(old[i], TagType.Biome);
                RemoveTagProcess(dictionaryKey, "1");
            }
        }

        //add tags to entered objects
        if (recent != null)
        {
            for (int i = 0; i < recent.Count; i++)
            {
                Tuple<object, TagType> dictionaryKey = new Tuple<object, TagType>(recent[i], TagType.Biome);
                if (!tagDictionary.ContainsKey(dictionaryKey))
                {
                    Biome biome = (Biome)recent[i];
                    TagInformation tagInfo = new TagInformation() { tagType = TagType.Biome, ID = "1", tagPriority = 1f, tagStatus = SubTagTypes.Biome, objectToTag = biome.gameObjectReference.gameObject, objectPosition = biome.gameObjectReference.transform.position };
                    RequestTag(dictionaryKey.Item1, tagInfo);
                }
            }
        }
    }

    /// <summary>
    /// Same flow as the other handlers; habitat entries also carry the localised "_Habitat" text as
    /// primaryText.
    /// </summary>
    public void CheckHabitatStatusTags(object sender, NotifyCollectionChangedEventArgs args)
    {
        var old = args.OldItems;
        var recent = args.NewItems;

        //remove tag of all removed objects
        if (old != null)
        {
            for (int i = 0; i < old.Count; i++)
            {
                Tuple<object, TagType> dictionaryKey = new Tuple<object, TagType>(old[i], TagType.Habitat);
                RemoveTagProcess(dictionaryKey, "1");
            }
        }

        //add tags to entered objects
        if (recent != null)
        {
            for (int i = 0; i < recent.Count; i++)
            {
                Tuple<object, TagType> dictionaryKey = new Tuple<object, TagType>(recent[i], TagType.Habitat);
                if (!tagDictionary.ContainsKey(dictionaryKey))
                {
                    Habitat habitat = (Habitat)recent[i];
                    if (!habitat.Lit)
                    {
                        TagInformation tagInfo = new TagInformation() { tagType = TagType.Habitat, ID = "1", tagPriority = 1f, tagStatus = SubTagTypes.Habitat, objectToTag = habitat.gameObject, objectPosition = habitat.transform.position, primaryText = Assets.SimpleLocalization.LocalizationManager.Localize("_Habitat") };
                        RequestTag(dictionaryKey.Item1, tagInfo);
                    }
                }
            }
        }
    }


    //When removing our tags from the dictionary system, we recieve the event notifaction saying an objectWithTags has left range, and we pass through its string UID so that we can then find a tag with a matching associatedEventID
    public void RemoveTagProcess(object senderTagPair, string tagID)
    {
        // This placeholder key is kept when no group matches, and the ContainsKey check below then
        // finds nothing unless a Biome group keyed on null exists.
        Tuple<object, TagType> key = new Tuple<object, TagType>(null, TagType.Biome);
        foreach (KeyValuePair<Tuple<object, TagType>, TagGroup> pair in tagDictionary)
        {
            // senderTagPair may be a full (object, TagType) key or the tagged object itself, which
            // is matched by reference against Item1. A bare object matches groups of every type,
            // and the last matching group that holds tagID is chosen. The loop only reads the
            // dictionary, and the removal happens after it.
            if (pair.Key.Equals(senderTagPair) || pair.Key.Item1 == senderTagPair)
            {
                if (pair.Value.statusTagList.FirstOrDefault(x => x.ID == tagID) != null)
                {
                    key = pair.Key;
                }
            }
        }

        if (tagDictionary.ContainsKey(key))
        {

            TagInformation foundTagToRemove = tagDictionary[key].statusTagList.FirstOrDefault(x => x.ID == tagID);
            // A missing entry is logged, but the steps continue; removing null from the list then
            // changes nothing.
            if (foundTagToRemove == null)
            {
                Debug.LogError("Tried to remove tag that doesn't exist: object = " + key.ToString());
            }

            if(tagDictionary[key].followObject == null) //The tagged object is gone, so the tag is left as it is
            {
                return;
            }

            tagDictionary[key].statusTagList.Remove(foundTagToRemove);
            
            if (tagDictionary[key].uiTag is ObjectTag)
            {
                RemoveObjectiveTagProcess(tagDictionary[key], tagID);
            }
            
            // This runs before the empty check, so a group emptied here gets the sprite for a
            // default TagInformation's status just before it is destroyed.
            UpdateTagGroupSprite(tagDictionary[key]);

            // Removing the last entry destroys the UI GameObject and deletes the dictionary entry
            // together.
            if (tagDictionary[key].statusTagList.Count == 0)
            {
                Destroy(tagDictionary[key].uiTag.gameObject);
                tagDictionary.Remove(key);
            }
        }
    }

    public void RemoveObjectiveTagProcess(TagGroup tagGroup, string tagID)
    {
        ((ObjectTag)tagGroup.uiTag).associatedEventUID.Remove(tagID);
    }

    /// <summary>
    /// Iterates a ToList copy so entries can be removed inside the loop. It matches only on the
    /// key's object, so tags of every type on that object are destroyed.
    /// </summary>
    public void RemoveAllTagsProcess(object sender, object clickableObject)
    {
        foreach (KeyValuePair<Tuple<object, TagType>, TagGroup> pair in tagDictionary.ToList())
        {
            if (pair.Key.Item1.Equals(clickableObject))
            {
                Destroy(tagDictionary[pair.Key].uiTag.gameObject);
                tagDictionary.Remove(pair.Key);
            }
        }
    }

    /// <summary>
    /// Each inner list holds one TagGroup's entries, all stamped with the tagged object's unique
    /// ID.
    /// </summary>
    [System.Serializable]
    public struct SavableEntityData
    {
        public List<List<TagInformation.TagData>> tags;
    }

    public object SaveData()
    {
        SavableEntityData savableEntityData = new SavableEntityData() { tags = new List<List<TagInformation.TagData>>(0) };

        // An active habitat lens is turned off before the tags are gathered, so saving changes
        // that lens state.
        if (SceneReferenceController.SR.lensController.habitatLensActive)
        {
            SceneReferenceController.SR.lensController.ToggleHabitatLens(false);
        }

        foreach (KeyValuePair<Tuple<object, TagType>, TagGroup> pair in tagDictionary)
        {
            // Groups whose followObject is gone are logged and left out; every other follow object
            // needs a SavableEntity component to supply its uniqueId.
            if (pair.Value.followObject != null)
            {
                string id = pair.Value.followObject.GetComponent<SavableEntity>().uniqueId;
                savableEntityData.tags.Add(pair.Value.GetSaveData(id));
            }
            else
            {
                Debug.LogError("Save Error: Tried to save TagGroup with null followObject" + System.Environment.StackTrace);
            }          
        }

        return savableEntityData;
    }

    public void LoadData(object loadData)
    {

        SavableEntityData savableEntityData = (SavableEntityData)loadData;
        // Fetched here as well, so the tag UIs built during loading have the menu controller even
        // if Initialise has not run yet.
        menuControllerStatusTags = SceneReferenceController.SR.menuController.menuControllerStatusTags;

        for (int i = 0; i < savableEntityData.tags.Count; i++)
        {
            ClickableObject requiredCO;
            // The first record's objectToTagID identifies the whole group, since GetSaveData
            // stamps the same ID on every record.
            if (savableEntityData.tags[i][0].objectToTagID != "biome")
            {
                requiredCO = SceneReferenceController.SR.prefabManager.GetUniqueClickableObject(savableEntityData.tags[i][0].objectToTagID);
            } else
            {
                //Biomes no longer use the clickableObject system, so tags from older saves are skipped here
                Debug.LogError("Load Error: Tried to load (old) biome tag, this tag creation has been skipped." + System.Environment.StackTrace);
                continue;
            }

            // If the object is not found, the error is logged and all records of that group are
            // skipped.
            if (requiredCO == null)
            {
                Debug.LogError("Tried to create tag with null clickable object");
            }
            else
            {
                for (int j = 0; j < savableEntityData.tags[i].Count; j++)
                {
                    // Each entry is rebuilt with objectToTag set to the found object's GameObject,
                    // and all entries share the ClickableObject key. The first entry therefore
                    // creates the group and the rest merge into it through RequestTag, which drops
                    // duplicate IDs.
                    TagInformation tagInfo = new TagInformation() { ID = savableEntityData.tags[i][j].ID, isSnappedToScreen = savableEntityData.tags[i][j].isSnappedToScreen, tagType = savableEntityData.tags[i][j].tagType, tagPriority = savableEntityData.tags[i][j].tagPriority, tagStatus = savableEntityData.tags[i][j].objectStatus, objectToTag = requiredCO.gameObject, objectPosition = (Vector3)savableEntityData.tags[i][j].objectPosition, primaryText = savableEntityData.tags[i][j].primaryText, messsageObjectRef = savableEntityData.tags[i][j].messsageObjectRef, eventRef = savableEntityData.tags[i][j].eventRef };
                    Tuple<object, TagType> key = new Tuple<object, TagType>(requiredCO, tagInfo.tagType);
                    RequestTag(key.Item1, tagInfo);
                }
            }
        }
    }
}
