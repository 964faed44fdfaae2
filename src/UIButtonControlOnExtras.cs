/*
 * Switches the _Color of a target renderer's material between a normal and a hover colour on NGUI
 * hover messages, and resets it to normal whenever the component is enabled.
 */
using UnityEngine;

public class UIButtonControlOnExtras : MonoBehaviour
{
    [SerializeField] private GameObject _targetObject;
    [SerializeField] private Color _normal;
    [SerializeField] private Color _hover;

    void OnHover(bool isOver)
    {
        if (isOver)
        {
            _targetObject.GetComponent<Renderer>().material.SetColor("_Color", _hover);
        }
        else
        {
            _targetObject.GetComponent<Renderer>().material.SetColor("_Color", _normal);
        }
    }

    void OnEnable()
    {
        UpdateColor();
    }

    void UpdateColor()
    {
        _targetObject.GetComponent<Renderer>().material.SetColor("_Color", _normal);
    }
}
