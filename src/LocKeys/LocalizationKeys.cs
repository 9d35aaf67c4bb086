/*
 * Defines string constants that serve as localization keys, grouped into static classes by
 * category. Each class has a CategoryPrefix and one const per entry. In every class except Misc,
 * an entry's value is the prefix followed by the member name, so the same member name in two
 * classes still gives two different keys. No methods or run-time state exist here. Code that uses
 * these constants gets the values copied in at compile time, because they are const.
 */
namespace LocKeys {
/// <summary>
/// Keys whose values begin with "home_ui__". All are plain const strings, so reading them needs no
/// instance and no initialization order.
/// </summary>
public static class Home_ui {

    /// <summary>
    /// The double underscore separates the category from the entry name: "home_ui__" plus
    /// "play_button" gives "home_ui__play_button", the value of play_button below. The other fields
    /// spell the prefix out in full rather than referencing this constant, so changing it here
    /// changes no other value. Callers in other assemblies keep the old text until they are
    /// recompiled.
    /// </summary>
    public const string CategoryPrefix = "home_ui__";

    // Strings
    public const string about_button = "home_ui__about_button";
    /// <summary>
    /// The value repeats the member name exactly after the prefix. Renaming the member without
    /// updating the string, or the reverse, breaks the prefix-plus-name pairing that every other
    /// entry in this class keeps.
    /// </summary>
    public const string below_bold = "home_ui__below_bold";
    public const string buy_no_ads = "home_ui__buy_no_ads";
    public const string create_game_desc = "home_ui__create_game_desc";
    public const string cs_button = "home_ui__cs_button";
    public const string facebook_button = "home_ui__facebook_button";
    public const string get_more = "home_ui__get_more";
    /// <summary>
    /// A member can be renamed safely in C# only if the string is kept, because the string, not the
    /// member name, is what identifies the entry.
    /// </summary>
    public const string home_header = "home_ui__home_header";
    public const string host_reminder = "home_ui__host_reminder";
    public const string join_button = "home_ui__join_button";
    public const string legal_button = "home_ui__legal_button";
    public const string match_creation_error = "home_ui__match_creation_error";
    public const string more_decks = "home_ui__more_decks";
    /// <summary>
    /// Kept with the member name spelled exactly as written. Changing one letter in the value
    /// produces a different key, which would no longer match an entry stored under this spelling.
    /// </summary>
    public const string outwit_your_frieds = "home_ui__outwit_your_frieds";
    public const string play_button = "home_ui__play_button";
    public const string psych = "home_ui__psych";
    public const string purchase_failure = "home_ui__purchase_failure";
    /// <summary>
    /// Shares its member name with In_play_ui.quit_confirm, but the prefixes make the values
    /// differ: "home_ui__quit_confirm" against "in_play_ui__quit_confirm". Qualify the member with
    /// its class when both classes are in scope.
    /// </summary>
    public const string quit_confirm = "home_ui__quit_confirm";
    /// <summary>
    /// Like its neighbours, this value is just prefix plus name. Nothing in this class fills in or
    /// formats parameters; any substitution happens wherever the looked-up text is used.
    /// </summary>
    public const string remove_ads_param = "home_ui__remove_ads_param";
    public const string restore_purchases = "home_ui__restore_purchases";
    public const string start_bold = "home_ui__start_bold";
    /// <summary>
    /// Last entry of the block. Entries are sorted by name, so a new key belongs in its sorted
    /// place, though position has no effect on any value.
    /// </summary>
    public const string tutorial_button = "home_ui__tutorial_button";

}
}
namespace LocKeys {
/// <summary>
/// Keys whose values begin with "host_game_ui__". Three of its member names also appear in
/// Join_game_ui with different values.
/// </summary>
public static class Host_game_ui {

    /// <summary>
    /// Prefix plus name gives each value, e.g. "host_game_ui__" plus "code_prompt" is
    /// "host_game_ui__code_prompt". Like the other prefixes, it is not referenced by the fields
    /// below.
    /// </summary>
    public const string CategoryPrefix = "host_game_ui__";

    // Strings
    public const string add_norsavan = "host_game_ui__add_norsavan";
    /// <summary>
    /// Differs from Join_game_ui.join_code_prompt in both member name and value, so the two cannot
    /// be confused by lookup.
    /// </summary>
    public const string code_prompt = "host_game_ui__code_prompt";
    public const string game_length = "host_game_ui__game_length";
    public const string host_game_error = "host_game_ui__host_game_error";
    public const string leave_game_body = "host_game_ui__leave_game_body";
    public const string number_rounds = "host_game_ui__number_rounds";
    public const string secret_code = "host_game_ui__secret_code";
    /// <summary>
    /// Same member name as Join_game_ui.start_game. The values are "host_game_ui__start_game" and
    /// "join_game_ui__start_game", so each class keeps its own entry.
    /// </summary>
    public const string start_game = "host_game_ui__start_game";
    /// <summary>
    /// Also declared in Join_game_ui. The prefix keeps the two keys distinct, so text for one can
    /// change without affecting the other.
    /// </summary>
    public const string waiting_for_players = "host_game_ui__waiting_for_players";
    /// <summary>
    /// Pairs with Join_game_ui.your_game in the same way: equal member names, different values
    /// because of the prefix.
    /// </summary>
    public const string your_game = "host_game_ui__your_game";

}
}
namespace LocKeys {
/// <summary>
/// Keys whose values begin with "how_to_play_ui__".
/// </summary>
public static class How_to_play_ui {

    /// <summary>
    /// Because the category and one entry share a name, the value of how_to_play below contains
    /// that phrase twice: "how_to_play_ui__how_to_play".
    /// </summary>
    public const string CategoryPrefix = "how_to_play_ui__";

    // Strings
    public const string header_01 = "how_to_play_ui__header_01";
    /// <summary>
    /// The numbered suffixes are fixed text, zero-padded to two digits. Only 01 to 03 exist; a
    /// fourth header needs its own const, and "header_4" without the zero would be a different key.
    /// </summary>
    public const string header_02 = "how_to_play_ui__header_02";
    public const string header_03 = "how_to_play_ui__header_03";
    /// <summary>
    /// Not a prefix of the numbered entries as far as lookup goes: "how_to_play_ui__how_to_play"
    /// and "how_to_play_ui__how_to_play_01" are separate keys.
    /// </summary>
    public const string how_to_play = "how_to_play_ui__how_to_play";
    public const string how_to_play_01 = "how_to_play_ui__how_to_play_01";
    public const string how_to_play_02 = "how_to_play_ui__how_to_play_02";
    /// <summary>
    /// The highest numbered body entry. The numbering runs in step with header_01 to header_03, but
    /// nothing here enforces that pairing.
    /// </summary>
    public const string how_to_play_03 = "how_to_play_ui__how_to_play_03";
    public const string share_app = "how_to_play_ui__share_app";
    public const string watch_video = "how_to_play_ui__watch_video";

}
}
namespace LocKeys {
/// <summary>
/// Members are listed alphabetically except norsavan_answer. Order carries no meaning for const
/// fields, so entries can be moved or sorted without changing any value.
/// </summary>
public static class In_play_ui {

    /// <summary>
    /// Prefix for this class. The value of submit_ below shows that prefix plus name is applied
    /// literally, trailing underscore included.
    /// </summary>
    public const string CategoryPrefix = "in_play_ui__";

    // Strings
    public const string answer_exists = "in_play_ui__answer_exists";
    public const string answer_prompt = "in_play_ui__answer_prompt";
    /// <summary>
    /// The value keeps the member name letter for letter after the prefix, so any change of
    /// spelling must be made in both places together.
    /// </summary>
    public const string answer_sumbitted = "in_play_ui__answer_sumbitted";
    /// <summary>
    /// Sorts after answer_sumbitted because the underscore comes before the letter s in character
    /// order.
    /// </summary>
    public const string answers_collected = "in_play_ui__answers_collected";
    public const string bonus_points = "in_play_ui__bonus_points";
    public const string cancel = "in_play_ui__cancel";
    public const string collecting_answers = "in_play_ui__collecting_answers";
    public const string correct_answer = "in_play_ui__correct_answer";
    public const string duplicate_answer_warning = "in_play_ui__duplicate_answer_warning";
    /// <summary>
    /// This entry is out of alphabetical order. Its value still follows the rule of prefix plus
    /// member name: "in_play_ui__norsavan_answer".
    /// </summary>
    public const string norsavan_answer = "in_play_ui__norsavan_answer";
    /// <summary>
    /// Alphabetical order resumes here after the norsavan_answer entry above.
    /// </summary>
    public const string empty_game = "in_play_ui__empty_game";
    public const string end_round = "in_play_ui__end_round";
    public const string game_end_error = "in_play_ui__game_end_error";
    public const string game_options = "in_play_ui__game_options";
    public const string generic_answer_error = "in_play_ui__generic_answer_error";
    public const string get_player_error = "in_play_ui__get_player_error";
    public const string is_real_answer = "in_play_ui__is_real_answer";
    public const string kicked_from_game = "in_play_ui__kicked_from_game";
    /// <summary>
    /// next and okay are plain words, but as keys they carry the prefix: "in_play_ui__next",
    /// "in_play_ui__okay".
    /// </summary>
    public const string next = "in_play_ui__next";
    /// <summary>
    /// Differs from Misc.ok in both name and value; Misc.ok is the bare string "ok", while this is
    /// "in_play_ui__okay".
    /// </summary>
    public const string okay = "in_play_ui__okay";
    public const string own_answer_body = "in_play_ui__own_answer_body";
    public const string own_answer_header = "in_play_ui__own_answer_header";
    public const string pick_best = "in_play_ui__pick_best";
    public const string player_count = "in_play_ui__player_count";
    public const string player_kicked_error = "in_play_ui__player_kicked_error";
    public const string player_kicked_msg = "in_play_ui__player_kicked_msg";
    /// <summary>
    /// Same member name as Home_ui.quit_confirm, with a different value through the prefix.
    /// </summary>
    public const string quit_confirm = "in_play_ui__quit_confirm";
    public const string real_answer = "in_play_ui__real_answer";
    public const string reject_player_error = "in_play_ui__reject_player_error";
    public const string round_end_error = "in_play_ui__round_end_error";
    public const string round_skipped = "in_play_ui__round_skipped";
    public const string similar_answers = "in_play_ui__similar_answers";
    public const string skip_error = "in_play_ui__skip_error";
    public const string skip_round = "in_play_ui__skip_round";
    public const string starting_in = "in_play_ui__starting_in";
    /// <summary>
    /// The trailing underscore is part of both the member name and the value,
    /// "in_play_ui__submit_". It does not match Join_game_ui.submit, whose value is
    /// "join_game_ui__submit".
    /// </summary>
    public const string submit_ = "in_play_ui__submit_";
    /// <summary>
    /// time and times are two separate keys. Nothing in this class chooses between them; the caller
    /// must pick one.
    /// </summary>
    public const string time = "in_play_ui__time";
    /// <summary>
    /// Sorts directly after time since a shorter string that is a prefix of a longer one comes
    /// first.
    /// </summary>
    public const string times = "in_play_ui__times";
    public const string valid_answer_warning = "in_play_ui__valid_answer_warning";
    public const string youre_correct = "in_play_ui__youre_correct";

}
}
namespace LocKeys {
/// <summary>
/// Keys whose values begin with "join_game_ui__".
/// </summary>
public static class Join_game_ui {

    /// <summary>
    /// Applied by hand in each value below, like every other CategoryPrefix here.
    /// </summary>
    public const string CategoryPrefix = "join_game_ui__";

    // Strings
    public const string bad_code_error = "join_game_ui__bad_code_error";
    public const string cancel_game = "join_game_ui__cancel_game";
    public const string join_code_prompt = "join_game_ui__join_code_prompt";
    public const string join_game_error = "join_game_ui__join_game_error";
    public const string leave_game = "join_game_ui__leave_game";
    public const string leave_game_error = "join_game_ui__leave_game_error";
    public const string leave_game_prompt = "join_game_ui__leave_game_prompt";
    public const string players_colon = "join_game_ui__players_colon";
    public const string round_counter = "join_game_ui__round_counter";
    public const string start_game = "join_game_ui__start_game";
    /// <summary>
    /// No trailing underscore, unlike In_play_ui.submit_; the values "join_game_ui__submit" and
    /// "in_play_ui__submit_" are different keys.
    /// </summary>
    public const string submit = "join_game_ui__submit";
    /// <summary>
    /// The capital F is kept in both the member name and the value,
    /// "join_game_ui__waiting_For_host". A lookup that compares case-sensitively would not find
    /// this entry under an all-lowercase spelling.
    /// </summary>
    public const string waiting_For_host = "join_game_ui__waiting_For_host";
    /// <summary>
    /// Starts with the same letters as waiting_For_host but is a separate key. Neither value is a
    /// prefix of the other in a way the code uses.
    /// </summary>
    public const string waiting_for_host_accept = "join_game_ui__waiting_for_host_accept";
    public const string waiting_for_host_start = "join_game_ui__waiting_for_host_start";
    /// <summary>
    /// Also declared in Host_game_ui; the two values differ only in their prefix.
    /// </summary>
    public const string waiting_for_players = "join_game_ui__waiting_for_players";
    public const string your_game = "join_game_ui__your_game";

}
}
namespace LocKeys {
/// <summary>
/// Keys whose values begin with "law__". It holds 195 numbered question and answer pairs, law_1 to
/// law_195, and three unnumbered entries at the end.
/// </summary>
public static class Law {

    /// <summary>
    /// Combined with the member names, the word law appears twice in each value: "law__" plus
    /// "law_1_answer" gives "law__law_1_answer". The double underscore marks the category boundary
    /// and the single underscore belongs to the entry name.
    /// </summary>
    public const string CategoryPrefix = "law__";

    // Strings
    public const string law_1_answer = "law__law_1_answer";
    /// <summary>
    /// Each number has exactly two entries, _answer and _question. The answer comes first because
    /// "answer" sorts before "question".
    /// </summary>
    public const string law_1_question = "law__law_1_question";
    public const string law_10_answer = "law__law_10_answer";
    public const string law_10_question = "law__law_10_question";
    /// <summary>
    /// Names are sorted as text, one character at a time, not by numeric value. So law_100 follows
    /// law_10, and law_11 appears only after law_109.
    /// </summary>
    public const string law_100_answer = "law__law_100_answer";
    public const string law_100_question = "law__law_100_question";
    public const string law_101_answer = "law__law_101_answer";
    public const string law_101_question = "law__law_101_question";
    public const string law_102_answer = "law__law_102_answer";
    public const string law_102_question = "law__law_102_question";
    public const string law_103_answer = "law__law_103_answer";
    public const string law_103_question = "law__law_103_question";
    public const string law_104_answer = "law__law_104_answer";
    public const string law_104_question = "law__law_104_question";
    public const string law_105_answer = "law__law_105_answer";
    public const string law_105_question = "law__law_105_question";
    public const string law_106_answer = "law__law_106_answer";
    public const string law_106_question = "law__law_106_question";
    public const string law_107_answer = "law__law_107_answer";
    public const string law_107_question = "law__law_107_question";
    public const string law_108_answer = "law__law_108_answer";
    public const string law_108_question = "law__law_108_question";
    public const string law_109_answer = "law__law_109_answer";
    public const string law_109_question = "law__law_109_question";
    /// <summary>
    /// law_11 follows law_109 because the text "11" sorts after "109": the second characters are
    /// '1' and '0', and '0' comes first.
    /// </summary>
    public const string law_11_answer = "law__law_11_answer";
    public const string law_11_question = "law__law_11_question";
    public const string law_110_answer = "law__law_110_answer";
    public const string law_110_question = "law__law_110_question";
    public const string law_111_answer = "law__law_111_answer";
    public const string law_111_question = "law__law_111_question";
    public const string law_112_answer = "law__law_112_answer";
    public const string law_112_question = "law__law_112_question";
    public const string law_113_answer = "law__law_113_answer";
    public const string law_113_question = "law__law_113_question";
    public const string law_114_answer = "law__law_114_answer";
    public const string law_114_question = "law__law_114_question";
    public const string law_115_answer = "law__law_115_answer";
    public const string law_115_question = "law__law_115_question";
    public const string law_116_answer = "law__law_116_answer";
    public const string law_116_question = "law__law_116_question";
    public const string law_117_answer = "law__law_117_answer";
    public const string law_117_question = "law__law_117_question";
    public const string law_118_answer = "law__law_118_answer";
    public const string law_118_question = "law__law_118_question";
    public const string law_119_answer = "law__law_119_answer";
    public const string law_119_question = "law__law_119_question";
    /// <summary>
    /// The same text ordering repeats for each leading digit: law_12 comes after the whole block
    /// from law_110 to law_119.
    /// </summary>
    public const string law_12_answer = "law__law_12_answer";
    public const string law_12_question = "law__law_12_question";
    public const string law_120_answer = "law__law_120_answer";
    public const string law_120_question = "law__law_120_question";
    public const string law_121_answer = "law__law_121_answer";
    public const string law_121_question = "law__law_121_question";
    public const string law_122_answer = "law__law_122_answer";
    public const string law_122_question = "law__law_122_question";
    public const string law_123_answer = "law__law_123_answer";
    public const string law_123_question = "law__law_123_question";
    public const string law_124_answer = "law__law_124_answer";
    public const string law_124_question = "law__law_124_question";
    public const string law_125_answer = "law__law_125_answer";
    public const string law_125_question = "law__law_125_question";
    public const string law_126_answer = "law__law_126_answer";
    public const string law_126_question = "law__law_126_question";
    public const string law_127_answer = "law__law_127_answer";
    public const string law_127_question = "law__law_127_question";
    public const string law_128_answer = "law__law_128_answer";
    public const string law_128_question = "law__law_128_question";
    public const string law_129_answer = "law__law_129_answer";
    public const string law_129_question = "law__law_129_question";
    public const string law_13_answer = "law__law_13_answer";
    public const string law_13_question = "law__law_13_question";
    public const string law_130_answer = "law__law_130_answer";
    public const string law_130_question = "law__law_130_question";
    public const string law_131_answer = "law__law_131_answer";
    public const string law_131_question = "law__law_131_question";
    public const string law_132_answer = "law__law_132_answer";
    public const string law_132_question = "law__law_132_question";
    public const string law_133_answer = "law__law_133_answer";
    public const string law_133_question = "law__law_133_question";
    public const string law_134_answer = "law__law_134_answer";
    public const string law_134_question = "law__law_134_question";
    public const string law_135_answer = "law__law_135_answer";
    public const string law_135_question = "law__law_135_question";
    public const string law_136_answer = "law__law_136_answer";
    public const string law_136_question = "law__law_136_question";
    public const string law_137_answer = "law__law_137_answer";
    public const string law_137_question = "law__law_137_question";
    public const string law_138_answer = "law__law_138_answer";
    public const string law_138_question = "law__law_138_question";
    public const string law_139_answer = "law__law_139_answer";
    public const string law_139_question = "law__law_139_question";
    public const string law_14_answer = "law__law_14_answer";
    public const string law_14_question = "law__law_14_question";
    public const string law_140_answer = "law__law_140_answer";
    public const string law_140_question = "law__law_140_question";
    public const string law_141_answer = "law__law_141_answer";
    public const string law_141_question = "law__law_141_question";
    public const string law_142_answer = "law__law_142_answer";
    public const string law_142_question = "law__law_142_question";
    public const string law_143_answer = "law__law_143_answer";
    public const string law_143_question = "law__law_143_question";
    public const string law_144_answer = "law__law_144_answer";
    public const string law_144_question = "law__law_144_question";
    public const string law_145_answer = "law__law_145_answer";
    public const string law_145_question = "law__law_145_question";
    public const string law_146_answer = "law__law_146_answer";
    public const string law_146_question = "law__law_146_question";
    public const string law_147_answer = "law__law_147_answer";
    public const string law_147_question = "law__law_147_question";
    public const string law_148_answer = "law__law_148_answer";
    public const string law_148_question = "law__law_148_question";
    public const string law_149_answer = "law__law_149_answer";
    public const string law_149_question = "law__law_149_question";
    public const string law_15_answer = "law__law_15_answer";
    public const string law_15_question = "law__law_15_question";
    public const string law_150_answer = "law__law_150_answer";
    public const string law_150_question = "law__law_150_question";
    public const string law_151_answer = "law__law_151_answer";
    public const string law_151_question = "law__law_151_question";
    public const string law_152_answer = "law__law_152_answer";
    public const string law_152_question = "law__law_152_question";
    public const string law_153_answer = "law__law_153_answer";
    public const string law_153_question = "law__law_153_question";
    public const string law_154_answer = "law__law_154_answer";
    public const string law_154_question = "law__law_154_question";
    public const string law_155_answer = "law__law_155_answer";
    public const string law_155_question = "law__law_155_question";
    public const string law_156_answer = "law__law_156_answer";
    public const string law_156_question = "law__law_156_question";
    public const string law_157_answer = "law__law_157_answer";
    public const string law_157_question = "law__law_157_question";
    public const string law_158_answer = "law__law_158_answer";
    public const string law_158_question = "law__law_158_question";
    public const string law_159_answer = "law__law_159_answer";
    public const string law_159_question = "law__law_159_question";
    public const string law_16_answer = "law__law_16_answer";
    public const string law_16_question = "law__law_16_question";
    public const string law_160_answer = "law__law_160_answer";
    public const string law_160_question = "law__law_160_question";
    public const string law_161_answer = "law__law_161_answer";
    public const string law_161_question = "law__law_161_question";
    public const string law_162_answer = "law__law_162_answer";
    public const string law_162_question = "law__law_162_question";
    public const string law_163_answer = "law__law_163_answer";
    public const string law_163_question = "law__law_163_question";
    public const string law_164_answer = "law__law_164_answer";
    public const string law_164_question = "law__law_164_question";
    public const string law_165_answer = "law__law_165_answer";
    public const string law_165_question = "law__law_165_question";
    public const string law_166_answer = "law__law_166_answer";
    public const string law_166_question = "law__law_166_question";
    public const string law_167_answer = "law__law_167_answer";
    public const string law_167_question = "law__law_167_question";
    public const string law_168_answer = "law__law_168_answer";
    public const string law_168_question = "law__law_168_question";
    public const string law_169_answer = "law__law_169_answer";
    public const string law_169_question = "law__law_169_question";
    public const string law_17_answer = "law__law_17_answer";
    public const string law_17_question = "law__law_17_question";
    public const string law_170_answer = "law__law_170_answer";
    public const string law_170_question = "law__law_170_question";
    public const string law_171_answer = "law__law_171_answer";
    public const string law_171_question = "law__law_171_question";
    public const string law_172_answer = "law__law_172_answer";
    public const string law_172_question = "law__law_172_question";
    public const string law_173_answer = "law__law_173_answer";
    public const string law_173_question = "law__law_173_question";
    public const string law_174_answer = "law__law_174_answer";
    public const string law_174_question = "law__law_174_question";
    public const string law_175_answer = "law__law_175_answer";
    public const string law_175_question = "law__law_175_question";
    public const string law_176_answer = "law__law_176_answer";
    public const string law_176_question = "law__law_176_question";
    public const string law_177_answer = "law__law_177_answer";
    public const string law_177_question = "law__law_177_question";
    public const string law_178_answer = "law__law_178_answer";
    public const string law_178_question = "law__law_178_question";
    public const string law_179_answer = "law__law_179_answer";
    public const string law_179_question = "law__law_179_question";
    public const string law_18_answer = "law__law_18_answer";
    public const string law_18_question = "law__law_18_question";
    public const string law_180_answer = "law__law_180_answer";
    public const string law_180_question = "law__law_180_question";
    public const string law_181_answer = "law__law_181_answer";
    public const string law_181_question = "law__law_181_question";
    public const string law_182_answer = "law__law_182_answer";
    public const string law_182_question = "law__law_182_question";
    public const string law_183_answer = "law__law_183_answer";
    public const string law_183_question = "law__law_183_question";
    public const string law_184_answer = "law__law_184_answer";
    public const string law_184_question = "law__law_184_question";
    public const string law_185_answer = "law__law_185_answer";
    public const string law_185_question = "law__law_185_question";
    public const string law_186_answer = "law__law_186_answer";
    public const string law_186_question = "law__law_186_question";
    public const string law_187_answer = "law__law_187_answer";
    public const string law_187_question = "law__law_187_question";
    public const string law_188_answer = "law__law_188_answer";
    public const string law_188_question = "law__law_188_question";
    public const string law_189_answer = "law__law_189_answer";
    public const string law_189_question = "law__law_189_question";
    public const string law_19_answer = "law__law_19_answer";
    public const string law_19_question = "law__law_19_question";
    public const string law_190_answer = "law__law_190_answer";
    public const string law_190_question = "law__law_190_question";
    public const string law_191_answer = "law__law_191_answer";
    public const string law_191_question = "law__law_191_question";
    public const string law_192_answer = "law__law_192_answer";
    public const string law_192_question = "law__law_192_question";
    public const string law_193_answer = "law__law_193_answer";
    public const string law_193_question = "law__law_193_question";
    public const string law_194_answer = "law__law_194_answer";
    public const string law_194_question = "law__law_194_question";
    public const string law_195_answer = "law__law_195_answer";
    /// <summary>
    /// law_195 is the highest number. The next entry is law_2_answer, since the text "2" sorts
    /// after every name that begins with 1.
    /// </summary>
    public const string law_195_question = "law__law_195_question";
    /// <summary>
    /// Single-digit numbers carry no zero padding, so law_2 is "law__law_2_answer", not "law_02".
    /// Each single digit is followed by its two-digit run, here law_20 to law_29.
    /// </summary>
    public const string law_2_answer = "law__law_2_answer";
    public const string law_2_question = "law__law_2_question";
    public const string law_20_answer = "law__law_20_answer";
    public const string law_20_question = "law__law_20_question";
    public const string law_21_answer = "law__law_21_answer";
    public const string law_21_question = "law__law_21_question";
    public const string law_22_answer = "law__law_22_answer";
    public const string law_22_question = "law__law_22_question";
    public const string law_23_answer = "law__law_23_answer";
    public const string law_23_question = "law__law_23_question";
    public const string law_24_answer = "law__law_24_answer";
    public const string law_24_question = "law__law_24_question";
    public const string law_25_answer = "law__law_25_answer";
    public const string law_25_question = "law__law_25_question";
    public const string law_26_answer = "law__law_26_answer";
    public const string law_26_question = "law__law_26_question";
    public const string law_27_answer = "law__law_27_answer";
    public const string law_27_question = "law__law_27_question";
    public const string law_28_answer = "law__law_28_answer";
    public const string law_28_question = "law__law_28_question";
    public const string law_29_answer = "law__law_29_answer";
    public const string law_29_question = "law__law_29_question";
    public const string law_3_answer = "law__law_3_answer";
    public const string law_3_question = "law__law_3_question";
    public const string law_30_answer = "law__law_30_answer";
    public const string law_30_question = "law__law_30_question";
    public const string law_31_answer = "law__law_31_answer";
    public const string law_31_question = "law__law_31_question";
    public const string law_32_answer = "law__law_32_answer";
    public const string law_32_question = "law__law_32_question";
    public const string law_33_answer = "law__law_33_answer";
    public const string law_33_question = "law__law_33_question";
    public const string law_34_answer = "law__law_34_answer";
    public const string law_34_question = "law__law_34_question";
    public const string law_35_answer = "law__law_35_answer";
    public const string law_35_question = "law__law_35_question";
    public const string law_36_answer = "law__law_36_answer";
    public const string law_36_question = "law__law_36_question";
    public const string law_37_answer = "law__law_37_answer";
    public const string law_37_question = "law__law_37_question";
    public const string law_38_answer = "law__law_38_answer";
    public const string law_38_question = "law__law_38_question";
    public const string law_39_answer = "law__law_39_answer";
    public const string law_39_question = "law__law_39_question";
    /// <summary>
    /// Same pattern as law_2: law_4 sits after law_39 and before law_40.
    /// </summary>
    public const string law_4_answer = "law__law_4_answer";
    public const string law_4_question = "law__law_4_question";
    public const string law_40_answer = "law__law_40_answer";
    public const string law_40_question = "law__law_40_question";
    public const string law_41_answer = "law__law_41_answer";
    public const string law_41_question = "law__law_41_question";
    public const string law_42_answer = "law__law_42_answer";
    public const string law_42_question = "law__law_42_question";
    public const string law_43_answer = "law__law_43_answer";
    public const string law_43_question = "law__law_43_question";
    public const string law_44_answer = "law__law_44_answer";
    public const string law_44_question = "law__law_44_question";
    public const string law_45_answer = "law__law_45_answer";
    public const string law_45_question = "law__law_45_question";
    public const string law_46_answer = "law__law_46_answer";
    public const string law_46_question = "law__law_46_question";
    public const string law_47_answer = "law__law_47_answer";
    public const string law_47_question = "law__law_47_question";
    public const string law_48_answer = "law__law_48_answer";
    public const string law_48_question = "law__law_48_question";
    public const string law_49_answer = "law__law_49_answer";
    public const string law_49_question = "law__law_49_question";
    public const string law_5_answer = "law__law_5_answer";
    public const string law_5_question = "law__law_5_question";
    public const string law_50_answer = "law__law_50_answer";
    public const string law_50_question = "law__law_50_question";
    public const string law_51_answer = "law__law_51_answer";
    public const string law_51_question = "law__law_51_question";
    public const string law_52_answer = "law__law_52_answer";
    public const string law_52_question = "law__law_52_question";
    public const string law_53_answer = "law__law_53_answer";
    public const string law_53_question = "law__law_53_question";
    public const string law_54_answer = "law__law_54_answer";
    public const string law_54_question = "law__law_54_question";
    public const string law_55_answer = "law__law_55_answer";
    public const string law_55_question = "law__law_55_question";
    public const string law_56_answer = "law__law_56_answer";
    public const string law_56_question = "law__law_56_question";
    public const string law_57_answer = "law__law_57_answer";
    public const string law_57_question = "law__law_57_question";
    public const string law_58_answer = "law__law_58_answer";
    public const string law_58_question = "law__law_58_question";
    public const string law_59_answer = "law__law_59_answer";
    public const string law_59_question = "law__law_59_question";
    public const string law_6_answer = "law__law_6_answer";
    public const string law_6_question = "law__law_6_question";
    public const string law_60_answer = "law__law_60_answer";
    public const string law_60_question = "law__law_60_question";
    public const string law_61_answer = "law__law_61_answer";
    public const string law_61_question = "law__law_61_question";
    public const string law_62_answer = "law__law_62_answer";
    public const string law_62_question = "law__law_62_question";
    public const string law_63_answer = "law__law_63_answer";
    public const string law_63_question = "law__law_63_question";
    public const string law_64_answer = "law__law_64_answer";
    public const string law_64_question = "law__law_64_question";
    public const string law_65_answer = "law__law_65_answer";
    public const string law_65_question = "law__law_65_question";
    public const string law_66_answer = "law__law_66_answer";
    public const string law_66_question = "law__law_66_question";
    public const string law_67_answer = "law__law_67_answer";
    public const string law_67_question = "law__law_67_question";
    public const string law_68_answer = "law__law_68_answer";
    public const string law_68_question = "law__law_68_question";
    public const string law_69_answer = "law__law_69_answer";
    public const string law_69_question = "law__law_69_question";
    public const string law_7_answer = "law__law_7_answer";
    public const string law_7_question = "law__law_7_question";
    public const string law_70_answer = "law__law_70_answer";
    public const string law_70_question = "law__law_70_question";
    public const string law_71_answer = "law__law_71_answer";
    public const string law_71_question = "law__law_71_question";
    public const string law_72_answer = "law__law_72_answer";
    public const string law_72_question = "law__law_72_question";
    public const string law_73_answer = "law__law_73_answer";
    public const string law_73_question = "law__law_73_question";
    public const string law_74_answer = "law__law_74_answer";
    public const string law_74_question = "law__law_74_question";
    public const string law_75_answer = "law__law_75_answer";
    public const string law_75_question = "law__law_75_question";
    public const string law_76_answer = "law__law_76_answer";
    public const string law_76_question = "law__law_76_question";
    public const string law_77_answer = "law__law_77_answer";
    public const string law_77_question = "law__law_77_question";
    public const string law_78_answer = "law__law_78_answer";
    public const string law_78_question = "law__law_78_question";
    public const string law_79_answer = "law__law_79_answer";
    public const string law_79_question = "law__law_79_question";
    public const string law_8_answer = "law__law_8_answer";
    public const string law_8_question = "law__law_8_question";
    public const string law_80_answer = "law__law_80_answer";
    public const string law_80_question = "law__law_80_question";
    public const string law_81_answer = "law__law_81_answer";
    public const string law_81_question = "law__law_81_question";
    public const string law_82_answer = "law__law_82_answer";
    public const string law_82_question = "law__law_82_question";
    public const string law_83_answer = "law__law_83_answer";
    public const string law_83_question = "law__law_83_question";
    public const string law_84_answer = "law__law_84_answer";
    public const string law_84_question = "law__law_84_question";
    public const string law_85_answer = "law__law_85_answer";
    public const string law_85_question = "law__law_85_question";
    public const string law_86_answer = "law__law_86_answer";
    public const string law_86_question = "law__law_86_question";
    public const string law_87_answer = "law__law_87_answer";
    public const string law_87_question = "law__law_87_question";
    public const string law_88_answer = "law__law_88_answer";
    public const string law_88_question = "law__law_88_question";
    public const string law_89_answer = "law__law_89_answer";
    public const string law_89_question = "law__law_89_question";
    /// <summary>
    /// law_9 follows law_89 and opens the last numbered run, law_90 to law_99.
    /// </summary>
    public const string law_9_answer = "law__law_9_answer";
    public const string law_9_question = "law__law_9_question";
    public const string law_90_answer = "law__law_90_answer";
    public const string law_90_question = "law__law_90_question";
    public const string law_91_answer = "law__law_91_answer";
    public const string law_91_question = "law__law_91_question";
    public const string law_92_answer = "law__law_92_answer";
    public const string law_92_question = "law__law_92_question";
    public const string law_93_answer = "law__law_93_answer";
    public const string law_93_question = "law__law_93_question";
    public const string law_94_answer = "law__law_94_answer";
    public const string law_94_question = "law__law_94_question";
    public const string law_95_answer = "law__law_95_answer";
    public const string law_95_question = "law__law_95_question";
    public const string law_96_answer = "law__law_96_answer";
    public const string law_96_question = "law__law_96_question";
    public const string law_97_answer = "law__law_97_answer";
    public const string law_97_question = "law__law_97_question";
    public const string law_98_answer = "law__law_98_answer";
    public const string law_98_question = "law__law_98_question";
    public const string law_99_answer = "law__law_99_answer";
    public const string law_99_question = "law__law_99_question";
    /// <summary>
    /// The unnumbered entries sort after law_99 because letters come after digits in character
    /// order. They start with "law_" just like the numbered keys, so a match on that text alone
    /// does not tell the two kinds apart.
    /// </summary>
    public const string law_description = "law__law_description";
    public const string law_name = "law__law_name";
    /// <summary>
    /// The final entry of this class. Adding a numbered pair above 195 means placing it by the same
    /// text order, e.g. law_196 after law_195_question.
    /// </summary>
    public const string law_prompt = "law__law_prompt";

}
}
namespace LocKeys {
/// <summary>
/// Keys whose values begin with "login_bonus_ui__", three entries in all.
/// </summary>
public static class Login_bonus_ui {

    /// <summary>
    /// Prefix plus name, e.g. "login_bonus_ui__" plus "collect" gives "login_bonus_ui__collect".
    /// </summary>
    public const string CategoryPrefix = "login_bonus_ui__";

    // Strings
    public const string collect = "login_bonus_ui__collect";
    public const string play_every_day_prompt = "login_bonus_ui__play_every_day_prompt";
    public const string watch_ad = "login_bonus_ui__watch_ad";

}
}
namespace LocKeys {
/// <summary>
/// Keys whose values begin with "login_ui__". Member names mix lower case with underscores and
/// PascalCase. The list is ordered by name with letter case ignored, which is why auth_failed
/// precedes AuthenticateFirebase and Init precedes insufficient_space.
/// </summary>
public static class Login_ui {

    /// <summary>
    /// Prefix for this class. The values keep each member's letter case after it.
    /// </summary>
    public const string CategoryPrefix = "login_ui__";

    // Strings
    public const string auth_failed = "login_ui__auth_failed";
    /// <summary>
    /// The value keeps the PascalCase of the member name, "login_ui__AuthenticateFirebase". A
    /// case-sensitive lookup needs the same capitals.
    /// </summary>
    public const string AuthenticateFirebase = "login_ui__AuthenticateFirebase";
    public const string Completed = "login_ui__Completed";
    public const string Failed = "login_ui__Failed";
    /// <summary>
    /// The PascalCase names here read like step names in a sequence, but the class defines only
    /// keys and imposes no order or state between them.
    /// </summary>
    public const string GetStaticDataVersion = "login_ui__GetStaticDataVersion";
    public const string Init = "login_ui__Init";
    public const string insufficient_space = "login_ui__insufficient_space";
    public const string launching_game = "login_ui__launching_game";
    /// <summary>
    /// Four numbered entries, 1 to 4, with single-digit suffixes and no padding. This differs from
    /// How_to_play_ui, which pads to two digits. Any choice among them is made outside this class.
    /// </summary>
    public const string random_loading_1 = "login_ui__random_loading_1";
    public const string random_loading_2 = "login_ui__random_loading_2";
    public const string random_loading_3 = "login_ui__random_loading_3";
    public const string random_loading_4 = "login_ui__random_loading_4";
    public const string ReadyToEnterGame = "login_ui__ReadyToEnterGame";
    public const string SyncingStaticData = "login_ui__SyncingStaticData";
    /// <summary>
    /// Sorts after SyncingStaticData because, with case ignored, "syncing" comes before
    /// "syncjoined": i comes before j.
    /// </summary>
    public const string SyncJoinedGameInstance = "login_ui__SyncJoinedGameInstance";
    public const string SyncPlayerState = "login_ui__SyncPlayerState";
    public const string WaitForCallback = "login_ui__WaitForCallback";

}
}
namespace LocKeys {
/// <summary>
/// Unlike every other class in this namespace, the values here are the member names alone, without
/// CategoryPrefix.
/// </summary>
public static class Misc {

    /// <summary>
    /// This prefix does not appear in any value below. For example, Misc.ok has the value "ok", not
    /// "misc__ok", so prefix plus member name does not give this class's keys.
    /// </summary>
    public const string CategoryPrefix = "misc__";

    // Strings
    public const string ask_norsavan = "ask_norsavan";
    public const string copywrite_text = "copywrite_text";
    /// <summary>
    /// The value is the bare word, distinct from Host_game_ui.add_norsavan,
    /// In_play_ui.norsavan_answer and ask_norsavan above, which are all separate keys.
    /// </summary>
    public const string norsavan = "norsavan";
    /// <summary>
    /// The value is "general_error" with no category part. It is a different key from the error
    /// entries in the prefixed classes, such as In_play_ui.generic_answer_error.
    /// </summary>
    public const string general_error = "general_error";
    public const string solnolix = "solnolix";
    /// <summary>
    /// The entries from here on are short bare words. Without a prefix, the value is exactly the
    /// member name, e.g. "no".
    /// </summary>
    public const string no = "no";
    public const string off = "off";
    /// <summary>
    /// Unrelated by value to In_play_ui.okay. This one is "ok", the other "in_play_ui__okay".
    /// </summary>
    public const string ok = "ok";
    /// <summary>
    /// on and off are separate keys; nothing here links them as a pair.
    /// </summary>
    public const string on = "on";
    /// <summary>
    /// Bare value "play". Home_ui.play_button is a different key, "home_ui__play_button".
    /// </summary>
    public const string play = "play";
    /// <summary>
    /// Last entry. A new key added here must follow this class's own rule, the member name as the
    /// value with no prefix, to match the entries beside it.
    /// </summary>
    public const string yes = "yes";

}
}
