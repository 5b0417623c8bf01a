using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents {
	/// <summary>
	/// Settings of version info.
	/// </summary>
	[SettingsGroupName("3DMediaSurfing"),
	SettingsProvider(typeof(Core.RegistrySettingsProvider))]
	public class VersionInfoSettings : ApplicationSettingsBase {

		/// <summary>
		/// Initializes a new instance of the <see cref="VersionInfoSettings"/> class.
		/// </summary>
		public VersionInfoSettings() {
		}

		/// <summary>
		/// Gets the product type display string
		/// </summary>
		/// <value>The product type display.</value>
		[DefaultSettingValue("")]
		[ApplicationScopedSetting]
		public string ProductTypeDisplay {
			get {
				return GetTextProperty("ProductTypeDisplay");
			}
			set {
				SetTextProperty("ProductTypeDisplay", value);
			}
		}

		/// <summary>
		/// Gets the copyright display string
		/// </summary>
		/// <value>The copyright display.</value>
		[DefaultSettingValue("")]
		[ApplicationScopedSetting]
		public string CopyrightDisplay {
			get {
				return GetTextProperty("CopyrightDisplay");
			}
			set {
				SetTextProperty("CopyrightDisplay", value);
			}
		}

		/// <summary>
		/// Gets the current version display string
		/// </summary>
		/// <value>The current version display.</value>
		[DefaultSettingValue("")]
		[ApplicationScopedSetting]
		public string CurrentVersionDisplay {
			get {
				return GetTextProperty("CurrentVersionDisplay");
			}
			set {
				SetTextProperty("CurrentVersionDisplay", value);
			}
		}

		/// <summary>
		/// Gets the install folder
		/// </summary>
		/// <value>The install folder.</value>
		[DefaultSettingValue("")]
		[ApplicationScopedSetting]
		public string InstFolder {
			get {
				return GetTextProperty("InstFolder");
			}
			set {
				SetTextProperty("InstFolder", value);
			}
		}

		/// <summary>
		/// Gets the mutex name
		/// </summary>
		/// <value>The mutex name.</value>
		[DefaultSettingValue("")]
		[ApplicationScopedSetting]
		public string MutexName {
			get {
				return GetTextProperty("MutexName");
			}
			set {
				SetTextProperty("MutexName", value);
			}
		}

		/// <summary>
		/// Gets the mutex name for main window load.
		/// </summary>
		/// <value>The mutex name for main window load.</value>
		[DefaultSettingValue("")]
		[ApplicationScopedSetting]
		public string MainWindowLoadingMutexName {
			get {
				return GetTextProperty("MainWindowLoadingMutexName");
			}
			set {
				SetTextProperty("MainWindowLoadingMutexName", value);
			}
		}

		/// <summary>
		/// Gets the mutex name for media import mode.
		/// </summary>
		/// <value>The mutex name for Media import mode.</value>
		[DefaultSettingValue("")]
		[ApplicationScopedSetting]
		public string ImportModeMutexName {
			get {
				return GetTextProperty("ImportModeMutexName");
			}
			set {
				SetTextProperty("ImportModeMutexName", value);
			}
		}

		/// <summary>
		/// Gets the mutex name for backup and recovery mode.
		/// </summary>
		/// <value>The mutex name for backup and recovery mode.</value>
		[DefaultSettingValue("")]
		[ApplicationScopedSetting]
		public string BackupRecoveryMutexName {
			get {
				return GetTextProperty("BackupRecoveryMutexName");
			}
			set {
				SetTextProperty("BackupRecoveryMutexName", value);
			}
		}

		private string GetTextProperty(string entryName) {
			// A missing or empty setting counts as absent; the empty defaults make every
			// unconfigured property throw.
			var propertyValue = this[entryName] as string;
			if (string.IsNullOrEmpty(propertyValue)) {
				// ConfigurationNotFoundException is thrown for an unset entry, so callers of these
				// properties must expect it.
				throw new ConfigurationNotFoundException(entryName);
			}
			return (propertyValue);
		}

		private void SetTextProperty(string entryName, string value) {
			// Writes reject null or empty values, matching the read rule.
			if (string.IsNullOrEmpty(value)) {
				throw new ArgumentException("value");
			}
			this[entryName] = value;
		}
	}

	/// <summary>
	/// Represents version info of MediaSurfing.
	/// </summary>
	public class VersionInfo : IDisposable {
		private List<FileVersionInfo> m_fileVersionList;
		private string m_moduleListString;

		private ProcessModuleCollection m_moduleList = null;
		private Process m_currentProcess = null;

		private VersionInfoSettings m_versionInfoSettings = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="VersionInfo"/> class.
		/// </summary>
		public VersionInfo() {
			// The settings must exist before InitializeModuleList, which reads InstFolder.
			m_versionInfoSettings = new VersionInfoSettings();
			this.InitializeModuleList();
		}

		/// <summary>
		/// Gets the name of the application.
		/// </summary>
		/// <value>The name of the application.</value>
		public string ApplicationName {
			get {
				return (string.Format(CultureInfo.CurrentUICulture, "{0} {1}",
					m_versionInfoSettings.ProductTypeDisplay, m_versionInfoSettings.CurrentVersionDisplay));
			}
		}

		/// <summary>
		/// Gets the copyright text.
		/// </summary>
		/// <value>The copyright text.</value>
		public string CopyrightText {
			get {
				return (m_versionInfoSettings.CopyrightDisplay);
			}
		}

		/// <summary>
		/// Gets the module list.
		/// </summary>
		/// <value>The module list.</value>
		public ReadOnlyCollection<FileVersionInfo> ModuleList {
			get {
				return (m_fileVersionList.AsReadOnly());
			}
		}

		/// <summary>
		/// Gets the module list string.
		/// </summary>
		/// <value>The module list string.</value>
		public string ModuleListString {
			get {
				return m_moduleListString;
			}
		}

		/// <summary>
		/// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <returns>A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.</returns>
		public override string ToString() {
			StringBuilder builder = new StringBuilder();
			builder.AppendFormat(CultureInfo.CurrentCulture,
				"AppName  : {1}{0}",
				Environment.NewLine,
				this.ApplicationName);
			builder.AppendFormat(CultureInfo.CurrentCulture,
				"CopyRight: {1}{0}",
				Environment.NewLine,
				m_versionInfoSettings.CopyrightDisplay);

			// This walks m_moduleList, so calling it after Dispose throws.
			foreach (ProcessModule module in m_moduleList) {
				builder.AppendFormat(CultureInfo.CurrentCulture,
					"Module  : {1}{0}",
					Environment.NewLine,
					module);
			}
			return (builder.ToString());
		}

		private void InitializeAppInfo() {
			m_versionInfoSettings = new VersionInfoSettings();
		}

		private void InitializeModuleList() {
			Process process = Process.GetCurrentProcess();
			m_currentProcess = process;
			m_moduleList = process.Modules;

			m_fileVersionList = new List<FileVersionInfo>();
			StringBuilder builder = new StringBuilder();

			Assembly assembly = Assembly.GetEntryAssembly();

			// GetEntryAssembly returns null when there is no managed entry point, and this line
			// then throws.
			builder.AppendLine(assembly.GetName().Version.ToString());

			// Modules are filtered by a case-insensitive prefix match on the install folder path.
			string instFolder = m_versionInfoSettings.InstFolder.ToUpper();

			foreach (ProcessModule module in m_moduleList) {
				// ToUpper uses the current culture on both sides, so the match stays consistent
				// within one run.
				if (module.FileName.ToUpper().StartsWith(instFolder)) {
					FileVersionInfo fileVersion = module.FileVersionInfo;
					m_fileVersionList.Add(fileVersion);

					// The text is comma-separated, so a comma inside a description splits that
					// field.
					string text = string.Format("{0},{1},{2}",
						fileVersion.OriginalFilename,
						fileVersion.FileVersion,
						fileVersion.FileDescription);

					builder.AppendLine(text);
				}
			}

			// The first line is the entry assembly version, followed by one line per module found
			// in the install folder.
			m_moduleListString = builder.ToString();
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				// 管理リソースの解放
				if (m_moduleList != null && m_currentProcess != null) {
					foreach (ProcessModule processModule in m_moduleList) {
						if (processModule != null) {
							processModule.Dispose();
						}
					}
					// This reference is cleared after its modules are disposed, so later use fails
					// fast instead of touching disposed objects.
					m_moduleList = null;
					m_currentProcess.Dispose();
					m_currentProcess = null;
				}
			}
		}

		#region IDisposable メンバ

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <remarks>
		/// This method is Implemented in <see cref="T:System.IDisposable"/> interface.
		/// </remarks>
		public void Dispose() {
			this.Dispose(true);
			// There is no finalizer here, but this keeps derived classes that add one from
			// finalizing twice.
			GC.SuppressFinalize(this);
		}

		#endregion IDisposable メンバ
	}
}
