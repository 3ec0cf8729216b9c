/*
 * While the level objective is PIRATE, counts turns. When the count reaches the turn frequency, it
 * resets the count and queues up to turnCagesMax top elements that match the cage predicate for
 * replacement by cages. The queued replacements run only through callbacks: first the hunter
 * attack animation, then the view's cage-spreading callback, which calls Execute. One turn before
 * spreading, the hunter may laugh at random.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
public sealed class MechanicPirate : MechanicAbstract
{
	private int turnCount;
	private const int TURN_FREQUENCY_DEFAULT = 2;
	/// <summary>
	/// The setters map zero or negative values to the default of 2; for example, TurnFrequency = -1
	/// stores 2.
	/// </summary>
	private int turnFrequency;
	private const int TURN_CAGES_MAX_DEFAULT = 2;
	private int turnCagesMax;

	private List<Token> elementTokensToReplace = new List<Token> (2);

	[Inject]
	public LevelObjectiveInterface levelObjective
	{ get; set; }

	[Inject]
	public ElementCreator elementCreator
	{ get; set; }

	[Inject]
	public ElementReplaceCommand elementReplaceCommand
	{ get; set; }

	public MechanicPirate() 
	{
		turnCount = 0;
	}

	public override void reset()
	{
		turnCount = 0;
	}

	public int TurnFrequency
	{
		get
		{
			return turnFrequency;
		}
		set
		{
			setTurnFrequency (value);
		}
	}

	public int TurnCagesMax
	{
		get
		{
			return turnCagesMax;
		}
		set
		{
			setTurnCagesMax (value);
		}
	}

	protected override bool onRetain()
	{
		var retainIsPossible = levelObjective.ObjectiveType == ObjectiveType.PIRATE;
		if (retainIsPossible)
		{
			turnCount++;
		}
		return retainIsPossible;
	}

	protected override void onRelease()
	{	
		// With frequency 2, the first retain makes the count 1; release sees 1 == 2 - 1 and may
		// laugh. The next turn makes the count 2, which resets it to 0 and spreads cages.
		if (turnCount == turnFrequency)
		{
			turnCount = 0;
			spreadCages ();
		}
		else if (turnCount == turnFrequency - 1 
			&& UnityEngine.Random.Range(0, 100) < ViewConstant.HUNTER_LAUGH_RATE)
		{
			viewInterface.onHunterAnimate (HunterView.State.LAUGH, null);
		}
	}

	private void spreadCages()
	{
		var elementList = grid.findTopElements (
			turnCagesMax, 
			ElementCageAbstract.PredicateElement);
		// The tokens of the replaced elements are kept for the view callback, so they are rebuilt
		// on each spread.
		elementTokensToReplace.Clear ();
		elementList.ForEach (element => {
			var cage = elementCreator.createCage() as ElementCage;
			if (cage != null)
			{
				cage.setProtegee(element);
				elementReplaceCommand.setReplacement(element, cage, false);
				elementTokensToReplace.Add (element.Token);
			}
		});
		elementList.Clear ();
		viewInterface.onHunterAnimate (HunterView.State.ATTACK_02, onCageSpreading);
	}

	private void onCageSpreading()
	{
		// Execute is passed as the callback, so the queued replacements happen only after the view
		// finishes spreading cages.
		viewInterface.onHunterSpreadCages (elementTokensToReplace, elementReplaceCommand.Execute);
	}

	private void setTurnFrequency(int value)
	{
		turnFrequency = value <= 0 ? TURN_FREQUENCY_DEFAULT : value;
	}

	private void setTurnCagesMax(int value)
	{
		turnCagesMax = value <= 0 ? TURN_CAGES_MAX_DEFAULT : value;
	}
}
