/*
 * Drives the scene visuals and ambient sound for the current weather. PlayWeatherEffect switches
 * on the weather type. Each play method first calls ResetWeather, which turns off rain, ripples,
 * snow, birds, heatwave and lightning and fades out the fog, before it switches on its own
 * effects. Awake must run first, because it caches the fog and snow components on _mainCamera and
 * spawns the pooled cloud objects. _currentWeather remembers the last request, so repeating it
 * does nothing.
 */
using AkilliMum.SRP.D2WeatherEffects.URP;
using System.Collections.Generic;
using UnityEngine;

public class WeatherEffect : MonoBehaviour
{
    /// <summary> 모바일 카메라 </summary>
    public Camera _mainCamera;

    /// <summary> 안개효과1 </summary>
    public SpriteRenderer fog;

    /// <summary> 날씨 비 </summary>
    public GameObject rain;
    /// <summary> 날씨 눈 </summary>
    public SpriteRenderer snow;

    public GameObject lighteningObj;

    /// <summary> cloudFlow </summary>
    public GameObject cloudFlowEffect;

    /// <summary>  Bird Flying </summary>
    public GameObject birdFlyingEffect;

    /// <summary> rainRipple </summary>
    public GameObject rainRippleEffect;

    public GameObject thunderEffect;

    public GameObject cameraFlare;

    public LightningStrikeEffect lighteningStrikeEffect;

    private List<GameObject> cloudFlowEffectList = new List<GameObject>();
    D2FogsSprite fogs;
    D2SnowsSprite snows;

    WeatherType _currentWeather = WeatherType.NONE;

    private void Awake()
    {
        fogs = _mainCamera.GetComponent<D2FogsSprite>();
        snows = _mainCamera.GetComponent<D2SnowsSprite>();
        // Three cloud copies are spawned once and are only toggled afterwards.
        InitEffects(cloudFlowEffect, cloudFlowEffectList, 3);
        SetHeatwave(false);
    }

    public void PlayWeatherEffect(WeatherType weatherType)
    {
        // Any type not handled below still becomes _currentWeather and leaves the scene as it was.
        if (_currentWeather == weatherType) return;

        switch (weatherType)
        {
            case WeatherType.RAINY:
                PlayRainyEffect();
                break;
            case WeatherType.LIGHTNING:
                PlayRainyEffect(true);
                break;
            case WeatherType.SUNNY:
                PlaySunnyEffect();
                SetLighteningEffect(false);
                break;
            case WeatherType.HEATWAVE:
                // Reset runs before heat distortion is enabled because ResetWeather itself turns
                // heatwave off.
                ResetWeather();
                SetHeatwave(true);
                break;
            case WeatherType.SNOWY:
                PlaySnowEffect();
                break;
            case WeatherType.BLIZZARD:
                PlaySnowEffect(true);
                break;
        }

        _currentWeather = weatherType;
    }

    public void SetLighteningEffect(bool isActive)
    {
        if (isActive)
        {
            // The tween restarts from its first value each time and is then set to loop, so the
            // flicker keeps repeating.
            TweenAlpha alphaTween = lighteningObj.GetComponent<TweenAlpha>();

            alphaTween.ResetToBeginning();
            alphaTween.PlayForward();

            alphaTween.style = UITweener.Style.Loop;

            lighteningObj.SetActive(true);
        }
        else
        {
            if (lighteningObj.activeSelf)
            {
                TweenAlpha alphaTween = lighteningObj.GetComponent<TweenAlpha>();
                // Switching to Once lets the running loop end, and the object is hidden in the
                // finish callback rather than mid-fade.
                alphaTween.style = UITweener.Style.Once;
                alphaTween.SetOnFinished(delegate ()
                {
                    lighteningObj.SetActive(false);
                });
            }
            else
            {
                lighteningObj.SetActive(false);
            }
        }
    }

    public void PlayLighteningStrikeFx(System.Action callBack = null)
    {
        lighteningStrikeEffect.Play();

        CameraControl camCon = _mainCamera.GetComponent<CameraControl>();
        if (camCon != null)
        {
            // The shake of 0.3 happens only when the camera has a CameraControl; the strike plays
            // either way.
            camCon.PlayCameraEffect(CameraEffectType.SHAKE, 0.3f);
        }

        // callBack, if given, runs when the strike effect reports that it finished.
        lighteningStrikeEffect.SetOnFinished(delegate ()
        {
            if (callBack != null)
                callBack();
        });
    }

    public void SetHeatwave(bool isActive)
    {
        // Uses Camera.main, not _mainCamera, for the distortion.
        Camera.main.GetComponent<CameraControl>().SetHeatDistortion(isActive);
        cameraFlare.SetActive(isActive);
    }

    private void InitEffects(GameObject prefab, List<GameObject> list, int count)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject obj = Instantiate(prefab);
            list.Add(obj);
            list[i].SetActive(false);

            // Only cloud copies get an index, and it matches their position in the list.
            if (list == cloudFlowEffectList)
            {
                list[i].GetComponent<CloudFlowEffect>().c_index = i;
            }
        }
    }

    private void SetEffects(List<GameObject> list, bool isActive)
    {
        // The first element stands for the whole list. If it already has the requested state
        // nothing changes, so the list must not be empty.
        if (list[0].activeSelf == isActive)
            return;
        if (isActive)
        {
            for (int i = 0; i < list.Count; i++)
            {
                list[i].SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < list.Count; i++)
            {
                list[i].SetActive(false);
            }
        }
    }

    private void SetCloudsColor(string color)
    {
        // "dark" gives the clouds alpha 0.15; "normal" and any other string give 0.05.
        if (color == "dark")
        {
            for (int i = 0; i < cloudFlowEffectList.Count; i++)
            {
                cloudFlowEffectList[i].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.15f);
            }
        }
        else if (color == "normal")
        {
            for (int i = 0; i < cloudFlowEffectList.Count; i++)
            {
                cloudFlowEffectList[i].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.05f);
            }
        }
        else
        {
            for (int i = 0; i < cloudFlowEffectList.Count; i++)
            {
                cloudFlowEffectList[i].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.05f);
            }
        }
    }

    private void PlaySunnyEffect()
    {
        ResetWeather();
        SetEffects(cloudFlowEffectList, true);

        birdFlyingEffect.SetActive(true);
        BirdFlyingEffect.Instance.PlayBirdsBeSunny(true);
        SetCloudsColor("normal");
    }

    private void PlayRainyEffect(bool withLightning = false)
    {
        ResetWeather();

        int turnTotal = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnCountOnWeek : StageManager.Instance.TurnCount;
        // Lightning shows only on odd turns: turn 3 flickers and turn 4 does not. The turn is the
        // week turn in free mode and the stage turn otherwise.
        bool isLightningEnadled = withLightning && turnTotal % 2 != 0;

        // Clouds are hidden during rain and are shown again only by the sunny effect.
        SetEffects(cloudFlowEffectList, false);
        SoundManager.Instance.PlaySoundByName("sfx_ambi_rain", 0f);

        // Without the D2FogsSprite component, none of the rain visuals, the loop sound or the
        // lightning state change here; only the one-shot rain sound plays.
        if (fogs != null)
        {
            fogs.Density = 0.4f;
            // Cancelling the fade started by ResetWeather keeps its completion from hiding the fog
            // again. Alpha then starts at 0.
            LeanTween.cancel(fog.gameObject);
            fog.color = new Color(fog.color.r, fog.color.g, fog.color.b, 0f);
            fog.gameObject.SetActive(true);
            rainRippleEffect.SetActive(true);

            rain.gameObject.SetActive(true);
            SoundManager.Instance.PlayLoopSoundByName("sfx_ambi_rain_loop", SoundType.AMBIENCE);

            if (isLightningEnadled == true)
            {
                SetLighteningEffect(true);
            }
            else
            {
                SetLighteningEffect(false);
            }
        }
    }

    private void PlaySnowEffect(bool isBlizzard = false)
    {
        ResetWeather();

        snow.gameObject.SetActive(true);
        // Same cancel as in rain, but here the fog keeps whatever alpha the interrupted fade
        // reached.
        LeanTween.cancel(fog.gameObject);
        fog.gameObject.SetActive(true);

        if (fogs != null)
            fogs.Density = 0.6f;

        if (snows != null)
        {
            // Blizzard uses direction 1, speed 11 and 20 particles, against 0.2, 2.5 and 15 for
            // plain snow. The ambient sound is chosen only when the snow component exists.
            snows.Direction = isBlizzard ? 1f : 0.2f;
            snows.Speed = isBlizzard ? 11f : 2.5f;
            snows.ParticleMultiplier = isBlizzard ? 20 : 15;

            if (isBlizzard)
            {
                SoundManager.Instance.PlaySoundByName("sfx_ambi_blizzardwind", 0f);
            }
            else
            {
                SoundManager.Instance.PlaySoundByName("sfx_ambi_snow", 0f);
            }
        }
    }

    /// <summary>
    /// Called at the start of every play method and by the heatwave branch in PlayWeatherEffect.
    /// Clouds are not touched here.
    /// </summary>
    private void ResetWeather()
    {
        rainRippleEffect.SetActive(false);
        rain.gameObject.SetActive(false);
        SoundManager.Instance.StopLoopSound("sfx_ambi_rain_loop");
        SetHeatwave(false);
        snow.gameObject.SetActive(false);
        birdFlyingEffect.SetActive(false);
        SetLighteningEffect(false);

        // Hidden fog is left alone; visible fog fades out instead of vanishing at once.
        if (fog != null && fog.gameObject.activeSelf == true)
        {
            var currentAlpha = fog.color.a;

            // Fog fades from its current alpha to 0.08 over 0.7s, then is hidden. A play method
            // that sets the fog active cancels this fade first.
            LeanTween.value(fog.gameObject, currentAlpha, 0.08f, 0.7f).setOnUpdate((float val) =>
            {
                fog.color = new Color(fog.color.r, fog.color.g, fog.color.b,val);
            }).setOnComplete(delegate ()
            {
                fog.gameObject.SetActive(false);
            });
        }
    }

}
