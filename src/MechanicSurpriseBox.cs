/*
 * Spawns surprise boxes from the top border and holds a booster probability, 0.5 by default. The
 * setter clamps it to 0..1, so 1.4 stores 1 and -0.2 stores 0.
 */
using UnityEngine;
public sealed class MechanicSurpriseBox : MechanicSpawnableAbstract
{
	private const float BOOSTER_PROBABILITY_DEFAULT = 0.5f;
	private float boosterProbability;

	public MechanicSurpriseBox() : base(ElementType.SURPRISE_BOX, SpawningBorder.TOP)
	{	
		boosterProbability = BOOSTER_PROBABILITY_DEFAULT;
	}

	public float BoosterProbability
	{
		get
		{
			return boosterProbability;
		}
		set
		{
			setBoosterProbability (value);
		}
	}

	public void setBoosterProbability(float probability)
	{
		boosterProbability = Mathf.Max(0f, Mathf.Min(probability, 1f));
	}
}
