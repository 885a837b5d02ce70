namespace Core
{
    /// <summary>
    /// Index of each character in Party.allChars, in the same order as
    /// Consts.Core.PartyCharacterIndex: Faye is 0, Irid is 1 and Briff is 2.
    /// </summary>
    public enum CharacterIndices
    {
        Faye,
        Irid,
        Briff
    }
}
