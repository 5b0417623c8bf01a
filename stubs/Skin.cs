// Stand-in for the outside skin library: the list of skins (here one default skin, whose
// resources are the program's own), the selected skin, and a resource manager that reads a
// class's resources from the selected skin's assembly.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Com.Pelvitia.PC.MediaSurfing2.Core
{
    public class SkinInfo
    {
        internal SkinInfo(string name, Assembly skinAssembly)
        {
            Name = name;
            SkinAssembly = skinAssembly;
        }

        public string Name { get; private set; }

        // null when the program's assembly can't be found; SkinResourceManager then uses the class's own.
        public Assembly SkinAssembly { get; private set; }

        public override bool Equals(object obj)
        {
            SkinInfo other = obj as SkinInfo;
            return other != null && other.Name == Name && other.SkinAssembly == SkinAssembly;
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }
    }

    public class SkinManager
    {
        private static readonly SkinManager s_instance = new SkinManager();

        private readonly List<SkinInfo> m_skins = new List<SkinInfo>();
        private SkinInfo m_selectedSkin;

        private SkinManager()
        {
            m_selectedSkin = new SkinInfo("Default", FindProgramAssembly());
            m_skins.Add(m_selectedSkin);
        }

        // The program's assembly (MediaSurfing2), loaded before the program first asks for a skin,
        // also when another host (a test runner) is the entry assembly.
        private static Assembly FindProgramAssembly()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.GetName().Name == "MediaSurfing2")
                {
                    return assembly;
                }
            }
            return Assembly.GetEntryAssembly();
        }

        public static SkinManager Instance
        {
            get { return s_instance; }
        }

        public IList<SkinInfo> Skins
        {
            get { return m_skins.AsReadOnly(); }
        }

        public SkinInfo SelectedSkin
        {
            get { return m_selectedSkin; }
            set
            {
                if (!Equals(m_selectedSkin, value))
                {
                    m_selectedSkin = value;
                    EventHandler handler = SelectedSkinChanged;
                    if (handler != null)
                    {
                        handler(this, EventArgs.Empty);
                    }
                }
            }
        }

        public event EventHandler SelectedSkinChanged;
    }

    // Reads "<type full name>.resources" from the skin assembly, as ComponentResourceManager does
    // from the type's own assembly. A skin without resources for the type applies nothing.
    public class SkinResourceManager : ComponentResourceManager
    {
        private readonly string m_resourceName;

        public SkinResourceManager(Type type, Assembly skinAssembly)
            : base(type)
        {
            MainAssembly = skinAssembly ?? type.Assembly;
            m_resourceName = type.FullName + ".resources";
        }

        public override void ApplyResources(object value, string objectName, CultureInfo culture)
        {
            if (MainAssembly.GetManifestResourceInfo(m_resourceName) == null)
            {
                return;
            }
            base.ApplyResources(value, objectName, culture);
        }
    }
}
