/*
 * Base for objective panels. A panel switches on only when a level's objective type matches its
 * own, then builds one goal view per goal and indexes them by token. onObjectiveCreated drives the
 * setup: it shows or hides the panel, fills the goal list, then calls the overridable init. Goal
 * views are created from prefabs on the GoalListView under goalList and get a fill sprite chosen
 * by a regex from the level config. A coroutine initializes each of them at the end of the frame.
 * Subclasses decide how goal results and thrown elements are shown.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.mediation.impl;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

public abstract class ObjectiveAbstractView : View {
	[SerializeField]
    public GameObject goalList;

    /// <summary>
    /// Fixed by each subclass constructor and compared with the objective type in the level data.
    /// </summary>
    public readonly ObjectiveType ObjectiveType;

    /// <summary>
    /// Goal views keyed by goal token, with equality decided by TokenComparer; 4 is only the
    /// starting capacity.
    /// </summary>
    private Dictionary<Token, GoalAbstractView> goalViewMap = new Dictionary<Token, GoalAbstractView>(4, new TokenComparer());

    public ObjectiveAbstractView(ObjectiveType objectiveType)
    {
        this.ObjectiveType = objectiveType;
    }

    public virtual void init(MapNumber mapNumber)
    {
    }
    
    public GoalAbstractView GetGoalView(GoalData goalData)
    {
        return GetGoalView(goalData.token);
    }
    
    /// <summary>
    /// Gives null when no view is stored for the token, for example when goalList has no
    /// GoalListView.
    /// </summary>
    public GoalAbstractView GetGoalView(Token goalToken)
    {
        GoalAbstractView result = null;
        goalViewMap.TryGetValue(goalToken, out result);
        return result;
    }

	public bool onObjectiveCreated(LevelObjectiveData data, MapNumber mapNumber, LevelConfig levelConfig) {
		bool objectiveActive = false;
		// Panels whose type differs are deactivated and return false, so only the panel matching
		// the created objective stays visible.
		if (this.gameObject != null) {
			objectiveActive = ObjectiveType == data.objectiveType;
			this.gameObject.SetActive(objectiveActive);
			if (objectiveActive) {
                initGoalsList(data.goals, mapNumber, levelConfig);
				init(mapNumber);
			}
		}
		return objectiveActive;
	}

    protected void initGoalsList(GoalData[] goalDataList, MapNumber mapNumber, LevelConfig levelConfig)
    {
        // Cleared first so a second objective setup does not keep the previous level's goal views.
        goalViewMap.Clear();
        if (goalList != null)
        {
            GoalListView goalsListView = goalList.GetComponent<GoalListView>();
            if (goalsListView != null)
            {
                // A null goal array is treated as empty. A repeated token overwrites the earlier
                // entry in the map.
                foreach (GoalData goalData in (goalDataList ?? Enumerable.Empty<GoalData>()))
                {
                    GoalView goalView = createGoalView(goalData, goalsListView, mapNumber, levelConfig);
                    if (goalView != null) {
                        goalViewMap[goalData.token] = goalView;
                    }
                }
            }
        }
    }

	/// <summary>
	/// SIMPLE, BLOCKER_COCOS and CHEST goals use goalViewPrefab, and all other types use
	/// goalViewSignPrefab. For those three types, when the view has a gFill, the first config entry
	/// whose value equals the element descriptor supplies a regex, and the first fill sprite whose
	/// name matches it becomes the fill image. With no match, the prefab's own sprite stays.
	/// Returns null when the prefab or its GoalView component is missing.
	/// </summary>
	protected virtual GoalView createGoalView(GoalData goalData, GoalListView goalsListView, MapNumber mapNumber, LevelConfig levelConfig) {
        GoalView goalView = null;
        GameObject goalViewPrefab = goalsListView.goalViewSignPrefab;
        if (goalData.elementDescriptor.type == ElementType.SIMPLE || goalData.elementDescriptor.type == ElementType.BLOCKER_COCOS || goalData.elementDescriptor.type == ElementType.CHEST)
        {
            goalViewPrefab = goalsListView.goalViewPrefab;
        }
        if (goalViewPrefab != null)
        {
            GameObject goalGameObject = GameObject.Instantiate(goalViewPrefab);
            goalView = goalGameObject.GetComponent<GoalView>();
            if (goalView != null)
            {
                goalView.setParent(goalsListView);

                if (goalView.gFill)
                {
                    Regex fillSpriteRegEx = null;
                    if (goalData.elementDescriptor.type == ElementType.SIMPLE || goalData.elementDescriptor.type == ElementType.BLOCKER_COCOS || goalData.elementDescriptor.type == ElementType.CHEST)
                    {
                        foreach (var elemetTypeMap in levelConfig.GoalTypeToElemetTypeMap)
                        {
                            if (goalData.elementDescriptor.Equals(elemetTypeMap.Value))
                            {
                                fillSpriteRegEx = elemetTypeMap.Key;
                                break;
                            }
                        }
                    }
                    if (fillSpriteRegEx != null)
                    {
                        foreach (Sprite fillSprite in goalsListView.goalViewFillSprites)
                        {
                            Match regExpMatch = fillSpriteRegEx.Match(fillSprite.name);
                            if (regExpMatch.Success)
                            {
                                goalView.gFill.GetComponent<UnityEngine.UI.Image>().sprite = fillSprite;
                                break;
                            }
                        }
                    }
                }
                
                StartCoroutine(initGoalView(goalView, goalData, mapNumber));
            }
        }
        return goalView;
    }
    
    protected IEnumerator initGoalView(GoalAbstractView goalView, GoalData goalData, MapNumber mapNumber)
    {
        // Defers init to the end of the current frame. The null check after the wait also covers a
        // view destroyed in between, since destroyed Unity objects compare equal to null.
        yield return new WaitForEndOfFrame();

        if (goalView != null)
        {
            goalView.init(goalData, this, mapNumber);
        }
    }

    public abstract void OnGoalResultChanged(GoalData goalData);

    public abstract bool ThrowElementIntoGoal(ElementViewAbstract elementView, GoalData goalData);
}
