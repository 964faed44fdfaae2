using System;
using UnityEngine;

// 내구도 관련 의뢰의 경우 아에 의뢰 자체를 체크해서 처리해야함.
// Type - DURABILITY 
// Param1 - int(n)
//           - (HEAL_IF_LESS) 완료한 의뢰의 내구도를 n%로 회복 
//           - (HEAL_IF_GTEQ) 완료한 의뢰의 내구도를 n회복 
// Param2 - 조건(내구도 조건 76% UPPER) <<   과 같이 내구도가 76%이상이면 
// (사용 예시) DURABILITY | HEAL_IF_GTEQ | 30 | 20~40

public class HpnEffect_Durability : HappeningEffect
{
}
