/*
 * An integer-only input box: it reuses DecimalBox and sets this type's default for Decimals to
 * zero.
 */
using System.Windows;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 整数输入框：不带小数位的 DecimalBox
    /// </summary>
    public class IntegerBox : DecimalBox
    {
        static IntegerBox()
        {
            DecimalsProperty.OverrideMetadata(typeof(IntegerBox), new PropertyMetadata(0));
        }
    }
}
