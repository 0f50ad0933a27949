namespace Assets.Scripts.Common
{
    /// <summary>
    /// Level chapters. The numbers (0 to 6, in this order) are in saved keys and analytics labels,
    /// so members must not be reordered.
    /// </summary>
    public enum ChapterId
    {
        Basic,
        Classic,
        Advance,
        Royal,
        Final,
        Extra,
        Day
    }
}
