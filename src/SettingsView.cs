/*
 * Runs a slide-out side panel over the level map with three tabs: an inbox of Facebook app
 * requests, a navigation list of islands showing the player's and friends' markers, and a settings
 * page with audio, notification, Facebook and privacy controls. It observes the island-load
 * command, level progress and the island-map subject. Their notifications arrive in Update, which
 * builds or refreshes the navigation list and markers, fills the inbox, or handles a Facebook
 * logout. Marker positions are kept in one dictionary and reapplied together. Opening and closing
 * pan the map camera through SlideIn and SlideOut, and a CLOSED, BUSY or OPEN state decides what
 * the tab buttons and cancel do.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Facebook.Unity;
using DG.Tweening;
using TMPro;
using UnityEngine.Analytics;

public class SettingsView : PopupView, ObserverInterface
{
    public MapCamera mapCamera;
    public GameObject gMessage;
    public GameObject gNavigation;
    public GameObject gSettings;


    public Button buttonMessage;
    public Button buttonNavigation;
    public Button buttonSettings;


    public GameObject gPointer;
    public GameObject gLogo;
    public Toggle toggleBGM;
    public GameObject gBGMKnob;
    public TextMeshProUGUI txtBGM;
    public Toggle toggleSFX;
    public GameObject gSFXKnob;
    public TextMeshProUGUI txtSFX;
    public Toggle toggleNoti;
    public GameObject gNotiKnob;
    public TextMeshProUGUI txtNoti;
    public GameObject gFBButton;
    public TextMeshProUGUI txtFBButton;


    public GameObject prefabNavigationIslandView;
    public GameObject gNavigationContent;
    public GameObject prefabPlayerMarker;

    public MapNumber mapNumber;

    public TextMeshProUGUI txtVersion;
    public TextMeshProUGUI txtUID;


    public GameObject gMessageContent;
    public GameObject prefabMessage;
    public GameObject gMessageTextConnect;
    public GameObject gMessageButtonConnect;
    public GameObject gMessageButtonInvite;
    public GameObject gMessageButtonSend;
    public GameObject gMessageBadge;
    public TextMeshProUGUI txtMessageAmount;
    /// <summary>
    /// Inbox rows currently shown, one per app request. Rows are matched to requests by request ID,
    /// both when adding and when clearing.
    /// </summary>
    private List<FacebookFriendAppRequestView> appRequestViewList;

    //The data collection section
    public GameObject gSeparatorDataCollection;
    public GameObject gButtonDataCollection;

    [Inject]
    public PopupCommand popupCommand { get; set; }
    [Inject]
    public PopupDismissCommand popupDismissCommand { get; set; }
    [Inject]
    public IslandLoadCommand islandLoadCommand { get; set; }
    [Inject]
    public PlayerLevelProgress playerLevelProgress { get; set; }
    [Inject]
    public FacebookManager facebookManager { get; set; }
    [Inject]
    public IslandMapSubject islandMapSubject { get; set; }
    [Inject]
    public LifeUpdateCommand lifeUpdateCommand { get; set; }
    [Inject]
    public StatsManager statsManager { get; set; }
    [Inject]
    public DatabaseManager databaseManager { get; set; }

    protected override void Awake()
    {
        base.Awake();

        // The collections are created here in Awake, before Start attaches the observers, so any
        // notification handled in Update finds them ready.
        playerDictionary = new Dictionary<PlayerSideMarker, Vector3>();
        navigationIslandViewList = new List<NavigationIslandView>();
        appRequestViewList = new List<FacebookFriendAppRequestView>();
        state = State.CLOSED;
    }

    protected override void Start()
    {
        base.Start();

        // Attached here and detached in OnDestroy. While attached, each subject's changes reach
        // ObserverInterface.Update below.
        islandLoadCommand.Attach(this);
        playerLevelProgress.Attach(this);
        islandMapSubject.Attach(this);

        // scale canvas according to it's reference screen
        transform.localScale = Vector3.one * (mapCamera.canvas.GetComponent<RectTransform>().rect.height / GetComponent<RectTransform>().rect.height);

        // The scale set just above makes the view's height match the map canvas. For example, a
        // 1080-high canvas and a 1920-high view give a scale of 0.5625.
        txtVersion.text = "Version: 1.7.0";
        txtUID.text = "User ID: " + statsManager.getUIDView();

        //if this player is from EU
        if(Utils.CheckIsEUCountry()){
            // Outside the EU the data collection button and its separator keep whatever visibility
            // the scene gave them.
            UpdateDataCollectionSection();
        }
    }

    protected override void OnDestroy()
    {
        islandLoadCommand.Detach(this);
        playerLevelProgress.Detach(this);
        islandMapSubject.Detach(this);

        base.OnDestroy();
    }
    void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
    {
        // Subjects are told apart by reference, and each branch also checks that subject's state.
        // A notification in any other state falls through and does nothing.
        if (theChangedSubject == islandLoadCommand && islandLoadCommand.GetResult() == LevelMapCommandAbstract.Result.SUCCEED)
        {
            OnIslandLoaded();
        }
        else if (theChangedSubject == playerLevelProgress && playerLevelProgress.GetState() == PlayerLevelProgress.State.CHANGE)
        {
            OnLevelProgress();
        }
        else if (theChangedSubject == islandMapSubject)
        {
            if (islandMapSubject.GetState() == IslandMapSubject.State.PROFILE_PICTURE_LOADED)
            {
                // The own marker is only created on the first island load, so the sprite is set
                // only when both the picture and the marker exist.
                if (facebookManager.profilePicture != null && gPlayerMarker != null)
                {
                    gPlayerMarker.transform.Find("Image").GetComponent<Image>().sprite = facebookManager.profilePicture;
                }
            }
            else if (islandMapSubject.GetState() == IslandMapSubject.State.FRIEND_DATA_LOADED)
            {
                // Places a side marker for each newly reported friend on the island whose level
                // range holds that friend's next level.
                List<FacebookFriend> facebookFriends = islandMapSubject.GetFacebookFriendsForNavigation();
                if (facebookFriends.Count > 0)
                {
                    // sideMarkers
                    List<Island> islands = player.GetIslands();
                    for (int i = 0; i < facebookFriends.Count; i++)
                    {
                        // A friend is shown at the level after their highest. A result of zero or
                        // less, such as a highest level of -1, has nothing to place and is
                        // skipped.
                        LevelNumber levelNumber = (LevelNumber)((int)facebookFriends[i].GetHighestLevel() + 1);
                        if ((int)levelNumber <= 0)
                            continue;

                        // Friends are matched by Facebook ID, so a friend reported a second time
                        // keeps the marker made the first time.
                        bool isExisting = false;
                        foreach (PlayerSideMarker playerSideMarker in playerDictionary.Keys)
                        {
                            if (playerSideMarker.GetFacebookID() == facebookFriends[i].GetFacebookID())
                            {
                                isExisting = true;
                                break;
                            }
                        }
                        if (isExisting)
                            continue;

                        PlayerSideMarker playerSideMarker2 = Instantiate(prefabPlayerMarker, gNavigationContent.transform).GetComponent<PlayerSideMarker>();
                        playerSideMarker2.transform.localScale = Vector3.one * scalingFactor;
                        playerSideMarker2.SetFacebookID(facebookFriends[i].GetFacebookID());
                        playerSideMarker2.SetProfilePicture(facebookFriends[i].GetProfilePicture());
                        // Index islands.Count puts the marker just after the island rows. The own
                        // marker is moved to the last sibling, so it draws above every friend
                        // marker.
                        playerSideMarker2.transform.SetSiblingIndex(islands.Count);
                        for (int j = 0; j < islands.Count; j++)
                        {
                            Island island = islands[j];
                            if ((int)levelNumber >= island.StartingLevel && (int)levelNumber <= island.EndingLevel)
                            {
                                // Worked example for an island with levels 1 to 21 and level 11: t
                                // is 0.5, y is 0, and x is -228.5 - cos(0)*62.5 = -291. After
                                // scaling by 0.87 this gives (-253.17, 0). Level 1 gives t = 0, so
                                // y = -290 and x = -228.5 + 62.5 = -166, scaled to (-144.42,
                                // -252.3).
                                float t = ((int)levelNumber - island.StartingLevel) * 1f / (island.EndingLevel - island.StartingLevel);
                                float y = -290 + 580 * t;
                                // For the island whose data value is 10, the height is capped at
                                // 230, so any t above about 0.897 gets no higher.
                                if (island.Data.island == 10)
                                {
                                    y = Mathf.Min(y, 230f);
                                }
                                Vector3 offset = new Vector3(-228.5f - Mathf.Cos((t - 0.5f) * 2 * Mathf.PI) * 62.5f, y) * scalingFactor;
                                // Island rows are stored in reverse island order, so island j is
                                // row Count - j - 1. With 5 islands, island 0 is the last row. The
                                // position is stored at once, without the one-frame wait used for
                                // the own marker.
                                AddPlayerPositionInstantly(playerSideMarker2, navigationIslandViewList[navigationIslandViewList.Count - j - 1].gameObject, offset);
                            }
                        }
                    }
                }
                // The pending friend list is cleared after handling, whether or not any marker was
                // added.
                islandMapSubject.ClearFacebookFriendsForNavigation();
            }
            else if (islandMapSubject.GetState() == IslandMapSubject.State.FRIEND_PROFILE_PICTURE_LOADED)
            {
                // Only friends that already have a marker get the new picture. Friends without a
                // marker are passed over.
                List<FacebookFriend> facebookFriends = islandMapSubject.GetFacebookFriendsForNavigation();
                if (facebookFriends.Count > 0)
                {
                    for (int i = 0; i < facebookFriends.Count; i++)
                    {
                        foreach (PlayerSideMarker playerSideMarker in playerDictionary.Keys)
                        {
                            if (facebookFriends[i].GetFacebookID() == playerSideMarker.GetFacebookID())
                            {
                                playerSideMarker.SetProfilePicture(facebookFriends[i].GetProfilePicture());
                                break;
                            }
                        }
                    }
                }
                islandMapSubject.ClearFacebookFriendsForNavigation();
            }
            else if (islandMapSubject.GetState() == IslandMapSubject.State.MESSAGE_NOTIFICATION_UPDATE)
            {
                AddFacebookAppRequestViews();
            }
            else if (islandMapSubject.GetState() == IslandMapSubject.State.FACEBOOK_LOGOFF)
            {
                // OnFacebookButtonClicked sets this state on logout, and this view, being attached
                // to the subject, handles it here.
                SignOutFacebook();
            }
        }
    }

    /// <summary>
    /// Target local position of each marker inside the navigation content, keyed by marker. It
    /// holds the own marker and every friend marker.
    /// </summary>
    private Dictionary<PlayerSideMarker, Vector3> playerDictionary;

    /// <summary>
    /// The player's own marker. It is created once, on the first island load, and survives
    /// sign-out.
    /// </summary>
    private GameObject gPlayerMarker;
    /// <summary>
    /// Island rows in reverse of player.GetIslands(), so entry 0 is the last island.
    /// </summary>
    private List<NavigationIslandView> navigationIslandViewList;

    public void SignOutFacebook()
    {
        // Keys are copied out first, because removing entries while enumerating the dictionary's
        // Keys would throw.
        List<PlayerSideMarker> playerDicKeyList = new List<PlayerSideMarker>();
        foreach (PlayerSideMarker playerSideMarker in playerDictionary.Keys)
        {
            if (playerSideMarker.gameObject != gPlayerMarker)
            {
                playerDicKeyList.Add(playerSideMarker);
            }
        }
        for (int i = 0; i < playerDicKeyList.Count; i++)
        {
            playerDictionary.Remove(playerDicKeyList[i]);
            Destroy(playerDicKeyList[i].gameObject);
        }
        playerDicKeyList.Clear();

        // The own marker stays in place but goes back to its default picture.
        gPlayerMarker.GetComponent<PlayerSideMarker>().ResetProfilePicture();

        // Every inbox row goes through ClearAppRequests, which destroys the row and deletes its
        // request through the Facebook manager.
        List<string> appRequestIds = new List<string>();
        for (int i = 0; i < appRequestViewList.Count; i++)
        {
            appRequestIds.Add(appRequestViewList[i].GetRequestID());
        }
        ClearAppRequests(appRequestIds);
    }

    [Inject]
    public IPlayer player { get; set; }

    private void OnIslandLoaded()
    {
        gNavigation.SetActive(true);

        // Created only once. Later island loads reuse the same marker.
        if (gPlayerMarker == null)
        {
            gPlayerMarker = Instantiate(prefabPlayerMarker, gNavigationContent.transform);
            gPlayerMarker.transform.localScale = Vector3.one * scalingFactor;
        }

        // The island rows are built only on the first load. Later loads skip straight to
        // reordering and resetting the panel.
        if (navigationIslandViewList.Count == 0)
        {
            List<Island> islands = player.GetIslands();
            for (int i = islands.Count - 1; i >= 0; i--)
            {
                Island island = islands[i];

                NavigationIslandView navigationIslandView = Instantiate(prefabNavigationIslandView, gNavigationContent.transform).GetComponent<NavigationIslandView>();
                navigationIslandView.SetIslandName(island.Data.fullName);
                navigationIslandView.SetIslandImage((MapNumber)island.Data.island);
                // The star maximum is three per level, so an island with levels 1 to 20 allows 60
                // stars.
                navigationIslandView.SetIslandStars(player.GetCurrentStarsOnTheIsland((MapNumber)island.Data.island), (island.EndingLevel - island.StartingLevel + 1) * 3);
                navigationIslandView.settingsView = this;
                navigationIslandViewList.Add(navigationIslandView);

                // The current level is one past the number of recorded scores. For example, 12
                // scores mean level 13.
                int currentLevel = player.GetScoreList().Count + 1;
                // On the last island the level is capped at its last level, so a player who has
                // finished every level still gets a marker. For example, 100 scores with a last
                // level of 100 give 101, which is capped to 100.
                if (i == islands.Count - 1)
                {
                    if (currentLevel > island.EndingLevel)
                        currentLevel = island.EndingLevel;
                }

                if (currentLevel >= island.StartingLevel && currentLevel <= island.EndingLevel)
                {
                    float t = (currentLevel - island.StartingLevel) * 1f / (island.EndingLevel - island.StartingLevel);
                    float y = -290 + 580 * t;
                    if (island.Data.island == 10)
                    {
                        y = Mathf.Min(y, 230f);
                    }
                    Vector3 offset = new Vector3(-228.5f - Mathf.Cos((t - 0.5f) * 2 * Mathf.PI) * 62.5f, y) * scalingFactor;

                    // Goes through the coroutine, so the row's position is read one frame after
                    // the row was created in this same loop.
                    StartCoroutine(AddPlayerPosition(gPlayerMarker.GetComponent<PlayerSideMarker>(), navigationIslandView.gameObject, offset));
                }
            }
        }

        // Being the last sibling, the own marker draws above the island rows and friend markers.
        gPlayerMarker.transform.SetAsLastSibling();
        // A value of 0 scrolls the list to its bottom end.
        gNavigation.GetComponent<ScrollRect>().verticalNormalizedPosition = 0f;

        // The navigation panel is only switched on for this update, and it is left hidden.
        gNavigation.SetActive(false);

        // Puts the panel in its closed state: no camera offset, state CLOSED and the shroud
        // hidden.
        Camera.main.GetComponent<MainCamera>().xRectOffsetFromCanvas = 0f;
        state = State.CLOSED;
        gShroud.SetActive(false);

        mapNumber = player.MapNumber;
    }

    private void OnLevelProgress()
    {
        // The object must be active, because StartCoroutine below cannot run on an inactive
        // object.
        if (gameObject.activeSelf == false)
        {
            gameObject.SetActive(true);
        }

        gNavigation.SetActive(true);

        List<Island> islands = player.GetIslands();

        for (int i = 0; i < navigationIslandViewList.Count; i++)
        {
            // Row i belongs to island Count - 1 - i, the same reverse order used when the rows
            // were built.
            Island island = islands[navigationIslandViewList.Count - 1 - i];
            NavigationIslandView navigationIslandView = navigationIslandViewList[i];
            navigationIslandView.SetIslandStars(player.GetCurrentStarsOnTheIsland((MapNumber)island.Data.island), (island.EndingLevel - island.StartingLevel + 1) * 3);

            int currentLevel = player.GetScoreList().Count + 1;
            // Row 0 is the last island, so this is where the level is capped, as in
            // OnIslandLoaded.
            if (i == 0)
            {
                if (currentLevel > island.EndingLevel)
                    currentLevel = island.EndingLevel;
            }

            if (currentLevel >= island.StartingLevel && currentLevel <= island.EndingLevel)
            {
                float t = (currentLevel - island.StartingLevel) * 1f / (island.EndingLevel - island.StartingLevel);
                float y = -290 + 580 * t;
                if (island.Data.island == 10)
                {
                    y = Mathf.Min(y, 230f);
                }
                Vector3 offset = new Vector3(-228.5f - Mathf.Cos((t - 0.5f) * 2 * Mathf.PI) * 62.5f, y) * scalingFactor;

                StartCoroutine(AddPlayerPosition(gPlayerMarker.GetComponent<PlayerSideMarker>(), navigationIslandView.gameObject, offset));
            }
        }

        if ((bool)gPlayerMarker)
        {
            gPlayerMarker.transform.SetAsLastSibling();
        }
        gNavigation.GetComponent<ScrollRect>().verticalNormalizedPosition = 0f;

        gNavigation.SetActive(false);
    }

    /// <summary>
    /// Applied to both marker scale and marker offsets, so markers shrink and spread by the same
    /// amount.
    /// </summary>
    private const float scalingFactor = 0.87f;
    public IEnumerator AddPlayerPosition(PlayerSideMarker playerSideMarker, GameObject gNavigationIslandView, Vector3 offset)
    {
        // Waits one frame before reading the row's local position. Positions for rows made in the
        // same frame are therefore read a frame later.
        yield return null;
        playerDictionary[playerSideMarker] = gNavigationIslandView.transform.localPosition + offset;
        UpdatePlayerPositions();
    }
    public void AddPlayerPositionInstantly(PlayerSideMarker playerSideMarker, GameObject gNavigationIslandView, Vector3 offset)
    {
        playerDictionary[playerSideMarker] = gNavigationIslandView.transform.localPosition + offset;
        UpdatePlayerPositions();
    }

    /// <summary>
    /// Reapplies every stored position, not only the one just added.
    /// </summary>
    public void UpdatePlayerPositions()
    {
        foreach (PlayerSideMarker playerSideMarker in playerDictionary.Keys)
        {
            playerSideMarker.transform.localPosition = playerDictionary[playerSideMarker];
        }
    }

    public void OnHomeButtonClicked()
    {
        // Only inside the match scene does this close the open popups and then ask to quit the
        // level. Elsewhere it only logs.
        if (SceneManager.GetActiveScene().name == "match-game")
        {
            popupDismissCommand.Execute(true);
            popupCommand.Execute(PopupType.QUIT_LEVEL);
        }
        else
        {
            Debug.Log("GO TO SPLASH SCREEN");
        }
    }

    public void OnSFXButtonToggled()
    {
        // For the audio toggles, on means muted. The knob sits at -70 with "Off" shown, and moves
        // to 70 with "On" when unmuted.
        if (toggleSFX.isOn)
        {
            AudioSFX.SetMuted(true);
            txtSFX.text = "Off";
            txtSFX.alignment = TextAlignmentOptions.MidlineRight;
            gSFXKnob.transform.localPosition = new Vector3(-70, 0);
        }
        else
        {
            AudioSFX.SetMuted(false);
            txtSFX.text = "On";
            txtSFX.alignment = TextAlignmentOptions.MidlineLeft;
            gSFXKnob.transform.localPosition = new Vector3(70, 0);
        }
    }

    public void OnBGMButtonToggled()
    {
        if (toggleBGM.isOn)
        {
            AudioBGM.SetMuted(true);
            txtBGM.text = "Off";
            txtBGM.alignment = TextAlignmentOptions.MidlineRight;
            gBGMKnob.transform.localPosition = new Vector3(-70, 0);
        }
        else
        {
            AudioBGM.SetMuted(false);
            txtBGM.text = "On";
            txtBGM.alignment = TextAlignmentOptions.MidlineLeft;
            gBGMKnob.transform.localPosition = new Vector3(70, 0);
        }
    }

    /// <summary>
    /// Unlike the audio toggles, on here means notifications are enabled. The choice is saved to
    /// PlayerPrefs and passed to the subject.
    /// </summary>
    public void OnNotificationsToggled()
    {
        if (toggleNoti.isOn)
        {
            SetNotiSwitch(true);
            txtNoti.text = "On";
            txtNoti.alignment = TextAlignmentOptions.MidlineLeft;
            gNotiKnob.transform.localPosition = new Vector3(70, 0);

            islandMapSubject.SetState(IslandMapSubject.State.ENABLE_LOCAL_NOTIFICATION);
        }
        else
        {
            SetNotiSwitch(false);
            txtNoti.text = "Off";
            txtNoti.alignment = TextAlignmentOptions.MidlineRight;
            gNotiKnob.transform.localPosition = new Vector3(-70, 0);

            islandMapSubject.SetState(IslandMapSubject.State.DISABLE_LOCAL_NOTIFICATION);
        }
    }

    public void OnFacebookButtonClicked()
    {
        // On logout, the FACEBOOK_LOGOFF state comes back through Update, which calls
        // SignOutFacebook to clear friend markers and inbox rows.
        if (FB.IsLoggedIn)
        {
            FB.LogOut();
            facebookManager.SignOut();

            islandMapSubject.SetState(IslandMapSubject.State.FACEBOOK_LOGOFF);
            txtFBButton.text = "Connect";
        }
        else
        {
            islandMapSubject.SetState(IslandMapSubject.State.SERVER_DATA_LOAD_STARTED);
            FBLogin.PromptForLogin(OnLoginComplete);
            // The button stays hidden until OnLoginComplete shows it again.
            gFBButton.SetActive(false);
        }
    }

    private void OnLoginComplete()
    {
        // Shown again whatever the outcome, because OnFacebookButtonClicked hid it while the
        // prompt was open.
        gFBButton.SetActive(true);

        // A cancelled or failed login is reported as a failed server load, just like the later
        // failures.
        if (!FB.IsLoggedIn)
        {
            txtFBButton.text = "Connect";
            islandMapSubject.SetState(IslandMapSubject.State.SERVER_DATA_LOAD_FAILED);
        }
        else
        {
            txtFBButton.text = "Log out";

            // Steps run in order: first the player's own ID, then the profile picture and the
            // friend list. Server score data is loaded only if data collection is allowed. If that
            // is not allowed, the load ends at once as not done, which lifts the loading shroud.
            facebookManager.GetSelfID(delegate ()
            {
                facebookManager.LoadSelfProfilePicture(delegate ()
                {
                    islandMapSubject.SetState(IslandMapSubject.State.PROFILE_PICTURE_LOADED);
                });

                facebookManager.LoadFacebookFriends(
                // fired at each facebook friend data received
                delegate (FacebookFriend facebookFriend)
                {
                    islandMapSubject.GotFacebookFriendData(facebookFriend);
                },
                // fired at each loaded facebook friend profile picture
                delegate (FacebookFriend facebookFriend)
                {
                    islandMapSubject.GotFacebookFriendProfilePicture(facebookFriend);
                });

                if (Utils.CanCollectPlayerData())
                {
                    //load my level score records on core server
                    StartCoroutine(databaseManager.LoadSelfLevelScore(delegate ()
                    {
                        //load my facebook data board info on core server
                        StartCoroutine(databaseManager.LoadSelfData(delegate
                        {
                            islandMapSubject.SetState(IslandMapSubject.State.SERVER_DATA_LOAD_SUCCEEDED);
                        }, delegate
                        {
                            islandMapSubject.SetState(IslandMapSubject.State.SERVER_DATA_LOAD_FAILED);
                        }));
                    }, delegate
                    {
                        islandMapSubject.SetState(IslandMapSubject.State.SERVER_DATA_LOAD_FAILED);
                    }));
                }
                else
                {
                    islandMapSubject.SetState(IslandMapSubject.State.SERVER_DATA_LOAD_FAILED);
                }
            },
            delegate ()
            {
                // If the player's own ID cannot be fetched, nothing after it runs and the load is
                // reported as failed.
                islandMapSubject.SetState(IslandMapSubject.State.SERVER_DATA_LOAD_FAILED);
            });
        }
    }

    //------------------------------ Privacy button     ----------------------------//
    public void OnPrivacyButtonClicked()
    {
        Application.OpenURL("https://www.studio.example/about/privacy-policy/");
    }

    //------------------------------   Support button --------------------------------//
    public void OnSupportButtonClicked()
    {
        // The mail subject carries the user ID followed by the app version text.
        string subject = "id" + statsManager.getUIDView() + "v1.7.0";

        Application.OpenURL("mailto:support@studio.example?subject=" + subject);

    }

    //------------------------------   Terms button --------------------------------//
    public void OnTermsButtonClicked()
    {
        Application.OpenURL("https://www.studio.example/about/terms-conditions/");
    }

    //------------------------------   Invite Facebook Friend --------------------------------//

    private void AddFacebookAppRequestViews()
    {
        // Turns pending requests from the Facebook manager into inbox rows, then sets the inbox
        // buttons and badge.
        if (facebookManager.IsLoggedIn())
        {
            if (facebookManager.facebookAppRequests.Count > 0)
            {
                for (int i = 0; i < facebookManager.facebookAppRequests.Count; i++)
                {
                    FacebookAppRequest facebookAppRequest = facebookManager.facebookAppRequests[i];

                    // Requests are matched by request ID, so a request that already has a row is
                    // not shown twice.
                    bool alreadyExisting = false;
                    foreach (FacebookFriendAppRequestView facebookFriendAppRequestView in appRequestViewList)
                    {
                        if (facebookFriendAppRequestView.GetRequestID() == facebookAppRequest.GetRequestID())
                        {
                            alreadyExisting = true;
                            break;
                        }
                    }
                    if (alreadyExisting)
                    {
                        continue;
                    }

                    string facebookId = facebookAppRequest.GetFacebookID();

                    FacebookFriend facebookFriend = facebookManager.GetFacebookFriendByID(facebookId);
                    // A request gets a row only if its sender is a known friend. Requests from
                    // unknown senders get no row, and the Clear below drops them with the rest.
                    if (facebookFriend != null)
                    {
                        FacebookFriendAppRequestView friendAppRequestView = Instantiate(prefabMessage, gMessageContent.transform).GetComponent<FacebookFriendAppRequestView>();
                        friendAppRequestView.SetStartingScale(0.84f);
                        friendAppRequestView.Init(facebookAppRequest.GetRequestID(), facebookAppRequest.GetFacebookID(), facebookFriend.GetFacebookName(), facebookFriend.GetProfilePicture(), facebookAppRequest.GetActionType());
                        appRequestViewList.Add(friendAppRequestView);
                    }
                }

                facebookManager.facebookAppRequests.Clear();
            }

            // With rows present, the send button and badge show. With none, only the invite button
            // shows.
            if (appRequestViewList.Count > 0)
            {
                gMessageTextConnect.SetActive(false);
                gMessageButtonConnect.SetActive(false);
                gMessageButtonInvite.SetActive(false);
                gMessageButtonSend.SetActive(true);
                gMessageBadge.SetActive(true);
            }
            else
            {
                gMessageTextConnect.SetActive(false);
                gMessageButtonConnect.SetActive(false);
                gMessageButtonInvite.SetActive(true);
                gMessageButtonSend.SetActive(false);
                gMessageBadge.SetActive(false);
            }
        }
        else
        {
            // When logged out the connect prompt shows, and the badge is left as it was.
            gMessageTextConnect.SetActive(true);
            gMessageButtonConnect.SetActive(true);
            gMessageButtonInvite.SetActive(false);
            gMessageButtonSend.SetActive(false);
        }
    }

    public void OnMessageClicked()
    {
        // The inbox is refreshed before any tab change, so it is current when shown.
        AddFacebookAppRequestViews();

        // When the panel is OPEN, clicking the active tab slides the panel out and clicking
        // another tab switches to it. When CLOSED, the panel slides in on this tab. When BUSY,
        // nothing happens. The other two tab handlers follow the same rule.
        if (state == State.OPEN)
        {
            if (gMessage.activeSelf)
            {
                StartCoroutine(SlideOut());
            }
            else
            {
                gMessage.SetActive(true);
                gNavigation.SetActive(false);
                gSettings.SetActive(false);
            }
        }
        else if (state == State.CLOSED)
        {
            StartCoroutine(SlideIn());

            gShroud.SetActive(true);
            gMessage.SetActive(true);
            gNavigation.SetActive(false);
            gSettings.SetActive(false);
        }
    }

    public void OnNavigationClicked()
    {
        if (state == State.OPEN)
        {
            if (gNavigation.activeSelf)
            {
                StartCoroutine(SlideOut());
            }
            else
            {
                gMessage.SetActive(false);
                gNavigation.SetActive(true);
                gSettings.SetActive(false);
            }
        }
        else if (state == State.CLOSED)
        {
            StartCoroutine(SlideIn());

            gShroud.SetActive(true);
            gMessage.SetActive(false);
            gNavigation.SetActive(true);
            gSettings.SetActive(false);
        }
    }

    public void OnSettingsClicked()
    {
        // The toggles are matched to the stored audio and notification state before the settings
        // page is shown.
        if (AudioBGM.muted)
        {
            toggleBGM.isOn = true;
        }
        else
        {
            toggleBGM.isOn = false;
        }

        if (AudioSFX.muted)
        {
            toggleSFX.isOn = true;
        }
        else
        {
            toggleSFX.isOn = false;
        }

        if (GetNotiSwitch())
        {
            toggleNoti.isOn = true;
        }
        else
        {
            toggleNoti.isOn = false;
        }

        if (state == State.OPEN)
        {
            if (gSettings.activeSelf)
                StartCoroutine(SlideOut());
            else
            {
                gMessage.SetActive(false);
                gNavigation.SetActive(false);
                gSettings.SetActive(true);
            }
        }
        else if (state == State.CLOSED)
        {
            StartCoroutine(SlideIn());

            gShroud.SetActive(true);
            gMessage.SetActive(false);
            gNavigation.SetActive(false);
            gSettings.SetActive(true);
        }
    }

    public IEnumerator SlideIn()
    {
        // The Facebook button label is refreshed on every open, since login can change while the
        // panel is closed.
        if (!FB.IsLoggedIn)
        {
            txtFBButton.text = "Connect";
        }
        else
        {
            txtFBButton.text = "Log out";
        }

        // BUSY lasts until the camera pan ends, which blocks tab clicks and cancel in the
        // meantime.
        state = State.BUSY;
        AudioManager.Play(SFX.Type.POPUP_IN);

        RectTransform rectTransform = GetComponent<RectTransform>();
        RectTransform canvasRectTransform = mapCamera.canvas.GetComponent<RectTransform>();
        // The pan equals the share of canvas width the panel covers, less 30 units, applied to the
        // camera's world width. For example, with a 1920x1080 canvas and orthographic size 5, the
        // world width is about 17.78. A 630-wide panel at scale 1 gives a ratio of 600/1920 =
        // 0.3125, for a shift of about -5.56.
        float ratio = (rectTransform.rect.width - 30) * transform.localScale.x / canvasRectTransform.rect.width;
        float cameraWorldWidth = Camera.main.orthographicSize / canvasRectTransform.rect.height * canvasRectTransform.rect.width * 2;
        Vector3 cameraOffset = new Vector3(-cameraWorldWidth * ratio, 0, 0);
        yield return StartCoroutine(mapCamera.PanTo(mapCamera.transform.position + cameraOffset));

        state = State.OPEN;
    }

    public IEnumerator SlideOut()
    {
        state = State.BUSY;
        AudioManager.Play(SFX.Type.POPUP_OUT);

        // The panels and shroud are hidden only after the camera has finished panning back.
        yield return StartCoroutine(mapCamera.PanBack());
        gShroud.SetActive(false);
        gMessage.SetActive(false);
        gNavigation.SetActive(false);
        gSettings.SetActive(false);

        state = State.CLOSED;
    }

    public override void OnCancel(TweenCallback callback)
    {
        // Ignored during a slide, so a cancel cannot start a second pan.
        if (state != State.BUSY)
        {
            StartCoroutine(SlideOut());
        }
    }


    public static void SetNotiSwitch(bool b)
    {
        PlayerPrefs.SetInt("NotiSwitch", b ? 1 : 0);
    }

    public static bool GetNotiSwitch()
    {
        // With no value saved yet, notifications count as off.
        return (PlayerPrefs.GetInt("NotiSwitch", 0) == 1 ? true : false);
    }

    public void FacebookConnect()
    {
        // Same login path as OnFacebookButtonClicked, except that the settings button is not
        // hidden first.
        islandMapSubject.SetState(IslandMapSubject.State.SERVER_DATA_LOAD_STARTED);
        FBLogin.PromptForLogin(OnLoginComplete);
    }

    public void FacebookInvite()
    {
        facebookManager.InviteFriends();
    }

    public void FacebookAcceptAndSend()
    {
        List<string> acceptedIds = new List<string>();
        List<string> selectedIds = new List<string>();
        // Only selected rows with a Facebook ID count. A life request adds the sender to the list
        // that gets a life sent back, and a received life adds one life locally. Either way the
        // request is cleared. For example, two requests and one gift selected give one SendLife
        // call with 2 IDs, one added life and 3 cleared rows.
        for (int i = 0; i < appRequestViewList.Count; i++)
        {
            if (appRequestViewList[i].GetSelected() && appRequestViewList[i].GetFacebookID() != string.Empty)
            {
                if (appRequestViewList[i].GetActionType() == ActionType.REQUEST_LIFE)
                {
                    acceptedIds.Add(appRequestViewList[i].GetFacebookID());
                }
                else if (appRequestViewList[i].GetActionType() == ActionType.SEND_LIFE)
                {
                    lifeUpdateCommand.AddOneLife();
                }

                selectedIds.Add(appRequestViewList[i].GetRequestID());
            }
        }
        if (acceptedIds.Count > 0)
        {
            facebookManager.SendLife(acceptedIds);
        }

        if (selectedIds.Count > 0)
        {
            ClearAppRequests(selectedIds);
        }
    }

    private void ClearAppRequests(List<string> requestids)
    {
        // Walks backwards so removing row i does not shift the rows still to be checked. Each row
        // stops at its first matching ID.
        for (int i = appRequestViewList.Count - 1; i >= 0; i--)
        {
            for (int j = 0; j < requestids.Count; j++)
            {
                if (appRequestViewList[i].GetRequestID() == requestids[j])
                {
                    FacebookFriendAppRequestView friendAppRequestView = appRequestViewList[i];
                    appRequestViewList.Remove(appRequestViewList[i]);
                    Destroy(friendAppRequestView.gameObject);
                    facebookManager.DeleteAppRequest(requestids[j]);
                    break;
                }
            }
        }

        for (int i = 0; i < appRequestViewList.Count; i++)
        {
            // Runs after removal, so only the remaining rows get OnSelect.
            appRequestViewList[i].OnSelect();
        }

        // An empty inbox switches back to the invite button and hides the badge.
        if (appRequestViewList.Count == 0)
        {
            appRequestViewList.Clear();
            gMessageTextConnect.SetActive(false);
            gMessageButtonConnect.SetActive(false);
            gMessageButtonInvite.SetActive(true);
            gMessageButtonSend.SetActive(false);
            gMessageBadge.SetActive(false);
        }
        else
        {
            gMessageBadge.SetActive(true);
        }
    }

    public void UpdateDataCollectionSection(){
        // A stored value of 1 means the player opted out, and the data collection button and its
        // separator are hidden.
        if(DataPrivacy.GetPlayerOptedOutDataCollectingLocal() == 1){
            gSeparatorDataCollection.SetActive(false);
            gButtonDataCollection.SetActive(false);
        }else{
            gSeparatorDataCollection.SetActive(true);
            gButtonDataCollection.SetActive(true);
        }

    }

    /// <summary>
    /// Uses the same visibility rule as UpdateDataCollectionSection, but first records the new
    /// choice.
    /// </summary>
    public void GetResultFromUnityWebPage(bool result){
        // if true player say no and want to collect data
        if(result){
            DataPrivacy.SetPlayerOptedOutDataCollecting(true);
            gSeparatorDataCollection.SetActive(false);
            gButtonDataCollection.SetActive(false);
        }
        else
        {
            // if false player doesn't say no and don't wann to collect data
            DataPrivacy.SetPlayerOptedOutDataCollecting(false);
            gSeparatorDataCollection.SetActive(true);
            gButtonDataCollection.SetActive(true);
        }
    }
}
