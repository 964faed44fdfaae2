/*
 * Walks a character from its current tile to a destination tile. The walk direction comes from the
 * angle between tile centers, and speed and animation time scale depend on the kind of move. Start
 * captures both tiles and the target point. Update steps toward it each frame and, on arrival,
 * records the new tile position before the callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveTask : ActionTask
{
    private System.Action _callback;

    private Tile _curTile, _destTile;
    private List<Tile> _path;
    private Vector3 _destPos;

    private float _moveSpeed;
    private float _angleBetweenCurAndDest;
    private bool _isActive;

    public override bool IsActive { get { return _isActive; } }
    public override void Start(Tile dest, float speed = 1f, System.Action callback = null)
    {
        // The current tile is looked up from the map by camp and stored tile position, so that
        // position must be up to date.
        _curTile = RefTileMap.GetTile(target.Camp, target.TilePosition);
        _destTile = dest;
        _destPos = dest.transform.position;
        _moveSpeed = speed * 1.5f;

        // 일차원 이동 시 (row 같으면)
        if (_curTile.tilePos.row == _destTile.tilePos.row)
        {
            // 스킬타일좌표 swap & warp 시 추가 이동
            if ((_destTile.RelatedSkillTile?.SupFXsOnTile.Exists(x => (x.SupType == SupportType.R_DROPIN_ST || x.SupType == SupportType.R_WARP_ST)) ?? false)
                && _destTile.tilePos.lane == DIConstants.LaneNumOfSkillTile)
            {
                // On a same-row move onto the skill-tile lane carrying a drop-in or warp effect,
                // the point shifts 0.7 along x, positive for SEASIDE.
                _destPos.x += target.Camp == CampType.SEASIDE ? 0.7f : -0.7f;
            }
        }

        // 몬스터 이동속도
        if (_destTile.type >= TileType.Battle)
        {
            // This relies on TileType ordering, so every type declared at or after Battle
            // counts. timeScale follows speed so steps match movement, e.g. speed 1 gives 1.5 × 2
            // = 3.
            _moveSpeed *= 2f;
            target.AnimationController.SkeletonAnimation.timeScale = _moveSpeed;
        }// 우리 캐릭터 이동속도
        else
        {
            // 일차원걷기일 때 속도 높이기
            if (_curTile.tilePos.row == _destTile.tilePos.row)
            {
                // Same-row moves of own characters go 1.7 times faster, e.g. speed 1 gives 1.5 ×
                // 1.7 = 2.55; other moves keep the current time scale.
                _moveSpeed *= 1.7f;
                target.AnimationController.SkeletonAnimation.timeScale = _moveSpeed;
            }
        }

        _callback = callback;
        _isActive = true;

        Vector3 vecFromCurToDest = _destTile.transform.position - _curTile.transform.position;
        // The angle uses tile centers, not _destPos, so the x shift above does not change facing.
        _angleBetweenCurAndDest = Mathf.Atan2(vecFromCurToDest.y, vecFromCurToDest.x) * Mathf.Rad2Deg;
    }

    public override void Update(float dt)
    {
        if (!_isActive) return;

        // Within 45 degrees of horizontal the character walks left or right; steeper moves use the
        // front walk.
        if (Mathf.Abs(_angleBetweenCurAndDest) >= 135f)
        {
            target.AnimationController.LookToLeft(true);
            if (target.AnimationController.CurrentState != AnimationStateType.Walk)
                target.AnimationController.ChangeState(AnimationStateType.Walk, false);
        }
        else if (Mathf.Abs(_angleBetweenCurAndDest) <= 45f)
        {
            target.AnimationController.LookToLeft(false);
            if (target.AnimationController.CurrentState != AnimationStateType.Walk)
                target.AnimationController.ChangeState(AnimationStateType.Walk, false);
        }
        else
        {
            if (target.AnimationController.CurrentState != AnimationStateType.Walk_front)
                target.AnimationController.ChangeState(AnimationStateType.Walk_front, false);
        }

        Vector3 curPos = target.transform.position;
        Vector3 nextPos = Vector3.MoveTowards(curPos, _destPos, _moveSpeed * dt);
        target.transform.position = nextPos;

        // Arrival uses the pre-step position; the tile position is updated before the callback so
        // the callback sees the new tile.
        if (Vector3.Distance(_destPos, curPos) < 0.05f)
        {
            Stop();
            target.SetupTilePosition(_destTile.tilePos);
            _callback?.Invoke();
        }
    }

    public override void Stop()
    {
        _isActive = false;
    }
}
