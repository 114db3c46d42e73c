namespace Bralerio.Shared.DataAccess
{
    /// <summary>
    /// An Access file holds the common tables itself, so the common database is the one in use.
    /// </summary>
    public static class DBSettings
    {
        public const string DBObjectOwner = "dbo";

        public static string CommonDBName(string dbInUse)
        {
            return dbInUse;
        }
    }
}
