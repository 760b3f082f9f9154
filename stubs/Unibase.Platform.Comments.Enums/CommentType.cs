// Stand-in for the Bizgaze/Unibase platform: the kind of a comment (the plug-in names the type, none of its values).
namespace Unibase.Platform.Comments.Enums
{
    public enum CommentType
    {
    }
}
