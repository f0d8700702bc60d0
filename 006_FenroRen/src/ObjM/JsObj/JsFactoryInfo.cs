/*
 * Holds a factory's identifier, short name and full name as three string properties. Each is
 * backed by a private field with no validation, so any value, null included, is stored and
 * returned exactly as assigned.
 */
namespace FenroRen.ObjM.JsObj
{
    public class JsFactoryInfo
    {
        private string idP;
        private string nameP;
        private string descriptionP;

        /// <summary>
        /// 工厂编号，一般20位数字或字母
        /// </summary>
        public string id
        {
            get { return idP; }
            set { idP = value; }
        }

        /// <summary>
        /// 工厂简单名称
        /// </summary>
        public string name
        {
            get { return nameP; }
            set { nameP = value; }
        }

        /// <summary>
        /// 工厂全称
        /// </summary>
        public string description
        {
            get { return descriptionP; }
            set { descriptionP = value; }
        }
    }
}
