// Stand-in for the Bizgaze/Unibase platform: how a form answers after a post.
namespace Unibase.Platform.Forms.Constants
{
    public enum ApplicationPostBack
    {
        RedirectToFormView = 1
    }

    public enum UIStyle : short
    {
        ModalBox = 1
    }
}
