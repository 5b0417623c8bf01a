/*
 * Turns presenter creation into a type choice plus an optional setup step. The abstract base lets
 * callers ask for item and axis-label presenters without knowing their types. The generic subclass
 * builds each presenter with its parameterless constructor and passes it to the matching callback
 * before returning it, so every presenter made by one factory gets the same setup.
 */
using System;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
	/// <summary>
	/// <see cref="GridView3DContents"/> が使うアイテムと軸ラベルのプレゼンタを作ります。
	/// </summary>
	public abstract class GridView3DPresenterFactory
	{
		/// <summary>
		/// アイテムのプレゼンタを作って返します。
		/// </summary>
		/// <returns>アイテムのプレゼンタ。</returns>
		public abstract IGridView3DItemPresenter CreateItemPresenter();

		/// <summary>
		/// 軸ラベルのプレゼンタを作って返します。
		/// </summary>
		/// <returns>軸ラベルのプレゼンタ。</returns>
		public abstract IGridView3DAxisLabelPresenter CreateAxisLabelPresenter();
	}

	/// <summary>
	/// 型を指定してアイテムと軸ラベルのプレゼンタを作り、作るたびに調整のメソッドを呼び出します。
	/// </summary>
	/// <typeparam name="TItemPresenter">アイテムのプレゼンタの型。</typeparam>
	/// <typeparam name="TAxisLabelPresenter">軸ラベルのプレゼンタの型。</typeparam>
	public class GridView3DPresenterFactory<TItemPresenter, TAxisLabelPresenter> : GridView3DPresenterFactory
		where TItemPresenter : IGridView3DItemPresenter, new()
		where TAxisLabelPresenter : IGridView3DAxisLabelPresenter, new()
	{
		private readonly Action<TItemPresenter> m_adjustItemPresenter;
		private readonly Action<TAxisLabelPresenter> m_adjustAxisLabelPresenter;

		/// <summary>
		/// GridView3DPresenterFactory クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="adjustItemPresenter">作ったアイテムのプレゼンタを調整するメソッド。調整しない場合は null。</param>
		/// <param name="adjustAxisLabelPresenter">作った軸ラベルのプレゼンタを調整するメソッド。調整しない場合は null。</param>
		public GridView3DPresenterFactory(Action<TItemPresenter> adjustItemPresenter, Action<TAxisLabelPresenter> adjustAxisLabelPresenter)
		{
			// Either callback may be null. In that case presenters of that kind are returned
			// exactly as constructed.
			m_adjustItemPresenter = adjustItemPresenter;
			m_adjustAxisLabelPresenter = adjustAxisLabelPresenter;
		}

		/// <summary>
		/// アイテムのプレゼンタを作って返します。
		/// </summary>
		/// <returns>アイテムのプレゼンタ。</returns>
		public override IGridView3DItemPresenter CreateItemPresenter()
		{
			// Each call makes a new instance, so presenters are never shared between items.
			TItemPresenter presenter = new TItemPresenter();
			if (m_adjustItemPresenter != null)
			{
				m_adjustItemPresenter(presenter);
			}
			return presenter;
		}

		/// <summary>
		/// 軸ラベルのプレゼンタを作って返します。
		/// </summary>
		/// <returns>軸ラベルのプレゼンタ。</returns>
		public override IGridView3DAxisLabelPresenter CreateAxisLabelPresenter()
		{
			// Axis-label presenters follow the same create-then-adjust path, each with its own
			// separate callback.
			TAxisLabelPresenter presenter = new TAxisLabelPresenter();
			if (m_adjustAxisLabelPresenter != null)
			{
				m_adjustAxisLabelPresenter(presenter);
			}
			return presenter;
		}
	}
}
