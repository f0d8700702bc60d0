/*
 * Holds an id and name, optionally with a source object, all set only by the constructors.
 */
namespace FenroRen.Cache
{
    public class DataItem
    {
        public object ObjSource { get; private set; }
        public string Id { get; private set; }
        public string Name { get; private set; }

        public DataItem(string id, string name)
        {
            this.Id = id;
            this.Name = name;
        }

        /// <summary>
        /// Chains to the two-argument constructor first; items built without this overload leave
        /// ObjSource null.
        /// </summary>
        public DataItem(string id, string name, object objSource) : this(id, name)
        {
            this.ObjSource = objSource;
        }
    }
}
