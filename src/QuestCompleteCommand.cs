/*
 * Completes the quest with the given index: it pays the quest's coin reward, deletes its stored
 * data, removes it from the list and refreshes quest notifications. When the removal leaves two
 * quests, the last acquisition time is set to now. An unknown index only refreshes the
 * notifications.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class QuestCompleteCommand : LevelMapCoroutineAbstract
{
    [Inject] public QuestManager questManager { get; set; }
    [Inject] public IslandMapSubject islandMapSubject { get; set; }

    public void Execute(int questIndex)
    {
        var items = questManager.GetQuestList();

        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].GetQuestIndex() == questIndex)
            {
                questManager.AddCoin(items[i].GetRewardAmount());
                items[i].DeletePlayerPrefs();
                items[i].DeleteFromQuestIndex();
                items.Remove(items[i]);
                if(items.Count == 2)
                {
                    QuestItemView.TheQuestsView.SetLastQuestAcquisitionTime(DateTime.Now);
                }
                break;
            }
        }

        islandMapSubject.SetState(IslandMapSubject.State.QUEST_NOTIFICATION_UPDATE);
    }
}
