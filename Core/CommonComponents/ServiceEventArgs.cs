/*
 * Event data for services. ServiceEventArgs carries the raising service,
 * CommandTargetRegistrationEventArgs the affected objects, and CommandEventArgs a command with a
 * message for the user. Each class stores its constructor arguments unchanged and exposes them
 * read-only.
 */
using System;
using System.Collections.Generic;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
    /// <summary>
    /// サービスのイベントのデータ
    /// </summary>
    public class ServiceEventArgs : EventArgs
    {
        ServiceBase m_service;

        public ServiceEventArgs(ServiceBase service)
        {
            m_service = service;
        }

        /// <summary>イベントを起こしたサービス</summary>
        public ServiceBase Service
        {
            get { return m_service; }
        }
    }

    /// <summary>
    /// コマンド対象の登録、登録解除のイベントのデータ
    /// </summary>
    public class CommandTargetRegistrationEventArgs : EventArgs
    {
        /// <summary>
        /// The reference to the passed sequence is stored as is, so a lazy sequence is enumerated
        /// only when a listener reads TargetObjects.
        /// </summary>
        IEnumerable<MediaObjectBase> m_targetObjects;

        public CommandTargetRegistrationEventArgs(IEnumerable<MediaObjectBase> targetObjects)
        {
            m_targetObjects = targetObjects;
        }

        public IEnumerable<MediaObjectBase> TargetObjects
        {
            get { return m_targetObjects; }
        }
    }

    /// <summary>
    /// コマンドの実行結果のイベントのデータ
    /// </summary>
    public class CommandEventArgs : EventArgs
    {
        CommandBase m_command;
        string m_message;

        /// <summary>
        /// Message defaults to the empty string, so listeners never receive null from this
        /// constructor.
        /// </summary>
        public CommandEventArgs(CommandBase command)
            : this(command, string.Empty)
        {
        }

        public CommandEventArgs(CommandBase command, string message)
        {
            m_command = command;
            m_message = message;
        }

        public CommandBase Command
        {
            get { return m_command; }
        }

        /// <summary>利用者に示すメッセージ</summary>
        public string Message
        {
            get { return m_message; }
        }
    }
}
