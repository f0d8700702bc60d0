/*
 * Event arguments that carry a progress value and a text naming the current action. Both are plain
 * read-write properties with no range checks.
 */
using System;

namespace FenroRen.ManagerBase
{
    public class ProcessEvent:EventArgs
    {
        double _CurrentProcess;

        public double CurrentProcess
        {
            get { return _CurrentProcess; }
            set { _CurrentProcess = value; }
        }

        String _CurrentAction;

        public String CurrentAction
        {
            get { return _CurrentAction; }
            set { _CurrentAction = value; }
        }



    }



    
}
