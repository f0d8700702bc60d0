/*
 * Linkage commands that open the alarm video view when they are triggered by a measurement point
 * or by a monitored object. The base command reads an object id and a video mete id from its two
 * positional parameters and looks the object up in ObjCfgManager. It then navigates to the video
 * view on the WPF dispatcher. The same-area subclass takes no parameters. It climbs from the
 * triggering mete's object to the area that encloses it, then runs the same navigation for each
 * object in that area that has a stream mete.
 */
using FenroRen.ObjM.VM;
using SolteVan.Helper;
using DorreVo.jsObj;
using DorreVo.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TelsaFen;
using TelsaFen.Common;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Extend;
using GARNOVIA.Common;
using FenroRen.ObjM.JsObj;
using FenroRen.Template.Model;


namespace DorreVo.Action.AutoPlayVideoWithPopupWindow
{
    public class AutoPlayVideoWithPopupWindow : LinkageCmd
    {
        #region field
        /// <summary>
        /// Dispose reads this window; when it is null, Dispose does nothing.
        /// </summary>
        private PopupVideoWindow _Window = null;
        #endregion field

        #region construct
        public AutoPlayVideoWithPopupWindow()
        {
            Name = "AutoPlayVideoWithPopupWindow";
            DisplayName = IsFitLanguageService.GetString("LNG_CustomKey356");
            Classification = IsFitLanguageService.GetString("LNG_VideoPlay");

            // PlayVideo reads these headers by position, so the order matters: index 0 is the
            // object id and index 1 is the mete id.
            ParamHeaderList = new List<JsParam>();

            JsParam param1 = new JsParam()
            {
                name = "VideoObjId",
                type = "VideoObjId",
                isMust = true,
                discrib = IsFitLanguageService.GetString("LNG_CustomKey359")
            };
            ParamHeaderList.Add(param1);

            JsParam param2 = new JsParam()
            {
                name = "VideoMeteId",
                type = "VideoMeteId",
                isMust = false,
                discrib = IsFitLanguageService.GetString("LNG_CustomKey360")
            };
            ParamHeaderList.Add(param2);
        }
        #endregion construct

        public override void Dispose()
        {
            // When a window is held, Tag is set to true before Close is called on it.
            if (_Window != null)
            {
                _Window.Tag = true;
                _Window.Close();
            }
            
        }

        /// <summary>
        /// Returns true whether or not a video was actually opened; the mete argument is ignored
        /// and only the configured Params are used.
        /// </summary>
        public override bool Execute(MeteVM mete)
        {
            PlayVideo();
            return true;
        }

        public override LinkageCmd Clone(List<KeyValue> paramList)
        {
            return new AutoPlayVideoWithPopupWindow()
            {
                Params = paramList
            };
        }

        private void PlayVideo()
        {
            // Exactly two parameters are required, even though the mete id header is marked
            // optional; any other count silently does nothing.
            if (Params == null || Params.Count != 2)
                return;
            string objId = Params[0].value;
            string meteId = Params[1].value;
            PlayVideoByParam(objId, meteId);
        }

        protected void PlayVideoByParam(string objId, string meteId)
        {
            // The lookup runs on the calling thread, while navigation is marshalled to the UI
            // thread with Invoke, which blocks until it finishes.
            ObjMonitoredVM objM = ObjCfgManager.Instance.FindWorthObj(objId);
                System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
                {
                    if (objM != null)
                    {
                        var meteVm = objM.GetVideoChannel(meteId);
                        // The mete id only gates the navigation: it must resolve to a video
                        // channel on the object, but only objId is passed to the view.
                        if (meteVm != null)
                        {
                            UINavigater.NavigateTo("IsFitPEVideo.MenuCmd.PEVideoViewCommand",
                                      "ShowAlarmVideo", objId);
                        }
                    }

                }));
        }

        public override bool Execute(ObjMonitoredVM objvm)
        {
            // Uses only the object's id and skips the video channel check that the two-argument
            // overload performs.
            PlayVideoByParam(objvm.Id);
            return true;
        }

        protected void PlayVideoByParam(string objId)
        {
            ObjMonitoredVM objM = ObjCfgManager.Instance.FindWorthObj(objId);
            System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                if (objM != null)
                {
                    UINavigater.NavigateTo("IsFitPEVideo.MenuCmd.PEVideoViewCommand",
                              "ShowAlarmVideo", objId);
                }

            }));
        }
    }

    /// <summary>
    /// 弹出与报警是同一区域的所有视频
    /// </summary>
    public class AutoPlayVideoWithPopupWindowInSameArea : AutoPlayVideoWithPopupWindow
    {
        #region construct
        /// <summary>
        /// 同一个厂区
        /// </summary>
        public AutoPlayVideoWithPopupWindowInSameArea()
        {
            Name = "AutoPlayVideoWithPopupWindowInSameArea";
            DisplayName = IsFitLanguageService.GetString("LNG_CustomKey361");
            // Clearing the inherited headers leaves this command with no configurable parameters.
            ParamDescription = null;
            ParamHeaderList.Clear();
        }
        #endregion construct


        public override LinkageCmd Clone(List<KeyValue> paramList)
        {
            // Returns the same instance rather than a copy, and paramList is discarded.
            return this;
        }

        /// <summary>
        /// Walks up the parent chain until it reaches a parent whose template type is AREA. For
        /// example, camera → room → area returns the area. With no AREA ancestor, it returns the
        /// topmost object, which is obj itself when obj has no parent.
        /// </summary>
        private FenroRen.ObjM.Model.ObjMonitored findParent(FenroRen.ObjM.Model.ObjMonitored obj)
        {
            if (obj.Parent != null && obj.Parent.Template.Type == TEMPLATETYPE.AREA)
            {
                return obj.Parent;
            }
            else if (obj.Parent != null)
            {
                return findParent(obj.Parent);
            }
            else
                return obj;
        }

        public override bool Execute(MeteVM mete)
        {
            string AreaObjIds = findParent(mete.Model.Obj).Id;
            IEnumerable<ObjMonitoredVM> objs = ObjClassification.FindObjsByAreaId(AreaObjIds);
            // The result is false only when the area lookup returns null; an empty area still
            // yields true.
            if (objs == null) return false;
            foreach (var objM in objs)
            {
                // Uses the first stream-type mete of each object. Objects with no stream mete are
                // skipped.
                string meteId = objM.MetesView.Where(cc => cc.Model.MeteTemplate.TransType == TRANSTYPE.STREAM).Select(cc => cc.Model.Id).FirstOrDefault();
                if (meteId != null)
                {
                    PlayVideoByParam(objM.Model.Id, meteId);
                }
            }
            return true;
        }
    }
}
