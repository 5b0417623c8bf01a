/*
 * Groups photo shooting times into three nested levels and stores the result per time in one
 * shared table: Z numbers events, Y numbers sub-groups inside an event, and X ranks a time inside
 * its sub-group. Calculate(collection) loads each distinct time with (0, 0, 0), and Calculate2
 * does the grouping. Calculate2 sorts the times, splits them into Z groups where a gap suddenly
 * grows, moves single times across group edges toward the closer neighbour, and merges groups
 * separated by short gaps. It then repeats the same steps for Y inside each run of equal Z, ranks
 * X inside each run of equal Y, and builds one EventRange per Z run. The X, Y and Z calculators
 * read the results afterwards through GetCorrelationValue, and each new calculation overwrites the
 * table and the range list.
 */
using System;
using System.Collections.Generic;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    //
    // テーブルの計算は、以下の世界観で計算しています。
    //
    // [重要]
    // テーブルは0から始まる。
    // X、Y、Z座標は整数です。X、Y、Z座標の計算方法の概略は以下です。
    // X軸はデータの時系列を基準に作っていきますよって感じです。同値があった場合は、同じ値をふいます。
    //

    /// <summary>
    /// PhotoMediaObjectのイベント法計算テーブル作成クラスです。
    /// </summary>
    /// <history>
    ///  <create> 2009/11/30 </create>
    /// </history>
    public class PhotoEventCorrelationTableCalculator
    {
        #region メンバ変数
        /// <summary>
        /// Optional adjuster that turns a shooting time into the date an event range starts or ends
        /// on. When it is null, ranges use the plain calendar date of the time.
        /// </summary>
        private DateTimeUtility m_DateTimeAdjuster;
        /// <summary>
        /// One entry per distinct shooting time, holding its X, Y and Z. Every step reads and
        /// writes entries by time through the Dictionary indexer, so a time must already be a key
        /// before CalculateX, CalculateZ2 or CalculateY2 reads it, or KeyNotFoundException is
        /// thrown.
        /// </summary>
        private Dictionary<DateTime, EventCorrelationValue> m_CorrelationTable;
        /// <summary>
        /// Event ranges in time order. Calculate2 clears this list and adds one range per run of
        /// consecutive equal Z, and GetZEventRange reads it by position.
        /// </summary>
        private List<EventRange> m_zEventRangeList;
        /// <summary>
        /// A Z split happens where a gap between consecutive shots is more than this many times the
        /// gap before it.
        /// </summary>
        private double m_MagnificationZ;
        /// <summary>
        /// Group boundaries whose gap is at or below this duration are merged away in the last pass
        /// of CalculateZ2.
        /// </summary>
        private TimeSpan m_MinTimeSpanGroupZ;
        /// <summary>
        /// Read only by CalculateZ, where a gap longer than this splits an event whatever the
        /// ratio.
        /// </summary>
        private TimeSpan m_MaxTimeSpanGroupZ;
        /// <summary>
        /// Y counterpart of m_MagnificationZ, applied to the times of one Z group at a time.
        /// </summary>
        private double m_MagnificationY;
        /// <summary>
        /// Y boundaries with a gap at or below this duration are merged in the last pass of
        /// CalculateY2.
        /// </summary>
        private TimeSpan m_MinTimeSpanGroupY;
        /// <summary>
        /// Read only by CalculateY, where a longer gap closes a sub-group whatever the ratio.
        /// </summary>
        private TimeSpan m_MaxTimeSpanGroupY;
        #endregion

        #region プロパティ
        /// <summary>
        /// Z軸の引き伸ばし具合の限界値を取得、または設定します。
        /// </summary>
        public double MagnificationZ
        {
            get { return m_MagnificationZ; }
            set { m_MagnificationZ = value; }
        }

        /// <summary>
        /// Y軸の引き伸ばし具合を取得、または設定します。
        /// </summary>
        public double MagnificationY
        {
            get { return m_MagnificationY; }
            set { m_MagnificationY = value; }
        }

        /// <summary>
        /// Z軸の最小となるグループ内時間を取得、または設定します。
        /// </summary>
        public TimeSpan MinTimeSpanGroupZ
        {
            get { return m_MinTimeSpanGroupZ; }
            set { m_MinTimeSpanGroupZ = value; }
        }

        /// <summary>
        /// Y軸の最小となるグループ内時間を取得、または設定します。
        /// </summary>
        public TimeSpan MinTimeSpanGroupY
        {
            get { return m_MinTimeSpanGroupY; }
            set { m_MinTimeSpanGroupY = value; }
        }

        /// <summary>
        /// Z軸の最大となるグループ内時間を取得、または設定します。
        /// </summary>
        public TimeSpan MaxTimeSpanGroupZ
        {
            get { return m_MaxTimeSpanGroupZ; }
            set { m_MaxTimeSpanGroupZ = value; }
        }

        /// <summary>
        /// Y軸の最大となるグループ内時間を取得、または設定します。
        /// </summary>
        public TimeSpan MaxTimeSpanGroupY
        {
            get { return m_MaxTimeSpanGroupY; }
            set { m_MaxTimeSpanGroupY = value; }
        }
      
        /// <summary>
        /// 日時調整クラスを取得、設定します。
        /// </summary>
        /// <history>
        ///  <create> 2009/09/03 </create>
        /// </history>
        public DateTimeUtility DateTimeAdjuster
        {
            get { return m_DateTimeAdjuster; }
            set { m_DateTimeAdjuster = value; }
        }
        #endregion

        /// <summary>
        /// PhotoMediaObjectのイベント法計算テーブル作成クラスを初期化します。
        /// </summary>
        /// <history>
        ///  <create> 2009/11/30 </create>
        /// </history>
        private PhotoEventCorrelationTableCalculator()
        {
            // With a ratio of 100, shots 10 s apart followed by a 1200 s gap (ratio 120) start a
            // new Z group, and the 10-minute minimum keeps that split because 20 minutes is
            // longer.
            this.m_MagnificationZ = 100;
            this.m_MinTimeSpanGroupZ = TimeSpan.FromMinutes(10);                   // Z軸の最小のグループ内時間
            this.m_MaxTimeSpanGroupZ = TimeSpan.FromDays(365);                     // Z軸の最大のグループ内時間

            this.m_MagnificationY = 100;
            this.m_MinTimeSpanGroupY = TimeSpan.FromSeconds(10);                // Y軸の最小のグループ内時間
            this.m_MaxTimeSpanGroupY = TimeSpan.FromDays(1);                       // Y軸の最大のグループ内時間

            // The table starts empty, so GetCorrelationValue throws until Calculate has loaded
            // times.
            m_CorrelationTable = new Dictionary<DateTime, EventCorrelationValue>();
            this.m_zEventRangeList = new List<EventRange>();
        }

        /// <summary>
        /// イベント相関値(X,Y,Z)を取得します
        /// </summary>
        /// <param name="eventCorrelationValue">取得した相関値を格納するオブジェクト</param>
        /// <param name="photoDateTime">相関値を取得したいデータの撮影日付を指定します</param>
        /// <history>
        ///  <create> 2009/11/30 </create>
        /// </history>
        public void GetCorrelationValue(ref EventCorrelationValue eventCorrelationValue, DateTime photoDateTime) 
        {
            // The result is a copy made by the copy constructor, so a caller changing X, Y or Z
            // does not change the table. The incoming ref value is ignored, and a time that was
            // never loaded makes the indexer throw KeyNotFoundException.
            eventCorrelationValue = new EventCorrelationValue(m_CorrelationTable[photoDateTime]);
        }

        /// <summary>
        /// イベント相関値(X,Y,Z)を取得します
        /// </summary>
        /// <param name="eventCorrelationValue">取得した相関値を格納するオブジェクト</param>
        /// <param name="photoInfo">相関値を取得したいデータのPhotoInfoを指定します</param>
        /// <history>
        ///  <create> 2009/11/30 </create>
        /// </history>
        public void GetCorrelationValue(ref EventCorrelationValue eventCorrelationValue, PhotoInfo photoInfo)
        {
            // A null PhotoInfo is rejected before any lookup.
            if (photoInfo == null)
            {
                throw new ArgumentNullException();
            }

            // The lookup matches PhotographingDateTime exactly, to the tick, so it must equal a
            // time loaded by Calculate.
            DateTime photoDateTime = photoInfo.PhotographingDateTime;

            eventCorrelationValue = new EventCorrelationValue(m_CorrelationTable[photoDateTime]);
        }

        /// <summary>
        /// インスタンスを初期化取得します。シングルトンクラスであるため、このインスタンスを取得します。
        /// </summary>
        /// <history>
        ///  <create> 2009/09/04 </create>
        /// </history>
        public static PhotoEventCorrelationTableCalculator Instance
        {
            // The X, Y and Z calculators all reach this one instance through their Table property,
            // so they share one table and always see the latest calculation.
            get { return s_instance; }
        }

        /// <summary>
        /// Created eagerly when the type is initialized. The constructor is private, so only this
        /// class can create instances.
        /// </summary>
        private static PhotoEventCorrelationTableCalculator s_instance = new PhotoEventCorrelationTableCalculator();

        /// <summary>
        /// データセットを指定した端点が有効に動作しなかった際に端点テーブル計算をより簡略的に回避します。
        /// </summary>
        /// <param name="photoList">計算を行う撮影日付リスト</param>
        /// <history>
        ///  <create> 2009/11/30 </create>
        /// </history>
        public void Calculate(ICollection<MediaObjectBase> photoList)
        {
            // An empty collection returns before the clear, so the previous table and event ranges
            // stay in place.
            if (photoList.Count == 0)
            {
                return;
            }
            
            // Drops the times of any earlier set. The event range list is cleared later, by
            // Calculate2.
            m_CorrelationTable.Clear();

            foreach (MediaObjectBase item in photoList)
            {
                PhotoInfo pi;
                try 
                {
                    // Each item is cast to PhotoObject to reach its PhotoInfo and shooting time.
                    pi = ((PhotoObject)item).PhotoInfo;
                    EventCorrelationValue eventCorrelationValue = null;
                    DateTime dt = pi.PhotographingDateTime;
                    // Photos with the same shooting time share one key and therefore end up with
                    // identical X, Y and Z. The TryGetValue check keeps Add from throwing on the
                    // repeated time.
                    if (!m_CorrelationTable.TryGetValue(dt, out eventCorrelationValue))
                    {
                        DateTime key = pi.PhotographingDateTime;
                        m_CorrelationTable.Add(key, new EventCorrelationValue(0, 0, 0));
                    }
                }
                catch (ArgumentException)
                {
                    // An item whose processing raises ArgumentException gets no entry of its own
                    // and the loop moves on.
                    continue;
                }
            }

            // Every entry starts at (0, 0, 0), and Calculate2 fills in the real values.
            Calculate2();
        }

        /// <summary>
        /// 撮影日付リストがすでに入っている状態で端点テーブル計算を行います。
        /// Calculate(ICollection)が呼ばれた後に再計算を行うときなどに利用してください。
        /// </summary>
        /// <history>
        ///  <create> 2009/11/30 </create>
        /// </history>
        public void Calculate()
        {
            // Reruns the grouping on the times already in the table, for example after changing
            // the magnification or minimum-span properties, without reloading photos.
            Calculate2();
        }

        /// <summary>
        /// Z軸の計算を行います。
        /// </summary>
        /// <param name="photographingDateTimeListZ">計算を行う日付リスト</param>
        /// <history>
        ///  <create> 2009/11/30 </create>
        /// </history>
        public void CalculateZ(List<DateTime> photographingDateTimeListZ)
        {
            // Sorts the caller's list in place. An empty list returns without touching the table
            // or the ranges.
            photographingDateTimeListZ.Sort();

            if (photographingDateTimeListZ.Count == 0)
            {
                return;
            }

            // 現在のイベントに属する撮影日時
            List<DateTime> tempList_ = new List<DateTime>();
            int countEventTime = 0;
            double beforeTimeSpan = 0;
            EventRange beforeEventRange = null;

            DateTime key = photographingDateTimeListZ[0];
            // The indexer setter adds or replaces the entry, so the first two times get fresh (0,
            // 0, 0) objects. Later times are reached through the getter and must already be keys.
            m_CorrelationTable[key] = new EventCorrelationValue(0, 0, 0);

            tempList_.Add(photographingDateTimeListZ[0]);

            if (1 < photographingDateTimeListZ.Count)
            {
                DateTime value2 = photographingDateTimeListZ[1];
                m_CorrelationTable[value2] = new EventCorrelationValue(0, 0, 0);
                DateTime key2 = photographingDateTimeListZ[0];
                // The first gap seeds the ratio test. The loop starts at the third time, so the
                // first two always share event 0.
                beforeTimeSpan = (photographingDateTimeListZ[1] - key2).TotalSeconds;
                tempList_.Add(photographingDateTimeListZ[1]);
            }

            // Each step compares the gap into time i with the gap into time i-1. With the
            // defaults, gaps of 30 s and then 3600 s give a ratio of 120, which is above 100, so
            // the event closes before time i.
            for (int i = 2; i < photographingDateTimeListZ.Count; i++)
            {
                DateTime key3 = photographingDateTimeListZ[i - 1];
                TimeSpan inBetweenTimeSpanZ = photographingDateTimeListZ[i] - key3;
                double afterTimeSpan = inBetweenTimeSpanZ.TotalSeconds;

                // ゼロ除算を避けるため、最小値を設定する
                if (beforeTimeSpan == 0)
                {
                    // Replacing a zero previous gap with 0.0001 s keeps the division defined. Any
                    // later positive gap then gives a very large ratio, and so a split.
                    beforeTimeSpan = 0.0001;
                }

                double tempTimeSpan = afterTimeSpan / beforeTimeSpan;
                if (double.IsNaN(tempTimeSpan))
                {
                    tempTimeSpan = 0.01;
                }

                // 間隔が急に伸びたか、最大のグループ内時間を超えたところでイベントを区切る
                if (m_MaxTimeSpanGroupZ < inBetweenTimeSpanZ || tempTimeSpan > this.m_MagnificationZ)
                {
                    if (tempList_.Count > 0)
                    {
                        // The finished event's times get their Y and X from CalculateY before the
                        // list is cleared. This runs before time i is added, so time i opens the
                        // next event.
                        this.CalculateY(tempList_);

                        EventRange eventRange = new EventRange();

                        // 日時調整
                        if (m_DateTimeAdjuster != null)
                        {
                            DateTime value = tempList_[0];
                            // The start and end dates come from the event's first and last times,
                            // because tempList_ stays in sorted order.
                            eventRange.StartDate = m_DateTimeAdjuster.AdjustDateByFirstTimeOfDay(value);

                            DateTime value3 = tempList_[tempList_.Count - 1];
                            eventRange.EndDate = m_DateTimeAdjuster.AdjustDateByFirstTimeOfDay(value3);
                        }
                        else
                        {
                            DateTime value = tempList_[0];
                            eventRange.StartDate = value.Date;

                            DateTime value3 = tempList_[tempList_.Count - 1];
                            eventRange.EndDate = value3.Date;
                        }

                        // 同日で分割されたイベントには、日内の通し番号を振る
                        if (beforeEventRange != null)
                        {
                            // When this event and the previous one both start and end on the same
                            // date, they are numbered within that day. The previous range gets 1
                            // if it is still unnumbered, and this one gets the previous number
                            // plus 1, so three same-day events read 1, 2, 3.
                            if (beforeEventRange.StartDate == beforeEventRange.EndDate &&
                                eventRange.StartDate == eventRange.EndDate &&
                                eventRange.StartDate == beforeEventRange.StartDate)
                            {
                                if (beforeEventRange.SerialNumberInDay <= 0)
                                {
                                    beforeEventRange.SerialNumberInDay = 1;
                                }
                                eventRange.SerialNumberInDay = beforeEventRange.SerialNumberInDay + 1;
                            }
                        }

                        // Ranges are appended without clearing the list here, so a direct call to
                        // CalculateZ adds to whatever an earlier run left.
                        this.m_zEventRangeList.Add(eventRange);
                        beforeEventRange = eventRange;

                        tempList_.Clear();
                        countEventTime++;
                    }
                }

                beforeTimeSpan = afterTimeSpan;

                DateTime value8 = photographingDateTimeListZ[i];
                // Time i takes the event count reached so far, which already includes a split made
                // on this step.
                m_CorrelationTable[value8].Z = countEventTime;
                tempList_.Add(value8);
            }

            // The times after the last split form the final event and are handled the same way as
            // inside the loop.
            if (tempList_.Count != 0)
            {
                this.CalculateY(tempList_);
                EventRange eventRange = new EventRange();

                if (m_DateTimeAdjuster != null)
                {
                    DateTime value = tempList_[0];
                    eventRange.StartDate = m_DateTimeAdjuster.AdjustDateByFirstTimeOfDay(value);

                    DateTime value8 = tempList_[tempList_.Count - 1];
                    eventRange.EndDate = m_DateTimeAdjuster.AdjustDateByFirstTimeOfDay(value8);
                }
                else
                {
                    DateTime value = tempList_[0];
                    eventRange.StartDate = value.Date;

                    DateTime value8 = tempList_[tempList_.Count - 1];
                    eventRange.EndDate = value8.Date;
                }

                // 同日で分割されたイベントには、日内の通し番号を振る
                if (beforeEventRange != null)
                {
                    if (beforeEventRange.StartDate == beforeEventRange.EndDate &&
                        eventRange.StartDate == eventRange.EndDate &&
                        eventRange.StartDate == beforeEventRange.StartDate)
                    {
                        if (beforeEventRange.SerialNumberInDay <= 0)
                        {
                            beforeEventRange.SerialNumberInDay = 1;
                        }
                        eventRange.SerialNumberInDay = beforeEventRange.SerialNumberInDay + 1;
                    }
                }

                this.m_zEventRangeList.Add(eventRange);
            }
        }

        /// <summary>
        /// Y軸の計算を行います。
        /// </summary>
        /// <param name="photographingDateTimeListY">計算を行う日付リスト</param>
        /// <history>
        ///  <create> 2009/11/30 </create>
        /// </history>
        public void CalculateY(List<DateTime> photographingDateTimeListY)
        {
            // Sorts the caller's list in place and returns at once when it is empty.
            photographingDateTimeListY.Sort();

            if (photographingDateTimeListY.Count == 0) 
            {
                return;
            }

            // 現在のグループに属する撮影日時
            List<DateTime> tempList_ = new List<DateTime>();
            int yValue = 0;

            DateTime key = photographingDateTimeListY[0];
            int ZValue = m_CorrelationTable[key].Z;
            // The first two times get new entries that reset X and Y to 0 but keep the Z already
            // stored. This lets CalculateY run after Z is set without losing it.
            m_CorrelationTable[key] = new EventCorrelationValue(0, 0, ZValue);
            tempList_.Add(photographingDateTimeListY[0]);

            double beforeTimeSpan = 0;
            if (1 < photographingDateTimeListY.Count)
            {
                DateTime key3 = photographingDateTimeListY[1];
                int ZValue2 = m_CorrelationTable[key3].Z;
                m_CorrelationTable[key3] = new EventCorrelationValue(0, 0, ZValue2);

                DateTime key5 = photographingDateTimeListY[0];
                beforeTimeSpan = (photographingDateTimeListY[1] - key5).TotalSeconds;
                tempList_.Add(photographingDateTimeListY[1]);
            }

            // Uses the same ratio test as CalculateZ, with MagnificationY and MaxTimeSpanGroupY (1
            // day by default). Each closed group is ranked by CalculateX before the list is
            // cleared.
            for (int i = 2; i < photographingDateTimeListY.Count; i++)
            {
                DateTime key2 = photographingDateTimeListY[i - 1];
                TimeSpan inBetweenTimeSpan = photographingDateTimeListY[i] - key2;
                double afterTimeSpan = inBetweenTimeSpan.TotalSeconds;

                // ゼロ除算を避けるため、最小値を設定する
                if (beforeTimeSpan == 0)
                {
                    beforeTimeSpan = 0.0001;
                }

                double tempTimeSpan = afterTimeSpan / beforeTimeSpan;
                if (double.IsNaN(tempTimeSpan))
                {
                    tempTimeSpan = 0.01;
                }

                // 間隔が急に伸びたか、最大のグループ内時間を超えたところでグループを区切る
                if (m_MaxTimeSpanGroupY < inBetweenTimeSpan || tempTimeSpan > this.m_MagnificationY)
                {
                    this.CalculateX(tempList_);
                    tempList_.Clear();
                    yValue++;
                }

                beforeTimeSpan = afterTimeSpan;

                DateTime key4 = photographingDateTimeListY[i];
                // Uses the getter, so time i must already be a key. Only the first two times were
                // replaced above.
                m_CorrelationTable[key4].Y = yValue;
                tempList_.Add(key4);
            }

            // Ranks the last group, which the loop never closes.
            if (tempList_.Count != 0)
            {
                this.CalculateX(tempList_);
            }
        }

        /// <summary>
        /// X軸の計算を行います。
        /// </summary>
        /// <param name="photographingDateTimeListX">計算を行う日付リスト</param>
        /// <history>
        ///  <create> 2009/11/30 </create>
        /// </history>
        public void CalculateX(List<DateTime> photographingDateTimeListX)
        {
            // Sorts in place, then sets each time's X to its index, so the earliest time gets 0
            // and three times get 0, 1 and 2. A time missing from the table makes the indexer
            // throw.
            photographingDateTimeListX.Sort();
            
            if (photographingDateTimeListX.Count == 0)
            {
                return;
            }

            for (int i = 0; i < photographingDateTimeListX.Count; i++)
            {
                DateTime key = photographingDateTimeListX[i];
                m_CorrelationTable[key].X = i;
            }
        }

        /// <summary>
        /// 計算を行います
        /// Ｚ軸、Ｙ軸、Ｘ軸を計算し、Ｚ軸ごとのイベント範囲を作成します。
        /// </summary>
        /// <history>
        ///  <create> 2010/5/5 </create>
        /// </history>
        public void Calculate2()
        {
            // Ranges from any earlier run are dropped first. If the table is empty, the method
            // returns here and the list stays empty.
            this.m_zEventRangeList.Clear();
            List<DateTime> zKeyList = new List<DateTime>();
            // The keys are copied into a list because CalculateZ2 sorts it in place, and
            // Dictionary key order is not guaranteed to be time order.
            zKeyList.AddRange(m_CorrelationTable.Keys);

            if (zKeyList.Count == 0)
            {
                return;
            }

            // After this call zKeyList is in time order, which the run detection below relies on.
            this.CalculateZ2(zKeyList);

            // 鍵一覧と対応したＺを参照し、最初のＺを覚えておく。
            DateTime startkey = zKeyList[0];
            // The Z of the earliest time starts the first run.
            int key1 = m_CorrelationTable[startkey].Z;

            List<DateTime> yKeyList = new List<DateTime>();

            // Ｚ軸が一緒のところごとにＹ軸を計算する
            foreach (DateTime key in zKeyList)
            {
                // Consecutive times with equal Z form a run, and each run goes to CalculateY2 on
                // its own, so Y and X restart from 0 in every run. For example, Z values 0, 0, 1,
                // 1, 1 give runs of two and three times.
                int nowKey = m_CorrelationTable[key].Z;
                if (nowKey != key1)
                {
                    this.CalculateY2(yKeyList);     // "nowZ"-"yKeyList"が一緒のＺ
                    yKeyList.Clear();
                    key1 = nowKey;
                }

                // The time is added after any flush, so it opens the new run. The last run is
                // flushed after the loop.
                yKeyList.Add(key);
            }

            // 最後の一塊のＹ軸を計算する。
            this.CalculateY2(yKeyList);     // "nowZ"-"yKeyList"が一緒のＺ
            yKeyList.Clear();

            // EventRangeを作ろうー。
            EventRange befEventRange = null;
            
            // befindex marks the first index of the current run, and befZ holds its Z.
            int befindex = 0;
            DateTime key2 = zKeyList[0];
            int befZ = m_CorrelationTable[key2].Z;
            
            // The loop goes one step past the end, where z is -1, so the last run is compared and
            // closed inside the loop.
            for (int index = 1; index <= zKeyList.Count; index++)
            {
                int z = -1;
                if (index < zKeyList.Count)
                {
                    DateTime key = zKeyList[index];
                    z = m_CorrelationTable[key].Z;
                }

                // A range covers indexes befindex to index-1. Ranges are made per run of
                // consecutive equal Z in time order, so GetZEventRange takes a run position.
                if (befZ != z)
                {
                    EventRange eventRange = new EventRange();

                    // 日時調整
                    if (m_DateTimeAdjuster != null)
                    {
                        DateTime value = zKeyList[befindex];
                        // Uses AdjustDateByFirstTimeOfDay when an adjuster is set; otherwise the
                        // else branch uses the calendar date.
                        DateTime value3 = m_DateTimeAdjuster.AdjustDateByFirstTimeOfDay(value);
                        eventRange.StartDate = value3;

                        DateTime value2 = zKeyList[index - 1];
                        DateTime value4 = m_DateTimeAdjuster.AdjustDateByFirstTimeOfDay(value2);
                        eventRange.EndDate = value4;
                    }
                    else
                    {
                        DateTime value = zKeyList[befindex];
                        DateTime value5 = value.Date;
                        eventRange.StartDate = value5;

                        DateTime value2 = zKeyList[index - 1];
                        eventRange.EndDate = value2.Date;
                    }

                    // 同日で分割されたイベントには、日内の通し番号を振る
                    if (befEventRange != null)
                    {
                        // Numbering applies only when both ranges start and end on one and the
                        // same date. Ranges spanning several days are never numbered here.
                        DateTime value3 = befEventRange.EndDate;
                        DateTime value4 = befEventRange.StartDate;
                        if (value3.Equals(value4) &&
                            eventRange.EndDate.Equals(eventRange.StartDate))
                        {
                            DateTime value5 = befEventRange.StartDate;
                            if (eventRange.StartDate.Equals(value5))
                            {
                                if (befEventRange.SerialNumberInDay <= 0)
                                {
                                    befEventRange.SerialNumberInDay = 1;
                                }
                                eventRange.SerialNumberInDay = befEventRange.SerialNumberInDay + 1;
                            }
                        }
                    }

                    this.m_zEventRangeList.Add(eventRange);
                    befEventRange = eventRange;

	                // The next run starts at index.
	                befZ = z;
                    befindex = index;
                }
            }
        }

        #region Z軸計算処理区
        /// <summary>
        /// Z軸の計算を行います。
        /// </summary>
        /// <param name="photographingDateTimeListZ">計算を行う日付リスト</param>
        /// <history>
        ///  <create> 2010/4/30 </create>
        /// </history>
        public void CalculateZ2(List<DateTime> photographingDateTimeListZ)
        {
            // Returns on an empty list before sorting. Otherwise the caller's list is left sorted
            // in place.
            if (photographingDateTimeListZ.Count == 0)
            {
                return;
            }

            photographingDateTimeListZ.Sort();

            // 一番最初のＺは0
            DateTime key = photographingDateTimeListZ[0];
            // Only the Z field is written here. X and Y are left for CalculateY2.
            m_CorrelationTable[key].Z = 0;

            // 二番目までのＺ軸とＺ軸の時間を計算
            double beforeTimeSpan = 0;
            if (photographingDateTimeListZ.Count > 1)
            {
                DateTime key2 = photographingDateTimeListZ[1];
                m_CorrelationTable[key2].Z = 0;
                DateTime key3 = photographingDateTimeListZ[0];
                // The gap between the first two times seeds the ratio, and both of them stay in
                // group 0.
                beforeTimeSpan = (photographingDateTimeListZ[1] - key3).TotalSeconds;
            }

            // Ｚ軸の登録
            int countEventTime = 0;
            int descriptionZ = 0;
            {
                // First pass: Z rises by one wherever a gap is more than MagnificationZ times the
                // gap before it. With the default 100, times at 0 s, 10 s, 20 s and 5000 s have
                // gaps of 10, 10 and 4980 s, giving ratios 1 and 498, so Z becomes 0, 0, 0, 1. Gap
                // length alone never splits here.
                for (int index = 2; index < photographingDateTimeListZ.Count; index++)
                {
                    DateTime key1 = photographingDateTimeListZ[index - 1];
                    TimeSpan inBetweenTimeSpan = photographingDateTimeListZ[index] - key1;
                    double afterTimeSpan = inBetweenTimeSpan.TotalSeconds;
                    
                    // Ｚ軸の差分を計算
                    if (beforeTimeSpan == 0)
                    {
                        // A zero previous gap becomes 0.0001 s so the division is defined.
                        // Distinct keys passed from Calculate2 never have zero gaps.
                        beforeTimeSpan = 0.0001;
                    }
                    double TimeGrow = afterTimeSpan / beforeTimeSpan;
                    if (float.IsNaN((float)TimeGrow))
                    {
                        TimeGrow = 0.01;
                    }
                    // Ｚ軸を変えていく
                    if (TimeGrow > m_MagnificationZ)
                    {
                        countEventTime++;
                    }
                    // Each gap becomes the base for the next ratio, so a steady series of long
                    // gaps after one split does not split again. For example, gaps of 10, 4980 and
                    // 4980 s give a second ratio of 1.
                    beforeTimeSpan = afterTimeSpan;
                    descriptionZ = countEventTime;
                    DateTime value1 = photographingDateTimeListZ[index];
                    m_CorrelationTable[value1].Z = descriptionZ;
                }
            }

            // 変化の直前の要素を、間隔の近い次のグループに合わせる
            bool logOfLastElement;

            //---- 計算済みＺ軸の補正
            if (photographingDateTimeListZ.Count > 1)
            {
                // Second pass, repeated until nothing moves. At a boundary between index and
                // index+1, element index moves to the next group if it shares its Z with the
                // element before it and its gap forward is shorter than its gap back. The pass
                // needs at least four times, and boundaries touching the last element are not
                // examined.
                do
                {
                    logOfLastElement = false;
                    // 直前に変化したＺ軸を記録しておく
                    int firstKey;
                    DateTime keyDt = photographingDateTimeListZ[1];
                    // firstKey holds the Z on the left of the boundary and is updated only where a
                    // boundary is found.
                    firstKey = m_CorrelationTable[keyDt].Z;

                    if (2 < photographingDateTimeListZ.Count - 1)
                    {
                        for (int index = 1; index + 1 < photographingDateTimeListZ.Count - 1; index++)
                        {
                            DateTime key1 = photographingDateTimeListZ[index + 1];
                            int secondKey = m_CorrelationTable[key1].Z; //次の要素

                            // 要素が変わったところを検知
                            if (firstKey != secondKey)
                            {
                                DateTime key2 = photographingDateTimeListZ[index - 1];
                                DateTime key3 = photographingDateTimeListZ[index];
                                // An element moves only when it is not alone in its group, so a
                                // move never empties a group.
                                if (m_CorrelationTable[key2].Z == m_CorrelationTable[key3].Z)
                                {
                                    // 次の要素の方が間隔が近いので、次のグループに吸収する
                                    DateTime key4 = photographingDateTimeListZ[index - 1];
                                    DateTime key5 = photographingDateTimeListZ[index];
                                    TimeSpan crevasTime = key5 - key4;
                                    double beforeRangeTime = crevasTime.TotalSeconds; //欠番の時間計測
                                    DateTime key6 = photographingDateTimeListZ[index];
                                    DateTime key7 = photographingDateTimeListZ[index + 1];
                                    crevasTime = key7 - key6;
                                    double afterRangeTime = crevasTime.TotalSeconds; //欠番の時間計測

                                    // Equal gaps leave the element where it is.
                                    if (beforeRangeTime > afterRangeTime)
                                    {
                                        DateTime key8 = photographingDateTimeListZ[index];
                                        m_CorrelationTable[key8].Z = secondKey;
                                        // Any move repeats the whole pass, because it changes the
                                        // boundaries the next scan sees.
                                        logOfLastElement = true;
                                    }
                                }
                                //要素の変更を退避
                                firstKey = secondKey;
                            }
                        }
                    }
                } while (logOfLastElement);
            }

            // 変化の先頭の要素を、間隔の近い前のグループに合わせる
            do
            {
                // Third pass, also repeated until stable. At a boundary between index-1 and index,
                // element index moves back to the previous group if it shares its Z with index+1
                // and its gap back is shorter than its gap forward, measured in ticks. Only
                // indexes 1 to Count-2 are checked, so at least three times are needed.
                logOfLastElement = false;

                DateTime firstDt = photographingDateTimeListZ[0];
                int firstKey = m_CorrelationTable[firstDt].Z;

                // 要素列の最初と最後以外を対象にする
                if (1 < photographingDateTimeListZ.Count - 1)
                {
                    for (int index = 1; index < photographingDateTimeListZ.Count - 1; index++)
                    {
                        //要素の取得
                        DateTime key1 = photographingDateTimeListZ[index];
                        int secondKey = m_CorrelationTable[key1].Z;

                        //要素が変わったところを検知
                        if (firstKey != secondKey)
                        {                    
                            DateTime key2 = photographingDateTimeListZ[index];
                            DateTime key3 = photographingDateTimeListZ[index + 1];
                            // As in the second pass, a lone element is never moved, which keeps
                            // every group non-empty.
                            if (m_CorrelationTable[key2].Z == m_CorrelationTable[key3].Z)
                            {
                                DateTime crevasStrt = photographingDateTimeListZ[index - 1];
                                DateTime key4 = photographingDateTimeListZ[index];
                                TimeSpan crevasTime = key4 - crevasStrt; // 欠番の時間計測
                                long beforeRangeTime = crevasTime.Ticks;

                                DateTime crevasEnd = photographingDateTimeListZ[index + 1];
                                DateTime key5 = photographingDateTimeListZ[index];
                                crevasTime = crevasEnd - key5;          // 欠番の時間計測
                                long afterRangeTime = crevasTime.Ticks;

                                // 前の要素の方が間隔が近いので、前のグループに吸収する
                                if (beforeRangeTime < afterRangeTime)
                                {
                                    DateTime key6 = photographingDateTimeListZ[index];
                                    m_CorrelationTable[key6].Z = firstKey;
                                    logOfLastElement = true;
                                }
                            }
                        }  //end if

                        // firstKey takes the value read before any move. The element after a moved
                        // one shares that old Z, so it is not treated as a boundary in this scan.
                        firstKey = secondKey;
                    }  //end for
                }  //end if
            } while (logOfLastElement);

            // 小さなグループを再結合させる
            {
                // Fourth pass: at every boundary whose gap is at most MinTimeSpanGroupZ, the later
                // elements take the earlier group's Z, and every later Z shifts by the same
                // amount. For example, Z 0, 0, 1, 1, 2 with 5 minutes between the second and third
                // times (10-minute default) adds 0 - 1 = -1 to the last three, giving 0, 0, 0, 0,
                // 1.
                DateTime keyStart = photographingDateTimeListZ[0];
                int beforeZValue = m_CorrelationTable[keyStart].Z;
                if (1 < photographingDateTimeListZ.Count)
                {
                    for (int index = 1; index < photographingDateTimeListZ.Count; index++)
                    {
                        DateTime key1 = photographingDateTimeListZ[index];
                        int secondKey = m_CorrelationTable[key1].Z;

                        if (beforeZValue != secondKey)
                        {
                            // Ｚ軸の差分を計算する
                            DateTime originZ = photographingDateTimeListZ[index - 1];
                            TimeSpan inbetweenTimeSpan = photographingDateTimeListZ[index] - originZ;

                            // グループの時間が小さすぎるならば、次のグループにマージさせる
                            if (m_MinTimeSpanGroupZ >= inbetweenTimeSpan)
                            {
                                for (int tempIndex = index; tempIndex < photographingDateTimeListZ.Count; tempIndex++)
                                {
                                    DateTime tmpTime = photographingDateTimeListZ[tempIndex];
                                    m_CorrelationTable[tmpTime].Z += beforeZValue - secondKey;
                                }
                            }
                            key1 = photographingDateTimeListZ[index];
                            // Reading the value again after the shift lets the next boundary
                            // compare against updated numbers, so a chain of close groups
                            // collapses into one.
                            beforeZValue = m_CorrelationTable[key1].Z;
                        }
                    }
                }
            }
        }
        #endregion Z軸計算処理区

        #region Y軸計算処理区
        /// <summary>
        /// Y軸の計算を行います。
        /// </summary>
        /// <param name="photographingDateTimeListY">計算を行う日付リスト</param>
        /// <history>
        ///  <create> 2010/4/30 </create>
        /// </history>
        public void CalculateY2(List<DateTime> photographingDateTimeListY)
        {
            // Runs the same four passes as CalculateZ2 on one Z run, using MagnificationY and
            // MinTimeSpanGroupY (10 seconds by default) and writing Y instead of Z. The third pass
            // compares gaps in seconds rather than ticks, which orders them the same way.
            if (photographingDateTimeListY.Count == 0)
            {
                return;
            }

            photographingDateTimeListY.Sort();

            // 一番最初のＹは0
            DateTime key = photographingDateTimeListY[0];
            // Only Y is written here. Z from CalculateZ2 stays, and X is rewritten by CalculateX
            // at the end.
            m_CorrelationTable[key].Y = 0;

            // 二番目までのＹ軸とＹ軸の時間を計算
            double beforeTimeSpan = 0;
            if (photographingDateTimeListY.Count > 1)
            {
                DateTime key3 = photographingDateTimeListY[1];
                m_CorrelationTable[key3].Y = 0;

                DateTime key4 = photographingDateTimeListY[0];
                beforeTimeSpan = (photographingDateTimeListY[1] - key4).TotalSeconds;
            }

            int countEventTime = 0;
            int descriptionYtmp = 0;
            {
                // Inside one event, gaps of 2 s, 2 s and 300 s give ratios of 1 and 150, so the
                // fourth time starts Y group 1. Because 300 s is longer than the 10-second
                // minimum, the last pass keeps that split.
                for (int index = 2; index < photographingDateTimeListY.Count; index++)
                {
                    DateTime key1 = photographingDateTimeListY[index - 1];
                    TimeSpan inBetweenTimeSpan = photographingDateTimeListY[index] - key1;
                    double afterTimeSpan = inBetweenTimeSpan.TotalSeconds;
     
                    // Ｙ軸の差分を計算
                    if (beforeTimeSpan == 0)
                    {
                        beforeTimeSpan = 0.0001;
                    }
                    double tempTimeSpan = afterTimeSpan / beforeTimeSpan;
                    if (float.IsNaN((float)tempTimeSpan))
                    {
                        tempTimeSpan = 0.01;
                    }
                    // Ｙ軸を変えていく
                    if (tempTimeSpan > this.m_MagnificationY)
                    {
                        countEventTime++;
                    }

                    beforeTimeSpan = afterTimeSpan;
                    descriptionYtmp = countEventTime;
                    DateTime key2 = photographingDateTimeListY[index];
                    m_CorrelationTable[key2].Y = descriptionYtmp;
                }

            }

            // 変化の直前の要素を、間隔の近い次のグループに合わせる
            bool logOfLastElement;

            //---- 計算済みＹ軸の補正
            if (photographingDateTimeListY.Count > 1)
            {
                // Moves the element before a boundary into the next Y group when its forward gap
                // is shorter, repeating until no element moves.
                do
                {
                    logOfLastElement = false;
                    // 直前に変化したＹ軸を記録しておく
                    int firstKey;
                    DateTime keyDt = photographingDateTimeListY[1];
                    firstKey = m_CorrelationTable[keyDt].Y;

                    if (2 < photographingDateTimeListY.Count - 1)
                    {
                        for (int index = 1; index + 1 < photographingDateTimeListY.Count - 1; index++)
                        {
                            DateTime key1 = photographingDateTimeListY[index + 1];
                            int secondKey = m_CorrelationTable[key1].Y; //次の要素

                            // 要素が変わったところを検知
                            if (firstKey != secondKey)
                            {
                                DateTime key2 = photographingDateTimeListY[index - 1];
                                DateTime key3 = photographingDateTimeListY[index];
                                if (m_CorrelationTable[key2].Y == m_CorrelationTable[key3].Y)
                                {
                                    // 次の要素の方が間隔が近いので、次のグループに吸収する
                                    DateTime key4 = photographingDateTimeListY[index - 1];
                                    DateTime key5 = photographingDateTimeListY[index];
                                    TimeSpan crevasTime = key5 - key4;
                                    double beforeRangeTime = crevasTime.TotalSeconds;
                                    DateTime key6 = photographingDateTimeListY[index];
                                    DateTime key7 = photographingDateTimeListY[index + 1];
                                    crevasTime = key7 - key6;
                                    double afterRangeTime = crevasTime.TotalSeconds;

                                    if (beforeRangeTime > afterRangeTime)
                                    {
                                        DateTime key8 = photographingDateTimeListY[index];
                                        m_CorrelationTable[key8].Y = secondKey;
                                        logOfLastElement = true;
                                    }
                                }
                                //要素の変更を退避
                                firstKey = secondKey;
                            }
                        }
                    }
                } while (logOfLastElement);
            }

            // 変化の先頭の要素を、間隔の近い前のグループに合わせる
            do
            {
                // Moves the first element after a boundary into the previous Y group when its
                // backward gap is shorter, repeating until no element moves.
                logOfLastElement = false;

                DateTime firstDt = photographingDateTimeListY[0];
                int firstKey = m_CorrelationTable[firstDt].Y;

                // 要素列の最初と最後以外を対象にする
                if (1 < photographingDateTimeListY.Count - 1)
                {
                    for (int index = 1; index < photographingDateTimeListY.Count - 1; index++)
                    {
                        //要素の取得
                        DateTime key1 = photographingDateTimeListY[index];
                        int secondKey = m_CorrelationTable[key1].Y;

                        //要素が変わったところを検知
                        if (firstKey != secondKey)
                        {
                            DateTime key2 = photographingDateTimeListY[index];
                            DateTime key3 = photographingDateTimeListY[index + 1];
                            if (m_CorrelationTable[key2].Y == m_CorrelationTable[key3].Y)
                            {
                                DateTime crevasStrt = photographingDateTimeListY[index - 1];
                                DateTime key4 = photographingDateTimeListY[index];
                                TimeSpan crevasTime = key4 - crevasStrt;
                                double beforeRangeTime = crevasTime.TotalSeconds;

                                DateTime crevasEnd = photographingDateTimeListY[index + 1];
                                DateTime key5 = photographingDateTimeListY[index];
                                crevasTime = crevasEnd - key5;
                                double afterRangeTime = crevasTime.TotalSeconds;

                                // 前の要素の方が間隔が近いので、前のグループに吸収する
                                if (beforeRangeTime < afterRangeTime)
                                {
                                    DateTime key6 = photographingDateTimeListY[index];
                                    m_CorrelationTable[key6].Y = firstKey;
                                    logOfLastElement = true;
                                }
                            }
                        }

                        firstKey = secondKey;
                    }
                }
            } while (logOfLastElement);

            // 小さなグループを再結合させる
            {
                // Under the defaults, boundaries with a gap of 10 seconds or less are merged, and
                // all later Y values shift down by the same amount.
                DateTime keyStart = photographingDateTimeListY[0];
                int beforeYValue = m_CorrelationTable[keyStart].Y;
                if (1 < photographingDateTimeListY.Count)
                {
                    for (int index = 1; index < photographingDateTimeListY.Count; index++)
                    {
                        DateTime key1 = photographingDateTimeListY[index];
                        int secondKey = m_CorrelationTable[key1].Y;

                        if (beforeYValue != secondKey)
                        {
                            // Ｙ軸のグループの時間を計測
                            DateTime originY = photographingDateTimeListY[index - 1];
                            TimeSpan inbetweenTimeSpan = photographingDateTimeListY[index] - originY;

                            // グループの時間が小さすぎるならば、次のグループにマージさせる
                            if (m_MinTimeSpanGroupY >= inbetweenTimeSpan)
                            {
                                for (int tempIndex = index; tempIndex < photographingDateTimeListY.Count; tempIndex++)
                                {
                                    DateTime tmpTime = photographingDateTimeListY[tempIndex];
                                    m_CorrelationTable[tmpTime].Y += beforeYValue - secondKey;
                                }
                            }
                            key1 = photographingDateTimeListY[index];
                            beforeYValue = m_CorrelationTable[key1].Y;
                        }
                    }
                }
            }

            // X is assigned per Y group, so here X is the rank within the sub-group.
            List<DateTime> xKeyList = new List<DateTime>();
            // Runs of consecutive equal Y in the sorted list go to CalculateX one at a time, and
            // the last run is flushed after the loop. For example, Y values 0, 0, 1 give X values
            // 0, 1, 0.
            DateTime firstXKey = photographingDateTimeListY[0];
            int groupY = m_CorrelationTable[firstXKey].Y;
            foreach (DateTime xKey in photographingDateTimeListY)
            {
                if (m_CorrelationTable[xKey].Y != groupY)
                {
                    this.CalculateX(xKeyList);
                    xKeyList.Clear();
                    groupY = m_CorrelationTable[xKey].Y;
                }
                xKeyList.Add(xKey);
            }
            this.CalculateX(xKeyList);
        }
        #endregion Y軸計算処理区 

        /// <summary>
        /// Returns the range at this position in the list built by the last Calculate2 run, or null
        /// when the position is past the end. A negative value makes the List indexer throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public EventRange GetZEventRange(int correlationValue)
        {
            if (correlationValue >= m_zEventRangeList.Count)
            {
                return null;
            }

            return m_zEventRangeList[correlationValue];
        }

        /// <summary>
        /// 撮影日付ごとのイベント間補正値を格納するクラス
        /// </summary>
        /// <history>
        ///  <create> 2009/06/11 </create>
        /// </history>
        public class EventCorrelationValue
        {
            /// <summary>
            /// X座標の相関値
            /// </summary>
            public int X;
            /// <summary>
            /// Y座標の相関値
            /// </summary>
            public int Y;
            /// <summary>
            /// Z座標の相関値
            /// </summary>
            public int Z;

            /// <summary>
            /// 撮影日付ごとのイベント間補正値を格納するクラスを初期化します
            /// </summary>
            public EventCorrelationValue(EventCorrelationValue v)
            {
                // Copy constructor used by GetCorrelationValue to hand out copies. The table's own
                // objects keep public, mutable fields that the calculation passes edit in place.
                X = v.X;
                Y = v.Y;
                Z = v.Z;
            }

            /// <summary>
            /// 指定した値をもってイベント間補正値クラスを初期化します
            /// </summary>
            /// <param name="x">X座標の相関値</param>
            /// <param name="y">Y座標の相関値</param>
            /// <param name="z">Z座標の相関値</param>
            /// <history>
            ///  <create> 2009/06/11 </create>
            /// </history>
            public EventCorrelationValue(int x, int y, int z)
            {
                this.X = x;
                this.Y = y;
                this.Z = z;
            }
        }
    }
}
