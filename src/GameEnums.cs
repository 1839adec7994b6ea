/// <summary>
/// Defines two plain enums whose members take default values in declaration order, so None equals
/// 3.
/// </summary>
public enum DisplayByType
{
    mainStart,
    mainNorList,
    resultNext,
    None,
    mainGreList,
}

public enum GameModel
{
    normal,
    grenade,
    task
}
