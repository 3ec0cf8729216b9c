/*
 * Sells the lives a player is missing and offers social ways to get them. Show sets the price from
 * the number of lives needed. When none are needed, it turns the panel into a full notice that
 * can't be clicked. It also picks the ask, connect or invite button from the Facebook login state.
 * After a login prompt, OnLoginComplete loads the profile and friends, and server data if
 * collection is allowed. It reports each result to the island map subject and switches the buttons
 * without waiting for those loads.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class LifeShopView : PopupView
{
    public TextMeshProUGUI textAmount;
    public TextMeshProUGUI textPrice;
    public TextMeshProUGUI textDescription;
    public GameObject lifeItem;
    public GameObject button;

    public GameObject gButtonAsk;
    public GameObject gButtonConnect;
    public GameObject gButtonInvite;

    [Inject]
    public LifePurchaseCommand lifePurchaseCommand { get; set; }

    [Inject]
    public FacebookManager facebookManager { get; set; }

    [Inject]
    public DatabaseManager databaseManager { get; set; }

    [Inject]
    public IslandMapSubject islandMapSubject { get; set; }

    int amount;
    int price;

    public void Show(int amountNeeded)
    {
        amount = amountNeeded;

        // Price table: 1 to 5 lives cost 10, 12, 15, 20 and 25. Any other amount leaves price at
        // its previous value.
        if (amount == 1)
        {
            price = 10;
        }
        else if (amount == 2)
        {
            price = 12;
        }
        else if (amount == 3)
        {
            price = 15;
        }
        else if (amount == 4)
        {
            price = 20;
        }
        else if (amount == 5)
        {
            price = 25;
        }

        textAmount.text = amount.ToString();
        textPrice.text = price.ToString();

        // Zero needed means the lives are full. The price becomes 0 and the buy button hides. The
        // item's sound, click effect and Button are disabled so it can't be bought, and MAX
        // replaces the amount text.
        if (amount == 0)
        {
            price = 0;

            button.SetActive(false);

            lifeItem.GetComponent<SFX>().enabled = false;
            lifeItem.GetComponent<ButtonClickEffect>().enabled = false;
            lifeItem.GetComponent<Button>().enabled = false;

            textAmount.text = "MAX";
            textAmount.fontSize = 60;
            textDescription.text = "            Life is Full!";
        }

        if (facebookManager.IsLoggedIn())
        {
            // Logged-in players see invite when their lives are full and ask otherwise. Logged-out
            // players see only connect.
            if (amount == 0)
            {
                gButtonAsk.SetActive(false);
                gButtonConnect.SetActive(false);
                gButtonInvite.SetActive(true);
            }
            else
            {
                gButtonAsk.SetActive(true);
                gButtonConnect.SetActive(false);
                gButtonInvite.SetActive(false);
            }
        }
        else
        {
            gButtonAsk.SetActive(false);
            gButtonConnect.SetActive(true);
            gButtonInvite.SetActive(false);
        }

        base.Show();
    }

    public void OnItemSelected()
    {
        lifePurchaseCommand.Execute(amount, price);
    }

    public void OnAskForLife()
    {
        facebookManager.AskForLife();
    }

    public void OnLoginComplete()
    {
        if (Facebook.Unity.FB.IsLoggedIn)
        {
			// The profile picture and friend loads both start once the player's own ID arrives.
			// The server loads are chained, with self data loaded only after the level scores
			// succeed. A failure anywhere along the chain sets SERVER_DATA_LOAD_FAILED.
			facebookManager.GetSelfID(() => {
				facebookManager.LoadSelfProfilePicture(() => { islandMapSubject.SetState(IslandMapSubject.State.PROFILE_PICTURE_LOADED); });
				facebookManager.LoadFacebookFriends(facebookFriend => { islandMapSubject.GotFacebookFriendData(facebookFriend); }, facebookFriend => { islandMapSubject.GotFacebookFriendProfilePicture(facebookFriend); });

				if(Utils.CanCollectPlayerData())
				{
					StartCoroutine(databaseManager.LoadSelfLevelScore(() =>
																	  {
																		  StartCoroutine(databaseManager.LoadSelfData(() => {
																			  islandMapSubject.SetState(IslandMapSubject.State.SERVER_DATA_LOAD_SUCCEEDED);
																		  },									() => {
																			  islandMapSubject.SetState(IslandMapSubject.State.SERVER_DATA_LOAD_FAILED);
																		  }));
																	  },							() => {
																		  islandMapSubject.SetState(IslandMapSubject.State.SERVER_DATA_LOAD_FAILED);
																	  }));
				}
			},																	() => {
				islandMapSubject.SetState(IslandMapSubject.State.SERVER_DATA_LOAD_FAILED);
			});

            // The buttons follow the same rule as in Show.
            if (amount == 0)
            {
                gButtonAsk.SetActive(false);
                gButtonConnect.SetActive(false);
                gButtonInvite.SetActive(true);
            }
            else
            {
                gButtonAsk.SetActive(true);
                gButtonConnect.SetActive(false);
                gButtonInvite.SetActive(false);
            }
        }
        else
        {
            gButtonAsk.SetActive(false);
            gButtonConnect.SetActive(true);
            gButtonInvite.SetActive(false);
        }
    }

    public void OnConnect()
    {
        FBLogin.PromptForLogin(OnLoginComplete);
        // Connect is hidden while the prompt is open. OnLoginComplete, passed as the callback,
        // sets the buttons again.
        gButtonConnect.SetActive(false);
    }

    public void OnInvite()
    {
        facebookManager.InviteFriends();
    }
}
