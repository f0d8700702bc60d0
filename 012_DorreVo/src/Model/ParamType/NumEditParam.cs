/*
 * Numeric edit parameter carrying integer Min and Max bounds, which are only stored here.
 */
namespace DorreVo.Model.ParamType
{
    public class NumEditParam : EditParam
    {
        public int Max { get; set; }
        public int Min { get; set; }
    }
}
