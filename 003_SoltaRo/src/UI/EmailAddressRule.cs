/*
 * Checks WPF binding input as an email address. Blank or non-string input passes; any other text
 * must match the pattern, and a mismatch returns a localized error message.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using TelsaFen.Common;

namespace SoltaRo.UI
{
	public class EmailAddressRule : ValidationRule
	{
		public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
		{
			string str = value as string;
			if (!string.IsNullOrWhiteSpace(str))
			{
				// The lookahead rejects two consecutive dots after the @, and the final label must
				// be 2 to 4 letters, so "a@b..com" fails.
				string pattern = @"^[a-zA-Z0-9._%+-]+@(?!.*\.\..*)[a-zA-Z0-9.-]+\.[a-zA-Z]{2,4}$";
				if (!Regex.IsMatch(str, pattern))
				{
					return new ValidationResult(false, IsFitLanguageService.GetString("LNG_CustomKey679"));
				}
			}
			return new ValidationResult(true, null);
		}
	}
}
