// Stand-in for the Bizgaze/Unibase platform: the data layer's enums.
namespace Unibase.Data.Enums
{
    public enum InstructionType
    {
        Text,
        Sql
    }

    public enum SortOrder
    {
        Asc,
        Desc
    }
}
