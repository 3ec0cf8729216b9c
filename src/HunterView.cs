/*
 * Plays the hunter's Spine animations and launches cage tweens onto grid elements. Animate maps
 * each State to a named clip, runs the optional callback when the clip finishes (or slightly
 * before, for the second attack) and queues a looping idle afterwards; DEFEAT is terminal and
 * makes later calls only run their callback. SpreadCages spawns one cage per token and tweens each
 * onto its grid element before destroying it.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using Spine.Unity;

public sealed class HunterView : GoalAbstractView
{
	[SerializeField]
	private SkeletonGraphic skeletonGraphic;

	[SerializeField]
	private AudioSource sfxHit;

	[SerializeField]
	private AudioSource sfxLaugh;

	[SerializeField]
	private GameObject cagePrefab;

	[SerializeField]
	private GridView gridView;

	public enum State
	{
		IDLE,
		LAUGH,
		DAMAGE,
		ATTACK_01,
		ATTACK_02,
		DEFEAT
	}

	/// <summary>
	/// Only ever changes to DEFEAT; the other states are not stored.
	/// </summary>
	private State state;

	private const float CAGE_SPREADING_DURATION = 0.5f;

	/// <summary>
	/// The parameter shadows the state field; this.state refers to the stored defeat flag.
	/// </summary>
	public void Animate(State state, TweenCallback callBack = null)
	{
		// After defeat no other clip may replace the knocked-out loop, but callers still get their
		// callback so their sequence continues.
		if(this.state == State.DEFEAT)
		{
			if(callBack != null)
			{
				callBack();
			}
			return;
		}

		if(state == State.IDLE)
		{
			// Returns before the callback and before queueing another idle, so a callback passed
			// with IDLE never runs.
			skeletonGraphic.AnimationState.SetAnimation(0, "idle", true);
			return;
		}
		else if(state == State.LAUGH)
		{
			if(!AudioSFX.muted) sfxLaugh.Play();

			skeletonGraphic.AnimationState.SetAnimation(0, "Laugh Intro", false).Complete +=
			delegate
			{
				if(callBack != null)
				{
					callBack();
				}
			};
		}
		else if(state == State.DAMAGE)
		{
			if(!AudioSFX.muted) sfxHit.Play();

			skeletonGraphic.AnimationState.SetAnimation(0, "damage", false).Complete +=
			delegate
			{
				if(callBack != null)
				{
					callBack();
				}
			};
		}
		else if(state == State.ATTACK_01)
		{
			skeletonGraphic.AnimationState.SetAnimation(0, "Attack", false).Complete +=
			delegate
			{
				if(callBack != null)
				{
					callBack();
				}
			};
		}
		else if(state == State.ATTACK_02)
		{
			// This clip's callback is timed rather than attached to completion: it fires at 90% of
			// the clip's length, so with a 2 s clip it runs after 1.8 s.
			skeletonGraphic.AnimationState.SetAnimation(0, "Attack2", false);

			if(callBack != null)
			{
				StartCoroutine(DelayCallback(callBack, skeletonGraphic.SkeletonDataAsset.GetSkeletonData(true).FindAnimation("Attack2").duration*0.9f));
			}
		}
		else if(state == State.DEFEAT)
		{
			// Chains the looping knocked-out clip after the fall and returns early so no idle is
			// queued behind it.
			skeletonGraphic.AnimationState.SetAnimation(0, "fall down", false).Complete +=
			delegate
			{
				skeletonGraphic.AnimationState.SetAnimation(0, "knocked out", true);
			};

			this.state = State.DEFEAT;
			return;
		}

		// Queued behind the clip just set, so the hunter returns to a looping idle once it ends.
		skeletonGraphic.AnimationState.AddAnimation(0, "idle", true, 0);
	}

	private IEnumerator DelayCallback(TweenCallback callback, float delay)
	{
		yield return new WaitForSeconds(delay);
		callback();
	}

	/// <summary>
	/// The callback runs once per cage that reaches its element, so three tokens give three calls;
	/// an empty list or a missing gridView gives none.
	/// </summary>
	public void SpreadCages(List<Token> elementTokenList, DG.Tweening.TweenCallback callBack = null)
	{
		if(gridView != null)
		{
			for(int i = 0; i < elementTokenList.Count; ++i)
			{
				GameObject cage = UnityEngine.Object.Instantiate(cagePrefab, gridView.transform);
				GameObject targetElement = gridView.getElement(elementTokenList[i]);

				if(cage != null && cage.transform != null && targetElement != null && targetElement.transform != null)
				{
					// Each cage starts at the same fixed spot and size in the grid's local space
					// before tweening to its element.
					cage.transform.localPosition = new Vector3(-5.0f, 304.0f, 0.0f);
					cage.transform.localScale = new Vector3(3.62f, 4.02f, 1.0f);

					Sequence sequence = DOTween.Sequence();
					// Move and scale run together over 0.5 s, the scale easing back slightly
					// before shrinking to one.
					sequence.Append(cage.transform.DOMove(targetElement.transform.position, CAGE_SPREADING_DURATION))
						.Join(cage.transform.DOScale(Vector3.one, CAGE_SPREADING_DURATION).SetEase(Ease.InBack))
						.AppendCallback
					(
						delegate 
						{
							if(callBack != null)
							{
								callBack();
							}
							UnityEngine.Object.Destroy(cage);
						}
					);
				}
			}
		}
	}
}
