/// <summary>
/// Holds twenty-seven string constants grouped by name prefix: twenty-one achievements, three
/// leaderboards for score, distance and gems, two events for gems and distance, and one quest. The
/// gems and distance pairs are separate constants with different values, so a leaderboard key and
/// an event key are not interchangeable even when their suffixes match. As in GPGSIds, every member
/// is const, so its value is baked into callers at compile time and other assemblies need
/// recompiling after a change. No member depends on another or on declaration order.
/// </summary>
public static class GooglePlayConstansts
{
	public const string achievement_lavish_man = "ACHIEVEMENT_LAVISH_MAN_ID";
	public const string achievement_balls_of_steel = "ACHIEVEMENT_BALLS_OF_STEEL_ID";
	public const string achievement_fireproof = "ACHIEVEMENT_FIREPROOF_ID";
	public const string achievement_power_up_master = "ACHIEVEMENT_POWER_UP_MASTER_ID";
	public const string achievement_skill_master = "ACHIEVEMENT_SKILL_MASTER_ID";
	public const string achievement_bum = "ACHIEVEMENT_BUM_ID";
	public const string achievement_busy_sloth = "ACHIEVEMENT_BUSY_SLOTH_ID";
	public const string achievement_as_hard_as_nails = "ACHIEVEMENT_AS_HARD_AS_NAILS_ID";
	public const string leaderboard_score = "LEADERBOARD_SCORE_ID";
	public const string event_gems = "EVENT_GEMS_ID";
	public const string achievement_impressive_skill = "ACHIEVEMENT_IMPRESSIVE_SKILL_ID";
	public const string leaderboard_distance = "LEADERBOARD_DISTANCE_ID";
	public const string achievement_adventurer = "ACHIEVEMENT_ADVENTURER_ID";
	public const string event_distance = "EVENT_DISTANCE_ID";
	public const string achievement_jetpack_expert = "ACHIEVEMENT_JETPACK_EXPERT_ID";
	public const string achievement_helm_loser = "ACHIEVEMENT_HELM_LOSER_ID";
	public const string achievement_jackpot = "ACHIEVEMENT_JACKPOT_ID";
	public const string achievement_mega_explorer = "ACHIEVEMENT_MEGA_EXPLORER_ID";
	public const string achievement_gambler = "ACHIEVEMENT_GAMBLER_ID";
	public const string achievement_true_shoper = "ACHIEVEMENT_TRUE_SHOPER_ID";
	public const string quest_gem_hunt = "QUEST_GEM_HUNT_ID";
	public const string achievement_ad_champion = "ACHIEVEMENT_AD_CHAMPION_ID";
	public const string achievement_big_spender = "ACHIEVEMENT_BIG_SPENDER_ID";
	public const string achievement_explorer = "ACHIEVEMENT_EXPLORER_ID";
	public const string achievement_hardworking_sloth = "ACHIEVEMENT_HARDWORKING_SLOTH_ID";
	public const string leaderboard_gems = "LEADERBOARD_GEMS_ID";
	public const string achievement_spender = "ACHIEVEMENT_SPENDER_ID";
}
