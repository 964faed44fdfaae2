using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a Unity scene by name and reports when it is active. Created on first access and kept
/// across scene loads.
/// </summary>
public class SceneLoader : MonoBehaviour
{
    private static SceneLoader _instance;
    public static SceneLoader Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("~SceneLoader");
                _instance = go.AddComponent<SceneLoader>();
            }
            return _instance;
        }
    }

    public static string CurrentSceneName
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    private bool _isLoading;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// callbackStart runs as the load begins and callbackComplete once the scene is the active
    /// one. A request made while another load is running waits for that load to finish first.
    /// </summary>
    public void LoadScene(string sceneName, Action callbackStart, Action callbackComplete)
    {
        StartCoroutine(LoadSceneRoutine(sceneName, callbackStart, callbackComplete));
    }

    private IEnumerator LoadSceneRoutine(string sceneName, Action callbackStart, Action callbackComplete)
    {
        while (_isLoading)
            yield return null;

        _isLoading = true;
        callbackStart?.Invoke();

        SceneManager.LoadScene(sceneName);

        // The scene switch takes effect at the end of the frame, so wait until it is active.
        while (SceneManager.GetActiveScene().name != sceneName)
            yield return null;

        yield return null;

        _isLoading = false;
        callbackComplete?.Invoke();
    }
}
