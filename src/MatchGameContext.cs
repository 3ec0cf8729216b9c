/*
 * Builds the match scene's injection context on top of the context created first. mapBindings
 * copies that context's instances into this binder, binds the match's own singletons, commands,
 * booster commands, pooled element factories and mechanics, and picks the objective implementation
 * from the shared LevelConfig. The framework runs mapBindings before Launch, and Launch then puts
 * the match's ModelInterface into the first context's binder. Shares must resolve from the first
 * binder while the match types stay local to this one.
 */
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.context.impl;
using strange.extensions.injector.api;
using strange.extensions.pool.api;

/// <summary>
/// The context of the match-game scene, made by MatchGameRoot. It binds the match side; the map's
/// shared objects (player, subjects, services, the popup stack) are the same instances here.
/// </summary>
public class MatchGameContext : MVCSContext
{
	public MatchGameContext(MonoBehaviour view) : base(view)
	{
	}

	/// <summary>
	/// The cast is needed because firstContext is typed as a general context; a first context that
	/// is not an MVCSContext makes this property throw InvalidCastException.
	/// </summary>
	private ICrossContextInjectionBinder MapBinder
	{
		get { return ((MVCSContext)firstContext).injectionBinder; }
	}

	private void Share<T>()
	{
		// GetInstance resolves the object in the first binder, creating it there if it is a
		// singleton not yet made, and binds that same object as a value here. ToInject(false)
		// keeps this binder from injecting again into an object the first binder already set up.
		injectionBinder.Bind<T>().ToValue(MapBinder.GetInstance<T>()).ToInject(false);
	}

	protected override void mapBindings()
	{
		// These run before any match binding, so match singletons that inject these types receive
		// the first context's objects rather than fresh copies.
		Share<IPlayer>();
		Share<PlayerGems>();
		Share<PlayerLife>();
		Share<PlayerLifeTimer>();
		Share<PlayerLevelProgress>();
		Share<PlayerBoosterAsset>();
		Share<IslandMapSubject>();
		Share<TutorialSubject>();
		Share<LoadingViewSubject>();
		Share<StatsManager>();
		Share<DatabaseManager>();
		Share<FacebookManager>();
		Share<QuestManager>();
		Share<LevelConfig>();
		Share<AssetPathProvider>();
		Share<PopupPrefabProvider>();
		Share<Stack<PopupView>>();
		LevelMapContext.BindSceneCommands(this);

		// Each of these singletons exists once in this context and is created on its first
		// request. None of them is visible to the first context, except ModelInterface after
		// Launch.
		injectionBinder.Bind<Grid>().ToSingleton();
		injectionBinder.Bind<ViewInterface>().ToSingleton();
		injectionBinder.Bind<ModelInterface>().ToSingleton();
		injectionBinder.Bind<ElementCreator>().ToSingleton();
		injectionBinder.Bind<ElementMatchesFinder>().ToSingleton();
		injectionBinder.Bind<ElementRouteMap>().ToSingleton();
		injectionBinder.Bind<ActiveElementList>().ToSingleton();
		injectionBinder.Bind<ElementReplaceCommand>().ToSingleton();
		injectionBinder.Bind<BoosterActivateQueue>().ToSingleton();
		injectionBinder.Bind<ScoreMeter>().ToSingleton();
		injectionBinder.Bind<LevelLogService>().ToSingleton();
		injectionBinder.Bind<HandBoosterAssets>().ToSingleton();
		injectionBinder.Bind<HandBoosterSubject>().ToSingleton();
		injectionBinder.Bind<HandBoosterSelection>().ToSingleton();
		injectionBinder.Bind<HandBoosterFox>().ToSingleton();
		injectionBinder.Bind<HandBoosterStripeHorizontal>().ToSingleton();
		injectionBinder.Bind<HandBoosterStripeVertical>().ToSingleton();
		injectionBinder.Bind<HandBoosterSuperColor>().ToSingleton();
		injectionBinder.Bind<ElementSpriteProvider>().ToSingleton();
		injectionBinder.Bind<GoalSpriteProvider>().ToSingleton();
		injectionBinder.Bind<CellSpriteProvider>().ToSingleton();
		injectionBinder.Bind<CellPrefabProvider>().ToSingleton();
		injectionBinder.Bind<WaterCellPrefabProvider>().ToSingleton();
		injectionBinder.Bind<GridLayerPrefabProvider>().ToSingleton();
		injectionBinder.Bind<ElementDestroyViewPoolStore>().ToSingleton();
		injectionBinder.Bind<ElementObjectPool>().ToSingleton();
		injectionBinder.Bind<ILevelConfigService>().To<LevelCSVConfigService>().ToSingleton();
		// This binding is named, so a request for IPlayerAsset only finds PlayerScore when it
		// gives PlayerAssetType.SCORE as the name.
		injectionBinder.Bind<IPlayerAsset>().To<PlayerScore>().ToSingleton().ToName(PlayerAssetType.SCORE);
		// LevelConfig is read while the bindings are being made, so its Data must already hold the
		// chosen level before this context is constructed. Any objective type other than PIRATE,
		// including an unset one, gets the basket objective.
		if (MapBinder.GetInstance<LevelConfig>().Data.objectiveType == ObjectiveType.PIRATE)
		{
			injectionBinder.Bind<LevelObjectiveInterface>().To<LevelObjectivePirate>().ToSingleton();
		}
		else
		{
			injectionBinder.Bind<LevelObjectiveInterface>().To<LevelObjectiveBasket>().ToSingleton();
		}

		injectionBinder.Bind<LevelStartCommand>().ToSingleton();
		injectionBinder.Bind<LevelSetupCommand>().ToSingleton();
		injectionBinder.Bind<LevelCompleteCommand>().ToSingleton();
		injectionBinder.Bind<LevelReplayCommand>().ToSingleton();
		injectionBinder.Bind<LevelReplayRequestCommand>().ToSingleton();
		injectionBinder.Bind<LevelRollbackCommand>().ToSingleton();
		injectionBinder.Bind<ElementSwapCommand>().ToSingleton();
		injectionBinder.Bind<ElementTouchCommand>().ToSingleton();
		injectionBinder.Bind<GridCompleteCommand>().ToSingleton();
		injectionBinder.Bind<GameOverCommand>().ToSingleton();
		injectionBinder.Bind<AddMovesCommand>().ToSingleton();
		injectionBinder.Bind<HandBoosterSelectCommand>().ToSingleton();
		injectionBinder.Bind<HandBoosterSyncCommand>().ToSingleton();
		injectionBinder.Bind<HandBoosterClearCommand>().ToSingleton();

		// Booster commands are looked up by BoosterType. NONE resolves to the base BoosterCommand.
		// STRIPE_VERTICAL, STRIPE_HORIZONTAL, DIAGONALS and SQUARE get no named command here.
		injectionBinder.Bind<BoosterCommand>().To<BoosterCommand>().ToSingleton().ToName(BoosterType.NONE);
		injectionBinder.Bind<BoosterCommand>().To<BoosterCommandFox>().ToSingleton().ToName(BoosterType.FOX);
		injectionBinder.Bind<BoosterCommand>().To<BoosterCommandBird>().ToSingleton().ToName(BoosterType.BIRD);
		injectionBinder.Bind<BoosterCommand>().To<BoosterCommandOctopus>().ToSingleton().ToName(BoosterType.OCTOPUS);
		injectionBinder.Bind<BoosterCommand>().To<BoosterCommandSuperColor>().ToSingleton().ToName(BoosterType.SUPER_COLOR);

		// Spawning is reached under ElementType.NONE rather than through a type of its own.
		BindElement<ElementSpawn>(ElementType.NONE);
		BindElement<ElementSimple>(ElementType.SIMPLE);
		BindElement<ElementJelly>(ElementType.JELLY);
		BindElement<ElementBoosterStripeVertical>(ElementType.BOOSTER_STRIPE_VERTICAL, BoosterType.STRIPE_VERTICAL);
		BindElement<ElementBoosterStripeHorizontal>(ElementType.BOOSTER_STRIPE_HORIZONTAL, BoosterType.STRIPE_HORIZONTAL);
		BindElement<ElementBoosterDiagonals>(ElementType.BOOSTER_DIAGONALS, BoosterType.DIAGONALS);
		BindElement<ElementBoosterSquare>(ElementType.BOOSTER_SQUARE, BoosterType.SQUARE);
		BindElement<ElementBoosterSuperColor>(ElementType.BOOSTER_SUPER_COLOR, BoosterType.SUPER_COLOR);
		BindElement<ElementBlockerCocos>(ElementType.BLOCKER_COCOS);
		BindElement<ElementBlockerBush>(ElementType.BLOCKER_BUSH);
		BindElement<ElementBlockerStone>(ElementType.BLOCKER_STONE);
		BindElement<ElementBlockerStoneHead>(ElementType.BLOCKER_STONE_HEAD);
		BindElement<ElementBlockerDjembeDrum>(ElementType.BLOCKER_DJEMBE_DRUM);
		BindElement<ElementChargingFlower>(ElementType.BLOCKER_CHARGING_FLOWER);
		BindElement<ElementSinkerTurtle>(ElementType.SINKER_TURTLE);
		BindElement<ElementSinkerSnail>(ElementType.SINKER_SNAIL);
		BindElement<ElementCage>(ElementType.CAGE);
		BindElement<ElementSteelCage>(ElementType.STEELCAGE);
		BindElement<ElementBee>(ElementType.BEE);
		BindElement<ElementBeeHoney>(ElementType.BEE_HONEY);
		BindElement<ElementColorFlower>(ElementType.COLOR_FLOWER);
		BindElement<ElementClam>(ElementType.CLAM);
		BindElement<ElementClamPearl>(ElementType.CLAM_PEARL);
		BindElement<ElementColorChanging>(ElementType.COLOR_CHANGING);
		BindElement<ElementChargingCrystal>(ElementType.CHARGING_CRYSTAL);
		BindElement<ElementSurpriseBox>(ElementType.SURPRISE_BOX);
		BindElement<ElementIce>(ElementType.ICE);
		BindElement<ElementIceGenerator>(ElementType.ICE_GENERATOR);
		BindElement<ElementEggNest>(ElementType.EGG_NEST);
		BindElement<ElementEgg>(ElementType.EGG);
		BindElement<ElementChest>(ElementType.CHEST);
		BindElement<ElementKakapo>(ElementType.KAKAPO);
		BindElement<ElementKakapoFeather>(ElementType.KAKAPO_FEATHER);
		BindElement<ElementTorch>(ElementType.TORCH);
		BindElement<ElementCalendar>(ElementType.CALENDAR);
		BindElement<ElementCactus>(ElementType.CACTUS);
		BindElement<ElementCactusFlower>(ElementType.CACTUS_FLOWER);
		BindElement<ElementGeyser>(ElementType.GEYSER);
		BindElement<ElementSpider>(ElementType.SPIDER);
		BindElement<ElementSpiderPlank>(ElementType.SPIDER_PLANK);
		// A request named SPREADING_JELLY resolves to ElementSpreadingGrass.
		BindElement<ElementSpreadingGrass>(ElementType.SPREADING_JELLY);
		BindElement<ElementJellyChain>(ElementType.JELLY_CHAIN);
		BindElement<ElementFruitPlate>(ElementType.FRUIT_PLATE);
		BindElement<ElementStoneRock>(ElementType.STONE_ROCK);
		BindElement<ElementPaperLanternLamp>(ElementType.PAPER_LANTERN_LAMP);
		BindElement<ElementButterfly>(ElementType.BUTTERFLY);

		// The sinker and spreadable mechanics share a base type, so each one is asked for by its
		// ElementType name. The mechanics after them have one unnamed singleton per concrete type.
		injectionBinder.Bind<MechanicSinker>().To<MechanicSinkerTurtle>().ToSingleton().ToName(ElementType.SINKER_TURTLE);
		injectionBinder.Bind<MechanicSinker>().To<MechanicSinkerSnail>().ToSingleton().ToName(ElementType.SINKER_SNAIL);
		injectionBinder.Bind<MechanicSpreadableAbstract>().To<MechanicClamPearl>().ToSingleton().ToName(ElementType.CLAM);
		injectionBinder.Bind<MechanicSpreadableAbstract>().To<MechanicCactus>().ToSingleton().ToName(ElementType.CACTUS);
		injectionBinder.Bind<MechanicSpreadableAbstract>().To<MechanicGeyser>().ToSingleton().ToName(ElementType.GEYSER);
		injectionBinder.Bind<MechanicBeeHoney>().ToSingleton();
		injectionBinder.Bind<MechanicButterfly>().ToSingleton();
		injectionBinder.Bind<MechanicCactusFlower>().ToSingleton();
		injectionBinder.Bind<MechanicCalendar>().ToSingleton();
		injectionBinder.Bind<MechanicCellTrack>().ToSingleton();
		injectionBinder.Bind<MechanicChargingCrystal>().ToSingleton();
		injectionBinder.Bind<MechanicChargingFlower>().ToSingleton();
		injectionBinder.Bind<MechanicColorChanging>().ToSingleton();
		injectionBinder.Bind<MechanicEggNest>().ToSingleton();
		injectionBinder.Bind<MechanicIce>().ToSingleton();
		injectionBinder.Bind<MechanicKakapoFeather>().ToSingleton();
		injectionBinder.Bind<MechanicPaperLanternLamp>().ToSingleton();
		injectionBinder.Bind<MechanicPirate>().ToSingleton();
		injectionBinder.Bind<MechanicSpider>().ToSingleton();
		injectionBinder.Bind<MechanicSpreadingGrass>().ToSingleton();
		injectionBinder.Bind<MechanicSurpriseBox>().ToSingleton();
		injectionBinder.Bind<MechanicTorch>().ToSingleton();

		// LoadingView instances created in this scene are given a LoadingMediator by this
		// context's mediation binder.
		mediationBinder.Bind<LoadingView>().To<LoadingMediator>();
	}

	/// <summary>
	/// Each element type makes a new element per request, through a pool of its own; a booster is
	/// also asked for by its BoosterType and shares the pool of its element type.
	/// </summary>
	private void BindElement<T>(ElementType elementType, params BoosterType[] boosterTypes) where T : IElement
	{
		// A single pool is created per call and registered under every name given. For example,
		// both ElementType.BOOSTER_SQUARE and BoosterType.SQUARE return the same pool, so elements
		// of that type made for either name are counted together.
		ElementPool<T> pool = new ElementPool<T>();
		// The pool makes new instances through ElementInstanceProvider, which is handed the
		// element type and this binder.
		pool.instanceProvider = new ElementInstanceProvider(elementType, injectionBinder);
		// This binding has no ToSingleton, so each named request for IElement constructs a new T.
		injectionBinder.Bind<IElement>().To<T>().ToName(elementType);
		injectionBinder.Bind<IPool>().ToValue(pool).ToName(elementType);
		foreach (BoosterType boosterType in boosterTypes)
		{
			// Binding names are compared as objects, so ElementType.X and BoosterType.X are
			// separate keys even where the enum members share a name. The booster binding
			// therefore adds a second lookup rather than replacing the element-type one.
			injectionBinder.Bind<IElement>().To<T>().ToName(boosterType);
			injectionBinder.Bind<IPool>().ToValue(pool).ToName(boosterType);
		}
	}

	/// <summary>
	/// The map's settings panel can open QUIT_LEVEL during a match; the popup it spawns under the
	/// map's Canvas reaches the match through this binding.
	/// </summary>
	public override void Launch()
	{
		// base.Launch runs first, so this context's bindings and startup are complete before the
		// ModelInterface singleton is resolved.
		base.Launch();
		// GetInstance creates the match's ModelInterface if no request has made it yet. The first
		// binder then hands out that same object, and ToInject(false) stops the first binder from
		// injecting into it a second time.
		MapBinder.Bind<ModelInterface>().ToValue(injectionBinder.GetInstance<ModelInterface>()).ToInject(false);
	}
}
