/// <summary>
/// Base for commands run when the user makes a turn. Execute resets the score meter and then calls
/// retain on nine injected board mechanics in a fixed order, from cell track through paper lantern
/// lamp to butterfly. Execute does not touch the injected level log or ActiveElementList.
/// </summary>
public abstract class UserTurnCommand : MatchGameCommand
{
    [Inject]
    public MechanicCellTrack mechanicCellTrack { get; set; }
    [Inject]
    public MechanicChargingFlower mechanicChargingFlower { get; set; }
    [Inject]
    public MechanicColorChanging mechanicColorChanging { get; set; }
    [Inject]
    public MechanicIce mechanicIce { get; set; }
    [Inject]
    public MechanicPirate mechanicPirate { get; set; }
    [Inject]
    public MechanicCalendar mechanicCalendar { get; set; }
    [Inject]
    public MechanicSpider mechanicSpider { get; set; }
    [Inject]
    public MechanicButterfly mechanicButterfly { get; set; }
    [Inject]
    public MechanicPaperLanternLamp mechanicPaperLanternLamp { get; set; }
    [Inject]
    public ScoreMeter scoreMeter { get; set; }
    [Inject]
    public LevelLogService levelLogService { get; set; }
    [Inject]
    public ActiveElementList activeElementList { get; set; }

    protected UserTurnCommand() {}


    public override void Execute()
    {
        scoreMeter.clear();

        mechanicCellTrack.retain();
        mechanicChargingFlower.retain();
        mechanicColorChanging.retain();
        mechanicIce.retain();
        mechanicPirate.retain();
        mechanicCalendar.retain();
        mechanicSpider.retain();
        mechanicPaperLanternLamp.retain();
        mechanicButterfly.retain();
    }
}
