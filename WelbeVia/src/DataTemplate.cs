using System.ComponentModel;

namespace WelbeVia
{
    /// <summary>
    /// One row of the import grids: a file found on the card or the FTP server.
    /// </summary>
    public class DataTemplate : INotifyPropertyChanged
    {
        private bool _selected;

        /// <summary>
        /// The source's own record: an ezShareImport.FileIfo, or the FTP folder of the file.
        /// </summary>
        public object Data { get; set; }

        public string FileName { get; set; }

        public bool Selected
        {
            get { return _selected; }
            set
            {
                if (_selected != value)
                {
                    _selected = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Selected"));
                    }
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
