namespace Dramedex.Transact
{
    public static partial class Actions
    {
        // The form of a sale's insert: posted sale rows arrive under its id, and its schedules carry it as form id.
        public const int SaleInsert = 182;
    }
}
