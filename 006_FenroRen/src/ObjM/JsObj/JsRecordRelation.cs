/*
 * Describes a link between a recorder, one of its channels and a mete entry, keyed by a composite
 * id of type JsVideoRecourdRouterId and exposed as an IJsResouce. The resource URI is the
 * ParamManager video-record constant, and the instance id string is derived from the id object.
 * Set merges another relation into this one field by field.
 */
using FenroRen.CFG;

namespace FenroRen.ObjM.JsObj
{
    public class JsRecordRelation:IJsResouce
    {
        private JsVideoRecourdRouterId id_p;
        private int recorderId_p;
        private int recordChannel_p;

        private int meteId_p;

        private int connectType_p;

        private int playType_p;
     

        public JsVideoRecourdRouterId id
        {
            get { return id_p; }
            set { id_p = value; }
        }

        public int recorderId
        {
            get { return recorderId_p; }
            set { recorderId_p = value; }
        }

        public int recordChannel
        {
            get { return recordChannel_p; }
            set { recordChannel_p = value; }
        }

        public int meteId
        {
            get { return meteId_p; }
            set { meteId_p = value; }
        }

        public int connectType
        {
            get { return connectType_p; }
            set { connectType_p = value; }
        }

        public int playType
        {
            get { return playType_p; }
            set { playType_p = value; }
        }

        public string ObjInstanceId
        {
            get {
                // With no id the instance id is null rather than an empty string, so callers
                // comparing ids must allow for null.
                if (this.id == null)
                {
                    return null;
                }
                return this.id.ToString();
            }
            // Assignments are discarded, so the instance id changes only through id or Set.
            set {
                
            }
        }

        public string ResouceURI
        {
            get { return ParamManager.VIDEORECORD_RESOURCE; }
        }

        /// <summary>
        /// Arguments that are not a JsRecordRelation are ignored. A null source id clears this.id.
        /// A non-null source id is copied into this.id, reusing the existing object when there is
        /// one, so any other holder of that object also sees the new objId and profile.
        /// recordChannel, recorderId and meteId are copied, while connectType and playType keep
        /// this object's values.
        /// </summary>
        public void Set(IJsResouce other)
        {
            JsRecordRelation tmp = other as JsRecordRelation;
            if (tmp != null)
            {
                if (this.id == null && tmp.id != null)
                {
                    this.id = new JsVideoRecourdRouterId();
                }
                else if (tmp.id == null)
                {
                    this.id = null;
                }
                if (tmp.id != null)
                {
                    this.id.objId = tmp.id.objId;
                    this.id.profile = tmp.id.profile;
                }
                this.recordChannel = tmp.recordChannel;
                this.recorderId = tmp.recorderId;
                this.meteId = tmp.meteId;
            }
        }
    }
}
