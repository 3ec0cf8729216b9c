/*
 * Lays ocean tiles in rows of three, spaced two lengths apart, and moves the whole grid whenever
 * the camera enters a new cell. The length is fixed from the camera size at Start.
 */
using UnityEngine;

public class OceanManager : MonoBehaviour {

	public GameObject[] oceans;
	float length;

	Vector2 prevCord;

	void Start () {
		length = Camera.main.orthographicSize * 0.75f * 1.2f;
		prevCord = new Vector2(0, 0);

		for(int i = 0; i < oceans.Length; i++)
		{
			oceans[i].transform.position = new Vector3(-2 * length, -2 * length) + new Vector3(length * (i % 3) * 2, length * (i / 3) * 2);
		}
	}
	
	public void CameraPositionChanged(Vector3 pos)
	{
		// With length 5 and camera x 12, the cell is round(1.2) = 1, so the columns sit at x 0, 10
		// and 20.
		Vector2 newCord = new Vector2(Mathf.RoundToInt(pos.x / (length * 2)), Mathf.RoundToInt(pos.y / (length * 2)));

		if(prevCord != newCord)
		{
			for(int i = 0; i < oceans.Length; i++)
			{
				oceans[i].transform.position = new Vector3((newCord.x - 1) * 2 * length, (newCord.y - 1) * 2 * length) + new Vector3(length * (i % 3) * 2, length * (i / 3) * 2);
			}
		}

		prevCord = newCord;
	}
}
