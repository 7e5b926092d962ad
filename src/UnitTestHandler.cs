/// <summary>
/// Whether the game runs under unit tests, where screens do not register with the screen manager.
/// </summary>
public static class UnitTestHandler
{
    public static bool _pIsUnitTestMode { get; set; }
}
