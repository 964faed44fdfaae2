/*
 * Deactivates its own object when IsFinished is called; nothing else.
 */
using UnityEngine;

public class thuderAnimation : MonoBehaviour
{
    
    private void IsFinished()
    {
        gameObject.SetActive(false);
    }
}
