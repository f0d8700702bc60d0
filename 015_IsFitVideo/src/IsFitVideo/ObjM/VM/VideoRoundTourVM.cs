/*
 * Wraps a round tour for binding and exposes its steps as an observable list.
 */
using IsFitVideo.ObjM.JsObj;
using GARNOVIA.Common;
using System.Collections.ObjectModel;

namespace IsFitVideo.ObjM.VM
{
    public class VideoRoundTourVM : VMObjBase<JsVideoRoundTour>
    {
        public VideoRoundTourVM(JsVideoRoundTour obj) : base(obj)
        {
        }

        private ObservableCollection<TourAction> _actions;

        /// <summary>
        /// Each read builds a new collection from ListAction, so adding or removing items through
        /// it leaves the model unchanged, and two reads give different instances. A null model or
        /// list gives an empty collection.
        /// </summary>
        public ObservableCollection<TourAction> actions
        {
            get
            {
                _actions = new ObservableCollection<TourAction>();
                if (base.Model != null && base.Model.ListAction != null)
                {
                    foreach (TourAction action in base.Model.ListAction)
                    {                       
                        _actions.Add(action);
                    }
                }
                return _actions;
            }
        }
    }
}
