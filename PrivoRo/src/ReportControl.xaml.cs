/*
 * Turns an XML page template into an editable report page in WPF. The user can select and drag
 * elements, and can draw new text boxes, lists, tables, pictures and arrows in the Body section.
 * The current layout can be written back as a template. For output, the static GenerateRDLC walks
 * a panel of these pages, converts every element's pixel geometry to centimetres and builds an
 * RDLC report definition with one string parameter per picture. PrintReport and ExportReport save
 * that definition to a temporary file and pass the pictures as base64 JPEG parameters. They then
 * print rendered EMF pages or write Word, Excel or PDF bytes, with printing sharing static stream
 * state with its callbacks.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using System.ComponentModel;
using System.Security;
using System.Security.Permissions;
using System.Text;
using Microsoft.Reporting.WinForms;
using System.IO;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Shapes;

namespace PrivoRo
{
    /// <summary>
    /// ReportControl.xaml 的交互逻辑
    /// </summary>
    public partial class ReportControl : UserControl
    {
        #region Constants

        /// <summary>
        /// A4 page size in centimetres. Every pixel measurement is scaled by PageWidth /
        /// layout.ActualWidth or PageHeight / layout.ActualHeight. With a layout 794 pixels wide,
        /// an element 397 pixels from the left lands at 21 / 794 × 397 = 10.5 cm.
        /// </summary>
        private const double PageWidth = 21.0;  //模板宽度，单位：厘米
        private const double PageHeight = 29.7; //模板高度，单位：厘米
        /// <summary>
        /// Height that each row of pages adds to the report body: the body height is the number of
        /// page rows times this value. The Page element and the print device settings still use
        /// PageHeight.
        /// </summary>
        private const double RealPageHeight = 28.6;
        /// <summary>
        /// Number of pages GenerateRDLC places side by side before it starts a new row. After every
        /// tenth page the horizontal offset returns to zero and the vertical offset grows by one
        /// page height.
        /// </summary>
        private const int PagesPerRow = 10;

        #endregion

        #region RDLC需要用到的函数及变量定义

        /// <summary>
        /// RDLC导出类型
        /// </summary>
        public enum ExportType
        {
            /// <summary>
            /// ExportReport tests these values one by one and passes the matching renderer name
            /// ("PDF", "Excel" or "Word") to LocalReport.Render.
            /// </summary>
            PDF = 0,
            Excel = 1,
            Word = 2
        }

        /// <summary>
        /// RDLC字号和X、Y的偏移
        /// </summary>
        private struct RDLCFontSize
        {
            /// <summary>
            /// Point size written to the RDLC text run for list and table text; it is smaller than
            /// the on-screen size it is derived from.
            /// </summary>
            public int fontSize;    //字体大小
            /// <summary>
            /// Vertical nudge in on-screen pixels. Callers multiply it by PageHeight /
            /// layout.ActualHeight and add it to the text box top, so on a layout 1123 pixels high
            /// one pixel becomes about 0.026 cm.
            /// </summary>
            public int offset;      //字体偏移
        };
        
        /// <summary>
        /// 获取到RDLC字体大小和偏移
        /// </summary>
        /// <param name="fontSize">字体大小</param>
        /// <returns>RDLC字体和偏移配置内容</returns>
        private static RDLCFontSize getRDLCFontSize(int fontSize)
        {
            // The struct starts zeroed, so sizes 13 to 20 and the default case keep an offset of
            // 0.
            RDLCFontSize ret = new RDLCFontSize();
            // Maps on-screen sizes 8 to 20 to RDLC point sizes a few points smaller. For example,
            // 20 → 15 and 12 → 8 with a one-pixel offset; 13 and 14 both give 9, and 10 to 12 all
            // give 8. Any other value, including 0 or sizes above 20, falls back to 10 with no
            // offset.
            switch (fontSize)
            {
                case 20: ret.fontSize = 15; break;
                case 19: ret.fontSize = 14; break;
                case 18: ret.fontSize = 13; break;
                case 17: ret.fontSize = 12; break;
                case 16: ret.fontSize = 11; break;
                case 15: ret.fontSize = 10; break;
                case 14: ret.fontSize = 9; break;
                case 13: ret.fontSize = 9; break;
                case 12: ret.fontSize = 8; ret.offset = 1; break;
                case 11: ret.fontSize = 8; ret.offset = 1; break;
                case 10: ret.fontSize = 8; ret.offset = 1; break;
                case 9: ret.fontSize = 7; ret.offset = 1; break;
                case 8: ret.fontSize = 6; ret.offset = 1; break;
                default: ret.fontSize = 10; break;
            }
            return ret;
        }
        
        /// <summary>
        /// 生成报表的RDLC内容，用于后面的打印或者导出操作
        /// </summary>
        /// <param name="reportsContainer">动态的报表容器，包含需要生成RCCL报表的内容</param>
        /// <param name="Images">生成RDLC所需要用到的图片内容列表，打印和导出操作需要</param>
        /// <returns>RDLC的内容</returns>
        private static XmlDocument GenerateRDLC(StackPanel reportsContainer, out Dictionary<string, ReportImage> Images)
        {
            // Each child of the container is expected to be a ReportControl page. An empty
            // container skips everything: the method returns null with Images set to null, which
            // both callers treat as failure.
            int pages = reportsContainer.Children.Count;
            if (pages > 0)
            {
                //生成RDLC的初步设置创建
                XmlDocument xmlDoc = new XmlDocument();
                // The document is assembled by hand. The Report root carries the RDLC 2008 default
                // namespace and the rd designer namespace. Body/ReportItems receives every
                // generated item, and the body height, parameters, width and Page element are
                // appended after the page loop.
                XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                xmlDoc.AppendChild(xmldecl);
                XmlElement report = xmlDoc.CreateElement("Report");
                xmlDoc.AppendChild(report);
                XmlAttribute xmlns = xmlDoc.CreateAttribute("xmlns:rd");
                xmlns.Value = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner";
                report.Attributes.Append(xmlns);
                xmlns = xmlDoc.CreateAttribute("xmlns");
                xmlns.Value = "http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition";
                report.Attributes.Append(xmlns);
                XmlNode body = xmlDoc.CreateNode(XmlNodeType.Element, "Body", null);
                report.AppendChild(body);
                XmlNode reprotItems = xmlDoc.CreateNode(XmlNodeType.Element, "ReportItems", null);
                body.AppendChild(reprotItems);
                // Running counter for item names and ZIndex. Each generated element takes the
                // current value and the counter then moves on, either where the element is made or
                // at the end of each section child. So names such as "Textbox12" or "Line13" do
                // not repeat, and later items stack above earlier ones.
                int CurrItemIndex = 0;
                // Pixel offsets of the current page inside the combined body. Both start at the
                // first page's top-left corner and are updated after each page.
                double verticalOffset = 0;
                double horizontalOffset = 0;
                Images = new Dictionary<string, ReportImage>();
                // Number of page rows; multiplied by RealPageHeight, it gives the body height.
                int RowIndex = 1;
                //遍历报表容器，逐条处理生成的报表内容
                for (int con_i = 0; con_i < pages; con_i++)
                {
                    //生成RDLC包中用到了坐标和大小，这里在未选中状态下尺寸可能有偏差，所以先把这个背景设置为未选中进行尺寸重绘刷新
                    ((ReportControl)reportsContainer.Children[con_i]).Selected = false;
                    // The page's first Layout child is the template root Grid, and its children
                    // are the section Grids (such as Header, Body and Footer) stacked by their
                    // Margin.Top. An element's page position is therefore its own margin plus its
                    // section's margin plus the page offset.
                    Grid layout = ((ReportControl)reportsContainer.Children[con_i]).Layout.Children[0] as Grid;
                    for (int grid_i = 0; grid_i < layout.Children.Count; grid_i++)
                    {
                        // The cast assumes every section is a Grid, as ReadReportTemplate builds
                        // them. Section children of other types add nothing but still advance the
                        // item counter.
                        Grid grid = layout.Children[grid_i] as Grid;
                        //遍历Grid的Child结构，生成RDLC对应的元素
                        rectItemsLoaded = false;    // 本次循环的箭头元素层是否已经加载过了
                        for (int item_i = 0; item_i < grid.Children.Count; item_i++)
                        {
                            // ReportImage covers both the page-number label and real pictures. One
                            // with neither the name "Page" nor an ImageBrush background produces
                            // no RDLC item.
                            if (grid.Children[item_i] is ReportImage)
                            {
                                if (((ReportImage)grid.Children[item_i]).Name == "Page")
                                {//如果是页码，则特殊处理
                                    // Only a page label whose SetPageDone flag is true is written,
                                    // as a text box holding the text from GetPageIndex(). Its
                                    // on-screen FontSize is passed straight through, not mapped by
                                    // getRDLCFontSize.
                                    if (((ReportImage)grid.Children[item_i]).SetPageDone)
                                    {
                                        XmlNode newText = null;
                                        // The two calls differ only in the bold flag. FontBold is
                                        // an integer, and only 1 makes the label bold.
                                        if (((ReportImage)grid.Children[item_i]).FontBold == 1)
                                        {
                                            // Top and left add the label's margin, its section's
                                            // margin and the page offset before scaling; every
                                            // positioned item on the page is placed this way.
                                            newText = TreatRDLCTextBox(xmlDoc, CurrItemIndex, 
                                                PageHeight / layout.ActualHeight * (((ReportImage)grid.Children[item_i]).Margin.Top + grid.Margin.Top + verticalOffset),
                                                PageWidth / layout.ActualWidth * (((ReportImage)grid.Children[item_i]).Margin.Left + grid.Margin.Left + horizontalOffset),
                                                PageWidth / layout.ActualWidth * ((ReportImage)grid.Children[item_i]).ActualWidth,
                                                PageHeight / layout.ActualHeight * ((ReportImage)grid.Children[item_i]).ActualHeight,
                                                ((ReportImage)grid.Children[item_i]).GetPageIndex(),
                                                ((ReportImage)grid.Children[item_i]).FontSize,
                                                true);
                                        }
                                        else
                                        {
                                            newText = TreatRDLCTextBox(xmlDoc, CurrItemIndex,
                                                PageHeight / layout.ActualHeight * (((ReportImage)grid.Children[item_i]).Margin.Top + grid.Margin.Top + verticalOffset),
                                                PageWidth / layout.ActualWidth * (((ReportImage)grid.Children[item_i]).Margin.Left + grid.Margin.Left + horizontalOffset),
                                                PageWidth / layout.ActualWidth * ((ReportImage)grid.Children[item_i]).ActualWidth,
                                                PageHeight / layout.ActualHeight * ((ReportImage)grid.Children[item_i]).ActualHeight,
                                                ((ReportImage)grid.Children[item_i]).GetPageIndex(),
                                                ((ReportImage)grid.Children[item_i]).FontSize,
                                                false);
                                        }
                                        // The text box goes straight into the body's ReportItems;
                                        // it takes its number from the counter, which advances at
                                        // the end of this section child.
                                        reprotItems.AppendChild(newText);
                                    }
                                }
                                else if (((ReportImage)grid.Children[item_i]).Background is ImageBrush) // 否则说明是图片
                                {
                                    // Pictures become RDLC Image items whose Value is an
                                    // expression that decodes a report parameter from base64. The
                                    // parameter of the same name is declared after the loop and
                                    // filled by PrintReport or ExportReport with the JPEG bytes of
                                    // this control's ImageBrush.
                                    XmlNode image = xmlDoc.CreateNode(XmlNodeType.Element, "Image", null);
                                    reprotItems.AppendChild(image);
                                    XmlAttribute imageName = xmlDoc.CreateAttribute("Name");
                                    imageName.Value = "Image" + CurrItemIndex;
                                    image.Attributes.Append(imageName);
                                    XmlNode source = xmlDoc.CreateNode(XmlNodeType.Element, "Source", null);
                                    source.InnerText = "Database";
                                    image.AppendChild(source);
                                    XmlNode value = xmlDoc.CreateNode(XmlNodeType.Element, "Value", null);
                                    // The parameter name keeps the picture's kind and appends the
                                    // item counter. For example, an "IRImage" control reached with
                                    // the counter at 7 becomes "IRImage7", which keeps the Images
                                    // keys distinct across all pages.
                                    string ImageName = "";
                                    if (((ReportImage)grid.Children[item_i]).Name.Contains("TitleImage"))
                                    {
                                        ImageName = "TitleImage" + CurrItemIndex;
                                    }
                                    else if (((ReportImage)grid.Children[item_i]).Name.Contains("IRImage"))
                                    {
                                        ImageName = "IRImage" + CurrItemIndex;
                                    }
                                    else if (((ReportImage)grid.Children[item_i]).Name.Contains("VLImage"))
                                    {
                                        ImageName = "VLImage" + CurrItemIndex;
                                    }
                                    else if (((ReportImage)grid.Children[item_i]).Name.Contains("NormalImage"))
                                    {
                                        ImageName = "NormalImage" + CurrItemIndex;
                                    }
                                    // Source "Database" plus this expression makes the report read
                                    // the picture bytes from the parameter at render time rather
                                    // than from an embedded or external image.
                                    value.InnerText = @"=System.Convert.FromBase64String(Parameters!" + ImageName + ".Value)";
                                    // Images maps each parameter name to its control; the callers
                                    // later read the control's ImageBrush to produce the parameter
                                    // value.
                                    Images.Add(ImageName, ((ReportImage)grid.Children[item_i]));
                                    image.AppendChild(value);
                                    XmlNode mIMEType = xmlDoc.CreateNode(XmlNodeType.Element, "MIMEType", null);
                                    // Declared as JPEG because both callers encode every picture
                                    // with JpegBitmapEncoder before base64-encoding it.
                                    mIMEType.InnerText = "image/jpeg";
                                    image.AppendChild(mIMEType);
                                    XmlNode sizing = xmlDoc.CreateNode(XmlNodeType.Element, "Sizing", null);
                                    // Fit scales the picture to fill the item's box.
                                    sizing.InnerText = "Fit";
                                    image.AppendChild(sizing);
                                    XmlNode top = xmlDoc.CreateNode(XmlNodeType.Element, "Top", null);
                                    // Same pixel-to-centimetre conversion as the other items,
                                    // written with five decimals. A top of 561.5 pixels on a
                                    // 1123-pixel layout gives "14.85000cm".
                                    top.InnerText = (PageHeight / layout.ActualHeight * (((ReportImage)grid.Children[item_i]).Margin.Top + grid.Margin.Top + verticalOffset)).ToString("F5") + "cm";
                                    image.AppendChild(top);
                                    XmlNode left = xmlDoc.CreateNode(XmlNodeType.Element, "Left", null);
                                    left.InnerText = (PageWidth / layout.ActualWidth * (((ReportImage)grid.Children[item_i]).Margin.Left + grid.Margin.Left + horizontalOffset)).ToString("F5") + "cm";
                                    image.AppendChild(left);
                                    XmlNode height = xmlDoc.CreateNode(XmlNodeType.Element, "Height", null);
                                    height.InnerText = (PageHeight / layout.ActualHeight * ((ReportImage)grid.Children[item_i]).ActualHeight).ToString("F5") + "cm";
                                    image.AppendChild(height);
                                    XmlNode width = xmlDoc.CreateNode(XmlNodeType.Element, "Width", null);
                                    width.InnerText = (PageWidth / layout.ActualWidth * ((ReportImage)grid.Children[item_i]).ActualWidth).ToString("F5") + "cm";
                                    image.AppendChild(width);
                                    XmlNode zIndex = xmlDoc.CreateNode(XmlNodeType.Element, "ZIndex", null);
                                    // ZIndex uses the same counter value as the name, so later
                                    // items draw above earlier ones.
                                    zIndex.InnerText = CurrItemIndex.ToString();
                                    image.AppendChild(zIndex);
                                    XmlNode style = xmlDoc.CreateNode(XmlNodeType.Element, "Style", null);
                                    XmlNode border = xmlDoc.CreateNode(XmlNodeType.Element, "Border", null);
                                    XmlNode bstyle = xmlDoc.CreateNode(XmlNodeType.Element, "Style", null);
                                    // Pictures in the Body section get a solid border and all
                                    // others none; the border colour is white in both cases.
                                    if (grid.Name == "Body")
                                    {
                                        bstyle.InnerText = "Solid";
                                    }
                                    else
                                    {
                                        bstyle.InnerText = "None";
                                    }
                                    border.AppendChild(bstyle);
                                    XmlNode bcolor = xmlDoc.CreateNode(XmlNodeType.Element, "Color", null);
                                    bcolor.InnerText = "White";
                                    border.AppendChild(bcolor);
                                    style.AppendChild(border);
                                    image.AppendChild(style);
                                }
                            }
                            else if (grid.Children[item_i] is ReportLine)
                            {// 线
                                // A ReportLine becomes a horizontal RDLC line at the control's
                                // position, as wide as the control. Its height is left at the
                                // default of zero.
                                XmlNode line = TreatRDLCLine(xmlDoc, CurrItemIndex,
                                    PageHeight / layout.ActualHeight * (((ReportLine)grid.Children[item_i]).Margin.Top + grid.Margin.Top + verticalOffset),
                                    PageWidth / layout.ActualWidth * (((ReportLine)grid.Children[item_i]).Margin.Left + grid.Margin.Left + horizontalOffset),
                                    PageWidth / layout.ActualWidth * ((ReportLine)grid.Children[item_i]).ActualWidth);
                                reprotItems.AppendChild(line);
                            }
                            else if (grid.Children[item_i] is ReportArrow)
                            {// 箭头
                                // The first arrow in each section creates one Rectangle covering
                                // the whole section, and all of that section's arrow segments go
                                // into its ReportItems. The flag is reset for each section before
                                // the child loop. The container node is kept in the static
                                // rectItems so later arrows in the same section reuse it.
                                if (!rectItemsLoaded)
                                {
                                    rectItemsLoaded = true;
                                    // The rectangle takes the current counter value for its name
                                    // and ZIndex; the counter then advances so the first arrow
                                    // segment gets a new number.
                                    int tmpRectIndex = CurrItemIndex;
                                    XmlNode rect = xmlDoc.CreateNode(XmlNodeType.Element, "Rectangle", null);
                                    XmlAttribute rectName = xmlDoc.CreateAttribute("Name");
                                    rectName.Value = "Rectangle" + CurrItemIndex; CurrItemIndex++;
                                    rect.Attributes.Append(rectName);
                                    reprotItems.AppendChild(rect);
                                    rectItems = xmlDoc.CreateNode(XmlNodeType.Element, "ReportItems", null);
                                    rect.AppendChild(rectItems);
                                    XmlNode keepTogether = xmlDoc.CreateNode(XmlNodeType.Element, "KeepTogether", null);
                                    keepTogether.InnerText = "true";
                                    rect.AppendChild(keepTogether);
                                    XmlNode top = xmlDoc.CreateNode(XmlNodeType.Element, "Top", null);
                                    // The rectangle is placed at the section's margin plus the
                                    // page offset and sized to the section's measured size.
                                    top.InnerText = (PageHeight / layout.ActualHeight * (grid.Margin.Top + verticalOffset)).ToString("F5") + "cm";
                                    rect.AppendChild(top);
                                    XmlNode left = xmlDoc.CreateNode(XmlNodeType.Element, "Left", null);
                                    left.InnerText = (PageWidth / layout.ActualWidth * (grid.Margin.Left + horizontalOffset)).ToString("F5") + "cm";
                                    rect.AppendChild(left);
                                    XmlNode height = xmlDoc.CreateNode(XmlNodeType.Element, "Height", null);
                                    height.InnerText = (PageHeight / layout.ActualHeight * grid.ActualHeight).ToString("F5") + "cm";
                                    rect.AppendChild(height);
                                    XmlNode width = xmlDoc.CreateNode(XmlNodeType.Element, "Width", null);
                                    width.InnerText = (PageWidth / layout.ActualWidth * grid.ActualWidth).ToString("F5") + "cm";
                                    rect.AppendChild(width);
                                    XmlNode zIndex = xmlDoc.CreateNode(XmlNodeType.Element, "ZIndex", null);
                                    zIndex.InnerText = tmpRectIndex.ToString();
                                    rect.AppendChild(zIndex);
                                    XmlNode style = xmlDoc.CreateNode(XmlNodeType.Element, "Style", null);
                                    XmlNode border = xmlDoc.CreateNode(XmlNodeType.Element, "Border", null);
                                    XmlNode bstyle = xmlDoc.CreateNode(XmlNodeType.Element, "Style", null);
                                    bstyle.InnerText = "None";
                                    border.AppendChild(bstyle);
                                    style.AppendChild(border);
                                    rect.AppendChild(style);
                                }
                                // Arrow points are converted without the section margin or page
                                // offset because the segments are children of the rectangle, which
                                // already sits at the section's position. Each main segment starts
                                // at the arrow's end point and reaches back to the start point
                                // with a signed width and height. It is drawn red, with a border
                                // width scaled from the arrow thickness.
                                Point startP = ((ReportArrow)grid.Children[item_i]).GetStartPoint();
                                Point endP = ((ReportArrow)grid.Children[item_i]).GetEndPoint();
                                XmlNode line = null;
                                line = TreatRDLCLine(xmlDoc,
                                    CurrItemIndex,
                                    PageHeight / layout.ActualHeight * endP.Y,
                                    PageWidth / layout.ActualWidth * endP.X,
                                    PageWidth / layout.ActualWidth * (startP.X - endP.X),
                                    PageHeight / layout.ActualHeight * (startP.Y - endP.Y),
                                    PageHeight / layout.ActualHeight * ((ReportArrow)grid.Children[item_i]).Thickness,
                                    "Red");
                                // Segments go into the section's rectangle, not into the body
                                // list, and each one takes its own counter value.
                                rectItems.AppendChild(line);
                                CurrItemIndex++;
                                // One more segment runs from the end point to each side point
                                // returned by GetArrowSidePoints, which draws the arrow head.
                                Point[] arrowSidepointP = ((ReportArrow)grid.Children[item_i]).GetArrowSidePoints();
                                for (int arrow_i = 0; arrow_i < arrowSidepointP.Length; arrow_i++)
                                {
                                    line = null;
                                    line = TreatRDLCLine(xmlDoc,
                                        CurrItemIndex,
                                        PageHeight / layout.ActualHeight * endP.Y,
                                        PageWidth / layout.ActualWidth * endP.X,
                                        PageWidth / layout.ActualWidth * (arrowSidepointP[arrow_i].X - endP.X),
                                        PageHeight / layout.ActualHeight * (arrowSidepointP[arrow_i].Y - endP.Y),
                                        PageHeight / layout.ActualHeight * ((ReportArrow)grid.Children[item_i]).Thickness,
                                        "Red");
                                    rectItems.AppendChild(line);
                                    CurrItemIndex++;
                                }
                            }
                            else if (grid.Children[item_i] is ReportList)
                            {// List
                                // A list is a set of titled groups, each a list of key/value rows;
                                // a null result from GetData writes nothing.
                                Dictionary<string, List<KeyValuePair<string, string>>> data = ((ReportList)grid.Children[item_i]).GetData();
                                if (data != null)
                                {
                                    // v_offset, h_offset and hSize are in centimetres, and
                                    // v_offset advances as the title, separator and rows are
                                    // placed. One on-screen pixel, PageHeight /
                                    // layout.ActualHeight, is the gap taken by each drawn line.
                                    double v_offset = PageHeight / layout.ActualHeight * (((ReportList)grid.Children[item_i]).Margin.Top + grid.Margin.Top + verticalOffset);
                                    double h_offset = PageWidth / layout.ActualWidth * (((ReportList)grid.Children[item_i]).Margin.Left + grid.Margin.Left + horizontalOffset);
                                    double hSize = PageWidth / layout.ActualWidth * ((ReportList)grid.Children[item_i]).ActualWidth;
                                    double v_tsize = PageHeight / layout.ActualHeight * ((ReportList)grid.Children[item_i]).TitleHeight;
                                    double v_rsize = PageHeight / layout.ActualHeight * ((ReportList)grid.Children[item_i]).RowHeight;
                                    // hIsize is the width of each of the two columns: the list
                                    // width minus one pixel for the middle divider, halved. A 6 cm
                                    // list on a 1123-pixel layout gives (6 − 0.026) / 2 ≈ 2.987
                                    // cm.
                                    double hIsize = (hSize - PageHeight / layout.ActualHeight) / 2.0;
                                    // boundv_offset counts the on-screen pixels used so far, one
                                    // pixel per line included. It is compared against the
                                    // control's Height to drop groups and rows that would not fit.
                                    double boundv_offset = 0;
                                    int stepRow = 0;
                                    // Title and row text sizes are mapped to RDLC sizes, and their
                                    // offsets are converted from pixels to centimetres to push the
                                    // text down inside its row.
                                    RDLCFontSize tableTitleFontSize = getRDLCFontSize(((ReportList)grid.Children[item_i]).TitleFontSize);
                                    RDLCFontSize tableFontSize = getRDLCFontSize(((ReportList)grid.Children[item_i]).FontSize);
                                    double tab_tv_offset = PageHeight / layout.ActualHeight * tableTitleFontSize.offset;
                                    double tab_v_offset = PageHeight / layout.ActualHeight * tableFontSize.offset;
                                    // 生成RDLC文件中对List的描述
                                    foreach (string key in data.Keys)
                                    {
                                        List<KeyValuePair<string, string>> listdata = data[key];
                                        // The title needs TitleHeight plus one pixel for the line
                                        // under it. If that already reaches Height, stepRow stays
                                        // 0 and the group writes nothing.
                                        boundv_offset += ((ReportList)grid.Children[item_i]).TitleHeight + 1;
                                        stepRow = 0;
                                        XmlNode newText = null;
                                        if (boundv_offset < ((ReportList)grid.Children[item_i]).Height)
                                        {
                                            //处理表的题目
                                            if (((ReportList)grid.Children[item_i]).TitleFontBold == 1)
                                            {
                                                // The group key is the title text, spanning the full
                                                // list width.
                                                newText = TreatRDLCTextBox(xmlDoc, CurrItemIndex, v_offset + tab_tv_offset, h_offset, hSize, v_tsize, key, tableTitleFontSize.fontSize, true);
                                            }
                                            else
                                            {
                                                newText = TreatRDLCTextBox(xmlDoc, CurrItemIndex, v_offset + tab_tv_offset, h_offset, hSize, v_tsize, key, tableTitleFontSize.fontSize);
                                            }
                                            v_offset += v_tsize;
                                            reprotItems.AppendChild(newText);
                                            CurrItemIndex++;
                                            // Full-width line under the title, then one pixel of
                                            // space before the first row.
                                            XmlNode line = TreatRDLCLine(xmlDoc, CurrItemIndex, v_offset, h_offset, hSize);//画线
                                            v_offset += PageHeight / layout.ActualHeight;
                                            reprotItems.AppendChild(line);
                                            CurrItemIndex++;
                                            // Rows that fit in the remaining pixels, truncated
                                            // after adding one, and capped at the number of
                                            // entries. With Height 200, TitleHeight 20 and
                                            // RowHeight 20, the first group uses 21 pixels, so
                                            // (int)((200 − 21) / 20 + 1) = 9 rows; five entries
                                            // cap it at 5. The used height then becomes 21 + 5 ×
                                            // 21 = 126, a second title brings it to 147, and that
                                            // leaves (int)((200 − 147) / 20 + 1) = 3 rows.
                                            stepRow = (int)((((ReportList)grid.Children[item_i]).Height - boundv_offset) / ((ReportList)grid.Children[item_i]).RowHeight + 1.0);
                                            if (listdata.Count < stepRow)
                                            {
                                                stepRow = listdata.Count;
                                            }
                                            // Vertical divider between the key and value columns.
                                            // It starts under the title separator and is as tall
                                            // as the rows being written; width 0 makes
                                            // TreatRDLCLine draw it vertically.
                                            line = TreatRDLCLine(xmlDoc, CurrItemIndex, v_offset, h_offset + hIsize, 0, stepRow * v_rsize);//画线
                                            reprotItems.AppendChild(line);
                                            CurrItemIndex++;
                                        }
                                        // Advances the pixel count by each written row plus its
                                        // one-pixel line.
                                        boundv_offset += stepRow * (((ReportList)grid.Children[item_i]).RowHeight + 1);
                                        //生成表的相应行和标
                                        for (int leftl = 0; leftl < stepRow; leftl++)
                                        {
                                            if (((ReportList)grid.Children[item_i]).FontBold == 1)
                                            {
                                                // Key cell in the left column. The value cell sits
                                                // to the right of the divider, one pixel further on.
                                                // After each row the offset moves down by one row
                                                // and a full-width line closes it.
                                                newText = TreatRDLCTextBox(xmlDoc, CurrItemIndex, v_offset + tab_v_offset, h_offset, hIsize, v_rsize, listdata[leftl].Key, tableFontSize.fontSize, true);
                                            }
                                            else
                                            {
                                                newText = TreatRDLCTextBox(xmlDoc, CurrItemIndex, v_offset + tab_v_offset, h_offset, hIsize, v_rsize, listdata[leftl].Key, tableFontSize.fontSize);
                                            }
                                            reprotItems.AppendChild(newText);
                                            CurrItemIndex++;
                                            if (((ReportList)grid.Children[item_i]).FontBold == 1)
                                            {
                                                newText = TreatRDLCTextBox(xmlDoc, CurrItemIndex, v_offset + tab_v_offset, h_offset + hIsize + PageHeight / layout.ActualHeight, hIsize, v_rsize, listdata[leftl].Value, tableFontSize.fontSize, true);
                                            }
                                            else
                                            {
                                                newText = TreatRDLCTextBox(xmlDoc, CurrItemIndex, v_offset + tab_v_offset, h_offset + hIsize + PageHeight / layout.ActualHeight, hIsize, v_rsize, listdata[leftl].Value, tableFontSize.fontSize);
                                            }
                                            reprotItems.AppendChild(newText);
                                            CurrItemIndex++;
                                            v_offset += v_rsize;
                                            XmlNode line = TreatRDLCLine(xmlDoc, CurrItemIndex, v_offset, h_offset, hSize);//画线
                                            reprotItems.AppendChild(line);
                                            CurrItemIndex++;
                                        }
                                    }
                                }
                            }
                            else if (grid.Children[item_i] is ReportTable)
                            {// Table
                                // A table is a flat list of key/value pairs laid out row by row,
                                // with two cells (key, value) per column. It reads pair index row
                                // × Column + col, so a 3 × 2 table reads pairs 0 to 5 and needs
                                // that many entries for every row that fits.
                                List<KeyValuePair<string, string>> data = ((ReportTable)grid.Children[item_i]).GetData();
                                if (data != null)
                                {
                                    double v_offset = PageHeight / layout.ActualHeight * (((ReportTable)grid.Children[item_i]).Margin.Top + grid.Margin.Top + verticalOffset);
                                    // The table is inset five pixels on each side: the left edge
                                    // moves right by 5 and the width shrinks by 10.
                                    double h_offset = PageWidth / layout.ActualWidth * (((ReportTable)grid.Children[item_i]).Margin.Left + grid.Margin.Left + 5 + horizontalOffset);
                                    double hSize = PageWidth / layout.ActualWidth * (((ReportTable)grid.Children[item_i]).ActualWidth - 10);
                                    double v_size = PageHeight / layout.ActualHeight * ((ReportTable)grid.Children[item_i]).RowHeight;
                                    // hIsize is one cell's width, taken from ItemWidth.
                                    // cellSplitHSize is one pixel in centimetres, left between
                                    // neighbouring cells for the vertical lines.
                                    double hIsize = PageWidth / layout.ActualWidth * ((ReportTable)grid.Children[item_i]).ItemWidth;
                                    double boundv_offset = 0;
                                    int tmpRowCnt = 0;          // 输出的行数
                                    int colCnt = ((ReportTable)grid.Children[item_i]).Column;   // 列数
                                    int rowCnt = ((ReportTable)grid.Children[item_i]).Row;      // 行数
                                    // One mapped size and offset serve every cell of the table.
                                    RDLCFontSize tableFontSize = getRDLCFontSize(((ReportTable)grid.Children[item_i]).FontSize);
                                    double tab_offset = PageHeight / layout.ActualHeight * tableFontSize.offset;
                                    double tmpLeftOffset = 0;
                                    double cellSplitHSize = PageWidth / layout.ActualWidth;
                                    // 生成RDLC文件中对Table的描述
                                    for (int tmp_row_i = 0; tmp_row_i < rowCnt; tmp_row_i++)
                                    {
                                        // The first row costs RowHeight plus two pixels (its top
                                        // and bottom lines), and every other row costs RowHeight
                                        // plus one. Once the running total reaches Height, that
                                        // row and every later row are skipped.
                                        if (tmp_row_i == 0)
                                            boundv_offset += ((ReportTable)grid.Children[item_i]).RowHeight + 2;
                                        else
                                            boundv_offset += ((ReportTable)grid.Children[item_i]).RowHeight + 1;
                                        if (boundv_offset < ((ReportTable)grid.Children[item_i]).Height)
                                        {
                                            tmpRowCnt++;
                                            // Only the first written row draws the top border
                                            // line.
                                            if (tmp_row_i == 0)
                                            {
                                                XmlNode line = TreatRDLCLine(xmlDoc, CurrItemIndex, v_offset, h_offset, hSize);//画线
                                                reprotItems.AppendChild(line);
                                                CurrItemIndex++;
                                                v_offset += cellSplitHSize;
                                            }

                                            // Each row restarts one pixel in from the left edge.
                                            // It then moves right by a cell width plus one pixel
                                            // after every cell, key and value alike.
                                            tmpLeftOffset = PageWidth / layout.ActualWidth;
                                            // 表格内的每行内容
                                            for (int tmp_col_i = 0; tmp_col_i < colCnt; tmp_col_i++)
                                            {
                                                bool forBold = true;
                                                if (((ReportTable)grid.Children[item_i]).FontBold == 1)
                                                {
                                                    forBold = true;
                                                }
                                                else
                                                {
                                                    forBold = false;
                                                }
                                                // Table cells are centred (last argument), and the
                                                // bold setting from FontBold applies to every cell.
                                                XmlNode newText1 = TreatRDLCTextBox(xmlDoc, CurrItemIndex, v_offset + tab_offset,
                                                    h_offset + tmpLeftOffset, hIsize, v_size, data[tmp_row_i * colCnt + tmp_col_i].Key, tableFontSize.fontSize, forBold, true);
                                                tmpLeftOffset += hIsize + cellSplitHSize;
                                                reprotItems.AppendChild(newText1);
                                                CurrItemIndex++;
                                                XmlNode newText2 = TreatRDLCTextBox(xmlDoc, CurrItemIndex, v_offset + tab_offset,
                                                    h_offset + tmpLeftOffset, hIsize, v_size, data[tmp_row_i * colCnt + tmp_col_i].Value, tableFontSize.fontSize, forBold, true);
                                                tmpLeftOffset += hIsize + cellSplitHSize;
                                                reprotItems.AppendChild(newText2);
                                                CurrItemIndex++;
                                            }
                                            // After the cells, the offset moves down one row, a
                                            // full-width line closes the row and one more pixel is
                                            // skipped.
                                            v_offset += v_size;
                                            XmlNode line2 = TreatRDLCLine(xmlDoc, CurrItemIndex, v_offset, h_offset, hSize);//画线
                                            v_offset += cellSplitHSize;
                                            reprotItems.AppendChild(line2);
                                            CurrItemIndex++;
                                        }
                                    }
                                    tmpLeftOffset = 0;
                                    // Vertical lines run from the table's top to the final
                                    // v_offset, so they end at the last row that fitted. There are
                                    // Column × 2 + 1 of them: one before each key and value cell
                                    // and one after the last. A two-column table draws 5, each
                                    // hIsize plus one pixel apart from the left edge.
                                    double tmpVOffset = PageHeight / layout.ActualHeight * (((ReportTable)grid.Children[item_i]).Margin.Top + grid.Margin.Top + verticalOffset);
                                    // 生成表格的线条，竖线
                                    for (int tmp_col_i = 0; tmp_col_i < colCnt * 2 + 1; tmp_col_i++)
                                    {
                                        XmlNode line = TreatRDLCLine(xmlDoc, CurrItemIndex, tmpVOffset, h_offset + tmpLeftOffset, 0, v_offset - tmpVOffset);//画竖线
                                        reprotItems.AppendChild(line);
                                        CurrItemIndex++;
                                        tmpLeftOffset += hIsize + cellSplitHSize;
                                    }
                                }
                            }
                            else if (grid.Children[item_i] is ReportTextBox)
                            {// 文本输入列
                                // Header, body and footer description boxes named exactly
                                // HeaderDescription, Description or FooterDescription are written
                                // only when their isInputValid flag is set. Text boxes with any
                                // other name, such as Remark or the numbered boxes drawn by the
                                // user, are always written.
                                bool isinputvalid = true;
                                switch (((ReportTextBox)grid.Children[item_i]).Name)
                                {
                                    case "HeaderDescription":
                                        if (!((ReportTextBox)grid.Children[item_i]).isInputValid)
                                            isinputvalid = false;
                                        break;
                                    case "Description":
                                        if (!((ReportTextBox)grid.Children[item_i]).isInputValid)
                                            isinputvalid = false;
                                        break;
                                    case "FooterDescription":
                                        if (!((ReportTextBox)grid.Children[item_i]).isInputValid)
                                            isinputvalid = false;
                                        break;
                                    default:
                                        break;
                                }
                                if (isinputvalid)
                                {
                                    XmlNode newText = null;
                                    // FontBold 0 is plain and any other value is bold. The
                                    // on-screen FontSize is written as is, not mapped by
                                    // getRDLCFontSize.
                                    if (((ReportTextBox)grid.Children[item_i]).FontBold == 0)
                                    {
                                        newText = TreatRDLCTextBox(xmlDoc, CurrItemIndex,
                                        PageHeight / layout.ActualHeight * (((ReportTextBox)grid.Children[item_i]).Margin.Top + grid.Margin.Top + verticalOffset),
                                        PageWidth / layout.ActualWidth * (((ReportTextBox)grid.Children[item_i]).Margin.Left + grid.Margin.Left + horizontalOffset),
                                        PageWidth / layout.ActualWidth * ((ReportTextBox)grid.Children[item_i]).ActualWidth,
                                        PageHeight / layout.ActualHeight * ((ReportTextBox)grid.Children[item_i]).ActualHeight,
                                        ((ReportTextBox)grid.Children[item_i]).Text,
                                        ((ReportTextBox)grid.Children[item_i]).FontSize,
                                        false);
                                    }
                                    else
                                    {
                                        newText = TreatRDLCTextBox(xmlDoc, CurrItemIndex,
                                            PageHeight / layout.ActualHeight * (((ReportTextBox)grid.Children[item_i]).Margin.Top + grid.Margin.Top + verticalOffset),
                                            PageWidth / layout.ActualWidth * (((ReportTextBox)grid.Children[item_i]).Margin.Left + grid.Margin.Left + horizontalOffset),
                                            PageWidth / layout.ActualWidth * ((ReportTextBox)grid.Children[item_i]).ActualWidth,
                                            PageHeight / layout.ActualHeight * ((ReportTextBox)grid.Children[item_i]).ActualHeight,
                                            ((ReportTextBox)grid.Children[item_i]).Text,
                                            ((ReportTextBox)grid.Children[item_i]).FontSize,
                                            true);
                                    }
                                    reprotItems.AppendChild(newText);
                                }
                            }
                            // Advances once per section child, including children that produced
                            // nothing, so each item still gets a number distinct from those before
                            // it.
                            CurrItemIndex++;
                        }// End of for-loop used for Grid children
                    }// End of for-loop
                    // Pages sit in rows of PagesPerRow. After every tenth page the next page
                    // starts a new row at the left, and RowIndex grows only if more pages follow.
                    // For 25 pages the rows hold 10, 10 and 5 pages, giving RowIndex 3 and a body
                    // height of 3 × 28.6 = 85.8 cm. For exactly 10 pages RowIndex stays 1.
                    if ((con_i + 1) % PagesPerRow == 0)
                    {
                        verticalOffset += layout.ActualHeight;
                        horizontalOffset = 0;
                        if (con_i != pages - 1)
                            RowIndex++;
                    }
                    else
                    {
                        // Within a row, each page sits one layout width to the right of the
                        // previous one.
                        horizontalOffset += layout.ActualWidth;
                    }
                }// End of for-loop
                {
                    XmlNode bodyheight = xmlDoc.CreateNode(XmlNodeType.Element, "Height", null);
                    // The body height covers all page rows, written with five decimals and a cm
                    // suffix.
                    bodyheight.InnerText = (RowIndex * RealPageHeight).ToString("F5") + "cm";
                    body.AppendChild(bodyheight);
                    XmlNode bodystyle = xmlDoc.CreateNode(XmlNodeType.Element, "Style", null);
                    body.AppendChild(bodystyle);
                }
                // Each picture key is declared as a String parameter so that the
                // Parameters!name.Value expressions in the Image items resolve. The prompt text is
                // the same for all of them.
                if (Images.Count > 0)
                {
                    XmlNode ReportParameters = xmlDoc.CreateNode(XmlNodeType.Element, "ReportParameters", null);
                    report.AppendChild(ReportParameters);
                    foreach (string key in Images.Keys)
                    {
                        XmlNode ReportParameter = xmlDoc.CreateNode(XmlNodeType.Element, "ReportParameter", null);
                        XmlAttribute ReportParameterName = xmlDoc.CreateAttribute("Name");
                        ReportParameterName.Value = key;
                        ReportParameter.Attributes.Append(ReportParameterName);
                        ReportParameters.AppendChild(ReportParameter);
                        XmlNode ReportParameterDataType = xmlDoc.CreateNode(XmlNodeType.Element, "DataType", null);
                        ReportParameterDataType.InnerText = "String";
                        ReportParameter.AppendChild(ReportParameterDataType);
                        XmlNode ReportParameterPrompt = xmlDoc.CreateNode(XmlNodeType.Element, "Prompt", null);
                        ReportParameterPrompt.InnerText = "ReportParameter1";
                        ReportParameter.AppendChild(ReportParameterPrompt);
                    }
                }
                // The report width and the Page element use a single page's size with zero margins
                // and a fixed column spacing.
                XmlNode reportWidth = xmlDoc.CreateNode(XmlNodeType.Element, "Width", null);
                reportWidth.InnerText = PageWidth.ToString("F5") + "cm";
                report.AppendChild(reportWidth);
                XmlNode page = xmlDoc.CreateNode(XmlNodeType.Element, "Page", null);
                report.AppendChild(page);
                XmlNode pageheight = xmlDoc.CreateNode(XmlNodeType.Element, "PageHeight", null);
                pageheight.InnerText = PageHeight.ToString("F5") + "cm";
                page.AppendChild(pageheight);
                XmlNode pagewidth = xmlDoc.CreateNode(XmlNodeType.Element, "PageWidth", null);
                pagewidth.InnerText = PageWidth.ToString("F5") + "cm";
                page.AppendChild(pagewidth);
                XmlNode leftmargin = xmlDoc.CreateNode(XmlNodeType.Element, "LeftMargin", null);
                leftmargin.InnerText = "0cm";
                page.AppendChild(leftmargin);
                XmlNode rightmargin = xmlDoc.CreateNode(XmlNodeType.Element, "RightMargin", null);
                rightmargin.InnerText = "0cm";
                page.AppendChild(rightmargin);
                XmlNode topmargin = xmlDoc.CreateNode(XmlNodeType.Element, "TopMargin", null);
                topmargin.InnerText = "0cm";
                page.AppendChild(topmargin);
                XmlNode bottommargin = xmlDoc.CreateNode(XmlNodeType.Element, "BottomMargin", null);
                bottommargin.InnerText = "0cm";
                page.AppendChild(bottommargin);
                XmlNode columnspacing = xmlDoc.CreateNode(XmlNodeType.Element, "ColumnSpacing", null);
                columnspacing.InnerText = "0.13cm";
                page.AppendChild(columnspacing);
                XmlNode pageStyle = xmlDoc.CreateNode(XmlNodeType.Element, "Style", null);
                page.AppendChild(pageStyle);
                // rd:ReportID and rd:ReportUnitType are designer-namespace elements: the ID is a
                // fixed string and the unit type states that measurements are in centimetres.
                XmlElement rdreportid = xmlDoc.CreateElement("rd", "ReportID", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
                rdreportid.InnerText = "4f155f3b-c514-40e3-8b01-083ae2320b23";
                report.AppendChild(rdreportid);
                XmlElement rdReportUnitType = xmlDoc.CreateElement("rd", "ReportUnitType", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
                rdReportUnitType.InnerText = "Cm";
                report.AppendChild(rdReportUnitType);
                return xmlDoc;
            }
            // Reached only for an empty container.
            Images = null;
            return null;
        }

        #region RDLC Printing

        /// <summary>
        /// Static state used only during GenerateRDLC: the flag records whether the current section
        /// already has its arrow rectangle, and rectItems holds that rectangle's ReportItems node.
        /// Being static, both are shared by every ReportControl and every call.
        /// </summary>
        private static bool rectItemsLoaded = false;    // 本次循环的箭头元素层是否已经加载过了
        private static XmlNode rectItems;               // 箭头元素层的条目节点

        /// <summary>
        /// 创建RD文件流
        /// </summary>
        /// <param name="name">文件名</param>
        /// <param name="fileNameExtension">文件扩展名</param>
        /// <param name="encoding">编码</param>
        /// <param name="mimeType">MIME类型</param>
        /// <param name="willSeek">是否需要循环查找</param>
        /// <returns>RD格式的文件流</returns>
        private static Stream CreateStream(string name, string fileNameExtension, Encoding encoding, string mimeType, bool willSeek)
        {
            //指定文件名。
            Stream stream = new FileStream("..\\..\\" + name + "." + fileNameExtension, FileMode.Create);
            // Serves as the LocalReport.Render callback. Each rendered page gets its own file
            // stream, named from the renderer's name and extension and created two directories
            // above the process's current directory, overwriting any existing file. The stream is
            // recorded in m_streams so PrintReport can rewind, print and close it. The encoding,
            // MIME type and willSeek arguments are not used.
            m_streams.Add(stream);
            return stream;
        }
        /// <summary>
        /// Page streams of the current print job. PrintReport creates the list before rendering
        /// because CreateStream adds to it, and sets it back to null after closing the streams.
        /// </summary>
        private static IList<Stream> m_streams = null;

        /// <summary>
        /// 打印报表
        /// </summary>
        /// <param name="reportsContainer">动态的报表容器，包含需要生成RCCL报表的内容</param>
        /// <returns>打印是否成功</returns>
        public static bool PrintReport(StackPanel reportsContainer)
        {
            // 加载RD文件
            Dictionary<string, ReportImage> images;
            // A null document means an empty container, and the method returns false.
            XmlDocument doc = GenerateRDLC(reportsContainer, out images);
            if (doc != null)
            {
                //加载RD文件
                doc.Save(AppDomain.CurrentDomain.BaseDirectory + "temp.rdlc");

                LocalReport reportTmp = new LocalReport();
                reportTmp.ReportPath = AppDomain.CurrentDomain.BaseDirectory + "temp.rdlc";
                reportTmp.DataSources.Clear();
                byte[] imageContent = null;
                // Each picture control's ImageBrush source is re-encoded as JPEG and passed as a
                // base64 string parameter whose name matches the key declared in the definition.
                // The ImageBrush cast holds because GenerateRDLC only registers controls whose
                // Background is an ImageBrush.
                foreach (string key in images.Keys)
                {
                    System.Windows.Media.Imaging.JpegBitmapEncoder jfif = new JpegBitmapEncoder();
                    BitmapSource myBitmapSource = ((ImageBrush)images[key].Background).ImageSource as BitmapSource;
                    jfif.Frames.Add(BitmapFrame.Create(myBitmapSource));
                    using (MemoryStream memory = new MemoryStream())
                    {
                        jfif.Save(memory);
                        imageContent = memory.ToArray();
                    }
                    // Parameters are set one at a time, one per picture key.
                    ReportParameter reportParameter = new ReportParameter(key, Convert.ToBase64String(imageContent));
                    reportTmp.SetParameters(reportParameter);
                }

                //加载参数
                string deviceInfo = "<DeviceInfo>" +
                  "  <OutputFormat>EMF</OutputFormat>" +
                  "  <PageWidth>21cm</PageWidth>" +
                  "  <PageHeight>29.7cm</PageHeight>" +
                  "  <MarginTop>0in</MarginTop>" +
                  "  <MarginLeft>0in</MarginLeft>" +
                  "  <MarginRight>0in</MarginRight>" +
                  "  <MarginBottom>0in</MarginBottom>" +
                  "</DeviceInfo>";
                // The Image renderer is asked for EMF pages at A4 size with no margins. m_streams
                // must exist before Render, because Render calls CreateStream once per page.
                m_streams = new List<Stream>();
                Warning[] warnings = null;
                reportTmp.Render("Image", deviceInfo, CreateStream, out warnings);

                // Writing leaves each stream positioned at its end, so every one is rewound before
                // PrintPage reads it as a Metafile, and the page index restarts at the first page.
                foreach (Stream s in m_streams)
                    s.Position = 0;
                m_currentPageIndex = 0;

                // No rendered pages means there is nothing to print.
                if (m_streams == null || m_streams.Count == 0)
                    return false;

                // A new PrintDocument uses the default printer settings. If those are not valid,
                // the page streams are closed and the method reports failure.
                PrintDocument printDoc = new PrintDocument();

                if (!printDoc.PrinterSettings.IsValid)
                {
                    if (m_streams != null)
                    {
                        foreach (Stream stream in m_streams)
                            stream.Close();
                        m_streams = null;
                    }
                    return false;
                }
                else
                {
                    // StandardPrintController is set explicitly. Print raises PrintPage once per
                    // page until HasMorePages is false, after which the streams are closed and the
                    // temporary definition removed.
                    PrintController printController = new StandardPrintController();
                    printDoc.PrintController = printController;
                    printDoc.PrintPage += new PrintPageEventHandler(PrintPage);
                    printDoc.Print();

                    if (m_streams != null)
                    {
                        foreach (Stream stream in m_streams)
                            stream.Close();
                        m_streams = null;
                    }
                    File.Delete(AppDomain.CurrentDomain.BaseDirectory + "temp.rdlc");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Index of the next page stream to print; PrintReport resets it before each job.
        /// </summary>
        private static int m_currentPageIndex;
        private static void PrintPage(object sender, PrintPageEventArgs ev)
        {
            // Draws the next rendered EMF page over the whole page bounds and reports more pages
            // while streams remain. With three streams, the third call sets HasMorePages to false.
            Metafile pageImage = new Metafile(m_streams[m_currentPageIndex]);
            ev.Graphics.DrawImage(pageImage, ev.PageBounds);
            m_currentPageIndex++;
            ev.HasMorePages = (m_currentPageIndex < m_streams.Count);
        }

        #endregion

        /// <summary>
        /// 导出报表
        /// </summary>
        /// <param name="filename">导出的路径</param>
        /// <param name="reportsContainer">动态的报表容器，包含需要生成RCCL报表的内容</param>
        /// <param name="type">导出类型参数</param>
        /// <returns>导出是否成功</returns>
        public static bool ExportReport(string filename, StackPanel reportsContainer, ExportType type)
        {
            // 加载RD文件
            Dictionary<string, ReportImage> images;
            // Same definition and parameter steps as PrintReport, but rendered through a
            // ReportViewer in local mode.
            XmlDocument doc = GenerateRDLC(reportsContainer, out images);
            if (doc != null)
            {
                //加载RD文件
                doc.Save(AppDomain.CurrentDomain.BaseDirectory + "temp.rdlc");

                ReportViewer reportViewer = new ReportViewer();
                reportViewer.ProcessingMode = ProcessingMode.Local;
                // The report's sandbox is granted only execution rights, which is enough for the
                // Convert.FromBase64String expression in the image Value to run.
                PermissionSet sandboxPermissions = new PermissionSet(PermissionState.None);
                sandboxPermissions.AddPermission(new SecurityPermission(SecurityPermissionFlag.Execution));
                reportViewer.LocalReport.SetBasePermissionsForSandboxAppDomain(sandboxPermissions);
                reportViewer.LocalReport.ReportPath = AppDomain.CurrentDomain.BaseDirectory + "temp.rdlc";
                // Data sources are cleared because every value comes from parameters.
                reportViewer.LocalReport.DataSources.Clear();
                byte[] imageContent = null;
                foreach (string key in images.Keys)
                {
                    System.Windows.Media.Imaging.JpegBitmapEncoder jfif = new JpegBitmapEncoder();
                    BitmapSource myBitmapSource = ((ImageBrush)images[key].Background).ImageSource as BitmapSource;
                    jfif.Frames.Add(BitmapFrame.Create(myBitmapSource));
                    using (MemoryStream memory = new MemoryStream())
                    {
                        jfif.Save(memory);
                        imageContent = memory.ToArray();
                    }
                    ReportParameter reportParameter = new ReportParameter(key, Convert.ToBase64String(imageContent));
                    reportViewer.LocalReport.SetParameters(reportParameter);
                }
                // RefreshReport is called after every parameter is set and before rendering.
                reportViewer.RefreshReport();

                Warning[] warnings;
                string[] streamIds;
                string mimeType;
                string encoding;
                string extension;

                // Each export type uses the renderer of the same name with default device
                // settings, and the bytes overwrite the target file. An ExportType value outside
                // the three writes nothing, but the method still deletes the temporary file and
                // returns true.
                if (type == ExportType.Word)
                {
                    byte[] bytes = reportViewer.LocalReport.Render("Word", null, out mimeType, out encoding, out extension, out streamIds, out warnings);
                    try
                    {
                        //创建一个文件流
                        using (FileStream stream = new FileStream(filename, FileMode.Create))
                        {
                            //将字符串转化成byte数组并写到文件流里面。
                            stream.Write(bytes, 0, bytes.Length);
                        }
                    }
                    catch (Exception exp)
                    {
                        // Exceptions from creating or writing the file are passed on to the
                        // caller.
                        throw exp;
                    }
                }
                else if (type == ExportType.Excel)
                {
                    byte[] bytes = reportViewer.LocalReport.Render("Excel", null, out mimeType, out encoding, out extension, out streamIds, out warnings);
                    try
                    {
                        //创建一个文件流
                        using (FileStream stream = new FileStream(filename, FileMode.Create))
                        {
                            //将字符串转化成byte数组并写到文件流里面。
                            stream.Write(bytes, 0, bytes.Length);
                        }
                    }
                    catch (Exception exp)
                    {
                        throw exp;
                    }
                }
                else if (type == ExportType.PDF)
                {
                    byte[] bytes = reportViewer.LocalReport.Render("PDF", null, out mimeType, out encoding, out extension, out streamIds, out warnings);
                    try
                    {
                        //创建一个文件流
                        using (FileStream stream = new FileStream(filename, FileMode.Create))
                        {
                            //将字符串转化成byte数组并写到文件流里面。
                            stream.Write(bytes, 0, bytes.Length);
                        }
                    }
                    catch (Exception exp)
                    {
                        throw exp;
                    }
                }

                // Runs after the file was written: the temporary definition is removed and the
                // viewer disposed.
                File.Delete(AppDomain.CurrentDomain.BaseDirectory + "temp.rdlc");
                reportViewer.Dispose();
                return true;
            }
            return false;
        }

        #region RDLC Treatment

        /// <summary>
        /// 处理文本RDLC相应生成
        /// </summary>
        /// <param name="doc">XML工具</param>
        /// <param name="CurrItemIndex">当前条目记数</param>
        /// <param name="top">文本框的顶部位置</param>
        /// <param name="left">文本框的左侧位置</param>
        /// <param name="width">文本框的宽度</param>
        /// <param name="height">文本框的高度</param>
        /// <param name="txt">显示的文本</param>
        /// <param name="fontSize">字体大小</param>
        /// <param name="isBold">是否加粗</param>
        /// <param name="alignCenter">对齐方式是否居中</param>
        /// <returns>生成的文本RDLC内容</returns>
        private static XmlNode TreatRDLCTextBox(XmlDocument doc, int CurrItemIndex, double top, double left, double width, double height, string txt, double fontSize = 9, bool isBold = false, bool alignCenter = false)
        {
            // 创建文本控件元素
            XmlNode textBox = doc.CreateNode(XmlNodeType.Element, "Textbox", null);
            // Builds one RDLC Textbox named "Textbox" plus the counter, holding a single paragraph
            // and text run. Position and size arrive in centimetres and are written with five
            // decimals, and fontSize is written in points, so 8 becomes "8pt".
            XmlAttribute textName = doc.CreateAttribute("Name");
            textName.Value = "Textbox" + CurrItemIndex;
            textBox.Attributes.Append(textName);
            XmlNode keepTogether = doc.CreateNode(XmlNodeType.Element, "KeepTogether", null);
            keepTogether.InnerText = "true";
            textBox.AppendChild(keepTogether);
            XmlNode paras = doc.CreateNode(XmlNodeType.Element, "Paragraphs", null);
            textBox.AppendChild(paras);
            XmlNode para = doc.CreateNode(XmlNodeType.Element, "Paragraph", null);
            paras.AppendChild(para);
            // Centre alignment adds a paragraph Style. Otherwise no TextAlign is written and the
            // renderer's default applies.
            if (alignCenter)
            {
                XmlNode style = doc.CreateNode(XmlNodeType.Element, "Style", null);
                para.AppendChild(style);
                XmlNode align = doc.CreateNode(XmlNodeType.Element, "TextAlign", null);
                align.InnerText = alignCenter ? "Center" : "Left";
                style.AppendChild(align);
            }
            XmlNode txtRuns = doc.CreateNode(XmlNodeType.Element, "TextRuns", null);
            para.AppendChild(txtRuns);
            XmlNode txtRun = doc.CreateNode(XmlNodeType.Element, "TextRun", null);
            txtRuns.AppendChild(txtRun);
            XmlNode canvalue = doc.CreateNode(XmlNodeType.Element, "Value", null);
            // Text that starts with '=' (after leading spaces) would be read by the report as an
            // expression, so it is wrapped as a string literal instead. Quotes are doubled and
            // each line break becomes " & vbCrLf & ". For example, =1+1 is written as ="=1+1" and
            // shows the characters =1+1. Other text is stored as it is.
            if (txt != null && txt.TrimStart().StartsWith("="))
                canvalue.InnerText = "=\"" + txt.Replace("\"", "\"\"").Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", "\" & vbCrLf & \"") + "\"";
            else
                canvalue.InnerText = txt;
            txtRun.AppendChild(canvalue);
            XmlNode style2 = doc.CreateNode(XmlNodeType.Element, "Style", null);
            txtRun.AppendChild(style2);
            XmlNode fontFamily = doc.CreateNode(XmlNodeType.Element, "FontFamily", null);
            // Every text box uses the same font family; the size comes from the caller, and bold
            // is added only when requested.
            fontFamily.InnerText = "Microsoft YaHei";
            style2.AppendChild(fontFamily);
            XmlNode fontSize1 = doc.CreateNode(XmlNodeType.Element, "FontSize", null);
            fontSize1.InnerText = fontSize + "pt";
            style2.AppendChild(fontSize1);
            if (isBold)
            {
                XmlNode fontWeight = doc.CreateNode(XmlNodeType.Element, "FontWeight", null);
                fontWeight.InnerText = "Bold";
                style2.AppendChild(fontWeight);
            }
            // rd:DefaultName repeats the Textbox name.
            XmlElement defaultName = doc.CreateElement("rd", "DefaultName", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
            defaultName.InnerText = textName.Value;
            textBox.AppendChild(defaultName);
            //设置文本框顶部位置
            XmlNode textTop = doc.CreateNode(XmlNodeType.Element, "Top", null);
            textTop.InnerText = top.ToString("F5") + "cm";
            textBox.AppendChild(textTop);
            // 设置文本框左侧位置
            XmlNode textLeft = doc.CreateNode(XmlNodeType.Element, "Left", null);
            textLeft.InnerText = left.ToString("F5") + "cm";
            textBox.AppendChild(textLeft);
            // 设置文本框的高度
            XmlNode textHeight = doc.CreateNode(XmlNodeType.Element, "Height", null);
            textHeight.InnerText = height.ToString("F5") + "cm";
            textBox.AppendChild(textHeight);
            // 设置文本框的宽度
            XmlNode textWidth = doc.CreateNode(XmlNodeType.Element, "Width", null);
            textWidth.InnerText = width.ToString("F5") + "cm";
            textBox.AppendChild(textWidth);
            //绘制Z高度（和线条的高度渲染有关）
            XmlNode zindex = doc.CreateNode(XmlNodeType.Element, "ZIndex", null);
            zindex.InnerText = CurrItemIndex.ToString();
            textBox.AppendChild(zindex);
            //设置文本框边缘
            XmlNode textStyle = doc.CreateNode(XmlNodeType.Element, "Style", null);
            XmlNode textBorder = doc.CreateNode(XmlNodeType.Element, "Border", null);
            XmlNode textBStyle = doc.CreateNode(XmlNodeType.Element, "Style", null);
            // No border around text. Two points of horizontal padding and none vertically keep the
            // text close to the box edges computed from the screen.
            textBStyle.InnerText = "None";
            textBorder.AppendChild(textBStyle);
            textStyle.AppendChild(textBorder);
            XmlNode PaddingLeft = doc.CreateNode(XmlNodeType.Element, "PaddingLeft", null);
            PaddingLeft.InnerText = "2pt";
            textStyle.AppendChild(PaddingLeft);
            XmlNode PaddingRight = doc.CreateNode(XmlNodeType.Element, "PaddingRight", null);
            PaddingRight.InnerText = "2pt";
            textStyle.AppendChild(PaddingRight);
            XmlNode PaddingTop = doc.CreateNode(XmlNodeType.Element, "PaddingTop", null);
            PaddingTop.InnerText = "0pt";
            textStyle.AppendChild(PaddingTop);
            XmlNode PaddingBottom = doc.CreateNode(XmlNodeType.Element, "PaddingBottom", null);
            PaddingBottom.InnerText = "0pt";
            textStyle.AppendChild(PaddingBottom);
            textBox.AppendChild(textStyle);
            // 返回
            return textBox;
        }

        /// <summary>
        /// 处理画线的RDLC生成
        /// </summary>
        /// <param name="doc">XML工具</param>
        /// <param name="CurrItemIndex">当前条目记数</param>
        /// <param name="top">线条顶部位置</param>
        /// <param name="left">线条左侧位置</param>
        /// <param name="width">线条宽度，如果指定为0则垂直便宜，否则水平偏移</param>
        /// <param name="height">线条高度</param>
        /// <param name="thickness">线条粗细</param>
        /// <param name="color">线条颜色</param>
        /// <returns>线条的RDLC内容</returns>
        private static XmlNode TreatRDLCLine(XmlDocument doc, int CurrItemIndex, double top, double left, double width, double height = 0, double thickness = 0, string color = "")
        {
            // 创建画线的条目
            XmlNode line = doc.CreateNode(XmlNodeType.Element, "Line", null);
            // Builds one RDLC Line named "Line" plus the counter. A line runs from (left, top) by
            // width and height, either of which may be negative; width 0 gives a vertical line and
            // height 0, the default, a horizontal one.
            XmlAttribute lineName = doc.CreateAttribute("Name");
            lineName.Value = "Line" + CurrItemIndex;
            line.Attributes.Append(lineName);
            // 设置线条的顶部位置
            XmlNode lineTop = doc.CreateNode(XmlNodeType.Element, "Top", null);
            lineTop.InnerText = top.ToString("F5") + "cm";
            line.AppendChild(lineTop);
            // 设置线条的左侧位置
            XmlNode lineLeft = doc.CreateNode(XmlNodeType.Element, "Left", null);
            lineLeft.InnerText = left.ToString("F5") + "cm";
            line.AppendChild(lineLeft);
            // 设置线条的高度
            XmlNode lineHeight = doc.CreateNode(XmlNodeType.Element, "Height", null);
            // If the line would end above zero, its height is replaced by minus top so it stops at
            // the top edge: top 1 cm with height −3 cm is written as "-1.00000cm". The width is
            // limited the same way against the left edge.
            if (top + height < 0)
                lineHeight.InnerText = "-" + top.ToString("F5") + "cm";
            else
                lineHeight.InnerText = height.ToString("F5") + "cm";
            line.AppendChild(lineHeight);
            // 设置线条的宽度
            XmlNode lineWidth = doc.CreateNode(XmlNodeType.Element, "Width", null);
            if (left + width < 0)
                lineWidth.InnerText = "-" + left.ToString("F5") + "cm";
            else
                lineWidth.InnerText = width.ToString("F5") + "cm";
            line.AppendChild(lineWidth);
            // 设置Z轴高度（和其它对象的高度顺序有关）
            XmlNode zindex = doc.CreateNode(XmlNodeType.Element, "ZIndex", null);
            zindex.InnerText = CurrItemIndex.ToString();
            line.AppendChild(zindex);
            // 设置线条的形状
            XmlNode textStyle = doc.CreateNode(XmlNodeType.Element, "Style", null);
            XmlNode textBorder = doc.CreateNode(XmlNodeType.Element, "Border", null);
            // An empty colour leaves the border colour out, and a zero thickness leaves the border
            // width out; in both cases the renderer's defaults apply.
            if (color != "")
            {
                // 设置线条的颜色
                XmlNode lColor = doc.CreateNode(XmlNodeType.Element, "Color", null);
                lColor.InnerText = color;
                textBorder.AppendChild(lColor);
            }
            // 设置线条的样式（实线）
            XmlNode lStyle = doc.CreateNode(XmlNodeType.Element, "Style", null);
            lStyle.InnerText = "Solid";
            textBorder.AppendChild(lStyle);
            if (thickness != 0)
            {
                // 设置线条宽度，粗细
                XmlNode lWidth = doc.CreateNode(XmlNodeType.Element, "Width", null);
                lWidth.InnerText = thickness.ToString("F5") + "cm";
                textBorder.AppendChild(lWidth);
            }
            textStyle.AppendChild(textBorder);
            line.AppendChild(textStyle);
            // 返回
            return line;
        }

        #endregion

        #endregion

        #region UI

        public ReportControl()
        {
            // The page stays empty until LoadReport reads a template.
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Zoom is reset to 1.0 each time the control is loaded.
            Zoom = 1.0;
        }

        public double Zoom
        {
            get;
            set;
        }

        #region 选中相关处理

        /// <summary>
        /// Raised with null arguments when a click changes the selected element and when a newly
        /// drawn element becomes selected.
        /// </summary>
        public event EventHandler OnSelectedItemChanged;    // 当更换了编辑条目的回调函数

        /// <summary>
        /// The selected element and the section Grid holding it; the section is passed to
        /// MovePosition while dragging.
        /// </summary>
        private baseControl _SelectedControl;       // 当前选中的条目
        private Grid _SelectedControlParent;        // 当前选中条目所在的面板

        // 当前选中条目
        public bool Selected
        {
            get 
            {
                if (_SelectedControl != null)
                    return true;
                return false;
            }
            // Setting false clears the selection and stops any drag in progress. Setting true does
            // nothing, because selection only comes from clicks and newly drawn elements.
            set
            {
                if (_SelectedControl != null && !value)
                {
                    _SelectedControl.Selected = false;
                    _SelectedControl = null;
                    _SelectedControlParent = null;
                    _DragAnalyser = false;
                }
            }
        }

        #endregion

        #region 加载模板的流程

        /// <summary>
        /// Every element created from the template or drawn by the user, in creation order. Hit
        /// testing walks it from the end so the newest element wins, and its count supplies the
        /// number in new element names.
        /// </summary>
        private List<FrameworkElement> EditableControlList = new List<FrameworkElement>();  // 可编辑组件的列表

        /// <summary>
        /// Empty means the template embedded in the resources.
        /// </summary>
        public string TemplatePath              // 模板文件的路径
        {
            get;
            set;
        }
        // 加载模板核心逻辑函数，如果传入的path为空则使用dll的xml，否则使用path对应的xml
        public bool LoadReport()
        {
            // An empty path loads the embedded template. An existing file is loaded only if
            // JudgeReportValid accepts it, and any exception while checking it returns false. A
            // path to a missing file also returns false and leaves the current page untouched.
            if (string.IsNullOrEmpty(TemplatePath))
            {
                ReadReportTemplate();
                return true;
            }
            else if (File.Exists(TemplatePath))
            {
                bool valid = false;
                try
                {
                    valid = JudgeReportValid();
                }
                catch
                {
                    return false;
                }

                if(!valid)
                    return false;

                ReadReportTemplate();
                return true;
            }

            return false;
        }

        private void ReadReportTemplate()
        {
            // Loading replaces the whole page: the old content and the editable list are cleared
            // first.
            Layout.Children.Clear();
            EditableControlList.Clear();

            XmlDocument doc = new XmlDocument();
            // With no resolver, the loader does not fetch external resources, such as DTDs,
            // referenced by the template.
            doc.XmlResolver = null;
            if (string.IsNullOrEmpty(TemplatePath))
            {
                TextReader textReader = new StringReader(Properties.Resources.ReportTemplate);
                doc.Load(textReader);
                textReader.Close();
            }
            else
            {
                doc.Load(this.TemplatePath);
            }

            XmlElement rootElement = doc.DocumentElement;
            // The root carries Width, Height and a Margin of four comma-separated integers (left,
            // top, right, bottom). A missing attribute or a non-integer value throws.
            int width = int.Parse(rootElement.Attributes["Width"].Value);
            int height = int.Parse(rootElement.Attributes["Height"].Value);
            this.Width = width;
            this.Height = height;
            string strMargin = rootElement.Attributes["Margin"].Value;
            string[] margins = strMargin.Split(',');
            Grid reportPanel = new Grid();
            reportPanel.Margin = new Thickness(int.Parse(margins[0].Trim()), int.Parse(margins[1].Trim()), int.Parse(margins[2].Trim()), int.Parse(margins[3].Trim()));
            Layout.Children.Add(reportPanel);
            int verticalOffset = 0;
            FrameworkElement newElement = null;
            // Each enabled section becomes a Grid stacked under the previous one: with sections
            // 100, 900 and 50 pixels high, their top margins are 0, 100 and 1000. Disabled
            // sections are skipped and take no space.
            for (int i = 0; i < rootElement.ChildNodes.Count; i++)
            {
                XmlNode aNode = rootElement.ChildNodes[i];
                if (aNode.Attributes["Enable"] != null && aNode.Attributes["Enable"].Value == "1")
                {
                    Grid panel = new Grid();
                    panel.Height = int.Parse(aNode.Attributes["Height"].Value);
                    panel.Name = aNode.Name;
                    // Only the Body section gets a white background and the mouse handlers used to
                    // draw new elements, so elements can only be added there.
                    if (panel.Name == "Body")
                    {
                        panel.Background = new SolidColorBrush(Colors.White);
                        panel.MouseEnter += new MouseEventHandler(panel_MouseEnter);
                        panel.MouseLeave += new MouseEventHandler(panel_MouseLeave);
                        panel.MouseLeftButtonDown += new MouseButtonEventHandler(panel_MouseLeftButtonDown);
                        panel.MouseLeftButtonUp += new MouseButtonEventHandler(panel_MouseLeftButtonUp);
                        panel.MouseMove += new MouseEventHandler(panel_MouseMove);
                    }
                    panel.VerticalAlignment = VerticalAlignment.Top;
                    panel.Margin = new Thickness(0, verticalOffset, 0, 0);
                    verticalOffset += (int)panel.Height;
                    reportPanel.Children.Add(panel);
                    // Children are dispatched by substring, so order matters: HeaderDescription
                    // and FooterDescription must be tested before Description, which they contain.
                    // Param, Analysers, List and Table all go to TreatParam. Names that match
                    // nothing, and disabled entries, produce no element.
                    for (int j = 0; j < aNode.ChildNodes.Count; j++)
                    {
                        XmlNode bNode = aNode.ChildNodes[j];
                        newElement = null;
                        if (bNode.Name.Contains("TitleImage"))
                        {
                            newElement = TreatImage(bNode);
                        }
                        else if (bNode.Name.Contains("HeaderDescription"))
                        {
                            newElement = TreatTextBox(bNode);
                        }
                        else if (bNode.Name.Contains("FooterDescription"))
                        {
                            newElement = TreatTextBox(bNode);
                        }
                        else if (bNode.Name.Contains("Description"))
                        {
                            newElement = TreatTextBox(bNode);
                        }
                        else if (bNode.Name.Contains("Remark"))
                        {
                            newElement = TreatTextBox(bNode);
                        }
                        else if (bNode.Name.Contains("Line"))
                        {
                            newElement = TreatLine(bNode);
                        }
                        else if (bNode.Name.Contains("Param"))
                        {
                            newElement = TreatParam(bNode);
                        }
                        else if (bNode.Name.Contains("Analysers"))
                        {
                            newElement = TreatParam(bNode);
                        }
                        else if (bNode.Name.Contains("List"))
                        {
                            newElement = TreatParam(bNode);
                        }
                        else if (bNode.Name.Contains("Table"))
                        {
                            newElement = TreatParam(bNode);
                        }
                        else if (bNode.Name.Contains("IRImage"))
                        {
                            newElement = TreatImage(bNode);
                        }
                        else if (bNode.Name.Contains("VLImage"))
                        {
                            newElement = TreatImage(bNode);
                        }
                        else if (bNode.Name.Contains("NormalImage"))
                        {
                            newElement = TreatImage(bNode);
                        }
                        else if (bNode.Name.Contains("Page"))
                        {
                            newElement = TreatPage(bNode);
                        }
                        if (newElement != null)
                        {
                            // Each created element is both placed in its section and registered as
                            // editable.
                            panel.Children.Add(newElement);
                            EditableControlList.Add(newElement); // 添加子元素到可编辑列表中
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 使用新模板，获取模板图片
        /// </summary>
        /// <returns>完整的报告模板图片</returns>
        public ImageBrush GetTemplateImage(string path)
        {
            // Builds a separate preview of a template (the embedded one for an empty path) from
            // plain Borders as placeholders. It renders the preview to a bitmap and returns it as
            // a stretched ImageBrush, leaving the control's own page as it was.
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            if (string.IsNullOrEmpty(path))
            {
                TextReader textReader = new StringReader(Properties.Resources.ReportTemplate);
                doc.Load(textReader);
                textReader.Close();
            }
            else
            {
                doc.Load(path);
            }
            // An opaque white background gives the bitmap no transparent areas around the
            // placeholders.
            Grid logic_layout = new Grid();
            logic_layout.Background = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            XmlElement rootElement = doc.DocumentElement;
            int width = int.Parse(rootElement.Attributes["Width"].Value);
            int height = int.Parse(rootElement.Attributes["Height"].Value);
            logic_layout.Width = width;
            logic_layout.Height = height;
            string strMargin = rootElement.Attributes["Margin"].Value;
            string[] margins = strMargin.Split(',');
            Grid reportPanel = new Grid();
            reportPanel.Margin = new Thickness(int.Parse(margins[0].Trim()), int.Parse(margins[1].Trim()), int.Parse(margins[2].Trim()), int.Parse(margins[3].Trim()));
            logic_layout.Children.Add(reportPanel);
            Layout.Children.Add(logic_layout); // 由于binding的原因，不添加到Layout上渲染的时候会出问题
            int verticalOffset = 0;
            for (int i = 0; i < rootElement.ChildNodes.Count; i++)
            {
                XmlNode aNode = rootElement.ChildNodes[i];
                if (aNode.Attributes["Enable"] != null && aNode.Attributes["Enable"].Value == "1")
                {
                    Grid panel = new Grid();
                    panel.Height = int.Parse(aNode.Attributes["Height"].Value);
                    panel.Name = aNode.Name;
                    if (panel.Name == "Body")
                    {
                        panel.Background = new SolidColorBrush(Colors.White);
                        panel.MouseEnter += new MouseEventHandler(panel_MouseEnter);
                        panel.MouseLeave += new MouseEventHandler(panel_MouseLeave);
                        panel.MouseLeftButtonDown += new MouseButtonEventHandler(panel_MouseLeftButtonDown);
                        panel.MouseLeftButtonUp += new MouseButtonEventHandler(panel_MouseLeftButtonUp);
                        panel.MouseMove += new MouseEventHandler(panel_MouseMove);
                    }
                    panel.VerticalAlignment = VerticalAlignment.Top;
                    panel.Margin = new Thickness(0, verticalOffset, 0, 0);
                    verticalOffset += (int)panel.Height;
                    reportPanel.Children.Add(panel);
                    for (int j = 0; j < aNode.ChildNodes.Count; j++)
                    {
                        XmlNode bNode = aNode.ChildNodes[j];
                        // TreatTemplateImageElement adds each placeholder to the panel itself, so
                        // its return value is not needed here.
                        TreatTemplateImageElement(bNode, panel);
                    }
                }
            }
            // UpdateLayout measures and arranges the preview while it is attached to Layout, so
            // the VisualBrush has sizes to draw.
            Layout.UpdateLayout();
            DrawingVisual drawingVisual = new DrawingVisual();
            DrawingContext dc = drawingVisual.RenderOpen();
            try
            {
                // The preview is drawn through a VisualBrush into a DrawingVisual at its template
                // size. That visual is then rendered into a 96-DPI bitmap of the same pixel size,
                // so a 794 × 1123 template gives a 794 × 1123 image.
                VisualBrush vbrush = new VisualBrush(logic_layout);
                vbrush.Stretch = Stretch.None;
                dc.DrawRectangle(vbrush, null, new Rect(0, 0, logic_layout.Width, logic_layout.Height));
                dc.Close();
            }
            finally
            {
                if (dc != null)
                    (dc as IDisposable).Dispose();
            }
            RenderTargetBitmap renderTarget = new RenderTargetBitmap((int)logic_layout.Width,
            (int)logic_layout.Height, 96, 96,
            PixelFormats.Pbgra32);
            renderTarget.Render(drawingVisual);
            // The preview leaves Layout once the bitmap holds its pixels.
            Layout.Children.Remove(logic_layout); // 移除这个内容
            ImageBrush ret = new ImageBrush(renderTarget);
            ret.Stretch = Stretch.Fill;
            return ret;
        }

        /// <summary>
        /// 设置题头的图片
        /// </summary>
        /// <param name="img">图片</param>
        public void SetTitleImage(ImageBrush img)
        {
            // The setters below all start from the template root Grid (the first Layout child) and
            // look for a section by name; with no template loaded they do nothing. Here every
            // ReportImage named exactly TitleImage in Header gets the brush, and the search stops
            // after Header.
            if (Layout.Children.Count > 0)
            {
                Grid g = Layout.Children[0] as Grid;
                for (int g_i = 0; g_i < g.Children.Count; g_i++)
                {
                    Grid pg = g.Children[g_i] as Grid;
                    if (pg.Name == "Header")
                    {
                        for (int i = 0; i < pg.Children.Count; i++)
                        {
                            if (pg.Children[i] is ReportImage && ((ReportImage)pg.Children[i]).Name == "TitleImage")
                            {
                                ((ReportImage)pg.Children[i]).setImage(img, false);
                            }
                        }
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// 设置题头的描述内容
        /// </summary>
        /// <param name="text">文本</param>
        public void SetHeadDesctiption(string text)
        {
            // Every ReportTextBox in Header receives the text.
            if (Layout.Children.Count > 0)
            {
                Grid g = Layout.Children[0] as Grid;
                for (int g_i = 0; g_i < g.Children.Count; g_i++)
                {
                    Grid pg = g.Children[g_i] as Grid;
                    if (pg.Name == "Header")
                    {
                        for (int i = 0; i < pg.Children.Count; i++)
                        {
                            if (pg.Children[i] is ReportTextBox)
                            {
                                ((ReportTextBox)pg.Children[i]).Text = text;
                            }
                        }
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// 设置IR图片和VL图片
        /// </summary>
        /// <param name="irpic">IR图片</param>
        /// <param name="vlpic">VL图片</param>
        public void SetIRandVLImage(ImageBrush irpic, ImageBrush vlpic)
        {
            // Fills one IR slot and one VL slot per call. The first IRImage and the first VLImage
            // in Body whose SpecialImage is false receive the brushes, and the loop stops once
            // both are filled.
            if (Layout.Children.Count > 0)
            {
                Grid g = Layout.Children[0] as Grid;
                bool irAvailable = false;
                bool vlAvailable = false;

                for (int g_i = 0; g_i < g.Children.Count; g_i++)
                {
                    Grid pg = g.Children[g_i] as Grid;
                    if (pg.Name == "Body")
                    {
                        int i = 0;
                        for (i = 0; i < pg.Children.Count; i++)
                        {
                            if (!irAvailable && pg.Children[i] is ReportImage && ((ReportImage)pg.Children[i]).Name == "IRImage")
                            {
                                if (!((ReportImage)pg.Children[i]).SpecialImage)
                                {
                                    ((ReportImage)pg.Children[i]).setImage(irpic, true);
                                    irAvailable = true;
                                }
                            }
                            if (!vlAvailable && pg.Children[i] is ReportImage && ((ReportImage)pg.Children[i]).Name == "VLImage")
                            {
                                if (!((ReportImage)pg.Children[i]).SpecialImage)
                                {
                                    ((ReportImage)pg.Children[i]).setImage(vlpic, true);
                                    vlAvailable = true;
                                }
                            }
                            if (irAvailable && vlAvailable)
                            {
                                break;
                            }
                        }

                        // If no IRImage is left with SpecialImage false, every IRImage flag is
                        // cleared, so the next call starts again from the first slot.
                        bool hasAvailable = true;
                        for (int ii = 0; ii < pg.Children.Count; ii++)
                        {
                            if (pg.Children[ii] is ReportImage && ((ReportImage)pg.Children[ii]).Name == "IRImage")
                            {
                                if (!((ReportImage)pg.Children[ii]).SpecialImage)
                                {
                                    hasAvailable = false;
                                    break;
                                }
                            }
                        }
                        if (hasAvailable)
                        {
                            for (int ii = 0; ii < pg.Children.Count; ii++)
                            {
                                if ((pg.Children[ii] is ReportImage) && ((ReportImage)pg.Children[ii]).Name == "IRImage")
                                {
                                    ((ReportImage)pg.Children[ii]).SpecialImage = false;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 设置图片和录像描述文本
        /// </summary>
        /// <param name="text">文本</param>
        public void SetTextDiscription(string text)
        {
            // Only the first Body text box whose name contains Description gets the text.
            if (Layout.Children.Count > 0)
            {
                Grid g = Layout.Children[0] as Grid;
                for (int g_i = 0; g_i < g.Children.Count; g_i++)
                {
                    Grid pg = g.Children[g_i] as Grid;
                    if (pg.Name == "Body")
                    {
                        for (int i = 0; i < pg.Children.Count; i++)
                        {
                            if (pg.Children[i] is ReportTextBox &&
                                ((ReportTextBox)pg.Children[i]).Name.Contains("Description"))
                            {
                                ((ReportTextBox)pg.Children[i]).Text = text;
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 设置备注内容值
        /// </summary>
        /// <param name="text">文本</param>
        public void SetRemark(string text)
        {
            // Fills the first Remark text box whose RemarkLoaded is false. When none is left
            // unmarked, every Remark flag is cleared so the next call starts over at the first
            // one.
            if (Layout.Children.Count > 0)
            {
                Grid g = Layout.Children[0] as Grid;
                for (int g_i = 0; g_i < g.Children.Count; g_i++)
                {
                    Grid pg = g.Children[g_i] as Grid;
                    if (pg.Name == "Body")
                    {
                        int i;
                        for (i = 0; i < pg.Children.Count; i++)
                        {
                            if (pg.Children[i] is ReportTextBox &&
                                ((ReportTextBox)pg.Children[i]).Name.Contains("Remark") &&
                                !((ReportTextBox)pg.Children[i]).RemarkLoaded)
                            {
                                ((ReportTextBox)pg.Children[i]).Text = text;
                                break;
                            }
                        }
                        bool hasRemaining = true;
                        for (i = 0; i < pg.Children.Count; i++)
                        {
                            if (pg.Children[i] is ReportTextBox &&
                                ((ReportTextBox)pg.Children[i]).Name.Contains("Remark") &&
                                !((ReportTextBox)pg.Children[i]).RemarkLoaded)
                            {
                                hasRemaining = false;
                                break;
                            }
                        }

                        if (hasRemaining)
                        {
                            for (int j = 0; j < pg.Children.Count; j++)
                            {
                                if (pg.Children[j] is ReportTextBox &&
                                    ((ReportTextBox)pg.Children[j]).Name.Contains("Remark"))
                                {
                                    ((ReportTextBox)pg.Children[j]).RemarkLoaded = false;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 更新数表数据
        /// </summary>
        /// <param name="menuIndex">显示的次序</param>
        /// <param name="data">数据内容</param>
        /// <returns>是否成功</returns>
        public bool UpdateParamData(int menuIndex, string data)
        {
            // Passes the update to every List or Table in Body whose name contains Param. Returns
            // true if at least one received it, and false when none exists or no template is
            // loaded.
            if (Layout.Children.Count > 0)
            {
                bool suc = false;
                Grid g = Layout.Children[0] as Grid;
                for (int g_i = 0; g_i < g.Children.Count; g_i++)
                {
                    Grid pg = g.Children[g_i] as Grid;
                    if (pg.Name == "Body")
                    {
                        for (int i = 0; i < pg.Children.Count; i++)
                        {
                            if (pg.Children[i] is ReportList &&
                                ((ReportList)pg.Children[i]).Name.Contains("Param"))
                            {
                                ((ReportList)pg.Children[i]).UpdateData(menuIndex, data);
                                suc = true;
                            }

                            if (pg.Children[i] is ReportTable &&
                                ((ReportTable)pg.Children[i]).Name.Contains("Param"))
                            {
                                ((ReportTable)pg.Children[i]).UpdateData(menuIndex, data);
                                suc = true;
                            }
                        }
                    }
                }
                return suc;
            }
            return false;
        }
        /// <summary>
        /// 更新分析仪器数据
        /// </summary>
        /// <param name="menuIndex">显示的次序</param>
        /// <param name="data">数据内容</param>
        /// <returns>是否成功</returns>
        public bool UpdateAnalysersData(int menuIndex, string data)
        {
            // Same as UpdateParamData, for elements whose name contains Analysers.
            if (Layout.Children.Count > 0)
            {
                bool suc = false;
                Grid g = Layout.Children[0] as Grid;
                for (int g_i = 0; g_i < g.Children.Count; g_i++)
                {
                    Grid pg = g.Children[g_i] as Grid;
                    if (pg.Name == "Body")
                    {
                        for (int i = 0; i < pg.Children.Count; i++)
                        {
                            if (pg.Children[i] is ReportList &&
                                ((ReportList)pg.Children[i]).Name.Contains("Analysers"))
                            {
                                ((ReportList)pg.Children[i]).UpdateData(menuIndex, data);
                                suc = true;
                            }

                            if (pg.Children[i] is ReportTable &&
                                ((ReportTable)pg.Children[i]).Name.Contains("Analysers"))
                            {
                                ((ReportTable)pg.Children[i]).UpdateData(menuIndex, data);
                                suc = true;
                            }
                        }
                    }
                }
                return suc;
            }
            return false;
        }

        /// <summary>
        /// 设置数据表内容
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="data">数据</param>
        public void SetParamData(string key, List<KeyValuePair<string, string>> data)
        {
            // Loads data into the first Param list or table in Body that is not DataLoaded: lists
            // take the key as their title, while tables take only the pairs. Afterwards, if every
            // Param element is DataLoaded, all flags are cleared so further calls cycle through
            // them again from the first.
            if (Layout.Children.Count > 0)
            {
                Grid g = Layout.Children[0] as Grid;
                for (int g_i = 0; g_i < g.Children.Count; g_i++)
                {
                    Grid pg = g.Children[g_i] as Grid;
                    if (pg.Name == "Body")
                    {
                        int i;
                        for (i = 0; i < pg.Children.Count; i++)
                        {
                            if (pg.Children[i] is ReportList &&
                                ((ReportList)pg.Children[i]).Name.Contains("Param") &&
                                !((ReportList)pg.Children[i]).DataLoaded)
                            {
                                ((ReportList)pg.Children[i]).LoadData(key, data);
                                break;
                            }
                            if (pg.Children[i] is ReportTable && 
                                ((ReportTable)pg.Children[i]).Name.Contains("Param") &&
                                !((ReportTable)pg.Children[i]).DataLoaded)
                            {
                                ((ReportTable)pg.Children[i]).LoadData(data);
                                break;
                            }
                        }

                        bool hasAvaliable = true;
                        for (i = 0; i < pg.Children.Count; i++)
                        {
                            if (pg.Children[i] is ReportList &&
                                ((ReportList)pg.Children[i]).Name.Contains("Param") &&
                                !((ReportList)pg.Children[i]).DataLoaded)
                            {
                                hasAvaliable = false;
                                break;
                            }
                            if (pg.Children[i] is ReportTable &&
                                ((ReportTable)pg.Children[i]).Name.Contains("Param") &&
                                !((ReportTable)pg.Children[i]).DataLoaded)
                            {
                                hasAvaliable = false;
                                break;
                            }
                        }

                        if (hasAvaliable)
                        {
                            for (int j = 0; j < pg.Children.Count; j++)
                            {
                                if (pg.Children[j] is ReportList &&
                                    ((ReportList)pg.Children[j]).Name.Contains("Param"))
                                {
                                    ((ReportList)pg.Children[j]).DataLoaded = false;
                                }
                                if (pg.Children[j] is ReportTable &&
                                    ((ReportTable)pg.Children[j]).Name.Contains("Param"))
                                {
                                    ((ReportTable)pg.Children[j]).DataLoaded = false;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 设置分析仪器数据内容
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="data">数据</param>
        public void SetAnalyserData(string key, List<KeyValuePair<string, string>> data)
        {
            // Same cycling as SetParamData, for elements whose name contains Analysers.
            if (Layout.Children.Count > 0)
            {
                Grid g = Layout.Children[0] as Grid;
                for (int g_i = 0; g_i < g.Children.Count; g_i++)
                {
                    Grid pg = g.Children[g_i] as Grid;
                    if (pg.Name == "Body")
                    {
                        int i;
                        for (i = 0; i < pg.Children.Count; i++)
                        {
                            if (pg.Children[i] is ReportList &&
                                ((ReportList)pg.Children[i]).Name.Contains("Analysers") &&
                                !((ReportList)pg.Children[i]).DataLoaded)
                            {
                                ((ReportList)pg.Children[i]).LoadData(key, data);
                                break;
                            }
                            if (pg.Children[i] is ReportTable &&
                                ((ReportTable)pg.Children[i]).Name.Contains("Analysers") &&
                                !((ReportTable)pg.Children[i]).DataLoaded)
                            {
                                ((ReportTable)pg.Children[i]).LoadData(data);
                                break;
                            }
                        }

                        bool hasAvaliable = true;
                        for (i = 0; i < pg.Children.Count; i++)
                        {
                            if (pg.Children[i] is ReportList &&
                                ((ReportList)pg.Children[i]).Name.Contains("Analysers") &&
                                !((ReportList)pg.Children[i]).DataLoaded)
                            {
                                hasAvaliable = false;
                                break;
                            }
                            if (pg.Children[i] is ReportTable &&
                                ((ReportTable)pg.Children[i]).Name.Contains("Analysers") &&
                                !((ReportTable)pg.Children[i]).DataLoaded)
                            {
                                hasAvaliable = false;
                                break;
                            }
                        }

                        if (hasAvaliable)
                        {
                            for (int j = 0; j < pg.Children.Count; j++)
                            {
                                if (pg.Children[j] is ReportList &&
                                    ((ReportList)pg.Children[j]).Name.Contains("Analysers"))
                                {
                                    ((ReportList)pg.Children[j]).DataLoaded = false;
                                }
                                if (pg.Children[j] is ReportTable &&
                                    ((ReportTable)pg.Children[j]).Name.Contains("Analysers"))
                                {
                                    ((ReportTable)pg.Children[j]).DataLoaded = false;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 设置底部显示的页码
        /// </summary>
        /// <param name="current">当前页码</param>
        /// <param name="total">一共页数</param>
        public void SetPage(int current, int total)
        {
            // Gives every Page label in Footer the text current/total, so SetPage(2, 5) gives
            // "2/5". GenerateRDLC writes a label only when its SetPageDone flag is true.
            if (Layout.Children.Count > 0)
            {
                Grid g = Layout.Children[0] as Grid;
                for (int g_i = 0; g_i < g.Children.Count; g_i++)
                {
                    Grid pg = g.Children[g_i] as Grid;
                    if (pg.Name == "Footer")
                    {
                        for (int i = 0; i < pg.Children.Count; i++)
                        {
                            if (pg.Children[i] is ReportImage &&
                                ((ReportImage)pg.Children[i]).Name == "Page")
                            {
                                ((ReportImage)pg.Children[i]).SetPageIndex(current + "/" + total);
                            }
                        }
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// 设置底部的描述文本
        /// </summary>
        /// <param name="text">文本内容</param>
        public void SetFootDescription(string text)
        {
            // Every ReportTextBox in Footer receives the text.
            if (Layout.Children.Count > 0)
            {
                Grid g = Layout.Children[0] as Grid;
                for (int g_i = 0; g_i < g.Children.Count; g_i++)
                {
                    Grid pg = g.Children[g_i] as Grid;
                    if (pg.Name == "Footer")
                    {
                        for (int i = 0; i < pg.Children.Count; i++)
                        {
                            if (pg.Children[i] is ReportTextBox)
                            {
                                ((ReportTextBox)pg.Children[i]).Text = text;
                            }
                        }
                        break;
                    }
                }
            }
        }

        #region 增添新的元素

        /// <summary>
        /// Kind of element the next drag in Body creates; None means normal selection and moving.
        /// </summary>
        private enum ObjType
        {
            None,
            Text,
            List,
            Arrow,
            Table,
            Image
        };

        private ObjType _objType = ObjType.None;

        /// <summary>
        /// 增加一个文本输入
        /// </summary>
        public void AddText()
        {
            // Each Add method enters insertion mode. It clears the selection, focuses Layout and
            // disables hit testing on the Body elements. The press, move and release then reach
            // the Body panel's handlers, which draw the rubber band and create the element.
            _objType = ObjType.Text;
            Selected = false;
            Layout.Focus();
            OnAddBegin();
        }

        /// <summary>
        /// 增加一个箭头
        /// </summary>
        public void AddArrow()
        {
            _objType = ObjType.Arrow;
            Selected = false;
            Layout.Focus();
            OnAddBegin();
        }

        /// <summary>
        /// 增加一个列表
        /// </summary>
        public void AddList()
        {
            _objType = ObjType.List;
            Selected = false;
            Layout.Focus();
            OnAddBegin();
        }

        /// <summary>
        /// 增加一个表格
        /// </summary>
        public void AddTable()
        {
            _objType = ObjType.Table;
            Selected = false;
            Layout.Focus();
            OnAddBegin();
        }

        /// <summary>
        /// 增加一个图片
        /// </summary>
        public void AddImage()
        {
            _objType = ObjType.Image;
            Selected = false;
            Layout.Focus();
            OnAddBegin();
        }

        /// <summary>
        /// 开始添加内容
        /// </summary>
        private void OnAddBegin()
        {
            // Assumes a template is loaded; only the first section whose name contains Body is
            // handled.
            Grid g = Layout.Children[0] as Grid;
            for (int g_i = 0; g_i < g.Children.Count; g_i++)
            {
                Grid pg = g.Children[g_i] as Grid;
                if (pg.Name.Contains("Body"))
                {
                    for (int i = 0; i < pg.Children.Count; i++)
                    {
                        pg.Children[i].IsHitTestVisible = false;
                    }
                    break;
                }
            }
        }

        #endregion

        /// <summary>
        /// Raised with null arguments after a drawn element has been created and insertion mode has
        /// ended.
        /// </summary>
        public event EventHandler OnAddControlCompletedEvent;   // 添加条目完成的事件回调函数
        /// <summary>
        /// 添加条目完成
        /// </summary>
        private void OnAddCompleted()
        {
            // Restores hit testing on the Body elements, the new one included, then notifies
            // listeners.
            Grid g = Layout.Children[0] as Grid;
            for (int g_i = 0; g_i < g.Children.Count; g_i++)
            {
                Grid pg = g.Children[g_i] as Grid;
                if (pg.Name.Contains("Body"))
                {
                    for (int i = 0; i < pg.Children.Count; i++)
                    {
                        pg.Children[i].IsHitTestVisible = true;
                    }
                    break;
                }
            }
            if (OnAddControlCompletedEvent != null)
                OnAddControlCompletedEvent(this, null);
        }

        /// <summary>
        /// 取消增添
        /// </summary>
        public void CancelAdd()
        {
            // Leaves insertion mode. If a drag is still marked as active, a trailing Rectangle is
            // the rubber band and is removed. The type check matters because
            // panel_MouseLeftButtonUp calls this after it has already removed the band and
            // appended the new control.
            if (_objType != ObjType.None)
            {
                _objType = ObjType.None;
                Grid g = Layout.Children[0] as Grid;
                for (int g_i = 0; g_i < g.Children.Count; g_i++)
                {
                    Grid pg = g.Children[g_i] as Grid;
                    if (pg.Name.Contains("Body"))
                    {
                        if (_DragDown && pg.Children.Count > 0 && pg.Children[pg.Children.Count - 1] is Rectangle)
                            pg.Children.RemoveAt(pg.Children.Count - 1);
                        for (int i = 0; i < pg.Children.Count; i++)
                        {
                            pg.Children[i].IsHitTestVisible = true;
                        }
                        break;
                    }
                }
                _DragDown = false;
                Layout.Focus();
            }
        }

        /// <summary>
        /// 删除当前元素
        /// </summary>
        public void DeleteCurrElement()
        {
            // Removes the element whose Selected flag is set from whichever section holds it and
            // clears the selection reference. Nothing happens when nothing is selected.
            if (_SelectedControl != null)
            {
                Grid g = Layout.Children[0] as Grid;
                for (int g_i = 0; g_i < g.Children.Count; g_i++)
                {
                    Grid pg = g.Children[g_i] as Grid;
                    for (int i = 0; i < pg.Children.Count; i++)
                    {
                        if (pg.Children[i] is baseControl && ((baseControl)pg.Children[i]).Selected)
                        {
                            pg.Children.RemoveAt(i);
                            _SelectedControl = null;
                            break;
                        }
                    }
                }
            }
        }

        #region 增添话条目过程中鼠标事件函数

        /// <summary>
        /// _DragDown is true from the press that starts a rubber band until the element is created
        /// or the insertion cancelled. operation holds that drag's start and end points in Body
        /// coordinates.
        /// </summary>
        private bool _DragDown = false;
        struct operationData
        {
            public Point srartP;
            public Point endP;
        }
        operationData operation = new operationData();

        private void panel_MouseMove(object sender, MouseEventArgs e)
        {
            // The rubber band is the last child of the panel, with its start point in Tag. It is
            // resized to the box between the start and the pointer, whichever way the drag goes:
            // start (50, 80) and pointer (20, 100) give margin (20, 80) and size 30 × 20.
            if (_DragDown)
            {
                Grid panel = sender as Grid;
                Point p = e.GetPosition(panel);

                Rectangle rect = panel.Children[panel.Children.Count - 1] as Rectangle;
                Point start = (Point)rect.Tag;
                rect.Margin = new Thickness(Math.Min(start.X, p.X), Math.Min(start.Y, p.Y), 0, 0);
                rect.Width = Math.Abs(start.X - p.X);
                rect.Height = Math.Abs(start.Y - p.Y);
            }
        }

        private void panel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_DragDown)
            {
                Grid panel = sender as Grid;
                // The rubber band is removed first. The release point is then clamped into the
                // panel, from 0 to one pixel short of its width and height, so the new element
                // stays inside Body.
                panel.Children.RemoveAt(panel.Children.Count - 1);

                Point end = e.GetPosition(panel);
                if (end.X < 0)
                {
                    end.X = 0;
                }
                else if (end.X >= panel.ActualWidth)
                {
                    end.X = panel.ActualWidth - 1;
                }
                if (end.Y < 0)
                {
                    end.Y = 0;
                }
                else if (end.Y >= panel.ActualHeight)
                {
                    end.Y = panel.ActualHeight - 1;
                }
                operation.endP = end;

                // New elements take the normalised box between the start and end points and a name
                // of their kind plus the current editable count, such as "List7" when seven
                // elements exist. They are selected at once, and listeners are told.
                if (_objType == ObjType.Text)
                {
                    ReportTextBox Newtext = new ReportTextBox();
                    // The numbered name no longer equals Description, so GenerateRDLC writes this
                    // box without the isInputValid check.
                    Newtext.Name = "Description" + EditableControlList.Count; 
                    Newtext.HorizontalAlignment = HorizontalAlignment.Left;
                    Newtext.VerticalAlignment = VerticalAlignment.Top;
                    Newtext.Margin = new Thickness(Math.Min(operation.srartP.X, operation.endP.X), Math.Min(operation.srartP.Y, operation.endP.Y), 0, 0);
                    Newtext.Width = Math.Abs(operation.srartP.X - operation.endP.X);
                    Newtext.Height = Math.Abs(operation.srartP.Y - operation.endP.Y);
                    // A new text box starts empty and shows the default prompt text from
                    // resources.
                    Newtext.SetResourceReference(ReportTextBox.DefaultTextProperty, "PrivoRo_ReportControl_ReportTextBox_DefaultText");
                    Newtext.Text = "";
                    _SelectedControl = Newtext;
                    _SelectedControl.Selected = true;
                    _SelectedControlParent = Newtext.Parent as Grid;
                    panel.Children.Add(Newtext);
                    EditableControlList.Add(Newtext); // 添加子元素到可编辑列表中
                    if (OnSelectedItemChanged != null)
                        OnSelectedItemChanged(this, null);  // 通知选择的条目改变了
                }
                else if (_objType == ObjType.List)
                {
                    ReportList newlist = new ReportList();
                    newlist.Name = "List" + EditableControlList.Count;
                    newlist.HorizontalAlignment = HorizontalAlignment.Left;
                    newlist.VerticalAlignment = VerticalAlignment.Top;
                    newlist.Margin = new Thickness(Math.Min(operation.srartP.X, operation.endP.X), Math.Min(operation.srartP.Y, operation.endP.Y), 0, 0);
                    newlist.Width = Math.Abs(operation.srartP.X - operation.endP.X);
                    newlist.Height = Math.Abs(operation.srartP.Y - operation.endP.Y);
                    _SelectedControl = newlist;
                    _SelectedControl.Selected = true;
                    _SelectedControlParent = newlist.Parent as Grid;
                    panel.Children.Add(newlist);
                    EditableControlList.Add(newlist); // 添加子元素到可编辑列表中
                    if (OnSelectedItemChanged != null)
                        OnSelectedItemChanged(this, null);  // 通知选择的条目改变了
                }
                else if (_objType == ObjType.Table)
                {
                    ReportTable newtable = new ReportTable();
                    newtable.Name = "Table" + EditableControlList.Count;
                    newtable.HorizontalAlignment = HorizontalAlignment.Left;
                    newtable.VerticalAlignment = VerticalAlignment.Top;
                    newtable.Margin = new Thickness(Math.Min(operation.srartP.X, operation.endP.X), Math.Min(operation.srartP.Y, operation.endP.Y), 0, 0);
                    newtable.Width = Math.Abs(operation.srartP.X - operation.endP.X);
                    newtable.Height = Math.Abs(operation.srartP.Y - operation.endP.Y);
                    _SelectedControl = newtable;
                    _SelectedControl.Selected = true;
                    _SelectedControlParent = newtable.Parent as Grid;
                    panel.Children.Add(newtable);
                    EditableControlList.Add(newtable); // 添加子元素到可编辑列表中
                    if (OnSelectedItemChanged != null)
                        OnSelectedItemChanged(this, null);  // 通知选择的条目改变了
                }
                else if (_objType == ObjType.Image)
                {
                    ReportImage newimage = new ReportImage();
                    // Drawn pictures are NormalImage elements with ImageType 0.
                    newimage.ImageType = 0;
                    newimage.SetText("PrivoRo_ReportControl_Image_Text");
                    newimage.Name = "NormalImage" + EditableControlList.Count;
                    newimage.HorizontalAlignment = HorizontalAlignment.Left;
                    newimage.VerticalAlignment = VerticalAlignment.Top;
                    newimage.Margin = new Thickness(Math.Min(operation.srartP.X, operation.endP.X), Math.Min(operation.srartP.Y, operation.endP.Y), 0, 0);
                    newimage.Width = Math.Abs(operation.srartP.X - operation.endP.X);
                    newimage.Height = Math.Abs(operation.srartP.Y - operation.endP.Y);
                    _SelectedControl = newimage;
                    _SelectedControl.Selected = true;
                    _SelectedControlParent = newimage.Parent as Grid;
                    panel.Children.Add(newimage);
                    EditableControlList.Add(newimage); // 添加子元素到可编辑列表中
                    if (OnSelectedItemChanged != null)
                        OnSelectedItemChanged(this, null);  // 通知选择的条目改变了
                }
                else if (_objType == ObjType.Arrow)
                {
                    // An arrow is shaped by Refresh from the two points rather than a box, and it
                    // gets no name; WriteReportTemplate skips arrows.
                    ReportArrow newarrow = new ReportArrow();
                    newarrow.HorizontalAlignment = HorizontalAlignment.Left;
                    newarrow.VerticalAlignment = VerticalAlignment.Top;
                    newarrow.Refresh(operation.srartP, operation.endP);
                    _SelectedControl = newarrow;
                    _SelectedControl.Selected = true;
                    _SelectedControlParent = newarrow.Parent as Grid;
                    panel.Children.Add(newarrow);
                    EditableControlList.Add(newarrow); // 添加子元素到可编辑列表中
                    if (OnSelectedItemChanged != null)
                        OnSelectedItemChanged(this, null);  // 通知选择的条目改变了
                }
                // CancelAdd ends insertion mode, then OnAddCompleted restores hit testing and
                // raises OnAddControlCompletedEvent, in that order.
                CancelAdd();    // 取消添加
                OnAddCompleted(); // 告知已经完成添加

                this.Cursor = Cursors.Arrow;
            }
        }

        private void panel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // In insertion mode a press starts the rubber band: a red two-pixel Rectangle of zero
            // size at the press point. It is added last so panel_MouseMove and the release find it
            // as the panel's final child.
            if (_objType != ObjType.None)
            {
                Grid panel = sender as Grid;

                operation.srartP = e.GetPosition(panel);
                Rectangle rect = new Rectangle();
                rect.HorizontalAlignment = HorizontalAlignment.Left;
                rect.VerticalAlignment = VerticalAlignment.Top;
                rect.Margin = new Thickness(operation.srartP.X, operation.srartP.Y, 0, 0);
                rect.Width = 0;
                rect.Height = 0;
                rect.Stroke = new SolidColorBrush(Colors.Red);
                rect.StrokeThickness = 2;
                rect.Tag = operation.srartP;
                panel.Children.Add(rect);
                _DragDown = true;
            }
        }
        private void panel_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving Body during insertion completes the element as if the button had been
            // released, with the position clamped to the panel edge. If no drag has started, only
            // the cursor changes.
            if (_objType != ObjType.None)
            {
                panel_MouseLeftButtonUp(sender, new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, MouseButton.Left));

                this.Cursor = Cursors.Arrow;
            }

        }

        private void panel_MouseEnter(object sender, MouseEventArgs e)
        {
            if (_objType != ObjType.None)
            {
                // Crosshair cursor while in insertion mode.
                this.Cursor = Cursors.Cross;
            }
        }

        #endregion

        private FrameworkElement TreatTemplateImageElement(XmlNode node, Grid parent)
        {
            // Builds a preview placeholder for one template entry; disabled entries give null.
            // Boxes get a 10-pixel light grey border, and lists, tables and pictures show a
            // 96-point label. HeaderDescription, FooterDescription, Page and unmatched names such
            // as Remark add nothing and return null.
            if (node.Attributes["Enable"] != null && node.Attributes["Enable"].Value == "1")
            { // 说明存在可用性
                int bor = 10;
                int fontSize = 96;

                Border element = null;
                if (node.Name.Contains("TitleImage"))
                {// 说明是TitleImage
                    element = new Border();
                    TreatElement(element, node);
                    element.BorderThickness = new Thickness(bor);
                    element.BorderBrush = new SolidColorBrush(Colors.LightGray);
                    parent.Children.Add(element);
                }
                else if (node.Name.Contains("HeaderDescription"))
                {// 说明是HeaderDescription
                }
                else if (node.Name.Contains("FooterDescription"))
                {// 说明是FooterDescription
                }
                else if (node.Name.Contains("Description"))
                {// 说明是Description
                    element = new Border();
                    TreatElement(element, node);
                    element.BorderThickness = new Thickness(bor);
                    element.BorderBrush = new SolidColorBrush(Colors.LightGray);
                    parent.Children.Add(element);
                }
                else if (node.Name.Contains("Line"))
                {// 说明是Line
                    element = new Border();
                    element.HorizontalAlignment = HorizontalAlignment.Left;
                    element.VerticalAlignment = VerticalAlignment.Top;
                    if (node.Attributes["Location"] != null && !string.IsNullOrEmpty(node.Attributes["Location"].Value))
                    {
                        string strLocation = node.Attributes["Location"].Value;
                        string[] location = strLocation.Split(',');
                        // A line is drawn as a black bar 10 pixels high. If it would extend below
                        // the section it is moved up to end at the bottom edge, so in a 100-pixel
                        // section y = 95 becomes 90.
                        if (int.Parse(location[1].Trim()) + bor > parent.Height)
                            element.Margin = new Thickness(int.Parse(location[0].Trim()), parent.Height - bor, 0, 0);
                        else
                            element.Margin = new Thickness(int.Parse(location[0].Trim()), int.Parse(location[1].Trim()), 0, 0);
                    }
                    if (node.Attributes["Width"] != null && !string.IsNullOrEmpty(node.Attributes["Width"].Value))
                    {
                        element.Width = int.Parse(node.Attributes["Width"].Value);
                    }
                    else
                    {
                        element.HorizontalAlignment = HorizontalAlignment.Stretch;
                    }
                    if (node.Attributes["Height"] != null && !string.IsNullOrEmpty(node.Attributes["Height"].Value))
                    {
                        // A present Height attribute is replaced by the fixed bar height; without
                        // one, the height is left to the layout.
                        element.Height = bor;
                    }
                    element.BorderThickness = new Thickness(0);
                    element.Background = new SolidColorBrush(Colors.Black);
                    parent.Children.Add(element);
                }
                else if (node.Name.Contains("Param") ||
                    node.Name.Contains("Analysers") ||
                    node.Name.Contains("List") ||
                    node.Name.Contains("Table"))
                {// 说明是Param
                    element = new Border();
                    TreatElement(element, node);
                    element.BorderThickness = new Thickness(bor);
                    element.BorderBrush = new SolidColorBrush(Colors.LightGray);
                    TextBlock textblock = new TextBlock();
                    textblock.HorizontalAlignment = HorizontalAlignment.Center;
                    textblock.VerticalAlignment = VerticalAlignment.Center;
                    textblock.FontSize = fontSize;
                    // Type 0 or a List name shows "List", and Type 1 or a Table name shows
                    // "Table"; anything else leaves the label empty.
                    if (node.Name.Contains("List") ||
                        (node.Attributes["Type"] != null && node.Attributes["Type"].Value == "0"))
                        textblock.Text = "List";
                    else if (node.Name.Contains("Table") ||
                        (node.Attributes["Type"] != null && node.Attributes["Type"].Value == "1"))
                        textblock.Text = "Table";
                    element.Child = textblock;
                    parent.Children.Add(element);
                }
                else if (node.Name.Contains("IRImage"))
                {// 说明是IRImage
                    element = new Border();
                    TreatElement(element, node);
                    element.BorderThickness = new Thickness(bor);
                    element.BorderBrush = new SolidColorBrush(Colors.LightGray);
                    TextBlock textblock = new TextBlock();
                    textblock.HorizontalAlignment = HorizontalAlignment.Center;
                    textblock.VerticalAlignment = VerticalAlignment.Center;
                    textblock.FontSize = fontSize;
                    textblock.Text = "IR";
                    element.Child = textblock;
                    parent.Children.Add(element);
                }
                else if (node.Name.Contains("VLImage"))
                {// 说明是VLImage
                    element = new Border();
                    TreatElement(element, node);
                    element.BorderThickness = new Thickness(bor);
                    element.BorderBrush = new SolidColorBrush(Colors.LightGray);
                    TextBlock textblock = new TextBlock();
                    textblock.HorizontalAlignment = HorizontalAlignment.Center;
                    textblock.VerticalAlignment = VerticalAlignment.Center;
                    textblock.FontSize = fontSize;
                    textblock.Text = "VL";
                    element.Child = textblock;
                    parent.Children.Add(element);
                }
                else if (node.Name.Contains("NormalImage"))
                {// 说明是NormalImage
                    element = new Border();
                    TreatElement(element, node);
                    element.BorderThickness = new Thickness(bor);
                    element.BorderBrush = new SolidColorBrush(Colors.LightGray);
                    TextBlock textblock = new TextBlock();
                    textblock.HorizontalAlignment = HorizontalAlignment.Center;
                    textblock.VerticalAlignment = VerticalAlignment.Center;
                    textblock.FontSize = fontSize;
                    textblock.Text = "Image";
                    element.Child = textblock;
                    parent.Children.Add(element);
                }
                else if (node.Name.Contains("Page"))
                {// 说明是Page
                }
                return element;
            }
            return null;
        }

        private FrameworkElement TreatImage(XmlNode node)
        {
            if (node.Attributes["Enable"] != null && node.Attributes["Enable"].Value == "1")
            { // 说明存在可用性
                // Exact names set the placeholder text resource key and the ImageType: -1 for
                // TitleImage, 0 for NormalImage, 1 for IRImage and 2 for VLImage. Other names keep
                // the control's defaults.
                ReportImage image = new ReportImage();
                TreatElement(image, node);
                switch (node.Name)
                {
                    case "TitleImage":
                        image.SetText("PrivoRo_ReportControl_ImageTitle_Text");
                        image.ImageType = -1;
                        break;
                    case "NormalImage":
                        image.SetText("PrivoRo_ReportControl_Image_Text");
                        image.ImageType = 0;
                        break;
                    case "IRImage":
                        image.SetText("PrivoRo_ReportControl_IRImage_Text");
                        image.ImageType = 1;
                        break;
                    case "VLImage":
                        image.SetText("PrivoRo_ReportControl_VLImage_Text");
                        image.ImageType = 2;
                        break;
                    default:
                        break;
                }

                return image;
            }
            return null;
        }

        private FrameworkElement TreatTextBox(XmlNode node)
        {
            // FontSize and FontStyle attributes are integers read into FontSize and FontBold; a
            // nonzero FontBold makes the report text bold.
            if (node.Attributes["Enable"] != null && node.Attributes["Enable"].Value == "1")
            { // 说明存在可用性
                XmlAttribute att = null;
                ReportTextBox textbox = new ReportTextBox();
                TreatElement(textbox, node);
                att = node.Attributes["FontSize"];
                if (att != null)
                {
                    textbox.FontSize = int.Parse(att.Value);
                }
                att = node.Attributes["FontStyle"];
                if (att != null)
                {
                    textbox.FontBold = int.Parse(att.Value);
                }

                // TextType -1 marks header and footer text, 0 body descriptions and 1 remarks. A
                // Description with a non-empty Content attribute, as written by
                // WriteReportTemplate, gets that text back; otherwise it shows the default prompt.
                switch (node.Name)
                {
                    case "HeaderDescription":
                        textbox.SetResourceReference(ReportTextBox.DefaultTextProperty, "PrivoRo_ReportControl_Header_DefaultText");
                        textbox.Text = "";
                        textbox.TextType = -1;
                        break;
                    case "Description":
                        att = node.Attributes["Content"];
                        if (att != null && !string.IsNullOrEmpty(att.Value))
                            textbox.Text = att.Value;
                        else
                        {
                            textbox.SetResourceReference(ReportTextBox.DefaultTextProperty, "PrivoRo_ReportControl_ReportTextBox_DefaultText");
                            textbox.Text = "";
                        } 
                        textbox.TextType = 0;
                        break;
                    case "Remark":
                        textbox.SetResourceReference(ReportTextBox.DefaultTextProperty, "PrivoRo_ReportControl_ReportTextBox_DefaultText");
                        textbox.Text = "";
                        textbox.TextType = 1;
                        break;
                    case "FooterDescription":
                        textbox.SetResourceReference(ReportTextBox.DefaultTextProperty, "PrivoRo_ReportControl_Footer_DefaultText");
                        textbox.Text = "";
                        textbox.TextType = -1;
                        break;
                    default:
                        break;
                }

                return textbox;
            }
            return null;
        }
        private FrameworkElement TreatPage(XmlNode node)
        {
            if (node.Attributes["Enable"] != null && node.Attributes["Enable"].Value == "1")
            {
                // The page label is a ReportImage switched to page-number mode by SetPage; its
                // text is filled in later.
                ReportImage image = new ReportImage();
                TreatElement(image, node);
                image.SetPage();
                return image;
            }
            return null;
        }
        private FrameworkElement TreatParam(XmlNode node)
        {
            if (node.Attributes["Enable"] != null && node.Attributes["Enable"].Value == "1")
            {
                // Decides by name first, then by the Type attribute that WriteReportTemplate
                // writes for Param and Analysers. List in the name or Type 0 makes a ReportList,
                // Table in the name or Type 1 makes a ReportTable, and the list test wins when
                // both match. A Param or Analysers entry with neither Type is not built.
                if (node.Name.Contains("List") ||
                    (node.Attributes["Type"] != null && node.Attributes["Type"].Value == "0"))
                {
                    ReportList list = new ReportList();
                    TreatElement(list, node);
                    if (node.Name.Contains("Param"))
                    {// 如果是检测参数
                        list.TableType = ReportList.ReportTableType.Param;
                    }
                    else if (node.Name.Contains("Analysers"))
                    {// 如果是分析仪器
                        list.TableType = ReportList.ReportTableType.Analysers;
                    }
                    else if (node.Name.Contains("List"))
                    {// 如果是列表
                        list.TableType = ReportList.ReportTableType.None;
                        // A plain List restores its saved group only when a Title attribute
                        // exists. Each child must have a key attribute, and its inner text is the
                        // value.
                        XmlAttribute att = node.Attributes["Title"];
                        if (att != null)
                        {
                            string title = att.Value;
                            List<KeyValuePair<string, string>> data = new List<KeyValuePair<string, string>>();
                            for (int i = 0; i < node.ChildNodes.Count; i++)
                            {
                                XmlNode childNode = node.ChildNodes[i];
                                data.Add(new KeyValuePair<string, string>(childNode.Attributes["key"].Value, childNode.InnerText));
                            }
                            list.LoadData(title, data);
                        }
                    }

                    return list;
                }
                if (node.Name.Contains("Table") ||
                    (node.Attributes["Type"] != null && node.Attributes["Type"].Value == "1"))
                {
                    ReportTable table = new ReportTable();
                    TreatElement(table, node);
                    if (node.Name.Contains("Param"))
                    {// 如果是检测参数
                        table.TableType = ReportTable.ReportTableType.Param;
                    }
                    else if (node.Name.Contains("Analysers"))
                    {// 如果是分析仪器
                        table.TableType = ReportTable.ReportTableType.Analysers;
                    }
                    else if (node.Name.Contains("Table"))
                    {// 如果是列表
                        table.TableType = ReportTable.ReportTableType.None;
                        // A plain Table restores its pairs from its child Item nodes in order, and
                        // LoadData receives them as one flat list.
                        if (node.ChildNodes.Count > 0)
                        {
                            List<KeyValuePair<string, string>> data = new List<KeyValuePair<string, string>>();
                            for (int i = 0; i < node.ChildNodes.Count; i++)
                            {
                                XmlNode childNode = node.ChildNodes[i];
                                data.Add(new KeyValuePair<string, string>(childNode.Attributes["key"].Value, childNode.InnerText));
                            }
                            table.LoadData(data);
                        }
                    }
                    return table;
                }
            }
            return null;
        }
        private FrameworkElement TreatLine(XmlNode node)
        {
            if (node.Attributes["Enable"] != null && node.Attributes["Enable"].Value == "1")
            { // 说明存在可用性
                // Lines need only the common placement from TreatElement.
                ReportLine line = new ReportLine();
                TreatElement(line, node);
                return line;
            }
            return null;
        }

        private void TreatElement(FrameworkElement element, XmlNode node)
        {
            // Common placement for template elements. The node name becomes the element name and
            // Location "x,y" sets the top-left margin. A missing Width stretches the element
            // across its section, and a missing Height leaves the height to the layout.
            element.Name = node.Name;
            element.HorizontalAlignment = HorizontalAlignment.Left;
            element.VerticalAlignment = VerticalAlignment.Top;
            if (node.Attributes["Location"] != null && !string.IsNullOrEmpty(node.Attributes["Location"].Value))
            {
                string strLocation = node.Attributes["Location"].Value;
                string[] location = strLocation.Split(',');
                element.Margin = new Thickness(int.Parse(location[0].Trim()), int.Parse(location[1].Trim()), 0, 0);
            }
            if (node.Attributes["Width"] != null && !string.IsNullOrEmpty(node.Attributes["Width"].Value))
            {
                element.Width = int.Parse(node.Attributes["Width"].Value);
            }
            else
            {
                element.HorizontalAlignment = HorizontalAlignment.Stretch;
            }
            if (node.Attributes["Height"] != null && !string.IsNullOrEmpty(node.Attributes["Height"].Value))
            {
                element.Height = int.Parse(node.Attributes["Height"].Value);
            }
        }

        private bool JudgeReportValid()
        {
            // A template file is accepted when its root name matches the embedded template's and
            // its root children have the same count and names in the same order. Attributes and
            // deeper nodes are not compared. Load errors propagate to LoadReport, which returns
            // false.
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(this.TemplatePath);
            XmlElement rootElement = doc.DocumentElement;
            XmlDocument defaultDoc = new XmlDocument();
            TextReader textReader = new StringReader(Properties.Resources.ReportTemplate);
            defaultDoc.Load(textReader);
            textReader.Close();
            XmlElement defaultRootElement = defaultDoc.DocumentElement;

            if (rootElement.Name != defaultRootElement.Name)
                return false;
            if (rootElement.ChildNodes.Count != defaultRootElement.ChildNodes.Count)
                return false;
            for (int i = 0; i < rootElement.ChildNodes.Count; i++)
            {
                if (rootElement.ChildNodes[i].Name != defaultRootElement.ChildNodes[i].Name)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 将当前的报告内容写到报告模板的文件中
        /// </summary>
        /// <param name="file">文件路径</param>
        public void WriteReportTemplate(string file)
        {
            // Writes the current page in the format ReadReportTemplate reads, replacing any
            // existing file. Sizes and positions are rounded to whole pixels.
            if (File.Exists(file))
            {
                File.Delete(file);
            }
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Template");
            root.SetAttribute("Width", this.Width.ToString("F0"));
            root.SetAttribute("Height", this.Height.ToString("F0"));
            Grid panel = Layout.Children[0] as Grid;
            Thickness margin = panel.Margin;
            // Margin is written with a space after each comma; the reader trims each part, so the
            // value reads back unchanged.
            root.SetAttribute("Margin", margin.Left.ToString("F0") + ", " + margin.Top.ToString("F0") + ", " + margin.Right.ToString("F0") + ", " + margin.Bottom.ToString("F0"));
            doc.AppendChild(root);

            // Each section is written with Enable taken from its visibility, plus its height.
            for (int i = 0; i < panel.Children.Count; i++)
            {
                Grid child = panel.Children[i] as Grid;
                XmlNode childNode = doc.CreateNode(XmlNodeType.Element, child.Name, null);
                XmlAttribute childAtt = doc.CreateAttribute("Enable");
                if (child.Visibility == Visibility.Visible)
                {
                    childAtt.Value = "1";
                }
                else
                {
                    childAtt.Value = "0";
                }
                childNode.Attributes.Append(childAtt);
                childAtt = doc.CreateAttribute("Height");
                childAtt.Value = child.Height.ToString("F0");
                childNode.Attributes.Append(childAtt);
                root.AppendChild(childNode);

                for (int j = 0; j < child.Children.Count; j++)
                {
                    // Arrows and unnamed children are not saved. Numbered names of drawn elements
                    // are reduced to their kind so that the reader's name tests recognise them.
                    FrameworkElement element = child.Children[j] as FrameworkElement;
                    if (element is ReportArrow)//如果是箭头则不进行保存
                    { 
                        continue;
                    }
                    string name = element.Name;
                    if (name == null || name.Length == 0)
                    {
                        continue;
                    }
                    if (name.Contains("Table"))
                    {
                        name = "Table";
                    }
                    else if(name.Contains("List"))
                    {
                        name = "List";
                    }
                    else if(name.Contains("NormalImage"))
                    {
                        name = "NormalImage";
                    }
                    // Header and footer text keep their own names; only body text boxes
                    // ("Description" and the numbered ones added later) are saved as Description.
                    else if (name.StartsWith("Description"))
                    {
                        name = "Description";
                    }
                    XmlNode elementNode = doc.CreateNode(XmlNodeType.Element, name, null);
                    XmlAttribute att = doc.CreateAttribute("Enable");
                    if (element.Visibility == Visibility.Visible)
                    {
                        att.Value = "1";
                    }
                    else
                    {
                        att.Value = "0";
                    }
                    elementNode.Attributes.Append(att);
                    att = doc.CreateAttribute("Location");
                    // Location comes from the element's margin, and width and height from its
                    // measured size, so a stretched element is saved with the width it has now.
                    att.Value = element.Margin.Left.ToString("F0") + "," + element.Margin.Top.ToString("F0");
                    elementNode.Attributes.Append(att);
                    att = doc.CreateAttribute("Width");
                    att.Value = element.ActualWidth.ToString("F0");
                    elementNode.Attributes.Append(att);
                    att = doc.CreateAttribute("Height");
                    att.Value = element.ActualHeight.ToString("F0");
                    elementNode.Attributes.Append(att);
                    // Header and footer text and the page label save FontSize and FontStyle; the
                    // title image saves its placement only.
                    if (child.Name == "Header" || child.Name == "Footer")
                    {// 如果是报告头或者报告尾，则有些内容没用
                        if (name == "TitleImage")
                        {
                        }
                        else if (name == "HeaderDescription" || name == "FooterDescription")
                        {
                            ReportTextBox text = element as ReportTextBox;
                            att = doc.CreateAttribute("FontSize");
                            att.Value = text.FontSize.ToString();
                            elementNode.Attributes.Append(att);
                            att = doc.CreateAttribute("FontStyle");
                            att.Value = text.FontBold.ToString();
                            elementNode.Attributes.Append(att);
                        }
                        else if (name == "Page")
                        {
                            ReportImage img = element as ReportImage;
                            att = doc.CreateAttribute("FontSize");
                            att.Value = img.FontSize.ToString();
                            elementNode.Attributes.Append(att);
                            att = doc.CreateAttribute("FontStyle");
                            att.Value = img.FontBold.ToString();
                            elementNode.Attributes.Append(att);
                        }
                    }
                    else if (child.Name == "Body")
                    {// 如果是报告体，则先判断是不是做了内容添加的，如果是，则保存内容标识
                        if (name == "IRImage" || name == "VLImage" || name == "NormalImage")
                        {

                        }
                        else if (name == "Param" || name == "Analysers")
                        {
                            // Param and Analysers record whether they are a list (Type 0) or a
                            // table (Type 1) so that TreatParam can rebuild the same kind.
                            att = doc.CreateAttribute("Type");
                            if (element is ReportList)
                            {
                                att.Value = "0";
                            }
                            else if (element is ReportTable)
                            {
                                att.Value = "1";
                            }
                            elementNode.Attributes.Append(att);
                        }
                        else if (name == "List")
                        {
                            ReportList list = element as ReportList;
                            // Only the first group of a list is saved: its key becomes the Title
                            // attribute, its rows become Item children, and then the loop breaks.
                            Dictionary<string, List<KeyValuePair<string, string>>> data = list.GetData();
                            if (data != null)
                            {
                                foreach (string key in data.Keys)
                                {
                                    att = doc.CreateAttribute("Title");
                                    att.Value = key;
                                    elementNode.Attributes.Append(att);
                                    for (int ii = 0; ii < data[key].Count; ii++)
                                    {
                                        XmlNode itemNode = doc.CreateNode(XmlNodeType.Element, "Item", null);
                                        att = doc.CreateAttribute("key");
                                        att.Value = data[key][ii].Key;
                                        itemNode.Attributes.Append(att);
                                        itemNode.InnerText = data[key][ii].Value;
                                        elementNode.AppendChild(itemNode);
                                    }
                                    break;
                                }
                            }
                        }
                        else if (name == "Table")
                        {
                            // A table saves all of its pairs as Item children, in order.
                            ReportTable table = element as ReportTable;
                            List<KeyValuePair<string, string>> data = table.GetData();
                            if (data != null)
                            {
                                for (int ii = 0; ii < data.Count; ii++)
                                {
                                    XmlNode itemNode = doc.CreateNode(XmlNodeType.Element, "Item", null);
                                    att = doc.CreateAttribute("key");
                                    att.Value = data[ii].Key;
                                    itemNode.Attributes.Append(att);
                                    itemNode.InnerText = data[ii].Value;
                                    elementNode.AppendChild(itemNode);
                                }
                            }
                        }
                        else if (name == "Description")
                        {
                            // Body text saves its font size, bold flag and text as Content, which
                            // TreatTextBox restores.
                            ReportTextBox text = element as ReportTextBox;
                            att = doc.CreateAttribute("FontSize");
                            att.Value = text.FontSize.ToString();
                            elementNode.Attributes.Append(att);
                            att = doc.CreateAttribute("FontStyle");
                            att.Value = text.FontBold.ToString();
                            elementNode.Attributes.Append(att);
                            att = doc.CreateAttribute("Content");
                            att.Value = text.Text.ToString();
                            elementNode.Attributes.Append(att);
                        }
                        else if (name == "Remark")
                        {

                        }
                    }
                    childNode.AppendChild(elementNode);
                }
            }
            doc.Save(file);
        }

        #endregion

        #endregion

        /// <summary>
        /// 获取当前菜单
        /// </summary>
        /// <returns>菜单内容，没有则为null</returns>
        public ReportMenu getCurrReportItemMenu()
        {
            // Returns the selected element's own menu, or null when nothing is selected.
            if (_SelectedControl != null)
            {
                return _SelectedControl.getMenu();
            }
            return null;
        }

        #region 插入箭头过程中鼠标拖放处理

        /// <summary>
        /// _DragAnalyser is true while a click-selected element is being dragged. _InitialPos is
        /// the pointer position in Layout at the last move step.
        /// </summary>
        private bool _DragAnalyser = false;

        private Point _InitialPos;

        private void Layout_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Outside insertion mode, a press selects the topmost editable element under the
            // pointer, searching the list from the newest entry, and starts dragging it. Pressing
            // empty space clears the selection. The change event fires only when the selected
            // element actually changed.
            if (_objType == ObjType.None)
            {
                FrameworkElement hitElement = null;
                int i;
                for (i = EditableControlList.Count - 1; i >= 0; --i)
                {
                    if (EditableControlList[i].IsMouseOver)
                    {
                        hitElement = EditableControlList[i];
                        break;
                    }
                }

                bool changed = false;
                if(_SelectedControl != hitElement)
                {
                    changed = true;
                }

                if (_SelectedControl != null)
                {
                    _SelectedControl.Selected = false;
                }

                if (hitElement != null)
                {
                    // The cast requires every registered element to derive from baseControl.
                    _SelectedControl = (baseControl)hitElement;
                    _SelectedControl.Selected = true;
                    _SelectedControlParent = hitElement.Parent as Grid;
                    _InitialPos = e.GetPosition(Layout);
                    _DragAnalyser = true;
                }
                else
                {
                    // The old element was already deselected above; this clears the references and
                    // the drag flag.
                    Selected = false;
                }

                if (changed && OnSelectedItemChanged != null)
                {
                    OnSelectedItemChanged(this, null);  // 通知选择的条目改变了
                }
            }
        }

        private void Layout_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_objType == ObjType.None && _DragAnalyser == true)
            {
                _DragAnalyser = false;
            }
        }

        private void Layout_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves the element by the distance since the last event and then makes the current
            // point the new reference, so movement accumulates. Pointer steps from (100, 100) to
            // (103, 98) to (110, 98) move it by (3, −2) and then (7, 0).
            if (_objType == ObjType.None && _DragAnalyser == true && _SelectedControl != null)
            {
                Point p = e.GetPosition(Layout);
                double lengthX = p.X - _InitialPos.X;
                double lengthY = p.Y - _InitialPos.Y;
                if (lengthX != 0 || lengthY != 0)
                {
                    _SelectedControl.MovePosition(_SelectedControlParent, lengthX, lengthY);
                    _InitialPos = p;
                }
            }
        }

        //end the drag process
        private void Layout_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving Layout ends a drag. The up handler does not read its event arguments, so
            // null is passed.
            Layout_MouseLeftButtonUp(sender, null);
        }

        #endregion
    }
}
