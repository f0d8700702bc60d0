/*
 * Public fields naming a mete by its own id and its object's id.
 */
namespace DorreVo.Model
{
    public class MeteInfo
    {
        public int meteId;
        public int objId;

        public MeteInfo()
        {
        }
    }
}
