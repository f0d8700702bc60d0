/*
 * Gives page dimensions in inches for A4, B4 and B5, swapping width and height for landscape.
 * Width and Height recompute on every read, so changes to PaperKind or Orientation take effect
 * immediately. Any other paper kind leaves the last computed values, which are zero on a new
 * instance.
 */
using System.Drawing.Printing;
using GrapeCity.ActiveReports.Document.Section;

namespace ValdaLor.ActiveReport
{
    public class PagerSize
    {
        double width, height;
        double printWidth;

        public PaperKind PaperKind { get; set; }
        public PageOrientation Orientation { get; set; }
        
        public double Width
        {
            get
            {
                // Width and Height both refresh the size from the current paper kind and orientation.
                GetPagerWidth();
                return width;
            }
        }
        public double Height
        {
            get
            {
                GetPagerWidth();
                return height;
            }
        }

        public double PrintWidth
        {
            get
            {
                // Width minus 0.6. For example, A4 portrait gives 8.267 − 0.6 = 7.667.
                printWidth = Width - 0.5 - 0.1;
                return printWidth;
            }
        }
        /// <summary>
        /// 像素
        /// </summary>
        public double PrintWidthPixel
        {
            get
            {
                // Converts inches to centimetres (×2.54) and then to pixels (×38.1). For example,
                // 7.667 becomes about 741.97.
                return this.PrintWidth * 2.54 * 38.1;
            }
        }

        public PagerSize(PaperKind paperKind, PageOrientation orientation)
        {
            this.PaperKind = paperKind;
            this.Orientation = orientation;
        }

        private void GetPagerWidth()
        {
            // The default case leaves width and height unchanged.
            switch (PaperKind)
            {
                case PaperKind.A4:
                    if (Orientation == PageOrientation.Landscape)
                    {
                        width = 11.69;
                        height = 8.267;
                    }
                    else
                    {
                        width = 8.267;
                        height = 11.69;
                    }
                    break;
                case PaperKind.B4:
                    if (Orientation == PageOrientation.Landscape)
                    {
                        width = 13.93;
                        height = 9.84;
                    }
                    else
                    {
                        width = 9.84;
                        height = 13.93;
                    }
                    break;
                case PaperKind.B5:
                    if (Orientation == PageOrientation.Landscape)
                    {
                        width = 10.11;
                        height = 7.16;
                    }
                    else
                    {
                        width = 7.16;
                        height = 10.11;
                    }
                    break;
                default:
                    break;
            }
        }


    }
}
