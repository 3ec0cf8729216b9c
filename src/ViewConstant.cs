/*
 * Central table of constants for views: resource folders and prefab names, format strings,
 * animation timings, map camera sizes, level thresholds for features, booster prices and grid
 * metrics. Most members are const, so their values are substituted at compile time wherever they
 * are used. ELEMENT_SCALE_PUNCH, JUMP_PUNCH, BIRD_RESCUE_LEVELS, GRID_CELL_SIZE and GRID_SCALE are
 * plain static fields instead: one shared, reassignable copy read at runtime. Popup commands read
 * POPUP_DEPTH to stack popups along z.
 */
using UnityEngine;

public static class ViewConstant {
	/// <summary>
	/// Stats strings: one version string and one platform label each for Android and iOS.
	/// </summary>
	public const string STATS_VERSION = "1.7.0";
	public const string STATS_ANDROID = "GOOGLEPLAY";
	public const string STATS_IOS = "iOS";

	/// <summary>
	/// Every DATA_FOLDER_* value is the DATA_FOLDER root plus a subfolder written out in full, so
	/// renaming the root means editing all six strings.
	/// </summary>
	public const string DATA_FOLDER = "Data";
	public const string DATA_FOLDER_LEVELS = "Data/Levels";
	public const string DATA_FOLDER_DEBUG_LEVELS = "Data/DebugLevels";
	public const string DATA_FOLDER_BIRDS = "Data/Birds";
	public const string DATA_FOLDER_ISLANDS = "Data/Islands";
	public const string DATA_FOLDER_SCORES = "Data/Scores";

	public const string LOG_FILENAME = "gameplay.log";

	public const string DATA_LEVEL_GRID_LAYOUTS = "levelLayouts";
	public const string DATA_LEVEL_DETAILS = "levelDetails";

	/// <summary>
	/// A reassignable shared Vector2 of 0.2 on both axes, unlike the const members.
	/// </summary>
	public static Vector2 ELEMENT_SCALE_PUNCH = new Vector2(0.2f, 0.2f);

	public const string CELL_TEXTURE_PREFIX = "CELL";

	public const string ELEMENT_TEXTURE_FOLDER = "texture/Sprites";

	/// <summary>
	/// All sprite paths below start with ELEMENT_TEXTURE_FOLDER but repeat it literally.
	/// CELL_SPRITES holds the same path as ELEMENT_SPRITES, so both point to one atlas until one
	/// string is changed.
	/// </summary>
	public const string ELEMENT_AUX_SPRITES = "texture/Sprites/gameAuxSprites";
	public const string ELEMENT_SPRITES = "texture/Sprites/elementSprites";
	public const string ELEMENT_SPRITES_2 = "texture/Sprites/elementSprites2";
	public const string GOAL_SPRITES = "texture/Sprites/goalSprites";
	public const string CELL_SPRITES = "texture/Sprites/elementSprites";

	public const string TEXTURE_NAME_SEPARATOR = "_";
	public const string ELEMENT_SHADOW_SPRITE_NAME = "element_shadow";
	public const string WATER_COVER_MASK_SPRITE_NAME = "watercover_bottom_2";

	public const string PREFAB_FOLDER = "prefab";
	/// <summary>
	/// Popup prefabs sit in a subfolder of PREFAB_FOLDER, again spelled out in full.
	/// </summary>
	public const string PREFAB_POPUP_FOLDER = "prefab/popups";

	/// <summary>
	/// Base z for popups; popup commands subtract 0.1 per open popup, so the first is at -5.0 and
	/// the third, with two open, at -5.2.
	/// </summary>
	public const float POPUP_DEPTH = -5.0f;

	/// <summary>
	/// Unity CanvasScaler reference resolution width
	/// </summary>
	public const float CANVAS_SCALER_REFERENCE_RESOLUTION_WIDTH = 640.0f;

	/// <summary>
	/// Unity CanvasScaler reference resolution height
	/// </summary>
	public const float CANVAS_SCALER_REFERENCE_RESOLUTION_HEIGHT = 960.0f;

	public const float MAP_VIEW_STARTING_SCALE = 1.5f;

	/// <summary>
	/// Map name format. Example "map-2" where 2 is the map number (island index).
	/// </summary>
	public const string MAP_NAME_FORMAT = "prefab/level-map/map-{0}";
	/// <summary>
	/// Unlike MAP_NAME_FORMAT, these two are fixed paths with no placeholder, in the same level-map
	/// folder.
	/// </summary>
	public const string LEVEL_ICON_NAME = "prefab/level-map/level-icon";
	public const string TURTLE_HELP_NAME = "prefab/level-map/map-turtle";

	/// <summary>
	/// Map image texture side length in px, shown only for readability, actual value calculated as CAMERA_SIZE * 50.
	/// </summary>
	public const float MAP_IMAGE_SIDE_LENGTH = 1024.0f;

	/// <summary>
	/// Map real side length in Unity unity.
	/// </summary>
	public const float MAP_SIDE_LENGTH = 1280.0f;

	/// <summary>
	/// Distance between islands.
	/// </summary>
	public const float ISLAND_DISTANCE = 80.0f;

	/// <summary>
	/// Camera max zoom out size.
	/// </summary>
	public const float MAP_CAMERA_MAX_SIZE = 12.8f;

	/// <summary>
	/// The default camera size lies between MAP_CAMERA_MIN_SIZE 7.68 and MAP_CAMERA_MAX_SIZE 12.8;
	/// the three are 0.6, 0.8 and 1.0 times the max.
	/// </summary>
	public const float MAP_CAMERA_REG_SIZE = 10.24f;

	/// <summary>
	/// Camera min zoom in size.
	/// </summary>
	public const float MAP_CAMERA_MIN_SIZE = 7.68f;

	/// <summary>
	/// The camera z of -10 lies further along negative z than the popup base of -5.0.
	/// </summary>
	public const float MAP_CAMERA_Z_DEPTH = -10.0f;

	public const float LEVEL_DETAIL_AUTO_POPUP_DELAY = 0.5f;

	/// <summary>
	/// Four element animations share 0.1; the touched animation, at 0.7, runs seven times as long.
	/// </summary>
	public const float ELEMENT_MOVING_ANIMATION_DURATION = 0.1f;
	public const float ELEMENT_CLEARING_ANIMATION_DURATION = 0.1f;
	public const float ELEMENT_TRANSFORM_ANIMATION_DURATION = 0.1f;
	public const float ELEMENT_REPLACING_ANIMATION_DURATION = 0.1f;
	public const float ELEMENT_TOUCHED_ANIMATION_DURATION = 0.7f;

	/// <summary>
	/// These are bare prefab names without a folder. Values need not mirror the constant name:
	/// ELEMENT_NEST_VIEW_PREFAB is element-egg-nest-view, so search by value when tracing a prefab.
	/// </summary>
	public const string ELEMENT_DEFAULT_VIEW_PREFAB = "element-default-view";
	public const string ELEMENT_BOOSTER_STRIPE_VERTICAL_VIEW_PREFAB = "element-booster-stripe-vertical-view";
	public const string ELEMENT_BOOSTER_STRIPE_HORIZONTAL_VIEW_PREFAB = "element-booster-stripe-horizontal-view";
	public const string ELEMENT_BOOSTER_STRIPE_DIAGONAL_VIEW_PREFAB = "element-booster-stripe-diagonal-view";
	public const string ELEMENT_BOOSTER_SQUARE_VIEW_PREFAB = "element-booster-square-view";
	public const string ELEMENT_BOOSTER_RAINBOW_VIEW_PREFAB = "element-booster-rainbow-view";
	public const string ELEMENT_FLOWER_COLOR_VIEW_PREFAB = "element-flower-color-view";
	public const string ELEMENT_COLOR_CHANGING_VIEW_PREFAB = "element-color-changing-view";
	public const string ELEMENT_CAGE_VIEW_PREFAB = "element-cage-view";
	public const string ELEMENT_STEEL_CAGE_VIEW_PREFAB = "element-steel-cage-view";
	public const string ELEMENT_TURTLE_VIEW_PREFAB = "element-turtle-view";
	public const string ELEMENT_CHARGING_FLOWER_VIEW_PREFAB = "element-charging-flower-view";
	public const string ELEMENT_BUSH_VIEW_PREFAB = "element-bush-view";
	public const string ELEMENT_STONE_VIEW_PREFAB = "element-stone-view";
	public const string ELEMENT_SURPRISE_BOX_VIEW_PREFAB = "element-surprise-box-view";
	public const string ELEMENT_CLAM_VIEW_PREFAB = "element-clam-view";
	public const string ELEMENT_BEE_VIEW_PREFAB = "element-bee-view";
	public const string ELEMENT_HONEY_VIEW_PREFAB = "element-honey-view";
	public const string ELEMENT_JELLY_VIEW_PREFAB = "element-jelly-view";
	public const string ELEMENT_CHARGING_CRYSTAL_VIEW_PREFAB = "element-charging-crystal-view";
	public const string ELEMENT_ICE_VIEW_PREFAB = "element-ice-view";
	public const string ELEMENT_ICE_GENERATOR_VIEW_PREFAB = "element-ice-generator-view";
	public const string ELEMENT_DJEMBE_DRUM_VIEW_PREFAB = "element-djembe-drum-view";
	public const string ELEMENT_NEST_VIEW_PREFAB = "element-egg-nest-view";
	public const string ELEMENT_NEST_EGG_VIEW_PREFAB = "element-egg-view";

	/// <summary>
	/// CELL_PREFAB_FOLDER nests under PREFAB_FOLDER; CELL_PREFAB_DEFAULT and CELL_TRACK_PREFAB are
	/// bare names.
	/// </summary>
	public const string CELL_PREFAB_DEFAULT = "cell";
	public const string CELL_TRACK_PREFAB = "cell-track-view";
	public const string CELL_PREFAB_FOLDER = "prefab/match-game/cell";
	public const string GRID_LAYER_VIEW_PREFAB = "layer-view";
	public const string GAME_OVER_VIEW_PREFAB = "game-over-view";

	/// <summary>
	/// Score gaining limit shown in game.
	/// </summary>
	public const int GOALS_LIMIT = 4;

	/// <summary>
	/// A second run of element prefab names; KAKAPO_ARROW_PREFAB is the one value here without the
	/// element- prefix.
	/// </summary>
	public const string ELEMENT_PAYOUT_VIEW_PREFAB = "element-payout-view";
	public const string ELEMENT_CHEST_VIEW_PREFAB = "element-chest-view";
	public const string ELEMENT_KAKAPO_VIEW_PREFAB = "element-kakapo-view";
	public const string ELEMENT_TORCH_VIEW_PREFAB = "element-torch-view";
	public const string ELEMENT_CALENDAR_VIEW_PREFAB = "element-calendar-view";
	public const string ELEMENT_CACTUS_VIEW_PREFAB = "element-cactus-view";
	public const string ELEMENT_CACTUS_FLOWER_VIEW_PREFAB = "element-cactus-flower-view";
	public const string ELEMENT_GEYSER_VIEW_PREFAB = "element-geyser-view";
	public const string ELEMENT_SPIDER_VIEW_PREFAB = "element-spider-view";
	public const string ELEMENT_SPIDER_PLANK_VIEW_PREFAB = "element-spider-plank-view";
	public const string KAKAPO_ARROW_PREFAB = "kakapo-arrow";
	public const string ELEMENT_JELLY_CHAIN_VIEW_PREFAB = "element-jelly-chain-view";
	public const string ELEMENT_FRUIT_PLATE_VIEW_PREFAB = "element-fruit-plate-view";
	public const string ELEMENT_SPREADING_GRASS_VIEW_PREFAB = "element-spreading-grass-view";
	public const string ELEMENT_STONE_ROCK_VIEW_PREFAB = "element-stone-rock-view";
	public const string ELEMENT_BUTTERFLY_VIEW_PREFAB = "element-butterfly-view";
	public const string ELEMENT_PAPER_LANTERN_VIEW_PREFAB = "element-paper-lantern-view";

	/// <summary>
	/// Swap-hint timing: three loops of 0.3 add up to 0.9, shorter than both SWAP_HINT_DELAY at 7.0
	/// and SWAP_HINT_INTERVAL at 4.0.
	/// </summary>
	public const float SWAP_HINT_DELAY = 7.0f;
	public const int SWAP_HINT_LOOPS = 3;
	public const float SWAP_HINT_DURATION = 0.3f;
	public const float SWAP_HINT_INTERVAL = 4.0f;
	public const float GRID_SHUFFLE_ANIMATION_DURATION = 0.5f;

	public const float THROW_FEATHER_AT_KAKAPO_DURATION = 1.0f;

	/// <summary>
	/// Format strings for string.Format; HEALTH_FORMAT with 75 gives 75%.
	/// </summary>
	public const string HEALTH_FORMAT = "{0}%";

	/// <summary>
	/// Let's hunter to laugh maximum 50 percent of the time for a level. Other time he will "Hooting" instead.
	/// </summary>
	public const int HUNTER_LAUGH_RATE = 50;

	/// <summary>
	/// A bare {0} formats the argument as its plain string, so 12 gives 12.
	/// </summary>
	public const string PLAYER_RESOURCE_SWAPS_FORMAT = "{0}";

	public const string LEVEL_LIST_ITEM__LEVEL_NUMBER_FORMAT = "{0}";
	/// <summary>
	/// Takes two arguments, {0} then {1}, so both must be passed.
	/// </summary>
	public const string LEVEL_LIST_ITEM__LEVEL_GRID_SIZE_FORMAT = "Grid Size: {0} х {1}";

	/// <summary>
	/// HAND_BOOSTER_SPRITE_NAME_FORMAT with 2 gives hand_booster_2; the atlas path is in
	/// HAND_BOOSTER_TEXTURE_SPRITES.
	/// </summary>
	public const int HAND_BOOSTER_COUNT = 4;
	public const string HAND_BOOSTER_ASSET_AMOUNT_FORMAT = "{0}";
	public const string HAND_BOOSTER_TEXTURE_SPRITES = "texture/Sprites/gameUISprites";
	public const string HAND_BOOSTER_SPRITE_NAME_FORMAT = "hand_booster_{0}";

	/// <summary>
	/// There are 10 maps containing 5 islands for each, total 50 islands.
	/// </summary>
	public const int ISLAND_COUNT = 10;

	public const float MAP_AVATAR_Y_OFFSET_RATE = 0.15f;

	/// <summary>
	/// Feature level thresholds in ascending order are 5, 8, 10, 16, 17 and 25. Three features
	/// share level 10, counting PRE_LEVEL_BOOSTER_UNLOCK_LEVEL further down.
	/// </summary>
	public const int LEVEL_QUESTS_UNLOCKS_AFTER = 5;
	public const int TUTORIAL_AFTER_HUNTER_UNLOCKS_AFTER_LEVEL = 10;
	public const int COIN_QUEST_SHOW_LEVEL = 10;
	public const int RATE_US_LEVEL = 25;
	public const int TURTLE_HELP_LEVEL = 17;
	public const int ENABLE_NOTIFICATION_LEVEL = 16;
	public const int COIN_POT_LEVEL = 8;

	public const int MAP_TUTORIAL_OFFSET = -10000;

	/// <summary>
	/// Clam opening duration.
	/// </summary>
	public const float JUMP_DURATION = 0.2f;
	/// <summary>
	/// Static and reassignable: (0, 7, 0), built from Vector3.up scaled by 7.
	/// </summary>
	public static Vector3 JUMP_PUNCH = Vector3.up * 7;

	/// <summary>
	/// Simple clearing duration if for only color elements. Makes it look like squishing.
	/// </summary>
	public const float SIMPLE_CLEARING_ANIMATION_DURATION = 0.1f;

	/// <summary>
	/// Bush clearing duration.
	/// </summary>
	public const float BUSH_CLEARING_ANIMATION_DURATION = 0.1f;

	/// <summary>
	/// Stone clearing duration.
	/// </summary>
	public const float STONE_CLEARING_ANIMATION_DURATION = 0.1f;

	/// <summary>
	/// Honey clearing duration.
	/// </summary>
	public const float HONEY_CLEARING_ANIMATION_DURATION = 0.1f;

	/// <summary>
	/// Button clicked SFX Unity GameObject name.
	/// </summary>
	public const string BUTTON_CLICKED_SFX_GAME_OBJECT_NAME = "Button Clicked SFX";

	/// <summary>
	/// Hole sizes: booster 80, grid 66 and basket 160, which is twice the booster hole.
	/// </summary>
	public const float TUTORIAL_HOLE_SIZE_BOOSTER = 80.0f;
	public const float TUTORIAL_HOLE_SIZE_GRID = 66.0f;
	public const float TUTORIAL_HOLE_SIZE_BASKET = 160.0f;

	/// <summary>
	/// Tutorial shroud names; Utils.IsPointerOverShroud tests the GameObject tag Shroud, not these
	/// strings.
	/// </summary>
	public const string TUTORIAL_SHROUD_RECT = "tutorial-shroud-rect";
	public const string TUTORIAL_SHROUD_BIRDPEDIA_ICON = "tutorial-shroud-birdpedia-icon";
	public const string TUTORIAL_SHROUD_BIRDPEDIA = "tutorial-shroud-birdpedia";
	public const string TUTORIAL_SHROUD_QUEST_ICON = "tutorial-shroud-quest-icon";
	public const string TUTORIAL_SHROUD_QUEST = "tutorial-shroud-quest";
	public const string TUTORIAL_SHROUD_COIN_POT_ICON = "tutorial-shroud-coin-pot-icon";
	public const string TUTORIAL_SHROUD_AFTER_HUNTER = "tutorial-shroud-after-hunter";
	public const string TUTORIAL_SHROUD_AFTER_LEVEL_1 = "tutorial-shroud-after-level-1";
	public const string TUTORIAL_SHROUD_BEFORE_LEVEL_2 = "tutorial-shroud-before-level-2";
	public const string TUTORIAL_SHROUD_AFTER_LEVEL_10 = "tutorial-shroud-after-level-10";
	public const string TUTORIAL_SHROUD_BEFORE_LEVEL_11 = "tutorial-shroud-before-level-11";

	/// <summary>
	/// Delay between level complete congratulations view
	/// comics throw and the actual star flying animation.
	/// Because of the sound.
	/// </summary>
	public const float LEVEL_COMPLETE_STARS_FULL_TIME = 0.9f;

	/// <summary>
	/// Star flying from levelScoreView star asset to the earned level score star asset.
	/// 
	/// This value can't be 0. This is the Tween.duration.
	/// </summary>
	public const float LEVEL_COMPLETE_STAR_FLYING_DURATION = 0.4f;

	/// <summary>
	/// Fly durations: the cubic flight, at 1.3, is 2.6 times the default 0.5, and the drum note
	/// takes 0.65.
	/// </summary>
	public const float ELEMENT_FLY_TO_GOAL_DURATION = 0.5f;
	public const float DJEMBE_DRUM_NOTE_FLY_TO_GOAL_DURATION = 0.65f;
	public const float ELEMENT_FLY_TO_GOAL_CUBIC_DURATION = 1.3f;
	public const float COMIC_DURATION = 1.25f;

	public const string LEVEL_SCORE_FRIEND = "level-score-friend";
	public const float SCORE_RANK_ANIMATION_DURATION = 1.5f;

	public const int PURCHASE_PRICE_PRE_MOVES = 65;
	public const int PURCHASE_COUNT_PRE_MOVES = 3;

	public const int PURCHASE_PRICE_PRE_LINES = 50;
	public const int PURCHASE_COUNT_PRE_LINES = 3;

	public const int PURCHASE_PRICE_PRE_COLOR = 70;
	public const int PURCHASE_COUNT_PRE_COLOR = 1;

	// Fox
	public const int PURCHASE_PRICE_FOX_1 = 50;
	/// <summary>
	/// Fox tiers get cheaper per unit as packs grow: 50/3 ≈ 16.7, 75/5 = 15, 135/10 = 13.5.
	/// </summary>
	public const int PURCHASE_COUNT_FOX_1 = 3;
	public const int PURCHASE_PRICE_FOX_2 = 75;
	public const int PURCHASE_COUNT_FOX_2 = 5;
	public const int PURCHASE_PRICE_FOX_3 = 135;
	public const int PURCHASE_COUNT_FOX_3 = 10;

	// Bird
	public const int PURCHASE_PRICE_BIRD_1 = 75;
	/// <summary>
	/// Bird price per unit: 75/3 = 25, 115/5 = 23, 215/10 = 21.5.
	/// </summary>
	public const int PURCHASE_COUNT_BIRD_1 = 3;
	public const int PURCHASE_PRICE_BIRD_2 = 115;
	public const int PURCHASE_COUNT_BIRD_2 = 5;
	public const int PURCHASE_PRICE_BIRD_3 = 215;
	public const int PURCHASE_COUNT_BIRD_3 = 10;

	// Octopus
	public const int PURCHASE_PRICE_OCTO_1 = 100;
	/// <summary>
	/// Octopus price per unit: 100/3 ≈ 33.3, 155/5 = 31, 285/10 = 28.5.
	/// </summary>
	public const int PURCHASE_COUNT_OCTO_1 = 3;
	public const int PURCHASE_PRICE_OCTO_2 = 155;
	public const int PURCHASE_COUNT_OCTO_2 = 5;
	public const int PURCHASE_PRICE_OCTO_3 = 285;
	public const int PURCHASE_COUNT_OCTO_3 = 10;

	// ColorBomb
	public const int PURCHASE_PRICE_COLOR_1 = 175;
	/// <summary>
	/// Color bomb price per unit: 175/3 ≈ 58.3, 280/5 = 56, 535/10 = 53.5.
	/// </summary>
	public const int PURCHASE_COUNT_COLOR_1 = 3;
	public const int PURCHASE_PRICE_COLOR_2 = 280;
	public const int PURCHASE_COUNT_COLOR_2 = 5;
	public const int PURCHASE_PRICE_COLOR_3 = 535;
	public const int PURCHASE_COUNT_COLOR_3 = 10;

	// Level counter starts from 1
	public static int[] BIRD_RESCUE_LEVELS = new int[] { 31, 59, 93, 120, 163, 195, 223, 250, 280 };
	
	/// <summary>
	/// Matches TUTORIAL_AFTER_HUNTER_UNLOCKS_AFTER_LEVEL and COIN_QUEST_SHOW_LEVEL at 10.
	/// </summary>
	public const int PRE_LEVEL_BOOSTER_UNLOCK_LEVEL = 10;

	/// <summary>
	/// The grid cell size of 54 by 54 and GRID_SCALE of 1.05 are static, non-readonly fields, so
	/// any code can change them for every later reader.
	/// </summary>
	public static Vector2 GRID_CELL_SIZE = new Vector2(54.0f, 54.0f);

	public static float GRID_SCALE = 1.05f;
}
