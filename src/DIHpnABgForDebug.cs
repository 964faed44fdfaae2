using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// inspectionDataExportTool에서 수집한 데이터 중, 6장까지의 데이터를 리턴하는 자료구조<br />
/// #20240620 일단 위치는 inspectionDataExportTool에서 hierarchy를 타고 들어가면 됨
/// [방법론] 번역해서 만들어야하는 미술 애셋수 구하는 법<br />
/// 1. inspectionDataExportTool에서 파일 만들기<br />
/// 2. inspectionDataExportTool에서 파일 만든 다음 시간 순으로 정렬한 기존 기준본 파일과 대조하기<br />
/// 3. n로리 : n로리 애셋 n개<br />
/// </summary>
public static class DIHpnABgForDebug
{
    static readonly Dictionary<string, string> _hpnBGMap;
    /// <summary>
    /// HpnInfo (TB) value : bgIDForDebug = 1,2,3,...<br/>
    /// 이 값을 key로 반복문해줘서 bg를 제공해줌<br/>
    /// 이거 예시 -> project99_StandaloneWindows64_data -> StreamingAssets -> lumpdatas -> 2145015680.txt
    /// </summary>
    public static string GetHpnBgByUniqueChar(string charName)
    {
        string result = "";
        // A missing key logs only in debug builds and returns null from TryGetValue, not an empty
        // string.
        if (_hpnBGMap.TryGetValue(charName, out result) == false && Debug.isDebugBuild) Debug.Log("The Dictionary has no key : " + charName + " .");
        return result;
    }

    static DIHpnABgForDebug()
    {
        // Add throws on a duplicate key, so each character key may appear only once or the type
        // initializer fails and every later use of this class throws.
        Dictionary<string, string> map = new Dictionary<string, string>();
        map.Add("beeU01", "illust_hpn_bg_training");
        map.Add("bugU01", "illust_hpn_bg_cafe");
        map.Add("cowU01", "illust_hpn_bg_shop_weapon");
        map.Add("dogU01", "illust_hpn_bg_training");
        map.Add("dwarfU01", "illust_hpn_bg_tavern");
        map.Add("dwarfU02", "illust_hpn_bg_shop_arm");
        map.Add("elfU01", "illust_hpn_bg_taverns_music");
        map.Add("frogU01", "illust_hpn_bg_bistros2_noodle");
        map.Add("humanCleU01", "illust_hpn_bg_cafem_spe");
        map.Add("humanCleU02", "illust_hpn_bg_cafe");
        map.Add("humanThiU01", "illust_hpn_bg_shop_weapon");
        map.Add("humanThiU02", "illust_hpn_bg_bistros1_bunsik");
        map.Add("humanWarU01", "illust_hpn_bg_training");
        map.Add("humanWarU02", "illust_hpn_bg_tavern");
        map.Add("humanWizU01", "illust_hpn_bg_bistrom1_cafete");
        map.Add("humanWizU02", "illust_hpn_bg_shop");
        map.Add("lizardU01", "illust_hpn_bg_bakery");
        map.Add("mosquitoU01", "illust_hpn_bg_bistrom2_teppan");
        map.Add("mouseU01", "illust_hpn_bg_bistrom1_salad");
        map.Add("mushroomU01", "illust_hpn_bg_bistrom2_grillbuffet");
        map.Add("penguinU01", "illust_hpn_bg_shop_accessory");
        map.Add("plantU01", "illust_hpn_bg_bistrom2_steak");
        map.Add("potatoU01", "illust_hpn_bg_shop");
        map.Add("rabbitU01", "illust_hpn_bg_tavernm_pub");
        map.Add("racoonU01", "illust_hpn_bg_cafem_roast");
        map.Add("snakeU01", "illust_hpn_bg_taverns_bar");
        map.Add("sweetpotatoU01", "illust_hpn_bg_bistros1_rice");
        map.Add("toadU01", "illust_hpn_bg_meditate");
        map.Add("turtleU01", "illust_hpn_bg_dessert");
        map.Add("weasleU01", "illust_hpn_bg_bistros2_seafood");

        // Assigned once in the static constructor; the map is read-only after that by this class's
        // own code.
        _hpnBGMap = map;
    }
}
