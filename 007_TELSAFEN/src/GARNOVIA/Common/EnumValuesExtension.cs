/*
 * Two XAML markup extensions that turn an enum type into a list for binding: one gives
 * Enum.GetValues, the other a list of objects with Name, Value and DisplayName for each enum field
 * carrying EnumDisplayNameAttribute. Both need EnumType, set by constructor argument or property,
 * and throw ArgumentException when it is missing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using  System.Windows.Markup;
namespace GARNOVIA.Common
{
    [MarkupExtensionReturnType(typeof(object[]))]
    public class EnumValuesExtension : MarkupExtension
    {
        /// <summary>
        /// ConstructorArgument maps the constructor parameter to this property so XAML
        /// serialization can write it back positionally.
        /// </summary>
        [ConstructorArgument("enumType")]
        public Type EnumType { get; set; }

        public EnumValuesExtension()
        { }

        public EnumValuesExtension(Type enumType)
        {
            EnumType = enumType;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (EnumType == null)
                throw new ArgumentException("The enum type is not set");

            return Enum.GetValues(EnumType);
        }
    }

    [MarkupExtensionReturnType(typeof(object[]))]
    public class EnumNamesExtension : MarkupExtension
    {
        [ConstructorArgument("enumType")]
        public Type EnumType { get; set; }

        public EnumNamesExtension()
        { }

        public EnumNamesExtension(Type enumType)
        {
            EnumType = enumType;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (EnumType == null)
                throw new ArgumentException("The enum type is not set");

			List<object> arrList = new List<object>();			
			var fieldInfos = EnumType.GetFields();
			if (fieldInfos.Length > 0)
			{
				foreach (var field in fieldInfos)
				{
					// Fields without the attribute are skipped, so undecorated enum members do not
					// appear in the list.
					var arrAttrs = field.GetCustomAttributes(typeof(TelsaFen.Common.EnumDisplayNameAttribute), false);
					if (arrAttrs.Length > 0)
					{
						TelsaFen.Common.EnumDisplayNameAttribute attr = (TelsaFen.Common.EnumDisplayNameAttribute)arrAttrs[0];
                        // DisplayName is the attribute text only when IsChinese is true; otherwise
                        // it repeats the field name, e.g. a member Red gives DisplayName "Red".
                        if (TelsaFen.Common.IsFitLanguageService.IsChinese)
                        {
                            // The object argument is ignored for static enum fields, so GetValue
                            // returns the member's own value.
                            var nObj = new { Name = field.Name, Value = field.GetValue(EnumType), DisplayName = attr.DisplayName };
                            arrList.Add(nObj);
                        }
                        else
                        {
                            var nObj = new { Name = field.Name, Value = field.GetValue(EnumType), DisplayName = field.Name };
                            arrList.Add(nObj);
                        }
					}
				}
			}
			return arrList;            
        }
    }
}
