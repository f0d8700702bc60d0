/*
 * WPF value converters that turn monitored-object view models into display values. RootConverter
 * keeps the root objects whose subtree holds a stream-type mete and mirrors them into a new
 * VideoVM tree. The two id-name converters flatten the ObjCfgManager.Instance.ObjWorthViews tree
 * into a list field on each call and then scan that list for the first match. The remaining
 * converters map an alarm level or an object's template to a packed image path. Every ConvertBack
 * returns null, so these converters only serve one-way bindings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using GARNOVIA.Common;
using FenroRen.ObjM.VM;
using IsFitVideo.ObjM.Model;
using FenroRen.ObjM.Model;
using System.Windows;
using System.Windows.Controls;
using FenroRen.Template.Model;
using FenroRen.ObjM.JsObj;

namespace IsFitVideo.Converter
{
    class RootConverter : IValueConverter
    {
        /// <summary>
        /// Holds the most recent result of Convert; each accepted call overwrites it with a new
        /// collection before returning it.
        /// </summary>
        CollectionVMBase<VideoVM> videoObjs = new CollectionVMBase<VideoVM>();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any other input type, including null, yields null instead of a tree.
            if (value is CollectionVMBase<ObjMonitoredVM>)
            {
                CollectionVMBase<ObjMonitoredVM> data = new CollectionVMBase<ObjMonitoredVM>();
                var listMetes = value as CollectionVMBase<ObjMonitoredVM>;

                // An exception while scanning ends the loop and is discarded, so roots already
                // added to data are still converted and the rest are dropped.
                try
                {
                    foreach (ObjMonitoredVM obj in listMetes)
                    {
                        // A root must have no parent and at least one child, so a parentless
                        // object without children is skipped even if its own metes are streams.
                        if (obj.Model.Parent == null && obj.Model.Children.Count > 0)
                        {
                            //先找到根节点
                            if (SearchVideo(obj.Model))
                            {
                                data.Add(obj);
                            }
                        }
                    }
                }
                catch
                {
                }

                videoObjs = new CollectionVMBase<VideoVM>();
                foreach (ObjMonitoredVM obj in data)
                {
                    VideoVM vm = new VideoVM(new Video());
                    MakeVideoVM(obj, vm);
                    videoObjs.Add(vm);
                }
                // The returned collection is this converter's own field. Each call replaces it with
                // a new instance, so the binding receives a fresh object every time.
                return videoObjs;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Depth-first search that returns true as soon as any mete of this node or a descendant
        /// has TransType STREAM; the node's own metes are checked before its children, and a node
        /// with no metes and no children gives false.
        /// </summary>
        private bool SearchVideo(ObjMonitored objvm)
        {
            foreach (MeteInstance mete in objvm.Metes)
            {
                if (mete.MeteTemplate.TransType == TRANSTYPE.STREAM)
                {
                    return true;
                }
            }

            if (objvm.Children.Count>0)
            {
                foreach(ObjMonitored obj in objvm.Children)
                {
                    if(SearchVideo(obj))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// For each leaf it adds one child per stream mete, each wrapping a new ObjMonitored that
        /// holds only that mete and points back to the leaf's model; non-leaf nodes just recurse,
        /// so the passed tree itself is changed.
        /// </summary>
        private void MakeNode(ObjMonitoredVM objvm)
        {
            if (objvm.Children.Count == 0)
            {
                //创建新vm
                foreach (MeteInstance mete in objvm.Model.Metes)
                {
                    if (mete.MeteTemplate.TransType == TRANSTYPE.STREAM)
                    {
                        ObjMonitored obj = new ObjMonitored(
                            new JsObjInfo { name = mete.Name, objId = mete.Id, parentId = objvm.Model.Id },objvm.Model.Template);
                        obj.Metes.Clear();
                        obj.Metes.Add(mete);
                        obj.Parent = objvm.Model;
                        ObjMonitoredVM vm = new ObjMonitoredVM(obj);

                        objvm.Children.Add(vm);
                    }
                }
            }
            else
            {
                foreach (ObjMonitoredVM vm in objvm.Children)
                {
                    MakeNode(vm);
                }
            }

        }

        /// <summary>
        /// 创建显示树形VM
        /// </summary>
        private void MakeVideoVM(ObjMonitoredVM objvm, VideoVM video)
        {
            // Name and Id are copied at every level, so each VideoVM node mirrors one source
            // object.
            video.Model.Name = objvm.Model.Name;
            video.Model.Id = objvm.Model.Id;
            if (objvm.Children.Count != 0)
            {
                foreach (ObjMonitoredVM vm in objvm.Children)
                {
                    // Children whose subtree has no stream mete are pruned, so every branch of the
                    // result ends in video entries.
                    if (SearchVideo(vm.Model))
                    {
                        VideoVM childVM = new VideoVM(new Video());

                        video.Children.Add(childVM);
                        // A node that gets at least one qualifying child is marked "station"; a
                        // node with children contributes only those children, and its own stream
                        // metes never become entries.
                        video.Model.DevicePic = "station";//树形结构单个图标的生成使用这个字段
                        MakeVideoVM(vm, childVM);
                    }
                }
            }
            else
            {
                // Leaf case: each stream mete becomes a leaf entry. For example, a leaf with metes
                // A (stream) and B (other) produces one child named A, and the leaf itself is
                // marked "video".
                foreach (MeteInstance mete in objvm.Model.Metes)
                {
                    if (mete.MeteTemplate.TransType == TRANSTYPE.STREAM)
                    {
                        VideoVM childVM = new VideoVM(new Video());
                        childVM.Model.Name = mete.Name;
                        childVM.Model.Id = mete.Id;
                        // Keeps a link from the video entry back to the view model that owns the
                        // mete.
                        childVM.Model.objVM = objvm;
                        childVM.Model.DevicePic = "video";

                        video.Children.Add(childVM);
                        video.Model.DevicePic = "video";
                    }
                }
            }
        }

        /// <summary>
        /// One-way only: a value sent back from the target becomes null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

    }

    class MeteIdNameConverter : IValueConverter
    {
        List<ObjMonitoredVM> listVMOB = new List<ObjMonitoredVM>();
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value is unboxed as int, so a string or null input throws here instead of
            // returning null.
            string meteId = ((int)value).ToString();

            if (string.IsNullOrEmpty(meteId))
                return null;

            // Cleared first so each call rebuilds the list from the manager's current tree rather
            // than adding to the previous call's entries.
            listVMOB.Clear();

            searchIdName(FenroRen.ObjM.Manager.ObjCfgManager.Instance.ObjWorthViews);

            string meteName = searchNameById(meteId);
            if (string.IsNullOrEmpty(meteName))
                return null;
            else
                return meteName;
        }

        /// <summary>
        /// Pre-order flattening: each node is appended before its descendants, which sets the order
        /// in which searchNameById tries them.
        /// </summary>
        void searchIdName(CollectionVMBase<ObjMonitoredVM> obj)
        {
            foreach (ObjMonitoredVM vmPara in obj)
            {
                if (vmPara != null)
                    listVMOB.Add(vmPara);

                if (vmPara.Children != null)
                    searchIdName(vmPara.Children);
            }
        }

        /// <summary>
        /// Returns the name from the first view model, in pre-order, whose FindMete result is
        /// non-null, or null when none matches; each call is a linear scan of the whole list.
        /// </summary>
        string searchNameById(string strId)
        {
            ObjMonitoredVM objVM;
            foreach (ObjMonitoredVM objVMloopvar in listVMOB)
            {
                objVM = objVMloopvar;
                VMObjBase<MeteInstance> x = objVM.FindMete(strId);

                if (x != null)
                    return x.Model.Name;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    class DeviceIdNameConverter : IValueConverter
    {
        List<ObjMonitoredVM> listVMOB = new List<ObjMonitoredVM>();
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string strdevId;

            // Accepts a boxed int or a string; any other type, and null or empty text, yields
            // null.
            if (value is int)
                strdevId = ((int)value).ToString();
            else if (value is string)
                strdevId = (string)value;
            else
                strdevId = null;

            if (string.IsNullOrEmpty(strdevId))
                return null;

            listVMOB.Clear();

            searchIdName(FenroRen.ObjM.Manager.ObjCfgManager.Instance.ObjWorthViews);

            string meteName = searchNameById(strdevId);
            if (string.IsNullOrEmpty(meteName))
                return null;
            else
                return meteName;
        }

        void searchIdName(CollectionVMBase<ObjMonitoredVM> obj)
        {
            foreach (ObjMonitoredVM vmPara in obj)
            {
                if (vmPara != null)
                    listVMOB.Add(vmPara);

                if (vmPara.Children != null)
                    searchIdName(vmPara.Children);
            }
        }

        string searchNameById(string strId)
        {
            foreach (ObjMonitoredVM objVMloopvar in listVMOB)
            {
                var objVM = objVMloopvar;
                // Plain string equality, so an int input of 7 becomes "7" and does not match an Id
                // stored as "007".
                if (objVM.Model.Id == strId)
                {
                    return objVM.Model.Name;
                }
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    class AlarmLevelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Levels 1 to 5 select the image with the same number; for example 3 gives
            // alarm_03.png, while 0, negatives and anything above 5 fall to alarm_06.png. A
            // non-int value throws on the unboxing.
            int alarmLevel = (int)value;
            switch (alarmLevel)
            {
                case 1:
                    return "/SolteVan;component/Imgs/alarm_01.png";
                case 2:
                    return "/SolteVan;component/Imgs/alarm_02.png";
                case 3:
                    return "/SolteVan;component/Imgs/alarm_03.png";
                case 4:
                    return "/SolteVan;component/Imgs/alarm_04.png";
                case 5:
                    return "/SolteVan;component/Imgs/alarm_05.png";
                default:
                    return "/SolteVan;component/Imgs/alarm_06.png";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class DevicePicConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ObjMonitoredVM objvm = value as ObjMonitoredVM;
            // Reads the setting WorthMactypeNVRPic, defaulting to "NVR"; it is read again on every
            // conversion.
            var macTypeConfig = ICSharpCode.Core.PropertyService.Get<string>("WorthMactypeNVRPic", "NVR");
            if (objvm != null)
            {
                // When the setting is empty, none of the checks below run and any object view
                // model gets the generic device image.
                if (!string.IsNullOrEmpty(macTypeConfig))
                {
                    // Case-insensitive substring test of the template's Catalog against the
                    // setting: with setting "NVR,DVR", Catalog "dvr" matches. An empty Catalog
                    // matches any non-empty setting, since Contains with an empty string is true.
                    if (macTypeConfig.ToUpper().Contains(objvm.Model.Template.Catalog.ToUpper()))
                    {
                        return "/SolteVan;component/Imgs/nvr_32.png";
                    }
                    else if (objvm.Model != null && objvm.Model.Template.Catalog.ToUpper() == "CHANNEL")
                    {
                        return "/SolteVan;component/Imgs/channel.png";
                    }
                    else if (objvm.Model.Template.IsArea)
                    {
                        return "/SolteVan;component/Imgs/station_32.png";
                    }
                }
                return "/SolteVan;component/Imgs/device.png";
            }
            else
            {
                // Values that are not an ObjMonitoredVM, including null, get the NVR image.
                return "/SolteVan;component/Imgs/nvr_32.png";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
