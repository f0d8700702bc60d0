/*
 * Declares small data holders: an object id paired with a device handle, an object's numeric and
 * text state, an internal state notification wrapping a relation, and JsObjRelation, a tree node
 * whose children list nests further relations and may be null.
 */
using System.Collections.Generic;

namespace FenroRen.ObjM.JsObj
{
    public class ObjInfoEx
    {
        private string objidP;
        private int DevHandleP;

        public string objid
        {
            get { return objidP; }
            set { objidP = value; }
        }

        public int DevHandle
        {
            get { return DevHandleP; }
            set { DevHandleP = value; }
        }
    }

    public class ObjState
    {
        public int objId;
        public int objState;
        public string state;
    }

    class JsStateNotify
    {
        public int state=0;
        public JsObjRelation obj = null;
       
    }

    public class JsObjRelation
    {
        public int objId;
        public List<JsObjRelation> children;
    }
}
