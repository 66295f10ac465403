/*
 * Draws a bar histogram of an int array inside the Histogram panel, with a title and an exit
 * button. refreshData stores the array and draws it, and every size change draws it again from the
 * stored array. generateHistogram trims leading and trailing zero counts. It then chooses one of
 * three layouts from how much width each bar would get, and uses createRect to build each
 * hover-highlighted bar. Clicking the exit element raises onControlExit for the host.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace WelbeVia
{
    /// <summary>
    /// HistogramControl.xaml 的交互逻辑
    /// </summary>
    public partial class HistogramControl : UserControl
    {
        /// <summary>
        /// Narrowest bar in pixels. When bars would be thinner than this, neighbouring entries are
        /// merged into one bar of this width.
        /// </summary>
        private const int MinHistogramWidth = 10;
        
        /// <summary>
        /// Widest bar in pixels. When more room is available, bars stay at this width and the group
        /// is centred.
        /// </summary>
        private const int MaxHistogramWidth = 20;
        
        /// <summary>
        /// Height in pixels of a bar whose count is 1, so even the smallest nonzero count stays
        /// visible.
        /// </summary>
        private const int MinHistogramHeight = 5;
        
        public HistogramControl()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Array shown by the last refreshData call. generateHistogram reads it and draws nothing
        /// while it is null.
        /// </summary>
        private int[] _data;
        /// <summary>
        /// Replaces the title and data and redraws at once. The array is kept by reference, so
        /// later changes to it appear on the next resize.
        /// </summary>
        public void refreshData(String title,int[] data)
        {
            Title.Text = title;
            _data = data;
            generateHistogram();
        }
        
        /// <summary>
        /// Bar sizes come from ActualWidth and ActualHeight, so every resize rebuilds all bars.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            generateHistogram();            
        }
         
        /// <summary>
        /// Removes the old bars and adds a Rectangle for each nonzero entry, or for each group of
        /// entries, between the first and last nonzero index.
        /// </summary>
        private void generateHistogram()
        {
            if (_data != null)
            {
                Histogram.Children.Clear();

                int minIndex = 0;
                int maxIndex = _data.Length - 1;

                // The first nonzero index becomes minIndex. If every entry is zero, minIndex stays
                // 0 and maxIndex stays at the last index.
                for (int i = 0; i < _data.Length; i++)
                {
                    if (_data[i] != 0)
                    {
                        minIndex = i;
                        break;
                    }
                }

                for (int i = _data.Length - 1; i >= 0; i--)
                {
                    if (_data[i] != 0)
                    {
                        maxIndex = i;
                        break;
                    }
                }

                // For now this is the distance between the ends. It becomes the inclusive count at
                // the increment below.
                int dataLength = maxIndex - minIndex;
                
                // Only one nonzero entry: one full-height bar of MaxHistogramWidth, centred
                // horizontally.
                if (dataLength == 0)
                {
                    Rectangle rect = createRect((Histogram.ActualWidth - MaxHistogramWidth) / 2, MaxHistogramWidth, Histogram.ActualHeight);
                    rect.ToolTip = (maxIndex - 32768) +" : "+ _data[maxIndex];
                    Histogram.Children.Add(rect);
                    return;
                }
                else
                {
                    dataLength ++;
                }

                int max = int.MinValue;
                for (int i = 0; i < _data.Length; i++)
                {
                    if (max < _data[i])
                    {
                        max = _data[i];
                    }
                }

                // Chooses the layout. Example: width 500 with 10 entries gives 50, so the
                // fixed-width branch draws 20px bars starting at offset (500-200)/2 = 150.
                double currentWidth = Histogram.ActualWidth / dataLength;
                double currentHeight = 0;


                if (currentWidth >= MaxHistogramWidth)
                {
                    double offset = (Histogram.ActualWidth - dataLength * MaxHistogramWidth) / 2;

                    for (int i = 0; i < dataLength; i++)
                    {
                        // Zero entries get no rectangle but still move the offset, so gaps keep
                        // their place.
                        if (_data[minIndex + i] > 0)
                        {
                            if (max == 1)
                            {
                                currentHeight = Histogram.ActualHeight;
                            }
                            else
                            {
                                // Maps count 1 to MinHistogramHeight and max to the full height in
                                // a straight line. Example: height 105, max 11, count 6 gives
                                // 5*100/10+5 = 55.
                                currentHeight = (_data[minIndex + i] - 1) * (Histogram.ActualHeight - MinHistogramHeight) / (max - 1) + MinHistogramHeight;
                            }
                            Rectangle rect = createRect(offset, MaxHistogramWidth, currentHeight);

                            rect.ToolTip = (minIndex + i - 32768) + " : " + _data[minIndex + i];

                            Histogram.Children.Add(rect);
                        }
                        offset += MaxHistogramWidth;
                    }
                }
                else if (currentWidth >= MinHistogramWidth)
                {
                    // Between 10 and 20 px per entry, the bars stretch to fill the whole width
                    // from the left edge.
                    double offset = 0f;

                    for (int i = 0; i < dataLength; i++)
                    {
                        if (_data[minIndex + i] > 0)
                        {
                            if (max == 1)
                            {
                                currentHeight = Histogram.ActualHeight;
                            }
                            else
                            {
                                currentHeight = (_data[minIndex + i] - 1) * (Histogram.ActualHeight - MinHistogramHeight) / (max - 1) + MinHistogramHeight;
                            }

                            Rectangle rect = createRect(offset, currentWidth, currentHeight);

                            rect.ToolTip = (minIndex + i - 32768) + " : " + _data[minIndex + i];

                            Histogram.Children.Add(rect);
                        }
                        offset += (Histogram.ActualWidth / dataLength);
                    }
                }
                else
                {
                    // Too many entries: the width is split into whole 10px slots, and half of the
                    // leftover pixels form the left margin. Example: width 205 gives 20 slots
                    // starting at 2.
                    int currentOffset = (int)Histogram.ActualWidth % MinHistogramWidth / 2;

                    int currentMaxIndex = (int)Histogram.ActualWidth / MinHistogramWidth;

                    int currentMaxDataIndex = 0;

                    int currentDataIndex = 0;

                    int newValue = 0;

                    int valueCount = 0;

                    // Entries per slot, as a fraction. With 100 entries and 20 slots it is 5.
                    double currentCount = ((double)dataLength) / (double)currentMaxIndex;

                    String toolTip = "";

                    bool hasTip = false;

                    for (int i = 0; i < currentMaxIndex; i++)
                    {
                        // The end bound is inclusive and currentDataIndex carries over between
                        // slots. With 5 per slot, slot 0 takes indices 0 to 5 and slot 1 takes 6
                        // to 10.
                        currentMaxDataIndex = (int)Math.Round((i + 1) * currentCount);

                        valueCount = 0;
                        newValue = 0;
                        toolTip = "";

                        while (currentDataIndex <= currentMaxDataIndex && currentDataIndex < dataLength)
                        {
                            hasTip = false;

                            // Nonzero entries go into the tooltip, one per line. Only they add to
                            // newValue and valueCount, so zeros do not lower the average.
                            if (valueCount == 0)
                            {
                                if (_data[minIndex + currentDataIndex] > 0)
                                {
                                    toolTip = (minIndex + currentDataIndex - 32768) + " : " + _data[minIndex + currentDataIndex];
                                    hasTip = true;
                                }
                            }
                            else
                            {
                                if (_data[minIndex + currentDataIndex] > 0)
                                {
                                    toolTip += Environment.NewLine + (minIndex + currentDataIndex - 32768) + " : " + _data[minIndex + currentDataIndex];
                                    hasTip = true;
                                }
                            }

                            if (hasTip)
                            {
                                newValue += _data[minIndex + currentDataIndex];
                                valueCount++;
                            }
                            currentDataIndex++;
                        }

                        if (newValue  > 0)
                        {
                            if (max == 1)
                            {
                                currentHeight = Histogram.ActualHeight;
                            }
                            else
                            {
                                // The slot's height uses the average of its nonzero counts in the
                                // same linear mapping as the other layouts.
                                currentHeight = ((double)newValue / (double)valueCount - 1) * (Histogram.ActualHeight - MinHistogramHeight) / (max - 1) + MinHistogramHeight;
                            }

                            Rectangle rect = createRect(currentOffset, MinHistogramWidth, currentHeight);
                            
                            rect.ToolTip = toolTip;

                            Histogram.Children.Add(rect);
                        }

                        currentOffset += MinHistogramWidth;
                    }
                }
            }
        }
        
        /// <summary>
        /// The left margin sets the horizontal position and bottom alignment makes the bar rise
        /// from the base. Colours come from application resources, which must hold these keys as
        /// SolidColorBrush.
        /// </summary>
        private Rectangle createRect(double offset,double width,double height)
        {
            Rectangle rect = new Rectangle();
            rect.Stroke = (SolidColorBrush)Application.Current.Resources["res_Histogram_Item_BorderC"];
            rect.Fill = (SolidColorBrush)Application.Current.Resources["res_Histogram_Item_FillC"];
            rect.MouseEnter += new MouseEventHandler(rect_MouseEnter);
            rect.MouseLeave += new MouseEventHandler(rect_MouseLeave);
            rect.StrokeThickness = 0;
            rect.HorizontalAlignment = HorizontalAlignment.Left;
            rect.VerticalAlignment = VerticalAlignment.Bottom;
            rect.Width = width;
            rect.Height = height;
            rect.Margin = new Thickness(offset, 0, 0, 0);
            return rect;
        }
        
        /// <summary>
        /// Hover feedback: the border is shown only while the pointer is over the bar.
        /// </summary>
        void rect_MouseLeave(object sender, MouseEventArgs e)
        {
            Rectangle rect = sender as Rectangle;
            rect.StrokeThickness = 0;
        }

        void rect_MouseEnter(object sender, MouseEventArgs e)
        {
            Rectangle rect = sender as Rectangle;
            rect.StrokeThickness = 1;
        }
        
        /// <summary>
        /// Recolours the first child shape of the exit Canvas with the hover colour resource.
        /// </summary>
        private void Exit_MouseEnter(object sender, MouseEventArgs e)
        {
            Canvas exit = sender as Canvas;
            ((Shape)exit.Children[0]).Fill = new SolidColorBrush((Color)Application.Current.Resources["HeaderControlHoverColor"]);
        }
        
        private void Exit_MouseLeave(object sender, MouseEventArgs e)
        {
            Canvas exit = sender as Canvas;
            ((Shape)exit.Children[0]).Fill = new SolidColorBrush((Color)Application.Current.Resources["HeaderControlNormalColor"]);
        }

        /// <summary>
        /// Raised when the exit element is clicked, with null event args.
        /// </summary>
        public event EventHandler onControlExit;

        private void SettingExit_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (onControlExit != null)
            {
                onControlExit(this, null);
            }
        }
    }
}
