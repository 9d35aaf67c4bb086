/*
 * Holds compile-time string constants under one static class, so callers can refer to these key
 * strings by member name instead of typing literals. Each value is CategoryPrefix followed by the
 * member's own name, so popup_ui__ plus got_it gives "popup_ui__got_it". Nothing here holds state
 * or runs code.
 */
namespace LocKeys {
  public static class Popup_ui{
    /// <summary>
    /// Every other constant in this class begins with this text, so a StartsWith check against it
    /// matches all of this class's values. A new key added here needs the same start to keep that
    /// true.
    /// </summary>
    public const string CategoryPrefix = "popup_ui__";
    public const string low_rating = "popup_ui__low_rating";
    public const string rate_app_body = "popup_ui__rate_app_body";
    public const string terms = "popup_ui__terms";
    public const string produced_by = "popup_ui__produced_by";
    public const string created_by = "popup_ui__created_by";
    public const string designed_by = "popup_ui__designed_by";
    public const string not_enough_players = "popup_ui__not_enough_players";
    public const string rejected_player = "popup_ui__rejected_player";
    public const string ads_removed = "popup_ui__ads_removed";
    /// <summary>
    /// Longest value here. Because these are public const fields, C# copies each literal into every
    /// calling assembly at compile time, so changing a value only reaches callers once they are
    /// rebuilt.
    /// </summary>
    public const string deck_change_small_game_warning = "popup_ui__deck_change_small_game_warning";
    public const string effects_switch = "popup_ui__effects_switch";
    public const string end_game_button = "popup_ui__end_game_button";
    public const string full_game = "popup_ui__full_game";
    public const string game_end_query = "popup_ui__game_end_query";
    public const string game_ended = "popup_ui__game_ended";
    public const string game_ended_join = "popup_ui__game_ended_join";
    public const string got_it = "popup_ui__got_it";
    public const string home_header = "popup_ui__home_header";
    public const string kick_player_confirm = "popup_ui__kick_player_confirm";
    public const string launching_game = "popup_ui__launching_game";
    public const string leave_game_confirm = "popup_ui__leave_game_confirm";
    public const string music_switch = "popup_ui__music_switch";
    public const string privacy_policy = "popup_ui__privacy_policy";
    public const string purchase_success = "popup_ui__purchase_success";
    public const string remove_player_button = "popup_ui__remove_player_button";
    public const string remove_player_prompt = "popup_ui__remove_player_prompt";
    public const string remove_player_warning = "popup_ui__remove_player_warning";
    public const string share_via = "popup_ui__share_via";
    public const string sound_control_button = "popup_ui__sound_control_button";
    public const string submit = "popup_ui__submit";
  }
}
