/*
 * Pairs a name with a value for list controls, which show the item's ToString. The derived class
 * adds a separate display value, and its ToString shows that instead of the name.
 */
namespace TelsaFen.Common
{
    /// <summary>
    /// 名称和值，列表中显示名称
    /// </summary>
    public class NameValue<TName, TValue>
    {
        public NameValue(TName name, TValue value)
        {
            this.Name = name;
            this.Value = value;
        }

        public TName Name { get; set; }
        public TValue Value { get; set; }

        public override string ToString()
        {
            // A null name shows as an empty item instead of throwing.
            return Name == null ? string.Empty : Name.ToString();
        }
    }

    /// <summary>
    /// 名称、值和显示名称，列表中显示显示名称
    /// </summary>
    public class NameValueDisplay<TName, TValue, TDisplay> : NameValue<TName, TValue>
    {
        public NameValueDisplay(TName name, TValue value, TDisplay display) : base(name, value)
        {
            this.Display = display;
        }

        public TDisplay Display { get; set; }

        public override string ToString()
        {
            // The Name is ignored for display here; a null Display shows as empty.
            return Display == null ? string.Empty : Display.ToString();
        }
    }
}
