using System;
using System.Drawing;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    /// <summary>
    /// Represents an item in an ImageListView control.
    /// </summary>
    public class ImageListViewItem
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ImageListViewItem class.
        /// </summary>
        public ImageListViewItem()
        {
        }

        #endregion

        #region Instance Properties

        private Bitmap m_image;
        /// <summary>
        /// Gets or sets the image associated with this item.
        /// </summary>
        public Bitmap Image
        {
            get { return m_image; }
            set
            {
                // Make a copy of the passed Bitmap
                if (value != null)
                    m_image = new Bitmap(value);
                else
                    m_image = null;

                // The event is raised for every assignment, including null and an unchanged image;
                // the list view handles it by rescaling the image.
                OnImageChanged(EventArgs.Empty);
            }
        }

        private bool m_selected;
        /// <summary>
        /// Gets or sets a value indicating whether this item is selected.
        /// </summary>
        public bool Selected
        {
            get { return m_selected; }
            // These flags are only set here; the list view keeps its own selected list, which has
            // to be changed together with them.
            set { m_selected = value; }
        }

        private bool m_focused;
        /// <summary>
        /// Gets or sets a value indicating whether this item is focused.
        /// </summary>
        public bool Focused
        {
            get { return m_focused; }
            set { m_focused = value; }
        }

        private object m_tag;
        /// <summary>
        /// Gets or sets the object that contains data about the item.
        /// </summary>
        public object Tag
        {
            get { return m_tag; }
            set { m_tag = value; }
        }

        #endregion

        #region Object Events

        /// <summary>
        /// Occurs when the image of this item is changed.
        /// </summary>
        public event EventHandler ImageChanged;
        /// <summary>
        /// Raises the ImageChanged event.
        /// </summary>
        /// <param name="e">A System.EventArgs that contains the event data.</param>
        protected virtual void OnImageChanged(EventArgs e)
        {
            if (ImageChanged != null)
                ImageChanged(this, e);
        }

        #endregion
    }
}
