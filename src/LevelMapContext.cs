using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.context.impl;

/// <summary>
/// The context of the level-map scene, made by LevelMapRoot. It binds the map side and what both
/// scenes share, and starts what nothing else starts once the map views have attached.
/// </summary>
public class LevelMapContext : MVCSContext
{
	public LevelMapContext(MonoBehaviour view) : base(view)
	{
	}

	protected override void mapBindings()
	{
		injectionBinder.Bind<IPlayer>().To<Player>().ToSingleton();
		injectionBinder.Bind<PlayerGems>().ToSingleton();
		injectionBinder.Bind<PlayerLife>().ToSingleton();
		injectionBinder.Bind<PlayerLifeTimer>().ToSingleton();
		injectionBinder.Bind<PlayerLevelProgress>().ToSingleton();
		injectionBinder.Bind<PlayerBoosterAsset>().ToSingleton();
		injectionBinder.Bind<IslandMapSubject>().ToSingleton();
		injectionBinder.Bind<TutorialSubject>().ToSingleton();
		injectionBinder.Bind<LoadingViewSubject>().ToSingleton();
		injectionBinder.Bind<StatsManager>().ToSingleton();
		injectionBinder.Bind<DatabaseManager>().ToSingleton();
		injectionBinder.Bind<FacebookManager>().ToSingleton();
		injectionBinder.Bind<QuestManager>().ToSingleton();
		injectionBinder.Bind<LevelConfig>().ToSingleton();
		injectionBinder.Bind<AssetPathProvider>().ToSingleton();
		injectionBinder.Bind<PopupPrefabProvider>().ToSingleton();
		injectionBinder.Bind<Stack<PopupView>>().ToValue(new Stack<PopupView>());

		injectionBinder.Bind<NextActionCommand>().ToSingleton();
		injectionBinder.Bind<IslandLoadCommand>().ToSingleton();
		injectionBinder.Bind<LevelLoadCommand>().ToSingleton();
		injectionBinder.Bind<LevelOpenCommand>().ToSingleton();
		injectionBinder.Bind<LevelRequestCommand>().ToSingleton();
		injectionBinder.Bind<FirstMapCreatedCommand>().ToSingleton();
		injectionBinder.Bind<LoadFriendDataFromServerCommand>().ToSingleton();
		injectionBinder.Bind<LoadSelfDataFromServerCommand>().ToSingleton();
		injectionBinder.Bind<PreLevelBoosterEnableCommand>().ToSingleton();
		injectionBinder.Bind<QuestCompleteCommand>().ToSingleton();
		BindSceneCommands(this);

		mediationBinder.Bind<LifeMeterView>().To<LifeMeterMediator>();
		mediationBinder.Bind<LoadingView>().To<LoadingMediator>();
	}

	/// <summary>
	/// Commands that the views of either scene inject; each context has its own, spawning popups
	/// under its own Canvas.
	/// </summary>
	public static void BindSceneCommands(MVCSContext context)
	{
		context.injectionBinder.Bind<GoToHighestLevelCommand>().ToSingleton();
		context.injectionBinder.Bind<LetsGoCoinQuestCommand>().ToSingleton();
		context.injectionBinder.Bind<LevelEscapeCommand>().ToSingleton();
		context.injectionBinder.Bind<LifeUpdateCommand>().ToSingleton();
		context.injectionBinder.Bind<LifePurchaseCommand>().ToSingleton();
		context.injectionBinder.Bind<GemPurchaseCommand>().ToSingleton();
		context.injectionBinder.Bind<BoosterPurchaseCommand>().ToSingleton();
		context.injectionBinder.Bind<GetRewardsFromCoinChestCommand>().ToSingleton();
		context.injectionBinder.Bind<PopupCommand>().ToSingleton();
		context.injectionBinder.Bind<PopupDismissCommand>().ToSingleton();
		context.injectionBinder.Bind<PopupBirdpediaRewardCommand>().ToSingleton();
		context.injectionBinder.Bind<PopupBoosterPurchaseCongratsCommand>().ToSingleton();
		context.injectionBinder.Bind<PopupCoinQuestCongratsCommand>().ToSingleton();
		context.injectionBinder.Bind<PopupDailyRewardCommand>().ToSingleton();
		context.injectionBinder.Bind<PopupGemPurchaseCongratsCommand>().ToSingleton();
		context.injectionBinder.Bind<PopupLifePurchaseCongratsCommand>().ToSingleton();
		context.injectionBinder.Bind<PopupTurtleGiftCommand>().ToSingleton();
	}

	public override void Launch()
	{
		base.Launch();
		((MonoBehaviour)contextView).StartCoroutine(StartAfterViewsAttached());
	}

	/// <summary>
	/// The map views attach to their subjects in Start, so the first frame is awaited before the
	/// quests, the lives and the first island are loaded.
	/// </summary>
	private IEnumerator StartAfterViewsAttached()
	{
		yield return null;
		injectionBinder.GetInstance<QuestManager>().LoadQuests();
		injectionBinder.GetInstance<IslandMapSubject>().SetState(IslandMapSubject.State.QUEST_LOADED);
		// The quest panel shows the saved quest-coin count and the chest only on a quest update.
		injectionBinder.GetInstance<IslandMapSubject>().SetState(IslandMapSubject.State.QUEST_UPDATE);
		injectionBinder.GetInstance<LifeUpdateCommand>().Execute();
		injectionBinder.GetInstance<IslandLoadCommand>().Execute();
		yield return injectionBinder.GetInstance<DatabaseManager>().LoadServerCommands();
	}
}
