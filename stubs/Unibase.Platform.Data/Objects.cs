// Stand-in for the Bizgaze/Unibase platform: the base shapes of infos, entities and requests.
using System;
using Unibase.Data.Sorting;
using Unibase.Data.Sql;

namespace Unibase.Platform.Data
{
    public interface IInfo
    {
        string __TableName { get; }
        SortList GetDefaultSort();
    }

    public abstract partial class BaseInfo
    {
        public virtual Select GetQuery() => new Select().From(((IInfo)this).__TableName).AllColumns();
    }

    public interface IEntity<TKey>
    {
    }

    public abstract class BaseEntity
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AuditAttribute : Attribute
    {
        public AuditAttribute(bool enabled)
        {
        }
    }

    public interface IRequest
    {
    }

    public abstract class BaseRequest
    {
    }
}
