/*
 * Editable video round-tour definition: a name, a keep time, a screen mode and a list of
 * TourAction steps, plus an id given by the server store. Name, KeepTime and Mode raise change
 * notifications only when the value really changes. IDataErrorInfo validation rejects a blank name
 * and a name already used by a tour under VideoRoundTourManager's root node. It also requires a
 * keep time of at least 5. JsonIgnore keeps the mode labels and validation members out of the
 * serialized form.
 */
using TelsaFen.Common;
using IsFitVideo.ObjM.Manager;
using IsFitVideo.ObjM.Model;
using GARNOVIA.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;

namespace IsFitVideo.ObjM.JsObj
{
    public class JsVideoRoundTour : CanNotifyPropertyChanged, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// Name the tour had when editing began. When it equals Name, a clash with another tour's
        /// name is not reported.
        /// </summary>
        public string currentName;

        /// <summary>
        /// Screen-mode choices keyed by screen count (1, 4, 6) with localized labels. Mode's
        /// default of 1 is one of these keys.
        /// </summary>
        private Dictionary<int, string> patrolmodesource = new Dictionary<int, string>();
        public JsVideoRoundTour()
        {
            this.patrolmodesource.Add(1, IsFitLanguageService.GetString("LNG_OneScreen"));
            this.patrolmodesource.Add(4, IsFitLanguageService.GetString("LNG_FourScreen"));
            this.patrolmodesource.Add(6, IsFitLanguageService.GetString("LNG_SixScreen"));
        }
        [JsonIgnore]
        public Dictionary<int, string> ModeSource
        {
            get 
            {
                return this.patrolmodesource;
            }
        }
        private string name;

        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    Notify("Name");
                }
            }
        }

        private int keepTime;

        public int KeepTime
        {
            get { return keepTime; }
            set
            {
                if (keepTime != value)
                {
                    keepTime = value;
                    Notify("KeepTime");
                }
            }
        }

        private int m_Mode = 1;

        public int Mode
        {
            get { return m_Mode; }
            set
            {
                if (m_Mode != value)
                {
                    m_Mode = value;
                    Notify("Mode");
                }
            }
        }

        public string id { get; set; }

        public List<TourAction> ListAction { get; set; }

        /// <summary>
        /// Reports the name error first and checks keep time only when the name is valid, so at
        /// most one message is returned.
        /// </summary>
        [JsonIgnore]
        public string Error
        {
            get
            {
                var key = this["name"];
                if (string.IsNullOrEmpty(key))
                {
                    key = this["keeptime"];
                }
                return key;
            }
        }
        /// <summary>
        /// Lookup ignores case through ToLower, so "KeepTime" matches. An unknown column returns an
        /// empty string rather than null.
        /// </summary>
        [JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                switch (columnName.ToLower())
                {
                    case "name":
                        if (this.Name == null || string.IsNullOrWhiteSpace(this.Name))
                        {
                            return IsFitLanguageService.GetString("LNG_PleaseNameIsEmpty");
                        }
                        //判断是否已经存在
                        var bool_ret = false;
                        // Scans every child of the first root node, skipping any tour with this
                        // same id so a tour never clashes with itself; the first other tour with
                        // the same name decides. Example: editing tour id 7 named A, with
                        // currentName A, while tour id 9 is also named A gives no error.
                        foreach (VideoRoundTourTree video in VideoRoundTourManager.Instance.VideoRoundTourTrees[0].Children)
                        {
                            var tmp = video.objPE;
                            if (tmp.Name == this.Name && tmp.id != this.id)
                            {
                                if (currentName == this.Name)
                                {
                                    bool_ret = false;
                                }
                                else
                                {
                                    bool_ret = true;
                                }
                                break;
                            }
                        }
                        if (bool_ret)
                        {
                            return IsFitLanguageService.GetString("LNG_NameAlreadyeExists");
                        }
                        return null;
                    case "keeptime":
                        // Values below 5 fail, so 5 itself is accepted.
                        if (this.KeepTime < 5)
                        {
                            return IsFitLanguageService.GetString("LNG_CustomKey2531");
                        }
                        return null;
                }
                return "";
            }
        }
    }
}
