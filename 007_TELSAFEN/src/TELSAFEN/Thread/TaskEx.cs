/*
 * Runs a function on a new task and, when a completion action is given, hands it the function's
 * result on that same task; a null function starts nothing. The second overload differs only in
 * forwarding one argument to the function.
 */
using System;

namespace TelsaFen.Thread

{
    public static class TaskEx
    {
        public static void Start(Func<object> execFunc, Action<object> completeAction = null)
        {
            if (execFunc != null)
            {
                var tmpTask = new System.Threading.Tasks.Task(() =>
                {
                    // completeAction runs only after execFunc returns; if execFunc throws,
                    // completeAction is skipped.
                    var result = execFunc.Invoke();
                    if (completeAction != null)
                    {
                        completeAction.Invoke(result);
                    }
                });

                // Start queues the task on the current scheduler and returns at once; the task is
                // not returned, so callers cannot wait on it.
                tmpTask.Start();
            }
        }

        public static void Start(Func<object, object> execFunc, object param, Action<object> completeAction = null)
        {
            if (execFunc != null)
            {
                var tmpTask = new System.Threading.Tasks.Task(() =>
                {
                    var result = execFunc.Invoke(param);
                    if (completeAction != null)
                    {
                        completeAction.Invoke(result);
                    }
                });

                tmpTask.Start();
            }
        }
    }
}
