namespace Decryption.Version3
{
    /// <summary>
    /// License editions, lowest first: LManager3 ranks them with >= and >.
    /// </summary>
    public enum Editions
    {
        None,
        Basic,
        Standard,
        Ultimate
    }
}
