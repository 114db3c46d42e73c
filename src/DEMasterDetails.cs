/*
 * Kinds of master record; MasterDetailValidate picks each uniqueness query by kind.
 */
namespace Bralerio.Shared.VMGold
{
    public enum DEMasterDetails
    {
        Area, Bank, OrganizationBranch, SaleChannels, CustomerGroup
    }
}
