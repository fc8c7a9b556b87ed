// Stand-in for the Soomla plug-in: the store. There is no billing service: every purchase is
// answered unpaid, so BuyItem throws and gives nothing.
namespace Soomla.Store
{
    public static class StoreInventory
    {
        public static void BuyItem(string itemId)
        {
            throw new BillingRefusedException("Billing answered unpaid for " + itemId);
        }
    }
}
