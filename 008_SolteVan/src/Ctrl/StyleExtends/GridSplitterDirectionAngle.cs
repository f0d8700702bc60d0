/*
 * Holds the rotation angles, in degrees, for a splitter's four arrow images and raises change
 * notifications so bound images rotate. GridSplitterEx also uses these angles as the
 * expanded/collapsed flag. LeftImageAngle or UpImageAngle equal to 0 means expanded, and a
 * collapse swaps each pair to 180 and 0.
 */
using SolteVan.Ctrl.StyleExtends;

namespace SolteVan.Ctrl.StyleExtends
{
    public class GridSplitterDirectionAngle : GARNOVIA.Common.CanNotifyPropertyChanged
    {
        /// <summary>
        /// Left and up start at 0 and right and down at 180, so a new instance reads as expanded.
        /// </summary>
        private double leftImageAngle;
        private double upImageAngle;
        private double rightImageAngle = 180;
        private double downImageAngle = 180;
        public double LeftImageAngle
        {
            get
            {
                return leftImageAngle;
            }

            set
            {
                leftImageAngle = value;
                this.Notify("LeftImageAngle");
            }
        }

        public double RightImageAngle
        {
            get
            {
                return rightImageAngle;
            }

            set
            {
                rightImageAngle = value;
                this.Notify("RightImageAngle");
            }
        }

        public double UpImageAngle
        {
            get
            {
                return upImageAngle;
            }

            set
            {
                upImageAngle = value;
                this.Notify("UpImageAngle");
            }
        }

        public double DownImageAngle
        {
            get
            {
                return downImageAngle;
            }

            set
            {
                downImageAngle = value;
                this.Notify("DownImageAngle");
            }
        }
    }
}
