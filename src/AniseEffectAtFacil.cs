/// <summary>
/// Result of a visitor using a facility while the anise event sells there: whether a piece was
/// sold and the charge bonus that sale adds.
/// </summary>
public struct AniseEffectAtFacil
{
    private bool _isAeFacil;
    private short _chargeBonus;

    public bool IsAeFacil { get { return _isAeFacil; } }
    public short ChargeBonus { get { return _chargeBonus; } }

    public AniseEffectAtFacil(bool isAeFacil, short chargeBonus)
    {
        _isAeFacil = isAeFacil;
        // No sale gives no bonus, whatever was passed.
        _chargeBonus = isAeFacil ? chargeBonus : (short)0;
    }
}
