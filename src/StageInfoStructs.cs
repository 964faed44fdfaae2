/*
 * Bundles display data for Tlc events, up to four worker slots with their costs for such an event,
 * and the charges, tips, stat changes and flags recorded for a use of a facility or a room.
 */
using UnityEngine;

public struct TlcEventInfo
{
    public TlcEventType     eventType;
    public CommonUIState    uiState;
    public string           eventName;
    public string           iconName;
}

public struct TlcWorkerInfo
{
    public TlcEventType     eventType;
    public string           eventName;
    public TlcWorkerState   tlcWorkerState;
    /// <summary>
    /// There are four fixed slots. A slot left at default reads as WISPIE with cost 0, not as NONE,
    /// because WISPIE is WorkerType's zero.
    /// </summary>
    public WorkerType       workerType1;
    public int              workerCost1;
    public WorkerType       workerType2;
    public int              workerCost2;
    public WorkerType       workerType3;
    public int              workerCost3;
    public WorkerType       workerType4;
    public int              workerCost4;
}

public struct UsingInfoAtFacil
{
    public string   buildID;
    public short    totalCharge;
    public short    charge;
    public bool     hasMoreCharge;
    public short    tip;
    public bool     hasDoubleTip;
    /// <summary>
    /// The var fields are sbyte, so each holds a change from -128 to 127.
    /// </summary>
    public sbyte    varFame;
    public sbyte    varDoubt;
    public sbyte    varAbilOper;
    public sbyte    varAbilServ;
    public sbyte    varAbilFood;
    public bool     isOccurHpn;
    public bool     isFavorite;
    public bool     useAniseStock;
}

public struct UsingInfoAtRoom
{
    public string   buildID;
    public short    totalCharge;
    public short    charge;
    public short    tip;
    public bool     hasDoubleTip;
    public sbyte    varFame;
    public sbyte    varDoubt;
    public sbyte    varAbilOper;
    public sbyte    varAbilServ;
    public sbyte    varAbilFood;
    public bool     isOccurHpn;
    /// <summary>
    /// Unlike the facility record, a room record has isCheckIn and lacks hasMoreCharge and
    /// useAniseStock.
    /// </summary>
    public bool     isCheckIn;
    public bool     isFavorite;
}
