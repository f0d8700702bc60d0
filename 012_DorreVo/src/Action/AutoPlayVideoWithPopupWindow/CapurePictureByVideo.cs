/*
 * Linkage commands that capture a still picture from a video object and report it to the user. The
 * base command takes an object id and a mete id from its two positional parameters, starts a
 * PlayCtrl on the UI thread, and saves a JPEG named after the object and the current time. It then
 * shows an info message and disposes the player. The same-area subclass takes no parameters and
 * repeats the capture for every object in the triggering object's area that has a stream mete.
 */
using FenroRen.ObjM.VM;
using SolteVan.Ctrl;
using SolteVan.Helper;
using DorreVo.jsObj;
using DorreVo.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using TelsaFen;
using TelsaFen.Common;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Extend;
using GARNOVIA.Common;
using FenroRen.ObjM.JsObj;
using FenroRen.Template.Model;

namespace DorreVo.Action.AutoPlayVideoWithPopupWindow
{
    public class CapurePictureByVideo : LinkageCmd
    {
        #region construct
        public CapurePictureByVideo()
        {
            Name = "CapurePictureByVideo";
            DisplayName = IsFitLanguageService.GetString("LNG_CustomKey362");
            Classification = IsFitLanguageService.GetString("LNG_CustomKey363");

            // PlayVideo depends on this order: index 0 is the object id and index 1 is the mete
            // id.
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

        public override bool Execute(MeteVM mete)
        {
            // The mete argument is ignored; the capture target comes entirely from Params.
            PlayVideo();
            return true;
        }

        public override LinkageCmd Clone(List<KeyValue> paramList)
        {
            // Each clone is a fresh instance that carries the supplied parameter list.
            return new CapurePictureByVideo()
            {
                Params = paramList
            };
        }

        private void PlayVideo()
        {
            // Any parameter count other than two does nothing, including the case where the
            // optional mete id is left out.
            if (Params == null || Params.Count != 2)
                return;
            string objId = Params[0].value;
            string meteId = Params[1].value;
            PlayVideoByParam(objId, meteId);
        }

        protected void PlayVideoByParam(string objId, string meteId)
        {
            LogHelper.Info(this, "PlayVideoByParam...");
            ObjMonitoredVM objM = ObjCfgManager.Instance.FindWorthObj(objId);
            // Everything inside runs synchronously on the UI thread, including the one-second
            // pause below, so the caller waits for it to finish.
            System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                if (objM != null)
                {
                    var playCtrl = new PlayCtrl();
                    playCtrl.videoObj = objM;
  
                    //计划视频播放 并不一定是视频映射的对象
                    int sdkChannel = int.Parse(objM.Model.mapSDK_channel);
                    // A mapped SDK channel wins when it is positive. For example, "0" falls back
                    // to the model's own channel, and "5" uses 5. A non-numeric value makes
                    // int.Parse throw.
                    sdkChannel = sdkChannel > 0 ? sdkChannel : objM.Model.channel;

                    // Both the object id and the mete id must be numeric strings, or the Parse
                    // calls throw.
                    bool playRetCode = playCtrl.play(long.Parse(objM.Id), sdkChannel, int.Parse(meteId));
                    if (playRetCode)
                    {
                        // Capture, message and dispose happen only when play reports success.
                        // Dispose follows a one-second pause after the capture call.
                        playCtrl.CapturePicture(GetPath(objM));
                        System.Threading.Thread.Sleep(1000);
                        ShowTipMessage(objM.Model);
                        playCtrl.Dispose();
                    }
                }
            }));
        }

        /// <summary>
        /// Saves into the configured picture folder when it exists. Otherwise it uses a "pic"
        /// folder under the application base directory, which is created if missing; the configured
        /// folder itself is never created. Files are named "&lt;name&gt;_3_&lt;timestamp&gt;.jpg".
        /// </summary>
        private string GetPath(ObjMonitoredVM videoChannel)
        {
            string picPath = LocalInfoConfig.PicturePath;
            string path;
            if (Directory.Exists(picPath))
            {
                // The timestamp runs down to milliseconds (17 digits), which keeps successive
                // captures of the same object from sharing a name.
                path = Path.Combine(picPath, string.Format("{0}_3_{1}.jpg", GetFileName(videoChannel.Model), DateTime.Now.ToString("yyyyMMddHHmmssfff")));
            }
            else
            {
                string appPath =  AppDomain.CurrentDomain.BaseDirectory;
                appPath += "pic";
                if (!Directory.Exists(appPath))
                {
                    Directory.CreateDirectory(appPath);
                }
                path = Path.Combine(appPath, string.Format("{0}_3_{1}.jpg", GetFileName(videoChannel.Model), DateTime.Now.ToString("yyyyMMddHHmmssfff")));
            }

            return path;
        }

        private string GetFileName(FenroRen.ObjM.Model.ObjMonitored VideoObj)
        {
            // Prefixes the parent's name when there is one. For example, parent "Gate" and object
            // "Cam1" give "Gate-Cam1".
            string name = VideoObj.Name;
            if (VideoObj.Parent != null)
            {
                name = VideoObj.Parent.Name + "-" + name;
            }
            return name;
        }

        private static void ShowTipMessage(FenroRen.ObjM.Model.ObjMonitored objM)
        {
            // With a parent, both names go into the localized format string; without one, the
            // object name is appended to a separate localized prefix.
            if (objM != null && objM.Parent != null)
            {
                SystemMsg.ShowMsg(MsgLevel.Info, string.Format(IsFitLanguageService.GetString("LNG_CustomKey364"), objM.Parent.Name, objM.Name));

            }
            else
            {
                SystemMsg.ShowMsg(MsgLevel.Info, IsFitLanguageService.GetString("LNG_CustomKey365") + objM.Name);
            }
        }

        public override bool Execute(ObjMonitoredVM objvm)
        {
            // The object argument is ignored; the capture still uses the configured Params.
            PlayVideo();
            return true;
        }
    }

    /// <summary>
    ///     截取与报警是同一区域的视频照片
    /// </summary>
    public class CapurePictureByVideoInSameArea : CapurePictureByVideo
    {
        #region construct
        /// <summary>
        /// 同一个厂区
        /// </summary>
        public CapurePictureByVideoInSameArea()
        {
            Name = "CapurePictureByVideoInSameArea";
            DisplayName = IsFitLanguageService.GetString("LNG_CustomKey366");
            ParamDescription = null;
            // With its headers cleared, this command has no parameters of its own and relies on
            // the area search.
            ParamHeaderList.Clear();
        }
        #endregion construct

        public override LinkageCmd Clone(List<KeyValue> paramList)
        {
            // Returns this same instance and discards paramList.
            return this;
        }

        /// <summary>
        /// Climbs parents until one has template type AREA. If no ancestor qualifies, it returns
        /// the root of the chain, or obj itself when obj has no parent.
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
            // The triggering mete's owning object is the starting point for the area search.
            string AreaObjIds = findParent(mete.Model.Obj).Id;
            IEnumerable<ObjMonitoredVM> objs = ObjClassification.FindObjsByAreaId(AreaObjIds);
            if (objs == null) return false;
            foreach (var objM in objs)
            {
                // Takes the id of each object's first stream-type mete; objects without one are
                // not captured.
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
