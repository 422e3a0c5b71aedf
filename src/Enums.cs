/// <summary>
/// The campaigns of the level data; the number is the one in map button names.
/// </summary>
public enum Campaign
{
    None = 0,
    Meadow = 1,
    Desert = 2,
}

public enum GiftType
{
    LIFE,
}

public enum PurchaseKind
{
    None,
}

public enum SpecialEventType
{
    SALE_POPUP,
}

public enum RewardType
{
    RUBIES,
}

public enum ArtifactKind
{
    None,
}

public enum WealthType
{
    RUBIES,
}

/// <summary>
/// NONE and None are one value: map avatars pass None where FriendInfo tests NONE.
/// </summary>
public enum MonsterKind
{
    NONE = 0,
    None = NONE,
}

public enum ItemKind
{
    Creme1,
    MovingJelly,
    Cake,
    AnyChangeling,
}

public enum ColorKind
{
    Random,
}

public enum CellKind
{
    MovingJelly,
}

public enum UnlockState
{
    Unlocked,
    RequirementsMetUnlocked,
    RequirementsNotMet,
    RequirementsMet,
    Locked,
}

public enum ShareActionTypes
{
    Win = 1,
}

public enum Flag
{
    AUTHORIZE_BY_GOOGLE,
    MapLog,
}

public enum PrefsKind
{
    login,
    password,
    SaveTransactions,
}
