/*
 * Request data for creating objects. JsObjInfo describes one object, and JsObjCreateInfo wraps it
 * with unused metric ids, configured metric values, an md5 string, state, user name and group.
 * JsObjBatchCreateInfo adds a count and a list of names for creating many at once. Constructing a
 * JsObjCreateInfo reads the current user from the UserManager and UserInfoManager singletons, so
 * login must be set up before one is created.
 */
using System.Collections.Generic;
using TelsaFen.Common;
using FenroRen.User.Mananger;
using FenroRen.User.Mananager;

namespace FenroRen.ObjM.JsObj
{
    /// <summary>
    /// To add new object, information
    /// </summary>
    public class JsObjInfo
    {
        private string _objId;
        private string _templateId;
        private string _parentId;
        private string _name;
        private string _businessId;
        /// <summary>
        /// An int flag, unlike the other fields, which are strings.
        /// </summary>
        private int _showTree;
        private string _manufacturerId;
        private string _version;
        private string _obj_type;

        public string objId
        {
            get { return _objId; }
            set { _objId = value; }
        }

        public string templateId
        {
            get { return _templateId; }
            set { _templateId = value; }
        }

        public string parentId
        {
            get { return _parentId; }
            set { _parentId = value; }
        }

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string businessId
        {
            get { return _businessId; }
            set { _businessId = value; }
        }

        public int showTree
        {
            get { return _showTree; }
            set { _showTree = value; }
        }

        public string manufacturerId
        {
            get { return _manufacturerId; }
            set { _manufacturerId = value; }
        }

        public string version
        {
            get { return _version; }
            set { _version = value; }
        }

        public string obj_type
        {
            get { return _obj_type; }
            set { _obj_type = value; }
        }


    }

    public class JsObjCreateInfo
    {
        private JsObjInfo _obj;
        /// <summary>
        /// Metric ids as ints, while cfgMetes carries each metric id as a string inside MeteValue.
        /// </summary>
        private List<int> _meteNotUsed;
        private List<MeteValue> _cfgMetes;
        private string _md5;
        private OBJSTATE _objState;
        /// <summary>
        /// The field initializer runs at construction, so it captures whoever is logged in at that
        /// moment; later user changes do not update it.
        /// </summary>
        private string _username = UserManager.Instance.UserName;
        private int _groupId;

        public JsObjInfo obj
        {
            get { return _obj; }
            set { _obj = value; }
        }

        public List<int> meteNotUsed
        {
            get { return _meteNotUsed; }
            set { _meteNotUsed = value; }
        }

        public List<MeteValue> cfgMetes
        {
            get { return _cfgMetes; }
            set { _cfgMetes = value; }
        }

        public string md5
        {
            get { return _md5; }
            set { _md5 = value; }
        }

        public OBJSTATE objState
        {
            get { return _objState; }
            set { _objState = value; }
        }

        public string userName
        {
            get { return _username; }
            set { _username = value; }
        }

        public int groupId
        {
            get { return _groupId; }
            set { _groupId = value; }
        }

        public JsObjCreateInfo()
        {
            // Super admins keep groupId at 0 unless the caller sets it. Every other user gets the
            // group from their login details.
            if (!UserInfoManager.Instance.IsSuperAdmin)
            {
                groupId = UserInfoManager.Instance.LoginUserDetail.groupId;
            }

        }
    }

    /// <summary>
    /// Batch add new objects, information
    /// </summary>
    public class JsObjBatchCreateInfo : JsObjCreateInfo
    {
        /// <summary>
        /// Nothing here keeps count and names.Count in agreement; callers must fill both
        /// consistently.
        /// </summary>
        private int _count;
        private List<string> _names;

        /// <summary>
        /// How many to add objects
        /// </summary>
        public int count
        {
            get { return _count; }
            set { _count = value; }
        }

        /// <summary>
        /// id of all objects
        /// </summary>
        public List<string> names
        {
            get { return _names; }
            set { _names = value; }
        }


    }
}
