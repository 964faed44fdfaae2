/// <summary>
/// Stage numbers from which each inn space function is past its tutorial, in rising order.
/// </summary>
public enum TutorialFuncStage
{
    FindFriend = 2,
    DrawLot = 3,
    CheckEvent = 4,
}
