/*
 * Defines fixed, read-only colors from RGB values or named colors, created once when the static
 * class is first used.
 */
using System.Drawing;

namespace MiveTra.DigitalFactory.FileWatcher.UI.Forms
{
    public static class GlobalColor
    {
        public static readonly Color LightBluePrimary = Color.FromArgb(0, 160, 220);
        public static readonly Color GrayNotPrimary = Color.FromArgb(218, 217, 211);
        public static readonly Color DarkBluePrimary = Color.FromArgb(0, 25, 65);

        public static readonly Color GrayHover = Color.FromArgb(196, 195, 189);

        public static readonly Color GrayClick = Color.LightGray;

        /// <summary>
        /// Same RGB values as LightBluePrimary, but a separate field, so either can be changed
        /// alone.
        /// </summary>
        public static readonly Color LightBlueFontBorder = Color.FromArgb(0, 160, 220);
    }
}
