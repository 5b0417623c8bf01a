using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// 既存のアセンブリに情報を設定するための共通属性
// Common Attributes to Set Information in Existing Assemblies
[assembly: AssemblyTitle("MediaSurfing2.TVVideo")]
[assembly: AssemblyDescription("MediaSurfing2 TVVideo Component")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Example Media Ltd.")]
[assembly: AssemblyProduct("MediaSurfing2.TVVideo.dll")]
[assembly: AssemblyCopyright("Copyright 2004-2008 Example Media Ltd.")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// ComVisible を false に設定すると、その型はこのアセンブリ内で COM コンポーネントから 
// 参照不可能になります。COM からこのアセンブリ内の型にアクセスする場合は、
// その型の ComVisible 属性を true に設定してください。
// Setting ComVisible to false makes the types in this assembly not visible 
// to COM components.  If you need to access a type in this assembly from 
// COM, set the ComVisible attribute to true on that type.
[assembly: ComVisible(false)]

// このプロジェクトが COM に公開される場合、次の GUID が typelib の ID になります
// The following GUID is for the ID of the typelib if this project is exposed to COM
[assembly: Guid("E78F07AC-6A78-45c8-B394-58F52238014E")]

[assembly: System.Resources.NeutralResourcesLanguage("ja-JP")]

[assembly: CLSCompliant(true)]
