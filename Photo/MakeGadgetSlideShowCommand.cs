using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;

using Com.Pelvitia.PC.MediaSurfing.Collaborators.Eizoukan;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;
using System.Runtime.InteropServices;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    /// <summary>
    /// This class represents a command to launch "or@tentsu" application
    /// that makes a gadget slide show from photo images.
    /// </summary>
    public sealed class MakeGadgetSlideShowCommand : CommandBase
    {
        // component container
        private Container components;

        // @tentsu launcher
        private WizardSlideShowGadgetLauncher m_launcher;

        // running or@tentsu process
        private Process m_commandProcess;

        /// <summary>
        /// Constructor, used when registration to the container needed.
        /// </summary>
        /// <param name="container">container object</param>
        public MakeGadgetSlideShowCommand(IContainer container)
        {
            // Registering first makes the container responsible for disposing this command along
            // with its other components.
            container.Add(this);
            // Every member reads m_launcher, so both constructors must create it before the
            // command is used.
            InitializeMyMembers();
        }

        /// <summary>
        /// Constructor, used when registration to the container not needed.
        /// </summary>
        public MakeGadgetSlideShowCommand()
        {
            InitializeMyMembers();
        }

        #region IDisposable

        /// <summary>
        /// Disposes all the resources.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // base.Dispose sits in finally so the base class still releases its state if disposing
            // the members throws.
            try
            {
                // Managed members are released only on an explicit Dispose, not from a finalizer.
                if (disposing)
                {
                    if (components != null)
                    {
                        components.Dispose();
                        components = null;
                    }
                    DisposeMyMembers();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        #endregion

        #region ICommand members

        /// <summary>
        /// Gets whether the command is installed.
        /// </summary>
        public sealed override bool Installed
        {
            // Installed, Permitted and CanExecute all return the launcher's install check, so the
            // command is offered and runnable exactly when the wizard is installed.
            get { return m_launcher.Installed; }
        }

        /// <summary>
        /// Gets whether the command is permitted to run.
        /// </summary>
        public sealed override bool Permitted
        {
            get { return m_launcher.Installed; }
        }

        /// <summary>
        /// Gets whether the command can be executed now.
        /// </summary>
        public sealed override bool CanExecute
        {
            get { return m_launcher.Installed; }
        }

        /// <summary>
        /// Gets whether the command object can control the specified <see cref="MediaObjectBase"/>.
        /// </summary>
        /// <param name="target">object to be acted</param>
        /// <returns>true if the specified <see cref="MediaObjectBase"/> is a <see cref="PhotoObject"/> and it can be
        /// controled by this <see cref="CommandBase"/> object.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public sealed override bool IsSupportedObjectType(MediaObjectBase target)
        {
            // Non-photo objects are rejected before PathText is read, so only photos go through
            // the local-path test.
            if (!(target is PhotoObject))
            {
                return false;
            }

            // local file only supported
            return FileUtility.IsLocal(target.PathText);
        }

        /// <summary>
        /// A template method of <see cref="CommandBase"/>. 
        /// Derived classes should implement neccessary operations.
        /// </summary>
        /// <param name="targets">target object(s)</param>
        protected sealed override void ExecuteCommand(CommandTargets targets)
        {
            List<string> paths = new List<string>();
            // The cast assumes the selection holds only PhotoObject items; any other type throws
            // InvalidCastException here, before the try block. An empty selection still reaches
            // the launcher as an empty list.
            foreach (PhotoObject photoObj in targets.SelectedTargets) paths.Add(photoObj.PhotoInfo.Path);

            // Started is raised only if Process.Start returns without throwing, so listeners never
            // see both started and failed for one run.
            try
            {
                // start or@tentsu, and get handle of the process
                m_commandProcess = Process.Start(m_launcher.CreateStartInfo(paths));

                // inform that the command execution started
                OnExecutionStarted(new CommandEventArgs(this));
            }
            catch (SetUpFailedException)
            {
                // The argument folder fills placeholder {0} of the set-up failure message.
                object[] args = { m_launcher.ArgumentFolder };
                OnExecutionErrorOccurred(new CommandEventArgs(this,
                        string.Format(CultureInfo.InvariantCulture, PhotoResources.GetString("EizoukanCommand.SetUpFailedMessage"), args)));
            }
            catch (InvalidOperationException)
            {
                // Start failures share one generic message; exceptions of other types are not
                // caught and propagate to the caller.
                OnExecutionErrorOccurred(new CommandEventArgs(this,
                        PhotoResources.GetString("EizoukanCommand.ExecutionFailedMessage")));
            }
            catch (Win32Exception)
            {
                // Process.Start throws Win32Exception when Windows cannot start the executable.
                OnExecutionErrorOccurred(new CommandEventArgs(this,
                        PhotoResources.GetString("EizoukanCommand.ExecutionFailedMessage")));
            }
        }

        #endregion

        #region Initialilzation and Disposing

        private void InitializeMyMembers()
        {
            // Created first because the Installed, Permitted and CanExecute checks read it.
            m_launcher = new WizardSlideShowGadgetLauncher();

            DisplayName = PhotoResources.GetString("CommandMakeGadgetSlideShowName");
            Description = PhotoResources.GetString("CommandMakeGadgetSlideShowDescription");
            IconImage = (Bitmap)PhotoResources.GetImage("cmd_at_gadgetslideshow");
        }

        /// <summary>
        /// Disposing the Process releases only this handle; the running wizard keeps running.
        /// </summary>
        private void DisposeMyMembers()
        {
            if (m_commandProcess != null)
            {
                m_commandProcess.Dispose();
                m_commandProcess = null;
            }
            // The launcher is disposed only when its type implements IDisposable.
            IDisposable disposableLauncher = m_launcher as IDisposable;
            if (disposableLauncher != null)
            {
                disposableLauncher.Dispose();
            }
            // Cleared so any use after disposal fails at once instead of using a released
            // launcher.
            m_launcher = null;
        }

        #endregion
    }
}
