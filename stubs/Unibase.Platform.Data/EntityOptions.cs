// Stand-in for the Bizgaze/Unibase platform: entity options named by the entity's table.
namespace Unibase.Platform.Data
{
    public partial class EntityOptions
    {
        public EntityOptions()
        {
        }

        public EntityOptions(string tableName)
        {
            TableName = tableName;
        }
    }
}
