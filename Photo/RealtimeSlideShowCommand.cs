/*
 * Runs an external real-time slide show program on the locally stored photos a user has selected.
 * A Launcher instance decides availability, because its Installed flag is what Installed,
 * Permitted and CanExecute return. It also builds the process start info from the photo paths.
 * ExecuteCommand starts that process and reports the result through OnExecutionStarted or
 * OnExecutionErrorOccurred. Setup failures name the launcher's ArgumentFile, and the other
 * failures get the slide-show messages from PhotoResources. Construction creates the launcher and
 * sets the display name, description and icon; disposal releases the Process object and the
 * launcher and sets both fields to null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using Com.Pelvitia.PC.MediaSurfing.Collaborators.RealtimeSlideShow;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;
using Com.Pelvitia.PC.MediaSurfing2.Core;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    /// <summary>
    /// 画質向上アシスト(リアルタイムスライドショー)
    /// </summary>
    public sealed class RealtimeSlideShowCommand : CommandBase
    {
        #region MyShit

        #region IDisposable Members

        /// <summary>
        /// オブジェクトが使用しているリソースを全て開放します。
        /// </summary>
        /// <param name="disposing">falseの場合、ガベージコレクタが呼び出した場合のみ。trueの場合、ユーザー定義のコードから呼び出し。</param>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "Exclude due to design")]
        protected sealed override void Dispose( Boolean disposing )
        {
            // Managed members are released only on the user-code path; a finalizer call goes
            // straight to the base class.
            if( disposing ) {
                try {
                    Dispose_Core( );
                }
                finally {
                    // The finally block makes the base class release its resources even when
                    // Dispose_Core throws.
                    base.Dispose( true );
                }
            }
            else {
                base.Dispose( false );
            }
        }

        /// <summary>
        /// 管理リソースを開放します。
        /// </summary>
        private void Dispose_Core( )
        {
            if( components != null ) {
                components.Dispose( );
                components = null;
            }
            // Releases the Process object and the launcher, and sets both fields to null.
            DisposeMyMembers( );
        }

        #endregion IDisposable Members

        #endregion MyShit

        #region Component Constructor

        /// <summary>
        /// コンポーネント設計画面上にインスタンスを配置した場合のコンストラクタです。
        /// </summary>
        /// <param name="container">配置したインスタンスを保持するための入れ物のインスタンス。</param>
        [SuppressMessage( "Microsoft.Quality", "CA2214:DoNotCallOverridableMethodsInConstructors" )]
        public RealtimeSlideShowCommand( IContainer container )
        {
            // Stays false until both steps finish, so the finally block can release base resources
            // after a partial construction.
            Boolean success = false;
            try {
                // A null container throws here, before the launcher exists, so the command is left
                // without a launcher.
                container.Add( this );
                this.InitializeMyMembers( );
                success = true;
            }
            finally {
                // The base class is released and the exception then propagates, so the caller gets
                // no half-built instance.
                if( !success ) {
                    base.Dispose( true );
                }
            }
        }

        #endregion Component Constructor

        #region Manual Constructor

        /// <summary>
        /// コンポーネント設計画面上にインスタンスを配置しない場合のコンストラクタです。
        /// </summary>
        [SuppressMessage( "Microsoft.Quality", "CA2214:DoNotCallOverridableMethodsInConstructors" )]
        public RealtimeSlideShowCommand( )
        {
            // The same guarded pattern as the container constructor, without registering anywhere.
            Boolean success = false;
            try {
                this.InitializeMyMembers( );
                success = true;
            }
            finally {
                if( !success ) {
                    base.Dispose( true );
                }
            }
        }

        #endregion Manual Constructor

        #region InitializeComponent

        [SuppressMessage( "Microsoft.Design", "CA1067:OverrideMethodsOnComparableTypes", Justification = "Not Prior" ), SuppressMessage( "Microsoft.Quality", "CA1808:AvoidCallsThatBoxValueTypes", Justification = "Not Prior" )]
        private void InitializeComponent( )
        {
        }

        #endregion InitializeComponent

        #region Public Properties

        /// <summary>
        /// このオブジェクトで使用する外部アプリケーションまたは外部サービスがインストール済みかどうかを取得します。
        /// </summary>
        /// <value>
        /// このオブジェクトで使用する外部アプリケーションまたは外部サービスがインストール済みの場合は<see langword="true"/>、それ以外の場合は<see langword="false"/>。
        /// </value>
        override public sealed Boolean Installed
        {
            // Reads the launcher directly, so this is valid only between construction and
            // disposal.
            get { return m_launcher.Installed; }
        }

        /// <summary>
        /// 現在のユーザーが、外部アプリケーションまたは外部サービスを使用する権限を所有しているかどうかを取得します。
        /// </summary>
        /// <remarks>
        /// <para>
        /// <see cref="Installed"/>プロパティが<see langword="true"/>を返し、
        /// <see cref="Permitted"/>プロパティが<see langword="false"/>を返す状態とは、
        /// ＜あるアプリケーションがインストールされているが、
        /// 現在のユーザーは、
        /// そのアプリケーションを使用する権限を持っていない＞ことを意味します。
        /// この場合、<see cref="Core.CommonComponents.CommandBase"/>の有効状態プロパティは、
        /// </para>
        /// <para>
        /// <list type="number">
        /// <item>
        /// まず
        /// <see cref="Visible"/>プロパティの値を常に<see langword="true"/>にし、
        /// </item>
        /// <item>
        /// 次に、
        /// <see cref="Enabled"/>プロパティの値を常に<see langword="false"/>にします。
        /// </item>
        /// </list>
        /// </para>
        /// <para>
        /// アプリケーションによる外部サービスの場合、
        /// <see cref="Installed"/>プロパティは、
        /// 「通信回線の利用可」のような不特定多数の外部サービスに対するコマンドクライアント（本アプリケーション）側の状態を、
        /// <see cref="Permitted"/>プロパティは、
        /// 各サービス
        /// （例えば、会員登録済みの画像掲載サーバ、会員登録済みの画像管理サーバ等）
        /// に対して
        /// 「サービスの会員登録済み」のような
        /// 特定サービスを利用可能なコマンドクライアント（本アプリケーション）側の状態を
        /// それぞれ表わします。
        /// </para>
        /// </remarks>
        /// <value>
        /// このオブジェクトで使用する外部アプリケーションまたは外部サービスを使用する権限を所有している場合は<see langword="true"/>、それ以外の場合は<see langword="false"/>。
        /// </value>
        override public sealed Boolean Permitted
        {
            // Reports the same launcher Installed flag as Installed, so installed and permitted
            // never differ for this command.
            get { return m_launcher.Installed; }
        }

        /// <summary>
        /// このオブジェクトを実行可能かどうかを取得します。
        /// </summary>
        /// <value>このオブジェクトを実行可能な場合は<see langword="true"/>、それ以外の場合は<see langword="false"/>。</value>
        override public sealed Boolean CanExecute
        {
            // Executability follows the same flag, so a command that is not installed is never
            // executable.
            get { return m_launcher.Installed; }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// <paramref name="target" />が、このインスタンスのサポートオブジェクトかどうかを取得します。
        /// </summary>
        /// <param name="target">調べたいオブジェクト</param>
        /// <returns>
        /// <paramref name="target"/>がこのインスタンスのサポートオブジェクトならtrue、それ以外ならfalse。
        /// </returns>
        [return: MarshalAs( UnmanagedType.U1 )]
        override public sealed Boolean IsSupportedObjectType( MediaObjectBase target )
        {
            // A null target or a target of another type fails the type test, so PathText is never
            // read for it; a photo also needs a path that FileUtility.IsLocal accepts.
            return (target is PhotoObject) && FileUtility.IsLocal( target.PathText );
        }

        #endregion Public Methods

        #region Protected Methods
        /// <summary>
        /// このオブジェクトを実行します。
        /// </summary>
        /// <param name="targets">実行対象オブジェクト。</param>
        protected override sealed void ExecuteCommand( CommandTargets targets )
        {
            List<String> paths = new List<String>( );
            // Every selected target is cast to PhotoObject; a target of any other type throws
            // InvalidCastException, which is not among the handled exceptions.
            foreach( PhotoObject target in targets.SelectedTargets ) {
                // Paths are collected in selection order; with no selection the launcher receives
                // an empty list.
                paths.Add( target.PhotoInfo.Path );
            }

            try {
                // The process reference is kept only for disposal; Process.Start may return null
                // when no new process was started.
                m_commandProcess = Process.Start( m_launcher.CreateStartInfo( paths ) );
                // The started event is raised only after Process.Start returned without throwing.
                this.OnExecutionStarted( new CommandEventArgs( this ) );
            }
            catch( SetUpFailedException ) {
                // The setup-failure message uses the launcher's ArgumentFile as its format
                // argument, not a folder as in the other launcher commands.
                this.OnExecutionErrorOccurred( new CommandEventArgs( this, String.Format( CultureInfo.InvariantCulture, PhotoResources.GetString( "CommandRealtimeSlideShow.SetUpFailedMessage" ), m_launcher.ArgumentFile ) ) );
            }
            catch( InvalidOperationException ) {
                // Process.Start throws InvalidOperationException, for example, when the start info
                // has no file name.
                this.OnExecutionErrorOccurred( new CommandEventArgs( this, PhotoResources.GetString( "CommandRealtimeSlideShow.ExecutionFailedMessage" ) ) );
            }
            catch( Win32Exception ) {
                // A Win32Exception from the operating system failing to launch the program gets
                // the same execution-failed message.
                this.OnExecutionErrorOccurred( new CommandEventArgs( this, PhotoResources.GetString( "CommandRealtimeSlideShow.ExecutionFailedMessage" ) ) );
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// メンバ初期化処理。
        /// </summary>
        private void InitializeMyMembers( )
        {
            // The launcher must exist before any property is read, because the property getters
            // use it without a null check.
            m_launcher = new Launcher( );

            DisplayName = PhotoResources.GetString( "CommandRealtimeSlideShowName" );
            Description = PhotoResources.GetString( "CommandRealtimeSlideShowDescription" );
            // Throws InvalidCastException if the named resource is an Image but not a Bitmap.
            IconImage = (Bitmap)PhotoResources.GetImage( "cmd_rtsshow" );
        }

        /// <summary>
        /// メンバ終了化処理。
        /// </summary>
        private void DisposeMyMembers( )
        {
            // Disposing the Process object frees only the handle; the slide show program keeps
            // running.
            if( m_commandProcess != null )
                m_commandProcess.Dispose( );
            m_commandProcess = null;

            // The launcher is disposed only if its runtime type implements IDisposable; once it is
            // null, later calls skip this block.
            if( m_launcher is IDisposable ) {
                (m_launcher as IDisposable).Dispose( );
            }
            m_launcher = null;
        }
        #endregion

        #region Member Variable
        private IContainer components;
        /// <summary>
        /// The source of the Installed flag, the start info and ArgumentFile; it is null after
        /// disposal.
        /// </summary>
        private Launcher m_launcher;
        /// <summary>
        /// The last process started by ExecuteCommand, kept so its handle can be released on
        /// disposal.
        /// </summary>
        private Process m_commandProcess;
        #endregion
    }
}
