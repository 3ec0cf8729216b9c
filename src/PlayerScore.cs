/*
 * A score asset that starts at zero or at a given value and only grows; expend leaves the amount
 * unchanged.
 */
using UnityEngine;

public class PlayerScore : IPlayerAsset {
	public int Amount { get; protected set; }

	public PlayerScore() {
		this.Amount = 0;
	}

	public PlayerScore(int initialValue) {
		this.Amount = initialValue;
	}

	public void increase(int value) {
		this.Amount += value;
	}

	public void expend(int value) {
	}
}
