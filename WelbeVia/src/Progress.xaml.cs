/*
 * A loading indicator that runs its "loading" storyboard resource between Start and Stop calls and
 * recolors its child shapes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace WelbeVia
{
	public partial class Progress : UserControl
	{
		public Progress()
		{
			this.InitializeComponent();
		}

        public bool isRunning { get; set; }

        public void Start()
        {
            // The flag makes a repeated Start a no-op instead of restarting the animation.
            if (!isRunning)
            {
                isRunning = true;
                ((System.Windows.Media.Animation.Storyboard)(this.Resources["loading"])).Begin();
            }
        }

        public void Stop()
        {
            if (isRunning)
            {
                isRunning = false;
                ((System.Windows.Media.Animation.Storyboard)(this.Resources["loading"])).Stop();
            }
        }

        public Color ShapeColor
        {
            // Reads only the color of the path element, so it assumes its Fill is a
            // SolidColorBrush.
            get { return ((SolidColorBrush)this.path.Fill).Color; }
            set { 
                // Every child of progress is cast to Path and gets its own new brush.
                for (int c = 0; c < this.progress.Children.Count; c++)
                {
                    ((Path)this.progress.Children[c]).Fill = new SolidColorBrush(value);
                }
            }
        }
	}
}
