/// <summary>
/// Holds one department effect built from a DeptEffectData record: its id, name, department type,
/// effect type and two string values. The constructor calls Init, which copies every field, and
/// Init can be called again to reload the same instance.
/// </summary>
public class DeptEffect
{
    int _uid;
    string _uName;

    DeptType _deptType;
    DeptEffectType _effectType;
    string _value1;
    string _value2;

    public int UID { get { return _uid; } }
    public string UName { get { return _uName; } }
    public DeptType DeptType { get { return _deptType; } }
    public DeptEffectType EffectType { get { return _effectType; } }
    public string Value1 { get { return _value1; } }
    public string Value2 { get { return _value2; } }

    public DeptEffect(DeptEffectData baseData)
    {
        Init(baseData);
    }

    public void Init(DeptEffectData baseData)
    {
        _uid = baseData.uid;
        _uName = baseData.uName;

        _deptType = baseData.deptType;
        _effectType = baseData.deptEffectType;
        _value1 = baseData.value1;
        _value2 = baseData.value2;
    }
}
