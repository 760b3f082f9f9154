// Stand-in for the Bizgaze/Unibase platform: the platform's action names, base field names and object keys.
namespace Unibase.Platform.Objects
{
    public static partial class Actions
    {
        // The stage-and-lead change of a record, as an instant application.
        public const string SPLChange = "SPLChange";
    }

    public static partial class BaseInfo
    {
        public static partial class Fields
        {
            public const string ModifiedUserId = "modifieduserid";
        }
    }

    // The key of an object (a record) of the platform.
    public partial class ObjectKeyInfo
    {
        public ObjectKeyInfo(long objectKey)
        {
            ObjectKey = objectKey;
        }

        public long ObjectKey { get; }
    }

    // The state of an object: its key.
    public partial class ObjectState
    {
        public ObjectState(long objectKey)
        {
            Key = new ObjectKeyInfo(objectKey);
        }

        public ObjectKeyInfo Key { get; }
    }
}
