/*
 * Shows one effect entry from the group: a sprite, value text coloured by sprite name, an optional
 * turn counter, and a tooltip shown on hover.
 */
using UnityEngine;

public class UIHappeningEffectIcon : MonoBehaviour
{
    [SerializeField]
    private UISprite _effectIcon;
    [SerializeField]
    private UILabel _effectText;
    [SerializeField]
    private GameObject _turnDurationObj;
    [SerializeField]
    private UILabel _turnDuration;

    private string _effectDescForToolTip;

    public void SetHappeningEffectIcon(string[] effectIconInfo)
    {
        //다 다른 보조효과 아이콘을 사용하므로 TextureName과 spriteName 동시사용해서 처리가 가능할 듯
        _effectIcon.spriteName = effectIconInfo[0];
        _effectText.text = effectIconInfo[1];

        // Uses a substring match, so any sprite whose name contains either prefix gets that
        // colour; all other names fall back to dark brown.
        if (effectIconInfo[0].Contains("h_doubt_increase_"))
        {
            _effectText.color = UIColor.Red;
        }
        else if (effectIconInfo[0].Contains("h_doubt_decrease_"))
        {
            _effectText.color = UIColor.DarkBlue;
        }
        else
        {
            _effectText.color = UIColor.DarkBrown;
        }

        int value;
        // A failed parse leaves 0, so an empty or non-numeric third entry hides the counter just
        // like "0".
        int.TryParse(effectIconInfo[2], out value);
        if (value != 0)
        {
            _turnDurationObj.SetActive(true);
            _turnDuration.text = value.ToString();
        }
        else
        {
            _turnDurationObj.SetActive(false);
        }

        _effectDescForToolTip = effectIconInfo[3];
    }

    public void SetDimmed(bool isDimmed)
    {
        _effectIcon.alpha = isDimmed ? 0.4f : 1f;
    }

    public void OnHover(bool isOver)
    {
        // An empty description hides the shared tooltip even while the pointer is hovering.
        if (isOver && !string.IsNullOrEmpty(_effectDescForToolTip))
        {
            CommonToolTip.Instance.Show(_effectDescForToolTip, gameObject.transform.position);
        }
        else
        {
            CommonToolTip.Instance.Hide();
        }
    }
}
