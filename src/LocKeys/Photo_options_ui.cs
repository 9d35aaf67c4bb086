/*
 * Holds this category's single key, which is the prefix plus the member's name.
 */
namespace LocKeys
{
    public static class Photo_options_ui
    {
        public const string CategoryPrefix = "photo_options_ui__";
        public const string from_camera = "photo_options_ui__from_camera";
    }
}
