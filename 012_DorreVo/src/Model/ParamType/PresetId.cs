/*
 * Numeric parameter for a preset number; its constructor sets Min to 1 and Max to 1000.
 */
namespace DorreVo.Model.ParamType
{
    public class PresetId : NumEditParam
    {
        public PresetId()
        {
            Min = 1;
            Max = 1000;
        }

    }
}
