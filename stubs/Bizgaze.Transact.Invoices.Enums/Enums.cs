// Stand-in for the Bizgaze/Unibase platform: the modes of invoices and orders.
namespace Bizgaze.Transact.Invoices.Enums
{
    // The value is the order's ordermode.
    public enum InvoiceMode
    {
        Order = 1
    }
}
