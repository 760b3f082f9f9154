namespace Dramedex.Transact.Referrals.Inventory
{
    // The view of item serials (a table with the columns its rows read) and its key field.
    public static class Items
    {
        public const string ivItemSerialInfo = "dramedex_itemserials";
        public const string ObjectKey = "objectkey";
    }
}
