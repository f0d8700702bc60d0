/*
 * Gateway id parameter that adds nothing to the combobox base it inherits.
 */
namespace DorreVo.Model.ParamType
{
    public class GatewayId : ParamCombobox
    {
    }
}
