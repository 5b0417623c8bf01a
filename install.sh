#!/usr/bin/env bash
# Does what the program's installer does: writes the installer's values, which VersionInfo reads
# through RegistrySettingsProvider, to HKEY_LOCAL_MACHINE\Software\Pelvitia\3DMediaSurfing\3DMediaSurfing
# (Mono keeps its registry in files; LocalMachine is under /etc/mono/registry, so run as root).
# Usage: bash install.sh [program folder, default bin/Debug/net48]
set -euo pipefail
folder=$(realpath -m "${1:-bin/Debug/net48}")
csharp -e "
var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@\"Software\Pelvitia\3DMediaSurfing\3DMediaSurfing\");
key.SetValue(\"ProductTypeDisplay\", \"3D MediaSurfing\");
key.SetValue(\"CurrentVersionDisplay\", \"Version 2.0\");
key.SetValue(\"CopyrightDisplay\", \"Copyright (C) Pelvitia\");
key.SetValue(\"InstFolder\", \"$folder\");
key.SetValue(\"MutexName\", \"3DMediaSurfing_Mutex\");
key.SetValue(\"MainWindowLoadingMutexName\", \"3DMediaSurfing_MainWindowLoadingMutex\");
key.SetValue(\"ImportModeMutexName\", \"3DMediaSurfing_ImportModeMutex\");
key.SetValue(\"BackupRecoveryMutexName\", \"3DMediaSurfing_BackupRecoveryMutex\");
key.Close();
"
