/*
 * Keeps one shared instance that shows bird animations: Awake registers it, Start hides every bird
 * variant in the list, and enabling the object shows the sunny flock and plays the ambient bird
 * sound. PlayRandomBirdType turns on one variant chosen at random, so a finished bird that calls
 * it starts the next one.
 */
using System.Collections.Generic;
using Random = UnityEngine.Random;
using UnityEngine;

public class BirdFlyingEffect : MonoBehaviour
{
    public static BirdFlyingEffect Instance { get; set; }
    public List<GameObject> birdTypeList;
    public GameObject birdsBeSunny;
    
    private void Awake() { Instance = this; }

    private void Start()
    {
        for (int i = 0; i < birdTypeList.Count; i++)
        {
            birdTypeList[i].SetActive(false);
        }
    }

    private void OnEnable()
    {
        PlayBirdsBeSunny(true);
    }

    public void PlayRandomBirdType()
    {
        int index = Random.Range(0, birdTypeList.Count);
        birdTypeList[index].SetActive(true);        
    }

    public void PlayBirdsBeSunny(bool isActive)
    {
        if(isActive)
        {
            birdsBeSunny.SetActive(true);
            SoundManager.Instance.PlaySoundByName("sfx_ambi_birds", 0f);
        }            
        else
            birdsBeSunny.SetActive(false);
    }
}
