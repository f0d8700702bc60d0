/*
 * Uploads a canvas design to the server, saves it and reads it back. The save runs inside a
 * progress box. First the pictures of image and state-image items are uploaded, each item's path
 * is rewritten to the server file name, and the item's placeholder in the generated HTML is filled
 * in. Then the background image is uploaded, and the canvas XML is stored as resource type 0 and
 * the finished HTML as type 1, both under the same user and object id. A template id is hashed
 * into a negative object id both when saving and when loading, and GetRunFileName with
 * UploadImgName decides which name goes to the server.
 */
using DynamicDraw;
using FenroRen.User.Mananager;
using SolteVan.Windows;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FenroRen.User.jsObj;
using TelsaFen.Common;
using DynamicDraw.ComponentsInterface;
using System.Reflection;
using System.Collections;
using CyroRio.Diagrams.Ctrls.Htmls;
using FenroRen.Files;
using System.Threading;

namespace CyroRio.Common
{
    public static class DesignerHelper
    {

        /// <summary>
        /// 保存编辑值到服务器
        /// </summary>
        /// <param name="stationId">站的ID</param>
        public static void SaveDesignerToServer(int stationId, DesignerCanvas canvas)
        {
            // OfType is lazy, so the items are enumerated only later, inside the dispatcher call,
            // where the canvas children are read on the canvas thread.
            IEnumerable<DesignerItem> designerItems = canvas.Children.OfType<DesignerItem>();
            ProgressInfo pInfo = new ProgressInfo()
            {
                Title = "保存至服务器",
                Message = "正在保存至服务器，请稍等..."
            };
            // The HTML is generated before the progress box starts. Image placeholders are
            // replaced in it as uploads complete, and the background and size placeholders are
            // replaced at the end.
            var html = new HtmlDesigner(canvas).SaveToHtml(); 
            ProgressBox.Show(pInfo, (p) =>
            {
                Thread.Sleep(100);
                bool uploadFailed = false;
                #region 处理设计时需要上传的附件
                if (designerItems != null)
                {
                    // Item options are read and changed through the canvas dispatcher, so the
                    // uploads in this block also run inside that call.
                    canvas.Dispatcher.Invoke(new Action(() =>
                    {
                        foreach (var item in designerItems)
                        {
                            // For a plain image item, the upload result replaces its FilePath with
                            // the bare server file name, and the item's "[IMGCtrlIMG<ID>]"
                            // placeholder in the HTML gets the same name.
                            if (item.TemplateId == "Common IMage" && item.BindingOpt != null)
                            {

                                var imgOpt = (DynamicDraw.ComponentsInterface.IMageOpt)item.BindingOpt;
                                string fileName = imgOpt.FilePath;
                                string runFileName = GetRunFileName(fileName);
                                var svrFileName = UploadImgName(fileName, runFileName);
                                // An empty name means the upload failed and an error was shown.
                                // This returns from the dispatched action and the flag stops the
                                // save below.
                                if (string.IsNullOrEmpty(svrFileName))
                                {
                                    uploadFailed = true;
                                    return;
                                }
                                ((DynamicDraw.ComponentsInterface.IMageOpt)item.BindingOpt).FilePath = Path.GetFileName(svrFileName);
                                #region 替换html串
                                string imgPin = "[IMGCtrlIMG" + item.ID.ToString() + "]";
                                html = html.Replace(imgPin, Path.GetFileName(svrFileName));
                                #endregion
                            }
                            else if (item.TemplateId == "State Image" && item.BindingOpt != null)
                            {
                              
                                // State image options are reached by reflection: a States property
                                // holding an IList, whose elements each expose a string FilePath.
                                // If the property is missing or is not a list, the item is left
                                // alone.
                                var statesProp = item.BindingOpt.GetType().GetProperty("States");
                                if (statesProp != null)
                                {
                                    var statesValue = statesProp.GetValue(item.BindingOpt, null);
                                    if (statesValue != null && statesValue is IList)
                                    {
                                        IList states = (IList)statesValue;
                                        if (states != null)
                                        {
                                            foreach (var state in states)
                                            {
                                                string fileName = ReflexHelper.GetPropertyValue(state, "FilePath");
                                                string runFileName = GetRunFileName(fileName);
                                                var svrFileName = UploadImgName(fileName, runFileName);
                                                if (string.IsNullOrEmpty(svrFileName))
                                                {
                                                    uploadFailed = true;
                                                    return;
                                                }

                                                ReflexHelper.SetPropertyValue(state, "FilePath", Path.GetFileName(svrFileName));
                               
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }));
                    // A failed upload ends the save here, before any background upload or server
                    // write.
                    if (uploadFailed) return;
                }
                #endregion
                XElement xout = null;
                if (canvas != null)
                {
                    // The background image goes through the same upload rule. An empty result
                    // comes only from a failed upload, which already showed an error, so the save
                    // just ends.
                    string fileName = canvas._BKFileName;
                    string runFileName = GetRunFileName(fileName);
                    var svrFileName = UploadImgName(fileName, runFileName);
                    if (string.IsNullOrEmpty(svrFileName)) return;
                    #region 背景改变

                    // A rooted result, such as the images-folder path, is cut to its file name; a
                    // relative name is stored as is.
                    if (!string.IsNullOrEmpty(Path.GetPathRoot(svrFileName)))
                    {
                        canvas._BKFileName = Path.GetFileName(svrFileName);
          
                    }
                    else
                    {
                        canvas._BKFileName = svrFileName;
                    }
                    #endregion
                    string svrImgName = Path.GetFileName(svrFileName);
                    JsUserObjCustomConfiguration UserObjCtmConf = new JsUserObjCustomConfiguration();
                    UserObjCtmConf.id.userId = UserManager.Instance.UserId;
                    // The same user id and object id key both saved resources; only id.type
                    // differs between them.
                    UserObjCtmConf.id.objId = stationId;

                    // The XML is produced on the canvas thread and captured into xout; if it is
                    // null, nothing is saved.
                    canvas.Dispatcher.Invoke(new Action(() =>
                    {
                        xout = canvas.SaveToXML();
                    })); if (xout == null) return;
                    // Type 0 carries the designer XML.
                    UserObjCtmConf.id.type = 0;
                    UserObjCtmConf.paramValue = xout.ToString();
                    var bRet = UserManager.Instance.SaveResourceInfo(UserObjCtmConf);
                    UserObjCtmConf.id.type = 1;
                    // Type 1 carries the HTML. The canvas size is read on its thread and written
                    // with the invariant culture, so a width of 800.5 appears as "800.5" whatever
                    // the user's locale.
                    canvas.Dispatcher.Invoke(new Action(() =>
                         {
                             UserObjCtmConf.paramValue = html.Replace("[IMG]", svrImgName).Replace("[BKHeight]", canvas.ActualHeight.ToString(System.Globalization.CultureInfo.InvariantCulture)).Replace("[BKWidth]", canvas.ActualWidth.ToString(System.Globalization.CultureInfo.InvariantCulture));
                         }));
                    var htmlbRet = UserManager.Instance.SaveResourceInfo(UserObjCtmConf);
                    // A failure of either write reports an error. On success the message changes,
                    // and the 500 ms pause keeps it on screen briefly.
                    if (!bRet || !htmlbRet)
                    {
                        MsgBox.Error("服务器保存失败！");
                    }
                    else
                    {
                        pInfo.Message = "保存成功";
                        Thread.Sleep(500);
                    }
                }
            });

        }


        /// <summary>
        /// 保存编辑值到服务器
        /// </summary>
        /// <param name="templateId">模板ID</param>
        public static void SaveDesignerToServer(string templateId, DesignerCanvas canvas)
        {

            // The template id's hash is made non-positive to serve as the object id, so a hash of
            // 12345 or of -12345 both give -12345. GetDesignerContent derives the id the same way.
            int stid = -Math.Abs(templateId.GetHashCode());
            SaveDesignerToServer(stid, canvas);
        }

        /// <summary>
        /// 获取站设计保存的值
        /// </summary>
        /// <param name="templateId">模板ID</param>
        /// <returns></returns>
        public static XElement GetDesignerContent(string templateId)
        {
            int stid = -Math.Abs(templateId.GetHashCode());
            JsUserObjCustomConfiguration UserObjCtmConf = new JsUserObjCustomConfiguration();
            UserObjCtmConf.id.userId = UserManager.Instance.UserId;
            UserObjCtmConf.id.objId = stid;
            var conf = UserManager.Instance.GetResource<JsUserObjCustomConfiguration>(UserObjCtmConf.ResouceURI + "/" + UserObjCtmConf.Id); 
            // Returns the parsed XML, or null when nothing is stored or the stored value is empty;
            // malformed XML makes XElement.Parse throw.
            if (conf != null && !string.IsNullOrEmpty(conf.paramValue))
            {
                return XElement.Parse(conf.paramValue);
            }
            return null;
        }

        static string GetRunFileName(string fileName)
        {
            // For example, "D:\pics\a.png" maps to "<current directory>\images\a.png", and an
            // empty name maps to the images folder itself.
            return Directory.GetCurrentDirectory() + "\\images\\" + Path.GetFileName(fileName);
        }
        static string UploadImgName(string fileName, string runFileName)
        {
            string svrFileName = string.Empty;
            // An upload happens only when the source file exists and no copy sits in the images
            // folder. The result is the service's name, or empty after an error box.
            if (!File.Exists(runFileName) && File.Exists(fileName))
            {
                svrFileName = FenroRen.Files.FilesManager.Instance.UploadFile(fileName);

                if (string.IsNullOrEmpty(svrFileName))
                {
                    MsgBox.Error("图片上传失败！" + "\r\n上传文件名:" + fileName);
                    svrFileName = string.Empty;
                }
            }
            else
            {
                // Otherwise a non-empty, unrooted name such as "a.png" is taken as already on the
                // server and returned unchanged. Anything else, including an empty name, yields
                // the images-folder path.
                if (!string.IsNullOrEmpty(fileName) && string.IsNullOrEmpty(Path.GetPathRoot(fileName)))
                {
                    svrFileName = fileName;
                }
                else
                {
                    svrFileName = runFileName;
                }
            }
            return svrFileName;
        }
    }
}
