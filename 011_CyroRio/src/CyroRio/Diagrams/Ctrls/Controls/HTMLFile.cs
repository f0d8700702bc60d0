/*
 * Builds a markup string for a diagram by filling one text template with a box's position and size
 * plus a line's two end points. The template is loaded once from an application resource and
 * cached in LineBody. SaveItem wraps the output in body tags and emits one filled template per
 * designer item, then one per connection. For an item, the box comes from its canvas position and
 * size, and the line runs corner to corner. For a connection, the box spans both anchors and the
 * line runs between them. Each fill method calls Init before replacing placeholders, so the
 * template is read before it is used.
 */
using DynamicDraw;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.IO;
using System.Windows;
using System.Globalization;

namespace CyroRio.Diagrams.Ctrls.Controls
{
    public class HTMLFile
    {
        static String HTMLBody = "";
        /// <summary>
        /// Cached template text shared by both fill methods; it stays empty until Init reads it,
        /// and while it is empty every Init call reads the resource again.
        /// </summary>
        static String LineBody = "";
        static void Init()
        {
            // The resource is read only while the cache is empty; later calls reuse the cached
            // text.
            if(string.IsNullOrEmpty(LineBody))
            {
                Uri uri = new Uri("/CyroRio;component/Resources/htmlresource/line.txt", UriKind.Relative);
                System.Windows.Resources.StreamResourceInfo resInfo = Application.GetResourceStream(uri);
                Stream stream = resInfo.Stream;
                Byte[] bytes = new Byte[2014];
                // Requests the whole stream length and keeps the count actually read, so only
                // those bytes are decoded below.
                int cnt = stream.Read(bytes, 0, (int)stream.Length);
                // The "unicode" encoding name is UTF-16 little-endian, so the resource is decoded
                // as two bytes per character.
                LineBody = Encoding.GetEncoding("unicode").GetString(bytes, 0, cnt);
            }
        }
        /// <summary>
        /// 保存所有DesignerItems
        /// </summary>
        public static String SaveItem(IEnumerable<DesignerItem> items, IEnumerable<Connection> connections)
        {
            StringBuilder sb = new StringBuilder(10000);
            sb.AppendLine("<body>");
            String str = "";
            // Items come first, then connections; a null collection is skipped rather than
            // failing.
            if (items != null)
            {
                foreach (DesignerItem item in items)
                {
                    str = SaveCtrl(item);
                    sb.AppendLine(str);
                }
            }

            if (connections != null)
            {
                foreach (Connection connection in connections)
                {
                    // Connection text is appended without a line break, unlike the items above.
                    sb.Append(SaveConnection(connection));
                }
            }
            sb.AppendLine("</body>");
            return sb.ToString();
        }

        /// <summary>
        /// Fills the template for one item; a null item yields an empty string.
        /// </summary>
        static String SaveCtrl(DesignerItem item)
        {
            if(item == null)
            {
                return ""; 
            }
            // Canvas.GetLeft and GetTop return NaN when no position is attached, and that NaN is
            // written out as text.
            double left = Canvas.GetLeft(item);
            double top = Canvas.GetTop(item);
            double width = item.Width;
            double height = item.Height;

            // The line runs from the item's top-left corner to its bottom-right: an 80 by 40 item
            // gives x1 0, y1 0, x2 80, y2 40.
            double x1 = 0;
            double y1 = 0;
            double x2 = width;
            double y2 = height;
            Init();
            StringBuilder sb = new StringBuilder(LineBody);
            // Invariant culture keeps a dot as the decimal mark, so 12.5 is never written as 12,5
            // on a comma-decimal system.
            String s = sb.Replace("##left##", left.ToString(CultureInfo.InvariantCulture))
                .Replace("##top##", top.ToString(CultureInfo.InvariantCulture))
                .Replace("##width##", width.ToString(CultureInfo.InvariantCulture))
                .Replace("##height##", height.ToString(CultureInfo.InvariantCulture))
                .Replace("##x1##", x1.ToString(CultureInfo.InvariantCulture))
                .Replace("##x2##", x2.ToString(CultureInfo.InvariantCulture))
                .Replace("##y1##", y1.ToString(CultureInfo.InvariantCulture))
                .Replace("##y2##", y2.ToString(CultureInfo.InvariantCulture)).ToString();
            return s;
        }


        static String SaveConnection(Connection connection)
        {
            // Init runs even for a null connection, so the template is loaded before the early
            // return.
            Init();
            if(connection == null )
            {
                return "";
            }

            // Example: source (100,50) and sink (40,90) give left 40, right 100, top 50 and bottom
            // 90, so width 60 and height 40, with the line from (60,0) to (0,40).
            double left = Math.Min(connection.AnchorPositionSource.X, connection.AnchorPositionSink.X);
            double right = Math.Max(connection.AnchorPositionSource.X, connection.AnchorPositionSink.X);
            double bottom = Math.Max(connection.AnchorPositionSource.Y, connection.AnchorPositionSink.Y);
            double top = Math.Min(connection.AnchorPositionSource.Y, connection.AnchorPositionSink.Y);
            // The box spans both anchors; the line runs from the source anchor to the sink anchor
            // inside it.
            double width = right - left;
            double height = bottom - top;
            double x1 = connection.AnchorPositionSource.X - left;
            double y1 = connection.AnchorPositionSource.Y - top;
            double x2 = connection.AnchorPositionSink.X - left;
            double y2 = connection.AnchorPositionSink.Y - top;
            // Replace returns new strings, so the cached LineBody keeps its placeholders for the
            // next call.
            String s = LineBody.Replace("##left##", left.ToString(CultureInfo.InvariantCulture))
                .Replace("##top##", top.ToString(CultureInfo.InvariantCulture))
                .Replace("##width##", width.ToString(CultureInfo.InvariantCulture))
                .Replace("##height##", height.ToString(CultureInfo.InvariantCulture))
                .Replace("##x1##", x1.ToString(CultureInfo.InvariantCulture))
                .Replace("##x2##", x2.ToString(CultureInfo.InvariantCulture))
                .Replace("##y1##", y1.ToString(CultureInfo.InvariantCulture))
                .Replace("##y2##", y2.ToString(CultureInfo.InvariantCulture));
            return s;
        }
    }
}
