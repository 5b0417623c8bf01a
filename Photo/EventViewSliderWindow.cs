/*
 * A small owned window with two track bars bound to an EventViewSettings instance, whose TryButton
 * raises TrySetting so the owner can apply the current values. It keeps its screen position and
 * whether it was open in PhotoSettings. OnLoad places the window and records it as shown, and
 * OnFormClosing stores its location and whether it should reopen.
 */
using System;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls;
using System.Windows.Forms;
using System.Drawing;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    public partial class EventViewSliderWindow : SubWindowBase
    {
        /// <summary>
        /// シートの距離が変更されたときに発生
        /// </summary>
        public event EventHandler TrySetting;

        public EventViewSliderWindow()
            :base()
        {
            InitializeComponent();
        }

        private bool m_closeReason;
        /// <summary>
        /// ウインドウ状態
        /// </summary>
        public bool WindowStateIsTrue
        {
            get
            {
                return m_closeReason;
            }
            set
            {
                m_closeReason = value;
            }
        }

        private EventViewSettings m_eventViewSetting;
        /// <summary>
        /// イベントビューの対象データ
        /// </summary>
        public EventViewSettings EventViewSetting
        {
            get { return m_eventViewSetting; }
            set { m_eventViewSetting = value;
            // Rebinding the BindingSource makes the track bars read their ranges and values from
            // this instance and write slider moves back into it; until this is set they are bound
            // only to the type.
            SettingDataBindingSource.DataSource = value;}
        }

        /// <summary>
        /// 読込
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            PhotoSettings photoSettings = new PhotoSettings();
            if (photoSettings != null)
            {
                if (photoSettings.SliderWindowLocation == PhotoSettings.InvalidLocation)
                {
                    // With no saved position, the window goes to the owner's left edge with its
                    // bottom aligned to the owner's bottom; for example, an owner at Y 50 that is
                    // 600 high and a window 120 high give Y 530. Owner must be set before the
                    // window loads, or this branch throws NullReferenceException.
                    Point p = this.Owner.DesktopLocation;
                    Point p1 = new Point(this.Owner.DesktopLocation.X,
                        this.Owner.Height - this.Height + p.Y);
                    this.DesktopLocation = p1;
                }
                else
                {
                    Point p = photoSettings.SliderWindowLocation;
                    this.DesktopLocation = p;
                }
                photoSettings.ShowSliderWindow = true;
                photoSettings.Save();
            }
        }

        /// <summary>
        /// 終了
        /// </summary>
        /// <param name="e"></param>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            PhotoSettings photoSettings = new PhotoSettings();
            if (photoSettings != null)
            {
                Point p1 = this.DesktopLocation;
                photoSettings.SliderWindowLocation = p1;
                // Only a user close while WindowStateIsTrue is false clears ShowSliderWindow; a
                // close for any other reason, or with the flag set, leaves the window marked to
                // show again.
                if (e.CloseReason == CloseReason.UserClosing
                    && !WindowStateIsTrue)
                {
                    photoSettings.ShowSliderWindow = false;
                }
                else
                {
                    photoSettings.ShowSliderWindow = true;
                }
                photoSettings.Save();
            }
            base.OnFormClosing(e);
        }


        protected void OnTrySetting(EventArgs e)
        {
            // The null check skips raising when TrySetting has no subscribers.
            if (TrySetting != null)
                TrySetting(this, e);
        }

        private void Initialize()
        { 
        }

        private void TryButton_Click(object sender, EventArgs e)
        {
            OnTrySetting(e);
        }
    }
}
