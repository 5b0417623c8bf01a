/*
 * A plain container pairing one temporary face view with the collection of saved person views,
 * exposing both as read-write properties so they can be stored and restored together.
 */
using System.Collections.ObjectModel;

using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
	public class PersonViewSerializeData
	{
		private PersonViewFaceData m_temporaryViewData;
		/// <summary>
		/// Holds PersonViewDataBase items, so face views and other view kinds can share the
		/// collection.
		/// </summary>
		private ObservableCollection<PersonViewDataBase> m_viewDataSet;

		/// <summary>
		/// 一時的な人物ビューフェイスデータを取得または設定します。
		/// </summary>
		public PersonViewFaceData TemporaryViewData
		{
			get
			{
				return m_temporaryViewData;
			}
			set
			{
				this.m_temporaryViewData = value;
			}
		}

		/// <summary>
		/// シリアル化用の人物ビューデータのコレクションを取得または設定します。
		/// </summary>
		public ObservableCollection<PersonViewDataBase> ViewDataSet
		{
			get
			{
				return this.m_viewDataSet;
			}
			set
			{
				this.m_viewDataSet = value;
			}
		}
	}

}
