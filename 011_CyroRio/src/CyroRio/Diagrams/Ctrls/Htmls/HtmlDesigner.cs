/*
 * Converts the DesignerItem controls on a DesignerCanvas into an HTML fragment whose elements are
 * placed by percentage of the canvas. The constructor records the canvas size and the background
 * image's pixel size, which the position helpers use. GetBindCtrlHtml walks the constructor's
 * canvas and builds one markup string per item, keyed by item ID. It picks an HtmlElementsDef
 * template from the name of the item's BindingOpt type or from its TemplateId, then fills in
 * position, template id and z-index. SaveToHtml builds a JSON parameter per item, fills IDs and
 * that parameter into the looked-up markup, appends a station button and wraps everything in
 * ConfigurationMainHtml.
 */
using DynamicDraw;
using IsFitDomain.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Xml.Linq;
using System.Windows.Controls;
using System.Windows;
using System.IO;
using System.Windows.Media;
using System.Reflection;
using System.Security;
using IsFitDomain;
using System.Text.RegularExpressions;
using TelsaFen.Common;

namespace CyroRio.Diagrams.Ctrls.Htmls
{
    public class HtmlDesigner
    {
        /// <summary>
        /// Canvas whose children supply the markup, positions and sizes used by GetBindCtrlHtml.
        /// </summary>
        private DesignerCanvas designerCanvas;
        /// <summary>
        /// Property names read by reflection from a BindingOpt to get the meter and device IDs.
        /// </summary>
        const string Mete_Id_Name = "MeteId";
        const string Dev_Id_Name = "DevId";
        /// <summary>
        /// Pixel size of the background image file, or the canvas size when the file does not
        /// exist.
        /// </summary>
        System.Windows.Size backImgActualSize;
        /// <summary>
        /// Canvas size captured once in the constructor; later resizes are not seen by the position
        /// helpers.
        /// </summary>
        System.Windows.Size canvasActualSize;

        public HtmlDesigner(DesignerCanvas designerCanvas)
        {
            this.designerCanvas = designerCanvas;
            // The int casts drop fractions, so an actual width of 799.6 is stored as 799.
            canvasActualSize = new Size
            {
                Height = (int)this.designerCanvas.ActualHeight,
                Width = (int)this.designerCanvas.ActualWidth,
            };
            // Must follow the canvas-size assignment, since GetImgSize falls back to
            // canvasActualSize when the image file is missing.
            backImgActualSize = GetImgSize(this.designerCanvas._BKFileName);//计算原始图像与DesignerCanvas实际图像的比例关系
        }

        public string SaveToHtml()
        {
            // Only DesignerItem children are exported; connections and other canvas elements are
            // ignored.
            IEnumerable<DesignerItem> designerItems = this.designerCanvas.Children.OfType<DesignerItem>();
            return SaveToHtml(designerItems);
        }

        public string CopyToHtml(DesignerCanvas copyCanvas)
        {
            // Markup is still looked up by item ID in the dictionary built from the constructor's
            // canvas, so templates and positions come from that canvas.
            IEnumerable<DesignerItem> designerItems = copyCanvas.Children.OfType<DesignerItem>();
            return SaveToHtml(designerItems);
        }
        string SaveToHtml(IEnumerable<DesignerItem> designerItems)
        {
            string objId, meteId, type, parameter;

            StringBuilder htmlItem = new StringBuilder();
            // Built once per export; each item below reads its own entry by ID.
            Dictionary<string, string> dicBindCtrlHtml = GetBindCtrlHtml();
            //循环设施，生成Html
            foreach (DesignerItem item in designerItems)
            {
                //生成每个元素对应的数据节点
                type = item.TemplateId;
                if (item.BindingOpt != null)
                {
                    // The options' JSON loses its trailing braces and gets ctrlType as a last
                    // member: {"a":1} with TemplateId T becomes {"a":1,"ctrlType":"T"}.
                    parameter = item.BindingOpt.ToJsonString();
                    //模糊处理一下，防止点两次
                    parameter = parameter.TrimEnd('}');
                    parameter = parameter + ",\"ctrlType\":\"" + type + "\"}";
                }
                else
                {
                    parameter = "{\"ctrlType\":\"" + type + "\"}";//组态
                }
                // Escaping comes after the JSON is complete, so its quotes become &quot; and
                // cannot end the single-quoted parameter attribute.
                parameter = SecurityElement.Escape(parameter);

                if (item.BindingOpt != null)//含有数据绑定字段的控件进行相应的html替换
                {
                    // An empty or missing ID becomes "0"; escaping keeps quotes and angle brackets
                    // from breaking the surrounding markup.
                    objId = SecurityElement.Escape(GetBindDevId(item.BindingOpt));
                    meteId = SecurityElement.Escape(GetBindMeteId(item.BindingOpt));
                    // The meter test comes first, so an option type whose name matches both the
                    // meter and the device checks is filled as a meter.
                    if (IsMeteCtrl(item))
                    {
                        htmlItem.AppendLine(dicBindCtrlHtml[item.ID.ToString()].Replace("[METEID]", meteId).Replace("[OBJID]", objId).Replace("[PARAMETER]", parameter));
                    }
                    else if (IsDeviceCtrl(item))
                    {
                        htmlItem.AppendLine(dicBindCtrlHtml[item.ID.ToString()].Replace("[OBJID]", objId).Replace("[PARAMETER]", parameter));
                    }
                    else
                    {
                        // Other bound kinds get only [PARAMETER]; an image entry already had it
                        // replaced by the fixed text IMageOpt, so nothing changes for images.
                        if (dicBindCtrlHtml.ContainsKey(item.ID.ToString()))
                            htmlItem.AppendLine(dicBindCtrlHtml[item.ID.ToString()].Replace("[PARAMETER]", parameter));
                    }
                }
                else
                {
                    if (dicBindCtrlHtml.ContainsKey(item.ID.ToString()))
                        htmlItem.AppendLine(dicBindCtrlHtml[item.ID.ToString()].Replace("[PARAMETER]", parameter));
                }
            }

            // One station button is added after all items; its text is the same as
            // HtmlElementsDef.StationCtrlHtml.
            htmlItem.AppendLine("<div class=\"stationDiv\" templateId='[TEMPLATEID]' style=\"position:absolute;left: 48%; top: 0%;z-index:[ZINDEX];\"><input id = \"btnStationInfo\" class=\"stationBtn\" type=\"button\" value=\"\"/></div>");
            string imgFileName = GetImageName(this.designerCanvas._BKFileName);
            // Only [HTML] is replaced here, with the item markup trimmed of leading and trailing
            // whitespace.
            return HtmlElementsDef.ConfigurationMainHtml.Replace("[HTML]", htmlItem.ToString().Trim());
        }

        /// <summary>
        /// Returns a map from item ID to partly filled markup; [PARAMETER], [METEID] and [OBJID]
        /// are left for SaveToHtml.
        /// </summary>
        Dictionary<string, string> GetBindCtrlHtml()
        {
            Dictionary<string, string> dicBindCtrlHtml = new Dictionary<string, string>();
            IEnumerable<DesignerItem> designerItems = this.designerCanvas.Children.OfType<DesignerItem>();
            IEnumerable<Connection> connectionItems = this.designerCanvas.Children.OfType<Connection>();
            double left = 0;
            double top = 0;
            string htmlString = string.Empty;

            foreach (DesignerItem item in designerItems)
            {
                // Both values are percentages of the canvas, rounded to two decimal places.
                left = GetElementLeftPosition(item);
                top = GetElementTopPosition(item);
                int zIndex = Panel.GetZIndex(item);

                if (item.BindingOpt != null)
                {
                    if (IsMeteCtrl(item))
                    {
                        htmlString = HtmlElementsDef.MeteCtrlHtml.Replace("[LEFT]", left.ToString(CultureInfo.InvariantCulture)).Replace("[TOP]", top.ToString(CultureInfo.InvariantCulture)).Replace("[TEMPLATEID]", item.TemplateId);
                        dicBindCtrlHtml[item.ID.ToString()] = htmlString;
                    }
                    else if (IsDeviceCtrl(item))
                    {
                        htmlString = HtmlElementsDef.DevCtrlHtml.Replace("[LEFT]", left.ToString(CultureInfo.InvariantCulture)).Replace("[TOP]", top.ToString(CultureInfo.InvariantCulture)).Replace("[TEMPLATEID]", item.TemplateId);
                        dicBindCtrlHtml[item.ID.ToString()] = htmlString;
                    }
                    else if (item.BindingOpt.GetType().Name.Contains("IMageOpt"))
                    {
                        htmlString = HtmlElementsDef.IMGCtrlHtml.Replace("[LEFT]", left.ToString(CultureInfo.InvariantCulture))
                            .Replace("[TOP]", top.ToString(CultureInfo.InvariantCulture))
                            .Replace("[IMGWIDTH]", (100 * item.Width / designerCanvas.ActualWidth).ToString(CultureInfo.InvariantCulture))
                            .Replace("[IMGHEIGHT]", (100 * item.Height / designerCanvas.ActualHeight).ToString(CultureInfo.InvariantCulture))
                            .Replace("[PARAMETER]", "IMageOpt")
                            .Replace("[IMGCtrlIMG]", "[IMGCtrlIMG" + item.ID.ToString() + "]")
                            .Replace("[TEMPLATEID]", item.TemplateId);
                        dicBindCtrlHtml[item.ID.ToString()] = htmlString;
                    }
                    else if (item.BindingOpt.GetType().Name.Contains("FlowLineCtrlOpt"))
                    {
                        #region Line Replace
                        // The item's content must expose a PathData property holding a Geometry;
                        // it is read by reflection, so the content's type is not fixed here.
                        Type type = item.Content.GetType();
                        PropertyInfo pinfo = type.GetProperty("PathData");
                        Geometry geometry = (Geometry)pinfo.GetValue(item.Content, null);

                        #region 针对Path的正反螺旋进行处理
                        var lstPoint = ConvertPathData(geometry);
                        List<string> lstPoints = new List<string>();
                        string points = "";
                        // Every path point is shifted by this item's position on the canvas in
                        // pixels, then written as "x,y " pairs with a trailing space.
                        foreach (string node in lstPoint)
                        {
                            Point p = Point.Parse(node);
                            // Unlike other controls, which use percentages, line points stay in
                            // canvas pixels: point 10,5 on an item at (100,200) is written as
                            // 110,205.
                            p.X = p.X + item.TranslatePoint(new Point(), designerCanvas).X;
                            p.Y = p.Y + item.TranslatePoint(new Point(), designerCanvas).Y;
                            lstPoints.Add(p.ToString());
                            points += p.X.ToString(CultureInfo.InvariantCulture) + "," + p.Y.ToString(CultureInfo.InvariantCulture) + " ";
                        }

                        #endregion

                        // [PARAMETER] is left for SaveToHtml to fill.
                        htmlString = HtmlElementsDef.LineHtml.Replace("[LINEPATH]", points.ToString())
                            .Replace("[TEMPLATEID]", item.TemplateId);
                        dicBindCtrlHtml[item.ID.ToString()] = htmlString;
                        #endregion
                    }
                    else if (item.BindingOpt.GetType().Name.Contains("StaticOpt"))
                    {
                        string backColor = "rgba(0,0,0,0)";
                        // A WPF Color prints as #AARRGGBB, so characters 1 and 2 are the alpha; a
                        // fully transparent 00 keeps the transparent rgba default.
                        string backColorF = item.BindingOpt.GetPropertyValue<Color>("BackgroundColor").ToString().Substring(1, 2);
                        if (backColorF != "00")
                        {
                            // Any other alpha is dropped in favour of #RRGGBB, so #80FF0000
                            // becomes #FF0000 at full opacity.
                            backColor = "#" + item.BindingOpt.GetPropertyValue<Color>("BackgroundColor").ToString().Substring(3);
                        }
                        htmlString = HtmlElementsDef.StaticText.Replace("[LEFT]", left.ToString(CultureInfo.InvariantCulture))
                            .Replace("[TOP]", top.ToString(CultureInfo.InvariantCulture))
                            .Replace("[STATICTINFO]", SecurityElement.Escape(ReflexHelper.GetPropertyValue(item.BindingOpt, "StaticText")))
                            .Replace("[TEMPLATEID]", item.TemplateId)
                            .Replace("[BACKGROUND]", backColor)
                            .Replace("[COLOR]", "#" + item.BindingOpt.GetPropertyValue<Color>("FontColor").ToString().Substring(3))
                            .Replace("[FONTSIZE]", item.BindingOpt.GetPropertyValue<double>("FontSize").ToString(CultureInfo.InvariantCulture));
                        dicBindCtrlHtml[item.ID.ToString()] = htmlString;
                    }
                    else
                    {
                        // These four templates share the meteCtrlDiv class; any other TemplateId
                        // is used as the CSS class itself.
                        if (item.TemplateId == "TemperatureCtrlTemplate" || item.TemplateId == "FlowLineCtrlTemplate" || item.TemplateId == "ValueText" || item.TemplateId == "MeterCtrlTemplate")
                        {
                            htmlString = HtmlElementsDef.CommonCtrlHtml.Replace("[LEFT]", left.ToString(CultureInfo.InvariantCulture)).Replace("[TOP]", top.ToString(CultureInfo.InvariantCulture)).Replace("[TEMPLATEID]", item.TemplateId).Replace("[COMMONCTRL]", "meteCtrlDiv");
                            dicBindCtrlHtml[item.ID.ToString()] = htmlString;
                        }
                        else
                        {
                            htmlString = HtmlElementsDef.CommonCtrlHtml.Replace("[LEFT]", left.ToString(CultureInfo.InvariantCulture)).Replace("[TOP]", top.ToString(CultureInfo.InvariantCulture)).Replace("[TEMPLATEID]", item.TemplateId).Replace("[COMMONCTRL]", item.TemplateId);
                            dicBindCtrlHtml[item.ID.ToString()] = htmlString;
                        }
                    }
                }
                else
                {
                    if (item.TemplateId == "TemperatureCtrlTemplate" || item.TemplateId == "FlowLineCtrlTemplate" || item.TemplateId == "ValueText" || item.TemplateId == "MeterCtrlTemplate")
                    {
                        htmlString = HtmlElementsDef.CommonCtrlHtml.Replace("[LEFT]", left.ToString(CultureInfo.InvariantCulture)).Replace("[TOP]", top.ToString(CultureInfo.InvariantCulture)).Replace("[TEMPLATEID]", item.TemplateId).Replace("[COMMONCTRL]", "meteCtrlDiv");
                        dicBindCtrlHtml[item.ID.ToString()] = htmlString;
                    }
                    else
                    {
                        htmlString = HtmlElementsDef.CommonCtrlHtml.Replace("[LEFT]", left.ToString(CultureInfo.InvariantCulture)).Replace("[TOP]", top.ToString(CultureInfo.InvariantCulture)).Replace("[TEMPLATEID]", item.TemplateId).Replace("[COMMONCTRL]", item.TemplateId);
                        dicBindCtrlHtml[item.ID.ToString()] = htmlString;
                    }
                }

                // Filled last for whichever template was chosen; LineHtml has no [ZINDEX], so line
                // entries are unchanged here.
                dicBindCtrlHtml[item.ID.ToString()] = dicBindCtrlHtml[item.ID.ToString()].Replace("[ZINDEX]", zIndex.ToString());
            }
            return dicBindCtrlHtml;
        }

        /// <summary>
        /// True when the option type's own name or its direct base type's name contains
        /// MeteBaseOpt, or its own name contains TextOpt; deeper ancestors are not checked.
        /// </summary>
        bool IsMeteCtrl(DesignerItem item)
        {
            if (item.BindingOpt.GetType().Name.Contains("MeteBaseOpt") ||
                item.BindingOpt.GetType().BaseType.Name.Contains("MeteBaseOpt") ||
                item.BindingOpt.GetType().Name.Contains("TextOpt"))
                return true;
            return false;
        }

        /// <summary>
        /// Same name test as IsMeteCtrl, using DeviceBaseOpt and TransparentButtonOpt.
        /// </summary>
        bool IsDeviceCtrl(DesignerItem item)
        {
            if (item.BindingOpt.GetType().Name.Contains("DeviceBaseOpt") ||
                item.BindingOpt.GetType().BaseType.Name.Contains("DeviceBaseOpt") ||
                item.BindingOpt.GetType().Name.Contains("TransparentButtonOpt"))
                return true;
            return false;
        }



        /// <summary>
        /// 正反螺旋路径进行转换
        /// </summary>
        public string ConvertReverseData(string pathData)
        {
            // Removes uppercase M, turns spaces into '/', cuts at each letter and returns the
            // numeric tokens in reverse. "M0,0L10,0 20,5" becomes "0,0L10,0/20,5", which gives
            // segments "0,0" and "10,0/20,5" and returns "20,5 10,0 0,0". Letters are dropped, and
            // text with no letter left returns an empty string.
            pathData = pathData.Replace("M", "").Replace(" ", "/");
            Regex regex = new Regex(@"[a-z]", RegexOptions.IgnoreCase);
            var matches = regex.Matches(pathData);
            List<Tuple<string,string>> lstMatch = new List<Tuple<string, string>>();
            int start = 0;
            for (int i = 0; i < matches.Count; i++)
            {
                Match m = matches[i];
                // Skips the empty segment that occurs when a letter comes first or two letters are
                // adjacent.
                if (m.Index != start)
                {
                    string val = pathData.Substring(start, m.Index - start);
                    lstMatch.Add(new Tuple<string, string>(val, m.Value));
                }
                start = m.Index + m.Length;
                // After the last letter, the remaining text becomes the final segment.
                if (i + 1 == matches.Count)
                {
                    lstMatch.Add(new Tuple<string, string>(pathData.Substring(start), m.Value));
                }
            }

            List<string[]> childLst = new List<string[]>();
            foreach (var item in lstMatch)
            {
                string[] strList = item.Item1.Split('/');
                childLst.Add(strList);
            }

            List<string> resultList = new List<string>();
            for (int i = childLst.Count - 1; i >= 0; i--)
            {
                string[] list = childLst[i];
                for (int j = list.Length - 1; j >= 0; j--)
                {
                    resultList.Add(list[j]);
                }
            }
            return string.Join(" ", resultList);
        }

        /// <summary>
        /// Splits the geometry text the same way as ConvertReverseData but keeps the original
        /// order: "M0,0L10,0 20,5" gives 0,0 then 10,0 then 20,5. A null geometry, or text with no
        /// letter left, gives an empty list.
        /// </summary>
        public List<string> ConvertPathData(Geometry geometry)
        {
            List<string> strArray = new List<string>();
            if (geometry != null)
            {
                string strGeometry = geometry.ToString();
                strGeometry = strGeometry.Replace("M", "").Replace(" ", "/");
                Regex regex = new Regex(@"[a-z]", RegexOptions.IgnoreCase);
                var matches = regex.Matches(strGeometry);
                List<Tuple<string, string>> lstMatch = new List<Tuple<string, string>>();
                int start = 0;
                for (int i = 0; i < matches.Count; i++)
                {
                    Match m = matches[i];
                    if (m.Index != start)
                    {
                        string val = strGeometry.Substring(start, m.Index - start);
                        lstMatch.Add(new Tuple<string, string>(val, m.Value));
                    }
                    start = m.Index + m.Length;
                    if (i + 1 == matches.Count)
                    {
                        lstMatch.Add(new Tuple<string, string>(strGeometry.Substring(start), m.Value));
                    }
                }

                for (int i = 0; i < lstMatch.Count; i++)
                {
                    string[] lst = lstMatch[i].Item1.Split('/');
                    strArray.AddRange(lst);
                }
                if (strArray.Count > 0)
                {
                    strArray[0] = strArray[0];
                }
                if (strArray.Count > 1)
                {
                    if (!strArray[1].StartsWith("L"))
                    {
                        strArray[1] = strArray[1];
                    }
                }
            }
            return strArray;
        }

        /// <summary>
        /// Reads MeteId as text by reflection; a null or empty value becomes "0".
        /// </summary>
        string GetBindMeteId(BindingOpt bindingOpt)
        {
            string meteId = ReflexHelper.GetPropertyValue(bindingOpt, Mete_Id_Name);
            if (string.IsNullOrEmpty(meteId))
            {
                meteId = "0";
            }
            return meteId;
        }

        /// <summary>
        /// Same as GetBindMeteId for the DevId property.
        /// </summary>
        string GetBindDevId(BindingOpt bindingOpt)
        {
            string devId = ReflexHelper.GetPropertyValue(bindingOpt, Dev_Id_Name);
            if (string.IsNullOrEmpty(devId))
            {
                devId = "0";
            }
            return devId;
        }

        /// <summary>
        /// Loads the image through System.Drawing to read its pixel size; when the file is missing
        /// the canvas size is used, which makes the scale ratio 1.
        /// </summary>
        Size GetImgSize(string fileName)
        {
            Size size = new Size();
            if (System.IO.File.Exists(fileName))
            {
                using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    var img = System.Drawing.Image.FromStream(fs);
                    size.Width = img.Width;
                    size.Height = img.Height;
                }
            }
            else
            {
                size.Width = canvasActualSize.Width;
                size.Height = canvasActualSize.Height;
            }

            return size;
        }

        /// <summary>
        /// Returns the bare file name, or empty.png when the file does not exist.
        /// </summary>
        string GetImageName(string filePath)
        {
            if (System.IO.File.Exists(filePath))
            {
                return Path.GetFileName(filePath);
            }
            else
            {
                return "empty.png";
            }
        }

        /// <summary>
        /// The image width cancels out, so the result is p.X * 100 / canvas width: x 200 on an
        /// 800-wide canvas gives 25. A canvas width of zero gives a non-finite result.
        /// </summary>
        double GetElementLeftPosition(UIElement element)
        {
            double left = 0;
            Point p = element.TranslatePoint(new Point(), designerCanvas);
            left = p.X * backImgActualSize.Width / canvasActualSize.Width;         //获取控件在原始图象中的相对位置
            left = left * 100 / backImgActualSize.Width;                      //计算控件左边的百分比
            return Math.Round(left, 2);                                             //转化为2位小数的格式
        }
         
        /// <summary>
        /// Same calculation as the left helper on the Y axis: y 150 on a 600-tall canvas gives 25.
        /// </summary>
        double GetElementTopPosition(UIElement element)
        {
            double top = 0;

            Point p = element.TranslatePoint(new Point(), designerCanvas);
            top = p.Y * backImgActualSize.Height / canvasActualSize.Height;      //获取控件在原始图象中的相对位置
            top = top * 100 / backImgActualSize.Height;                     //计算控件顶边的百分比
            return Math.Round(top, 2);                                           //转化为2位小数的格式
        }
          
    }
}
