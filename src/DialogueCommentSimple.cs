/*
 * Shows one speech-bubble comment for an actor. SetComment picks the font size, lays out the text
 * and background through SetText, puts the portrait and text on one side through SetRight, places
 * the bubble, replays the scale and alpha tweens, then activates and focuses it. ActorName and
 * IsInfo persist between calls, so a new random position is chosen only when the speaker or mode
 * changes. HideComment clears ActorName so the next comment is placed again.
 */
using UnityEngine;

public class DialogueCommentSimple : MonoBehaviour
{
    [SerializeField]
    UILabel labelComment = null;
    [SerializeField]
    UILabel labelName = null;
    [SerializeField]
    UISprite imgSprite = null;
    [SerializeField]
    UISprite imgArrow = null;
    [SerializeField]
    UISprite imgBg = null;
    int _defaultCommentFontSize = 40;

    public bool IsFocused = false;
    public string ActorName = "";
    public int nIndex = 0;
    public bool IsInfo = false;

    public void SetComment(string comment, string actorName, string spriteName,CampType npcCamp, int extraFontSize, bool isRight, bool isInfo = false)
    {
        // A value of -1 selects the default size of 40; any other value, including 0, is applied
        // as given.
        if(extraFontSize != -1)
        {
            labelComment.fontSize = extraFontSize;
        }
        else
        {
            labelComment.fontSize = _defaultCommentFontSize;
        }

        // SetText has to run before SetRight, because SetRight reads imgBg.width, which SetText
        // recomputes from the new label width.
        SetText(comment);
        labelName.text = actorName;
        imgSprite.spriteName = spriteName;
        imgBg.spriteName = npcCamp == CampType.SEASIDE ? "simpledialogue_window_bg_sea" : (npcCamp == CampType.MOUNTAIN ? "simpledialogue_window_bg_mou" : "simpledialogue_window_bg");
        SetRight(isRight);

        if (isInfo == false)
        {
            // IsInfo still holds the previous call's mode here, so leaving an info comment also
            // repositions the bubble even when the actor is the same.
            if (ActorName != actorName || isInfo != IsInfo)
            {
                // x falls in -320..320. y is 480 minus 200–240 for index 0 (for example
                // 480-220=260) and 480 plus that offset for any other index (for example 700).
                transform.localPosition = new Vector3(Random.Range(-320.0f, 320.0f), 480.0f + Random.Range(200.0f, 240) * (nIndex == 0 ? -1 : 1), 0.0f);
            }

            ActorName = actorName;
        }
        else
        {
            // Info comments sit at a fixed centre position and leave ActorName unchanged.
            transform.localPosition = new Vector3(0.0f, 480.0f, 0.0f);
        }

        TweenScale tween = GetComponent<TweenScale>();
        tween.ResetToBeginning();
        tween.PlayForward();
        TweenAlpha tweenFont = labelComment.GetComponent<TweenAlpha>();
        tweenFont.ResetToBeginning();
        tweenFont.PlayForward();
        gameObject.SetActive(true);
		SetFocused(true);
        // IsInfo is set last so the comparison above always sees the mode of the previous call.
        IsInfo = isInfo;
    }

    public void HideComment()
    {
        gameObject.SetActive(false);
        ActorName = "";
        SetFocused(false);
    }

    public void SetFocused(bool isFocused)
    {
		IsFocused = isFocused;
		imgArrow.gameObject.SetActive(isFocused);
        if (isFocused == false)
        {
            // Unfocused bubbles fade to 0.95 alpha over 0.1 seconds; focused ones return to full
            // alpha.
            gameObject.LeanAlpha(0.95f, 0.1f);
        }
        else
        {
            gameObject.LeanAlpha(1.0f, 0.1f);
        }
    }

    void SetRight(bool isRight)
    {
        if (isRight)
        {
            // The width is an int, so the division truncates; for a width of 1060 the portrait
            // goes to x = 530-118 = 412.
            imgSprite.transform.localPosition = new Vector3(imgBg.width / 2 - 118, imgSprite.transform.localPosition.y, imgSprite.transform.localPosition.z);
            imgSprite.flip = UIBasicSprite.Flip.Nothing;
            labelComment.transform.localPosition = new Vector3(-92, labelComment.transform.localPosition.y, labelComment.transform.localPosition.z);
        }
        else
        {
            imgSprite.transform.localPosition = new Vector3(120 - imgBg.width / 2, imgSprite.transform.localPosition.y, imgSprite.transform.localPosition.z);
            imgSprite.flip = UIBasicSprite.Flip.Horizontally;
			labelComment.transform.localPosition = new Vector3(80, labelComment.transform.localPosition.y, labelComment.transform.localPosition.z);
        }
    }

    void SetText(string textComment)
    {
        // Text longer than 20 characters wraps at a fixed 740 width and grows in height. Shorter
        // text sizes freely, so the label width follows the text.
        if (textComment.Length > 20)
        {
            labelComment.overflowMethod = UILabel.Overflow.ResizeHeight;
            labelComment.width = 740;
        }
        else
        {
            labelComment.overflowMethod = UILabel.Overflow.ResizeFreely;
        }

        labelComment.text = textComment;

        // For a wrapped comment the background is 740+320 = 1060 wide and the arrow tween x is
        // 740/2+8 = 378. Only x is rewritten, so the tween's y motion is kept.
        imgBg.width = labelComment.width + 320;
        TweenPosition tween = imgArrow.GetComponent<TweenPosition>();
        float x = labelComment.width / 2 + 8;
        tween.from = new Vector3(x, tween.from.y, tween.from.z);
        tween.to = new Vector3(x, tween.to.y, tween.to.z);
    }
}
