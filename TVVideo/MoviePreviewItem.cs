/*
 * Shows a playing preview of a recorded video inside a property window by hosting a DirectShow
 * Player control on the owning Control. The constructor opens the target's file and hooks
 * PlayCompleted. Setting Owner moves the player control from the old owner to the new one, and
 * DisplaySize keeps its size in step. Play starts a step of 20 only once an owner exists. Each
 * completion waits two seconds, rewinds to zero and plays again, so the preview loops. Dispose
 * detaches from the owner, then stops, closes and disposes the player.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing.Collaborators.DirectShow;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.TVVideo
{
    /// <summary>
    /// 動画プレビュー用部品です．
    /// </summary>
    public class MoviePreviewItem : PropertyWindowPreviewItem, IDisposable
    {
        /// <summary>
        /// 動画の再生に使うプレーヤです．
        /// </summary>
        private Com.Pelvitia.PC.MediaSurfing.Collaborators.DirectShow.Player m_player;

        /// <summary>
        /// このクラスのインスタンスが対象とするメディアデータのインスタンスを格納するフィールドです．
        /// </summary>
        private MediaObjectBase m_target;

        /// <summary>
        /// <see cref="MoviePreviewItem"/>クラスのインスタンスを初期化します．
        /// </summary>
        /// <param name="target">プレビュー対象のメディアデータオブジェクト．</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="target"/>がnull．
        /// </exception>
        public MoviePreviewItem(MediaObjectBase target)
        {
            // Checked before the player is created, so a null target leaves no open player behind.
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            this.m_player = new Player();
            // The file is opened at construction, so a preview item holds an open player for its
            // whole lifetime, until Dispose.
            this.m_player.Open(target.PathText);

            // event handler を登録する.
            this.m_player.PlayCompleted +=
                new EventHandler(Player_PlayCompleted);

            this.m_target = target;
        }

        /// <summary>
        /// このクラスで使用されているすべてのリソースを解放します．
        /// </summary>
        private void ReleaseMyResources()
        {
            // Detaching first removes the player from the owner's controls and unhooks the
            // visibility handler while Owner still returns the current owner.
            DetachPlayer();
            m_player.Stop();
            m_player.Close();
            m_player?.Dispose();
        }

        /// <summary>
        /// 所有者となる<see cref="Control"/>インスタンスを取得または設定します．
        /// </summary>
        /// <value>他の<see cref="Control"/>インスタンスが所有者になっていない場合はnull．</value>
        public override Control Owner
        {
            set
            {
                // Order matters: DetachPlayer works on the old Owner, so it must run before
                // base.Owner changes, and AttachPlayer needs the new one.
                DetachPlayer();
                base.Owner = value;
                AttachPlayer();
            }
        }

        /// <summary>
        /// 表示する領域の大きさを取得または設定します．
        /// </summary>
        /// <value>それぞれの単位がdotの<see cref="Size"/>プロパティ．</value>
        public override Size DisplaySize
        {
            set {
                base.DisplaySize = value;
                // The player gets the size as read back from the base property, not the raw
                // argument.
                Size size = base.DisplaySize;
                m_player.Size = size;
            }
        }

        /// <summary>
        /// 動画データの<see cref="PropertyWindowPreviewItem"/>のインスタンスを作成して返します．
        /// </summary>
        /// <param name="target">プレビュー対象のメディアデータオブジェクト．</param>
        /// <returns>作成した<see cref="MoviePreviewItem"/>．</returns>
        public static PropertyWindowPreviewItem ProvideMoviePreviewItem(MediaObjectBase target)
        {
            return new MoviePreviewItem(target);
        }

        /// <summary>
        /// 指定されたフレーム数だけ対象のメディアデータの再生を行います．
        /// </summary>
        public override void Play()
        {
            if (Owner != null)
            {
                // Without an owner the player sits on no control, so nothing is played.
                m_player.PlayStep(20);
            }
        }

        /// <summary>
        /// 制御していたプレーヤを未制御状態にします．
        /// </summary>
        private void DetachPlayer()
        {
            // The handler removed here must match the one AttachPlayer added. Delegates built from
            // the same method and target compare equal, so a fresh EventHandler instance still
            // unhooks it.
            if (Owner != null && !Owner.IsDisposed)
            {
                Owner.Controls.Remove(m_player);
                Owner.VisibleChanged -= new EventHandler(Owner_VisibleChanged);
            }
        }

        /// <summary>
        /// プレーヤを所有者のコントロールに配置して制御状態にします．
        /// </summary>
        private void AttachPlayer()
        {
            if (Owner != null && !Owner.IsDisposed){

                Owner.Controls.Add(m_player);

                // Position and size are copied from this item so the player covers the item's
                // display area on the owner.
                Point location = this.Location;
                m_player.Location = location;

                Size size = this.DisplaySize;
                m_player.Size = size;

                // Visibility starts out matching the owner and is then kept matching by
                // Owner_VisibleChanged.
                m_player.Visible = Owner.Visible;
                
                Owner.VisibleChanged += new EventHandler(this.Owner_VisibleChanged);
            }
        }

        /// <summary>
        /// 対象のコントロールのPaintイベント時に実行されるイベントハンドラです．
        /// </summary>
        /// <param name="sender">コントロール．</param>
        /// <param name="e">
        /// 使用されない。
        /// </param>
        private void Owner_Paint(Object sender, PaintEventArgs e)
        {
           
            return;
        }

        /// <summary>
        /// コントロールが表示状態が変化する時に実行されるイベントハンドラです．
        /// </summary>
        /// <param name="sender">コントロール．</param>
        /// <param name="e">使用されない。</param>
        private void Owner_VisibleChanged(Object sender, EventArgs e)
        {
            // The player may already be disposed or closed when the owner's visibility changes, so
            // it is touched only while it still has a file open.
            if (m_player?.IsDisposed == false && m_player.HasOpenedFile)
            {
                m_player.Visible = Owner.Visible;
            }
        }


        /// <summary>
        /// 動画の再生が完了した時に実行されるイベントハンドラです．
        /// </summary>
        /// <param name="sender">システムによって使用されます。</param>
        /// <param name="e">
        /// 使用されない。
        /// </param>
        private void Player_PlayCompleted(Object sender, EventArgs e)
        {
            // 2秒間待つ.
            System.Threading.Thread.Sleep(2000);

            // 初めに戻し、プログレスを 0.0 にする.
            if (m_player?.IsDisposed == false && m_player.HasOpenedFile)
            {
                // The sleep above blocks whichever thread raised PlayCompleted for two seconds.
                // The disposed and open-file check runs after that wait, because the item may have
                // been disposed in the meantime. Rewinding to zero and stepping again restarts the
                // preview.
                m_player.CurrentPosition = TimeSpan.Zero;
                m_player.PlayStep(20);
            }
        }

    /// <summary>
    /// このオブジェクトで使用されているリソースを解放します．
    /// </summary>
    /// <param name="disposing">
    /// リソースを解放する場合は<c>true</c>．
    /// <c>false</c>の場合は何も解放されない．
    /// </param>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        // With disposing false nothing is released, since no finalizer work is done here.
        if (disposing)
        {
            ReleaseMyResources();
        }
    }

    #region Disposeメソッドの実装
    /// <summary>
    /// このオブジェクトで使用されているすべてのリソースを解放し、ガベージコレクションの対象となるようにに設定します．
    /// </summary>
    public sealed override void Dispose()
    {
        // Releases everything, then tells the garbage collector that no finalizer needs to run for
        // this object.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    #endregion
    }
}
