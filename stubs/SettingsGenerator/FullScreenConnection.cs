// Stand-in for the Settings Generator asset's Zenvelin.SettingsGenerator.FullScreenConnection (plain): a bool connection that follows UnityEngine.Screen.fullScreen.
using UnityEngine;

namespace Zenvelin.SettingsGenerator
{
    public class FullScreenConnection : Connection<bool>
    {
        public override bool Get()
        {
            return Screen.fullScreen;
        }

        public override void Set(bool fullScreen)
        {
            Screen.fullScreen = fullScreen;
            NotifyListenersIfChanged(fullScreen);
        }
    }
}
