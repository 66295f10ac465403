using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WelbeVia
{
    /// <summary>
    /// The strip of template slots under the report pages. Slot 0 is the built-in template, the
    /// others hold saved templates, and one empty slot after the last filled one adds a template.
    /// </summary>
    public partial class TemplateSelectionControl : UserControl
    {
        /// <summary>
        /// Gap in units around and between the slots.
        /// </summary>
        private const int Interval = 10;
        private List<Template> _Templates = new List<Template>();
        private int _Columns = 1;

        public event EventHandler OnTemplateSelected;
        public event EventHandler OnTemplateAdd;
        public event EventHandler OnTemplateDel;

        /// <summary>
        /// Starts with the empty add slot, so the strip has a height before any template is set.
        /// </summary>
        public TemplateSelectionControl()
        {
            InitializeComponent();
            AddTemplate();
        }

        private void AddTemplate()
        {
            Template temp = new Template();
            // Set before any image, since the delete button follows it only at the next Image
            // assignment. Slot 0, the built-in template, cannot be deleted.
            temp.CanDelete = _Templates.Count > 0;
            temp.OnTemplateSelected += new EventHandler(temp_OnTemplateSelected);
            temp.OnTemplateAdd += new EventHandler(temp_OnTemplateAdd);
            temp.OnTemplateDel += new EventHandler(temp_OnTemplateDel);
            _Templates.Add(temp);
            Layout.Children.Add(temp);
            PlaceTemplates();
        }

        /// <summary>
        /// Fills slot index with the template's preview and path (null for the built-in one),
        /// creating the slots up to it and an empty add slot after it when it is the last.
        /// </summary>
        public void SetTemplateImage(int index, ImageBrush image, string path)
        {
            while (_Templates.Count <= index + 1)
            {
                AddTemplate();
            }
            _Templates[index].Tag = path;
            _Templates[index].Image = image;
        }

        /// <summary>
        /// Selects a filled slot and raises OnTemplateSelected as a click on it does. An empty slot
        /// or the slot already selected changes nothing.
        /// </summary>
        public void SetSelectIndex(int index)
        {
            if (index >= 0 && index < _Templates.Count && _Templates[index].Image != null && !_Templates[index].Selected)
            {
                _Templates[index].Selected = true;
                temp_OnTemplateSelected(_Templates[index], null);
            }
        }

        /// <summary>
        /// Index of the selected slot, or -1 when none is.
        /// </summary>
        public int GetSelectIndex()
        {
            for (int i = 0; i < _Templates.Count; i++)
            {
                if (_Templates[i].Selected)
                {
                    return i;
                }
            }
            return -1;
        }

        public int GetIndexOfTemplate(Template template)
        {
            return _Templates.IndexOf(template);
        }

        /// <summary>
        /// Lays the slots out in rows across the strip's width and returns the height they need,
        /// or 0 while the width is not known yet.
        /// </summary>
        public int updateLayout()
        {
            double width = ActualWidth;
            // The holder's new width reaches ActualWidth only at the next layout pass.
            Border holder = Parent as Border;
            if (holder != null && !double.IsNaN(holder.Width))
            {
                width = holder.Width - holder.BorderThickness.Left - holder.BorderThickness.Right;
            }
            if (width <= 0)
            {
                return 0;
            }
            _Columns = Math.Max(1, (int)((width - Interval) / (_Templates[0].Width + Interval)));
            PlaceTemplates();
            int rows = (_Templates.Count + _Columns - 1) / _Columns;
            return (int)(rows * (_Templates[0].Height + Interval));
        }

        private void PlaceTemplates()
        {
            for (int i = 0; i < _Templates.Count; i++)
            {
                Canvas.SetLeft(_Templates[i], Interval + (i % _Columns) * (_Templates[i].Width + Interval));
                Canvas.SetTop(_Templates[i], Interval + (i / _Columns) * (_Templates[i].Height + Interval));
            }
        }

        /// <summary>
        /// The clicked slot has already selected itself; the others are cleared.
        /// </summary>
        private void temp_OnTemplateSelected(object sender, EventArgs e)
        {
            for (int i = 0; i < _Templates.Count; i++)
            {
                if (_Templates[i] != sender)
                {
                    _Templates[i].Selected = false;
                }
            }
            if (OnTemplateSelected != null)
            {
                OnTemplateSelected(sender, null);
            }
        }

        private void temp_OnTemplateAdd(object sender, EventArgs e)
        {
            if (OnTemplateAdd != null)
            {
                OnTemplateAdd(sender, null);
            }
        }

        /// <summary>
        /// A deleted selected template hands the selection back to the built-in one. The event is
        /// raised while the slot still holds its path, then the slot becomes an empty add slot.
        /// </summary>
        private void temp_OnTemplateDel(object sender, EventArgs e)
        {
            Template temp = sender as Template;
            if (temp.Selected)
            {
                SetSelectIndex(0);
            }
            if (OnTemplateDel != null)
            {
                OnTemplateDel(temp, null);
            }
            temp.Image = null;
            temp.Tag = null;
            // Only one empty slot stays after the last filled one.
            while (_Templates.Count > 1 && _Templates[_Templates.Count - 1].Image == null && _Templates[_Templates.Count - 2].Image == null)
            {
                Layout.Children.Remove(_Templates[_Templates.Count - 1]);
                _Templates.RemoveAt(_Templates.Count - 1);
            }
        }
    }
}
