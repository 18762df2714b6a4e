/*
 * Robot shop transaction kinds: rent, renew, two kinds of purchase, expiry and deletion.
 */
namespace Mothership
{
    public enum RobotShopTransactionType
    {
        Rent,
        Renew,
        PurchaseCommunity,
        PurchaseFastTrack,
        RentalExpired,
        DeleteRental
    }
}
