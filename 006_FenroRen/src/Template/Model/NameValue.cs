/*
 * Pairs a label with an integer value for an item's enum list; only Value changes raise a
 * notification.
 */
using GARNOVIA.Common;

namespace FenroRen.Template.Model
{
    public class NameValue : CanNotifyPropertyChanged
    {
        public string Name { get; set; }

        private int _Value;
        public int Value
        {
            get { return _Value; }
            set
            {
                _Value = value;
                Notify("Value");
            }
        }
    }
}
