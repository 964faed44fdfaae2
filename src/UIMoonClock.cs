/*
 * Maps a week number to a needle angle and a gauge fill. Each week turns the needle 90° clockwise
 * and adds a quarter to the fill, e.g. week 3 gives -180° and 0.5.
 */
using UnityEngine;

public class UIMoonClock : MonoBehaviour
{
    [SerializeField] private UISprite _needle;
    [SerializeField] private UISprite _gaugeCurrent;

    public void SetMoonClock(int weekNum)
    {
        int nNeedle_pos = -90 * (weekNum - 1);

        _needle.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, nNeedle_pos);
        
        //게이지 채우기
        _gaugeCurrent.fillAmount = ((float)weekNum - 1.0f) / 4.0f;
    }
}
