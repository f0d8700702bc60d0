/*
 * A user's saved custom configuration for one object, exposed as a resource. Its resource id packs
 * the three key parts, user, object and type, into one underscore-joined string. The ObjInstanceId
 * setter splits that string back into the key, and Set copies another instance's key and value
 * into this one.
 */
using FenroRen.CFG;
using FenroRen.ObjM.JsObj;

namespace FenroRen.User.jsObj
{
    /// <summary>
    /// 用户对某对象保存的自定义组态（type 0 为 XML，1 为 HTML）
    /// </summary>
    public class JsUserObjCustomConfiguration : IJsResouce
    {
        public JsUserObjCustomConfigurationId id { get; set; } = new JsUserObjCustomConfigurationId();

        public string paramValue { get; set; }

        /// <summary>
        /// 资源编号：用户_对象_类型
        /// </summary>
        public string Id
        {
            // For userId "u1", objId 5 and type 1, this gives "u1_5_1".
            get { return string.Format("{0}_{1}_{2}", id.userId, id.objId, id.type); }
        }

        public string ObjInstanceId
        {
            get { return Id; }
            set
            {
                // With "u1_5_1", parts become "u1", "5" and "1". The round trip holds only when
                // userId has no underscore. Fewer than three parts throws
                // IndexOutOfRangeException, and non-numeric object or type parts throw
                // FormatException.
                string[] parts = value.Split('_');
                id.userId = parts[0];
                id.objId = int.Parse(parts[1]);
                id.type = int.Parse(parts[2]);
            }
        }

        public string ResouceURI
        {
            get { return ParamManager.USEROBJCONFIG_RESOURCE; }
        }

        public void Set(IJsResouce other)
        {
            JsUserObjCustomConfiguration config = other as JsUserObjCustomConfiguration;
            if (config != null)
            {
                // Assigns the other instance's key object itself, so both instances share one key
                // until one of them is given a new one.
                this.id = config.id;
                this.paramValue = config.paramValue;
            }
        }
    }

    public class JsUserObjCustomConfigurationId
    {
        public string userId { get; set; }

        public int objId { get; set; }

        public int type { get; set; }
    }
}
