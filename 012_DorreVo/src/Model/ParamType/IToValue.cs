/*
 * Contract for linkage action parameter values that can be saved as text, restored from it and
 * copied.
 */
namespace DorreVo.Model.ParamType
{
    /// <summary>
    /// 联动动作参数的取值：保存形式（ToValue）、由保存形式还原（SetValueByDisplayValue）、复制
    /// </summary>
    public interface IToValue
    {
        string ToValue();

        void SetValueByDisplayValue(string displayValue);

        IToValue Clone();
    }
}
