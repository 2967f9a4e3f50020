/// <summary>
/// Holds string constants naming achievements and leaderboards, gathered in one static class so
/// callers can refer to each by a field name; every value is its field's name in upper case
/// followed by _ID.
/// </summary>
public static class GPGSIds {
    /// <summary>
    /// Being const, each value is copied into the calling code at compile time, so an edit here
    /// takes effect only once callers are rebuilt.
    /// </summary>
    public const string achievement_brigadier = "ACHIEVEMENT_BRIGADIER_ID";
    public const string achievement_lieutenant = "ACHIEVEMENT_LIEUTENANT_ID";
    public const string achievement_field_marshal = "ACHIEVEMENT_FIELD_MARSHAL_ID";
    public const string leaderboard_world_champion = "LEADERBOARD_WORLD_CHAMPION_ID";
    public const string achievement_so_it_begins = "ACHIEVEMENT_SO_IT_BEGINS_ID";
    /// <summary>
    /// Its value differs from leaderboard_world_champion's, so the two name separate leaderboards.
    /// </summary>
    public const string leaderboard_world_champion_old = "LEADERBOARD_WORLD_CHAMPION_OLD_ID";
    public const string achievement_lieutenant_general = "ACHIEVEMENT_LIEUTENANT_GENERAL_ID";
    public const string achievement_captain = "ACHIEVEMENT_CAPTAIN_ID";
    public const string achievement_colonel = "ACHIEVEMENT_COLONEL_ID";
    public const string achievement_lieutenant_colonel = "ACHIEVEMENT_LIEUTENANT_COLONEL_ID";
    public const string leaderboard_candy_collector = "LEADERBOARD_CANDY_COLLECTOR_ID";
    public const string achievement_general = "ACHIEVEMENT_GENERAL_ID";
    public const string achievement_major = "ACHIEVEMENT_MAJOR_ID";
    public const string achievement_major_general = "ACHIEVEMENT_MAJOR_GENERAL_ID";
}
