/*
 * Builds the TV recording filter panel in code. Each Add helper creates a control and wires its
 * change event to write into a search condition through Change. It also registers a show action
 * that copies that condition back into the control. ShowConditions runs every show action, both at
 * construction and whenever any condition raises PropertyChanged. The m_showing flag stops either
 * direction from feeding back into the other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;

namespace Com.Pelvitia.PC.MediaSurfing2.TVVideo
{
    /// <summary>
    /// 絞込みウィンドウの TV 録画の条件: 番組名、ジャンル、放送局、視聴済みかどうか、録画の期間と時刻。
    /// 画面の変更は条件に書き、条件の変更 (保存した条件に戻す、初期の条件にする) は画面に映す。
    /// </summary>
    public class TVVideoSearchConditionControl : SearchConditionViewItemBase
    {
        SearchConditionController m_controller;
        /// <summary>
        /// One entry per input control, in creation order. ShowConditions runs them all to copy the
        /// conditions into the controls.
        /// </summary>
        List<Action> m_showActions = new List<Action>();
        /// <summary>
        /// True while Change is running a write or a redisplay. Any nested Change call returns
        /// without doing anything.
        /// </summary>
        bool m_showing;
        /// <summary>
        /// Kept so VerifyCondition can move focus to the end date.
        /// </summary>
        DateTimePicker m_endingDatePicker;

        public TVVideoSearchConditionControl(SearchConditionController controller)
        {
            m_controller = controller;
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Location = new Point(6, 18);
            this.Size = new Size(383, 292);

            // Condition<T> takes the first condition of each type from the controller. The
            // controller must therefore already hold one of each type used here, or First throws
            // InvalidOperationException. The lists sit at tops 0, 68 and 136, and the last one
            // ends at 184, just above the check boxes at 188.
            AddList("番組名", 0, 64, Condition<TitleSearchCondition>(), title => title);
            AddList("ジャンル", 68, 64, Condition<TVGenreSearchCondition>(), genre => genre.MainCategoryName);
            AddList("放送局", 136, 48, Condition<BroadcastStationSearchCondition>(), station => station.Name);

            // The lambdas below capture the condition instances found at this point.
            BooleanValueSearchCondition watched = Condition<BooleanValueSearchCondition>();
            AddLabel("視聴", 190);
            AddCheckBox("視聴済み", 64, 188, () => watched.SearchingForTrue, value => watched.SearchingForTrue = value);
            AddCheckBox("未視聴", 160, 188, () => watched.SearchingForFalse, value => watched.SearchingForFalse = value);

            DateTimePeriodSearchCondition period = Condition<DateTimePeriodSearchCondition>();
            AddLabel("録画期間", 216);
            AddPicker(DateTimePickerFormat.Short, 64, 212, () => period.BeginningDate, value => period.BeginningDate = value);
            m_endingDatePicker = AddPicker(DateTimePickerFormat.Short, 204, 212, () => period.EndingDate, value => period.EndingDate = value);

            TimeOfDayPeriodSearchCondition timeOfDay = Condition<TimeOfDayPeriodSearchCondition>();
            AddLabel("録画時刻", 242);
            // A time picker needs a DateTime, so the stored TimeSpan is added to today; a
            // BeginningTime of 21:30 shows as today at 21:30. Only value.TimeOfDay is written
            // back, so the date part is dropped.
            AddPicker(DateTimePickerFormat.Time, 64, 238, () => DateTime.Today + timeOfDay.BeginningTime, value => timeOfDay.BeginningTime = value.TimeOfDay);
            AddPicker(DateTimePickerFormat.Time, 204, 238, () => DateTime.Today + timeOfDay.EndingTime, value => timeOfDay.EndingTime = value.TimeOfDay);

            // The foreach casts each element, so every condition in the list must implement
            // INotifyPropertyChanged. Every condition is subscribed, not only the ones shown, and
            // Dispose removes the same handlers.
            foreach (INotifyPropertyChanged condition in m_controller.SearchConditions)
            {
                condition.PropertyChanged += Condition_PropertyChanged;
            }
            // Fills every control from the current conditions; its Change wrapper keeps the
            // resulting control events from writing back.
            ShowConditions();
        }

        public override ISearchCondition SearchCondition
        {
            // Exposes the whole controller, not a single condition.
            get { return m_controller; }
        }

        /// <summary>OK・適用で、録画期間の開始日が終了日より後ならメッセージを出し、終了日を入力できるようにして false を返す (ウィンドウは閉じない)。</summary>
        public override bool VerifyCondition()
        {
            DateTimePeriodSearchCondition period = Condition<DateTimePeriodSearchCondition>();
            // A disabled panel passes without any check. The period is fetched again here rather
            // than captured.
            if (!this.Enabled || period.VerifyValidCondition(period.BeginningDate, period.EndingDate))
            {
                return true;
            }
            // Passing this as the owner ties the message box to the filter window. Both texts come
            // from resources.
            MessageBox.Show(this, TVVideoResources.GetString("InvalidPeriodMessage"), TVVideoResources.GetString("ServiceDisplayName"));
            m_endingDatePicker.Focus();
            return false;
        }

        T Condition<T>()
        {
            return m_controller.SearchConditions.OfType<T>().First();
        }

        void AddLabel(string text, int top)
        {
            Label label = new Label();
            label.Text = text;
            label.Bounds = new Rectangle(0, top, 60, 16);
            this.Controls.Add(label);
        }

        /// <summary>値の一覧のチェックで、選ばれた値の番号 (EnabledIndexes) を変える。</summary>
        void AddList<T>(string caption, int top, int height, MetadataValueListSearchCondition<T> condition, Converter<T, string> text)
        {
            AddLabel(caption, top);
            CheckedListBox list = new CheckedListBox();
            list.Bounds = new Rectangle(64, top, 305, height);
            list.CheckOnClick = true;
            // Items are added in MetadataValueList order, so list index i is the value index i
            // that EnabledIndexes stores.
            foreach (T value in condition.MetadataValueList)
            {
                list.Items.Add(text(value));
            }
            // ItemCheck fires before the item's check state changes, so e.NewValue is used instead
            // of the list's current state.
            list.ItemCheck += delegate (object sender, ItemCheckEventArgs e)
            {
                Change(delegate
                {
                    if (e.NewValue == CheckState.Checked)
                    {
                        condition.EnabledIndexes.Add(e.Index);
                    }
                    else
                    {
                        condition.EnabledIndexes.Remove(e.Index);
                    }
                });
            };
            m_showActions.Add(delegate
            {
                for (int i = 0; i < list.Items.Count; i++)
                {
                    // SetItemChecked raises ItemCheck. That event arrives inside ShowConditions'
                    // Change, so it is ignored and is not written back.
                    list.SetItemChecked(i, condition.EnabledIndexes.Contains(i));
                }
            });
            this.Controls.Add(list);
        }

        void AddCheckBox(string text, int left, int top, Func<bool> get, Action<bool> set)
        {
            CheckBox checkBox = new CheckBox();
            checkBox.Text = text;
            checkBox.Bounds = new Rectangle(left, top, 90, 20);
            // CheckedChanged also fires when a show action sets Checked, and that case is ignored
            // in the same way.
            checkBox.CheckedChanged += delegate { Change(delegate { set(checkBox.Checked); }); };
            m_showActions.Add(delegate { checkBox.Checked = get(); });
            this.Controls.Add(checkBox);
        }

        DateTimePicker AddPicker(DateTimePickerFormat format, int left, int top, Func<DateTime> get, Action<DateTime> set)
        {
            DateTimePicker picker = new DateTimePicker();
            picker.Format = format;
            // Time pickers use an up-down spinner, and date pickers keep the calendar drop-down.
            picker.ShowUpDown = format == DateTimePickerFormat.Time;
            picker.Bounds = new Rectangle(left, top, 120, 20);
            picker.ValueChanged += delegate { Change(delegate { set(picker.Value); }); };
            // Setting Value outside the picker's MinDate and MaxDate throws
            // ArgumentOutOfRangeException.
            m_showActions.Add(delegate { picker.Value = get(); });
            this.Controls.Add(picker);
            return picker;
        }

        /// <summary>画面の変更を条件に書く (条件の変更の通知で画面を書き直さない)。</summary>
        void Change(Action change)
        {
            // Trace of a user edit: the check box calls Change, the flag is set and the condition
            // is written. The condition raises PropertyChanged, which calls ShowConditions, and
            // its Change returns here, so the panel is not redrawn.
            if (m_showing)
            {
                return;
            }
            m_showing = true;
            try
            {
                change();
            }
            finally
            {
                // Cleared in finally because a throwing change would otherwise leave the flag set.
                // The panel would then ignore every later edit and refresh.
                m_showing = false;
            }
        }

        void ShowConditions()
        {
            Change(delegate
            {
                foreach (Action show in m_showActions)
                {
                    show();
                }
            });
        }

        void Condition_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on any condition redraws every control.
            ShowConditions();
        }

        /// <summary>キャンセルや閉じるボタンで閉じたときは、保存していない変更を捨てる (OK は閉じる前に保存する)。</summary>
        protected override void OnOwnerFormClosed()
        {
            m_controller.Load();
            base.OnOwnerFormClosed();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removes the same handlers the constructor added, so the shared conditions no
                // longer reference a disposed panel.
                foreach (INotifyPropertyChanged condition in m_controller.SearchConditions)
                {
                    condition.PropertyChanged -= Condition_PropertyChanged;
                }
            }
            base.Dispose(disposing);
        }
    }
}
