/*
 * Spawns and recycles Spine character models through the shared "UICharPool" spawn pool. Callers
 * reach it through the lazily created Instance, whose Awake stores the pool in a static field
 * before any spawn call uses it. SpawnByResourceName builds a pool for each name on its first
 * request through CreateCharPool. It then resets the spawned transform, reinitializes the skeleton
 * and fades the model in. The popup variant skips both the pool check and the reset. Despawn
 * clears the mask setting and parents the object back under the pool.
 */
using UnityEngine;
using Spine.Unity;
using PathologicalGames;

public class CharacterResourceLoader : MonoBehaviour
{
    #region Members..

    private static SpawnPool _charSpawnPool = null;

    #endregion

    #region Properties..

    private static CharacterResourceLoader _instance;
    /// <summary>
    /// The first access creates a new GameObject that carries this component. Unity runs Awake
    /// during AddComponent, so the pool is already cached when the getter returns.
    /// </summary>
    public static CharacterResourceLoader Instance
    {
        get
        {
            if (null == _instance)
            {
                GameObject go = new GameObject("~CharacterResourceLoader");
                _instance = go.AddComponent<CharacterResourceLoader>();
            }

            return _instance;
        }
    }

    #endregion

    void Awake()
    {
        _charSpawnPool = PoolManager.Pools["UICharPool"];
    }

    public GameObject SpawnByResourceNameForPopup(string resourceName)
    {
        Component comp = _charSpawnPool.Spawn(resourceName);
        SkeletonAnimation skelAni = comp.GetComponent<SkeletonAnimation>();
        skelAni?.Initialize(true, false);

        LeanTween.alpha(comp.gameObject, 1f, 0.1f);

        return comp.gameObject;
    }

    public GameObject SpawnByResourceName(string resourceName)
    {
        // Prefab pools are keyed by resource name, so each name's pool is built once and later
        // calls reuse it.
        if (false == _charSpawnPool.prefabs.ContainsKey(resourceName))
        {
            CreateCharPool(resourceName);
        }

        Transform charTrans = _charSpawnPool.Spawn(resourceName);
        charTrans.name = resourceName + "(Spawned)";
        charTrans.transform.position = Vector3.zero; // 이상하게 pool에서 가져올때 기존 위치정보가 있는것 같음. 그래서 0으로 리셋
        charTrans.transform.localScale = Vector3.one; // pool에서 스케일까지 초기화 되지 않음. 그래서 강제적으로 1로 리셋..
        charTrans.transform.SetParent(null); // 2019.01.16 - camera가 캐릭터를 따라가서 생기는 문제에 해결한 것인데 다른 문제가 발생해서 아예 parent에 매칭을 안해주는 것으로 변경. 효과적인 방법 있으면 다시 변경.
        charTrans.gameObject.SetActive(true);

        SkeletonAnimation     skelAni     = charTrans.GetComponent<SkeletonAnimation>();
        skelAni?.Initialize(true, false);

        // Tweens the model's alpha to fully opaque over 0.1 seconds.
        LeanTween.alpha(charTrans.gameObject, 1f, 0.1f);

        return charTrans.gameObject;
    }

    public void CreateCharPool(string resourceName)
    {
        GameObject modelBasePrefab = Resources.Load<GameObject>("Prefabs/Models/ModelBase");
        SkeletonAnimation lmodelBaseSkelAni = modelBasePrefab.GetComponent<SkeletonAnimation>();

        // The skeleton data is set on the loaded base prefab before it is cloned, so the clone
        // that becomes the pool's template carries this character's data.
        SkeletonDataAsset lSkelleData = SpineLoader.LoadSkeletonDataAssetByName(resourceName);
        lmodelBaseSkelAni.skeletonDataAsset = lSkelleData;
        
        GameObject modelInstance = GameObject.Instantiate(modelBasePrefab);
        modelInstance.name = resourceName;

        PrefabPool instancePool = new PrefabPool(modelInstance.transform);
        // Three instances are created up front when the pool is registered.
        instancePool.preloadAmount = 3;

        _charSpawnPool.CreatePrefabPool(instancePool);
                                      
        modelInstance.SetActive(false);
    }

    public void Despawn(Transform trans)
    {
        // 스파인 에니메이션의 SpriteMask Interaction 은 다시 None 으로 바꿔놔야 캐릭터 사라지는 현상이 없어짐.
        SkeletonAnimation charSkelAni = trans.GetComponent<SkeletonAnimation>();
        charSkelAni.maskInteraction = UnityEngine.SpriteMaskInteraction.None;

        _charSpawnPool.Despawn(trans);
        trans.SetParent(_charSpawnPool.transform);
    }
}
