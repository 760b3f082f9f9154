// Stand-in for the Bizgaze/Unibase platform: the form ids of the transaction management forms.
namespace Bizgaze.TM.Constants.Forms
{
    public static partial class FormConstants
    {
        public const int Sale = 183;
    }
}
