/*
 * Binds a camera, an optional preset and a name to a mete entry and an object, numbered by seq.
 * The binding is exposed as an IJsResouce whose instance id is seq. Unlike the other resources in
 * this namespace, its URI is a fixed string literal rather than a ParamManager constant, and Set
 * copies every property.
 */
namespace FenroRen.ObjM.JsObj
{
    public class JsVideoRelation : IJsResouce
    {
        private int videoMeteIdP;
        private int seqP;
        private string nameP;
        private string cameraIdP;
        private string presetP;
        private string objIdP;
        private int meteIdP;
        
        /// <summary>
        /// Setting meteId and videoMeteId to -1 gives them a starting value distinct from the int
        /// default 0. preset starts as an empty string rather than null, while cameraId, name and
        /// objId stay null.
        /// </summary>
        public JsVideoRelation()
        {
            this.meteId = -1;
            this.preset = "";
            this.videoMeteId = -1;
        }
        public int videoMeteId
        {
            get { return videoMeteIdP; }
            set { videoMeteIdP = value; }
        }

        public int seq
        {
            get { return seqP; }
            set { seqP = value; }
        }

        public string name
        {
            get { return nameP; }
            set { nameP = value; }
        }

        public string cameraId
        {
            get { return cameraIdP; }
            set { cameraIdP = value; }
        }

        public string preset
        {
            get { return presetP; }
            set { presetP = value; }
        }

        public string objId
        {
            get { return objIdP; }
            set { objIdP = value; }
        }

        public int meteId
        {
            get { return meteIdP; }
            set { meteIdP = value; }
        }

        #region IJsResouce 成员

        public string ObjInstanceId
        {
            get
            {
                // seq round-trips as decimal text. The setter's int.Parse throws on null or
                // non-numeric input.
                return this.seq.ToString() ;
            }
            set
            {
                this.seq = int.Parse(value);
            }
        }

        public string ResouceURI
        {
            get { return "objVideoRelationCache"; }
        }

        /// <summary>
        /// Copies all seven properties, including seq, so this object also takes the other's
        /// instance id. other must be a JsVideoRelation: the as-cast gives null for any other type,
        /// and the first read of tmp then throws NullReferenceException.
        /// </summary>
        public void Set(IJsResouce other)
        {
            var tmp = other as JsVideoRelation;
            this.meteId = tmp.meteId;
            this.cameraId = tmp.cameraId;
            this.name = tmp.name;
            this.preset = tmp.preset;
            this.objId = tmp.objId;
            this.seq = tmp.seq;
            this.videoMeteId = tmp.videoMeteId;
        }

        #endregion
    }
}
