/*
 * Expression icon for one comment type, found by ExpressionType and shown or hidden by toggling
 * its GameObject.
 */
using UnityEngine;

public class UIDiagCommentExpression : MonoBehaviour
{
    [SerializeField]
    private AtticCommentType _expressionType;
    public AtticCommentType ExpressionType => _expressionType;

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Copies only the target's world position.
    /// </summary>
    public void SetPosition(Transform transTarget)
    {
        transform.position = transTarget.position;
    }
}
