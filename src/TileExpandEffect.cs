using System.Collections;
using UnityEngine;

/// <summary>
/// The flash over a board tile that has just been bought, sized to the tile's width. It goes back
/// to the pool when done.
/// </summary>
public class TileExpandEffect : MonoBehaviour
{
    [SerializeField] private UISprite _imgEffect;
    [SerializeField] private float _playTime = 0.8f;

    public void Play(int tileWidth)
    {
        _imgEffect.width = tileWidth;

        gameObject.SetActive(true);
        StartCoroutine(PlayRoutine());
    }

    private IEnumerator PlayRoutine()
    {
        yield return new WaitForSeconds(_playTime);
        UILoader.Despawn(transform);
    }
}
