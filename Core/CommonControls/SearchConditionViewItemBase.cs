/*
 * A base user control for search condition editors that a search condition window hosts. The
 * control itself is the view item. The condition property throws NotSupportedException unless a
 * subclass overrides it, and verification accepts everything by default. It tracks the form that
 * hosts it and listens for that form's FormClosed. On close it drops the reference, which also
 * unhooks the handler, and then calls OnOwnerFormClosed so subclasses can react.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
	/// <summary>
	/// SearchConditionViewItemBase の概要の説明です。
	/// </summary>
	public class SearchConditionViewItemBase : UserControl, ISearchConditionViewItem
	{
		private System.ComponentModel.Container components = null;

		private Form m_ownerForm;

		/// <summary>
		/// サブ クラスなどから作成された場合の用
		/// </summary>
        protected SearchConditionViewItemBase() : base()
		{
			try
			{
				InitializeComponent();
			}
			catch
			{
				base.Dispose( true );
				throw;
			}
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		private void DisposeComponents()
		{
			if( components != null )
				components.Dispose();
		}

		#region コンポーネント デザイナで生成されたコード
		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{ 
			// 
			// SearchConditionViewItemBase
			// 
            this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Name = "SearchConditionViewItemBase";
            this.ResumeLayout(false);

		}
		#endregion

		#region パブリックメソッド

		#region ISearchConditionViewItem メンバ

		/// <summary>
		/// ビューアイテムを返す
		/// </summary>
		public virtual Control ViewItem
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// 絞込み条件
		/// </summary>
		public virtual ISearchCondition SearchCondition
		{
			get
			{
				// SearchConditionWindow reads and uses this property on load, OK and Apply, so a
				// hosted subclass must override it.
				throw new System.NotSupportedException();
			}
			set
			{
				throw new System.NotSupportedException();
			}
		}

		/// <summary>
		/// 絞込みウィンドウのオーナーフォーム
		/// </summary>
		public Form OwnerForm
		{
			get
			{
				return m_ownerForm;
			}
			set
			{
				// The old form is unhooked before the field is replaced, so switching forms leaves
				// no handler on the previous one, and assigning the same form twice ends with a
				// single subscription.
				if( m_ownerForm != null )
				{
					m_ownerForm.FormClosed -= new FormClosedEventHandler( OwnerForm_FormClosed );
				}
				m_ownerForm = value;
				if( value != null )
				{
					m_ownerForm.FormClosed += new FormClosedEventHandler( OwnerForm_FormClosed );
				}
			}
		}

		/// <summary>
		/// OK ボタンが押下されたときに、絞込み条件が適正かどうか判定する
		/// 不正なら、false を返し、絞込みウィンドウをクローズしない
		/// </summary>
		/// <returns></returns>
		public virtual bool VerifyCondition()
		{
			// Returning false makes SearchConditionWindow keep its window open and skip saving.
			return true;
		}

		#endregion

		#endregion

		#region プロテクトメソッド

		/// <summary>
		/// オーナーフォームがクローズされたときに発生する.
		/// </summary>
		protected virtual void OnOwnerFormClosed()
		{
		}

		#endregion

		#region イベントハンドラ
		private void OwnerForm_FormClosed( object sender, FormClosedEventArgs e )
		{
			// Clearing first detaches the FormClosed handler, so the closed form no longer refers
			// to this control when subclasses run their close logic.
			OwnerForm = null;

			OnOwnerFormClosed();
		}

		#endregion

		#region 後処理
		protected override void Dispose( bool disposing )
		{
			try
			{
				if (disposing)
				{
                    DisposeComponents();
				}
			}
			finally
			{
				base.Dispose( disposing );
			}
		}
		#endregion
    }
}
