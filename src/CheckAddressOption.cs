namespace Bralerio.Shared.VMGold
{
    /// <summary>
    /// Which address a group member uses: 0 the group's, 1 the head's, any other its own.
    /// </summary>
    public enum CheckAddressOption
    {
        NotApplicable = 2
    }
}
