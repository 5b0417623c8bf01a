using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Drawing;
using System.IO;

using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;


namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject
{
	/// <summary>
	/// Represents a command that resets a user custom thumbnail.
	/// </summary>
	public class ResettingUserThumbnailCommand : UserThumbnailCommandBase
	{
		#region field

		private System.ComponentModel.Container components = null;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of ResettingUserThumbnailCommand.
		/// </summary>
		/// <param name="container">A component container.</param>
		public ResettingUserThumbnailCommand( System.ComponentModel.IContainer container )
		{
			// Set only after every step succeeds; if any step throws, the finally block disposes
			// the partly built command.
			bool bDispose = false;
			try
			{
				///
				/// Required for support in Windows Forms Designer.
				///
				container.Add( this );

				InitializeComponent();

				///
				/// Initialize.
				///
				Initialize();

				bDispose = true;
			}
			finally
			{
				if( false == bDispose )
				{
					// Releases what base construction set up before the exception propagates to
					// the caller.
					base.Dispose( true );
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of ResettingUserThumbnailCommand.
		/// </summary>
		public ResettingUserThumbnailCommand()
		{
			bool bDispose = false;
			try
			{
				///
				/// Required for support in Windows Forms Designer.
				///
				InitializeComponent();

				///
				/// Initialize.
				///
				Initialize();

				bDispose = true;
			}
			finally
			{
				if( false == bDispose )
				{
					base.Dispose( true );
				}
			}
		}

		#endregion

		#region Public method

		/// <summary> 
		/// Determines whether a command target is a supported type for the command.
		/// </summary>
		/// <param name="target">
		/// A target object instance which is a base type of supported command target types.
		/// </param>
		/// <returns>
		/// true if the command target is a supported type for the command;
		/// otherwise, false.
		/// </returns>
		[return: System.Runtime.InteropServices.MarshalAs( System.Runtime.InteropServices.UnmanagedType.U1 )]
		public override bool IsSupportedObjectType( MediaObjectBase target )
		{
			// File access failures while checking for custom data make the command unavailable
			// instead of throwing.
			if( false == base.IsSupportedObjectType( target ) )
			{
				return false;
			}

			bool hasCustomizedData;
			try
			{
				hasCustomizedData = this.GetLoadedUserCustomizedDataManager().HasUserCustomizedData( target );
			}
			catch( UnauthorizedAccessException )
			{
				// Ignore error and returns false
				return false;
			}
			catch( IOException )
			{
				// Ignore error and returns false
				return false;
			}
			catch( NotSupportedException )
			{
				// Ignore error and returns false
				return false;
			}

			return hasCustomizedData;
		}

		#endregion

		#region Protected method

		protected override void ExecuteCommand( CommandTargets targets )
		{
			ResettingUserThumbnailCommandResources resource;

			try 
			{
				// Entries are removed in memory first; the whole manager is then written back,
				// replacing the data file.
				UserCustomizedDataManager userCustomizedDataManager = this.GetLoadedUserCustomizedDataManager();

				// Remove user customized thumbnail data on memory
				foreach( MediaObjectBase target in targets.SelectedTargets )
				{
					// Remove associated image file from on memory dictionary
					userCustomizedDataManager.RemoveUserCustomizedData( target );

					// Remove metadata of gridView3DItemCache
					target.RemoveMetadata( InternalMetadataClassNames.GridView3DItemVisualCache );

					// Remove thumbnail image
					target.ThumbnailImage = null;
				}

				//Create Datat table directory.
				this.CreateDataTableDirectory();

                // Save to file
                using (FileStream fs = new FileStream(UserThumbnailCommandBase.CreateUserDataFilePath(), FileMode.Create))
                {
                    userCustomizedDataManager.Save(fs);
                    fs.Close();

                    // Raised only after the save succeeds; each handled failure raises the error
                    // event with a localized message instead.
                    OnExecutionEnded(new CommandEventArgs(this));
                }
			}
			catch( UnauthorizedAccessException )
			{
				using( resource = new ResettingUserThumbnailCommandResources() )
				{
					OnExecutionErrorOccurred( new CommandEventArgs(
							this,
							resource.GetString( "UnauthorizedAccessExceptionMessage" ) ) );
				}
			}
			catch( IOException )
			{
				using( resource = new ResettingUserThumbnailCommandResources() )
				{
					OnExecutionErrorOccurred( new CommandEventArgs(
							this,
							resource.GetString( "IOExceptionMessage" ) ));
				}
			}
			catch( NotSupportedException )
			{
				using( resource = new ResettingUserThumbnailCommandResources() )
				{
					OnExecutionErrorOccurred( new CommandEventArgs(
							this,
							resource.GetString( "NotSupportedExceptionMessage" ) ));
				}
			}
		}

		#endregion

		#region Component Designer

		[SuppressMessage( "Microsoft.Usage", "CA1811:AvoidUncalledPrivateCode", Justification="Avoid generating warning by InitializeComponent." )]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		/// <summary>
		/// The components container is disposed first; the finally block ensures the base is
		/// disposed even if that throws.
		/// </summary>
		protected override void Dispose( [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bDisposing )
		{
			if( bDisposing )
			{
				try
				{
					if( components != null )
					{
						components.Dispose();
					}
				}
				finally
				{
					base.Dispose( true );
				}
			}
			else
			{
				base.Dispose( false );
			}
		}

		/// <summary>
		/// Initializes command state.
		/// </summary>
		/// <remarks>
		/// The method is one of functions supporting designer resources,
		/// because the method is created by referencing the code that is created by InitializeComponent function.
		/// </remarks>
		private void Initialize()
		{
			// The resource object is disposed after reading; the icon bitmap from it is kept by
			// the command.
			using( ResettingUserThumbnailCommandResources resource = new ResettingUserThumbnailCommandResources() )
			{
				// Description
				this.Description = resource.GetString( "Description" );
				
				// DisplayName
				this.DisplayName = resource.GetString( "DisplayName" );

				// IconImage
				this.IconImage = (Bitmap) resource.GetObject( "cmd_snimagereset" );
			}
		}

		#endregion
	}
}
