/// <summary>
/// Scroll axis choice, where Horizontal is 0 and Vertical is 1.
/// </summary>
public enum ScrollDir
{
    Horizontal = 0,
    Vertical = 1,
}
