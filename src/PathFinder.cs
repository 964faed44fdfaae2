using MoreMountains.Feedbacks;
using Spine;
using Spine.Unity;
using System.Collections.Generic;
using System.Numerics;
using Vector3 = UnityEngine.Vector3;

/// <summary>
/// FindPath always returns an empty list and GetArrivalTile always returns null; callers must
/// handle both results.
/// </summary>
public static class PathFinder
{
    // cur: 시작 좌표, amount: 수식으로 인게임 계산식 적용, camp: 식 적용
    public static List<Tile> FindPath(Vector2 cur, int amount, CampType camp)
    {
        List<Tile> result = new List<Tile>();
        return result;
    }
    // 캐릭터에 대한 계산을 이미 수행해야함
    public static Tile GetArrivalTile(Vector2 cur, int amount, CampType camp)
    {
        return null;
    }
}
