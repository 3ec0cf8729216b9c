/*
 * Daily spin wheel that opens once the score list has 15 entries and 18 hours have passed since
 * LastDailyBonusTime. Show chooses between the timer and the stop button. Island-map TIME_CHANGE
 * ticks update the countdown, and when it runs out they start the wheel at speed 200. Stop lets
 * FixedUpdate slow the wheel, and below speed 1 Reward passes the array index of the slot nearest
 * the pointer to popupDailyRewardCommand. Retry spins again.
 */
using TMPro;

using UnityEngine;
using UnityEngine.UI;

public class DailyBonusView : PopupView, ObserverInterface
{
    public Image iWheel;
    public GameObject gWheelPointerEnd;
    public GameObject gStop;
    public GameObject gRetry;
    public GameObject gTimer;
    public TextMeshProUGUI txtTimer;

    public DailyBonusRewardView[] dailyBonusRewardViews;

    /// <summary>
    /// Set by Stop; the wheel keeps its speed until this is true.
    /// </summary>
    bool canDecreaseSpeed = false;
    /// <summary>
    /// Guards OnTimeUpdated so the spin starts only on the first tick after the cooldown ends.
    /// </summary>
    bool wheelStarted = false;

    public float speed = 5f;
    public GameObject gClose;

    [Inject]
    public PopupDailyRewardCommand popupDailyRewardCommand { get; set; }

    [Inject]
    public IslandMapSubject islandMapSubject { get; set; }

    [Inject]
    public IPlayer player { get; set; }

    protected override void Start() {
        base.Start();

        islandMapSubject.Attach(this);
    }

    protected override void OnDestroy() {
        islandMapSubject.Detach(this);

        base.OnDestroy();
    }

    #region ObserverInterface

    void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject) {
        if (theChangedSubject == islandMapSubject && islandMapSubject.GetState() == 
                IslandMapSubject.State.TIME_CHANGE) {
            OnTimeUpdated();
        }
    }

    void OnTimeUpdated() {
        if (player.GetScoreList().Count >= 15) {
            // Seconds left of the 18-hour (64800 s) wait, with the same truncate-and-decrement as
            // the other timers; e.g. 3600.2 s elapsed: 61200.8 becomes 61200, then 61199, shown as
            // 16:59:59.
            int s = (int)((60.0f * 60.0f * 18) - (System.DateTime.Now - player.LastDailyBonusTime).TotalSeconds + 1);
            if (s > 0) {
                s--;

                int h = s / 60 / 60;
                int s1 = s - h * 60 * 60;
                int m = s1 / 60;
                int s2 = s1 % 60;

                txtTimer.text = (h > 0 ? h.ToString("D2") + ":" : string.Empty) + m.ToString("D2") + ":" + s2.ToString("D2");
            } else {
                if (wheelStarted == false) {
                    wheelStarted = true;

                    speed = 200f;
                    canDecreaseSpeed = false;

                    gTimer.SetActive(false);
                    gStop.SetActive(true);
                }
            }
        }
    }

    #endregion

    public void Show(IPlayer player) {
        System.DateTime lastDailyBonusTime = player.LastDailyBonusTime;
        
        // The level check comes first, so players below it see "Get Level 15" whatever the
        // cooldown.
        if (player.GetScoreList().Count < 15) {
            speed = 0;
            
            gTimer.SetActive(true);
            gStop.SetActive(false);
            
            txtTimer.text = "Get Level 15";
            
        } else if ((System.DateTime.Now - lastDailyBonusTime).TotalSeconds + 1 < 60 * 60 * 18) {
            speed = 0;
            
            gTimer.SetActive(true);
            gStop.SetActive(false);
            
        } else {
            gTimer.SetActive(false);
            gStop.SetActive(true);
        }
        
        this.Show();
    }

    public void SetTimer() {
    }

    /// <summary>
    /// Restarts at full speed and hands control back to the stop button.
    /// </summary>
    public void Retry() {
        wheelStarted = true;
        speed = 200f;
        canDecreaseSpeed = false;

        gRetry.SetActive(false);
        gStop.SetActive(true);
    }

    public void Stop() {
        canDecreaseSpeed = true;

        gStop.SetActive(false);

        gClose.SetActive(false);
    }

    public void Reward() {
        gTimer.SetActive(true);
        gClose.SetActive(true);

        // Linear search for the slot nearest the pointer end; on a tie the earlier index wins, and
        // an empty array gives index 0.
        float minimumDistance = float.PositiveInfinity;
        int index = 0;
        for (int i = 0; i < dailyBonusRewardViews.Length; i++) {
            DailyBonusRewardView dailyBonusRewardView = dailyBonusRewardViews[i];
            float distance = Vector3.Distance(gWheelPointerEnd.transform.position, dailyBonusRewardView.gCenter.transform.position);

            if (distance < minimumDistance) {
                minimumDistance = distance;
                index = i;
            }
        }

        popupDailyRewardCommand.Execute(index);
    }

    void FixedUpdate() {
        if (speed > 0) {
            // Rotates clockwise by speed degrees per second.
            iWheel.transform.Rotate(new Vector3(0, 0, -speed * Time.deltaTime));

            // Each step multiplies speed by a fixed factor regardless of time: about 138 steps
            // take 200 down to 100 at 0.995, then about 228 steps take 100 below 1 at 0.98.
            // Setting speed to 0 means Reward runs once.
            if (canDecreaseSpeed) {
                if (speed < 1) {
                    speed = 0;
                    Reward();
                } else if (speed < 100) {
                    speed *= 0.98f;
                } else {
                    speed *= 0.995f;
                }
            }
        }
    }
}
