/*
 * Groups string keys for one category. Each constant's value is CategoryPrefix followed by its own
 * member name.
 */
namespace LocKeys
{
    public static class Change_deck_ui
    {
        /// <summary>
        /// Being const, these values are copied into compiled callers, so changing one needs every
        /// referencing assembly rebuilt.
        /// </summary>
        public const string CategoryPrefix = "change_deck_ui__";
        public const string change_deck = "change_deck_ui__change_deck";
        public const string current_deck = "change_deck_ui__current_deck";
        public const string norsavan_not_available = "change_deck_ui__norsavan_not_available";
        public const string host_reminder = "change_deck_ui__host_reminder";
        public const string shake_things_up = "change_deck_ui__shake_things_up";
        public const string with_new_deck = "change_deck_ui__with_new_deck";
    }
}
