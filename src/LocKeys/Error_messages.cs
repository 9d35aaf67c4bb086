/*
 * Lists error keys for one category. Every value equals CategoryPrefix followed by the member
 * name, character for character.
 */
namespace LocKeys
{
    public static class Error_messages
    {
        /// <summary>
        /// The three categories use different prefixes, so a StartsWith check on this one picks out
        /// only these keys and not those of Deck_names or Change_deck_ui.
        /// </summary>
        public const string CategoryPrefix = "error_messages__";
        public const string deck_change = "error_messages__deck_change";
        public const string game_out_of_date = "error_messages__game_out_of_date";
        public const string login_bonus_collection_failure = "error_messages__login_bonus_collection_failure";
        /// <summary>
        /// The value repeats the member name exactly, with collectionfailure written as one word.
        /// Renaming the constant without its value breaks the name-equals-key pattern used
        /// throughout.
        /// </summary>
        public const string login_video_bonus_collectionfailure = "error_messages__login_video_bonus_collectionfailure";
        public const string lost_net_connection = "error_messages__lost_net_connection";
        public const string max_rounds = "error_messages__max_rounds";
        public const string no_net_connection = "error_messages__no_net_connection";
        public const string not_enough_coins = "error_messages__not_enough_coins";
        public const string player_data_failed = "error_messages__player_data_failed";
        public const string profile_upload_fail = "error_messages__profile_upload_fail";
        public const string psych_face_upload_fail = "error_messages__psych_face_upload_fail";
        public const string restore_iap_error = "error_messages__restore_iap_error";
        public const string static_data_failed = "error_messages__static_data_failed";
        public const string sync_game_failed = "error_messages__sync_game_failed";
    }
}
