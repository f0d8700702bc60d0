/*
 * A name-value pair, with an empty constructor and one that sets both name and value.
 */
namespace FenroRen.ObjM.JsObj
{
    /// <summary>
    /// 名称-值对，用于参数和选项
    /// </summary>
    public class KeyValue
    {
        public KeyValue()
        {
        }

        public KeyValue(string name, string value)
        {
            this.name = name;
            this.value = value;
        }

        public string name { get; set; }

        public string value { get; set; }
    }
}
