using UnityEngine;

/// <summary>
/// Title menu button that shows its hover highlight while the pointer is over it.
/// SetActiveHoverDirectly lights it without a hover event.
/// </summary>
public class UIButtonTitleMenu : UIButtonCallbackController
{

    [SerializeField] private GameObject _btnHover;
    
    void Awake()
    {
        SetCallbackHover( () => {
            if(_btnHover != null)
            {
                _btnHover.SetActive(true);
            }                
        } );

        SetCallbackMouseOut( () => {            
            if(_btnHover != null)
            {
                _btnHover.SetActive(false);
            }                
        } );
    }

    /// <summary>
    /// Unlike the hover callbacks, this has no null check, so _btnHover must be assigned.
    /// </summary>
    public void SetActiveHoverDirectly()
    {
        _btnHover.SetActive(true);
    }

}
