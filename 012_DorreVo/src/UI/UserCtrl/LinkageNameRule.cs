/*
 * A WPF validation rule for linkage names. An empty or whitespace name fails with a localized
 * message. For client linkages, a name already used in LinkageManager's client collection fails
 * with a duplicate message, except when it belongs to the linkage held in NotCheck, so an edited
 * linkage does not clash with itself. The position is fixed in the constructor and decides which
 * branch runs.
 */
using DorreVo.jsObj;
using DorreVo.Manager;
using DorreVo.VM;
using TelsaFen;
using TelsaFen.Common;
using System.Linq;
using System.Text;
using System.Windows.Controls;

namespace DorreVo.UI.UserCtrl
{
    class LinkageNameRule : ValidationRule
    {
        /// <summary>
        /// The linkage being edited, left out of the duplicate search; when null, every existing
        /// linkage counts.
        /// </summary>
        private JsAlarmSampleLinkageVM myRule = null;
        private LINKAGE_POS pos = LINKAGE_POS.UNKNOWN;


        public LinkageNameRule(LINKAGE_POS _pos)
        {
            pos = _pos;
        }

        public JsAlarmSampleLinkageVM NotCheck
        {
            get { return myRule; }
            set { myRule = value; }
        }
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // value must be non-null; a null value throws here before any check runs.
            var str = value.ToString();
            if (string.IsNullOrWhiteSpace(str))
            {
                return new ValidationResult(false, IsFitLanguageService.GetString("LNG_NameCannotBeEmpty"));
            }
            else
            {
                string tip = null;
                // Only client linkages are checked for duplicates; a non-empty server name passes, and
                // for unknown positions tip stays null, so a non-empty name fails with no message.
                if (pos == LINKAGE_POS.CLIENT)
                {
                    if ((tip = Check(str, LinkageManager.Instance.ClientLinkages)) == null)
                    {
                        return new ValidationResult(true, null);
                    }
                }
                else if (pos == LINKAGE_POS.SERVER)
                {
                    return new ValidationResult(true, null);
                }

                return new ValidationResult(false, tip);
            }
        }

        /// <summary>
        /// reutrn null if no error, or the tip return
        /// </summary>
        string Check(string name, GARNOVIA.Common.CollectionVMBase<JsAlarmSampleLinkageVM> linkages)
        {
            // A missing or empty collection means there can be no duplicate.
            if (linkages == null || linkages.Count == 0)
            {
                return null;
            }
            // Exact, case-sensitive comparison: with "Door" existing, "door" passes.
            var exits = linkages.Where(x => x.Model.name == name && x != NotCheck).FirstOrDefault();
            if (exits != null && exits != this.NotCheck)
            {
                return IsFitLanguageService.GetString("LNG_CustomKey407");
            }

            return null;
        }
    }
}
