/// <summary>
/// Three enums, quality levels, upgrade kinds and screen sides, each numbered from zero.
/// </summary>
public enum QualityLevel
{
    kHigh,
    kMedium,
    kLow
}

public enum UpgradeType
{
    kStrength,
    kStamina,
    kAttack
}

public enum ScreenSide
{
    kLeft,
    kRight
}
