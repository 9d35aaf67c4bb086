/*
 * Gathers a second category of key strings as compile-time constants, following the same rule as
 * the popup keys: each value is CategoryPrefix plus the member name, as in "profile_ui__cancel".
 */
namespace LocKeys {
  public static class Profile_ui{
    /// <summary>
    /// Keeps this category's values apart from the popup ones: a member named like one in Popup_ui
    /// still yields a different string, e.g. submit here would be "profile_ui__submit".
    /// </summary>
    public const string CategoryPrefix = "profile_ui__";
    public const string cancel = "profile_ui__cancel";
    public const string coin_count = "profile_ui__coin_count";
    public const string connect_fb = "profile_ui__connect_fb";
    public const string delete = "profile_ui__delete";
    public const string enter_name = "profile_ui__enter_name";
    public const string enter_name_body = "profile_ui__enter_name_body";
    public const string fb_linked = "profile_ui__fb_linked";
    public const string invalid_name_error = "profile_ui__invalid_name_error";
    public const string my_stats = "profile_ui__my_stats";
    public const string name_too_long_error = "profile_ui__name_too_long_error";
    public const string next = "profile_ui__next";
    public const string profile_title = "profile_ui__profile_title";
    public const string show_face = "profile_ui__show_face";
    public const string tap_image_to_edit = "profile_ui__tap_image_to_edit";
    public const string unlink_fb = "profile_ui__unlink_fb";
    public const string update_profile = "profile_ui__update_profile";
    public const string your_psych_face = "profile_ui__your_psych_face";
  }
}
