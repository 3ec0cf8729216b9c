/*
 * Pirate objective panel, where goal progress is shown as damage to a hunter with a health bar.
 * init points the hunter view at this panel, fills the bar to 100 and picks a grass or sand ground
 * by map. Goal views are built as in the base class, except that goalViewPrefab is always used and
 * only SIMPLE and BLOCKER_COCOS goals get a regex-chosen fill sprite. Thrown elements always fly
 * to the hunter view. Positive goal changes without a valid token drive the bar and the hunter
 * animation.
 */
using UnityEngine;

public class ObjectivePirateView : ObjectiveAbstractView {
	[SerializeField]
	private GameObject healthBar;
	[SerializeField]
	private HunterView HunterView;

	[SerializeField]
	private GameObject gSand;
	[SerializeField]
	private GameObject gGrass;

    public ObjectivePirateView() : base(ObjectiveType.PIRATE) {
	}

	public override void init(MapNumber mapNumber)
	{
		base.init (mapNumber);
		HunterView.SetObjective(this);
		// The bar starts full; later values come from goalData.fact in OnGoalResultChanged.
		UpdateProgress(100);

		// MAP_4 shows grass and hides sand, and every other map does the reverse; either object
		// may be unassigned.
		if (mapNumber == MapNumber.MAP_4) {
			if (gGrass != null) {
				gGrass.SetActive(true);
			}
			if (gSand != null) {
				gSand.SetActive(false);
			}
		} else {
			if (gSand != null) {
				gSand.SetActive(true);
			}
			if (gGrass != null) {
				gGrass.SetActive(false);
			}
		}
	}

	protected override GoalView createGoalView(GoalData goalData, GoalListView goalsListView, MapNumber mapNumber, LevelConfig levelConfig) {
		GoalView goalView = null;
		GameObject goalViewPrefab = goalsListView.goalViewPrefab;
		if (goalViewPrefab != null)
		{
			GameObject goalGameObject = GameObject.Instantiate(goalViewPrefab);
			goalView = goalGameObject.GetComponent<GoalView>();
			if (goalView != null)
			{
				goalView.setParent(goalsListView);

				if (goalView.gFill)
				{
                    System.Text.RegularExpressions.Regex fillSpriteRegEx = null;
                    if (goalData.elementDescriptor.type == ElementType.SIMPLE || goalData.elementDescriptor.type == ElementType.BLOCKER_COCOS)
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
                            System.Text.RegularExpressions.Match regExpMatch = fillSpriteRegEx.Match(fillSprite.name);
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

	/// <summary>
	/// Does nothing when healthBar is unassigned or has no HealthBarView component.
	/// </summary>
	private void UpdateProgress(int value) {
		if (healthBar != null) {
			HealthBarView healthBarView = healthBar.GetComponent<HealthBarView> ();
			if (healthBarView != null) {
				healthBarView.SetTargetValue (value);
			}
		}
	}

    public override void OnGoalResultChanged(GoalData goalData)
    {
        // Only a positive delta on a goal whose token is not valid counts. fact becomes the bar's
        // target: fact 40 sets the bar to 40 and plays DAMAGE, and fact 0 or below plays DEFEAT.
        if (goalData.delta > 0
            && !goalData.token.isValid())
        {
            UpdateProgress(goalData.fact);
			HunterView.Animate(goalData.fact <= 0 ? HunterView.State.DEFEAT : HunterView.State.DAMAGE);
        }
    }

    /// <summary>
    /// Every element goes to the hunter, whichever goal it belongs to; the result is false only
    /// when the element or the hunter view is missing.
    /// </summary>
    public override bool ThrowElementIntoGoal(ElementViewAbstract elementView, GoalData goalData)
    {
        bool result = false;
        if (elementView != null
            && HunterView != null)
        {
            elementView.startFlyingToGoal(HunterView, goalData);
			result = true;
        }
        return result;
    }
}
