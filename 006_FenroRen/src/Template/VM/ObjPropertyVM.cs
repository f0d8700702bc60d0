/*
 * Wraps an object property model for binding, exposing its mete references as a view collection, a
 * notifying DBKey, and an id generator seeded from the existing mete ids.
 */
using System.Windows;
using System.Windows.Controls;
using FenroRen.Template.VM;

namespace FenroRen.Template.VM
{
    public class ObjPropertyVM : GARNOVIA.Common.VMObjBase<Model.ObjProperty>, Model.IIdGenerator
    {
        private int _CurrentId = 0;
        public string CurrentId
        {
            get
            {
                // Each read increments the counter before returning it, so two successive reads
                // give consecutive numbers.
                _CurrentId++;
                return _CurrentId.ToString();
            }
        }

        public ObjPropertyVM(Model.ObjProperty obj)
            : base(obj)
        {
            MetesView = new GARNOVIA.Common.CollectionVMBase<GARNOVIA.Common.VMObjBase<Model.MeteRef>>(obj.Metes);

            foreach (var item in obj.Metes)
            {
                int maxid = 0;

                // Ids that do not parse as integers, and an id of zero, leave the counter
                // unchanged.
                int.TryParse(item.Id, out maxid);

                if (maxid != 0)
                {
                    // For example, ids "2" then "5" move the counter from 0 to 3 and then to 6, so
                    // the first CurrentId read returns "7".
                    _CurrentId = (_CurrentId <= maxid) ? maxid += 1 : _CurrentId += 1;
                }
            }
        }

        private string _DBKey;
        public string DBKey
        {
            get { return _DBKey; }
            set
            {
                if (_DBKey != value)
                {
                    _DBKey = value;
                    this.Notify("DBKey");
                }
            }
        }

        public GARNOVIA.Common.CollectionVMBase<GARNOVIA.Common.VMObjBase<Model.MeteRef>> MetesView { get; set; }

    }
}
