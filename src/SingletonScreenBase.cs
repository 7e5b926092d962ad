/// <summary>
/// A screen that exists once: the screen manager keeps one of each type.
/// </summary>
public abstract class SingletonScreenBase : ScreenBase
{
}
