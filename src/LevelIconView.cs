/*
 * Binds one map icon to the player's progress for the level in its serialized number. Init sets
 * the icon's text, back-reference and difficulty sprites, then draws its state without animation.
 * Later CHANGE notifications from the level progress subject redraw it with the star animation
 * allowed. Clicks from the child icon open the level through the open command.
 */
using TMPro;
using UnityEngine;
using DG.Tweening;
using strange.extensions.mediation.impl;

public sealed class LevelIconView : View, ObserverInterface
{
	public int levelNumber;
	public LevelNumber LevelNumber { get; set; }
	public GameObject[] starGameObjects;
	public LevelIconChildView levelIconChildView;

	[Inject]
	public LevelOpenCommand levelOpenCommand { get; set; }

	public void Init(int difficulty)
	{
		// Copies the inspector number into the typed property that OnClick uses.
		this.LevelNumber = (LevelNumber)levelNumber;
		levelIconChildView.SetLevelNumberText(levelNumber.ToString());
		levelIconChildView.levelIconView = this;
        if (difficulty > LevelDifficulty.NORMAL)
        {
            levelIconChildView.UpdateToHardLevelSprites();
        }

		// Passing false keeps the star animation from playing on the first draw.
		UpdateData(false);
    }

	public void OnClick()
	{
        // Level numbers at or below ZERO are ignored.
        if (this.LevelNumber > LevelNumber.ZERO)
		    this.levelOpenCommand.Execute(LevelNumber);
    }

    [Inject]
    public IPlayer player { get; set; }

    void UpdateData(bool animate = true)
    {
        // On an unlocked level, a negative star count shows the plain unlocked look. Stars animate
        // only for the player's current level, with animate set and the last level beaten. With
        // player.LevelNumber 5, only icon 5 can animate, and every other icon is redrawn
        // statically.
        var starNumber = player.GetStars((LevelNumber)levelNumber);
        if (player.IsLevelLocked((LevelNumber)levelNumber))
        {
            this.levelIconChildView.Lock();
        }
        else if (starNumber >= 0)
        {
            if (((LevelNumber)levelNumber) == player.LevelNumber && animate && player.SuccessfullyBeatLastLevel)
                this.levelIconChildView.AnimateLevelStars(starNumber);
            else
                this.levelIconChildView.SetLevelStars(starNumber);
        }
        else
        {
            this.levelIconChildView.Unlock();
        }
        
    }

    [Inject]
    public PlayerLevelProgress playerLevelProgress { get; set; }

    protected override void Start()
    {
        base.Start();
        // Paired with the Detach in OnDestroy so progress changes stop reaching the icon once it
        // is destroyed.
        this.playerLevelProgress.Attach(this);
    }

    protected override void OnDestroy()
    {
        this.playerLevelProgress.Detach(this);
        base.OnDestroy();
    }

    void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
    {
        if (theChangedSubject == this.playerLevelProgress)
        {
            if (this.playerLevelProgress.GetState() == PlayerLevelProgress.State.CHANGE)
            {
                UpdateData(true);
            }
        }
    }
}
