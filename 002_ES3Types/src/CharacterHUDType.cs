public enum CharacterHUDType
{
}
