using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Drawing;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
	/// <summary>
	/// 個人分類リストの要素を定義します。
	/// </summary>
	[XmlInclude(typeof(PersonViewFaceData))]
	[XmlInclude(typeof(PersonViewDataGroup))]
 	public class PersonViewDataBase : ICloneable
	{
        #region フィールド
		private string m_name;
		private bool m_isDateOrderAscending;
		#endregion
                                  
		#region コンストラクタ
		/// <summary>
		/// <see cref="PersonViewDataBase"/> クラスのインスタンスを初期化します。
		/// </summary>
		protected PersonViewDataBase()
		{
			m_name = string.Empty;
		}
		#endregion

		#region 管理アイテム
		/// <summary>
		/// ビューの名前を取得または設定します。
		/// </summary>
		public string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				// A null or empty name is rejected before handlers see it, with
				// ArgumentNullException for null and ArgumentOutOfRangeException for empty.
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				if (string.IsNullOrEmpty(value))
				{
					throw new ArgumentOutOfRangeException("value");
				}

				ViewNameChangingEventArgs e = new ViewNameChangingEventArgs(value);
				// Handlers may reject the name, or change it through NewName. The stored name is
				// the handler's value, not the one passed in.
				this.OnViewNameChanging(e);

				if (e.IsInvalidName == true)
				{
					throw new ArgumentOutOfRangeException("value");
				}
				m_name = e.NewName;
			}
		}
		
		/// <summary>
		/// 日付における並び順が、古→新(昇順)になる場合は <c>true</c> を、
		/// 新→古(降順)になる場合は <c>false</c> を取得または設定します。
		/// </summary>
		public bool IsDateOrderAscending
		{
			get
			{
				return m_isDateOrderAscending;
			}
			set
			{
				m_isDateOrderAscending = value;
			}
		}

		/// <summary>
		/// 保持している顔情報一覧を取得します。
		/// </summary>
		[XmlIgnore]
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<PhotoFaceInfo> Faces
		{
			// A face view's own list (hidden by its Faces) is reached here too; other types have none.
			get
			{
				PersonViewFaceData faceData = this as PersonViewFaceData;
				return faceData != null ? faceData.ReadOnlyFaces : new List<PhotoFaceInfo>().AsReadOnly();
			}
		}
		#endregion

		#region パブリック メソッド
		/// <summary>
		/// ビュー名の変更を試みます。
		/// </summary>
		/// <param name="newName"></param>
		/// <returns></returns>
		public bool TrySetName(string newName)
		{
			if (string.IsNullOrEmpty(newName))
			{
				return false;
			}

			ViewNameChangingEventArgs e = new ViewNameChangingEventArgs(newName);
			this.OnViewNameChanging(e);

			if (e.IsInvalidName == true)
			{
				return false;
			}

			m_name = newName;
			return true;
		}

		/// <summary>
		/// ビューに属する顔判定評価式を作成します。
		/// 作成できない場合は <c>null</c> を返します。
		/// </summary>
		/// <returns></returns>
		public virtual FaceSimilarityConditionBase GetFaceSimilarityCondition()
		{
			//継承先で定義してもらわないと困る

			return null;
		}

		/// <summary>
		/// ビューの内容を文字列に変換します。
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return m_name;
		}

		/// <summary>
		/// 指定されたオブジェクトが、現在のオブジェクトと等しいかどうかを判断します。
		/// </summary>
		/// <param name="obj"></param>
		/// <returns><paramref name="obj"/> に指定されたオブジェクトが現在のオブジェクトと等しい場合は <c>true</c> 、それ以外の場合は <c>false</c> 。</returns>
		public override bool Equals(object obj)
		{
			// Instances are equal only if their runtime types match exactly, so a base instance
			// and a subclass instance with the same name are never equal.
			if ((obj != null) && (this.GetType().Equals(obj.GetType())))
			{
				PersonViewDataBase data = obj as PersonViewDataBase;
				string objName = data.m_name;
				if (this.m_name.Equals(objName) && this.m_isDateOrderAscending == data.m_isDateOrderAscending)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// このインスタンスのハッシュ コードを返します。
		/// </summary>
		/// <returns>このインスタンスのハッシュ コード。</returns>
		public override int GetHashCode()
		{
			// Hashing uses only the name, so it stays consistent with Equals. Renaming an object
			// changes its hash while it is in a hashed collection.
			return m_name.GetHashCode();
		}

		/// <summary>
		/// 指定したサイズに合わせたアイコン用画像を取得します。
		/// </summary>
		/// <param name="size"></param>
		/// <returns></returns>
		public virtual Bitmap GetIconImage(Size size)
		{
			return null;
		}
        
		/// <summary>
		/// Clone methodを実装します。
		/// </summary>
		/// <returns></returns>
		public virtual object InterfaceClone()
		{
			return this.Clone();
		}

		#region ICloneable メンバ

		/// <summary>
		/// Clone methodを実装します。
		/// </summary>
		/// <returns></returns>
		object System.ICloneable.Clone()
		{
			return this.InterfaceClone();
		}

		#endregion

		/// <summary>
		/// 新しい <see cref="PersonViewData"/> オブジェクトとして、複製を作成します。
		/// </summary>
		/// <returns></returns>
		public virtual PersonViewDataBase Clone()
		{
			// This is a shallow copy, so the clone shares the manager reference and the
			// ViewNameChanging subscribers.
			return (PersonViewDataBase)this.MemberwiseClone();
		}
		#endregion

		#region イベント
		/// <summary>
		/// ビューの名前の変更が要求されたときに発生します。
		/// </summary>
		public event EventHandler<ViewNameChangingEventArgs> ViewNameChanging;
		
		/// <summary>
		/// 内部に持っているマネージャです。
		/// </summary>
		[XmlIgnore]
		internal PersonViewDataManager2 Manager
		{
			get { return m_manager; }
			set { m_manager = value; }
		}
        
		/// <summary>
		/// ビューの名前の変更が要求されたときに呼び出されます。
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnViewNameChanging(ViewNameChangingEventArgs e)
		{
			EventHandler<ViewNameChangingEventArgs> handler = this.ViewNameChanging;
			if (handler != null)
			{
				handler(this, e);
			}
		}
		#endregion
        
		#region フィールド(宣言)

		private PersonViewDataManager2 m_manager;
		#endregion		

	}	

	#region 今回新しく定義したクラス

	/// <summary>
	/// 個人分類データコールバック関数の引数。
	/// </summary>
	/// <remarks>
	/// 描画コンテンツのアイテムをPersonViewDataに格納した結果を返しに行きます。
	/// </remarks>
	public class FindViewCallbackArgs
	{
		private FindViewType m_viewType;
		private PersonViewDataBase m_personViewData;

		/// <summary>
		/// FindViewCallbackArgs のインスタンスを作成します。
		/// </summary>
		/// <param name="viewType"></param>
		/// <param name="personViewData"></param>
		public FindViewCallbackArgs(FindViewType viewType, PersonViewDataBase personViewData)
		{
			// PersonView and TemporaryPersonView need view data. Other view types may pass null.
			if ((personViewData == null && (viewType == FindViewType.TemporaryPersonView || viewType == FindViewType.PersonView)))
			{
				throw new ArgumentNullException("personViewData");
			}
			this.m_viewType = viewType;
			this.m_personViewData = personViewData;
		}

		/// <summary>
		/// 個人分類データを指定しないコンストラクタです。<see cref="FindViewType"/> に <c>TemporaryPersonView</c> および <c>PersonView</c> は指定できません。
		/// </summary>
		/// <param name="viewType"><see cref="FindViewType"/> に <c>TemporaryPersonView</c> および <c>PersonView</c> は指定できません。</param>
		public FindViewCallbackArgs(FindViewType viewType)
		{
			// This overload has no view data, so the two person-specific types are rejected.
			if (viewType != FindViewType.TemporaryPersonView && viewType != FindViewType.PersonView)
			{
				this.m_viewType = viewType;
			}
			else
			{
				throw new ArgumentOutOfRangeException("viewType");
			}
		}

		/// <summary>
		/// 見つかったビュー種類です。
		/// </summary>
		public FindViewType ViewType
		{
			get
			{
				return this.m_viewType;
			}
		}

		/// <summary>
		/// 見つかった個人分類データです。
		/// </summary>
		public PersonViewDataBase PersonViewData
		{
			get
			{
				return this.m_personViewData;
			}
		}

	}

	/// <summary>
	/// ビューの名前の変更が要求されたときに、発生するイベントです。
	/// </summary>
	public class ViewNameChangingEventArgs : EventArgs
	{
		private string m_newName;
		private bool m_isInvalidName;

		/// <summary>
		/// 変更予定の名前を指定して、 <see cref="ViewNameChangingEventArgs"/> クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="newName"></param>
		public ViewNameChangingEventArgs(string newName)
		{
			this.NewName = newName;
			// A new request starts as valid; a handler sets IsInvalidName to reject it.
			this.IsInvalidName = false;
		}

		/// <summary>
		/// 変更後の名前を取得または設定します。
		/// </summary>
		public string NewName
		{
			get { return m_newName; }
			set { m_newName = value; }
		}

		/// <summary>
		/// 不正の名前に変更する場合、 <c>true</c> を設定。それ以外は <c>false</c> 。
		/// </summary>
		public bool IsInvalidName
		{
			get { return m_isInvalidName; }
			set { m_isInvalidName = value; }
		}
	}
	#endregion
}
