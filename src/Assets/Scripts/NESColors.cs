/*
 * Holds a fixed palette of Color32 values for the game's sprites and effects, and every one is
 * fully opaque through the shared alpha constant. Most hues come in four numbered shades whose
 * channels rise from 1 to 4, so a higher number gives a lighter tint. The Xtra group at the end
 * adds a few named colours outside that scheme.
 */
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// All members are static and the class cannot be instantiated. The colour fields are not
    /// readonly, so an assignment anywhere changes the value every later reader gets.
    /// </summary>
    public static class NESColors
    {
        /// <summary>
        /// Grey1, Grey2, Grey3 and White form a four-step grey ramp of 124, 188, 216 and 252 on
        /// every channel.
        /// </summary>
        public static Color32 Grey1 = new Color32(124, 124, 124, a);
        public static Color32 Grey2 = new Color32(188, 188, 188, a);
        public static Color32 Grey3 = new Color32(216, 216, 216, a);
        public static Color32 White = new Color32(252, 252, 252, a);
        public static Color32 Blue1 = new Color32(0, 0, 252, a);
        public static Color32 Blue2 = new Color32(0, 120, 248, a);
        public static Color32 Blue3 = new Color32(60, 188, 252, a);
        public static Color32 Blue4 = new Color32(164, 228, 252, a);
        public static Color32 BlueM1 = new Color32(0, 0, 188, a);
        public static Color32 BlueM2 = new Color32(0, 88, 248, a);
        public static Color32 BlueM3 = new Color32(104, 136, 252, a);
        public static Color32 BlueM4 = new Color32(184, 184, 248, a);
        public static Color32 Violet1 = new Color32(60, 40, 188, a);
        public static Color32 Violet2 = new Color32(104, 68, 252, a);
        public static Color32 Violet3 = new Color32(152, 120, 248, a);
        public static Color32 Violet4 = new Color32(216, 184, 248, a);
        public static Color32 Purple1 = new Color32(148, 0, 132, a);
        public static Color32 Purple2 = new Color32(216, 0, 204, a);
        public static Color32 Purple3 = new Color32(248, 120, 248, a);
        public static Color32 Purple4 = new Color32(248, 184, 248, a);
        public static Color32 Red1 = new Color32(168, 0, 32, a);
        public static Color32 Red2 = new Color32(228, 0, 88, a);
        public static Color32 Red3 = new Color32(248, 88, 152, a);
        public static Color32 Red4 = new Color32(248, 164, 192, a);
        public static Color32 Orange1 = new Color32(168, 16, 0, a);
        public static Color32 Orange2 = new Color32(248, 56, 0, a);
        public static Color32 Orange3 = new Color32(248, 120, 88, a);
        public static Color32 Orange4 = new Color32(240, 208, 176, a);
        public static Color32 DarkOrange1 = new Color32(136, 20, 0, a);
        public static Color32 DarkOrange2 = new Color32(228, 92, 16, a);
        public static Color32 DarkOrange3 = new Color32(252, 160, 68, a);
        public static Color32 DarkOrange4 = new Color32(252, 224, 168, a);
        public static Color32 BrownYellow1 = new Color32(80, 48, 0, a);
        public static Color32 BrownYellow2 = new Color32(172, 124, 0, a);
        public static Color32 BrownYellow3 = new Color32(248, 184, 0, a);
        public static Color32 BrownYellow4 = new Color32(248, 216, 120, a);
        public static Color32 GreenYellow1 = new Color32(0, 120, 0, a);
        public static Color32 GreenYellow2 = new Color32(0, 184, 0, a);
        public static Color32 GreenYellow3 = new Color32(184, 248, 24, a);
        public static Color32 GreenYellow4 = new Color32(216, 248, 120, a);
        public static Color32 Green1 = new Color32(0, 104, 0, a);
        public static Color32 Green2 = new Color32(0, 168, 0, a);
        public static Color32 Green3 = new Color32(88, 216, 84, a);
        public static Color32 Green4 = new Color32(184, 248, 184, a);
        public static Color32 GreenDark1 = new Color32(0, 88, 0, a);
        public static Color32 GreenDark2 = new Color32(0, 168, 88, a);
        public static Color32 GreenDark3 = new Color32(88, 248, 152, a);
        public static Color32 GreenDark4 = new Color32(184, 248, 216, a);
        public static Color32 Teal1 = new Color32(0, 64, 88, a);
        public static Color32 Teal2 = new Color32(0, 136, 136, a);
        public static Color32 Teal3 = new Color32(1, 232, 216, a);
        public static Color32 Teal4 = new Color32(1, 252, 252, a);
        public static Color32 Black = new Color32(0, 0, 0, a);
        /// <summary>
        /// Grey4 to Grey6 do not continue the ramp above. They are near-black greys at 8, 17 and 35
        /// per channel, so here a higher number does not mean lighter than Grey3.
        /// </summary>
        public static Color32 Grey4 = new Color32(8, 8, 8, a);
        public static Color32 Grey5 = new Color32(17, 17, 17, a);
        public static Color32 Grey6 = new Color32(35, 35, 35, a);

        // EXTRA COLORS:

        public static Color32 XtraMidnightBlue = new Color32(34, 18, 59, a);

        /// <summary>
        /// Colours prefixed Xtra are single entries with no shade series, and they use the same
        /// opaque alpha.
        /// </summary>
        public static Color32 XtraDarkScarlet = new Color32(54, 9, 0, a);

        public static Color32 XtraCinnamon = new Color32(130, 78, 0, a);

        public static Color32 XtraDarkKhaki = new Color32(158, 158, 92, a);
        
        /// <summary>
        /// Alpha used by every colour above. As a const it is a compile-time value, so the
        /// initializers can use it even though it is declared after them. A plain static field here
        /// would still be 0 when those initializers ran, and every colour would be transparent.
        /// </summary>
        public const byte a = 255;
    }
}
