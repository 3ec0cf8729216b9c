/*
 * Shows one island's entry in navigation: its title, its sprite, and a star progress bar. Going to
 * the island runs islandLoadCommand, unless it is already the map shown in settings.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;

public class NavigationIslandView : View
{
	#region View references and initialization
	public SettingsView settingsView;
	public Image imgIsland;
	public TextMeshProUGUI txtIslandTitle;
	public TextMeshProUGUI txtStars;
	public GameObject gFill;
	[Inject] public IslandLoadCommand islandLoadCommand {get;set;}
	#endregion

	#region Data members
	public Sprite[] sprIslands;

private MapNumber mapNumber;
#endregion

	#region UI updates
	public void SetIslandName (string str)
	{
		txtIslandTitle.text = str; 
	} 

	public void SetIslandImage(MapNumber mapNumber)
	{
		// Assumes MapNumber starts at 1 and that sprIslands is in map order.
		imgIsland.sprite = sprIslands [(int)mapNumber - 1];
		this.mapNumber = mapNumber;

	}

	public void SetIslandStars (int currentAmount, int totalAmount)
	{

		// The fill width scales from 487.2 by the fraction of stars, so 12 of 24 gives 243.6.
		gFill.GetComponent<RectTransform>().sizeDelta = new Vector2(487.2f * (currentAmount * 1.0f / totalAmount), gFill.GetComponent<RectTransform>().sizeDelta.y) ; 
		txtStars.text = currentAmount.ToString() + "/" + totalAmount.ToString(); 
	}
	#endregion	

	#region Getters
public MapNumber GetMapNumber ()
{
	return mapNumber; 
} 
#endregion

	#region User input handling
public void GoToIsland() 
{
	// If this is the current map, it only closes the settings.
	if(settingsView.mapNumber == mapNumber) {
		settingsView.OnCancel(); return; 
	}
	islandLoadCommand.Execute (mapNumber); 
}
#endregion 
}
