/*
 * A tab button that switches its background sprite and icon look between focused and unfocused
 * states.
 */
using UnityEngine;

//인벤토리 상단 부분 탭 버튼
public class UITabButtonOnCollection : MonoBehaviour
{
    //레이아웃은 설정 다르다 주의
    [SerializeField] private UISprite _tabBg;
    [SerializeField] private UISprite _imgIcon;
    [SerializeField] private UISprite _spriteNameDefault;
    [SerializeField] private string _spriteNameActive;
    [SerializeField] private GameObject _refreshFeedback;

    public void SetFocus(bool isFocus)
    {
        if (isFocus)
        {
            // When focused, the icon is white, the background uses the active sprite name, and the
            // optional feedback object is shown.
            _imgIcon.color = UIColor.White;
            _tabBg.spriteName = _spriteNameActive;

            if (_refreshFeedback != null)
            {
                _refreshFeedback.SetActive(true);
            }
        }
        else
        {
            _imgIcon.color = UIColor.White;
            _imgIcon.alpha = 0.65f;
            // When unfocused, the icon dims to 65% alpha and the background sprite name is copied
            // from the _spriteNameDefault sprite.
            _tabBg.spriteName = _spriteNameDefault.spriteName;
        }
    }
}
