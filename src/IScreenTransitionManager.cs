/// <summary>
/// The transition between two screens of a flow: it moves on once every job it counts has ended.
/// </summary>
public interface IScreenTransitionManager
{
    void StartJob();
    void EndJob();
    void OnScreenOutComplete();
    void OnScreenInComplete();
}
