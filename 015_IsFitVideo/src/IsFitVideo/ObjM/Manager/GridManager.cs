/*
 * Builds cell layouts for a video grid as dictionaries from a cell number to a GridAttribute
 * holding a row, a column and their spans. factoryModel makes an even N×N grid. makeMode3 and
 * makeMode6 make layouts with one large cell and smaller cells around it. A single GridManager is
 * created on first access of Instance. It also carries two public int-keyed dictionaries, one for
 * layouts and one for UI elements.
 */
using System.Collections.Generic;
using System.Windows;

namespace IsFitVideo.ObjM.Manager
{
    class GridManager
    {
        private static GridManager _Instnace;

        /// <summary>
        /// Created lazily on first read. The constructor is private, so this is the only way to get
        /// an instance.
        /// </summary>
        public static GridManager Instance
        {
            get 
            {
                if (_Instnace == null)
                {
                    _Instnace = new GridManager();
                }
                
                return _Instnace;
            }             
        }

        public Dictionary<int, Dictionary<int, GridAttribute>> divModeDict = new Dictionary<int, Dictionary<int, GridAttribute>>();

        public Dictionary<int, UIElement> uieleDict =new Dictionary<int,UIElement>();

        private GridManager(){
        }

        /// <summary>
        /// 生成分割格
        /// </summary>
        private Dictionary<int, GridAttribute> factoryModel(int nStep)
        {
            Dictionary<int, GridAttribute> dvgDict = new Dictionary<int, GridAttribute>();           
            // Cells are numbered row by row with key = row × nStep + column, and each spans one
            // cell. For example, nStep 3 puts row 1, column 2 at key 5 and gives 9 entries; nStep
            // of 0 or less returns an empty dictionary.
            for (int nRowStep = 0; nRowStep < nStep; nRowStep++)
            {
                for (int nColStep = 0; nColStep < nStep; nColStep++)
                {
                    GridAttribute ga = new GridAttribute();
                    ga.row = nRowStep;
                    ga.col = nColStep;
                    ga.rowspan = 1;
                    ga.colspan = 1;
                    dvgDict.Add(nRowStep * nStep + nColStep, ga);
                }
            }

            return dvgDict;
        }
      
        /// <summary>
        /// Three cells on a 2×2 grid: key 0 fills the left column across both rows, and keys 1 and
        /// 2 stack in the right column.
        /// </summary>
        private Dictionary<int, GridAttribute> makeMode3()
        {
            Dictionary<int, GridAttribute> dvgDict = new Dictionary<int, GridAttribute>();
            
            GridAttribute ga = new GridAttribute();
            ga.row = 0;
            ga.col = 0;
            ga.rowspan = 2;
            ga.colspan = 1;

            GridAttribute gaTmp1 = new GridAttribute();
            gaTmp1.row = 0;
            gaTmp1.col = 1;
            gaTmp1.rowspan = 1;
            gaTmp1.colspan = 1;

            GridAttribute gaTmp2 = new GridAttribute();
            gaTmp2.row = 1;
            gaTmp2.col = 1;
            gaTmp2.rowspan = 1;
            gaTmp2.colspan = 1;           

            dvgDict.Add(0, ga);
            dvgDict.Add(1, gaTmp1);
            dvgDict.Add(2, gaTmp2);
            return dvgDict;
        }

        /// <summary>
        /// Six cells on a 3×3 grid: key 0 covers the top-left 2×2 block. Keys 1 and 2 sit in column
        /// 2 on rows 0 and 1. Keys 3 to 5 fill row 2 from left to right.
        /// </summary>
        private Dictionary<int, GridAttribute> makeMode6()
        {
            Dictionary<int, GridAttribute> dvgDict = new Dictionary<int, GridAttribute>();

            GridAttribute ga = new GridAttribute();
            ga.row = 0;
            ga.col = 0;
            ga.rowspan = 2;
            ga.colspan = 2;

            GridAttribute gaTmp1 = new GridAttribute();
            gaTmp1.row = 0;
            gaTmp1.col = 2;
            gaTmp1.rowspan = 1;
            gaTmp1.colspan = 1;

            GridAttribute gaTmp2 = new GridAttribute();
            gaTmp2.row = 1;
            gaTmp2.col = 2;
            gaTmp2.rowspan = 1;
            gaTmp2.colspan = 1;

            GridAttribute gaTmp3 = new GridAttribute();
            gaTmp3.row = 2;
            gaTmp3.col = 0;
            gaTmp3.rowspan = 1;
            gaTmp3.colspan = 1;

            GridAttribute gaTmp4 = new GridAttribute();
            gaTmp4.row = 2;
            gaTmp4.col = 1;
            gaTmp4.rowspan = 1;
            gaTmp4.colspan = 1;

            GridAttribute gaTmp5 = new GridAttribute();
            gaTmp5.row = 2;
            gaTmp5.col = 2;
            gaTmp5.rowspan = 1;
            gaTmp5.colspan = 1;

            dvgDict.Add(0, ga);
            dvgDict.Add(1, gaTmp1);
            dvgDict.Add(2, gaTmp2);
            dvgDict.Add(3, gaTmp3);
            dvgDict.Add(4, gaTmp4);
            dvgDict.Add(5, gaTmp5);
            return dvgDict;
        }
    }

    /// <summary>
    /// Position and span of one cell, in zero-based grid rows and columns.
    /// </summary>
    class GridAttribute
    {
        public int row;

        public int col;

        public int rowspan;

        public int colspan;
    }
}
