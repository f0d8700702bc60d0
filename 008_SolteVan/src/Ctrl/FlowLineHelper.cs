/*
 * Converts WPF path markup for flow lines: it can reverse a path's direction, flatten a Geometry
 * into a list of point tokens, and parse a string or token list back into a PathGeometry. The two
 * string converters tokenize the same way. They drop M, turn spaces into slashes, and cut the text
 * at every command letter, so each chunk of points is paired with the letter that follows it.
 * ConvertPathData returns a list that the list overload of ConvertPathGeometry joins with spaces
 * and parses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Text.RegularExpressions;

namespace SolteVan.Ctrl
{
    public static class FlowLineHelper
    {
        /// <summary>
        /// 将path的转换成翻转的数据
        /// </summary>
        /// <param name="pathData"></param>
        /// <returns></returns>
        public static string ConvertReverseData(string pathData)
        {
            // Slashes mark point boundaries, so the later split on '/' separates points while the
            // comma inside an "x,y" pair stays intact.
            pathData = pathData.Replace("M", "").Replace(" ", "/");

            // The class leaves out e and E, so exponent notation such as 1E-05 is not taken for a
            // command letter.
            Regex regex = new Regex("[a-df-z]", RegexOptions.IgnoreCase);
            MatchCollection matchCollection = regex.Matches(pathData);
            List<Tuple<string, string>> lstGroup = new List<Tuple<string, string>>();

            int currentIndex = 0;
            for (int i = 0; i < matchCollection.Count; i++)
            {
                Match m = matchCollection[i];

                //将字母之前的存储起来
                if (m.Index != currentIndex)
                {
                    string str = pathData.Substring(currentIndex, m.Index - currentIndex);
                    // Each chunk is paired with the letter that ends it, which is the command of
                    // the next chunk; the text before the first letter is the start point.
                    lstGroup.Add(new Tuple<string, string>(str, m.Value));
                }

                currentIndex = m.Index + m.Length;

                // After the last letter, the remaining text is paired with that same letter; if no
                // letter other than M occurs, no groups are built and the method returns just "M".
                if (i + 1 == matchCollection.Count)
                {
                    lstGroup.Add(new Tuple<string, string>(pathData.Substring(currentIndex), m.Value));
                }
            }


            List<string[]> lstPointGroup = new List<string[]>();
            for (int i = 0; i < lstGroup.Count; i++)
            {
                var tp = lstGroup[i];
                var values = tp.Item1.Split('/');
                lstPointGroup.Add(values);
            }

            List<string> lstActual = new List<string>();

            // Groups and their points are walked backwards: M0,0C1,1 2,2 3,3 gives groups
            // ("0,0","C") and ("1,1/2,2/3,3","C"), and the reversal yields M3,3 C2,2 1,1 0,0, the
            // same curve drawn from its end.
            for (int i = lstPointGroup.Count - 1; i >= 0; i--)
            {
                var values = lstPointGroup[i];

                for (int j = values.Length - 1; j >= 0; j--)
                {
                    // The command that drew group i goes before its second-to-last point, because
                    // its last point becomes the start of the reversed segment; the first group
                    // falls back to L, and a one-point group has no such index and gets no letter.
                    if (j == values.Length - 2)
                    {
                        var last = i > 0 ? lstGroup[i - 1].Item2 : "L";
                        lstActual.Add(last + values[j]);
                    }
                    else
                    {
                        lstActual.Add(values[j]);
                    }
                }
            }


            string actualPathData = "M" + string.Join(" ", lstActual);
            return actualPathData;
        }


        //将点集合转换成PathGeometry
        public static PathGeometry ConvertPathGeometry(List<string> lstPoints)
        {
            string imagePathData = string.Join(" ", lstPoints);
            // Geometry.Parse throws on text that is not valid path markup, so the tokens must
            // still carry their command letters.
            return PathGeometry.CreateFromGeometry(Geometry.Parse(imagePathData));
        }

        /// <summary>
        /// 将path的转换成带所有点的数据集合
        /// <example>
        /// M -87.8243299 -277.713257 C -49.1703224 -253.459635 -12.5933055 -175.609406 -6.0000000 -15.9999981748 C 0.5933054 144.409409 -32.1703224 214.459648 -70.8243322 238.713257 L -185.050995 387.7
        /// </example>
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
        public static List<string> ConvertPathData(Geometry geometry)
        {
            List<string> lstSource = new List<string>();
            if (geometry != null)
            {
                // Geometry.ToString yields markup such as M0,0C1,1 2,2 3,3, which is then cut up
                // as in ConvertReverseData.
                string actualPathData = geometry.ToString();
                actualPathData = actualPathData.Replace("M", "").Replace(" ", "/");

                Regex regex = new Regex("[a-df-z]", RegexOptions.IgnoreCase);
                MatchCollection matchCollection = regex.Matches(actualPathData);


                List<Tuple<string, string>> lstGroup = new List<Tuple<string, string>>();

                int currentIndex = 0;
                for (int i = 0; i < matchCollection.Count; i++)
                {
                    Match m = matchCollection[i];

                    //将字母之前的存储起来
                    if (m.Index != currentIndex)
                    {
                        string str = actualPathData.Substring(currentIndex, m.Index - currentIndex);

                        lstGroup.Add(new Tuple<string, string>(str, m.Value));
                    }

                    currentIndex = m.Index + m.Length;

                    if (i + 1 == matchCollection.Count)
                    {
                        lstGroup.Add(new Tuple<string, string>(actualPathData.Substring(currentIndex), m.Value));
                    }
                }

                for (int i = 0; i < lstGroup.Count; i++)
                {
                    var tp = lstGroup[i];

                    var values = tp.Item1.Split('/');

                    // All command letters are dropped here, so M0,0C1,1 2,2 3,3 becomes the tokens
                    // 0,0 1,1 2,2 3,3, and curves turn into straight lines through their control
                    // points.
                    lstSource.AddRange(values);
                }

                if (lstSource.Count > 0)
                {
                    lstSource[0] = "M" + lstSource[0];
                }

                //确保第二个点开始有L
                if (lstSource.Count > 1 && !lstSource[1].StartsWith("L"))
                {
                    lstSource[1] = "L" + lstSource[1];
                }
            }
            // A null geometry gives an empty list.
            return lstSource;
        }



        //将路线数据转换成PathGeometry
        public static PathGeometry ConvertPathGeometry(string pathData)
        {
            // Null or empty text gives null instead of an exception; other invalid text still
            // throws from Geometry.Parse.
            if (!string.IsNullOrEmpty(pathData))
            {
                return PathGeometry.CreateFromGeometry(Geometry.Parse(pathData));
            }

            return null;
        }
    }
}
