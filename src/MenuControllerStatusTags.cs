using System.Collections.Generic;
using Assets.SimpleLocalization;
using UnityEngine;

/// <summary>
/// Creates on-screen tags, keeps them on their follow objects, pins flagged tags to the screen edge
/// and shows distance captions for resource-style tags.
/// </summary>
public class MenuControllerStatusTags : MonoBehaviour
{
	[Header("Parent, Sprites & Canvas")]
	public RectTransform statusTagCanvasRect; //Parent of where the status tag is nested

	[SerializeField]
	private GameObject objectHoverPanelParent; //Parent that is used when creating the resource or object tag

	[SerializeField]
	private GameObject statusTagImageParent; //Parent of where the status tag icon is nested

	[SerializeField]
	public List<Sprite>
		objectStatusTagSprites; //List of sprites for relating the priority level of the tag to the referenced object

	public List<Sprite> allResourceTypeSprites;

	[Header("All Runtime Tags")]
	[SerializeField]
	public List<ObjectTag> allObjectTags; //List of object tags that are currently active

	[SerializeField]
	public List<BuildingStatusTag> allBuildingStatusTags; //List of building status tags that are currently active

	[SerializeField]
	public List<ResourceTag> allResourceTags; //List of resource tags that are currently active

	[SerializeField]
	public List<ResourceTag> allBiomeTags; //List of biome tags that are currently active

	[SerializeField]
	public List<ResourceTag> allPointOfInterestTags; //List of point of interest tags that are currently active

	[Header("Tag Prefabs")]
	[SerializeField]
	private GameObject objectTagPrefab; //Main object tag prefab

	[SerializeField]
	private GameObject resourceTagPrefab; //Main resource tag prefab

	[SerializeField]
	private GameObject buildingStatusTagPrefab; //Main building status tag prefab

	//Variables
	[Header("Cached Properties")]
	private Vector2 localPoint;
	private float scale = 1;

	[Header("Tag Groups")]
	public List<UITag> allTags =
		new(); //all tags, for consolidated updating functions

	/// <summary>
	/// Every tag goes through here so it is parented under the hover panel and enters allTags,
	/// which Update ticks each frame.
	/// </summary>
	public void SharedTagCreationFunctionality(UITag uITag)
	{
		// worldPositionStays is false, so the prefab keeps its local layout under the UI parent
		// instead of keeping the world position it was spawned at.
		uITag.transform.SetParent(objectHoverPanelParent.transform, false);

		allTags.Add(uITag);
		// A ResourceTag is added to all three resource-style lists, so resource, biome and point
		// of interest lists always hold the same entries.
		if (uITag as ResourceTag) allResourceTags.Add(uITag as ResourceTag);
		if (uITag as ResourceTag) allBiomeTags.Add(uITag as ResourceTag);
		if (uITag as ResourceTag) allPointOfInterestTags.Add(uITag as ResourceTag);
		if (uITag as BuildingStatusTag) allBuildingStatusTags.Add(uITag as BuildingStatusTag);
	}

	public ObjectTag CreateObjectTag(TagInformation tagInformation)
	{
		//Instantiate prefab
		var spawnedTag = Instantiate(objectTagPrefab, new Vector3(-100, -100, 0), Quaternion.identity);
		var spawnedTagButton = spawnedTag.GetComponent<ObjectTag>();

		// Parenting comes before OnCreation, so the tag is already in its canvas hierarchy and in
		// allTags when it initialises.
		SharedTagCreationFunctionality(spawnedTagButton);

		spawnedTagButton.OnCreation(tagInformation);
		return spawnedTagButton;
	}

	//Create the tag for the objectToTag
	public BuildingStatusTag CreateBuildingTag(TagInformation tagInformation)
	{
		//Instantiate prefab
		var spawnedTag = Instantiate(buildingStatusTagPrefab, new Vector3(-100, -100, 0), Quaternion.identity);
		var spawnedTagButton = spawnedTag.GetComponent<BuildingStatusTag>();

		SharedTagCreationFunctionality(spawnedTagButton);

		spawnedTagButton.OnCreation(tagInformation);
		return spawnedTagButton;
	}

	public ResourceTag CreateResourceTag(TagInformation tagInformation)
	{
		//Instantiate prefab
		var resourceTagGameObject = Instantiate(resourceTagPrefab, new Vector3(-100, -100, 0),
			Quaternion.identity);
		var resourceTag = resourceTagGameObject.GetComponent<ResourceTag>();

		SharedTagCreationFunctionality(resourceTag);

		resourceTag.OnCreation(tagInformation);
		return resourceTag;
	}

	/// <summary>
	/// Uses the resource prefab and is built exactly like CreateResourceTag.
	/// </summary>
	public ResourceTag CreatePointOfInterestTag(TagInformation tagInformation)
	{
		//Instantiate prefab
		var resourceTagGameObject = Instantiate(resourceTagPrefab, new Vector3(-100, -100, 0),
			Quaternion.identity);
		var resourceTag = resourceTagGameObject.GetComponent<ResourceTag>();

		SharedTagCreationFunctionality(resourceTag);

		resourceTag.OnCreation(tagInformation);
		return resourceTag;
	}

	/// <summary>
	/// Uses the resource prefab and is built exactly like CreateResourceTag.
	/// </summary>
	public ResourceTag CreateHabitatTag(TagInformation tagInformation)
	{
		//Instantiate prefab
		var resourceTagGameObject = Instantiate(resourceTagPrefab, new Vector3(-100, -100, 0),
			Quaternion.identity);
		var resourceTag = resourceTagGameObject.GetComponent<ResourceTag>();

		SharedTagCreationFunctionality(resourceTag);

		resourceTag.OnCreation(tagInformation);
		return resourceTag;
	}


	//Run this in Update to update list of tags
	private void Update()
	{
		//General call to tick any cooldowns on tag group (including it's tag)
		for (var i = 0; i < allTags.Count; i++) allTags[i].OnUpdate();

		if (SceneReferenceController.SR.statusTagController)
			foreach (var tagGroup in SceneReferenceController.SR.statusTagController.tagDictionary)
			{
				//Set position of tag to bounds of screen and following an object
				SetStatusTagPosition(tagGroup.Value);

				// Each qualifying group calls ReturnHighestTag again in the GetDistanceInfo call
				// below.
				var tagInformation = tagGroup.Value.ReturnHighestTag();
				//Show position of resource around the player and if it's within range
				if (tagInformation.tagStatus == SubTagTypes.RawMaterial ||
				    tagInformation.tagStatus == SubTagTypes.Fuel || tagInformation.tagStatus == SubTagTypes.Biome ||
				    tagInformation.tagStatus == SubTagTypes.Habitat ||
				    tagInformation.tagType == TagType.PointOfInterest)
				{
					// A null followObject is only logged, and GetDistanceInfo still runs; the
					// distance there comes from objectToTag, not followObject.
					if (tagGroup.Value.followObject == null)
						Debug.LogError("TagGroup has null followObject");
					
					// If uiTag is not a ResourceTag, the cast gives null and GetDistanceInfo will
					// throw on its first member access.
					GetDistanceInfo(tagGroup.Value.uiTag as ResourceTag, tagGroup.Value.ReturnHighestTag());
				}
			}
	}

	//Used to make the status tag follow the position of an object
	private void SetStatusTagPosition(TagGroup tagGroup)
	{
		// Any failure is caught and logged, so one broken tag group does not stop the loop for the
		// other groups.
		try
		{
			//get screen bounds of object
			var tagPosition = SceneReferenceController.SR.mainCamera.WorldToScreenPoint(
				tagGroup.followObject.transform.position);

			//Stop tag rotating to opposite side of screen if object is behind camera
			if (tagPosition.z < 0) tagPosition *= -1;

			//Get local position relative to the object hover panel - we are pretending that tag is on object hover panel
			RectTransformUtility.ScreenPointToLocalPointInRectangle(
				SceneReferenceController.SR.menuController.menuControllerThreat.threatCanvasRect, tagPosition,
				SceneReferenceController.SR.mainCamera, out localPoint);

			TagInformation highestTag = tagGroup.ReturnHighestTag();
			//if tag is snapped to side of screen - ignore the humans (as not need to know)
			if (highestTag.isSnappedToScreen || highestTag.tagStatus == SubTagTypes.Crew ||
				highestTag.tagStatus == SubTagTypes.Objective || highestTag.tagStatus == SubTagTypes.TimedTag ||
				highestTag.tagStatus == SubTagTypes.PointOfInterestEvent)
			{
				//if status tag goes out of screen area change sees so it stores onto side of screen
				localPoint = GetPinnedTagPosition(tagPosition);

				// scale is a cached field and is only ever set here; it starts at 1.
				scale = 1;
			}

			//Offset location 40
			localPoint = new Vector2(localPoint.x, localPoint.y + 40);

			//Move tag according to local position
			tagGroup.uiTag.transform.localPosition = localPoint;
			//Scale tag accordingly
			tagGroup.uiTag.transform.localScale = new Vector3(scale, scale, scale);
		}
		catch (System.Exception e)
		{
			string isNull = "";
			string notNull = "";
			if (tagGroup == null)
				isNull = "tagGroup null.";
			else if (tagGroup.followObject == null)
				isNull = "followObjectName: " + tagGroup.followObjectName;
			else
				notNull = "followObjectName: " + tagGroup.followObject.name;

			Debug.LogError("Status Tag Set Position Failed. " + isNull + notNull + " - " + e.StackTrace);
		}
	}


	/// <summary>
	/// Clamps a screen point to the half-size of rectTransformBounds, so the result lies inside a
	/// box centred on the canvas origin. For example, with a width of 1920 and x = 1100, x becomes
	/// 960.
	/// </summary>
	public Vector2 GetPinnedTagPosition(Vector3 tagPosition)
	{
		RectTransformUtility.ScreenPointToLocalPointInRectangle(
			SceneReferenceController.SR.menuController.menuControllerThreat.threatCanvasRect, tagPosition,
			SceneReferenceController.SR.mainCamera, out var pinnedTagPosition);
		pinnedTagPosition = new Vector2(pinnedTagPosition.x, pinnedTagPosition.y);

		//X axis check - check bounds
		if (pinnedTagPosition.x >
		    SceneReferenceController.SR.menuController.menuControllerThreat.rectTransformBounds.sizeDelta.x / 2)
			pinnedTagPosition = new Vector3(
				SceneReferenceController.SR.menuController.menuControllerThreat.rectTransformBounds.sizeDelta.x / 2,
				pinnedTagPosition.y, 0);
		else if (pinnedTagPosition.x < -(SceneReferenceController.SR.menuController.menuControllerThreat
			         .rectTransformBounds.sizeDelta.x / 2))
			pinnedTagPosition = new Vector3(
				-(SceneReferenceController.SR.menuController.menuControllerThreat.rectTransformBounds.sizeDelta.x / 2),
				pinnedTagPosition.y, 0);


		//Y axis check - check bounds
		if (pinnedTagPosition.y >
		    SceneReferenceController.SR.menuController.menuControllerThreat.rectTransformBounds.sizeDelta.y / 2)
			pinnedTagPosition = new Vector3(pinnedTagPosition.x,
				SceneReferenceController.SR.menuController.menuControllerThreat.rectTransformBounds.sizeDelta.y / 2,
				0);
		else if (pinnedTagPosition.y < -(SceneReferenceController.SR.menuController.menuControllerThreat.rectTransformBounds
			         .sizeDelta.y / 2))
			pinnedTagPosition = new Vector3(pinnedTagPosition.x,
				-(SceneReferenceController.SR.menuController.menuControllerThreat.rectTransformBounds.sizeDelta.y / 2),
				0);

		return pinnedTagPosition;
	}

	public void GetDistanceInfo(ResourceTag resourceTag, TagInformation tagInformation)
	{
		// The 10000 default is only used when there is no main camera; it then feeds SetScale and
		// SetOpacity, and the distance text is not updated.
		float distance = 10000;
		if (Camera.main != null)
		{
			distance = Vector3.Distance(Camera.main.transform.position,
				tagInformation.objectToTag.transform.position);
			//If is in range
			if (distance <= 150)
				//Mark as in range
			{
				if (!resourceTag.tagLineImage.gameObject.activeSelf)
					resourceTag.inRange = true;
			}
			//If is not in range
			else if (resourceTag.tagLineImage.gameObject.activeSelf)
			{
				//Mark as out of range
				resourceTag.inRange = false;
			}

			// The distance is truncated, not rounded, so 149.9 shows as 149.
			resourceTag.distanceText.text = ((int)distance).ToString() + "m " +
			                                LocalizationManager.Localize("_ResourceTagAwayText");
		}

		//If mouse hover over resource tag OR if is in range
		if (resourceTag.isHovered || resourceTag.inRange)
		{
			resourceTag.tagLineImage.gameObject.SetActive(true);
			resourceTag.ResourceTagOpenInfo();
		}
		else
		{
			resourceTag.tagLineImage.gameObject.SetActive(false);
			resourceTag.ResourceTagCloseInfo();

			// Scale and opacity only follow distance while the tag is closed; an open tag keeps
			// its last values.
			resourceTag.SetScale(distance);
			resourceTag.SetOpacity(distance);
		}
	}

	/// <summary>
	/// The frame and BG arguments are ignored.
	/// </summary>
	public void SetStatusTagImageParent(GameObject ImageGameObject, GameObject frame, GameObject BG)
	{
		// Has no worldPositionStays argument, so the image keeps its world position when it is
		// reparented.
		ImageGameObject.transform.SetParent(statusTagImageParent.transform);
	}
}
