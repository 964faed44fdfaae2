/*
 * Colors a grade tab's sprites to show whether it is the active tab: Set picks the color, and
 * SetSpriteColor applies it to every sprite in _sprites.
 */
using UnityEngine;

public class UICollectionAdvSubTab : MonoBehaviour
{
    [SerializeField] private UISprite[] _sprites;
    [SerializeField] private CharacterGrade _tabGrade;
    public CharacterGrade Grade { get => _tabGrade; }

    public void Set(bool isActive)
    {
        // Active tabs take the color of their own grade, and any grade other than RARE, UNIQUE or
        // STORY falls back to the rare color; every inactive tab shares Brown300.
        if (isActive)
        {
            switch (_tabGrade)
            {
                case CharacterGrade.RARE:
                    SetSpriteColor(UIColor.CharRare);
                    break;
                case CharacterGrade.UNIQUE:
                    SetSpriteColor(UIColor.CharUnique);
                    break;
                case CharacterGrade.STORY:
                    SetSpriteColor(UIColor.CharStory);
                    break;
                default:
                    SetSpriteColor(UIColor.CharRare);
                    break;
            }
        }
        else
            SetSpriteColor(UIColor.Brown300);
    }
    private void SetSpriteColor(Color color)
    {
        foreach(UISprite sprite in _sprites)
        {
            sprite.color = color;
        }
    }
}
