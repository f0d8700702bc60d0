using System;
using System.Collections.Generic;
using TelsaFen.Common;

namespace FenroRen.ObjM.JsObj
{
    /// <summary>
    /// Comparer  to weed out Repeat.
    /// </summary>
    public class JsPicComparer : IEqualityComparer<JsPic>
    {
        public bool Equals(JsPic x, JsPic y)
        {
            if (Object.ReferenceEquals(x, y)) return true;
            // Size is ignored here and in GetHashCode, so two pictures with the same URL
            // and different sizes are merged.
            return x.pic_url == y.pic_url;
        }

        public int GetHashCode(JsPic obj)
        {
            return obj.pic_url == null ? 0 : obj.pic_url.GetHashCode();
        }
    }

    /// <summary>
    /// Picture struct
    /// </summary>
    public class JsPic
    {
        private string _devid;
        private string _preset_id;
        private string _pic_time;
        private string _pic_url;
        private string _size;

        /// <summary>
        /// Camera id
        /// </summary>
        public string devid
        {
            get { return _devid; }
            set { _devid = value; }
        }

        /// <summary>
        /// PTZ location
        /// </summary>
        public string preset_id
        {
            get { return _preset_id; }
            set { _preset_id = value; }
        }

        /// <summary>
        /// Catch picture time
        /// </summary>
        public string pic_time
        {
            get { return _pic_time; }
            set { _pic_time = value; }
        }

        /// <summary>
        /// Picture url
        /// </summary>
        public string pic_url
        {
            get { return _pic_url; }
            set { _pic_url = value; }
        }

        public string size
        {
            get { return _size; }
            set { _size = value; }
        }

        /// <summary>
        /// Falls back to DateTime.MinValue, not Now, when pic_time cannot be parsed, because
        /// TryParse overwrites dt on failure.
        /// </summary>
        public DateTime CatchTime
        {
            get
            {
                DateTime dt = DateTime.Now;
                DateTime.TryParse(pic_time, out dt);
                return dt;
            }
        }
    }
}
