/*
 * Carries run counters for one task, matched by taskID: counts of failed, not-run, successful and
 * running items, a total and a percent figure. Each value is stored as given. The class neither
 * computes percent from the counts nor checks that they add up to total.
 */
namespace FenroRen.ObjM.JsObj
{
    public class ServerTaskRunInfo
    {
        private int failP;
        private int notrunP;
        private float percentP;
        private int successP;
        private int runningP;
        private string taskIDP;
        private int totalP;

        public int fail
        {
            get { return failP; }
            set { failP = value; }
        }

        public int notrun
        {
            get { return notrunP; }
            set { notrunP = value; }
        }

        /// <summary>
        /// percent is a float taken as supplied, so its scale is set by whoever fills it in and is
        /// not derived from success or total.
        /// </summary>
        public float percent
        {
            get { return percentP; }
            set { percentP = value; }
        }

        public int success
        {
            get { return successP; }
            set { successP = value; }
        }

        public int running
        {
            get { return runningP; }
            set { runningP = value; }
        }

        public string taskID
        {
            get { return taskIDP; }
            set { taskIDP = value; }
        }

        public int total
        {
            get { return totalP; }
            set { totalP = value; }
        }
    }
}
