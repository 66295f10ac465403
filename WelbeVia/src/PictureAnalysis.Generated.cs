#pragma warning disable 1591

namespace WelbeVia {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using System.Windows.Shapes;
    using PelmeVik.PicTransitionLib;
    using PelmeVik.MeasureControlLib;
    using Microsoft.Expression.Shapes;
    
    
    /// <summary>
    /// PictureAnalysis
    /// </summary>
    public partial class PictureAnalysis : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {
        
        #line 671 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Media.Animation.BeginStoryboard AutoMouseEnter_BeginStoryboard;
        #line default
        #line hidden
        
        #line 679 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Media.Animation.BeginStoryboard SubTransitionShowEnter_BeginStoryboard;
        #line default
        #line hidden
        
        #line 685 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Media.Animation.BeginStoryboard SoundEnter_BeginStoryboard;
        #line default
        #line hidden
        
        #line 734 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Media.Animation.BeginStoryboard RemarkEnter_BeginStoryboard;
        #line default
        #line hidden
        
        #line 766 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Media.Animation.BeginStoryboard PositionEnter_BeginStoryboard;
        #line default
        #line hidden
        
        #line 940 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid ShowPanel;
        #line default
        #line hidden
        
        #line 946 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.ComboBox TempShowComb;
        #line default
        #line hidden
        
        #line 956 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock TempShow;
        #line default
        #line hidden
        
        #line 959 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal HoriPalette horiPalette1;
        #line default
        #line hidden
        
        #line 967 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Border AutoMapping;
        #line default
        #line hidden
        
        #line 973 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock AutoTxt;
        #line default
        #line hidden
        
        #line 975 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal VerticalPalette verticalPalette1;
        #line default
        #line hidden
        
        #line 1106 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid PicShow;
        #line default
        #line hidden
        
        #line 1107 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid PicShowContainer;
        #line default
        #line hidden
        
        #line 1128 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal PelmeVik.PicTransitionLib.PicTransitionControl MainTransitionShow;
        #line default
        #line hidden
        
        #line 1185 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal PelmeVik.MeasureControlLib.MeasureControl measureControl1;
        #line default
        #line hidden
        
        #line 1193 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal PelmeVik.MeasureControlLib.RemarkControl remarkControl1;
        #line default
        #line hidden
        
        #line 1194 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Border magnifier;
        #line default
        #line hidden
        
        #line 1200 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock magnifier_Txt;
        #line default
        #line hidden
        
        #line 1201 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Border magnifierContainer;
        #line default
        #line hidden
        
        #line 1211 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid fusionPanel;
        #line default
        #line hidden
        
        #line 1212 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal FusionPanel fusionControl1;
        #line default
        #line hidden
        
        #line 1222 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid Show3DPanel;
        #line default
        #line hidden
        
        #line 1223 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal PelmeVik.Pic3DShowControlLib.Pic3DShowControl pic3DShowControl1;
        #line default
        #line hidden
        
        #line 1234 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock pic3DShow_x;
        #line default
        #line hidden
        
        #line 1238 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock pic3DShow_y;
        #line default
        #line hidden
        
        #line 1242 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock pic3DShow_temp;
        #line default
        #line hidden
        
        #line 1285 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid Palettes;
        #line default
        #line hidden
        
        #line 1288 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal Microsoft.Expression.Shapes.Arc arc;
        #line default
        #line hidden
        
        #line 1291 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Shapes.Rectangle rectangle0;
        #line default
        #line hidden
        
        #line 1294 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Shapes.Rectangle rectangle1;
        #line default
        #line hidden
        
        #line 1297 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Shapes.Rectangle rectangle2;
        #line default
        #line hidden
        
        #line 1300 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Shapes.Rectangle rectangle3;
        #line default
        #line hidden
        
        #line 1303 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Shapes.Rectangle rectangle4;
        #line default
        #line hidden
        
        #line 1306 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Shapes.Rectangle rectangle5;
        #line default
        #line hidden
        
        #line 1309 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Shapes.Rectangle rectangle6;
        #line default
        #line hidden
        
        #line 1312 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Shapes.Rectangle rectangle7;
        #line default
        #line hidden
        
        #line 1315 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Shapes.Rectangle rectangle8;
        #line default
        #line hidden
        
        #line 1321 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid tempSeriesPanel;
        #line default
        #line hidden
        
        #line 1322 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal TempSeriesControl tempSeriesControl;
        #line default
        #line hidden
        
        #line 1329 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.WrapPanel Menu;
        #line default
        #line hidden
        
        #line 1333 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid Menu_Open;
        #line default
        #line hidden
        
        #line 1342 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid Menu_Spot;
        #line default
        #line hidden
        
        #line 1351 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid Menu_Line;
        #line default
        #line hidden
        
        #line 1360 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid Menu_Delta;
        #line default
        #line hidden
        
        #line 1369 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid Menu_Rect;
        #line default
        #line hidden
        
        #line 1378 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid Menu_Round;
        #line default
        #line hidden
        
        #line 1387 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid Menu_Polygon;
        #line default
        #line hidden
        
        #line 1396 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid Menu_save;
        #line default
        #line hidden
        
        #line 1404 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid Menu_3D;
        #line default
        #line hidden
        
        #line 1411 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Canvas TextBlock5;
        #line default
        #line hidden
        
        #line 1412 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid Menu_fusion;
        #line default
        #line hidden
        
        #line 1419 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid Menu_report;
        #line default
        #line hidden
        
        #line 1426 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid Menu_Palette;
        #line default
        #line hidden
        
        #line 1433 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid Menu_isotherm;
        #line default
        #line hidden
        
        #line 1441 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.WrapPanel Analyser_Menu;
        #line default
        #line hidden
        
        #line 1445 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid Menu_analyser_histogram;
        #line default
        #line hidden
        
        #line 1451 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid Menu_analyser_tempLine;
        #line default
        #line hidden
        
        #line 1458 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid Menu_erase;
        #line default
        #line hidden
        
        #line 1466 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid Menu_eraseAll;
        #line default
        #line hidden
        
        #line 1473 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid Menu_analyser_save;
        #line default
        #line hidden
        
        #line 1489 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Shapes.Path LeftSpliter;
        #line default
        #line hidden
        
        #line 1550 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.StackPanel IfoPanel;
        #line default
        #line hidden
        
        #line 1557 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock PicPath;
        #line default
        #line hidden
        
        #line 1583 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal PelmeVik.PicTransitionLib.PicTransitionControl SubTransitionShow;
        #line default
        #line hidden
        
        #line 1592 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.StackPanel Remarks;
        #line default
        #line hidden
        
        #line 1620 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid Sound;
        #line default
        #line hidden
        
        #line 1621 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Shapes.Path path;
        #line default
        #line hidden
        
        #line 1622 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Shapes.Path path1;
        #line default
        #line hidden
        
        #line 1623 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Shapes.Path path2;
        #line default
        #line hidden
        
        #line 1624 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Shapes.Path path3;
        #line default
        #line hidden
        
        #line 1625 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid Remark;
        #line default
        #line hidden
        
        #line 1626 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Shapes.Path path4;
        #line default
        #line hidden
        
        #line 1627 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Shapes.Path path5;
        #line default
        #line hidden
        
        #line 1637 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid Position;
        #line default
        #line hidden
        
        #line 1638 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Shapes.Path path6;
        #line default
        #line hidden
        
        #line 1639 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Shapes.Path path7;
        #line default
        #line hidden
        
        #line 1677 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.ScrollViewer scrollViewer;
        #line default
        #line hidden
        
        #line 1679 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.StackPanel imageParams;
        #line default
        #line hidden
        
        #line 1686 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock imageParam;
        #line default
        #line hidden
        
        #line 1730 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock CreateDevice;
        #line default
        #line hidden
        
        #line 1734 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock CreateDeviceTxt;
        #line default
        #line hidden
        
        #line 1836 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid ImportantContent;
        #line default
        #line hidden
        
        #line 1840 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock ImportantLevel;
        #line default
        #line hidden
        
        #line 1844 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.StackPanel ImportantLevelContainer;
        #line default
        #line hidden
        
        #line 1847 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal Microsoft.Expression.Shapes.RegularPolygon pentacle1;
        #line default
        #line hidden
        
        #line 1848 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal Microsoft.Expression.Shapes.RegularPolygon pentacle2;
        #line default
        #line hidden
        
        #line 1849 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal Microsoft.Expression.Shapes.RegularPolygon pentacle3;
        #line default
        #line hidden
        
        #line 1850 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal Microsoft.Expression.Shapes.RegularPolygon pentacle4;
        #line default
        #line hidden
        
        #line 1851 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal Microsoft.Expression.Shapes.RegularPolygon pentacle5;
        #line default
        #line hidden
        
        #line 1860 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock FileSize;
        #line default
        #line hidden
        
        #line 1864 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock FileSizeTxt;
        #line default
        #line hidden
        
        #line 1867 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock CreateTime;
        #line default
        #line hidden
        
        #line 1871 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock CreateTimeTxt;
        #line default
        #line hidden
        
        #line 1873 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock ModifyTime;
        #line default
        #line hidden
        
        #line 1877 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock ModifyTimeTxt;
        #line default
        #line hidden
        
        #line 1879 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock irDeviceSize;
        #line default
        #line hidden
        
        #line 1883 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock irDeviceSizeTxt;
        #line default
        #line hidden
        
        #line 1887 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid vlDeviceSizeContent;
        #line default
        #line hidden
        
        #line 1888 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock vlDeviceSize;
        #line default
        #line hidden
        
        #line 1892 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock vlDeviceSizeTxt;
        #line default
        #line hidden
        
        #line 1896 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid GPSContent;
        #line default
        #line hidden
        
        #line 1897 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock GPSIfo;
        #line default
        #line hidden
        
        #line 1900 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock GPSIfoTxt;
        #line default
        #line hidden
        
        #line 1904 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.StackPanel AnalysersParams;
        #line default
        #line hidden
        
        #line 1913 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock AnalyserParam;
        #line default
        #line hidden
        
        #line 1917 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock AnalyserParamUnit;
        #line default
        #line hidden
        
        #line 1919 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock PicMaxTemp;
        #line default
        #line hidden
        
        #line 1923 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock PicMaxTempTxt;
        #line default
        #line hidden
        
        #line 1926 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock PicMinTemp;
        #line default
        #line hidden
        
        #line 1930 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock PicMinTempTxt;
        #line default
        #line hidden
        
        #line 1933 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.DataGrid AnalysersDataGrid;
        #line default
        #line hidden
        
        #line 1941 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.StackPanel irParams;
        #line default
        #line hidden
        
        #line 1948 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock irParam;
        #line default
        #line hidden
        
        #line 1956 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock EnvironmentT;
        #line default
        #line hidden
        
        #line 1960 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock EnvironmentTTxt;
        #line default
        #line hidden
        
        #line 1962 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock Humidity;
        #line default
        #line hidden
        
        #line 1966 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock HumidityTxt;
        #line default
        #line hidden
        
        #line 1974 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock Emiss;
        #line default
        #line hidden
        
        #line 1978 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock EmissTxt;
        #line default
        #line hidden
        
        #line 1986 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock Distance;
        #line default
        #line hidden
        
        #line 1990 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock DistanceTxt;
        #line default
        #line hidden
        
        #line 1998 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.StackPanel FusionParams;
        #line default
        #line hidden
        
        #line 2031 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock FusionParam;
        #line default
        #line hidden
        
        #line 2035 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock FusionIROffsetX;
        #line default
        #line hidden
        
        #line 2039 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock FusionIROffsetXTxt;
        #line default
        #line hidden
        
        #line 2042 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock FusionIROffsetY;
        #line default
        #line hidden
        
        #line 2046 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock FusionIROffsetYTxt;
        #line default
        #line hidden
        
        #line 2049 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock FusionIRZoomX;
        #line default
        #line hidden
        
        #line 2053 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock FusionIRZoomXTxt;
        #line default
        #line hidden
        
        #line 2056 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock FusionIRZoomY;
        #line default
        #line hidden
        
        #line 2060 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock FusionIRZoomYTxt;
        #line default
        #line hidden
        
        #line 2063 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock FusionVLOffsetX;
        #line default
        #line hidden
        
        #line 2067 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock FusionVLOffsetXTxt;
        #line default
        #line hidden
        
        #line 2070 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock FusionVLOffsetY;
        #line default
        #line hidden
        
        #line 2074 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock FusionVLOffsetYTxt;
        #line default
        #line hidden
        
        #line 2077 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock FusionVLZoomX;
        #line default
        #line hidden
        
        #line 2081 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock FusionVLZoomXTxt;
        #line default
        #line hidden
        
        #line 2084 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock FusionVLZoomY;
        #line default
        #line hidden
        
        #line 2088 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock FusionVLZoomYTxt;
        #line default
        #line hidden
        
        #line 2122 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid ImageInfoEditPanel;
        #line default
        #line hidden
        
        #line 2163 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Canvas Exit;
        #line default
        #line hidden
        
        #line 2185 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Border ImageEmissEditPanel;
        #line default
        #line hidden
        
        #line 2190 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBox EmissType;
        #line default
        #line hidden
        
        #line 2197 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.RadioButton EmissType_Selection1;
        #line default
        #line hidden
        
        #line 2210 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.RadioButton EmissType_Selection2;
        #line default
        #line hidden
        
        #line 2219 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBox EmissObj;
        #line default
        #line hidden
        
        #line 2226 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.ComboBox EmissValue;
        #line default
        #line hidden
        
        #line 2231 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.CheckBox ApplyEmissToAllAnalysers;
        #line default
        #line hidden
        
        #line 2234 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid ImageDistanceEditPanel;
        #line default
        #line hidden
        
        #line 2238 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBox DistanceObj;
        #line default
        #line hidden
        
        #line 2246 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBox DistanceValue;
        #line default
        #line hidden
        
        #line 2253 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.CheckBox ApplyDistanceToAllAnalysers;
        #line default
        #line hidden
        
        #line 2269 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Border MsgYes;
        #line default
        #line hidden
        
        #line 2278 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Border MsgNo;
        #line default
        #line hidden
        
        #line 2290 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid IsothermEditPanel;
        #line default
        #line hidden
        
        #line 2340 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Canvas isothermExit;
        #line default
        #line hidden
        
        #line 2355 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.StackPanel isothermType;
        #line default
        #line hidden
        
        #line 2426 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock isothermMaxTTxt;
        #line default
        #line hidden
        
        #line 2434 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBox isothermMaxT_Tb;
        #line default
        #line hidden
        
        #line 2441 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock isothermUnit1;
        #line default
        #line hidden
        
        #line 2452 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock isothermMinTTxt;
        #line default
        #line hidden
        
        #line 2460 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBox isothermMinT_Tb;
        #line default
        #line hidden
        
        #line 2467 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBlock isothermUnit2;
        #line default
        #line hidden
        
        #line 2475 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Border isothermColor;
        #line default
        #line hidden
        
        #line 2483 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Border isothermOtherColor;
        #line default
        #line hidden
        
        #line 2490 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid Palette;
        #line default
        #line hidden
        
        #line 2874 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Border isothermYes;
        #line default
        #line hidden
        
        #line 2883 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Border isothermNo;
        #line default
        #line hidden
        
        #line 2893 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Grid AnalyserInfoEditPanel;
        #line default
        #line hidden
        
        #line 2894 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Canvas AnalyserInfoEditPanel_Exit;
        #line default
        #line hidden
        
        #line 2907 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBox AnalyserNameEdit;
        #line default
        #line hidden
        
        #line 2914 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.ComboBox AnalyserRemarkShowValue;
        #line default
        #line hidden
        
        #line 2932 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.RadioButton AnalyserEmissType_Selection1;
        #line default
        #line hidden
        
        #line 2945 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.RadioButton AnalyserEmissType_Selection2;
        #line default
        #line hidden
        
        #line 2954 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.ComboBox AnalyserEmissValue;
        #line default
        #line hidden
        
        #line 2962 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBox AnalyserDistanceEdit;
        #line default
        #line hidden
        
        #line 2970 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.ComboBox AnalyserHumidityEdit;
        #line default
        #line hidden
        
        #line 2978 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBox AnalyserReflectTEdit;
        #line default
        #line hidden
        
        #line 2986 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.ComboBox AnalyserAlarmEdit;
        #line default
        #line hidden
        
        #line 2999 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBox AnalyserHighAlarmTEdit;
        #line default
        #line hidden
        
        #line 3010 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.TextBox AnalyserLowAlarmTEdit;
        #line default
        #line hidden
        
        #line 3025 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Border AnalyserEditMsgYes;
        #line default
        #line hidden
        
        #line 3035 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
        internal System.Windows.Controls.Border AnalyserEditMsgNo;
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Section/Analysis/PictureAnalysis.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            
            #line 5 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((WelbeVia.PictureAnalysis)(target)).SizeChanged += new System.Windows.SizeChangedEventHandler(this.UserControl_SizeChanged);
            
            #line default
            #line hidden
            
            #line 5 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((WelbeVia.PictureAnalysis)(target)).Unloaded += new System.Windows.RoutedEventHandler(this.UserControl_Unloaded);
            
            #line default
            #line hidden
            return;
            case 3:
            this.AutoMouseEnter_BeginStoryboard = ((System.Windows.Media.Animation.BeginStoryboard)(target));
            return;
            case 4:
            this.SubTransitionShowEnter_BeginStoryboard = ((System.Windows.Media.Animation.BeginStoryboard)(target));
            return;
            case 5:
            this.SoundEnter_BeginStoryboard = ((System.Windows.Media.Animation.BeginStoryboard)(target));
            return;
            case 6:
            this.RemarkEnter_BeginStoryboard = ((System.Windows.Media.Animation.BeginStoryboard)(target));
            return;
            case 7:
            this.PositionEnter_BeginStoryboard = ((System.Windows.Media.Animation.BeginStoryboard)(target));
            return;
            case 8:
            this.ShowPanel = ((System.Windows.Controls.Grid)(target));
            return;
            case 9:
            this.TempShowComb = ((System.Windows.Controls.ComboBox)(target));
            
            #line 954 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.TempShowComb.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.Comb_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 10:
            this.TempShow = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 11:
            this.horiPalette1 = ((HoriPalette)(target));
            return;
            case 12:
            this.AutoMapping = ((System.Windows.Controls.Border)(target));
            
            #line 969 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.AutoMapping.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.AutoMapping_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 13:
            this.AutoTxt = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 14:
            this.verticalPalette1 = ((VerticalPalette)(target));
            return;
            case 15:
            this.PicShow = ((System.Windows.Controls.Grid)(target));
            return;
            case 16:
            this.PicShowContainer = ((System.Windows.Controls.Grid)(target));
            return;
            case 17:
            this.MainTransitionShow = ((PelmeVik.PicTransitionLib.PicTransitionControl)(target));
            return;
            case 18:
            this.measureControl1 = ((PelmeVik.MeasureControlLib.MeasureControl)(target));
            
            #line 1185 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.measureControl1.MouseMove += new System.Windows.Input.MouseEventHandler(this.measureControl1_MouseMove);
            
            #line default
            #line hidden
            
            #line 1186 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.measureControl1.MouseLeave += new System.Windows.Input.MouseEventHandler(this.measureControl1_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1187 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.measureControl1.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.measureControl1_MouseRightButtonDown);
            
            #line default
            #line hidden
            
            #line 1188 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.measureControl1.MouseRightButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.measureControl1_MouseRightButtonUp);
            
            #line default
            #line hidden
            return;
            case 19:
            this.remarkControl1 = ((PelmeVik.MeasureControlLib.RemarkControl)(target));
            return;
            case 20:
            this.magnifier = ((System.Windows.Controls.Border)(target));
            return;
            case 21:
            this.magnifier_Txt = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 22:
            this.magnifierContainer = ((System.Windows.Controls.Border)(target));
            return;
            case 23:
            this.fusionPanel = ((System.Windows.Controls.Grid)(target));
            return;
            case 24:
            this.fusionControl1 = ((FusionPanel)(target));
            return;
            case 25:
            this.Show3DPanel = ((System.Windows.Controls.Grid)(target));
            return;
            case 26:
            this.pic3DShowControl1 = ((PelmeVik.Pic3DShowControlLib.Pic3DShowControl)(target));
            return;
            case 27:
            this.pic3DShow_x = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 28:
            this.pic3DShow_y = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 29:
            this.pic3DShow_temp = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 30:
            this.Palettes = ((System.Windows.Controls.Grid)(target));
            return;
            case 31:
            this.arc = ((Microsoft.Expression.Shapes.Arc)(target));
            return;
            case 32:
            this.rectangle0 = ((System.Windows.Shapes.Rectangle)(target));
            
            #line 1291 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.rectangle0.MouseEnter += new System.Windows.Input.MouseEventHandler(this.rectangle8_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1291 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.rectangle0.MouseLeave += new System.Windows.Input.MouseEventHandler(this.rectangle8_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1291 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.rectangle0.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.rectangle8_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 33:
            this.rectangle1 = ((System.Windows.Shapes.Rectangle)(target));
            
            #line 1293 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.rectangle1.MouseEnter += new System.Windows.Input.MouseEventHandler(this.rectangle8_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1293 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.rectangle1.MouseLeave += new System.Windows.Input.MouseEventHandler(this.rectangle8_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1293 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.rectangle1.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.rectangle8_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 34:
            this.rectangle2 = ((System.Windows.Shapes.Rectangle)(target));
            
            #line 1295 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.rectangle2.MouseEnter += new System.Windows.Input.MouseEventHandler(this.rectangle8_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1295 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.rectangle2.MouseLeave += new System.Windows.Input.MouseEventHandler(this.rectangle8_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1295 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.rectangle2.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.rectangle8_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 35:
            this.rectangle3 = ((System.Windows.Shapes.Rectangle)(target));
            
            #line 1297 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.rectangle3.MouseEnter += new System.Windows.Input.MouseEventHandler(this.rectangle8_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1297 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.rectangle3.MouseLeave += new System.Windows.Input.MouseEventHandler(this.rectangle8_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1297 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.rectangle3.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.rectangle8_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 36:
            this.rectangle4 = ((System.Windows.Shapes.Rectangle)(target));
            
            #line 1299 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.rectangle4.MouseEnter += new System.Windows.Input.MouseEventHandler(this.rectangle8_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1299 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.rectangle4.MouseLeave += new System.Windows.Input.MouseEventHandler(this.rectangle8_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1299 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.rectangle4.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.rectangle8_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 37:
            this.rectangle5 = ((System.Windows.Shapes.Rectangle)(target));
            
            #line 1301 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.rectangle5.MouseEnter += new System.Windows.Input.MouseEventHandler(this.rectangle8_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1301 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.rectangle5.MouseLeave += new System.Windows.Input.MouseEventHandler(this.rectangle8_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1301 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.rectangle5.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.rectangle8_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 38:
            this.rectangle6 = ((System.Windows.Shapes.Rectangle)(target));
            
            #line 1303 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.rectangle6.MouseEnter += new System.Windows.Input.MouseEventHandler(this.rectangle8_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1303 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.rectangle6.MouseLeave += new System.Windows.Input.MouseEventHandler(this.rectangle8_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1303 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.rectangle6.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.rectangle8_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 39:
            this.rectangle7 = ((System.Windows.Shapes.Rectangle)(target));
            
            #line 1305 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.rectangle7.MouseEnter += new System.Windows.Input.MouseEventHandler(this.rectangle8_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1305 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.rectangle7.MouseLeave += new System.Windows.Input.MouseEventHandler(this.rectangle8_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1305 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.rectangle7.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.rectangle8_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 40:
            this.rectangle8 = ((System.Windows.Shapes.Rectangle)(target));
            
            #line 1307 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.rectangle8.MouseEnter += new System.Windows.Input.MouseEventHandler(this.rectangle8_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1307 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.rectangle8.MouseLeave += new System.Windows.Input.MouseEventHandler(this.rectangle8_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1307 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.rectangle8.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.rectangle8_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 41:
            this.tempSeriesPanel = ((System.Windows.Controls.Grid)(target));
            return;
            case 42:
            this.tempSeriesControl = ((TempSeriesControl)(target));
            return;
            case 43:
            this.Menu = ((System.Windows.Controls.WrapPanel)(target));
            return;
            case 44:
            this.Menu_Open = ((System.Windows.Controls.Grid)(target));
            
            #line 1335 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Open.MouseEnter += new System.Windows.Input.MouseEventHandler(this.Menu_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1335 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Open.MouseLeave += new System.Windows.Input.MouseEventHandler(this.Menu_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1335 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Open.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 1335 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Open.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonUp);
            
            #line default
            #line hidden
            return;
            case 45:
            this.Menu_Spot = ((System.Windows.Controls.Grid)(target));
            
            #line 1344 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Spot.MouseEnter += new System.Windows.Input.MouseEventHandler(this.Menu_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1344 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Spot.MouseLeave += new System.Windows.Input.MouseEventHandler(this.Menu_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1344 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Spot.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 1344 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Spot.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonUp);
            
            #line default
            #line hidden
            return;
            case 46:
            this.Menu_Line = ((System.Windows.Controls.Grid)(target));
            
            #line 1353 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Line.MouseEnter += new System.Windows.Input.MouseEventHandler(this.Menu_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1353 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Line.MouseLeave += new System.Windows.Input.MouseEventHandler(this.Menu_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1353 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Line.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 1353 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Line.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonUp);
            
            #line default
            #line hidden
            return;
            case 47:
            this.Menu_Delta = ((System.Windows.Controls.Grid)(target));
            
            #line 1362 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Delta.MouseEnter += new System.Windows.Input.MouseEventHandler(this.Menu_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1362 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Delta.MouseLeave += new System.Windows.Input.MouseEventHandler(this.Menu_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1362 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Delta.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 1362 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Delta.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonUp);
            
            #line default
            #line hidden
            return;
            case 48:
            this.Menu_Rect = ((System.Windows.Controls.Grid)(target));
            
            #line 1371 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Rect.MouseEnter += new System.Windows.Input.MouseEventHandler(this.Menu_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1371 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Rect.MouseLeave += new System.Windows.Input.MouseEventHandler(this.Menu_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1371 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Rect.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 1371 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Rect.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonUp);
            
            #line default
            #line hidden
            return;
            case 49:
            this.Menu_Round = ((System.Windows.Controls.Grid)(target));
            
            #line 1380 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Round.MouseEnter += new System.Windows.Input.MouseEventHandler(this.Menu_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1380 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Round.MouseLeave += new System.Windows.Input.MouseEventHandler(this.Menu_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1380 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Round.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 1380 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Round.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonUp);
            
            #line default
            #line hidden
            return;
            case 50:
            this.Menu_Polygon = ((System.Windows.Controls.Grid)(target));
            
            #line 1389 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Polygon.MouseEnter += new System.Windows.Input.MouseEventHandler(this.Menu_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1389 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Polygon.MouseLeave += new System.Windows.Input.MouseEventHandler(this.Menu_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1389 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Polygon.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 1389 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Polygon.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonUp);
            
            #line default
            #line hidden
            return;
            case 51:
            this.Menu_save = ((System.Windows.Controls.Grid)(target));
            
            #line 1398 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_save.MouseEnter += new System.Windows.Input.MouseEventHandler(this.Menu_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1398 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_save.MouseLeave += new System.Windows.Input.MouseEventHandler(this.Menu_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1398 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_save.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 1398 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_save.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonUp);
            
            #line default
            #line hidden
            return;
            case 52:
            this.Menu_3D = ((System.Windows.Controls.Grid)(target));
            
            #line 1406 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_3D.MouseEnter += new System.Windows.Input.MouseEventHandler(this.Menu_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1406 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_3D.MouseLeave += new System.Windows.Input.MouseEventHandler(this.Menu_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1406 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_3D.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 1406 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_3D.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonUp);
            
            #line default
            #line hidden
            return;
            case 53:
            this.TextBlock5 = ((System.Windows.Controls.Canvas)(target));
            return;
            case 54:
            this.Menu_fusion = ((System.Windows.Controls.Grid)(target));
            
            #line 1413 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_fusion.MouseEnter += new System.Windows.Input.MouseEventHandler(this.Menu_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1413 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_fusion.MouseLeave += new System.Windows.Input.MouseEventHandler(this.Menu_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1413 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_fusion.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 1413 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_fusion.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonUp);
            
            #line default
            #line hidden
            return;
            case 55:
            this.Menu_report = ((System.Windows.Controls.Grid)(target));
            
            #line 1420 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_report.MouseEnter += new System.Windows.Input.MouseEventHandler(this.Menu_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1420 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_report.MouseLeave += new System.Windows.Input.MouseEventHandler(this.Menu_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1420 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_report.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 1420 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_report.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonUp);
            
            #line default
            #line hidden
            return;
            case 56:
            this.Menu_Palette = ((System.Windows.Controls.Grid)(target));
            
            #line 1427 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Palette.MouseEnter += new System.Windows.Input.MouseEventHandler(this.Menu_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1427 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Palette.MouseLeave += new System.Windows.Input.MouseEventHandler(this.Menu_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1427 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Palette.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 1427 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_Palette.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonUp);
            
            #line default
            #line hidden
            return;
            case 57:
            this.Menu_isotherm = ((System.Windows.Controls.Grid)(target));
            
            #line 1434 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_isotherm.MouseEnter += new System.Windows.Input.MouseEventHandler(this.Menu_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1434 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_isotherm.MouseLeave += new System.Windows.Input.MouseEventHandler(this.Menu_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1434 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_isotherm.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 1434 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_isotherm.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonUp);
            
            #line default
            #line hidden
            return;
            case 58:
            this.Analyser_Menu = ((System.Windows.Controls.WrapPanel)(target));
            return;
            case 59:
            this.Menu_analyser_histogram = ((System.Windows.Controls.Grid)(target));
            
            #line 1447 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_analyser_histogram.MouseEnter += new System.Windows.Input.MouseEventHandler(this.Menu_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1447 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_analyser_histogram.MouseLeave += new System.Windows.Input.MouseEventHandler(this.Menu_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1447 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_analyser_histogram.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 1447 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_analyser_histogram.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonUp);
            
            #line default
            #line hidden
            return;
            case 60:
            this.Menu_analyser_tempLine = ((System.Windows.Controls.Grid)(target));
            
            #line 1453 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_analyser_tempLine.MouseEnter += new System.Windows.Input.MouseEventHandler(this.Menu_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1453 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_analyser_tempLine.MouseLeave += new System.Windows.Input.MouseEventHandler(this.Menu_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1453 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_analyser_tempLine.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 1453 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_analyser_tempLine.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonUp);
            
            #line default
            #line hidden
            return;
            case 61:
            this.Menu_erase = ((System.Windows.Controls.Grid)(target));
            
            #line 1460 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_erase.MouseEnter += new System.Windows.Input.MouseEventHandler(this.Menu_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1460 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_erase.MouseLeave += new System.Windows.Input.MouseEventHandler(this.Menu_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1460 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_erase.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 1460 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_erase.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonUp);
            
            #line default
            #line hidden
            return;
            case 62:
            this.Menu_eraseAll = ((System.Windows.Controls.Grid)(target));
            
            #line 1468 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_eraseAll.MouseEnter += new System.Windows.Input.MouseEventHandler(this.Menu_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1468 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_eraseAll.MouseLeave += new System.Windows.Input.MouseEventHandler(this.Menu_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1468 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_eraseAll.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 1468 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_eraseAll.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonUp);
            
            #line default
            #line hidden
            return;
            case 63:
            this.Menu_analyser_save = ((System.Windows.Controls.Grid)(target));
            
            #line 1474 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_analyser_save.MouseEnter += new System.Windows.Input.MouseEventHandler(this.Menu_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1474 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_analyser_save.MouseLeave += new System.Windows.Input.MouseEventHandler(this.Menu_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1474 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_analyser_save.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 1474 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Menu_analyser_save.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.Menu_MouseLeftButtonUp);
            
            #line default
            #line hidden
            return;
            case 64:
            this.LeftSpliter = ((System.Windows.Shapes.Path)(target));
            return;
            case 65:
            this.IfoPanel = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 66:
            this.PicPath = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 67:
            this.SubTransitionShow = ((PelmeVik.PicTransitionLib.PicTransitionControl)(target));
            
            #line 1584 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.SubTransitionShow.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.SubTransitionShow_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 68:
            this.Remarks = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 69:
            this.Sound = ((System.Windows.Controls.Grid)(target));
            
            #line 1620 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Sound.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Position_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 70:
            this.path = ((System.Windows.Shapes.Path)(target));
            return;
            case 71:
            this.path1 = ((System.Windows.Shapes.Path)(target));
            return;
            case 72:
            this.path2 = ((System.Windows.Shapes.Path)(target));
            return;
            case 73:
            this.path3 = ((System.Windows.Shapes.Path)(target));
            return;
            case 74:
            this.Remark = ((System.Windows.Controls.Grid)(target));
            
            #line 1625 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Remark.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Position_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 75:
            this.path4 = ((System.Windows.Shapes.Path)(target));
            return;
            case 76:
            this.path5 = ((System.Windows.Shapes.Path)(target));
            return;
            case 77:
            this.Position = ((System.Windows.Controls.Grid)(target));
            
            #line 1637 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Position.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Position_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 78:
            this.path6 = ((System.Windows.Shapes.Path)(target));
            return;
            case 79:
            this.path7 = ((System.Windows.Shapes.Path)(target));
            return;
            case 80:
            this.scrollViewer = ((System.Windows.Controls.ScrollViewer)(target));
            return;
            case 81:
            this.imageParams = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 82:
            this.imageParam = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 83:
            this.CreateDevice = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 84:
            this.CreateDeviceTxt = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 85:
            this.ImportantContent = ((System.Windows.Controls.Grid)(target));
            
            #line 1835 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.ImportantContent.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.ImportantContent_MouseDown);
            
            #line default
            #line hidden
            return;
            case 86:
            this.ImportantLevel = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 87:
            this.ImportantLevelContainer = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 88:
            this.pentacle1 = ((Microsoft.Expression.Shapes.RegularPolygon)(target));
            
            #line 1847 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.pentacle1.MouseEnter += new System.Windows.Input.MouseEventHandler(this.pentacle1_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1847 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.pentacle1.MouseLeave += new System.Windows.Input.MouseEventHandler(this.pentacle1_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1847 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.pentacle1.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.pentacle1_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 89:
            this.pentacle2 = ((Microsoft.Expression.Shapes.RegularPolygon)(target));
            
            #line 1848 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.pentacle2.MouseEnter += new System.Windows.Input.MouseEventHandler(this.pentacle1_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1848 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.pentacle2.MouseLeave += new System.Windows.Input.MouseEventHandler(this.pentacle1_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1848 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.pentacle2.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.pentacle1_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 90:
            this.pentacle3 = ((Microsoft.Expression.Shapes.RegularPolygon)(target));
            
            #line 1849 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.pentacle3.MouseEnter += new System.Windows.Input.MouseEventHandler(this.pentacle1_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1849 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.pentacle3.MouseLeave += new System.Windows.Input.MouseEventHandler(this.pentacle1_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1849 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.pentacle3.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.pentacle1_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 91:
            this.pentacle4 = ((Microsoft.Expression.Shapes.RegularPolygon)(target));
            
            #line 1850 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.pentacle4.MouseEnter += new System.Windows.Input.MouseEventHandler(this.pentacle1_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1850 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.pentacle4.MouseLeave += new System.Windows.Input.MouseEventHandler(this.pentacle1_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1850 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.pentacle4.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.pentacle1_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 92:
            this.pentacle5 = ((Microsoft.Expression.Shapes.RegularPolygon)(target));
            
            #line 1851 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.pentacle5.MouseEnter += new System.Windows.Input.MouseEventHandler(this.pentacle1_MouseEnter);
            
            #line default
            #line hidden
            
            #line 1851 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.pentacle5.MouseLeave += new System.Windows.Input.MouseEventHandler(this.pentacle1_MouseLeave);
            
            #line default
            #line hidden
            
            #line 1851 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.pentacle5.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.pentacle1_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 93:
            this.FileSize = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 94:
            this.FileSizeTxt = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 95:
            this.CreateTime = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 96:
            this.CreateTimeTxt = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 97:
            this.ModifyTime = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 98:
            this.ModifyTimeTxt = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 99:
            this.irDeviceSize = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 100:
            this.irDeviceSizeTxt = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 101:
            this.vlDeviceSizeContent = ((System.Windows.Controls.Grid)(target));
            return;
            case 102:
            this.vlDeviceSize = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 103:
            this.vlDeviceSizeTxt = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 104:
            this.GPSContent = ((System.Windows.Controls.Grid)(target));
            return;
            case 105:
            this.GPSIfo = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 106:
            this.GPSIfoTxt = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 107:
            this.AnalysersParams = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 108:
            this.AnalyserParam = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 109:
            this.AnalyserParamUnit = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 110:
            this.PicMaxTemp = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 111:
            this.PicMaxTempTxt = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 112:
            this.PicMinTemp = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 113:
            this.PicMinTempTxt = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 114:
            this.AnalysersDataGrid = ((System.Windows.Controls.DataGrid)(target));
            
            #line 1940 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.AnalysersDataGrid.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.AnalysersDataGrid_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 115:
            this.irParams = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 116:
            this.irParam = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 117:
            this.EnvironmentT = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 118:
            this.EnvironmentTTxt = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 119:
            this.Humidity = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 120:
            this.HumidityTxt = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 121:
            
            #line 1973 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Grid)(target)).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.EmissTxt_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 122:
            this.Emiss = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 123:
            this.EmissTxt = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 124:
            
            #line 1985 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Grid)(target)).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.DistanceTxt_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 125:
            this.Distance = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 126:
            this.DistanceTxt = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 127:
            this.FusionParams = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 128:
            this.FusionParam = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 129:
            this.FusionIROffsetX = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 130:
            this.FusionIROffsetXTxt = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 131:
            this.FusionIROffsetY = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 132:
            this.FusionIROffsetYTxt = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 133:
            this.FusionIRZoomX = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 134:
            this.FusionIRZoomXTxt = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 135:
            this.FusionIRZoomY = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 136:
            this.FusionIRZoomYTxt = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 137:
            this.FusionVLOffsetX = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 138:
            this.FusionVLOffsetXTxt = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 139:
            this.FusionVLOffsetY = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 140:
            this.FusionVLOffsetYTxt = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 141:
            this.FusionVLZoomX = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 142:
            this.FusionVLZoomXTxt = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 143:
            this.FusionVLZoomY = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 144:
            this.FusionVLZoomYTxt = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 145:
            this.ImageInfoEditPanel = ((System.Windows.Controls.Grid)(target));
            return;
            case 146:
            this.Exit = ((System.Windows.Controls.Canvas)(target));
            
            #line 2173 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Exit.MouseEnter += new System.Windows.Input.MouseEventHandler(this.Exit_MouseEnter);
            
            #line default
            #line hidden
            
            #line 2174 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Exit.MouseLeave += new System.Windows.Input.MouseEventHandler(this.Exit_MouseLeave);
            
            #line default
            #line hidden
            
            #line 2175 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.Exit.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.MsgNo_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 147:
            this.ImageEmissEditPanel = ((System.Windows.Controls.Border)(target));
            return;
            case 148:
            this.EmissType = ((System.Windows.Controls.TextBox)(target));
            return;
            case 149:
            this.EmissType_Selection1 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 2201 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.EmissType_Selection1.Checked += new System.Windows.RoutedEventHandler(this.EmissType_Selection_Checked);
            
            #line default
            #line hidden
            return;
            case 150:
            this.EmissType_Selection2 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 2214 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.EmissType_Selection2.Checked += new System.Windows.RoutedEventHandler(this.EmissType_Selection_Checked);
            
            #line default
            #line hidden
            return;
            case 151:
            this.EmissObj = ((System.Windows.Controls.TextBox)(target));
            return;
            case 152:
            this.EmissValue = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 153:
            this.ApplyEmissToAllAnalysers = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 154:
            this.ImageDistanceEditPanel = ((System.Windows.Controls.Grid)(target));
            return;
            case 155:
            this.DistanceObj = ((System.Windows.Controls.TextBox)(target));
            return;
            case 156:
            this.DistanceValue = ((System.Windows.Controls.TextBox)(target));
            return;
            case 157:
            this.ApplyDistanceToAllAnalysers = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 158:
            this.MsgYes = ((System.Windows.Controls.Border)(target));
            
            #line 2272 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.MsgYes.MouseEnter += new System.Windows.Input.MouseEventHandler(this.MsgNo_MouseEnter);
            
            #line default
            #line hidden
            
            #line 2272 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.MsgYes.MouseLeave += new System.Windows.Input.MouseEventHandler(this.MsgNo_MouseLeave);
            
            #line default
            #line hidden
            
            #line 2272 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.MsgYes.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.MsgNo_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 159:
            this.MsgNo = ((System.Windows.Controls.Border)(target));
            
            #line 2281 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.MsgNo.MouseEnter += new System.Windows.Input.MouseEventHandler(this.MsgNo_MouseEnter);
            
            #line default
            #line hidden
            
            #line 2282 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.MsgNo.MouseLeave += new System.Windows.Input.MouseEventHandler(this.MsgNo_MouseLeave);
            
            #line default
            #line hidden
            
            #line 2283 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.MsgNo.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.MsgNo_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 160:
            this.IsothermEditPanel = ((System.Windows.Controls.Grid)(target));
            return;
            case 161:
            this.isothermExit = ((System.Windows.Controls.Canvas)(target));
            
            #line 2344 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.isothermExit.MouseEnter += new System.Windows.Input.MouseEventHandler(this.Exit_MouseEnter);
            
            #line default
            #line hidden
            
            #line 2345 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.isothermExit.MouseLeave += new System.Windows.Input.MouseEventHandler(this.Exit_MouseLeave);
            
            #line default
            #line hidden
            
            #line 2346 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.isothermExit.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.isothermExit_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 162:
            this.isothermType = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 163:
            
            #line 2356 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseEnter += new System.Windows.Input.MouseEventHandler(this.isothermType_MouseEnter);
            
            #line default
            #line hidden
            
            #line 2356 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseLeave += new System.Windows.Input.MouseEventHandler(this.isothermType_MouseLeave);
            
            #line default
            #line hidden
            
            #line 2356 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.isothermType_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 164:
            
            #line 2361 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseEnter += new System.Windows.Input.MouseEventHandler(this.isothermType_MouseEnter);
            
            #line default
            #line hidden
            
            #line 2361 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseLeave += new System.Windows.Input.MouseEventHandler(this.isothermType_MouseLeave);
            
            #line default
            #line hidden
            
            #line 2361 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.isothermType_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 165:
            
            #line 2366 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseEnter += new System.Windows.Input.MouseEventHandler(this.isothermType_MouseEnter);
            
            #line default
            #line hidden
            
            #line 2366 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseLeave += new System.Windows.Input.MouseEventHandler(this.isothermType_MouseLeave);
            
            #line default
            #line hidden
            
            #line 2366 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.isothermType_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 166:
            
            #line 2378 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseEnter += new System.Windows.Input.MouseEventHandler(this.isothermType_MouseEnter);
            
            #line default
            #line hidden
            
            #line 2378 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseLeave += new System.Windows.Input.MouseEventHandler(this.isothermType_MouseLeave);
            
            #line default
            #line hidden
            
            #line 2378 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.isothermType_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 167:
            
            #line 2390 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseEnter += new System.Windows.Input.MouseEventHandler(this.isothermType_MouseEnter);
            
            #line default
            #line hidden
            
            #line 2390 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseLeave += new System.Windows.Input.MouseEventHandler(this.isothermType_MouseLeave);
            
            #line default
            #line hidden
            
            #line 2390 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.isothermType_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 168:
            this.isothermMaxTTxt = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 169:
            this.isothermMaxT_Tb = ((System.Windows.Controls.TextBox)(target));
            return;
            case 170:
            this.isothermUnit1 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 171:
            this.isothermMinTTxt = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 172:
            this.isothermMinT_Tb = ((System.Windows.Controls.TextBox)(target));
            return;
            case 173:
            this.isothermUnit2 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 174:
            this.isothermColor = ((System.Windows.Controls.Border)(target));
            return;
            case 175:
            this.isothermOtherColor = ((System.Windows.Controls.Border)(target));
            return;
            case 176:
            this.Palette = ((System.Windows.Controls.Grid)(target));
            return;
            case 177:
            
            #line 2558 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.isothermColor_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 2558 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseEnter += new System.Windows.Input.MouseEventHandler(this.isothermColor_MouseEnter);
            
            #line default
            #line hidden
            
            #line 2558 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseLeave += new System.Windows.Input.MouseEventHandler(this.isothermColor_MouseLeave);
            
            #line default
            #line hidden
            
            #line 2558 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.isothermColor_MouseRightButtonDown);
            
            #line default
            #line hidden
            return;
            case 178:
            
            #line 2559 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.isothermColor_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 2559 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseEnter += new System.Windows.Input.MouseEventHandler(this.isothermColor_MouseEnter);
            
            #line default
            #line hidden
            
            #line 2559 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseLeave += new System.Windows.Input.MouseEventHandler(this.isothermColor_MouseLeave);
            
            #line default
            #line hidden
            
            #line 2559 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.isothermColor_MouseRightButtonDown);
            
            #line default
            #line hidden
            return;
            case 179:
            
            #line 2560 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.isothermColor_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 2560 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseEnter += new System.Windows.Input.MouseEventHandler(this.isothermColor_MouseEnter);
            
            #line default
            #line hidden
            
            #line 2560 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseLeave += new System.Windows.Input.MouseEventHandler(this.isothermColor_MouseLeave);
            
            #line default
            #line hidden
            
            #line 2560 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.isothermColor_MouseRightButtonDown);
            
            #line default
            #line hidden
            return;
            case 180:
            
            #line 2561 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.isothermColor_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 2561 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseEnter += new System.Windows.Input.MouseEventHandler(this.isothermColor_MouseEnter);
            
            #line default
            #line hidden
            
            #line 2561 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseLeave += new System.Windows.Input.MouseEventHandler(this.isothermColor_MouseLeave);
            
            #line default
            #line hidden
            
            #line 2561 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.isothermColor_MouseRightButtonDown);
            
            #line default
            #line hidden
            return;
            case 181:
            
            #line 2562 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.isothermColor_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 2562 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseEnter += new System.Windows.Input.MouseEventHandler(this.isothermColor_MouseEnter);
            
            #line default
            #line hidden
            
            #line 2562 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseLeave += new System.Windows.Input.MouseEventHandler(this.isothermColor_MouseLeave);
            
            #line default
            #line hidden
            
            #line 2562 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.isothermColor_MouseRightButtonDown);
            
            #line default
            #line hidden
            return;
            case 182:
            
            #line 2563 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.isothermColor_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 2563 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseEnter += new System.Windows.Input.MouseEventHandler(this.isothermColor_MouseEnter);
            
            #line default
            #line hidden
            
            #line 2563 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseLeave += new System.Windows.Input.MouseEventHandler(this.isothermColor_MouseLeave);
            
            #line default
            #line hidden
            
            #line 2563 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.isothermColor_MouseRightButtonDown);
            
            #line default
            #line hidden
            return;
            case 183:
            
            #line 2564 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.isothermColor_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 2564 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseEnter += new System.Windows.Input.MouseEventHandler(this.isothermColor_MouseEnter);
            
            #line default
            #line hidden
            
            #line 2564 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseLeave += new System.Windows.Input.MouseEventHandler(this.isothermColor_MouseLeave);
            
            #line default
            #line hidden
            
            #line 2564 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.isothermColor_MouseRightButtonDown);
            
            #line default
            #line hidden
            return;
            case 184:
            
            #line 2565 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.isothermColor_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 2565 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseEnter += new System.Windows.Input.MouseEventHandler(this.isothermColor_MouseEnter);
            
            #line default
            #line hidden
            
            #line 2565 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseLeave += new System.Windows.Input.MouseEventHandler(this.isothermColor_MouseLeave);
            
            #line default
            #line hidden
            
            #line 2565 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.isothermColor_MouseRightButtonDown);
            
            #line default
            #line hidden
            return;
            case 185:
            
            #line 2566 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.isothermColor_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 2566 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseEnter += new System.Windows.Input.MouseEventHandler(this.isothermColor_MouseEnter);
            
            #line default
            #line hidden
            
            #line 2566 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseLeave += new System.Windows.Input.MouseEventHandler(this.isothermColor_MouseLeave);
            
            #line default
            #line hidden
            
            #line 2566 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            ((System.Windows.Controls.Border)(target)).MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.isothermColor_MouseRightButtonDown);
            
            #line default
            #line hidden
            return;
            case 186:
            this.isothermYes = ((System.Windows.Controls.Border)(target));
            
            #line 2876 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.isothermYes.MouseEnter += new System.Windows.Input.MouseEventHandler(this.MsgNo_MouseEnter);
            
            #line default
            #line hidden
            
            #line 2876 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.isothermYes.MouseLeave += new System.Windows.Input.MouseEventHandler(this.MsgNo_MouseLeave);
            
            #line default
            #line hidden
            
            #line 2876 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.isothermYes.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.isothermConfirm_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 187:
            this.isothermNo = ((System.Windows.Controls.Border)(target));
            
            #line 2885 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.isothermNo.MouseEnter += new System.Windows.Input.MouseEventHandler(this.MsgNo_MouseEnter);
            
            #line default
            #line hidden
            
            #line 2886 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.isothermNo.MouseLeave += new System.Windows.Input.MouseEventHandler(this.MsgNo_MouseLeave);
            
            #line default
            #line hidden
            
            #line 2887 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.isothermNo.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.isothermConfirm_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 188:
            this.AnalyserInfoEditPanel = ((System.Windows.Controls.Grid)(target));
            return;
            case 189:
            this.AnalyserInfoEditPanel_Exit = ((System.Windows.Controls.Canvas)(target));
            
            #line 2898 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.AnalyserInfoEditPanel_Exit.MouseEnter += new System.Windows.Input.MouseEventHandler(this.Exit_MouseEnter);
            
            #line default
            #line hidden
            
            #line 2899 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.AnalyserInfoEditPanel_Exit.MouseLeave += new System.Windows.Input.MouseEventHandler(this.Exit_MouseLeave);
            
            #line default
            #line hidden
            
            #line 2900 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.AnalyserInfoEditPanel_Exit.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.AnalyserEditPanel_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 190:
            this.AnalyserNameEdit = ((System.Windows.Controls.TextBox)(target));
            return;
            case 191:
            this.AnalyserRemarkShowValue = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 192:
            this.AnalyserEmissType_Selection1 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 2934 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.AnalyserEmissType_Selection1.Checked += new System.Windows.RoutedEventHandler(this.EmissType_Selection_Checked);
            
            #line default
            #line hidden
            return;
            case 193:
            this.AnalyserEmissType_Selection2 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 2947 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.AnalyserEmissType_Selection2.Checked += new System.Windows.RoutedEventHandler(this.EmissType_Selection_Checked);
            
            #line default
            #line hidden
            return;
            case 194:
            this.AnalyserEmissValue = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 195:
            this.AnalyserDistanceEdit = ((System.Windows.Controls.TextBox)(target));
            return;
            case 196:
            this.AnalyserHumidityEdit = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 197:
            this.AnalyserReflectTEdit = ((System.Windows.Controls.TextBox)(target));
            return;
            case 198:
            this.AnalyserAlarmEdit = ((System.Windows.Controls.ComboBox)(target));
            
            #line 3001 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.AnalyserAlarmEdit.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.AnalyserAlarmEdit_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 199:
            this.AnalyserHighAlarmTEdit = ((System.Windows.Controls.TextBox)(target));
            return;
            case 200:
            this.AnalyserLowAlarmTEdit = ((System.Windows.Controls.TextBox)(target));
            return;
            case 201:
            this.AnalyserEditMsgYes = ((System.Windows.Controls.Border)(target));
            
            #line 3028 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.AnalyserEditMsgYes.MouseEnter += new System.Windows.Input.MouseEventHandler(this.MsgNo_MouseEnter);
            
            #line default
            #line hidden
            
            #line 3028 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.AnalyserEditMsgYes.MouseLeave += new System.Windows.Input.MouseEventHandler(this.MsgNo_MouseLeave);
            
            #line default
            #line hidden
            
            #line 3028 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.AnalyserEditMsgYes.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.AnalyserEditPanel_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 202:
            this.AnalyserEditMsgNo = ((System.Windows.Controls.Border)(target));
            
            #line 3038 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.AnalyserEditMsgNo.MouseEnter += new System.Windows.Input.MouseEventHandler(this.MsgNo_MouseEnter);
            
            #line default
            #line hidden
            
            #line 3038 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.AnalyserEditMsgNo.MouseLeave += new System.Windows.Input.MouseEventHandler(this.MsgNo_MouseLeave);
            
            #line default
            #line hidden
            
            #line 3038 "..\..\..\Section\Analysis\PictureAnalysis.xaml"
            this.AnalyserEditMsgNo.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.AnalyserEditPanel_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
