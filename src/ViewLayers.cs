/*
 * Four scene-layer markers. Each exposes the last of its instances to run Awake through a static
 * Instance. Instance stays null until such an object has awoken and is never cleared here.
 */
using UnityEngine;

public class FieldLayer : MonoBehaviour
{
    private static FieldLayer _instance;
    public static FieldLayer Instance => _instance;

    private void Awake()
    {
        _instance = this;
    }
}

public class PopupLayer : MonoBehaviour
{
    private static PopupLayer _instance;
    public static PopupLayer Instance => _instance;

    private void Awake()
    {
        _instance = this;
    }
}

public class RoomLayer : MonoBehaviour
{
    private static RoomLayer _instance;
    public static RoomLayer Instance => _instance;

    private void Awake()
    {
        _instance = this;
    }
}

public class ViewLayer : MonoBehaviour
{
    private static ViewLayer _instance;
    public static ViewLayer Instance => _instance;

    private void Awake()
    {
        _instance = this;
    }
}
