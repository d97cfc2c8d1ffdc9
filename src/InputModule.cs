/// <summary>
/// Input source choice; zero, the default value, selects Mouse and one selects Touch.
/// </summary>
public enum InputModule : int
{
Mouse = 0, 
Touch = 1,
}
