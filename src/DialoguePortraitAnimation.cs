/*
 * Drives a Spine NPC portrait. SetExpression plays an expression once on track 0, then chains to
 * its "_loop" variant. The talk animation on track 1 is keyed on the stored expression, so
 * SetExpression must run before PlayAnimationTalk. currentActor caches the last actor and
 * expression so repeated requests are skipped, and ResetActor clears it so the next request
 * replays. SetStateDimmed tints the mesh through a MaterialPropertyBlock.
 */
using UnityEngine;
using static DialogueManager;
using Spine.Unity;
using Spine;

public class DialoguePortraitAnimation : MonoBehaviour
{
    public SkeletonAnimation NPCPortrait;
    Actor currentActor;
    bool isDimmed = false;

    public Actor CurrentActor { get { return currentActor; } }

    private void Awake()
    {
        currentActor.actor = "";
        currentActor.expression = "";
    }

    public void ResetActor()
    {
        currentActor.actor = "";
        currentActor.expression = "";
    }

    //DialogueManager data로부터 NPC를 골라내 skeleton을 출력하는 함수
    public void InitSkeletonData(DialogueManager.NodeData data, SkeletonDataAsset dataAsset)
    {
        NPCPortrait.skeletonDataAsset = dataAsset;
        NPCPortrait.Initialize(true);
        // The expression comes from data.expressions at commentIndex, and data.sprite is passed as
        // the actor.
        SetExpression(data.expressions[data.commentIndex], data.sprite);
    }

    public void SetExpression(string expression, string actor)
    {
        // When the same actor and expression are requested again, the call returns early so the
        // running loop is not restarted from its intro.
        if (expression == currentActor.expression && currentActor.actor == actor)
            return;

        currentActor.actor = actor;
        currentActor.expression = expression;
        // When the non-looping intro completes, track 0 switches to the looping variant; for
        // example "smile" is followed by "smile_loop".
        NPCPortrait.state.SetAnimation(0, expression, false).Complete += delegate (TrackEntry e)
        {
            NPCPortrait.state.SetAnimation(0, expression + "_loop", true);
        };
    }

    public void PlayAnimationTalk()
    {
        // Track 1 layers over the expression on track 0; with expression "smile" this loops
        // "talk_smile".
        NPCPortrait.state.SetAnimation(1, "talk_" + currentActor.expression, true);
    }

    public void StopAnimationTalk ()
    {
        // The same talk animation is set without looping, so it ends after one pass instead of
        // being cut off.
        NPCPortrait.state.SetAnimation(1, "talk_" + currentActor.expression, false);
    }

    public void SetStateDimmed(bool toBeDimmed)
    {
        // isDimmed starts false, so an initial call with false does nothing.
        if (isDimmed == toBeDimmed)
            return;

        MeshRenderer render = NPCPortrait.GetComponent<MeshRenderer>();
        MaterialPropertyBlock mpb = new MaterialPropertyBlock();
        int colorID = Shader.PropertyToID("_Color");
        render.SetPropertyBlock(mpb);

        if (toBeDimmed)
        {
            mpb.SetColor(colorID, new Color(.78431372549019607843137254902f, .78431372549019607843137254902f, .78431372549019607843137254902f));
            render.SetPropertyBlock(mpb);
        }
        else
        {
            mpb.SetColor(colorID, Color.white);
            NPCPortrait.GetComponent<MeshRenderer>().SetPropertyBlock(mpb);
        }
        isDimmed = toBeDimmed;
    }
}
