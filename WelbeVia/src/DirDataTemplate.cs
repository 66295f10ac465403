/*
 * Holds one node of a directory tree for data binding: a path, two visibility flags, a selection
 * string and a list of child nodes. The setters of DirTxt, AddOn, DelOn and Selected raise
 * PropertyChanged only when the new value differs, while Parent, Level and Tag change without
 * notification. Children is changed through the three child methods, each of which also raises a
 * Children notification.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace WelbeVia
{
    class DirDataTemplate : INotifyPropertyChanged
    {
        private Visibility _AddOn = Visibility.Hidden;
        private Visibility _DelOn = Visibility.Hidden;
        /// <summary>
        /// Created once per node and never replaced, since Children has no setter; the collection
        /// also raises its own change events when items are added or removed.
        /// </summary>
        private ObservableCollection<DirDataTemplate> _Children = new ObservableCollection<DirDataTemplate>();

        /// <summary>
        /// 父节点类
        /// </summary>
        public DirDataTemplate Parent
        {
            get;
            set;
        }

        /// <summary>
        /// 字节点的级别
        /// </summary>
        public int Level
        {
            get;
            set;
        }


        /// <summary>
        /// 添加文件夹是否显示
        /// </summary>
        public Visibility AddOn
        {
            get { return _AddOn; }
            set
            {
                if (_AddOn != value)
                {
                    _AddOn = value;
                    this.NotifyPropertyChanged("AddOn");
                }
            }
        }

        /// <summary>
        /// 删除文件夹是否显示
        /// </summary>
        public Visibility DelOn
        {
            get { return _DelOn; }
            set
            {
                if (_DelOn != value)
                {
                    _DelOn = value;
                    this.NotifyPropertyChanged("DelOn");
                }
            }
        }

        /// <summary>
        /// Starts as "0"; the setter compares strings by value, so assigning an equal string raises
        /// nothing.
        /// </summary>
        string _Selected = "0";

        /// <summary>
        /// 是否选择有用的文件夹
        /// </summary>
        public string Selected
        {
            get { return _Selected; }
            set
            {
                if (_Selected != value)
                {
                    _Selected = value;
                    this.NotifyPropertyChanged("Selected");
                }
            }
        }

        /// <summary>
        /// 父节点的标记
        /// </summary>
        public String Tag
        {
            get;
            set;
        }

        string _DirTxt = "";
        /// <summary>
        /// 文件夹路径
        /// </summary>
        public string DirTxt
        {
            get { return _DirTxt; }
            set
            {
                if (_DirTxt != value)
                {
                    _DirTxt = value;
                    this.NotifyPropertyChanged("DirTxt");
                }
            }
        }
        public ObservableCollection<DirDataTemplate> Children
        {

            get
            {
                return this._Children;
            }
        }

        /// <summary>
        /// Only appends to the list and allows duplicates; the caller must set the child's Parent
        /// and Level, since nothing here links them back.
        /// </summary>
        public void AddChildren(DirDataTemplate dir)
        {
            this._Children.Add(dir);
            this.NotifyPropertyChanged("Children");
        }
        public void RemoveChildren(DirDataTemplate dir)
        {
            // Removing a node that is not in the list leaves it unchanged, but the Children
            // notification below is still raised.
            this._Children.Remove(dir);
            this.NotifyPropertyChanged("Children");
        }
        public void ClearChildren()
        {
            this._Children.Clear();
            this.NotifyPropertyChanged("Children");
        }


        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String info)
        {
            // With no subscribers the event is null and the notification is dropped.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
