/*
 * Drives an inn entrance's three Spine skeletons: the portal itself, its entry animation and an
 * effect layer for smoke. SetPortalAnimation maps a state index to animations on track 0. It acts
 * only when the index differs from the last one and uses an open flag so opening and closing play
 * only on real transitions. Either way it reports whether the current track-0 entry has completed,
 * so callers can poll it. ShowInnEffect separately spawns a quest-enter effect or plays the
 * guest-enter sound.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

public class InnAnimationController : MonoBehaviour
{
    public SkeletonAnimation innAnimation;
    public SkeletonAnimation innEnterAnimation;
    public SkeletonAnimation innEffectAnimation;

    /// <summary>
    /// Set by opening cases 2 and 3 and cleared by case 1; the other cases leave it as it is.
    /// </summary>
    private bool isInnAnimationOpen;

    /// <summary>
    /// Starts at 0, so a first call with index 0 changes nothing.
    /// </summary>
    private int curInnAnimState;

    public void SetEnterAnimation(string animationName)
    {
        // Plays once on track 0 and replaces whatever that skeleton was playing.
        innEnterAnimation.state.SetAnimation(0, animationName, false);
    }

    public bool SetPortalAnimation(int index)
    {
        // Repeating the last index skips the switch, so looping animations are not restarted on
        // each call.
        if (curInnAnimState != index)
        {
            switch (index)
            {
                case 0: // 열려있는 포탈(맵 상 입점형 진입 포탈).
                    {
                        innAnimation.state.SetAnimation(0, "close", true);
                    }
                    break;
                case 1: //둘다 닫혀있음
                    if (isInnAnimationOpen == true)
                    {
                        // Closing plays only from an open portal; its Complete handler then loops
                        // "close".
                        var trackEntry = innAnimation.state.SetAnimation(0, "closing", false);
                        isInnAnimationOpen = false;

                        trackEntry.Complete += (TrackEntry e) => { innAnimation.state.SetAnimation(0, "close", true); };
                    }
                    break;
                case 2: // Anim Index : 빠른 입점(WHITE).
                    if (isInnAnimationOpen == false)
                    {
                        // Opening plays only from the closed state, so a second opening index
                        // while open changes nothing until case 1 closes the portal.
                        innAnimation.state.SetAnimation(0, "opening_blue", false);
                        isInnAnimationOpen = true;
                    }
                    break;
                case 3: // Anim Index : 일반 입점(GREEN).
                    if (isInnAnimationOpen == false)
                    {
                        innAnimation.state.SetAnimation(0, "opening_green", false);
                        isInnAnimationOpen = true;
                    }
                    break;
                case 4: // Anim Index : Broken.
                    {
                        innAnimation.state.SetAnimation(0, "close", true);
                        // The smoke loops on the effect skeleton until case 5 sets it to
                        // "default".
                        innEffectAnimation.state.SetAnimation(0, "broken_smoke", true);
                    }
                    break;
                case 5: // Anim Index : 수리.
                    {
                        innAnimation.state.SetAnimation(0, "beingRepaired", false);
                        innEffectAnimation.state.SetAnimation(0, "default", false);
                    }
                    break;
                case 6:
                    {
                        // Once the one-shot repair animation completes, the portal goes back to
                        // looping "close".
                        var trackEntry = innAnimation.state.SetAnimation(0, "repairComplete", false);
                        SoundManager.Instance.PlaySoundByName("sfx_entrance_repairComplete", 0);
                        trackEntry.Complete += (TrackEntry e) => { innAnimation.state.SetAnimation(0, "close", true); };
                    }
                    break;
            }
            // Recorded even for indexes outside 0 to 6, which play nothing.
            curInnAnimState = index;
        }

        // Read on every call, whether or not the index changed.
        return innAnimation.AnimationState.GetCurrent(0).IsComplete;
    }
    // nEffectType | 0 : No Effect, 1 : Quest Enter, 2 : Guest Enter
    public void ShowInnEffect(int nEffectType)
    {
        switch(nEffectType)
        {
            // Quest Enter
            case 1:
                // The prefab is loaded from Resources on each call and placed 3 units above this
                // object in local space.
                GameObject questEnEffect = Instantiate(Resources.Load<GameObject>($"Prefabs/Effects/VfxQuestEnter"), Vector3.zero, Quaternion.identity);
                questEnEffect.transform.SetParent(this.transform);
                questEnEffect.transform.localScale = Vector3.one;
                questEnEffect.transform.localPosition = new Vector3(0, 3, 0);
                break;
            // Guest Enter sfx
            case 2:
                SoundManager.Instance.PlaySoundByName("sfx_entrance_questEnter_neutral", 0);
                break;
        }
    }

}
