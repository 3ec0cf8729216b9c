/*
 * Starts the coroutine that loads the player's own data, passing null for both arguments, unless
 * CanCollectPlayerData forbids it.
 */
using UnityEngine;

public class LoadSelfDataFromServerCommand : LevelMapCommandAbstract {

	[Inject]
	public DatabaseManager databaseManager { get; set; }

	public void Execute() {
		if (!Utils.CanCollectPlayerData()) {
			return;
		}

		StartCoroutine(databaseManager.LoadSelfData(null, null));
	}

}
