/// <summary>
/// Serializable pair of a screen side and a tap count.
/// </summary>
[System.Serializable]
public class TapControl
{
    public ScreenSide side;
    public int tapCount;
}
