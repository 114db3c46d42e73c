namespace Bralerio.Shared.VMGold
{
    /// <summary>
    /// The state of a detail row; each screen uses its own names for the same four values.
    /// </summary>
    public enum RowStatus : byte
    {
        Normal = 0, NOCHANGE = 0, Host = 0, Active = 0,
        New = 1, ADD = 1,
        Modified = 2, UPDATE = 2,
        Deleted = 3, DELETE = 3, Delete = 3
    }
}
