// Stand-in for the Bizgaze/Unibase platform: how a form answers after a post.
namespace Unibase.Platform.Forms.Constants
{
    public enum ApplicationPostBack
    {
        None = 0,
        RedirectToFormView = 1,
        RedirectToList = 2
    }

    public enum UIStyle : short
    {
        Page = 0,
        ModalBox = 1
    }
}
