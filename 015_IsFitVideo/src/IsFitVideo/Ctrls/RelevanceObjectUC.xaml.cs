/*
 * Shows and edits the camera presets linked to one monitored object. Init stores the view model
 * and runs the same refresh logic as the button, which fills the grid with every relation that has
 * a preset. Edit_Click opens a modal dialog, saves the result, reloads the relation data and then
 * notifies each affected object or mete. Both handlers do nothing until Init has set the view
 * model.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Resources;
using Transitionals;
using Transitionals.Controls;



using GARNOVIA.Common;
using FenroRen.ObjM.VM;
using IsFitVideo.Windows;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Manager;

 
using SolteVan.Ctrl;


namespace IsFitVideo.Ctrls
{
    /// <summary>
    /// RelevanceObjectUC.xaml 的交互逻辑
    /// </summary>
    public partial class RelevanceObjectUC : UserControl
    {
        public RelevanceObjectUC()
        {
            InitializeComponent();

            // The grid is bound once to this collection, and later code only clears and refills
            // it, so the binding never has to be set again.
            dgListObj.ItemsSource = observableVideoRelation;
        }
        FenroRen.ObjM.VM.ObjMonitoredVM objvm;
        public void Init(FenroRen.ObjM.VM.ObjMonitoredVM _objvm)
        {
            objvm = _objvm;
            // Init calls the click handler directly, so the first load follows the same path as a
            // manual refresh.
            Refesh_Click(this, new RoutedEventArgs());
        }

        SolteVan.Ctrl.ObservableCollectionEx<FenroRen.ObjM.JsObj.JsVideoRelation> observableVideoRelation = new SolteVan.Ctrl.ObservableCollectionEx<FenroRen.ObjM.JsObj.JsVideoRelation>();
        

        private void Refesh_Click(object sender, RoutedEventArgs e)
        {
            if ( objvm != null )
            {
                observableVideoRelation.Clear();

                var list = FenroRen.ObjM.Manager.ObjCfgManager.Instance.GetCameraRelation(objvm.Id);                
                foreach ( var v in list )
                {
                    // Relations with a null or empty preset are left out of the grid.
                    if ( !string.IsNullOrEmpty(v.preset) )
                    { observableVideoRelation.Add(v); }
                }
            }  
        }

        private void Edit_Click(object sender, RoutedEventArgs e)
        {
            if ( objvm != null )
            {
                var bkRList = new List<JsVideoRelation>();
                var list = FenroRen.ObjM.Manager.ObjCfgManager.Instance.GetCameraRelation(objvm.Id);
                foreach ( var v in list )
                {
                    // The dialog is only given relations that have both a preset and a non-blank
                    // object id.
                    if ( !string.IsNullOrEmpty(v.preset) && ! string.IsNullOrWhiteSpace(v.objId) )
                    { bkRList.Add(v); }
                }


                // The new relation starts with an empty preset and name, and int.Parse throws if
                // the first stream mete's model Id is not numeric.
                var jsobj = new FenroRen.ObjM.JsObj.JsVideoRelation(){ preset = "", name = "", videoMeteId = int.Parse( objvm.FirstStreamMete.Model.Id ), cameraId = objvm.Id, };

                var window = new IsFitVideo.Windows.PresetMeteRelationWindow(bkRList, jsobj);                
                window.Owner = System.Windows.Application.Current.MainWindow;
                if ( window.ShowDialog() == true )
                {                    
                    // After OK, the saved list starts with the dialog's selection, followed by
                    // every relation from the earlier read that has a preset but no object id,
                    // which the dialog was not given.
                    bkRList.Clear();
                    observableVideoRelation.Clear();
                    var ls = window.GetSelectRelation();
                    if ( ls != null )
                    {
                        foreach ( var v in ls )
                        {
                            bkRList.Add(v);
                            observableVideoRelation.Add(v);
                        }
                    }


                    foreach ( var v in list )
                    {
                        if ( !string.IsNullOrEmpty(v.preset) && string.IsNullOrWhiteSpace(v.objId) )
                        { bkRList.Add(v); }
                    }

                    foreach ( var v in bkRList )
                    {
                        // Every relation is saved with seq reset to 0, whatever value it had
                        // before.
                        v.seq = 0;
                    }

                    FenroRen.ObjM.Manager.ObjCfgManager.Instance.UpdateCameraRelation(int.Parse(objvm.Id), bkRList);
                    // The relation data is reloaded after the update, before any notifications are
                    // sent.
                    FenroRen.ObjM.Manager.ObjCfgManager.Instance.InitVideoRelation();

                    // Only objects in the list read before the dialog opened are notified, so an
                    // object that was first added in the dialog gets no notification here.
                    foreach ( var v in list )
                    {
                        if ( !string.IsNullOrWhiteSpace(v.objId) )
                        {
                            var obj = FenroRen.ObjM.Manager.ObjCfgManager.Instance.FindWorthObj(v.objId);
                            if ( obj != null )
                            {
                                // A meteId of -1 notifies the object itself; any other value
                                // notifies the matching mete, if one is found as a MeteVM.
                                if ( v.meteId == -1 )
                                { obj.Notify("VideoRelations"); }
                                else
                                {
                                    var mv = obj.FindMete(v.meteId.ToString()) as MeteVM;
                                    if ( mv != null )
                                    { mv.Notify("VideoRelations"); }
                                }
                            }
                        }
                    }
                    
                }
            }    

        }
    }
}
