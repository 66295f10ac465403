using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;

namespace PelmeVik.Pic3DShowControlLib
{
    /// <summary>
    /// Shows a grey image as a surface whose height is each pixel's grey value, coloured through
    /// the palette.
    /// </summary>
    public partial class Pic3DShowControl : UserControl
    {
        private static readonly Point3D NoPoint = new Point3D(-1, -1, -1);

        /// <summary>
        /// Height of the surface at grey 255; the longer image side spans 2.
        /// </summary>
        private const double MaxHeight3D = 0.5;

        private int _width;
        private int _height;
        private double _scale;
        private byte[] _y8;

        public Pic3DShowControl()
        {
            InitializeComponent();
            CurrPoint = NoPoint;
        }

        /// <summary>
        /// The pixel under the mouse (X, Y) and its grey value (Z); all -1 when over none.
        /// </summary>
        public Point3D CurrPoint { get; private set; }

        public event EventHandler CurrPosChanged;

        /// <summary>
        /// Builds the surface from every rx-th column and ry-th row of the image. paletteData
        /// holds 256 colours of four bytes (blue, green, red, unused).
        /// </summary>
        public void SetParam(int width, int height, byte[] y8, byte[] paletteData, int rx, int ry)
        {
            _width = width;
            _height = height;
            _y8 = y8;
            _scale = 2.0 / Math.Max(width, height);

            MeshGeometry3D mesh = new MeshGeometry3D();
            int columns = (width - 1) / rx + 1;
            int rows = (height - 1) / ry + 1;
            for (int j = 0; j < rows; j++)
            {
                for (int i = 0; i < columns; i++)
                {
                    int x = i * rx;
                    int y = j * ry;
                    byte grey = y8[y * width + x];
                    mesh.Positions.Add(new Point3D((x - width / 2.0) * _scale, (height / 2.0 - y) * _scale, grey / 255.0 * MaxHeight3D));
                    mesh.TextureCoordinates.Add(new Point((grey + 0.5) / 256, 0.5));
                }
            }
            for (int j = 0; j < rows - 1; j++)
            {
                for (int i = 0; i < columns - 1; i++)
                {
                    int p = j * columns + i;
                    mesh.TriangleIndices.Add(p);
                    mesh.TriangleIndices.Add(p + columns);
                    mesh.TriangleIndices.Add(p + 1);
                    mesh.TriangleIndices.Add(p + 1);
                    mesh.TriangleIndices.Add(p + columns);
                    mesh.TriangleIndices.Add(p + columns + 1);
                }
            }

            // The palette as a 256 x 1 texture; absolute units keep grey g at u = g / 256.
            ImageBrush brush = new ImageBrush(BitmapSource.Create(256, 1, 96, 96, PixelFormats.Bgr32, null, paletteData, 256 * 4));
            brush.ViewportUnits = BrushMappingMode.Absolute;
            brush.Viewport = new Rect(0, 0, 1, 1);
            DiffuseMaterial material = new DiffuseMaterial(brush);
            surface.Geometry = mesh;
            surface.Material = material;
            surface.BackMaterial = material;
        }

        public void Reset()
        {
            surface.Geometry = null;
            surface.Material = null;
            surface.BackMaterial = null;
            _y8 = null;
            SetCurrPoint(NoPoint);
        }

        public BitmapSource GetControlImage()
        {
            RenderTargetBitmap bitmap = new RenderTargetBitmap((int)Layout.ActualWidth, (int)Layout.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(Layout);
            return bitmap;
        }

        private void Layout_MouseMove(object sender, MouseEventArgs e)
        {
            Point3D point = NoPoint;
            RayMeshGeometry3DHitTestResult hit = VisualTreeHelper.HitTest(viewport, e.GetPosition(viewport)) as RayMeshGeometry3DHitTestResult;
            if (hit != null && _y8 != null)
            {
                int x = Math.Max(0, Math.Min(_width - 1, (int)Math.Round(hit.PointHit.X / _scale + _width / 2.0)));
                int y = Math.Max(0, Math.Min(_height - 1, (int)Math.Round(_height / 2.0 - hit.PointHit.Y / _scale)));
                point = new Point3D(x, y, _y8[y * _width + x]);
            }
            SetCurrPoint(point);
        }

        private void Layout_MouseLeave(object sender, MouseEventArgs e)
        {
            SetCurrPoint(NoPoint);
        }

        private void SetCurrPoint(Point3D point)
        {
            if (CurrPoint != point)
            {
                CurrPoint = point;
                if (CurrPosChanged != null)
                {
                    CurrPosChanged(this, EventArgs.Empty);
                }
            }
        }
    }
}
