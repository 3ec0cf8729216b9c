/*
 * Tests for the match game's tutorial overlay, orientation-bound objects and sound effects, run
 * through a test engine loop. Each test first calls FreshRun, which resets EngineLoop and points
 * MATCHGAME_DATA at a new empty temp folder, so no state carries over between tests. Scene objects
 * are built by hand, and a private field is set by reflection. Frames are stepped with
 * EngineLoop.Frame where a change is expected on the next update.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ViewTests
{
	private static string FreshRun()
	{
		EngineLoop.Reset();
		// The "N" format gives 32 hex digits with no hyphens, so each run gets its own folder
		// name.
		string folder = Path.Combine(Path.GetTempPath(), "matchgame-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		// Set after the folder exists, so anything that reads this variable finds a real, empty
		// directory.
		Environment.SetEnvironmentVariable("MATCHGAME_DATA", folder);
		return folder;
	}

	// The match scene's tutorial objects: the camera with its canvas, the shroud (off until a step
	// shows) with its ten holes, and the TutorialView that drives it.
	private static TutorialView MakeTutorialScene(out TutorialShroudGrid shroud, out GameObject[] holes)
	{
		GameObject canvasObject = new GameObject("Canvas");
		canvasObject.GetComponent<RectTransform>().sizeDelta = new Vector2(640f, 1000f);
		GameObject cameraObject = new GameObject("Main Camera");
		cameraObject.tag = "MainCamera";
		cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<MainCamera>().canvas = canvasObject.AddComponent<Canvas>();

		GameObject shroudObject = new GameObject("tutorial-shroud-grid");
		// The shroud starts inactive, as in the scene, so the tests can check that showing a step
		// turns it on.
		shroudObject.SetActive(false);
		shroud = shroudObject.AddComponent<TutorialShroudGrid>();
		shroud.image = shroudObject.AddComponent<Image>();
		shroud.gHint = new GameObject("hint");
		shroud.tutorialArrow = new GameObject("arrow").AddComponent<TutorialArrow>();
		shroud.txtHint = new GameObject("hint-text").AddComponent<TextMeshProUGUI>();
		GameObject button = new GameObject("button");
		shroud.txtButton = new GameObject("button-text").AddComponent<TextMeshProUGUI>();
		shroud.txtButton.transform.SetParent(button.transform);
		holes = new GameObject[10];
		for (int i = 0; i < holes.Length; i++)
		{
			holes[i] = new GameObject("hole-" + i);
			holes[i].transform.SetParent(shroudObject.transform);
		}
		// The holes field is private, so reflection sets it, and only once all ten holes exist.
		typeof(TutorialShroudGrid).GetField("holes", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(shroud, holes);

		GameObject viewObject = new GameObject("tutorial-view");
		// The view's object stays inactive until tutorialShroudGrid is assigned, so lifecycle code
		// that runs on activation already sees the shroud; the first test checks the shroud's
		// back-reference to the view.
		viewObject.SetActive(false);
		TutorialView tutorialView = viewObject.AddComponent<TutorialView>();
		tutorialView.tutorialShroudGrid = shroud;
		viewObject.SetActive(true);
		return tutorialView;
	}

	/// <summary>
	/// Reads activeSelf rather than activeInHierarchy, so holes count even while the shroud itself
	/// is off.
	/// </summary>
	private static int ActiveHoles(GameObject[] holes)
	{
		int count = 0;
		foreach (GameObject hole in holes)
		{
			if (hole.activeSelf) count++;
		}
		return count;
	}

	/// <summary>
	/// Places the centres 56.7 apart along x, e.g. count 3 gives (0,0), (56.7,0), (113.4,0); the
	/// count decides how many holes a step opens.
	/// </summary>
	private static List<Vector2> Centers(int count)
	{
		List<Vector2> centers = new List<Vector2>();
		for (int i = 0; i < count; i++) centers.Add(new Vector2(i * 56.7f, 0f));
		return centers;
	}

	// The three steps LevelSetupCommand queues for level 148.
	private static List<TutorialData> Level148Steps(Action onSwapDone)
	{
		TutorialData look = new TutorialData();
		look.SetCenterRects(Centers(7))
			.SetHintPos(new Vector3(0f, 200f))
			.SetHintText("It looks like we need to drop those eggs to the basket!")
			.SetTutorialActionType(TutorialActionType.TAP_SCREEN)
			.SetButtonText("NEXT");
		TutorialData swap = new TutorialData();
		swap.SetCenterRects(Centers(5))
			.SetHintPos(new Vector3(0f, 270f))
			.SetArrowPos(new Vector3(0f, -30f))
			.SetHintText("Let's clear the path!")
			.SetTutorialActionType(TutorialActionType.SWAP_ELEMENT)
			.SetTargetElementCellRC1(new CellRC(3, 2))
			.SetTargetElementCellRC2(new CellRC(3, 3));
		swap.SetCallBack(() => onSwapDone());
		// The last step sets no centres, action type or callback, only its text and button.
		TutorialData done = new TutorialData()
			.SetHintText("Easy peasy, keep going!")
			.SetButtonText("OK");
		return new List<TutorialData> { look, swap, done };
	}

	[Fact]
	public void TutorialStepsAreShownInTurnAndTheLastButtonEndsThem()
	{
		FreshRun();
		TutorialShroudGrid shroud;
		GameObject[] holes;
		TutorialView tutorialView = MakeTutorialScene(out shroud, out holes);
		Assert.Same(tutorialView, shroud.tutorialView);
		int swapCallbacks = 0;

		// Queuing steps shows nothing; the shroud stays off until showTutorial is called.
		tutorialView.addTutorial(Level148Steps(() => swapCallbacks++));
		Assert.True(tutorialView.hasTutorial());
		Assert.Null(tutorialView.getCurrentTutorialData());
		Assert.False(shroud.gameObject.activeSelf);

		// The grid has settled: the first step goes up.
		tutorialView.showTutorial();
		// One frame at 30 fps lets the shown step reach the shroud before the asserts.
		EngineLoop.Frame(1f / 30f);
		Assert.True(shroud.gameObject.activeSelf);
		Assert.Equal("It looks like we need to drop those eggs to the basket!", shroud.txtHint.text);
		Assert.Equal("NEXT", shroud.txtButton.text);
		Assert.True(shroud.image.raycastTarget);
		Assert.Equal(7, ActiveHoles(holes));
		// Still true after the first step shows, since two steps remain queued.
		Assert.True(tutorialView.hasTutorial());

		// A tap on the shroud moves to the swap step, which lets touches through to the board.
		shroud.OnPointerUp(null);
		EngineLoop.Frame(1f / 30f);
		TutorialData swapStep = tutorialView.getCurrentTutorialData();
		Assert.Equal(TutorialActionType.SWAP_ELEMENT, swapStep.actionType);
		Assert.Equal("Let's clear the path!", shroud.txtHint.text);
		// The swap step sets no button text, yet its button reads SKIP.
		Assert.Equal("SKIP", shroud.txtButton.text);
		Assert.False(shroud.image.raycastTarget);
		Assert.Equal(5, ActiveHoles(holes));
		// Its callback has not run, because the step is still shown and not yet hidden.
		Assert.Equal(0, swapCallbacks);

		// The swap is done: the step is hidden (its callback runs), then the next one shows.
		tutorialView.hideTutorial();
		Assert.Equal(1, swapCallbacks);
		Assert.False(shroud.gameObject.activeSelf);
		Assert.Null(tutorialView.getCurrentTutorialData());
		tutorialView.showTutorial();
		Assert.True(shroud.gameObject.activeSelf);
		Assert.Equal("Easy peasy, keep going!", shroud.txtHint.text);
		Assert.Equal("OK", shroud.txtButton.text);
		// False once the last step is up: hasTutorial reports queued steps, not the step on
		// screen.
		Assert.False(tutorialView.hasTutorial());

		// "OK" is not "NEXT": the tutorial ends.
		shroud.ButtonClicked();
		EngineLoop.Frame(1f / 30f);
		Assert.False(shroud.gameObject.activeSelf);
		Assert.False(tutorialView.hasTutorial());
		Assert.Null(tutorialView.getCurrentTutorialData());
		// Still 1, because the final step has no callback.
		Assert.Equal(1, swapCallbacks);
		// EngineLoop keeps exceptions thrown during frames, so a failure inside the views would
		// show here.
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void SkippingATutorialDropsTheRestWithoutTheirCallbacks()
	{
		FreshRun();
		TutorialShroudGrid shroud;
		GameObject[] holes;
		TutorialView tutorialView = MakeTutorialScene(out shroud, out holes);
		int swapCallbacks = 0;
		tutorialView.addTutorial(Level148Steps(() => swapCallbacks++));
		// No frame is stepped before the clicks, so the asserts below hold without one.
		tutorialView.showTutorial();

		// NEXT moves on like a tap.
		shroud.ButtonClicked();
		Assert.Equal("Let's clear the path!", shroud.txtHint.text);

		// SKIP on the swap step ends the tutorial, and the swap's callback never runs.
		shroud.ButtonClicked();
		Assert.False(shroud.gameObject.activeSelf);
		Assert.False(tutorialView.hasTutorial());
		Assert.Null(tutorialView.getCurrentTutorialData());
		// With the queue dropped, a further showTutorial leaves the shroud off.
		tutorialView.showTutorial();
		Assert.False(shroud.gameObject.activeSelf);
		Assert.Equal(0, swapCallbacks);

		// A level without tutorial steps queues an empty list: nothing shows.
		tutorialView.addTutorial(new List<TutorialData>());
		Assert.False(tutorialView.hasTutorial());
	}

	[Fact]
	public void AnObjectForOneOrientationHidesWhenTheScreenTurnsAndShowsWhenItTurnsBack()
	{
		FreshRun();
		// The observer sits on a Canvas object and reacts to resolution changes.
		new GameObject("Canvas").AddComponent<OrientationChangeObserver>();
		GameObject portraitOnly = new GameObject("portrait-only");
		// Same pattern as the tutorial view: the orientation is set before the component is
		// activated.
		portraitOnly.SetActive(false);
		portraitOnly.AddComponent<OrientationActive>().orientation = OrientationActive.OrientationType.Portrait;
		portraitOnly.SetActive(true);

		// Width above height is landscape, so the portrait-only object turns off; the swapped
		// sizes turn it back on.
		Screen.SetResolution(1920, 1080, true);
		Assert.False(portraitOnly.activeSelf);
		Screen.SetResolution(1080, 1920, true);
		Assert.True(portraitOnly.activeSelf);
	}

	[Fact]
	public void AMutedSoundChannelPlaysNothingPopupSoundsIncluded()
	{
		FreshRun();
		// Muting comes first, before any source or AudioSFX exists.
		AudioSFX.SetMuted(true);
		// The click object uses the name from ViewConstant.
		GameObject clickObject = new GameObject(ViewConstant.BUTTON_CLICKED_SFX_GAME_OBJECT_NAME);
		AudioSource click = clickObject.AddComponent<AudioSource>();
		AudioSFX clickSFX = clickObject.AddComponent<AudioSFX>();
		GameObject popupObject = new GameObject("popup-in-sfx");
		AudioSource popupIn = popupObject.AddComponent<AudioSource>();
		popupObject.AddComponent<AudioSFX>().type = SFX.Type.POPUP_IN;

		clickSFX.PlaySound();
		// Plays by SFX type through AudioManager rather than on a component, and still stays
		// silent while muted.
		AudioManager.Play(SFX.Type.POPUP_IN);
		Assert.False(click.isPlaying);
		Assert.False(popupIn.isPlaying);

		AudioSFX.SetMuted(false);
		AudioManager.Play(SFX.Type.POPUP_IN);
		Assert.True(popupIn.isPlaying);
		// Playing the popup type does not start the click source; that one plays only from its own
		// PlaySound call.
		Assert.False(click.isPlaying);
		clickSFX.PlaySound();
		Assert.True(click.isPlaying);
	}
}
