/*
 * Keys for this category, each the prefix followed by the member's exact name.
 */
namespace LocKeys
{
    public static class Player_stats_ui
    {
        /// <summary>
        /// Its value is the class name lowercased plus two underscores.
        /// </summary>
        public const string CategoryPrefix = "player_stats_ui__";
        public const string correct_answers_title = "player_stats_ui__correct_answers_title";
        public const string delete_all_button = "player_stats_ui__delete_all_button";
        public const string set_title = "player_stats_ui__set_title";
        public const string your_psychs_subtitle = "player_stats_ui__your_psychs_subtitle";
        public const string your_psychs_title = "player_stats_ui__your_psychs_title";
    }
}
