/*
 * Fills the bird detail popup with name and description and activates only the art at position
 * index minus one, so a bird with index 1 shows gBirds[0].
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class BirdpediaDetailView : PopupView
{
	public TextMeshProUGUI txtDescription;
	public TextMeshProUGUI txtName;
	public GameObject[] gBirds;
	
	[Inject]
	public IPlayer player { get; set; }
	
	public void Show(BirdData birdData)
	{
		txtDescription.text = birdData.description;
		txtName.text = birdData.fullName;

		for (int i = 0; i < gBirds.Length; i++)
		{
			if (i == birdData.index - 1)
			{
				gBirds[i].SetActive(true);
			}
			else
			{
				gBirds[i].SetActive(false);
			}
		}
		
		base.Show(null);
	}	
}
