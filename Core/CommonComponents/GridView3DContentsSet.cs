using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
	/// <summary>
	/// サービスが持つ3Dグリッドビューのコンテンツ (ビュー) の一覧と、その中で選択されているコンテンツです。
	/// </summary>
	public class GridView3DContentsSet
	{
		private readonly List<GridView3DContents> m_items = new List<GridView3DContents>();
		private GridView3DContents m_selectedItem;

		/// <summary>
		/// <see cref="SelectedItem"/> または <see cref="SelectedIndex"/> が設定されたときに発生します。
		/// </summary>
		/// <remarks>
		/// 選択中のコンテンツをもう一度設定した場合にも発生します。コンテンツを表示し直すときに使います。
		/// 選択中のコンテンツを <see cref="Remove"/> で取り除いたときには発生しません。
		/// </remarks>
		public event EventHandler SelectedItemChanged;

		/// <summary>
		/// GridView3DContentsSet クラスの新しいインスタンスを初期化します。一覧は空です。
		/// </summary>
		public GridView3DContentsSet()
		{
		}

		/// <summary>
		/// コンテンツの一覧を、加えた順に取得します。
		/// </summary>
		public ReadOnlyCollection<GridView3DContents> Items
		{
			get { return m_items.AsReadOnly(); }
		}

		/// <summary>
		/// コンテンツの数を取得します。
		/// </summary>
		public int Count
		{
			get { return m_items.Count; }
		}

		/// <summary>
		/// コンテンツが一つもないかどうかを取得します。
		/// </summary>
		public bool IsEmpty
		{
			get { return m_items.Count == 0; }
		}

		/// <summary>
		/// 選択されているコンテンツを取得または設定します。選択されていない場合は null です。
		/// </summary>
		public GridView3DContents SelectedItem
		{
			get { return m_selectedItem; }
			set
			{
				m_selectedItem = value;
				this.OnSelectedItemChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// 選択されているコンテンツの一覧での番号を取得または設定します。選択されていない場合は -1 です。
		/// </summary>
		public int SelectedIndex
		{
			get { return m_selectedItem == null ? -1 : m_items.IndexOf(m_selectedItem); }
			set { this.SelectedItem = (value < 0) ? null : m_items[value]; }
		}

		/// <summary>
		/// コンテンツを一覧の最後に加えます。表示先のないコンテンツは、一覧の先頭のコンテンツと同じビューに表示します。
		/// </summary>
		/// <param name="contents">加えるコンテンツ。</param>
		public void Add(GridView3DContents contents)
		{
			if (contents.ContentsView == null && m_items.Count > 0)
			{
				contents.ContentsView = m_items[0].ContentsView;
			}
			m_items.Add(contents);
		}

		/// <summary>
		/// コンテンツを一覧から取り除きます。選択されていたコンテンツの場合、選択もなくなります。
		/// </summary>
		/// <param name="contents">取り除くコンテンツ。</param>
		/// <returns>取り除いた場合は true、一覧になかった場合は false。</returns>
		public bool Remove(GridView3DContents contents)
		{
			bool removed = m_items.Remove(contents);
			if (removed && contents == m_selectedItem)
			{
				m_selectedItem = null;
			}
			return removed;
		}

		/// <summary>
		/// <see cref="SelectedItemChanged"/> イベントを発生させます。
		/// </summary>
		/// <param name="e">イベントデータ。</param>
		protected virtual void OnSelectedItemChanged(EventArgs e)
		{
			EventHandler handler = this.SelectedItemChanged;
			if (handler != null)
			{
				handler(this, e);
			}
		}
	}
}
