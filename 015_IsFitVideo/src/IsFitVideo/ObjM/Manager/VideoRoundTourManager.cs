/*
 * Keeps the client's list of video round tours and saves, loads and deletes them in the
 * user-parameter store under the type videoRoundTour. On first access VideoRoundTourTrees creates
 * a root node at index 0. Init replaces that root's children with one ROUND_TOUR node per tour
 * read from the server. Saving calls UserManager.SetUserParam with the tour serialized to JSON;
 * deleting runs a cached SQL command. JsVideoRoundTour's name-clash check reads the root's
 * children, so it sees only the tours Init has loaded.
 */
using FenroRen;
using FenroRen.ManagerBase;
using FenroRen.ObjM.Extend;
using FenroRen.ObjM.VM;
using FenroRen.User;
using FenroRen.User.jsObj;
using FenroRen.User.Mananager;
using FenroRen.User.Mananger;
using TelsaFen.Common;
using IsFitVideo.ObjM.JsObj;
using IsFitVideo.ObjM.Model;
using GARNOVIA.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace IsFitVideo.ObjM.Manager
{
    public class VideoRoundTourManager : ManagerRemote
    {
        /// <summary>
        /// Created once, when the class is initialized.
        /// </summary>
        private static VideoRoundTourManager _Instance = new VideoRoundTourManager();

        public static VideoRoundTourManager Instance
        {
            get
            {
                return _Instance;
            }
        }

        private ObservableCollection<VideoRoundTourTree> _videoRoundTourTrees;

        public ObservableCollection<VideoRoundTourTree> VideoRoundTourTrees
        {
            get
            {
                if (_videoRoundTourTrees == null)
                {
                    _videoRoundTourTrees = new ObservableCollection<VideoRoundTourTree>();

                    VideoRoundTourTree tree = new VideoRoundTourTree();
                    _videoRoundTourTrees.Add(tree);
                    JsVideoRoundTour js = new JsVideoRoundTour();
                    // Needs the LNG_VideoTour resource to be found, since ToString is called on
                    // the lookup result.
                    js.Name = Application.Current.TryFindResource("LNG_VideoTour").ToString();
                    tree.objPE = js;
                    tree.nodeType = NODE_TYPE.ROUND_TOUR_ROOT;
                }
                return _videoRoundTourTrees;
            }
            set
            {
                if (_videoRoundTourTrees != value)
                {
                    _videoRoundTourTrees = value;
                    Notify("VideoRoundTourTrees");
                }
            }
        }

        /// <summary>
        /// Existing children are cleared first, so calling Init again reloads tours rather than
        /// duplicating them.
        /// </summary>
        public void Init()
        {
            List<JsVideoRoundTour> videoRoundTours = GetVideoRoundTourFromSvr();

            VideoRoundTourTrees[0].Children.Clear();
            foreach (JsVideoRoundTour jsVideoRoundTour in videoRoundTours)
            {
                VideoRoundTourTree tree = new VideoRoundTourTree();
                tree.objPE = jsVideoRoundTour;
                tree.nodeType = NODE_TYPE.ROUND_TOUR;
                VideoRoundTourTrees[0].Children.Add(tree);
            }
        }

        /// <summary>
        /// Saves in two steps. The add call serializes the tour before any id exists. The id
        /// returned by the store is then copied onto the tour, and the tour is saved again so its
        /// JSON holds that id. The return value reflects the add only; if the add fails, the id
        /// becomes empty and the edit still runs.
        /// </summary>
        public bool AddVideoRoundTourRuleSvr(JsVideoRoundTour videoRoundTour)
        {
            string id = "";
            bool ret = AddObjToClient(ref id, videoRoundTour, "videoRoundTour", videoRoundTour.Name);
            videoRoundTour.id = id;

            EditVideoRoundTourRuleSvr(videoRoundTour);
            return ret;
        }

        /// <summary>
        /// Success means SetUserParam returned a parameter; its ObjInstanceId then replaces id.
        /// </summary>
        private bool AddObjToClient(ref string id, object obj, string type, string name)
        {
            JsUserParam param = UserManager.Instance.SetUserParam(new JsUserParam("0", type, name, id, SerializableObject.ToJsonString(obj)), "-1");
            if (param != null)
            {
                id = param.ObjInstanceId;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same call as AddObjToClient, made with the tour's existing id. The returned parameter is
        /// only checked for null.
        /// </summary>
        private bool EditObjToClient(string id, object obj, string type, string name)
        {
            JsUserParam param = UserManager.Instance.SetUserParam(new JsUserParam("0", type, name, id, SerializableObject.ToJsonString(obj)), "-1");
            if (param != null)
            {
                return true;
            }
            return false;
        }

        public bool EditVideoRoundTourRuleSvr(JsVideoRoundTour videoRoundTour)
        {
            return EditObjToClient(videoRoundTour.id, videoRoundTour, "videoRoundTour", videoRoundTour.Name);
        }

        public bool DeleteVideoRoundTour(JsVideoRoundTour videoRoundTour)
        {
            if (videoRoundTour == null)
                return false;

            long ret = 0;

            //1、删除服务器数据
            string strCmd = "select 1 ret";

            SqlManager.Instance.SQLdefineCache.TryGetValue("deleteUserParamByParamid", out strCmd);

            if (!string.IsNullOrEmpty(strCmd))
            {
                // The template's placeholder gets the id with single quotes doubled, e.g. 12'3
                // becomes 12''3. A null id is formatted as empty.
                strCmd = string.Format(strCmd, (videoRoundTour.id ?? string.Empty).Replace("'", "''"));
            }

            // Only a result of 0 counts as success. This method does not touch
            // VideoRoundTourTrees.
            ret = FenroRen.ManagerBase.SqliteOper.Instance.Fun().RunCmd(strCmd);
            if (ret == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 查询视频轮巡
        /// </summary>
        private List<JsVideoRoundTour> GetVideoRoundTourFromSvr()
        {
            List<JsVideoRoundTour> Ret = new List<JsVideoRoundTour>();
            List<string> RetKeys = new List<string>();
            // Fills Ret with tours and RetKeys with their store keys in matching order. Each key
            // becomes the id of the tour at the same position.
            UserManager.Instance.QueryUserParams<JsVideoRoundTour>("videoRoundTour", Ret, RetKeys);

            for (int i = 0; i < Ret.Count; i++)
            {
                Ret[i].id = RetKeys[i];
            }
            return Ret;
        }
    }
}
