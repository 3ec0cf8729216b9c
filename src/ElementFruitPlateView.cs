/*
 * Fruit plate view holding up to ElementFruitPlate.MAX_FRUITS fruit images at fixed offsets. Each
 * collection shakes the backdrop and sends the first remaining fruit to the goal. The whole
 * element is removed once no fruit is left, and the model is notified after every call.
 */
using System.Collections.Generic;

using TMPro;

using DG.Tweening;

using UnityEngine;

using strange.extensions.mediation.impl;
using strange.framework.impl;

public sealed class ElementFruitPlateView : ElementViewAbstract
{
	#region Inspector

	[SerializeField] GameObject fruitPrefab;
	[SerializeField] GameObject content;
	[SerializeField] GameObject backdrop;

	#endregion

	List<GameObject> fruitList = new List<GameObject>(6);
	/// <summary>
	/// Local offsets indexed by creation order. init reads one for each fruit, so MAX_FRUITS must
	/// not exceed these six entries.
	/// </summary>
	List<Vector3> fruitPositionList = new List<Vector3>(6){
		new Vector3(0, 25f), new Vector3(23f, 1.5f), new Vector3(-26.6f, 7.7f),
		new Vector3(-0.8f, 3.4f), new Vector3(13.4f, -14.7f), new Vector3(-17.9f, -16.8f)
	};
	float backdropStartingLocalPositionX;

	public override void init(ElementData elementData, GridView gridView)
	{
		base.init(elementData, gridView);

		if (content != null)
		{
			for (int i = 0; i < ElementFruitPlate.MAX_FRUITS; i++)
			{
				GameObject fruitObj = Instantiate(fruitPrefab, content.transform);
				if (fruitObj != null)
				{
					fruitObj.transform.localPosition = fruitPositionList[i];
					fruitList.Add(fruitObj);
				}
			}
			// The comparer returns -1 or 1 at random on each comparison, which scrambles the list
			// order and so decides which fruit flies first; each fruit keeps the position it was
			// given above.
			fruitList.Sort((x, y) => {
				return UnityEngine.Random.Range(0, 100) < 50 ? -1 : 1;
			});
		}

		// Recorded so the shake always settles back on this x.
		backdropStartingLocalPositionX = backdrop.transform.localPosition.x;
	}

	public override void startFlyingToGoal(GoalAbstractView goalView, GoalData goalData)
	{
		Sequence s = DOTween.Sequence();
		// Four 0.06s moves: left 2, right 2, left 2, then back to the start, 0.24s in all.
		s.Append(backdrop.transform.DOLocalMoveX(backdropStartingLocalPositionX - 2, 0.06f)).Append(backdrop.transform.DOLocalMoveX(backdropStartingLocalPositionX + 2, 0.06f))
		.Append(backdrop.transform.DOLocalMoveX(backdropStartingLocalPositionX - 2, 0.06f)).Append(backdrop.transform.DOLocalMoveX(backdropStartingLocalPositionX, 0.06f));

		GameObject fruit = fruitList.Count > 0 ? fruitList[0] : null;
		if (fruit != null && goalView != null)
		{
			fruitList.RemoveAt(0);
			StartCoroutine(FlyToObjectAfterBeingCollected(fruit, goalView, goalData, BezierType.CUBIC, 0.0f, ()=>{
				Destroy(fruit);
			}));

			// For example, with six fruits the sixth call empties the list and deletes this
			// element from the grid.
			if (fruitList.Count == 0)
			{
				gridView.DeleteElement(this);
			}
		}

		modelInterface.elementActionFinish(this.Token);
	}
}
