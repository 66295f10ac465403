/*
 * Holds one image file's metadata for a bound list: infrared and visible-light brushes,
 * temperature and emissivity settings, fusion offsets and zooms, GPS text and optional audio. Only
 * irImage and vlImage raise PropertyChanged, so bindings to the other properties do not see later
 * changes. Setting vlImage also sets VLShow, and setting Emiss rebuilds EmissTxt. ImagesDispose
 * drops both brushes and disposes the audio stream.
 */
using System;
using PelmeVik.MeasureControlLib;
namespace WelbeVia
{
	/// <summary>
	/// 图片列表界面中的数据模板
	/// </summary>
	public class ImageFileDataTemplate : System.ComponentModel.INotifyPropertyChanged
	{
		private System.DateTime _ModifyTime;	//文件内部修改时间，优先于direcotry显示的时间

		private System.Windows.Media.ImageBrush _irImage;
		private System.Windows.Media.ImageBrush _vlImage;

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		private void NotifyPropertyChanged(string info)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(info));
			}
		}

		public string FileName { get; set; }
		public string FileFullName { get; set; }

		public System.DateTime ModifyTime
		{
			get
			{
				// Returns the later of the two times, so a default (unset) _ModifyTime falls back
				// to CreateTime.
				if (_ModifyTime >= this.CreateTime)
				{
					return _ModifyTime;
				}
				return this.CreateTime;
			}
			set
			{
				if (this._ModifyTime != value)
				{
					_ModifyTime = value;
				}
			}
		}

		/// <summary>
		/// 文件创建时间
		/// </summary>
		public System.DateTime CreateTime { get; set; }
		public string Device { get; set; }
		public string FileSize { get; set; }

		public System.Windows.Media.ImageBrush irImage
		{
			get
			{
				return _irImage;
			}
			set
			{
				if (this._irImage != value)
				{
					_irImage = value;
					this.NotifyPropertyChanged("irImage");
				}
			}
		}

		public System.Windows.Media.ImageBrush vlImage
		{
			get
			{
				return _vlImage;
			}
			set
			{
				if (this._vlImage != value)
				{
					_vlImage = value;
					this.NotifyPropertyChanged("vlImage");
				}

				// Runs even when the value is unchanged, so VLShow always matches whether a
				// visible-light brush is present. VLShow itself raises no change notification.
				if (this._vlImage == null)
				{
					VLShow = System.Windows.Visibility.Collapsed;
				}
				else
				{
					VLShow = System.Windows.Visibility.Visible;
				}
			}
		}

		/// <summary>
		/// 可见光图片能否可见
		/// </summary>
		public System.Windows.Visibility VLShow { get; private set; }

		/// <summary>
		/// 图片的重点级别，级别越高越是需要关注
		/// </summary>
		public int ImportantLevel { get; set; }
		public string irDeviceSize { get; set; }
		public System.Collections.Generic.List<AnalyserFormat> analyserList { get; set; }
		public float MaxT { get; set; }
		public float MinT { get; set; }
		public int paletteIndex { get; set; }
		public int TRangeMin { get; set; }
		public int TRangeMax { get; set; }
		public int Ambient { get; set; }
		/// <summary>
		/// Starting at -1 means the first assignment of any other value fills EmissTxt. Until then
		/// EmissTxt stays null.
		/// </summary>
		private int _Emiss = -1;
		public int Emiss
		{
			get
			{
				return _Emiss;
			}
			set
			{
				if (_Emiss != value)
				{
					_Emiss = value;
					// Turns a hundredths value into a two-decimal string in the current culture,
					// e.g. 95 gives "0.95" and 100 gives "1.00".
					EmissTxt = (_Emiss / 100.0f).ToString("F2");
				}
			}
		}
		public string EmissTxt { get; private set; }
		public int Humidity { get; set; }
		public int Distance { get; set; }
		public double DistanceWithUnit { get; set; }
		public string vlDeviceSize { get; set; }
		/// <summary>
		/// 保存的图片上的标签
		/// </summary>
		public string Remark { get; set; }
		public bool GPSOn { get; set; }
		public string GPSTxt { get; set; }

		public int FusionType { get; set; }
		public int FusionIROffsetX { get; set; }
		public int FusionIROffsetY { get; set; }
		public float FusionIRZoomX { get; set; }
		public float FusionIRZoomY { get; set; }
		public float FusionIROpacity { get; set; }

		public int FusionVLOffsetX { get; set; }
		public int FusionVLOffsetY { get; set; }
		public float FusionVLZoomX { get; set; }
		public float FusionVLZoomY { get; set; }
		public float FusionVLOpacity { get; set; }

		public ImageFileDataTemplate()
		{
			// Starts collapsed because no visible-light brush exists until vlImage is assigned.
			VLShow = System.Windows.Visibility.Collapsed;
		}

		public bool audioOn { get; set; }   //音频文件是否开启
		public System.IO.MemoryStream audioData { get; set; }

		/// <summary>
		/// 释放文件所占用的资源
		/// </summary>
		public void ImagesDispose()
		{
			if (this.irImage != null)
			{
				// Goes through the property, so bindings are told irImage is now null.
				this.irImage = null;
			}

			if (this._vlImage != null)
			{
				// Clears the field directly, so no notification is raised and VLShow keeps its
				// last value.
				this._vlImage = null;
			}

			if (this.audioData != null)
			{
				// The stream is disposed before the reference is cleared, which releases its
				// buffer here.
				this.audioData.Dispose();
				this.audioData = null;
			}
		}
	}

}
