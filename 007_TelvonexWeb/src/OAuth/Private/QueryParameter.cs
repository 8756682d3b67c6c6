/*
 * Holds one name/value pair; both values are set only by the constructor and stored without
 * checks.
 */
namespace Telvonex.Web.OAuth.Private
{
    internal class QueryParameter
    {
        public QueryParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public string Value { get; private set; }
    }
}
