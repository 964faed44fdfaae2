/*
 * Named palette of UI colours: character tier colours with light variants, camp colours, red and
 * blue shades, and numbered brown, safe, gray and anise scales. Each property builds its Color
 * from hexadecimal byte values divided by 255f, and every entry has alpha 1.
 */
using UnityEngine;

/// <summary>
/// Holds only static properties and no instance data; it serves as a container for palette values.
/// </summary>
public struct UIColor
{
    /// <summary>
    /// Dividing by 255f forces float division, mapping a byte to 0..1 (0xFF gives 1.0, 0x00 gives
    /// 0); dividing by the int 255 would truncate every channel below 0xFF to 0. Each access builds
    /// a new Color, and since Color is a struct, a caller that edits its copy leaves the palette
    /// unchanged.
    /// </summary>
    public static Color CharStory => new Color(0xE7 / 255f, 0x4C / 255f, 0x0F / 255f, 1);
    public static Color CharStoryLight => new Color(0xFC / 255f, 0xC5 / 255f, 0x93 / 255f, 1);

    public static Color CharUnique => new Color(0xCC / 255f, 0x33 / 255f, 0xFF / 255f, 1);
    public static Color CharUniqueLight => new Color(0xF0 / 255f, 0x8C / 255f, 0xFF / 255f, 1);

    public static Color CharRare => new Color(0x00 / 255f, 0xA1 / 255f, 0xCF / 255f, 1);
    public static Color CharRareLight => new Color(0x66 / 255f, 0xDE / 255f, 0xFF / 255f, 1);

    public static Color CharNormal => new Color(0x9B / 255f, 0x9D / 255f, 0x9E / 255f, 1);
    /// <summary>
    /// The normal tier pairs with a White variant rather than a Light one.
    /// </summary>
    public static Color CharNormalWhite => new Color(0xD8 / 255f, 0xDF / 255f, 0xE5 / 255f, 1);

    public static Color CampSeaside => new Color(0x4E / 255f, 0x81 / 255f, 0xF7 / 255f, 1);
    public static Color CampMountain => new Color(0x08 / 255f, 0x9C / 255f, 0x5C / 255f, 1);
    public static Color CampSeasideLight => new Color(0x91 / 255f, 0xBD / 255f, 0xFF / 255f, 1);
    public static Color CampMountainLight => new Color(0x48 / 255f, 0xD9 / 255f, 0x9A / 255f, 1);

    public static Color LightRed => new Color(0xFF / 255f, 0x9B / 255f, 0xC8 / 255f, 1);
    public static Color Red => new Color(0xF1 / 255f, 0x3F / 255f, 0x8F / 255f, 1);
    public static Color DarkRed => new Color(0xDA / 255f, 0x2B / 255f, 0x7A / 255f, 1);

    public static Color LightBlue => new Color(0x45 / 255f, 0xFF / 255f, 0xF3 / 255f, 1);
    public static Color Blue => new Color(0x00 / 255f, 0x9C / 255f, 0xCC / 255f, 1);
    public static Color DarkBlue => new Color(0x00 / 255f, 0x68 / 255f, 0x91 / 255f, 1);

    public static Color DarkBrown => new Color(0x1A / 255f, 0x13 / 255f, 0x10 / 255f, 1);
    public static Color Brown => new Color(0x3D / 255f, 0x2D / 255f, 0x22 / 255f, 1);
    /// <summary>
    /// Besides DarkBrown, Brown and LightBrown, browns also form a numbered 100 to 600 scale.
    /// </summary>
    public static Color Brown100 => new Color(0xF7 / 255f, 0xE7 / 255f, 0xAD / 255f, 1);
    public static Color Brown200 => new Color(0xDE / 255f, 0xCE / 255f, 0x97 / 255f, 1);
    public static Color Brown300 => new Color(0xC7 / 255f, 0xAF / 255f, 0x7F / 255f, 1);
    public static Color Brown400 => new Color(0xA6 / 255f, 0x83 / 255f, 0x5B / 255f, 1);
    public static Color Brown500 => new Color(0x82 / 255f, 0x57 / 255f, 0x31 / 255f, 1);
    public static Color Brown600 => new Color(0x61 / 255f, 0x3C / 255f, 0x22 / 255f, 1);
    public static Color LightBrown => new Color(0x80 / 255f, 0x58 / 255f, 0x39 / 255f, 1);

    public static Color SecondaryDark => new Color(0xCC / 255f, 0x6A / 255f, 0x20 / 255f, 1);
    public static Color SecondaryLight => new Color(0xFF / 255f, 0x94 / 255f, 0x3D / 255f, 1);

    public static Color Safe300 => new Color(0xA1 / 255f, 0xF5 / 255f, 0x42 / 255f, 1);
    public static Color Safe400 => new Color(0x7C / 255f, 0xE0 / 255f, 0x09 / 255f, 1);
    public static Color Safe500 => new Color(0x63 / 255f, 0xBA / 255f, 0x00 / 255f, 1);
    public static Color Safe600 => new Color(0x4E / 255f, 0x91 / 255f, 0x00 / 255f, 1);
    public static Color Yellow => new Color(0xFF / 255f, 0xD9 / 255f, 0x36 / 255f, 1);
    public static Color Empty => new Color(0xD9 / 255f, 0xCD / 255f, 0xA4 / 255f, 1);

    /// <summary>
    /// This White differs from Color.white: only its red channel is 0xFF.
    /// </summary>
    public static Color White => new Color(0xFF / 255f, 0xFB / 255f, 0xDB / 255f, 1);
    public static Color Gray100 => new Color(0xE3 / 255f, 0xDD / 255f, 0xB6 / 255f, 1);
    public static Color Gray200 => new Color(0xCF / 255f, 0xC8 / 255f, 0xA1 / 255f, 1);
    public static Color Gray300 => new Color(0xBA / 255f, 0xB0 / 255f, 0x85 / 255f, 1);
    public static Color Gray400 => new Color(0xA5 / 255f, 0x97 / 255f, 0x71 / 255f, 1);
    public static Color Gray500 => new Color(0x8F / 255f, 0x7D / 255f, 0x5E / 255f, 1);
    public static Color Gray600 => new Color(0x79 / 255f, 0x64 / 255f, 0x4B / 255f, 1);
    public static Color Gray700 => new Color(0x63 / 255f, 0x4C / 255f, 0x39 / 255f, 1);
    public static Color Gray800 => new Color(0x4C / 255f, 0x35 / 255f, 0x27 / 255f, 1);
    public static Color Gray900 => new Color(0x36 / 255f, 0x29 / 255f, 0x15 / 255f, 1);

    /// <summary>
    /// The anise scale defines only steps 100, 200, 700 and 800.
    /// </summary>
    public static Color Anise100 => new Color(0xD4 / 255f, 0xBC / 255f, 0xEF / 255f, 1);
    public static Color Anise200 => new Color(0xA9 / 255f, 0x9A / 255f, 0xF4 / 255f, 1);
    public static Color Anise700 => new Color(0x6A / 255f, 0x47 / 255f, 0x9E / 255f, 1);
    public static Color Anise800 => new Color(0x4D / 255f, 0x35 / 255f, 0x85 / 255f, 1);
}
