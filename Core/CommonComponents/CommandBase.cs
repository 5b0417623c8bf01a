/*
 * Base for tray commands built as designer components. It holds a display name, description and
 * icon, and it decides whether the command can run from Installed and Permitted. It offers start,
 * end and error events, which derived classes raise through the protected On methods. Execute only
 * delegates to the abstract ExecuteCommand, so raising those events is left to each derived class.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
    /// <summary>
    /// コマンド トレイから実行対象の要素に対して実行するコマンドの基底
    /// </summary>
    public abstract class CommandBase : Component
    {
        string m_displayName = string.Empty;
        string m_description = string.Empty;
        Image m_iconImage;

        /// <summary>実行を始めたときに発生する</summary>
        public event EventHandler<CommandEventArgs> ExecutionStarted;

        /// <summary>実行を終えたときに発生する</summary>
        public event EventHandler<CommandEventArgs> ExecutionEnded;

        /// <summary>実行中に誤りが起きたときに発生する</summary>
        public event EventHandler<CommandEventArgs> ExecutionErrorOccurred;

        public string DisplayName
        {
            get { return m_displayName; }
            set { m_displayName = value; }
        }

        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }

        public Image IconImage
        {
            get { return m_iconImage; }
            set { m_iconImage = value; }
        }

        /// <summary>コマンドが必要とするアプリケーションがインストールされているかどうか</summary>
        public virtual bool Installed
        {
            get { return true; }
        }

        /// <summary>コマンドを動作させることが許されているかどうか</summary>
        public virtual bool Permitted
        {
            get { return true; }
        }

        /// <summary>コマンドを実行できるかどうか</summary>
        public virtual bool CanExecute
        {
            // Both checks must pass, so a derived class that overrides only Installed or only
            // Permitted still changes the result here.
            get { return this.Installed && this.Permitted; }
        }

        /// <summary>コマンドが扱える要素かどうか</summary>
        public virtual bool IsSupportedObjectType(MediaObjectBase target)
        {
            // The base accepts any non-null element; derived commands can narrow this.
            return target != null;
        }

        /// <summary>
        /// 実行対象の要素に対してコマンドを実行する。
        /// 必要なアプリケーションが無いなど実行できないときは、コマンド自身がその旨の誤りを通知する。
        /// </summary>
        public void Execute(CommandTargets targets)
        {
            // No CanExecute check is done here; an unrunnable command reports its own error from
            // within ExecuteCommand.
            ExecuteCommand(targets);
        }

        protected abstract void ExecuteCommand(CommandTargets targets);

        protected virtual void OnExecutionStarted(CommandEventArgs e)
        {
            // Copying the delegate to a local before the null check means a handler removed
            // between the check and the call can't turn the call into a null call.
            EventHandler<CommandEventArgs> handler = ExecutionStarted;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnExecutionEnded(CommandEventArgs e)
        {
            EventHandler<CommandEventArgs> handler = ExecutionEnded;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnExecutionErrorOccurred(CommandEventArgs e)
        {
            EventHandler<CommandEventArgs> handler = ExecutionErrorOccurred;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
