// The boot scene's data that Unity would deserialize into the Managers object: one font per known language.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

static class BootScene
{
    public static void Fill(Managers managers)
    {
        foreach (var field in new[] { "_ttfTitleFonts", "_ttfFonts" })
        {
            var fonts = new List<Font>();
            foreach (var language in Localization.knownLanguages) fonts.Add(new Font { name = language });
            typeof(Managers).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(managers, fonts);
        }
    }
}
