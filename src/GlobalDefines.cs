/*
 * Holds the game's shared constants in one static class: scene names, tile size, ground height,
 * layer masks, tags, hashed Animator parameter ids, save-key strings, audio ids, helper timings,
 * the resource, currency, reward, biome and ad placement enums, and a serializable Reward. The
 * const members are fixed when the code is compiled. The static readonly members are computed
 * once, when the class is first used, so the layer names and Animator parameter names they use
 * must exist exactly as spelled.
 */
using System;
using UnityEngine;

public static class GlobalDefines
{
	// scene names
	public const string FRONT_END_SCENE_NAME = "FrontEnd";
	public const string GAME_SCENE_NAME = "Game";
	public const string EMPTY_SCENE_NAME = "Empty";

	/// <summary>
	/// Integer tile size shared through the project.
	/// </summary>
	public const int TILE_SIZE = 7;
	public const float GROUND_LEVEL = -4.5f;
	
	// layers
	public static readonly LayerMask NAV_MESH_GROUND = 1 << LayerMask.NameToLayer("NavMeshGround");
	/// <summary>
	/// Each mask shifts the layer index into a single bit; "Default" is layer 0, so LAYER_DEFAULT
	/// becomes 1 &lt;&lt; 0 = 1. If a layer name is not defined, NameToLayer returns -1, and C#
	/// masks the shift count to 31, so the mask becomes only the top bit.
	/// </summary>
	public static readonly LayerMask LAYER_DEFAULT = 1 << LayerMask.NameToLayer("Default");
	public static readonly LayerMask LAYER_VEGETATION = 1 << LayerMask.NameToLayer("Vegetation");

	public const string TAG_PLAYER = "Player";
	public const string TAG_TILE = "Tile";
	public const string TAG_TILE_FLOOR = "TileFloor";
	public const string TAG_VEGETATION = "Vegetation";
	public const string TAG_SPIKES = "Spikes";
	public const string TAG_SAFE_HAVEN = "SafeHaven";
	public const string TAG_ZOMBIE = "Zombie";
	public const string TAG_HELPER = "Helper";
	public const string TAG_HOOK_RESOURCE_COLLECTOR = "HookResourceCollector";
	public const string TAG_TOWNHALL = "TownHall";

	// animator params
	public static readonly int ANIM_MOVE_SPEED = Animator.StringToHash("MoveSpeed");
	/// <summary>
	/// Each name is hashed once so Animator setters can take an int id instead of hashing a string
	/// on every call. Names are case-sensitive and must match the Animator's parameter names, e.g.
	/// "isEating" and "MoveSpeed".
	/// </summary>
	public static readonly int ANIM_IS_EATING = Animator.StringToHash("isEating");
	public static readonly int ANIM_IS_PERFORMING = Animator.StringToHash("isPerforming");
	public static readonly int ANIM_IS_PERFORM_INDEX = Animator.StringToHash("PerformIndex");
	public static readonly int ANIM_IS_SITTING = Animator.StringToHash("isSitting");
	public static readonly int ANIM_IS_CHEERING = Animator.StringToHash("isCheering");
	public static readonly int ANIM_IS_WAVING_ARM = Animator.StringToHash("isWavingArm");
	public static readonly int ANIM_CHEER_ONE_HAND = Animator.StringToHash("cheerOneHand");
	public static readonly int ANIM_STATE = Animator.StringToHash("AnimState");
	public static readonly int ANIM_IS_JUMPING = Animator.StringToHash("isJumping");
	public static readonly int ANIM_JUMP_TO_RAFT = Animator.StringToHash("jumpToRaft");
	public static readonly int ANIM_IS_ATTACKING = Animator.StringToHash("isAttacking");
	public static readonly int ANIM_TAKE_DAMAGE = Animator.StringToHash("takeDamage");
	public static readonly int ANIM_IS_CRYING = Animator.StringToHash("isCrying");
	public static readonly int ANIM_START_WORK_NET = Animator.StringToHash("startWorkNet");
	public static readonly int ANIM_IS_WORKING_NET = Animator.StringToHash("isWorkingNet");
	public static readonly int ANIM_IS_GATHERING_RESOURCES = Animator.StringToHash("isGatheringResources");
	public static readonly int ANIM_WORK_NET_END = Animator.StringToHash("workNetEnd");
	public static readonly int ANIM_IS_IDLE_WITH_BAT = Animator.StringToHash("isIdleWithBat");
	public static readonly int ANIM_IS_ATTACKING_WITH_BAT = Animator.StringToHash("isAttackingWithBat");
	public static readonly int ANIM_IS_UPGRADING_BAT = Animator.StringToHash("isUpgradingBat");
	public static readonly int ANIM_CLAW_GRAB = Animator.StringToHash("ClawGrab");
	public static readonly int ANIM_CLAW_POS_INDEX = Animator.StringToHash("ClawPosIndex");
	public static readonly int ANIM_NECK_BITE = Animator.StringToHash("NeckBite");
	public static readonly int ANIM_INPUT_MAGNITUDE = Animator.StringToHash("InputMagnitude");
	public static readonly int ANIM_IS_ATTACKING_WITH_BAT_MOVE = Animator.StringToHash("isAttackingWithBatMove");
	public static readonly int ANIM_IS_HAMMERING_ANVIL = Animator.StringToHash("isHammeringAnvil");

	// savekey strings
	public const string SK_COINS = "sk_c";
	/// <summary>
	/// Each save key is a fixed string. Changing a value means anything stored under the old string
	/// is no longer found under the new one.
	/// </summary>
	public const string SK_PLAYER_POSITION_X = "sk_ppx";
	public const string SK_PLAYER_POSITION_Y = "sk_ppy";
	public const string SK_PLAYER_POSITION_Z = "sk_ppz";
	public const string SK_RESOURCES = "sk_res";
	public const string SK_CURRENT_BIOME = "sk_cb";
	public const string SK_CURRENT_BIOME_LIST_INDEX = "sk_cbi";
	public const string SK_CURRENT_RAFT = "sk_crft";
	public const string SK_CURRENT_RAFT_LIST_INDEX = "sk_crfti";
	public const string SK_CURRENT_STAGE = "sk_cstg";
	public const string SK_CURRENT_HOME_RAFT_LEVEL = "sk_chrl";
	public const string SK_CURRENT_HOME_RAFT_HELPER_COUNT = "sk_chrhc";
	public const string SK_CURRENT_HOME_RAFT_HELPER_VISITED_TOWNHALL_COUNT = "sk_chrhvthc";
	public const string SK_CURRENT_GOAL_INDEX = "sk_cgind";
	public const string SK_COUNTDOWN_EXTRA_HELPERS_RV = "sk_cehrv";
	public const string SK_COUNTDOWN_ZOMBIE_HOARDE_RV = "sk_czhrv";
	/// <summary>
	/// These two are prefixes, not full keys.
	/// </summary>
	public const string SK_PREFIX_LEVEL_BIOME = "sk_plb";
	public const string SK_PREFIX_LEVEL_RAFT = "sk_plr";
	public const string SK_NUM_HELPERS_SAVED_COUNT = "sk_hsvdc";
	public const string SK_NUM_HELPERS_TAKEN_NEXT_LEVEL = "sk_nhtnl";
	public const string SK_NUM_HELPERS_ON_ZOMBIE_RAFT = "sk_nh";
	public const string SK_SEEN_LEFT_FOR_DEAD_CUTSCENE = "sk_slfdcs";
	/// <summary>
	/// A prefix, not a full key.
	/// </summary>
	public const string SK_WORKBENCH_PURCHASED_PREFIX = "sk_wrk_purchased_";

	// audio
	public const string AUDIO_SFX_TILE_UNLOCK = "TILE_UNLOCK";
	/// <summary>
	/// Audio cues are named by string ids rather than by references.
	/// </summary>
	public const string AUDIO_SFX_EXPLOSION = "EXPLOSION";
	public const string AUDIO_SFX_HELICOPTER = "HELICOPTER";
	public const string AUDIO_SFX_SAFE_HAVEN_DESTROY = "SAFE_HAVEN_DESTROY";
	public const string AUDIO_SFX_ENVIRONMENT_HIT = "ENVIRONMENT_HIT";
	public const string AUDIO_SFX_VOICE_AH = "VOICE_AH";
	public const string AUDIO_SFX_ROB = "ROB";
	public const string AUDIO_SFX_ZOMBIE = "ZOMBIE";
	public const string AUDIO_SFX_ZOMBIE_2D = "ZOMBIE_2D";
	public const string AUDIO_SFX_ZOMBIE_DEATH = "ZOMBIE_DEATH";
	public const string AUDIO_SFX_PICKUP = "PICKUP";
	public const string AUDIO_SFX_RESOURCE = "RESOURCE";
	public const string AUDIO_SFX_VOICE_JUMP = "VOICE_JUMP";
	public const string AUDIO_SFX_HELPER_SAVE_ME = "HELPER_SAVE_ME";
	public const string AUDIO_SFX_HELPER_DEAD = "HELPER_DEAD";
	public const string AUDIO_SFX_HELPER_EXCITED = "HELPER_EXCITED";
	public const string AUDIO_SFX_BUTTON_CLICK = "BUTTON_CLICK";
	public const string AUDIO_SFX_ASSIGN = "ASSIGN";
	public const string AUDIO_SFX_FOOT_STEP = "FOOT_STEP";
	public const string AUDIO_SFX_COIN_GAIN = "COIN_GAIN";
	public const string AUDIO_SFX_COIN_SPEND = "COIN_SPEND";
	public const string AUDIO_SFX_PUNCH = "PUNCH";
	public const string AUDIO_SFX_RESOURCE_GAIN = "RESOURCE_GAIN";
	public const string AUDIO_SFX_CHEST_OPEN = "CHEST_OPEN";
	public const string AUDIO_SFX_WHOOSH = "WHOOSH";
	public const string AUDIO_SFX_RAFT_MOVE = "RAFT_MOVE";

	/// <summary>
	/// The music has its own id, apart from the SFX ids.
	/// </summary>
	public const string AUDIO_MUSIC = "MUSIC";

	// helpers related
	public const float HELPER_ROAM_HOME_RAFT_COUNT = 3f;
	/// <summary>
	/// The helper timings are floats, like every other value in this group.
	/// </summary>
	public const float HELPER_GATHER_RESOURCES_TIME = 10f;

	public const float HELPER_WAIT_TO_CHOP_WOOD_TIME = 5f;
	public const float HELPER_WAIT_TO_HAMMER_METAL_TIME = 8f;
	public const float HELPER_RESET_TRAP_TIME = 2.0f;

	/// <summary>
	/// NUM_RESOURCES comes last, so its int value equals the number of real resource types (3). A
	/// new type added before it keeps that count correct.
	/// </summary>
	public enum EResourceType
	{
		WOOD,
		METAL,
		ROPE,
		NUM_RESOURCES
	}

	public enum ECurrencyType
	{
		COIN
	}

	/// <summary>
	/// NONE has value 0, so a newly created Reward has rewardType NONE, resourceType WOOD and
	/// currencyType COIN.
	/// </summary>
	public enum ERewardType
	{
		NONE,
		RESOURCE,
		CURRENCY,
		SOS_BEACON_COINS
	}

	public enum EBiomeType
	{
		GRASS,
		DESERT,
		SPOOKY,
		SNOWY
	}

	/// <summary>
	/// NULL is the zero value, so an unset field of this type reads as NULL.
	/// </summary>
	public enum EAdPlacementIDs
	{
		NULL,
		CHEST
	}

	/// <summary>
	/// Extension method that casts the enum to its int: WOOD is 0, METAL 1, ROPE 2 and
	/// NUM_RESOURCES 3. This suits indexing an array sized by NUM_RESOURCES.
	/// </summary>
	public static int ToInt(this EResourceType resourceType)
	{
		return (int)resourceType;
	}

	/// <summary>
	/// Serializable lets Unity keep a Reward in an inspector field. All three fields are stored
	/// whatever rewardType says.
	/// </summary>
	[Serializable]
	public class Reward
	{
		public ERewardType rewardType;
		public EResourceType resourceType;
		public ECurrencyType currencyType;
	}
}
