/// <summary> Gets the initialisation state an object is at. </summary>
public enum InitialisationState
{
    /// <summary>
    /// WAITING_TO_START is value 0, so a default-initialised field starts here.
    /// </summary>
    WAITING_TO_START,
    INITIALISING,
    FINISHED
}
