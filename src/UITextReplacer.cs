/*
 * Converts authoring markup in strings into display markup for two UI text systems.
 * ReplaceToRichText first turns bracketed upper-case tokens into TextMeshPro sprite tags, looking
 * in the map for the chosen background and then in a shared map, and then turns short colour tags
 * into TextMeshPro colour tags. ReplaceColorKeyword does only the colour step, in NGUI form. Both
 * methods read the same static colour strings, which are built once from UIColor, and each call
 * picks dark or light variants with its isLightBg flag, which defaults to dark.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public static class UITextReplacer
{
    // TextMeshPro
    private static readonly Dictionary<string, string> DarkSpriteMap = new Dictionary<string, string>
    {
        { "[SPEED]", $"<sprite index={1}>" },
        { "[BED]", $"<sprite index={4}>" },
        { "[ABIL1]", $"<sprite index={5}>" },
        { "[ABIL2]", $"<sprite index={6}>" },
        { "[ABIL3]", $"<sprite index={7}>" },
        { "[GUEST]", $"<sprite index={37}>" },
        { "[DOUBT_DEC]", $"<sprite index={35}>" },
    };

    /// <summary>
    /// Holds the same keys as DarkSpriteMap with different indices, so "[SPEED]" becomes index 9 on
    /// a light background and index 1 on a dark one.
    /// </summary>
    private static readonly Dictionary<string, string> LightSpriteMap = new Dictionary<string, string>
    {
        { "[SPEED]", $"<sprite index={9}>" },
        { "[BED]", $"<sprite index={12}>" },
        { "[ABIL1]", $"<sprite index={13}>" },
        { "[ABIL2]", $"<sprite index={14}>" },
        { "[ABIL3]", $"<sprite index={15}>" },
        { "[GUEST]", $"<sprite index={38}>" },
        { "[DOUBT_DEC]", $"<sprite index={36}>" },
    };

    /// <summary>
    /// Used for both backgrounds. Some tokens share a sprite: "[FAME_M]" and "[FAME_0_M]" both give
    /// index 17.
    /// </summary>
    private static readonly Dictionary<string, string> CommonSpriteMap = new Dictionary<string, string>
    {
        { "[GOLD]", $"<sprite index={0}>" },
        { "[ATTRACTED]", $"<sprite index={22}>" },
        { "[FAME_0_M]", $"<sprite index={17}>" },
        { "[FAME_1_M]", $"<sprite index={18}>" },
        { "[FAME_2_M]", $"<sprite index={19}>" },
        { "[FAME_0_S]", $"<sprite index={24}>" },
        { "[FAME_1_S]", $"<sprite index={25}>" },
        { "[FAME_2_S]", $"<sprite index={26}>" },
        { "[FAME_M]", $"<sprite index={17}>" },
        { "[FAME_S]", $"<sprite index={24}>" },
        { "[FAME_M_O]", $"<sprite index={40}>" },
        { "[FAME_S_O]", $"<sprite index={39}>" },
        { "[DOUBT_M]", $"<sprite index={16}>" },
        { "[DOUBT_S]", $"<sprite index={23}>" },
        { "[EMBLEM_M]", $"<sprite index={21}>" },
        { "[EMBLEM_S]", $"<sprite index={28}>" },
        { "[WISPIE]", $"<sprite index={34}>" },
        { "[SARA]", $"<sprite index={30}>" },
        { "[BUTTER]", $"<sprite index={32}>" },
        { "[BAMI]", $"<sprite index={31}>" },
        { "[MAY]", $"<sprite index={33}>" },
    };


    /// <summary>
    /// These are worked out once when the class is first used; later changes to the UIColor values
    /// are not picked up.
    /// </summary>
    private static readonly string COLOR_B_DARK = ColorUtility.ToHtmlStringRGB(UIColor.SecondaryLight);
    private static readonly string COLOR_W_DARK = ColorUtility.ToHtmlStringRGB(UIColor.Red);

    /// <summary>
    /// Light-background counterparts, used only when isLightBg is true.
    /// </summary>
    private static readonly string COLOR_B_LIGHT = ColorUtility.ToHtmlStringRGB(UIColor.SecondaryDark);
    private static readonly string COLOR_W_LIGHT = ColorUtility.ToHtmlStringRGB(UIColor.DarkRed);

    /// <summary>
    /// These two have no light or dark variant and are the same on every background.
    /// </summary>
    private static readonly string COLOR_U = ColorUtility.ToHtmlStringRGB(UIColor.CharUnique);
    private static readonly string COLOR_R = ColorUtility.ToHtmlStringRGB(UIColor.CharRare);

    // TEXTMESHPROGUI
    private static readonly string TAG_COLOR_B_DARK =$"<color=#{COLOR_B_DARK}>";
    /// <summary>
    /// ToHtmlStringRGB gives six hex digits without "#", so the "#" is added here; a value of
    /// AABBCC gives "&lt;color=#AABBCC&gt;".
    /// </summary>
    private static readonly string TAG_COLOR_W_DARK = $"<color=#{COLOR_W_DARK}>";

    private static readonly string TAG_COLOR_B_LIGHT = $"<color=#{COLOR_B_LIGHT}>";
    private static readonly string TAG_COLOR_W_LIGHT = $"<color=#{COLOR_W_LIGHT}>";

    private static readonly string TAG_COLOR_U = $"<color=#{COLOR_U}>";
    private static readonly string TAG_COLOR_R = $"<color=#{COLOR_R}>";

    // NGUI
    private static readonly string TAG_NGUI_B_DARK = $"[{COLOR_B_DARK}]";
    /// <summary>
    /// The NGUI form wraps the same hex digits in square brackets with no "#", for example
    /// "[AABBCC]".
    /// </summary>
    private static readonly string TAG_NGUI_W_DARK = $"[{COLOR_W_DARK}]";

    private static readonly string TAG_NGUI_B_LIGHT = $"[{COLOR_B_LIGHT}]";
    private static readonly string TAG_NGUI_W_LIGHT = $"[{COLOR_W_LIGHT}]";

    private static readonly string TAG_NGUI_U = $"[{COLOR_U}]";
    private static readonly string TAG_NGUI_R = $"[{COLOR_R}]";

    /// <summary>
    /// Matches only upper-case letters, digits and underscores in brackets, so "[gold]" stays as it
    /// is.
    /// </summary>
    private static readonly Regex TokenRegex =
        new Regex(@"\[[A-Z0-9_]+\]", RegexOptions.Compiled);

    /// <summary>
    /// "&lt;/&gt;" closes any colour; colour tags do not nest, each close ends the most recent one.
    /// </summary>
    private static readonly Regex ColorRegex =
        new Regex(@"<(b|w|u|r)>|</>", RegexOptions.Compiled);

    /// <summary>
    /// Sprite tokens are replaced first and colour tags second; tokens found in no map are left as
    /// written.
    /// </summary>
    public static string ReplaceToRichText(this string text, bool isLightBg = false)
    {
        // A null input comes back as null and an empty input as an empty string; neither is
        // scanned.
        if (string.IsNullOrEmpty(text))
            return text;

        // The background map is searched before the common map, so a key in both takes the
        // background-specific sprite.
        var spriteMap = isLightBg ? LightSpriteMap : DarkSpriteMap;

        // Each token is looked up in turn. For example, "[GOLD] x10" on a dark background is not
        // in DarkSpriteMap but is found in CommonSpriteMap, giving "<sprite index=0> x10".
        text = TokenRegex.Replace(text, match =>
        {
            string key = match.Value;
            if (spriteMap.TryGetValue(key, out string repl))
                return repl;
            if (CommonSpriteMap.TryGetValue(key, out repl))
                return repl;
            // A token found in no map, such as "[FOO]", stays in the output as literal text.
            return key;
        });

        // This step runs on the result of the sprite step. On a dark background, "<b>5</>" becomes
        // TAG_COLOR_B_DARK followed by "5</color>".
        text = ColorRegex.Replace(text, match =>
        {
            switch (match.Value)
            {
                case "<b>":
                    return isLightBg ? TAG_COLOR_B_LIGHT : TAG_COLOR_B_DARK;
                case "<w>":
                    return isLightBg ? TAG_COLOR_W_LIGHT : TAG_COLOR_W_DARK;
                case "<u>":
                    return TAG_COLOR_U;
                case "<r>":
                    return TAG_COLOR_R;
                // The closer does not depend on which colour was opened, so the same text is
                // emitted for every colour.
                case "</>":
                    return $"</color>";
                default:
                    return match.Value;
            }
        });
        return text;
    }

    /// <summary>
    /// Same colour tags as ReplaceToRichText, but in NGUI "[RRGGBB]"/"[-]" form, and without sprite
    /// tokens.
    /// </summary>
    public static string ReplaceColorKeyword(string text, bool isLightBg = false)
    {
        // As in ReplaceToRichText, null and empty input are returned as they are.
        if (string.IsNullOrEmpty(text))
            return text;

        // Sprite tokens such as "[GOLD]" pass through this method unchanged, because only
        // ColorRegex is applied.
        return ColorRegex.Replace(text, match =>
        {
            switch (match.Value)
            {
                case "<b>":
                    return isLightBg ? TAG_NGUI_B_LIGHT : TAG_NGUI_B_DARK;
                case "<w>":
                    return isLightBg ? TAG_NGUI_W_LIGHT : TAG_NGUI_W_DARK;
                case "<u>":
                    return TAG_NGUI_U;
                case "<r>":
                    return TAG_NGUI_R;
                case "</>":
                    // NGUI's "[-]" closes the colour that was opened most recently, which matches
                    // the one-closer-per-open rule of ColorRegex.
                    return $"[-]";
                default:
                    return match.Value;
            }
        });
    }
}
