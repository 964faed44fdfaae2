/*
 * Drives the attic dialogue box. Begin subscribes to AtticDialogueManager's node-change and end
 * events, shows the container and starts the named dialogue. On each node change, the comment root
 * moves over the speaker and either balloon text or an expression icon is shown, with the node's
 * audio. Advancing is blocked while _animatingText is set. EndDialogue unsubscribes, closes the
 * box and runs the callback given to Begin.
 */
using UnityEngine;
using Febucci.UI;

// 인앤애티르 대사 컨트롤러
public class UIAtticDialogue : MonoBehaviour
{
	private static UIAtticDialogue _instance;
	/// <summary>
	/// When no instance exists, the getter instantiates the prefab from Resources under the popup
	/// layer; GetComponent then assigns the component.
	/// </summary>
	public static UIAtticDialogue Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = Instantiate(Resources.Load("Prefabs/UI/Intermission/UIAtticDialogue"), Vector3.zero, Quaternion.identity) as GameObject;
				go.transform.SetParent(PopupLayer.Instance.transform);
				go.transform.localScale = Vector3.one;
				_instance = go.GetComponent<UIAtticDialogue>();
			}
			return _instance;
		}
	}

	public GameObject dialogueContainer;
	
	[SerializeField] private UIDiagCommentBalloon 		 _diagCommentBalloon;
	[SerializeField] private UIDiagCommentExpression[] 	 _diagCommentExpressions;

	[SerializeField] private GameObject 	_commentRoot;
	[SerializeField] private GameObject 	_btnSkip;
	
	private int 		defaultFontSize;
	private AtticObject _interactingObject;
	private System.Action	_callbackFinish;
	/// <summary>
	/// True while text is typing out or an expression is shown; CallNext ignores requests while it
	/// is set.
	/// </summary>
	private bool 	_animatingText = false;
	
	
	#region INIT
	private void Awake()
	{
		_instance = this;
	}
	
	public void Init()
	{
		
	}
	#endregion
	
	public void Interact()
	{
		// With no active dialogue, this only logs; otherwise it advances the same way as CallNext.
		if ( ! AtticDialogueManager.isActive)
		{
			Debug.Log("There is no dialogue to interact.");
			return;
		}

		CallNext();
	}

	public void Begin(string diagName, AtticObject target = null, System.Action callback = null)
	{
		// Handlers are added before BeginDialogue so the first node change reaches UpdateUI. Every
		// Begin adds them again, so each Begin needs exactly one EndDialogue.
		AtticDialogueManager.OnNodeChange 	+= UpdateUI;
		AtticDialogueManager.OnEnd 			+= EndDialogue;

		_interactingObject = target;

		dialogueContainer.SetActive(true);
		AtticDialogueManager.BeginDialogue(diagName);
		
		_callbackFinish = callback;
	}

	public void CallNext()
	{
		if(_animatingText)
			return;
		
		SoundManager.Instance.PlaySoundByName("sfx_commonbtn_press", 0);
		AtticDialogueManager.Next();
	}

	private void UpdateUI(AtticDialogueManager.NodeData data)
	{
		MouseControl.SetCursor(MouseCursorType.Talking);
		
		ShowDiagComment(data);
		// An empty audio string at the current comment index means that comment plays no sound.
		if(data.audios[data.commentIndex] != "")
			SoundManager.Instance.PlaySoundByName(data.audios[data.commentIndex], 0);
	}

	private void ShowDiagComment(AtticDialogueManager.NodeData data)
	{
		if (data.isPlayer)
		{
			AtticPlayableChar saraObj = InnAtticManager.Instance.Sara;
			_commentRoot.transform.localPosition = CalculateLocalPosition(saraObj.GetBalloonPosition());
			
			// The talk animation starts only for TEXT_TALK, but OnStopAction is set for every
			// comment type so the animation stops when the balloon's text finishes.
			if (data.commentTypes[data.commentIndex] == AtticCommentType.TEXT_TALK)
			{
				saraObj.animController.PlayAnimationTalk();
			}
			_diagCommentBalloon.OnStopAction = () =>
			{
				saraObj.animController.StopAnimationTalk();
			};
		}
		else if(_interactingObject)
		{
			_commentRoot.transform.localPosition = CalculateLocalPosition(_interactingObject.GetBalloonPosition());
			
			if (data.commentTypes[data.commentIndex] == AtticCommentType.TEXT_TALK)
			{
				_interactingObject.animController.PlayAnimationTalk();
			}
			_diagCommentBalloon.OnStopAction = () =>
			{
				_interactingObject.animController.StopAnimationTalk();
			};
		}
		else // EventObject
		{
			// When the speaker is neither the player nor an interacting object, the balloon uses
			// Sara's anchor. No animation starts, and OnStopAction keeps whatever value it had.
			_commentRoot.transform.localPosition = CalculateLocalPosition(InnAtticManager.Instance.Sara.GetBalloonPosition());
		}

		SetComment(data);
	}
	
	/// <summary>
	/// Unsubscribing first prevents a re-entrant OnEnd; the callback is cleared before invoking so
	/// it runs only once.
	/// </summary>
	public void EndDialogue(AtticDialogueManager.NodeData data)
	{
		AtticDialogueManager.OnNodeChange 	-= UpdateUI;
		AtticDialogueManager.OnEnd 			-= EndDialogue;
		
		AtticDialogueManager.EndDialogue();
		dialogueContainer.SetActive(false);

		MouseControl.SetToDefault();
		
		_interactingObject = null;
		System.Action callbackFinish = _callbackFinish;
		_callbackFinish	   = null;
		callbackFinish?.Invoke();
	}
	
	private void OnDisable()
	{
		// Disabling this component runs EndDialogue with null data, so the finish callback also
		// runs when the dialogue object is turned off.
		EndDialogue(null);
	}
	
	private void SetComment(AtticDialogueManager.NodeData data)
	{
		// TEXT_TALK and TEXT_THINK both draw text with the actor name. The other listed types hide
		// the balloon and show the matching expression, and unlisted types do nothing.
		switch (data.commentTypes[data.commentIndex])
		{
			case AtticCommentType.TEXT_TALK :
				_diagCommentBalloon.DrawText(data.comments[data.commentIndex]);
				_diagCommentBalloon.SetActorName(data.actor);
				break;
			
			case AtticCommentType.TEXT_THINK :
				_diagCommentBalloon.DrawText(data.comments[data.commentIndex]);
				_diagCommentBalloon.SetActorName(data.actor);
				break;
			
			case AtticCommentType.EXCITED :
				ShowCommentExpression(AtticCommentType.EXCITED);
				_diagCommentBalloon.Hide();
				break;
			
			case AtticCommentType.DISPLEASED :
				ShowCommentExpression(AtticCommentType.DISPLEASED);
				_diagCommentBalloon.Hide();
				break;
			
			case AtticCommentType.ABSURD :
				ShowCommentExpression(AtticCommentType.ABSURD);
				_diagCommentBalloon.Hide();
				break;

			case AtticCommentType.EXCLAMATION :
				ShowCommentExpression(AtticCommentType.EXCLAMATION);
				_diagCommentBalloon.Hide();
				break;

			case AtticCommentType.DOTDOTDOT :
				ShowCommentExpression(AtticCommentType.DOTDOTDOT);
				_diagCommentBalloon.Hide();
				break;
			
			case AtticCommentType.CURIOUS :
				ShowCommentExpression(AtticCommentType.CURIOUS);
				_diagCommentBalloon.Hide();
				break;
		}
	}
	
	public void SetAnimatingState(bool isAnimating)
	{
		_animatingText = isAnimating;
	}
	
	/// <summary>
	/// Called when typing finishes: it clears the lock, then shows the cursor and runs OnStopAction
	/// through OnStop.
	/// </summary>
	public void OnFinishTextAnimating()
	{
		SetAnimatingState(false);
		_diagCommentBalloon.OnStop();
	}

	public void OnStartTextAnimating()
	{
		SetAnimatingState(true);
	}
	
	private void ShowCommentExpression(AtticCommentType expressionType)
	{
		bool exist = false;
		// The first expression with a matching type is shown and locks advancing. If none matches,
		// a log is written and Interact advances to the next node at once.
		for (int i = 0, max = _diagCommentExpressions.Length; i < max; i++)
		{
			if (_diagCommentExpressions[i].ExpressionType == expressionType)
			{
				SetAnimatingState(true);
				_diagCommentExpressions[i].Show();
				exist = true;
				break;
			}
		}
		

		if ( ! exist)
		{
			Debug.Log($"! {expressionType} does not exist.");
			Interact();
		}
	}

	private Vector3 CalculateLocalPosition(Vector3 refPos)
	{
		// 좌표를 UI 카메라 뷰포트 좌표계 기준으로 변환
		Vector3 balloonPos = Camera.main.WorldToViewportPoint(refPos);
		// Same projection as the room indicators, ending in _commentRoot's local space without
		// that root's position applied.
		balloonPos = UICamera.mainCamera.ViewportToWorldPoint(balloonPos);
		
		return _commentRoot.transform.InverseTransformVector(balloonPos);
	}
}
