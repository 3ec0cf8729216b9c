/*
 * Drives the life meter from PlayerLifeTimer, which is observed only while the mediator is
 * enabled. A START notification restarts the countdown. Unlimited lives show the infinity sign and
 * count down the unlimited period. Fewer than five lives show the count and the time to the next
 * life. Five or more show FULL with no countdown. When the countdown reaches zero, it stops the
 * timer.
 */
using strange.extensions.mediation.impl;
using System.Collections;
using UnityEngine;

public class LifeMeterMediator : Mediator, ObserverInterface
{
    [Inject]
    public LifeMeterView view { get; set; }

    [Inject]
    public PlayerLifeTimer playerLifeTimer { get; set; }

    [Inject]
    public PlayerLife playerLife { get; set; }

    private bool unlimitedMode = false;

    public override void OnEnabled()
    {
        playerLifeTimer.Attach(this);
    }

    public override void OnDisabled()
    {
        playerLifeTimer.Detach(this);
    }

    void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
    {
        if (theChangedSubject == playerLifeTimer)
        {
            switch (playerLifeTimer.GetState())
            {
                case PlayerLifeTimer.State.START:
                    StartTicking(playerLifeTimer.GetLife(), playerLifeTimer.GetTime());
                    break;
            }
        }
        else if (theChangedSubject == playerLife)
        {
            UpdateLife(playerLife.GetCount());
        }
    }

    private void UpdateLife(int lifeCount)
    {
        if (!unlimitedMode)
        {
            view.SetLifeAmountText(lifeCount.ToString());

            // Five lives count as full: the countdown stops and the plus sign is hidden.
            if (lifeCount >= 5)
            {
                StopCoroutine("Tick");
                view.SetTimeText("Full");
                view.HidePlusSign();
            }
            else
            {
                view.ShowPlusSign();
            }
        }
    }

    private void StartTicking(int life, System.DateTime lastTime)
    {
        // The coroutine is started by name, so stopping it by that string cancels any earlier
        // countdown.
        StopCoroutine("Tick");

        if (life == int.MaxValue)
        {
            unlimitedMode = true;

            view.ShowInfinitySign();
            view.HidePlusSign();
            // 7200 s minus the time since lastTime, plus one because Tick decrements before it
            // shows the time.
            StartCoroutine("Tick", (int)(7200 - (System.DateTime.Now - lastTime).TotalSeconds + 1));
        }
        else if (life >= 5)
        {
            view.SetLifeAmountText(life.ToString());
            view.SetTimeText("FULL");
            view.HidePlusSign();
        }
        else
        {
            view.SetLifeAmountText(life.ToString());
            // For example, a lastTime ten minutes ago gives 1800 - 600 + 1 = 1201, so the first
            // display reads 20:00.
            StartCoroutine("Tick", (int)(1800 - (System.DateTime.Now - lastTime).TotalSeconds + 1));
            view.ShowPlusSign();
        }
    }

    private IEnumerator Tick(int remainingTime)
    {
        while (remainingTime > 0)
        {
            --remainingTime;

            var remainingMin = remainingTime / 60;
            var remainingSec = remainingTime % 60;

            view.SetTimeText(remainingMin.ToString("D2") + ":" + remainingSec.ToString("D2"));

            yield return new WaitForSeconds(1.0f);
        }

        playerLifeTimer.Stop();
    }
}
