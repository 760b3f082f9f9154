// Stand-in for the Bizgaze/Unibase platform: a payment term as read from bizgazetransact_paymentterms.
namespace Bizgaze.Transact.Accounting.Infos
{
    public partial class PaymentTerm
    {
        public long PaymentTermId { get; set; }
    }
}
