/*
 * Shows the player's remaining moves and plays pooled particles and bonus stars from the counter.
 */
using UnityEngine;
using TMPro;

public class PlayerMovesView : strange.extensions.mediation.impl.View {
	public GameObject image;
	public TextMeshProUGUI text;
	private int moves;

	internal void onPlayerMovesChanged(PlayerMoves playerMoves) {
		// A particle plays only when the count rises by exactly one, for example 4 to 5, including
		// a first update from 0 to 1; any other change only updates the text.
		if (moves == (int)playerMoves - 1) {
			PlayParticle();
		}
		moves = (int)playerMoves;
		if (text != null) {
			text.text = moves.ToString();
		}
	}

	internal void PlayParticle() {
		GameObject particle = MoveParticles.instance.GetPooledObject();
		particle.SetActive(true);
		particle.transform.position = text.transform.position;
		particle.GetComponent<ParticleSystem>().Play();
	}

	public void onStarFlyingStarted(Vector3 dest) {
		PlayParticle();
		GameObject star = BonusStars.instance.GetPooledObject();
		star.SetActive(true);
		star.transform.position = text.transform.position;
		// The star starts at the counter and travels to dest with (dest.x, 5, 0) as the middle
		// point; on arrival a second pooled particle plays at dest.
		star.GetComponent<BonusStar>().Init(star.transform.position, new Vector3(dest.x,5f,0f),dest, () => {
			GameObject particle = MoveParticles.instance.GetPooledObject();
			particle.SetActive(true);
			particle.transform.position = dest;
			particle.GetComponent<ParticleSystem>().Play();
		});
	}
}
