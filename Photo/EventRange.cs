using System;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
	/// <summary>
	/// 記録日の1レコード分を表します。
	/// </summary>
	public class EventRange
	{
		/// <summary>
		/// 記録日の1レコード分を初期化します。
		/// </summary>
		public EventRange()
		{
		}

		/// <summary>
		/// 分散開始日。
		/// </summary>
		public DateTime StartDate
		{
			// Defaults to DateTime.MinValue until set.
			get { return m_startDate; }
			set { m_startDate = value; }
		}

		/// <summary>
		/// 分散終了日。
		/// </summary>
		public DateTime EndDate
		{
			get { return m_endDate; }
			set { m_endDate = value; }
		}

		/// <summary>
		/// 最大写真内Index
		/// </summary>
		public int SerialNumberInDay
		{
			// Zero until assigned; nothing here enforces a range.
			get { return m_serialNumberInDay; }
			set { m_serialNumberInDay = value; }
		}

		#region Private Field

		private DateTime m_startDate;
		private DateTime m_endDate;
		private int m_serialNumberInDay;

		#endregion

	}
}
