/// <summary>
/// Holds sixteen string constants: seven achievements for worlds 1 through 7, and nine
/// leaderboards, one per weekday challenge plus classic and endless modes. Being const, each value
/// is copied into every call site at compile time, so changing one requires rebuilding any assembly
/// that reads it. Declaration order carries no meaning, since callers reach each member by name,
/// and the static class cannot be instantiated.
/// </summary>
public static class GPGSIds
{
    public const string achievement_unlocked_world_7 = "ACHIEVEMENT_UNLOCKED_WORLD_7_ID";
    public const string leaderboard_classic_mode = "LEADERBOARD_CLASSIC_MODE_ID";
    public const string leaderboard_wednesday_challenge = "LEADERBOARD_WEDNESDAY_CHALLENGE_ID";
    public const string leaderboard_thursday_challenge = "LEADERBOARD_THURSDAY_CHALLENGE_ID";
    public const string leaderboard_tuesday_challenge = "LEADERBOARD_TUESDAY_CHALLENGE_ID";
    public const string leaderboard_monday_challenge = "LEADERBOARD_MONDAY_CHALLENGE_ID";
    public const string leaderboard_friday_challenge = "LEADERBOARD_FRIDAY_CHALLENGE_ID";
    public const string leaderboard_saturday_challenge = "LEADERBOARD_SATURDAY_CHALLENGE_ID";
    public const string leaderboard_sunday_challenge = "LEADERBOARD_SUNDAY_CHALLENGE_ID";
    public const string leaderboard_endless_mode = "LEADERBOARD_ENDLESS_MODE_ID";
    public const string achievement_unlocked_world_1 = "ACHIEVEMENT_UNLOCKED_WORLD_1_ID";
    public const string achievement_unlocked_world_2 = "ACHIEVEMENT_UNLOCKED_WORLD_2_ID";
    public const string achievement_unlocked_world_3 = "ACHIEVEMENT_UNLOCKED_WORLD_3_ID";
    public const string achievement_unlocked_world_4 = "ACHIEVEMENT_UNLOCKED_WORLD_4_ID";
    public const string achievement_unlocked_world_5 = "ACHIEVEMENT_UNLOCKED_WORLD_5_ID";
    public const string achievement_unlocked_world_6 = "ACHIEVEMENT_UNLOCKED_WORLD_6_ID";
    
}
