// Stand-in for the Bizgaze/Unibase platform: a named SQL parameter and the SQL dialect.
namespace Unibase.Data
{
    public class Parameter
    {
        public Parameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class ConnectionInfo
    {
        public ConnectionInfo(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }
}
