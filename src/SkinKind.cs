/// <summary>
/// Holds the string identifiers for skins as compile-time constants, with None as a separate value
/// next to the named skins.
/// </summary>
public static class SkinKind  {
    /// <summary>
    /// These are const, so code that refers to them embeds the string value when it is built, and
    /// changing a value only reaches that code after it is rebuilt.
    /// </summary>
    public const string None = "None";
    public const string JuiceFruitPop = "JuiceFuitPop";
    public const string JuiceFruitPopKorean = "JuiceFuitPopKorean";
    public const string JuiceFruitPop2 = "JuiceFuitPop2";
    public const string ClashOfDiamonds = "ClashOfDiamonds";
    public const string HarvestHero = "HarvestHero";
    public const string BakerMatch3 = "BakerMatch3";
    public const string CurseOfThePharaoh = "CurseOfThePharaoh";
    public const string WitchCastle = "WitchCastle";
    public const string GoldMiner = "GoldMiner";
    public const string Halloween = "Halloween";
    public const string GodsOfEgypt = "GodsOfEgypt";
    public const string SweetAliens = "SweetAliens";
    public const string ForestAlchemy = "ForestAlchemy";
    public const string DreamEater = "DreamEater";
    public const string FrozenFairy = "FrozenFairy";
}
