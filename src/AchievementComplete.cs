/*
 * A cinema step that, once started, reports the Tutorial task as completed to the server and sends
 * a tutorial-finished progress event for a player whose progress is still 0; Update polls the
 * inherited CheckPlay every frame.
 */
using UnityEngine;

public class AchievementComplete : CinemaPlayer
{
    public void Awake(){}

    private void OnDestroy(){}

    private void OnEnable()
    {
        ResetCinema();
    }

    public override void ResetCinema()
    {
        
    }

    void Update()
    {
        CheckPlay();
    }

    private void OnDisable(){}

    public BattleResultTips ResultAnime;

    public override void EndCinema()
    {
        base.EndCinema();
    }

    public override void StartCinema()
    {
        base.StartCinema();

        //暫定便宜方式通知Server
        Singleton<ServerEventMgr>.Instance.RequestAchieveCompleted(TaskType.Tutorial);

        // Only players at progress 0 send the analytics event, so any later run of this step
        // reports to the server but skips the event.
        if (Wars_Values.p_data.progress == 0)
        {
            GameAnalysticsHandler._ins.SetEventGameProgress(GameAnalysticsHandler.GameProgressEnum.NewPlayerFinishTutorial);
        }
    }

    public override void ProcessCinema()
    {
        
    }
}
