using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the overhead HUDs of the characters on stage: Spawn hands out a free one (or makes one
/// from the prefab), DeSpawn takes it back hidden for the next character.
/// </summary>
public class CharacterHUDPool : MonoBehaviour
{
    private const string HUDPrefabPath = "Prefabs/UI/InGame/Character/CharacterHUD";

    private static CharacterHUDPool _instance;
    /// <summary>
    /// Lazily creates a hidden GameObject to host the pool on first access.
    /// </summary>
    public static CharacterHUDPool Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("~CharacterHUDPool");
                _instance = go.AddComponent<CharacterHUDPool>();
            }
            return _instance;
        }
    }

    private GameObject _prefab;
    private Stack<CharacterHUD> _freeHUDs = new Stack<CharacterHUD>();

    /// <summary>
    /// The HUD comes back inactive under the field layer (or the pool when there is none);
    /// CharacterHUD.Activate shows it. Null when the prefab is missing.
    /// </summary>
    public CharacterHUD Spawn()
    {
        CharacterHUD hud = null;
        // HUDs destroyed with their scene are skipped.
        while (_freeHUDs.Count > 0 && hud == null)
            hud = _freeHUDs.Pop();

        if (hud == null)
        {
            if (_prefab == null)
                _prefab = Resources.Load<GameObject>(HUDPrefabPath);
            if (_prefab == null)
            {
                Debug.LogErrorFormat("Can't Load Prefab - {0}", HUDPrefabPath);
                return null;
            }

            GameObject go = Instantiate(_prefab);
            go.SetActive(false);
            hud = go.GetComponent<CharacterHUD>();
            if (hud == null)
            {
                Debug.LogError("Require CharacterHUD Component");
                Destroy(go);
                return null;
            }
        }

        Transform parent = FieldLayer.Instance != null ? FieldLayer.Instance.transform : transform;
        hud.transform.SetParent(parent);
        hud.transform.localScale = Vector3.one;
        return hud;
    }

    public void DeSpawn(CharacterHUD hud)
    {
        if (hud == null || _freeHUDs.Contains(hud))
            return;

        hud.gameObject.SetActive(false);
        hud.transform.SetParent(transform);
        _freeHUDs.Push(hud);
    }
}
