// Stand-in for the 2D weather effect sprites (AkilliMum.SRP.D2WeatherEffects.URP): hold the settings the game sets; draw nothing.
using UnityEngine;

namespace AkilliMum.SRP.D2WeatherEffects.URP
{
    public class D2FogsSprite : MonoBehaviour
    {
        public float Density;
    }

    public class D2SnowsSprite : MonoBehaviour
    {
        public float Direction;
        public float Speed;
        public float ParticleMultiplier;
    }
}
