public enum CharacterType
{
}
