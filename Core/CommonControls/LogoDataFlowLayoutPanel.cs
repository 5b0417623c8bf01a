/*
 * Shows each LogoData in a read-only observable collection as a PictureBox in a flow layout. Each
 * box's image and visibility are bound to its item, and its size mode, size and margin are bound
 * to the panel's own properties. Setting DataSource removes all existing picture boxes and builds
 * new ones from the items present at that moment. The property setters raise PropertyChanged so
 * that the bindings can carry later changes of SizeMode, PictureBoxSize and PicturBoxMargin to
 * every box.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    public sealed class LogoDataFlowLayoutPanel : FlowLayoutPanel, INotifyPropertyChanged
    {
        private ReadOnlyObservableCollection<LogoData> m_dataSource;

        public LogoDataFlowLayoutPanel()
        {
            Initialize();
        }

        public ReadOnlyObservableCollection<LogoData> DataSource
        {
            get { return m_dataSource; }
            set 
            {
                if (m_dataSource != value)
                {
                    // The old boxes are removed before the new ones are added. Assigning null
                    // leaves the panel empty, and assigning the current collection again does
                    // nothing.
                    UnRegisterDataSource(m_dataSource);
                    RegisterDataSource(value);
                    m_dataSource = value;
                }
            }
        }

        private Padding m_picturBoxMargin;

        [DefaultValue("2")]
        [Category("PictureBox")]
        public Padding PicturBoxMargin
        {
            get { return m_picturBoxMargin; }
            set
            {
                m_picturBoxMargin = value;
                // Raising PropertyChanged is what lets the Margin bindings made in
                // RegisterDataSource update the boxes that already exist.
                OnPropertyChanged(new PropertyChangedEventArgs("PicturBoxMargin"));
            }
        }

        private PictureBoxSizeMode m_sizeMode;

        [Category("PictureBox")]
        [DefaultValue("AutoSize")]
        public PictureBoxSizeMode SizeMode
        {
            get { return m_sizeMode; }
            set
            {
                m_sizeMode = value;
                OnPropertyChanged(new PropertyChangedEventArgs("SizeMode"));
            }
        }

        private Size m_pictureBoxSize;

        [Category("PictureBox")]
        [DefaultValue("10,10")]
        public Size PictureBoxSize
        {
            get { return m_pictureBoxSize; }
            set
            {
                m_pictureBoxSize = value;
                OnPropertyChanged(new PropertyChangedEventArgs("PictureBoxSize"));
            }
        }

        #region INotifyPropertyChanged メンバ

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        protected void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        private void RegisterDataSource(ReadOnlyObservableCollection<LogoData> dataSource)
        {
            if (dataSource != null)
            {
                foreach (LogoData logoData in dataSource)
                {
                    PictureBox pictureBox = new PictureBox();
                    pictureBox.DataBindings.Add(new Binding("Image", logoData, "LogoImage"));
                    pictureBox.DataBindings.Add(new Binding("Visible", logoData, "Visible"));
                    pictureBox.DataBindings.Add(new Binding("SizeMode", this, "SizeMode"));
                    // In CenterImage mode the size is set once instead of bound. The flow axis
                    // takes the image's extent and the cross axis takes the panel setting: for
                    // example, TopDown with PictureBoxSize 10x10 and a 40x20 image gives a 10x20
                    // box, and later PictureBoxSize changes do not reach it.
                    if (this.SizeMode == PictureBoxSizeMode.CenterImage)
                    {
                        switch (this.FlowDirection)
                        {
                            case FlowDirection.BottomUp:
                            case FlowDirection.TopDown:
                                pictureBox.Size = new Size(this.PictureBoxSize.Width, logoData.LogoImage.Height);
                                break;

                            default:
                                pictureBox.Size = new Size(logoData.LogoImage.Width, this.PictureBoxSize.Height);
                                break;
                        }
                    }
                    else
                    {
                        pictureBox.DataBindings.Add(new Binding("Size", this, "PictureBoxSize"));
                    }
                    pictureBox.DataBindings.Add(new Binding("Margin", this, "PicturBoxMargin"));
                    // Boxes are appended in the collection's order, which is the order they take
                    // in the flow.
                    this.Controls.Add(pictureBox);
                }
            }
        }

        private void UnRegisterDataSource(ReadOnlyObservableCollection<LogoData> dataSource)
        {
            // Removes and disposes every child control, whatever collection is passed.
            Control[] children = new Control[this.Controls.Count];
            this.Controls.CopyTo(children, 0);
            // Clear only detaches the children, so each one is then unbound and disposed through
            // the copied array.
            this.Controls.Clear();
            foreach (Control child in children)
            {
                child.DataBindings.Clear();
                child.Dispose();
            }
        }

        /// <summary>
        /// Called once from the constructor. It goes through the setters, so PropertyChanged is
        /// raised, but no handler can be attached yet at that point.
        /// </summary>
        private void Initialize()
        {
            PicturBoxMargin = new Padding(2);
            SizeMode = PictureBoxSizeMode.AutoSize;
            PictureBoxSize = new Size(10, 10);
        }
    }
}
