using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 상호배타적인 상태를 가지는 Visual Object들을 단계적으로 세팅
/// </summary>
public class UIStateControl : MonoBehaviour
{
    private string _currentState;

    private List<GameObject> _stateObjs = new List<GameObject>();

    private void Awake()
    {
        // Children are captured once. A child added later is never turned off by SetState.
        for (int i = 0; i < transform.childCount; ++i)
        {
            GameObject go = transform.GetChild(i).gameObject;

            if (go != null)
            {
                _stateObjs.Add(go);
            }
        }
    }

    private void Update()
    {

    }

    /// <summary>
    /// stateName <br></br>
    /// "OFF"
    /// "ON"
    /// "OFF BATTLE"
    /// "ON BATTLE"
    /// </summary>
    /// <param name="stateName"></param>
    public void SetState(string stateName)
    {
        // Asking for the state that is already current is skipped. SetInactiveAll clears
        // _currentState.
        if (_currentState == stateName)
            return;

        // The child's name must match the state string exactly. An unknown name changes neither
        // the visuals nor _currentState.
        Transform found = transform.Find(stateName);
        GameObject go = found != null ? found.gameObject : null;
        if (go != null)
        {
            go.SetActive(true);
        }
        else
        {
            Debug.Log("State Object doesn't have that name " + stateName);
            return;
        }

        // The target is turned on before the others are turned off.
        for(int i = 0; i < _stateObjs.Count; ++i)
        {
            GameObject targetGo = _stateObjs[i];
            if (targetGo != null && targetGo != go)
            {
                targetGo.SetActive(false);
            }
        }

        _currentState = stateName;
    }

    public void SetInactiveAll()
    {
        foreach(var stateObj in _stateObjs)
        {
            stateObj.SetActive(false);
        }

        _currentState = null;
    }
}
