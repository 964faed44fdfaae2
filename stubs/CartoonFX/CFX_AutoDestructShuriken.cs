// Stand-in for Cartoon FX's CFX_AutoDestructShuriken: the particle effect plays for its duration in frames, then hands its object to the callback (or is destroyed).
using System;
using UnityEngine;

public class CFX_AutoDestructShuriken : MonoBehaviour
{
    // The stand-in draws no particles: an effect lasts this long.
    public float duration = 1f;
    Action<GameObject> callbackAction;
    float elapsed;

    void OnEnable() => elapsed = 0f;

    public void SetCallbackAction(Action<GameObject> callback) => callbackAction = callback;

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < duration) return;
        elapsed = 0f;
        if (callbackAction != null) callbackAction(gameObject);
        else Destroy(gameObject);
    }
}
