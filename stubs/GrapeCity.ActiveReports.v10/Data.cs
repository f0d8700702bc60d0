// Stand-in for the report fields of GrapeCity ActiveReports (namespace GrapeCity.ActiveReports.Data):
// named fields that hold the current record's values.
using System.Collections.ObjectModel;

namespace GrapeCity.ActiveReports.Data
{
    public class Field
    {
        public Field(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public object Value { get; set; }
    }

    /// <summary>
    /// 字段集合，按名称取字段
    /// </summary>
    public class FieldCollection : KeyedCollection<string, Field>
    {
        public void Add(string name)
        {
            Add(new Field(name));
        }

        protected override string GetKeyForItem(Field item)
        {
            return item.Name;
        }
    }
}
