/*
 * Wraps the scene REST calls on the ManagerRemote base. It reads, adds, edits and deletes scenes
 * and scene types and reads presets, each time building a path under "scene/" from the ids passed
 * in. Read methods wrap the reply in a RequestResult together with the base's NetErr. Edit and
 * delete methods return true only when the reply string is exactly "Success". Add methods return
 * the base's List<int> reply as is. DelSceneType is the only method that shows an error box
 * itself.
 */
using System.Collections.ObjectModel;
using FenroRen.ManagerBase;
using SolteVan.Windows;
using IsFitDomain.SysMsg;
using TELSAFEN.JSONRPC;

namespace EasyBusiness
{
    /// <summary>
    /// 场景操作（作为模板）
    /// </summary>
    public class SceneCmd : ManagerRemote
    {
        /// <summary>
        /// 获取场景
        /// </summary>
        /// <param name="id">区域ID</param>
        /// <returns></returns>
        public RequestResult GetAllScenes(string id)
        {
            // Initializer assignments run in order, so NetErr is read after GetProtocol returns
            // and reflects this call. For example, id "5" requests scene/scenecfg/5.
            return new RequestResult
            {
                Result = this.GetProtocol<object, ObservableCollection<Scene>>
                     ("scene/scenecfg/" + id, null, null, null, null),
                Error = this.NetErr
            };
        }
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="scene"></param>
        public System.Collections.Generic.List<int> PostScene(Scene scene)
        {
            // Posts to the collection path with a trailing slash; the scene's own sceneid is not
            // put into the path.
            return this.AddProtocol<Scene, System.Collections.Generic.List<int>>
              ("scene/scenecfg/", scene, null, null, null, "");
        }

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="st"></param>
        /// <returns></returns>
        public bool PutScene(Scene st)
        {
            // The path uses st.sceneid, so the scene must already carry its key; for example,
            // sceneid 12 goes to scene/scenecfg/12.
            var msg = this.EditProtocol<Scene, string>
                ("scene/scenecfg/" + st.sceneid, st);
            // The comparison is exact and case-sensitive; any other reply, including null, gives
            // false without telling the user.
            if (msg == "Success")
                return true;
            return false;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool DelScene(int id)
        {
            var msg = this.DeleteProtocol<string>("scene/scenecfg/" + id);
            if (msg == "Success")
                return true;
            return false;
        }
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="st"></param>
        public System.Collections.Generic.List<int> PostSceneType(Params st)
        {
            // Params holds only type and name, so no id is sent in the body.
            return this.AddProtocol<Params, System.Collections.Generic.List<int>>
              ("scene/scenetype/", st, null, null, null, "");
        }

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="id"></param>
        /// <param name="st"></param>
        /// <returns></returns>
        public bool PutSceneType(int id,Params st)
        {
            // The id goes in the path and the body holds only type and name; for example, id 4
            // edits scene/scenetype/4.
            var msg = this.EditProtocol<Params, string>
                ("scene/scenetype/" + id, st);
            if (msg == "Success")
                return true;
            return false;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool DelSceneType(int id)
        {
            var msg = this.DeleteProtocol<string>("scene/scenetype/" + id);

            if (msg == "Success")
                return true;
            // When the reply is a numeric code the user sees the error here; the caller always gets false.
            int code;
            // For example, a reply of "1003" shows SysMessage.GetMessage(1003), while a
            // non-numeric reply such as "Failed" shows nothing.
            if (int.TryParse(msg, out code))
                MsgBox.Error(SysMessage.GetMessage(code));
            return false;
        }
        /// <summary>
        /// 获取所有场景类型
        /// </summary>
        /// <returns></returns>
        public RequestResult GetAllSceneType(string typeid)
        {
            // An empty typeid requests scene/scenetype/ with no id segment.
            return new RequestResult
            {
                Result = this.GetProtocol<object, ObservableCollection<SceneType>>
                     ("scene/scenetype/" + typeid, null, null, null, null),
                Error = this.NetErr
            };
        }
        /// <summary>
        /// 获取主设备预置位
        /// </summary>
        /// <param name="objid"></param>
        /// <returns></returns>
        public RequestResult GetPresets(string objid)
        {
            return new RequestResult
            {
                Result = this.GetProtocol<object, ObservableCollection<Preset>>
                     ("scene/presets/" + objid, null, null, null, null),
                Error = this.NetErr
            };
        }
        /// <summary>
        /// 获取视频点位预置位
        /// </summary>
        /// <param name="areaid"></param>
        /// <returns></returns>
        public RequestResult GetAreaPresets(int areaid)
        {
            // For example, areaid 7 requests scene/presets/area/7.
            return new RequestResult
            {
                Result = this.GetProtocol<object, ObservableCollection<Preset>>
                     ("scene/presets/area/"+areaid, null, null, null, null),
                Error = this.NetErr
            };
        }
        /// <summary>
        /// 获取区域场景
        /// </summary>
        /// <param name="areaid"></param>
        /// <returns></returns>
        public RequestResult GetAreaScenes(int areaid)
        {
            return new RequestResult
            {
                Result = this.GetProtocol<object, ObservableCollection<Scene>>
                   ("scene/area/" + areaid, null, null, null, null),
                Error = this.NetErr
            };
        }
        /// <summary>
        /// 获取区域所有场景列表含子列表
        /// </summary>
        /// <param name="areaid"></param>
        /// <param name="typeid"></param>
        /// <returns></returns>
        public RequestResult GetAreaAllScenes(int areaid,int typeid)
        {
            // Both ids go in the path; areaid 3 and typeid 1 request scene/area/all/3/1.
            return new RequestResult
            {
                Result = this.GetProtocol<object, ObservableCollection<Scene>>
                     ("scene/area/all/" +areaid+"/"+typeid, null, null, null, null),
                Error = this.NetErr
            };
        }
    }
}
