
/*
 * Holds compile-time string keys for the game results screen in one static class.
 */
namespace LocKeys
{
    public static class Game_results_ui
    {
        /// <summary>
        /// Every other constant here is this prefix followed by the constant's own name, as with
        /// exit_to_home.
        /// </summary>
        public const string CategoryPrefix = @"game_results_ui__";
        public const string exit_to_home = @"game_results_ui__exit_to_home";
        public const string most_been_psyched_title = @"game_results_ui__most_been_psyched_title";
        public const string most_correct_title = @"game_results_ui__most_correct_title";
        public const string most_psyched_title = @"game_results_ui__most_psyched_title";
        public const string new_game = @"game_results_ui__new_game";
        public const string results_title = @"game_results_ui__results_title";
    }
}
