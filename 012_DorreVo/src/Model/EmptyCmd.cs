/*
 * A command that does nothing and reports success for both mete and monitored-object calls.
 */
using FenroRen.ObjM.VM;

namespace DorreVo.Model
{
    public class EmptyCmd : LinkageCmd
    {
        public EmptyCmd()
        {

        }
        public override bool Execute(MeteVM mete)
        {
            return true;
        }
        public override bool Execute(ObjMonitoredVM objvm)
        {
            return true;
        }
    }
}
