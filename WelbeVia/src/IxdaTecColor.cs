using System.Windows.Media;

namespace WelbeVia
{
    /// <summary>
    /// The program's own colours.
    /// </summary>
    public static class IxdaTecColor
    {
        /// <summary>
        /// The filled star of an image's important level.
        /// </summary>
        public static readonly Color Yellow = Color.FromRgb(255, 255, 0);
    }
}
