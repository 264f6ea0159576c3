/*
 * Exposes a fixed palette of solid-color brushes as static properties, one per named color, each
 * built by passing an SKnownColor member to the SSolidColorBrush constructor. The getters are
 * expression-bodied, so the new expression runs on every read and no brush is kept in a field;
 * code that wants to reuse one brush must hold on to the returned object itself. Two names, Cyan
 * and Magenta, pass another name's enum member instead of their own, so they share a color source
 * with Aqua and Fuchsia. The class holds no state and cannot be instantiated from outside.
 */
namespace SimpleFramework.Media
{
    /// <summary>
    /// Sealed and given only a private constructor, so outside code can neither create nor derive
    /// from it; it serves purely as a holder for the static properties.
    /// </summary>
    public sealed class SBrushes
    {
        /// <summary>
        /// This empty private constructor replaces the public parameterless one the compiler would
        /// otherwise add; nothing in the class calls it.
        /// </summary>
        private SBrushes()
        {
        }

        /// <summary>
        /// Properties are listed in alphabetical order by name, which makes a missing or doubled
        /// entry easy to spot; each read builds a new brush, so two reads of AliceBlue give two
        /// separately constructed objects.
        /// </summary>
        public static SSolidColorBrush AliceBlue => new SSolidColorBrush(SKnownColor.AliceBlue);
        public static SSolidColorBrush AntiqueWhite => new SSolidColorBrush(SKnownColor.AntiqueWhite);
        /// <summary>
        /// Cyan below also passes Aqua's enum member; changing the member used here does not change
        /// Cyan, so the two names would then stop matching.
        /// </summary>
        public static SSolidColorBrush Aqua => new SSolidColorBrush(SKnownColor.Aqua);
        public static SSolidColorBrush Aquamarine => new SSolidColorBrush(SKnownColor.Aquamarine);
        public static SSolidColorBrush Azure => new SSolidColorBrush(SKnownColor.Azure);
        public static SSolidColorBrush Beige => new SSolidColorBrush(SKnownColor.Beige);
        public static SSolidColorBrush Bisque => new SSolidColorBrush(SKnownColor.Bisque);
        /// <summary>
        /// Black, like nearly every name here, passes its own enum member; nothing in this class
        /// adjusts, blends or checks the color, so the brush is built from exactly the SKnownColor
        /// value named in the call.
        /// </summary>
        public static SSolidColorBrush Black => new SSolidColorBrush(SKnownColor.Black);
        public static SSolidColorBrush BlanchedAlmond => new SSolidColorBrush(SKnownColor.BlanchedAlmond);
        public static SSolidColorBrush Blue => new SSolidColorBrush(SKnownColor.Blue);
        public static SSolidColorBrush BlueViolet => new SSolidColorBrush(SKnownColor.BlueViolet);
        public static SSolidColorBrush Brown => new SSolidColorBrush(SKnownColor.Brown);
        public static SSolidColorBrush BurlyWood => new SSolidColorBrush(SKnownColor.BurlyWood);
        public static SSolidColorBrush CadetBlue => new SSolidColorBrush(SKnownColor.CadetBlue);
        public static SSolidColorBrush Chartreuse => new SSolidColorBrush(SKnownColor.Chartreuse);
        public static SSolidColorBrush Chocolate => new SSolidColorBrush(SKnownColor.Chocolate);
        public static SSolidColorBrush Coral => new SSolidColorBrush(SKnownColor.Coral);
        public static SSolidColorBrush CornflowerBlue => new SSolidColorBrush(SKnownColor.CornflowerBlue);
        public static SSolidColorBrush Cornsilk => new SSolidColorBrush(SKnownColor.Cornsilk);
        public static SSolidColorBrush Crimson => new SSolidColorBrush(SKnownColor.Crimson);
        /// <summary>
        /// Cyan has no member of its own in the call: it passes SKnownColor.Aqua, so a Cyan brush
        /// and an Aqua brush are built from the identical enum value.
        /// </summary>
        public static SSolidColorBrush Cyan => new SSolidColorBrush(SKnownColor.Aqua);
        public static SSolidColorBrush DarkBlue => new SSolidColorBrush(SKnownColor.DarkBlue);
        public static SSolidColorBrush DarkCyan => new SSolidColorBrush(SKnownColor.DarkCyan);
        public static SSolidColorBrush DarkGoldenrod => new SSolidColorBrush(SKnownColor.DarkGoldenrod);
        /// <summary>
        /// The gray names (DarkGray, DimGray, Gray, LightGray, SlateGray and the rest) each pass a
        /// distinct enum member, unlike Cyan and Magenta; how light or dark each one is comes only
        /// from SKnownColor, not from anything here.
        /// </summary>
        public static SSolidColorBrush DarkGray => new SSolidColorBrush(SKnownColor.DarkGray);
        public static SSolidColorBrush DarkGreen => new SSolidColorBrush(SKnownColor.DarkGreen);
        public static SSolidColorBrush DarkKhaki => new SSolidColorBrush(SKnownColor.DarkKhaki);
        public static SSolidColorBrush DarkMagenta => new SSolidColorBrush(SKnownColor.DarkMagenta);
        public static SSolidColorBrush DarkOliveGreen => new SSolidColorBrush(SKnownColor.DarkOliveGreen);
        public static SSolidColorBrush DarkOrange => new SSolidColorBrush(SKnownColor.DarkOrange);
        public static SSolidColorBrush DarkOrchid => new SSolidColorBrush(SKnownColor.DarkOrchid);
        public static SSolidColorBrush DarkRed => new SSolidColorBrush(SKnownColor.DarkRed);
        public static SSolidColorBrush DarkSalmon => new SSolidColorBrush(SKnownColor.DarkSalmon);
        public static SSolidColorBrush DarkSeaGreen => new SSolidColorBrush(SKnownColor.DarkSeaGreen);
        public static SSolidColorBrush DarkSlateBlue => new SSolidColorBrush(SKnownColor.DarkSlateBlue);
        public static SSolidColorBrush DarkSlateGray => new SSolidColorBrush(SKnownColor.DarkSlateGray);
        public static SSolidColorBrush DarkTurquoise => new SSolidColorBrush(SKnownColor.DarkTurquoise);
        public static SSolidColorBrush DarkViolet => new SSolidColorBrush(SKnownColor.DarkViolet);
        public static SSolidColorBrush DeepPink => new SSolidColorBrush(SKnownColor.DeepPink);
        public static SSolidColorBrush DeepSkyBlue => new SSolidColorBrush(SKnownColor.DeepSkyBlue);
        public static SSolidColorBrush DimGray => new SSolidColorBrush(SKnownColor.DimGray);
        public static SSolidColorBrush DodgerBlue => new SSolidColorBrush(SKnownColor.DodgerBlue);
        public static SSolidColorBrush Firebrick => new SSolidColorBrush(SKnownColor.Firebrick);
        public static SSolidColorBrush FloralWhite => new SSolidColorBrush(SKnownColor.FloralWhite);
        public static SSolidColorBrush ForestGreen => new SSolidColorBrush(SKnownColor.ForestGreen);
        /// <summary>
        /// Fuchsia's member is reused by Magenta further down, the second of the two shared sources
        /// in this list.
        /// </summary>
        public static SSolidColorBrush Fuchsia => new SSolidColorBrush(SKnownColor.Fuchsia);
        public static SSolidColorBrush Gainsboro => new SSolidColorBrush(SKnownColor.Gainsboro);
        public static SSolidColorBrush GhostWhite => new SSolidColorBrush(SKnownColor.GhostWhite);
        public static SSolidColorBrush Gold => new SSolidColorBrush(SKnownColor.Gold);
        public static SSolidColorBrush Goldenrod => new SSolidColorBrush(SKnownColor.Goldenrod);
        public static SSolidColorBrush Gray => new SSolidColorBrush(SKnownColor.Gray);
        /// <summary>
        /// Green and Lime pass separate enum members; no property links them the way Cyan is linked
        /// to Aqua.
        /// </summary>
        public static SSolidColorBrush Green => new SSolidColorBrush(SKnownColor.Green);
        public static SSolidColorBrush GreenYellow => new SSolidColorBrush(SKnownColor.GreenYellow);
        public static SSolidColorBrush Honeydew => new SSolidColorBrush(SKnownColor.Honeydew);
        public static SSolidColorBrush HotPink => new SSolidColorBrush(SKnownColor.HotPink);
        public static SSolidColorBrush IndianRed => new SSolidColorBrush(SKnownColor.IndianRed);
        public static SSolidColorBrush Indigo => new SSolidColorBrush(SKnownColor.Indigo);
        public static SSolidColorBrush Ivory => new SSolidColorBrush(SKnownColor.Ivory);
        public static SSolidColorBrush Khaki => new SSolidColorBrush(SKnownColor.Khaki);
        public static SSolidColorBrush Lavender => new SSolidColorBrush(SKnownColor.Lavender);
        public static SSolidColorBrush LavenderBlush => new SSolidColorBrush(SKnownColor.LavenderBlush);
        public static SSolidColorBrush LawnGreen => new SSolidColorBrush(SKnownColor.LawnGreen);
        public static SSolidColorBrush LemonChiffon => new SSolidColorBrush(SKnownColor.LemonChiffon);
        public static SSolidColorBrush LightBlue => new SSolidColorBrush(SKnownColor.LightBlue);
        public static SSolidColorBrush LightCoral => new SSolidColorBrush(SKnownColor.LightCoral);
        public static SSolidColorBrush LightCyan => new SSolidColorBrush(SKnownColor.LightCyan);
        public static SSolidColorBrush LightGoldenrodYellow => new SSolidColorBrush(SKnownColor.LightGoldenrodYellow);
        public static SSolidColorBrush LightGray => new SSolidColorBrush(SKnownColor.LightGray);
        public static SSolidColorBrush LightGreen => new SSolidColorBrush(SKnownColor.LightGreen);
        public static SSolidColorBrush LightPink => new SSolidColorBrush(SKnownColor.LightPink);
        public static SSolidColorBrush LightSalmon => new SSolidColorBrush(SKnownColor.LightSalmon);
        public static SSolidColorBrush LightSeaGreen => new SSolidColorBrush(SKnownColor.LightSeaGreen);
        public static SSolidColorBrush LightSkyBlue => new SSolidColorBrush(SKnownColor.LightSkyBlue);
        public static SSolidColorBrush LightSlateGray => new SSolidColorBrush(SKnownColor.LightSlateGray);
        public static SSolidColorBrush LightSteelBlue => new SSolidColorBrush(SKnownColor.LightSteelBlue);
        public static SSolidColorBrush LightYellow => new SSolidColorBrush(SKnownColor.LightYellow);
        public static SSolidColorBrush Lime => new SSolidColorBrush(SKnownColor.Lime);
        public static SSolidColorBrush LimeGreen => new SSolidColorBrush(SKnownColor.LimeGreen);
        public static SSolidColorBrush Linen => new SSolidColorBrush(SKnownColor.Linen);
        /// <summary>
        /// Magenta passes SKnownColor.Fuchsia rather than a Magenta member, so it shares Fuchsia's
        /// color source; asking for either name yields brushes built from the same value.
        /// </summary>
        public static SSolidColorBrush Magenta => new SSolidColorBrush(SKnownColor.Fuchsia);
        public static SSolidColorBrush Maroon => new SSolidColorBrush(SKnownColor.Maroon);
        public static SSolidColorBrush MediumAquamarine => new SSolidColorBrush(SKnownColor.MediumAquamarine);
        public static SSolidColorBrush MediumBlue => new SSolidColorBrush(SKnownColor.MediumBlue);
        public static SSolidColorBrush MediumOrchid => new SSolidColorBrush(SKnownColor.MediumOrchid);
        public static SSolidColorBrush MediumPurple => new SSolidColorBrush(SKnownColor.MediumPurple);
        public static SSolidColorBrush MediumSeaGreen => new SSolidColorBrush(SKnownColor.MediumSeaGreen);
        public static SSolidColorBrush MediumSlateBlue => new SSolidColorBrush(SKnownColor.MediumSlateBlue);
        public static SSolidColorBrush MediumSpringGreen => new SSolidColorBrush(SKnownColor.MediumSpringGreen);
        public static SSolidColorBrush MediumTurquoise => new SSolidColorBrush(SKnownColor.MediumTurquoise);
        public static SSolidColorBrush MediumVioletRed => new SSolidColorBrush(SKnownColor.MediumVioletRed);
        public static SSolidColorBrush MidnightBlue => new SSolidColorBrush(SKnownColor.MidnightBlue);
        public static SSolidColorBrush MintCream => new SSolidColorBrush(SKnownColor.MintCream);
        public static SSolidColorBrush MistyRose => new SSolidColorBrush(SKnownColor.MistyRose);
        public static SSolidColorBrush Moccasin => new SSolidColorBrush(SKnownColor.Moccasin);
        public static SSolidColorBrush NavajoWhite => new SSolidColorBrush(SKnownColor.NavajoWhite);
        public static SSolidColorBrush Navy => new SSolidColorBrush(SKnownColor.Navy);
        public static SSolidColorBrush OldLace => new SSolidColorBrush(SKnownColor.OldLace);
        public static SSolidColorBrush Olive => new SSolidColorBrush(SKnownColor.Olive);
        public static SSolidColorBrush OliveDrab => new SSolidColorBrush(SKnownColor.OliveDrab);
        public static SSolidColorBrush Orange => new SSolidColorBrush(SKnownColor.Orange);
        public static SSolidColorBrush OrangeRed => new SSolidColorBrush(SKnownColor.OrangeRed);
        public static SSolidColorBrush Orchid => new SSolidColorBrush(SKnownColor.Orchid);
        public static SSolidColorBrush PaleGoldenrod => new SSolidColorBrush(SKnownColor.PaleGoldenrod);
        public static SSolidColorBrush PaleGreen => new SSolidColorBrush(SKnownColor.PaleGreen);
        public static SSolidColorBrush PaleTurquoise => new SSolidColorBrush(SKnownColor.PaleTurquoise);
        public static SSolidColorBrush PaleVioletRed => new SSolidColorBrush(SKnownColor.PaleVioletRed);
        public static SSolidColorBrush PapayaWhip => new SSolidColorBrush(SKnownColor.PapayaWhip);
        public static SSolidColorBrush PeachPuff => new SSolidColorBrush(SKnownColor.PeachPuff);
        public static SSolidColorBrush Peru => new SSolidColorBrush(SKnownColor.Peru);
        public static SSolidColorBrush Pink => new SSolidColorBrush(SKnownColor.Pink);
        public static SSolidColorBrush Plum => new SSolidColorBrush(SKnownColor.Plum);
        public static SSolidColorBrush PowderBlue => new SSolidColorBrush(SKnownColor.PowderBlue);
        public static SSolidColorBrush Purple => new SSolidColorBrush(SKnownColor.Purple);
        /// <summary>
        /// Because every getter constructs a brush, reading a property such as Red inside a loop
        /// that draws many shapes creates one brush per iteration; reading it once into a local
        /// before the loop gives a single brush.
        /// </summary>
        public static SSolidColorBrush Red => new SSolidColorBrush(SKnownColor.Red);
        public static SSolidColorBrush RosyBrown => new SSolidColorBrush(SKnownColor.RosyBrown);
        public static SSolidColorBrush RoyalBlue => new SSolidColorBrush(SKnownColor.RoyalBlue);
        public static SSolidColorBrush SaddleBrown => new SSolidColorBrush(SKnownColor.SaddleBrown);
        public static SSolidColorBrush Salmon => new SSolidColorBrush(SKnownColor.Salmon);
        public static SSolidColorBrush SandyBrown => new SSolidColorBrush(SKnownColor.SandyBrown);
        public static SSolidColorBrush SeaGreen => new SSolidColorBrush(SKnownColor.SeaGreen);
        public static SSolidColorBrush SeaShell => new SSolidColorBrush(SKnownColor.SeaShell);
        public static SSolidColorBrush Sienna => new SSolidColorBrush(SKnownColor.Sienna);
        public static SSolidColorBrush Silver => new SSolidColorBrush(SKnownColor.Silver);
        public static SSolidColorBrush SkyBlue => new SSolidColorBrush(SKnownColor.SkyBlue);
        public static SSolidColorBrush SlateBlue => new SSolidColorBrush(SKnownColor.SlateBlue);
        public static SSolidColorBrush SlateGray => new SSolidColorBrush(SKnownColor.SlateGray);
        public static SSolidColorBrush Snow => new SSolidColorBrush(SKnownColor.Snow);
        public static SSolidColorBrush SpringGreen => new SSolidColorBrush(SKnownColor.SpringGreen);
        public static SSolidColorBrush SteelBlue => new SSolidColorBrush(SKnownColor.SteelBlue);
        public static SSolidColorBrush Tan => new SSolidColorBrush(SKnownColor.Tan);
        public static SSolidColorBrush Teal => new SSolidColorBrush(SKnownColor.Teal);
        public static SSolidColorBrush Thistle => new SSolidColorBrush(SKnownColor.Thistle);
        public static SSolidColorBrush Tomato => new SSolidColorBrush(SKnownColor.Tomato);
        /// <summary>
        /// Transparent is built exactly like the opaque names; any difference in alpha comes only
        /// from the SKnownColor value passed in, since this class sets no opacity of its own.
        /// </summary>
        public static SSolidColorBrush Transparent => new SSolidColorBrush(SKnownColor.Transparent);
        public static SSolidColorBrush Turquoise => new SSolidColorBrush(SKnownColor.Turquoise);
        public static SSolidColorBrush Violet => new SSolidColorBrush(SKnownColor.Violet);
        public static SSolidColorBrush Wheat => new SSolidColorBrush(SKnownColor.Wheat);
        public static SSolidColorBrush White => new SSolidColorBrush(SKnownColor.White);
        public static SSolidColorBrush WhiteSmoke => new SSolidColorBrush(SKnownColor.WhiteSmoke);
        public static SSolidColorBrush Yellow => new SSolidColorBrush(SKnownColor.Yellow);
        /// <summary>
        /// When adding a color, keep the property name, the SKnownColor member passed and the
        /// alphabetical position consistent; the compiler only checks that the member exists, so
        /// passing the wrong member still compiles.
        /// </summary>
        public static SSolidColorBrush YellowGreen => new SSolidColorBrush(SKnownColor.YellowGreen);
    }
}
