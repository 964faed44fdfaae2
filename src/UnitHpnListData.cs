/*
 * Holds one row of hpn names for three levels; each level has a facility subtype, a base hpn, and
 * one, two or three variants for levels 1, 2 and 3.
 */
using UnityEngine;

public class UnitHpnListData
{
    public int uid;
    public string uName;
    public FacilitySubType lv1_tileSubType;
    public string lv1_hpn;
    public string lv1_hpnVarA;
    public FacilitySubType lv2_tileSubType;
    public string lv2_hpn;
    public string lv2_hpnVarA;
    public string lv2_hpnVarB;
    public FacilitySubType lv3_tileSubType;
    public string lv3_hpn;
    public string lv3_hpnVarA;
    public string lv3_hpnVarB;
    public string lv3_hpnVarC;
}
