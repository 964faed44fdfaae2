/*
 * Runs the attic scene. It loads the room for the current stage and, once the room is ready,
 * places a speech-bubble indicator over each of its objects. It also tracks the one object Sara
 * currently touches and routes the UI Submit, Cancel and RightClick actions. InteractWithObject
 * hides the UIs and unhooks input, then opens the collection popup or starts a dialogue. The
 * finish callbacks of the popup and of the dialogue restore the UIs and re-hook input after a
 * half-second delay.
 */
using UnityEngine;
using UnityEngine.InputSystem;

using MoreMountains.Feedbacks;

public class InnAtticManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it holds the last manager awakened; other classes reach the scene
    /// through Instance.
    /// </summary>
    private static InnAtticManager _instance;
    public static InnAtticManager Instance => _instance;

    [SerializeField]
    private AtticPlayableChar _sara;
    public AtticPlayableChar Sara => _sara;

    [SerializeField]
    private GameObject _uiBalloonsRoot;
    [SerializeField]
    private GameObject _uiInstruction;
    [SerializeField]
    private GameObject _uiLayer;
    [SerializeField]
    private GameObject _uiRefInteractDiag;

    [SerializeField]
    private MMFeedbacks[] _mmFeedbacks;
    /// <summary>
    /// The object Sara currently overlaps. Only one is focused at a time, and it is null when she
    /// touches none.
    /// </summary>
    private AtticObject _curCollisedObj;
    public bool IsSaraMoving => _sara.IsMoving;


    private void Awake()
    {
        _instance = this;
    }


    /// <summary>
    /// Returns the zero vector when no room group has loaded yet, so callers must read (0,0) as no
    /// range.
    /// </summary>
    public Vector2 GetPlayableRangeXAtCurrentRoom()
    {
        var curRoomGroup = AtticRoomLoader.Instance.CurrentRoomGroup;
        if (curRoomGroup == null)
            return Vector2.zero;

        return curRoomGroup.GetPlayableRangeX();
    }
    
    /// <summary>
    /// The stage number comes from record data; for example, stage 3 makes InitRoom load
    /// "AtticLobby_s03".
    /// </summary>
    public void LoadScene()
    {
        int stageNum = RecordDataManager.Instance.CurStageNum;
        InitRoom(stageNum);

        // 초기 진입시 컬렉션 기록 보여주기 이펙트
        Managers.Instance.CurTotalCollection.RecordTotalCollection_InnAttic(stageNum);
    }

    /// <summary>
    /// Hooking handlers here and unhooking them in OnDisable ties input handling to whether this
    /// component is active.
    /// </summary>
    private void OnEnable()
    {
        SetAtticInputAction(true);
    }

    private void OnDisable()
    {
        SetAtticInputAction(false);
    }

    /// <summary>
    /// Adding handlers is not guarded, so true and false calls must stay paired. Two true calls in
    /// a row would attach each handler twice.
    /// </summary>
    public void SetAtticInputAction(bool isActive)
    {
        if (isActive)
        {
            Managers.Instance.InputActions.FindActionMap("UI")
                .FindAction("Submit").performed += OnPlay;
            Managers.Instance.InputActions.FindActionMap("UI")
                .FindAction("Cancel").performed += OnCancel;
            // RightClick shares OnCancel with Cancel.
            Managers.Instance.InputActions.FindActionMap("UI")
                .FindAction("RightClick").performed += OnCancel;
        }
        else
        {
            Managers.Instance.InputActions.FindActionMap("UI")
                .FindAction("Submit").performed -= OnPlay;
            Managers.Instance.InputActions.FindActionMap("UI")
                .FindAction("Cancel").performed -= OnCancel;
            Managers.Instance.InputActions.FindActionMap("UI")
                .FindAction("RightClick").performed -= OnCancel;    
        }
    }

    public void InitRoom(int stageNum)
    {
        // The "00" format pads to two digits: 3 becomes "03", and 12 stays "12".
        string stage = $"{stageNum:00}";
        System.Action callback = () =>
        {
            // Indicators are placed only after the loader reports the room ready, because they
            // read the room's object positions.
            SetObjectIndicatorsOnRoom();
        };

        AtticRoomLoader.Instance.LoadRoom("AtticLobby_s" + stage, callback);
    }

    public void MoveSaraTo(Vector2 destination, System.Action callback = null)
    {
        _sara.StartMoving(destination, callback);
        // Lobby key input stays off while Sara walks; StopSaraMoving turns it back on.
        InnLobbyView.Instance.SetKeyInputOnLobbyView(false);
    }

    public void InteractWithObject(AtticObject atticObj)
    {
        switch (atticObj.ObjectType)
        {
            case AtticObjectType.OBJECT:
                // Only an object named "collection" plays the first feedback, but every OBJECT
                // type opens the collection popup.
                if (atticObj.AtticDiagName == "collection")
                {
                    _mmFeedbacks[0].PlayFeedbacks();
                }

                OpenCollectionPopup();

                break;

            // Covers all types except OBJECT and WISP. Its finish callback returns the object to
            // idle, restores the UIs and re-hooks input after the delay.
            default:
                UIAtticDialogue.Instance.Begin(atticObj.AtticDiagName, atticObj,
                        () =>
                        {
                            atticObj.animController.SetState(AtticObject.AtticObjectState.IDLE);
                            SetActiveUIs(true);

                            StartCoroutine(DelayActiveInputKey());
                        });
                break;
            // WISP starts nothing here, but the common steps below still run.
            case AtticObjectType.WISP: break;
        }

		// These steps run after the switch for every type, so the popup or dialogue is already
		// open when the UIs and input are switched off.
		_sara.LookAtThis(atticObj.transform);

        SetActiveUIs(false);
        SetAtticInputAction(false);
    }

    private System.Collections.IEnumerator DelayActiveInputKey()
	{
		// Input is re-hooked only after half a second, so presses during that window are not
		// handled here.
		yield return new WaitForSeconds(0.5f);
        SetAtticInputAction(true);
    }	

    /// <summary>
    /// Switches the attic UI layer together with the lobby's preparation button and lobby key
    /// input.
    /// </summary>
    public void SetActiveUIs(bool isActive)
    {
        _uiLayer.SetActive(isActive);
        InnLobbyView.Instance.SetEnablePreparationBtn(isActive);
        InnLobbyView.Instance.SetKeyInputOnLobbyView(isActive);
    }

    public void FocusObjectByCollision(AtticObject collisedObj)
    {
        // Repeated reports of the same object return here, so OnFocus runs once per new contact.
        // The previous object is unfocused before the new one is focused. To clear focus, use
        // UnfocusObject rather than a null argument.
        if (_curCollisedObj == collisedObj)
        {
            return;
        }

        // 벗어난 오브젝트 Unfocus
        if (_curCollisedObj != null)
        {
            _curCollisedObj.OnUnfocus();
        }

        // 새로 들어온 오브젝트 Focus
        _curCollisedObj = collisedObj;
        _curCollisedObj.OnFocus(true);
    }

    public void UnfocusObject()
    {
        if (_curCollisedObj != null)
        {
            _curCollisedObj.OnUnfocus();
        }

        _curCollisedObj = null;
    }

    /// <summary>
    /// Lobby key input goes off as the popup opens. The close callback plays the second feedback,
    /// restores the UIs and key input, and re-hooks attic input after the delay.
    /// </summary>
    public void OpenCollectionPopup()
    {
        UICollectionPopup.Instance.Show(
            () =>
            {
                _mmFeedbacks[1].PlayFeedbacks();

                SetActiveUIs(true);
                InnLobbyView.Instance.SetKeyInputOnLobbyView(true);

                StartCoroutine(DelayActiveInputKey());
            });

        InnLobbyView.Instance.SetKeyInputOnLobbyView(false);
    }

    public void StopSaraMoving()
    {
        if (_sara.IsMoving)
        {
            _sara.StopAutoMoving();
        }

        // Key input is re-enabled even when Sara was already standing still.
        InnLobbyView.Instance.SetKeyInputOnLobbyView(true);
    }

    private void SetObjectIndicatorsOnRoom()
    {
        var curRoomGroup = AtticRoomLoader.Instance.CurrentRoomGroup;
        if (curRoomGroup == null)
            return;

        AtticObject[] atticObjs = curRoomGroup.AtticObjects;

        for (int i = 0; i < atticObjs.Length; i++)
        {
            // The balloon anchor is projected to main-camera viewport coordinates, then into
            // UI-camera world space, so the bubble sits over the object on screen.
            // InverseTransformVector then maps it into local space without applying this
            // transform's position.
            Vector3 balloonPos = Camera.main.WorldToViewportPoint(atticObjs[i].GetBalloonPosition());
            balloonPos = UICamera.mainCamera.ViewportToWorldPoint(balloonPos);
            Vector3 localBalloonPos = transform.InverseTransformVector(balloonPos);

            // Each bubble is parented under the balloon root and reset to unit scale. It is then
            // linked both ways with its object through speechBubbleUI and InitIndicator.
            var balloonObj = (Component)UILoader.Spawn(_uiRefInteractDiag);
            balloonObj.transform.SetParent(_uiBalloonsRoot.transform);
            balloonObj.transform.SetAsLastSibling();
            balloonObj.transform.localScale = Vector3.one;
            balloonObj.transform.localPosition = localBalloonPos;
            balloonObj.gameObject.SetActive(true);

            var indicator = balloonObj.GetComponent<UIAtticIndicator>();
            atticObjs[i].speechBubbleUI = indicator;
            indicator.InitIndicator(atticObjs[i]);
        }
    }

    private void OnPlay(InputAction.CallbackContext context)
    {
        // An open popup, an open function popup, an active attic dialogue or an unfinished
        // portrait dialogue each block the press. Only after all four checks pass does the focused
        // object run its action.
        if (PopupBase.Popups.Count > 0)
            return;

        if (FunctionPopupBase.Popups.Count > 0)
            return;
        
		if (AtticDialogueManager.isActive)
			return;
			
        if(!DialoguePortraitPopup.Instance.isEnd)
            return;

        if (_curCollisedObj != null)
        {
            _curCollisedObj.PlayAction();
        }
    }

    private void OnCancel(InputAction.CallbackContext context)
    {
        // These are the same four guards as in OnPlay; once past them, a cancel only stops Sara if
        // she is walking.
        if (PopupBase.Popups.Count > 0)
            return;

        if (FunctionPopupBase.Popups.Count > 0)
            return;
        
		if (AtticDialogueManager.isActive)
			return;
			
        if(!DialoguePortraitPopup.Instance.isEnd)
            return;

        if (IsSaraMoving)
        {
            StopSaraMoving();
        }
    }
}
