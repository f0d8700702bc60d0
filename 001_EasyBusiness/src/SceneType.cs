/*
 * Scene-type records. SceneType's type starts at 1, and Params copies only type and name from a
 * SceneType, so the id stays out of the add and edit bodies.
 */
namespace EasyBusiness
{
    public class SceneType
    {
        private int m_type = 1;

        public int id { get; set; }
        public int type { get { return m_type; } set { if (m_type != value) { m_type = value; } } }
        public string name { get; set; }
    }
    public class Params
    {
        public Params(SceneType stype)
        {
            type = stype.type;
            name = stype.name;
        }
        public int type { get; set; }
        public string name { get; set; }
    }
}
