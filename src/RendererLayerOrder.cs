/*
 * Copies a serialized sorting layer name and sorting order onto a MeshRenderer once, in Awake.
 */
using UnityEngine;

public class RendererLayerOrder : MonoBehaviour
{
    [SerializeField] private MeshRenderer _meshRenderer;
    [SerializeField] private string _sortingLayerName = "Default";
    [SerializeField] private int _sortingOrder = 0;

    void Awake()
    {
        _meshRenderer.sortingLayerName = _sortingLayerName;
        _meshRenderer.sortingOrder = _sortingOrder;
    }   
}
