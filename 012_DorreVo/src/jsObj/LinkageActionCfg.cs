/*
 * JSON models describing linkage actions and their typed parameters. JsClassification groups
 * actions and stamps its classification onto each of them. JsParam carries a parameter's declared
 * type name, which Init resolves by reflection into an IToValue instance. JsAction holds both the
 * parameter headers (childParams) and the saved name/value pairs (paramList). UpdateParamsCfg
 * instantiates header values, links dependent video or lighting parameters and loads saved values
 * into them; UpdateParams goes the other way, rebuilding paramList from the current values, and
 * Detail and GetParamErrorInfo build localized text from the same two lists.
 */
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.VM;
using TelsaFen.Common;
using DorreVo.Model;
using DorreVo.Model.ParamType;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace DorreVo.jsObj
{
    /// <summary>
    /// 参数json模型
    /// </summary>
    public class JsParam
    {
        /// <summary>
        /// 参数显示名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 参数类型  
        ///  程序中存在 和之对应的 参数类型
        ///  但参数内容由配置数据相应
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 默认值
        /// </summary>
        public string defaultValue { get; set; }

        /// <summary>
        /// 是否必要
        /// </summary>
        public bool isMust { get; set; }

        /// <summary>
        /// 描述信息
        /// </summary>
        public string discrib { get; set; }

        /// <summary>
        /// 参数类型值
        /// </summary>
        [JsonIgnore]
        public IToValue value { get; set; }

        /// <summary>
        /// 实例化参数类型值
        /// </summary>
        public void Init()
        {
            // Only a missing value is created, so repeated Init calls keep a value that has
            // already been loaded.
            if (this.value == null)
            {
                // The type name must match a class in DorreVo.Model.ParamType exactly, e.g.
                // type "StaticString" resolves to DorreVo.Model.ParamType.StaticString.
                string typeName = "DorreVo.Model.ParamType." + this.type;
                // Without an assembly name, Type.GetType looks only in the calling assembly and
                // the core library; an unknown name gives null and the value stays null.
                Type tmpType = Type.GetType(typeName);
                if (tmpType != null)
                {
                    // Activator needs a public parameterless constructor; the as-cast leaves value
                    // null when the type does not implement IToValue.
                    this.value = Activator.CreateInstance(tmpType) as IToValue;
                }
            }
        }
    }

    /// <summary>
    /// 联动动作分类
    /// </summary>
    public class JsClassification
    {
        /// <summary>
        /// 分类归属
        /// </summary>
        public string classification { get; set; }

        /// <summary> 
        /// 联动动作列表 
        /// </summary>
        public List<JsAction> actions { get; set; }

        /// <summary>
        /// 唯一
        /// actions 添加名称
        /// </summary>
        public void Init()
        {
            // With no action list there is nothing to stamp.
            if (this.actions == null)
            {
                return;
            }
            foreach (var item in this.actions)
            {
                // Overwrites any classification the action carried in its own JSON, so actions
                // always report the group they were loaded under.
                item.classification = this.classification;
            }
        }
    }

    /// <summary>
    /// 联动动作参数配置
    /// </summary>
    public class JsAction:INotifyPropertyChanged
    {
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached; the three bindable properties
        /// below call it from their setters.
        /// </summary>
        public virtual void Notify(string propName)
        {
            if (this.PropertyChanged != null)
            {
                 this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        /// <summary>
        /// 联动动作编号
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 联动动作分类
        /// 和 上级JsClassification 信息相同
        /// </summary>
        public string classification { get; set; }

        /// <summary>
        /// 动作名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string discribe { get; set; }

        /// <summary>
        /// 动作参数设置
        /// </summary>
        public List<JsParam> childParams { get; set; }

        /// <summary>
        /// 动作参数值列表
        /// </summary>
        public List<KeyValue> paramList { get; set; }

        public  event PropertyChangedEventHandler PropertyChanged;

        private bool _ischecked = false;
        /// <summary>
        /// 是否被选中 
        /// 表示该动作被当前联动包含
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return this._ischecked;
            }
            set
            {
                this._ischecked = value;
                // Unchecking clears LinkdevicesName through its setter, so a LinkdevicesName
                // notification fires before the IsChecked one; LinkdevicesId is left unchanged.
                if (!this._ischecked)
                {
                    this.LinkdevicesName = string.Empty;
                }
                this.Notify("IsChecked");
            }
        }

        private string _linkdevicesId = string.Empty;
        /// <summary>
        /// 联动设备ID
        /// </summary>
        public string LinkdevicesId
        {
            get
            {
                return this._linkdevicesId;
            }
            set
            {
                this._linkdevicesId = value;
                this.Notify("LinkdevicesId");
            }
        }

        private string _linkdevicesName = string.Empty;
        /// <summary>
        /// 联动设备名称
        /// </summary>
        public string LinkdevicesName
        {
            get
            {
                return this._linkdevicesName;
            }
            set
            {
                this._linkdevicesName = value;
                this.Notify("LinkdevicesName");
            }
        }

        /// <summary>
        /// 更新list类型参数
        /// </summary>
        public void UpdateParams()
        {
            // When childParams is null the existing paramList is left untouched; otherwise it is
            // replaced wholesale.
            if (this.childParams != null)
            {
                this.paramList = new List<KeyValue>();
                foreach (var param in this.childParams)
                {
                    if (param == null)
                    {
                        continue;
                    }

                    // Each header yields at most one pair: its value's ToValue, else its
                    // defaultValue, else nothing. Example: A with a value giving "3", B with no
                    // value and default "5", C with neither gives [A=3, B=5].
                    if (param.value != null)
                    {
                        KeyValue kv = new KeyValue(param.name, param.value.ToValue());
                        this.paramList.Add(kv);
                    }
                    else
                    {
                        if (param.defaultValue != null)
                        {
                            KeyValue kv = new KeyValue(param.name, param.defaultValue.ToString());
                            this.paramList.Add(kv);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 根据配参数设置具体参数
        /// </summary>
        public static void UpdateParamsCfg(List<JsParam> paramHeaderList, List<KeyValue> paramList)
        {
            // A null header list makes the whole method a no-op. Order matters: values are
            // instantiated first so the as-casts below can find them, links are made next, and
            // saved values are loaded last.
            if (paramHeaderList != null)
            {
                //实例化参数类型值
                foreach (var item in paramHeaderList)
                {
                    var param = item;
                    // Init fills only headers whose value is still null, so existing value objects
                    // are reused.
                    param.Init();
                }
                //检测是否存在视频参数，如果存在，将视频查看器对象传递给视频查看器编号参数
                //视频查看器编号参数，根据选择的视频查看器对象,过滤设备选择列表
                //联动动作视频查看器编号参数
                var item1 = paramHeaderList.Where(x => x.name == "VideoObjId" || x.type == "VideoObjId").FirstOrDefault();
                // Headers are matched by name or by type, and only the first match counts. The
                // lighting pair is only examined when no VideoObjId header exists, so an action
                // declaring both gets only the video link.
                if (item1 != null)
                {
                    //视频查看器编号参数
                    var item2 = paramHeaderList.Where(x => x.name == "VideoMeteId" || x.type == "VideoMeteId").FirstOrDefault();
                    if (item2 != null)
                    {
                        //联动动作视频查看器对象参数
                        VideoObjId sParamTmp = item1.value as VideoObjId;
                        if (sParamTmp != null)
                        {
                            //视频查看器编号参数
                            VideoMeteId sParamTmp2 = item2.value as VideoMeteId;
                            if (sParamTmp2 != null)
                            {
                                // The link is made only when both values were resolved to the
                                // expected classes; otherwise it is skipped without notice.
                                sParamTmp2.SetObj(sParamTmp);
                            }
                        }
                    }
                }
                //联动照明参数
                else
                {
                    item1 = paramHeaderList.Where(x => x.name == "LightObjId" || x.type == "LightObjId").FirstOrDefault();
                    if (item1 != null)
                    {
                        //照明查看器编号参数
                        var item2 = paramHeaderList.Where(x => x.name == "DoMeteId" || x.type == "DoMeteId").FirstOrDefault();
                        if (item2 != null)
                        {
                            //联动照明对象参数
                            LightObjId sParamTmp3 = item1.value as LightObjId;
                            if (sParamTmp3 != null)
                            {
                                //照明查看器编号参数
                                DoMeteId sParamTmp4 = item2.value as DoMeteId;
                                if (sParamTmp4 != null)
                                {
                                    // Same linking pattern as the video pair, between the lighting
                                    // object and its DoMeteId parameter.
                                    sParamTmp4.SetObj(sParamTmp3);
                                }
                            }
                        }
                    }
                }

                //方法名称 
                var item3 = paramHeaderList.Where(x => x.name == "filter" || x.type == "filter").FirstOrDefault();
                // The filter header's value is created as a StaticString when absent and then set
                // to the header's defaultValue; this runs before the fill step, so a saved pair
                // named filter is still passed to that value afterwards.
                if (item3 != null)
                {
                    if (item3.value == null) {
                        item3.value = new StaticString();
                    }
                    ((StaticString)item3.value).value = item3.defaultValue;
                }

                //填充具体值
                if (paramList != null)
                {
                    foreach (var item in paramHeaderList)
                    {
                        var param = item;

                        // Saved pairs are matched by name, and the first pair with that name wins.
                        var matched = paramList.FirstOrDefault(x => x.name == param.name);
                        if (matched != null)
                        {
                            //填充默认参数值
                            if (param.value != null)
                            {
                                // Headers whose value could not be instantiated are skipped in
                                // both branches.
                                param.value.SetValueByDisplayValue(matched.value);
                            }
                        }
                        //设置为默认值
                        else if (param.value != null)
                        {
                            // Headers with no saved pair receive null, leaving the value object to
                            // decide what null means.
                            param.value.SetValueByDisplayValue(null);
                        }
                    }
                }
                else
                {
                    //设置为默认值
                    foreach (var item in paramHeaderList)
                    {
                        // With no saved list at all, every instantiated value receives null, the
                        // same as an unmatched header above.
                        var param = item;
                        if (param.value != null)
                        {
                            param.value.SetValueByDisplayValue(null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 根据配参数设置具体参数
        /// </summary>
        public void UpdateParamsCfg()
        {
           // Instance form of the static method, applied to this action's own headers and saved
           // pairs.
           JsAction.UpdateParamsCfg(childParams, paramList);
        }

        /// <summary>
        /// 获取动作详细内容
        /// </summary>
        [JsonIgnore]
        public string Detail
        {
            get
            {
                // The empty-list checks come before the loop: no headers gives one message, and
                // headers without a saved list gives another, even though the loop reads only the
                // header values.
                if (this.childParams == null)
                {
                    return IsFitLanguageService.GetString("LNG_CustomKey367");//暂无有效内容
                }
                if (this.paramList == null)
                {
                    return IsFitLanguageService.GetString("LNG_CustomKey368");//参数列表未配置
                }
                string outScript = "";
                foreach (var param in this.childParams)
                {
                    if (param.value == null)
                    {
                        // Only this invalid-value case appends a line break; the other two cases
                        // add none, so consecutive entries run together on one line.
                        outScript += param.name + ":" + IsFitLanguageService.GetString("LNG_CustomKey369") + "\r\n";//参数值不合法
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(param.value.ToValue()))
                        {
                            outScript += param.name + "--" + IsFitLanguageService.GetString("LNG_CustomKey370");//未设置
                        }
                        else
                        {
                            // The set case renders as name--ToValue, then a localized separator,
                            // then the value's ToString.
                            outScript += param.name + "--" + param.value.ToValue() + IsFitLanguageService.GetString("LNG_CustomKey371") + param.value.ToString();
                        }
                    }
                }
                return outScript;
            }
        }

        /// <summary>
        /// 获取参数配置错误信息
        /// </summary>
        /// <returns></returns>
        public string GetParamErrorInfo()
        {
            // Null is returned both when there are no headers and when every required parameter is
            // set, so callers can treat null as no error.
            if (this.childParams == null)
            {
                return null;
            }
            if (this.paramList == null)
            {
                return IsFitLanguageService.GetString("LNG_CustomKey368");//参数列表未配置
            }
            // Starting from null is fine with +=, since concatenating onto a null string yields
            // just the appended text.
            string errorInfo = null;
            foreach (var param in this.childParams)
            {
                //必选参数
                if (param.isMust)
                {
                    // Only headers marked isMust are checked; optional parameters never produce an
                    // error here.
                    if (param.value == null)
                    {
                        errorInfo += param.name + ":" + IsFitLanguageService.GetString("LNG_CustomKey369") + "\r\n";
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(param.value.ToValue()))
                        {
                            errorInfo += param.name + "--" + IsFitLanguageService.GetString("LNG_CustomKey370");//未设置
                        }
                    }
                }
            }
            return errorInfo;
        }
    }
}
