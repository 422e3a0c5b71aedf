/// <summary>
/// Spell identifiers with explicit numbers, with power spells in the 100s and basic ones in the
/// 200s.
/// </summary>
public enum SpellKind
{
    None = 0,

    // Power CandySets
    TimeFreeze = 100,
    Shuffle = 101,
    Joker = 102,
    Mega = 103,
    Killer = 104,
    AddMoves = 105,
    AddTime = 106,
    BestHint = 107,

    // Basic CandySets
    Blocks = 200,
}
