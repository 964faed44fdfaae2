/*
 * Keeps one shared instance that, on Start, hides every variant in thunderTypeList and then shows
 * one chosen at random. PlayRandomThunderType can be called again to show another; the list must
 * not be empty.
 */
using System.Collections.Generic;
using Random = UnityEngine.Random;
using UnityEngine;

public class ThunderEffect : MonoBehaviour
{
    public static ThunderEffect Instance { get; set; }
    public List<GameObject> thunderTypeList;

    private void Awake() { Instance = this; }

    private void Start()
    { 
        for (int i = 0; i < thunderTypeList.Count; i++)
        {
            thunderTypeList[i].SetActive(false);
        }

        PlayRandomThunderType();
    }

    public void PlayRandomThunderType()
    {
        int index = Random.Range(0, thunderTypeList.Count);
        thunderTypeList[index].SetActive(true);
    }
}
