/*
 * Shows one stage tile inside a speech-balloon frame and stacks visitor thumbnails on it.
 * SetBoardTile instantiates the tile prefab under this object and sizes the balloon to it.
 * ShowAsRoomTile or InitAsFacilTile then looks up the tile by the stored build ID, initialises the
 * tile group and records its capacity. Each added visitor takes the thumbnail slot whose index is
 * the current count of _refCharacters, so no more visitors than _charThumbs holds can be added
 * before Hide clears every slot. Row positions are centred on _maxCapacity, so a tile should be
 * initialised before visitors are added.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Febucci.UI;

public class UIBoardTileOnStage : MonoBehaviour
{
   /// <summary>
   /// Characters currently shown, in slot order. Its Count is both the index of the next free slot
   /// in _charThumbs and the row index passed to CalculateCharThumbPosition.
   /// </summary>
   private List<CharacterInStage> _refCharacters = new List<CharacterInStage>();

   /// <summary>
   /// Fixed pool of thumbnail slots reused between fills; ClearCharList empties and hides every one
   /// of them.
   /// </summary>
   [SerializeField] private UICharThumbForBoardTile[] _charThumbs;
   [SerializeField] private MoreMountains.Feedbacks.MMFeedbacks _feedbackInteraction;
   [SerializeField] private UISprite _imgBalloonFrame;
   [SerializeField] private UISprite _imgBalloonTail;
   [SerializeField] private UISprite _imgBalloonShadow;
   [SerializeField] private GameObject _aniseSign;
   [SerializeField] private GameObject _aniseBorderFx;
   [SerializeField] private UILabel _aniseEmptyStock;
   /// <summary>
   /// Tweens restarted only when a facility visitor matches the active anise event and anise stock
   /// was used.
   /// </summary>
   [SerializeField] private TweenRestartOnEnable[] _aniseFxAtFacilUsings;


   private UIBoardTileGroup _boardTile;
   private string _refBuildID;
   /// <summary>
   /// Number of row places used to centre the thumbnails; taken from the found room or facility
   /// tile.
   /// </summary>
   private int _maxCapacity;

   
   /// <summary>
   /// The anise sign and border effect are switched off after loading so the tile starts in the
   /// plain balloon style.
   /// </summary>
   public void SetBoardTile(string tileBuildID, string tilePrefabName)
   {
      LoadBoardTile(tileBuildID, tilePrefabName);
      _aniseBorderFx.SetActive(false);
      _aniseSign.SetActive(false);
   }

   private void LoadBoardTile(string tileBuildID, string tilePrefabName)
   {
      // If the prefab is not found, the method logs and returns, and _boardTile and _refBuildID
      // keep their previous values.
      Object boardTile = Resources.Load("Prefabs/InnBoardTiles/" + tilePrefabName);
      if (boardTile == null)
      {
         Debug.Log(("'" + tilePrefabName + "' doesn't exist."));
         return;
      }

      GameObject resObj = Instantiate(boardTile, Vector3.zero, Quaternion.identity) as GameObject;
      resObj.transform.SetParent(this.transform);
      // Scale and position are set after parenting, so they are local to this object: the tile
      // sits at its origin at 0.9 size.
      resObj.transform.localScale = Vector3.one * 0.9f;
      resObj.transform.localPosition = Vector3.zero;

      _boardTile = resObj.GetComponent<UIBoardTileGroup>();
      _refBuildID = tileBuildID;
      // ReflectBalloonSize reads _boardTile, so it has to run after _boardTile is assigned above.
      ReflectBalloonSize();
   }


   public void ShowAsRoomTile(bool isEnterInn)
   {
      // The object is activated before the lookup, so it stays visible even when no room tile is
      // found. In that case capacity and visitors are left as they were.
      this.gameObject.SetActive(true);
      RoomTile foundRoomTile = InnTileManager.Instance.FindRoomTileAtStage(_refBuildID);
      if (foundRoomTile == null)
         return;
      _boardTile.Init(foundRoomTile, false);

      // Capacity is read only once a room tile was found.
      _maxCapacity = foundRoomTile.Capacity;
      
      // Visitors already in the room are placed without animation, and only on entering the inn.
      if (isEnterInn)
      {
         foreach (var visitor in foundRoomTile.Visitors)
         {
            InitVisitorAlreadyCheckedIn(visitor);
         }
      }
      
      // Passing true for rooms turns the balloon upside down; facilities pass false.
      RotateBalloonByCampType(foundRoomTile.BelongingCamp, true);
   }

   /// <summary>
   /// Adds a visitor to a room tile. The thumbnail starts at the portal skill tile or at the room
   /// info panel and tweens to its row place over 0.3 s. When the tween ends, it plays the landing
   /// and income text effects and refreshes the tile info. The character is appended last, so the
   /// row index used for the tween equals charCount.
   /// </summary>
   public void AddVisitor(CharacterInStage character, UsingInfoAtRoom roomInfo)
   {
      int charCount = this._refCharacters.Count;
      var targetThumb = this._charThumbs[charCount];
      
      targetThumb.SetCharacterThumbnail(character);
      targetThumb.gameObject.SetActive(true);

      // The portal start point is used only outside the EnterInn phase, while the skill found by
      // this UName is in the ON_USING state.
      var feeSkill = SkillManager.Instance.MoveSkills.Find(x => x.UName == "mSkill_May_SimplePortal");
      if (PhaseManager.Instance.CurrentType != PhaseType.EnterInn && feeSkill != null && feeSkill.State == SkillState.ON_USING)
      {
         Vector3 SkillTilePos = Vector3.zero;
         var ListAdvSkillTiles = StageView.Instance.SkillTileMap.AdvSkillTiles;
         var ListPilSkillTiles = StageView.Instance.SkillTileMap.PilSkillTiles;

         foreach (var Skiitile in ListAdvSkillTiles)
         {
            if (Skiitile.RefSkillOnTile?.UName == feeSkill.UName)
            {
               SkillTilePos = Skiitile.transform.position;
               break;
            }
         }

         // Vector3.zero means not found here, so the pil tiles are searched only when no adv tile
         // holds the skill. If neither list holds it, the start is computed from the origin.
         if (SkillTilePos == Vector3.zero)
         {
            foreach (var Skiitile in ListPilSkillTiles)
            {
               if (Skiitile.RefSkillOnTile?.UName == feeSkill.UName )
               {
                  SkillTilePos = Skiitile.transform.position;
                  break;
               }
            }
         }
         
         // Maps the main camera's world point to viewport coordinates, then to a world point of
         // the UI camera, so the thumbnail appears over the skill tile on screen.
         var saveViewPos = Camera.main.WorldToViewportPoint(SkillTilePos);
         saveViewPos = UICamera.mainCamera.ViewportToWorldPoint(saveViewPos);
         targetThumb.transform.position = saveViewPos;
         targetThumb.transform.localPosition += new Vector3(0, -40, 0);
      }
      else
      {
         targetThumb.transform.position = StageView.Instance.StageRoomInfo.transform.position;
         targetThumb.transform.localPosition += new Vector3(0, -80, 0);
      }
      
      if (roomInfo.isFavorite)
      {
         targetThumb.PlayFavoriteEffect();
      }
      if (roomInfo.isOccurHpn)
      {
         targetThumb.SetHpnIcon();
      }
      // System.Random.Next(-5,5) excludes the upper bound, so the tilt is -5 to 4 degrees.
      targetThumb.transform.localRotation = Quaternion.Euler(0,0, new System.Random().Next(-5,5));
      TweenPosition.Begin(targetThumb.gameObject, 0.3f, CalculateCharThumbPosition(this._refCharacters.Count))
         .SetOnFinished(() =>
         {
            targetThumb.PlayDownEffect();
            _feedbackInteraction.gameObject.SetActive(true);
            // Text rows stack 32 units apart. Gold uses row 0, and tip and doubt take the next
            // rows only when they are non-zero. For example, tip 0 and doubt 3 put doubt on row 1.
            var curEffNums = 0;
            
            PlayTextEffect(targetThumb.transform, VisitorIncomeType.GOLD ,(int)roomInfo.totalCharge, character.Camp, curEffNums);
            // PlayTextEffect already skips zero values; this check also keeps the row counter from
            // advancing for them.
            if (roomInfo.tip != 0)
            {
               PlayTextEffect(targetThumb.transform, VisitorIncomeType.TIP, (int)roomInfo.tip, character.Camp, ++curEffNums);
            }
            if (roomInfo.varDoubt != 0)
            {
               PlayTextEffect(targetThumb.transform, VisitorIncomeType.DOUBT, (int)roomInfo.varDoubt, character.Camp, ++curEffNums);
            }
            if (roomInfo.hasDoubleTip)
            {
               // The string overload ignores rows and places the text at a fixed 48 units below
               // the thumbnail.
               PlayTextEffect(targetThumb.transform, "Tipx2!");
            }

            _boardTile.UpdateTileInfo();
         });
      
      // The TweenScale is optional; it is reset first so it replays each time the slot is reused.
      var tweenScale = targetThumb.GetComponent<TweenScale>();
      if (tweenScale != null)
      {
         tweenScale.ResetToBeginning();
         tweenScale.PlayForward();
      }

      // The drop sound plays 0.1 s after the move tween starts.
      StartCoroutine(PlayDropSound(0.1f));
      this._refCharacters.Add(character);
   }

   /// <summary>
   /// Places a visitor who stays, directly at its row place with no move tween. Only the doubt
   /// change is shown as text, on row 0, followed by the staying effect.
   /// </summary>
   public void AddStayingVisitor(CharacterInStage character, UsingInfoAtRoom roomInfo)
   {
      int charCount = this._refCharacters.Count;
      var targetThumb = this._charThumbs[charCount];
      
      targetThumb.SetCharacterThumbnail(character);
      targetThumb.gameObject.SetActive(true);
      targetThumb.transform.localPosition = CalculateCharThumbPosition(this._refCharacters.Count);
      targetThumb.transform.localRotation = Quaternion.Euler(0,0, new System.Random().Next(-5,5));
         
      if (roomInfo.isFavorite)
      {
         targetThumb.PlayFavoriteEffect();
      }
      if (roomInfo.isOccurHpn)
      {
         targetThumb.SetHpnIcon();
      }
      if (roomInfo.varDoubt != 0)
      {
         PlayTextEffect(targetThumb.transform, VisitorIncomeType.DOUBT, (int)roomInfo.varDoubt, character.Camp, 0);
      }

      targetThumb.PlayStayingEffect();
      this._refCharacters.Add(character);
   }

   IEnumerator PlayDropSound(float delayTime)
   {
      yield return new WaitForSeconds(delayTime);
      SoundManager.Instance.PlaySoundByName("sfx_tile_drop");
   } 



   /// <summary>
   /// Like the room path, nothing further is set up when the lookup returns
   /// null.
   /// </summary>
   public void InitAsFacilTile()
   {
      FacilTile foundFacilTile = InnTileManager.Instance.FindFacilTileAtStage(_refBuildID);
      if (foundFacilTile == null)
         return;
      _boardTile.Init(foundFacilTile, false);
      
      _maxCapacity = foundFacilTile.Capacity; 
      // Passing false keeps the facility balloon upright; only the camp decides the mirroring.
      RotateBalloonByCampType(foundFacilTile.BelongingCamp, false);
   }
   
   /// <summary>
   /// Adds a visitor to a facility tile. The thumbnail starts 40 units above its row place and
   /// drops onto it over 0.2 s. The balloon style is updated for each visitor from the facility
   /// type and the anise stock flag.
   /// </summary>
   public void AddVisitor(CharacterInStage character, UsingInfoAtFacil facilInfo)
   {
      int charCount = this._refCharacters.Count;
      var targetThumb = this._charThumbs[charCount];
      
      targetThumb.SetCharacterThumbnail(character);
      targetThumb.gameObject.SetActive(true);

      // The facility is looked up by the build ID carried in facilInfo, and its FacilityType is
      // passed on as an int.
      var curType = InnTileManager.Instance.FindFacilTileAtStage(facilInfo.buildID).FacilityType;
      SetBalloonStyleForFacil((int)curType, facilInfo.useAniseStock);

      if (facilInfo.isFavorite)
      {
         targetThumb.PlayFavoriteEffect();
      }
      if (facilInfo.isOccurHpn)
      {
         targetThumb.SetHpnIcon();
      }

      targetThumb.transform.localRotation = Quaternion.Euler(0,0, new System.Random().Next(-5,5));
      targetThumb.transform.localPosition = CalculateCharThumbPosition(this._refCharacters.Count) + new Vector3(0, 40, 0);
      
      TweenPosition.Begin(targetThumb.gameObject, 0.2f, CalculateCharThumbPosition(this._refCharacters.Count))
         .SetOnFinished(() =>
         {
            targetThumb.PlayDownEffect();
            _feedbackInteraction.gameObject.SetActive(true);
            int curEffNums = 0;
            
            // Gold takes the default row 0; tip and doubt stack on rows 1 and 2 as in the room
            // path.
            PlayTextEffect(targetThumb.transform, VisitorIncomeType.GOLD ,(int)facilInfo.totalCharge, character.Camp);
            if (facilInfo.tip != 0)
            {
               PlayTextEffect(targetThumb.transform, VisitorIncomeType.TIP, (int)facilInfo.tip, character.Camp, ++curEffNums);
            }
            if (facilInfo.varDoubt != 0)
            {
               PlayTextEffect(targetThumb.transform, VisitorIncomeType.DOUBT, (int)facilInfo.varDoubt, character.Camp, ++curEffNums);
            }
            if (facilInfo.hasDoubleTip)
            {
               PlayTextEffect(targetThumb.transform, "Tipx2!");
            }
            if (facilInfo.isOccurHpn)
            {
               PlayTextEffect(targetThumb.transform, "Event!");
            }
            
            // The tile's own sound plays when the drop ends; the drop sound below plays at once,
            // without the delay the room path uses.
            SoundManager.Instance.PlaySoundByName(_boardTile.SfxNameOnTile);
         });
      
      var tweenScale = targetThumb.GetComponent<TweenScale>();
      if (tweenScale != null)
      {
         tweenScale.ResetToBeginning();
         tweenScale.PlayForward();
      }
      
      SoundManager.Instance.PlaySoundByName("sfx_tile_drop");
      this._refCharacters.Add(character);
   }


   /// <summary>
   /// Hiding also clears every slot, so the next fill starts again at slot 0.
   /// </summary>
   public void Hide()
   {
      this.gameObject.SetActive(false);
      ClearCharList();
   }

   private void ReflectBalloonSize()
   {
      // The frame is 16 units larger than the tile image in each direction, and the shadow matches
      // the image. For example, a 200x120 image gives a 216x136 frame and a 200x120 shadow.
      int offset = 16;
      Vector2 tileSize = _boardTile.BaseTile.GetTileImageSize();
      _imgBalloonFrame.width = (int)tileSize.x + offset;
      _imgBalloonFrame.height = (int)tileSize.y + offset;
      _imgBalloonShadow.width = (int)tileSize.x;
      _imgBalloonShadow.height = (int)tileSize.y;
   }

   /// <summary>
   /// Uses the anise look only when the anise event is active and its facility type equals this
   /// facility's type. The frame and tail are tinted and the sign is shown; the border effect and
   /// tweens run only with stock. Without stock, the label shows "0"; otherwise it is empty. Any
   /// other case restores white and hides both anise objects.
   /// </summary>
   private void SetBalloonStyleForFacil(int intCurFacilType, bool isAeStocked)
   {
      var aeElementCtl = InnManagerOnStage.Instance.AniseEventCon;
      
      bool isMatchToAnise = aeElementCtl.IsActive && (aeElementCtl.AeFacilType == intCurFacilType);

      if (isMatchToAnise)
      {
            this._imgBalloonFrame.color = this._imgBalloonTail.color = (UIColor.Anise800);
            _aniseBorderFx.SetActive(isAeStocked);
            _aniseSign.SetActive(true);
            
            if (isAeStocked)
            {
                  foreach (var aniseFx in _aniseFxAtFacilUsings)
                  {
                        aniseFx.Play();
                  }
            }

            _aniseEmptyStock.text = isAeStocked ? "" : "0";
      }
      else
      {
            _imgBalloonFrame.color = _imgBalloonTail.color = UIColor.White;
            _aniseBorderFx.SetActive(false);
            _aniseSign.SetActive(false);
      }
   }

   private void RotateBalloonByCampType(CampType campType, bool isRoom)
   {
      // X 180 turns room balloons upside down. Y is 0 for SEASIDE and 180 for every other camp,
      // which mirrors the balloon horizontally.
      _imgBalloonFrame.transform.localRotation = Quaternion.Euler(isRoom ? 180 : 0, campType == CampType.SEASIDE ? 0 : 180 , 0);
   }

   /// <summary>
   /// Fills the next slot for a visitor already in the room, with no tilt, tween or effect.
   /// </summary>
   private void InitVisitorAlreadyCheckedIn(CharacterInStage character)
   {
      int charCount = this._refCharacters.Count;
      var targetThumb = this._charThumbs[charCount];
      targetThumb.SetCharacterThumbnail(character);
      targetThumb.gameObject.SetActive(true);
      targetThumb.transform.localPosition = CalculateCharThumbPosition(this._refCharacters.Count);
      _refCharacters.Add(character);
   }


   /// <summary>
   /// Centres the row on zero: offset = (capacity - 1) / 2 and x = (index - offset) * 100, plus
   /// jitter of -5 to 4 in x and -20 to 19 in y. For example, with capacity 3, indices 0, 1 and 2
   /// give about -100, 0 and 100.
   /// </summary>
   private Vector3 CalculateCharThumbPosition(int nIndex)
   {
      System.Random ran = new System.Random();
      float offset = (this._maxCapacity - 1) * 0.5f;
      Vector3 retPos = new Vector3((nIndex - offset) * 100, 0, 0);
      return new Vector3(retPos.x + ran.Next(-5, 5), ran.Next(-20, 20), 0);
   }

   private void ClearCharList()
   {
      this._refCharacters.Clear();

      for (int i = 0; i < this._charThumbs.Length; i++)
      {
         this._charThumbs[i].SetEmpty();
         this._charThumbs[i].gameObject.SetActive(false);
      }
   }

   /// <summary>
   /// The image width is scaled by this object's local scale only; the height below works the same
   /// way.
   /// </summary>
   public float GetTileWidth()
   {
      return _boardTile.BaseTile.GetTileImageSize().x * this.gameObject.transform.localScale.x;
   }

   public float GetTileHeight()
   {
      return _boardTile.BaseTile.GetTileImageSize().y * this.gameObject.transform.localScale.y;
   }

   /// <summary>
   /// Zero values spawn nothing. Local scale is the inverse of this object's parent's X scale, so a
   /// parent at 0.5 gives 2. The text sits at x -8 to 7 and y = index * 32 + 60, so row 2 is at
   /// 124.
   /// </summary>
   private void PlayTextEffect(Transform charPos, VisitorIncomeType statType, int var, CampType camp, int nIndex = 0)
   {
      if (var != 0)
      {
         var effect = UILoader.SpawnByPath("Prefabs/Effects/VfxGetStatsText");
         effect.transform.SetParent(charPos);
         effect.transform.localScale = Vector3.one / this.transform.parent.localScale.x;
         effect.transform.localPosition = new Vector3(Random.Range(-8, 8), nIndex * 32 + 60, 0);
         effect.GetComponent<VfxGetStatsText>().Play(statType, var, camp);
      }
   }

   /// <summary>
   /// An empty string spawns nothing; any other text appears 48 units below the given transform.
   /// </summary>
   private void PlayTextEffect(Transform charPos, string effectText)
   {
      if (effectText != "")
      {
         var effect = UILoader.SpawnByPath("Prefabs/Effects/VfxGetStatsText");
         effect.transform.SetParent(charPos);
         effect.transform.localScale = Vector3.one / this.transform.parent.localScale.x;
         effect.transform.localPosition = new Vector3(0, -48f, 0);
         effect.GetComponent<VfxGetStatsText>().Play(effectText);
      }
   }
}
