/// <summary>
/// Compile-time string constants holding five achievement IDs, one leaderboard ID and the package
/// name; as const fields they are copied into any code that uses them.
/// </summary>
public static class GPGSConstants
{
    public const string achievement_qwerty3 = "ACHIEVEMENT_QWERTY3_ID";
    public const string leaderboard_champions_league = "LEADERBOARD_CHAMPIONS_LEAGUE_ID";
    public const string achievement_qwerty1 = "ACHIEVEMENT_QWERTY1_ID";
    public const string achievement_qwerty2 = "ACHIEVEMENT_QWERTY2_ID";
    public const string package_name = "com.RalveFen.Woodball";
    public const string achievement_qwerty4 = "ACHIEVEMENT_QWERTY4_ID";
    public const string achievement_qwerty5 = "ACHIEVEMENT_QWERTY5_ID";
}
