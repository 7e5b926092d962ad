/// <summary> Indicates class that will respond to the global event of changing the world. </summary>
public interface IWorldResetMember
{
    /// <summary> Registers this class to receive WorldReset events. </summary>
    void RegisterWorldResetMember();

    /// <summary> Unregisters this class so that it stops receiving WorldReset events. </summary>
    void UnRegisterWorldResetMember();

    /// <summary> Respond as needed to the given world reset offset position. </summary>
    void ResetWorldPosition(float offsetPosition);
}
