/*
 * Hides this bird, then has the shared effect show a random bird.
 */
using UnityEngine;

public class BirdAnimation : MonoBehaviour
{
    private void IsFinished()
    {
        gameObject.SetActive(false);
        BirdFlyingEffect.Instance.PlayRandomBirdType();
    }
}
