// Stand-in for the Bizgaze/Unibase platform: an offer contact as read from bizgazetransact_offercontacts.
namespace Bizgaze.Transact.Offers.Infos
{
    public partial class OfferContact
    {
        public long OfferContactId { get; set; }
    }
}
