/*
 * Describes one tutorial step as a fluent builder. Each Set method except SetCallBack returns the
 * same instance, so calls can chain, and the fields start from defaults such as a SWAP_ELEMENT
 * action. The Is methods let callers classify the action type.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class TutorialData
{
	public CellRC targetElementCellRC1;
	public CellRC targetElementCellRC2;
	public BoosterType targetBoosterType;
	public TweenCallback callBack;

	public List<Vector2> centerRects = new List<Vector2>();
	public float holeSize = ViewConstant.TUTORIAL_HOLE_SIZE_GRID;
	public Vector3 hintPos = new Vector3(0, 0);
	public Vector3 arrowPos = new Vector3(0, 1000);
	public string txtButton = "SKIP";
	public string txtHint = string.Empty;
	public TutorialActionType actionType = TutorialActionType.SWAP_ELEMENT;
	public List<Token> targetableTokens = new List<Token>();

	public TutorialData()
	{
	}

	/// <summary>
	/// Appends the given entries to the existing list instead of keeping the caller's list, so
	/// repeated calls accumulate; SetTargetableTokens works the same way.
	/// </summary>
	public TutorialData SetCenterRects(List<Vector2> centerRects)
	{
		for (int i = 0; i < centerRects.Count; i++)
		{
			this.centerRects.Add(centerRects[i]);
		}

		return this;
	}

	public TutorialData SetHoleSize(float holeSize)
	{
		this.holeSize = holeSize;

		return this;
	}

	public TutorialData SetHintPos(Vector3 hintPos)
	{
		this.hintPos = hintPos;

		return this;
	}

	public TutorialData SetArrowPos(Vector3 arrowPos)
	{
		this.arrowPos = arrowPos;

		return this;
	}

	public TutorialData SetButtonText(string txtButton)
	{
		this.txtButton = txtButton;

		return this;
	}

	public TutorialData SetHintText(string txtHint)
	{
		this.txtHint = txtHint;

		return this;
	}

	public TutorialData SetTutorialActionType(TutorialActionType actionType)
	{
		this.actionType = actionType;

		return this;
	}

	public TutorialData SetTargetElementCellRC1(CellRC targetElementCellRC1)
	{
		this.targetElementCellRC1 = targetElementCellRC1;

		return this;
	}

	public TutorialData SetTargetElementCellRC2(CellRC targetElementCellRC2)
	{
		this.targetElementCellRC2 = targetElementCellRC2;

		return this;
	}

	public TutorialData SetTargetHandBoosterType(BoosterType targetBoosterType)
	{
		this.targetBoosterType = targetBoosterType;

		return this;
	}

	public TutorialData SetTargetableTokens(List<Token> targetableTokens)
	{
		for (int i = 0; i < targetableTokens.Count; i++)
		{
			this.targetableTokens.Add(targetableTokens[i]);
		}

		return this;
	}

	/// <summary>
	/// Returns void, so it cannot be chained and must be called as its own statement.
	/// </summary>
	public void SetCallBack(TweenCallback callBack)
	{
		this.callBack = callBack;
	}

	/// <summary>
	/// TAP_OR_SWAP_ELEMENT counts as both tap and swap, while NOTIFICATION counts as neither.
	/// </summary>
	public bool IsTapType()
	{
		return actionType == TutorialActionType.TAP_ELEMENT || actionType == TutorialActionType.TAP_OR_SWAP_ELEMENT;
	}

	public bool IsSwapType()
	{
		return actionType == TutorialActionType.SWAP_ELEMENT || actionType == TutorialActionType.TAP_OR_SWAP_ELEMENT;
	}

	public bool IsNotificationType()
	{
		return actionType == TutorialActionType.NOTIFICATION;
	}
}
