// Stand-in for Android.Content.Context, Android.Content.Res.Resources, Android.Util.DisplayMetrics,
// Android.Content.PM (ConfigChanges, Permission) and the app's compiled resource table: ids of the
// generated Resource classes are resolved back to their names (ids are unique per package).
// PackageManager reads the app's AndroidManifest.xml, embedded in the activity's assembly.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        /// <summary>
        /// In this stub every context hands out the one shared Resources.System instance, unlike
        /// Android, where a context's Resources carries that app's own resources and configuration.
        /// </summary>
        public virtual global::Android.Content.Res.Resources Resources => global::Android.Content.Res.Resources.System;

        /// <summary>
        /// Each access builds a new PackageManager, which reads AndroidManifest.xml from the
        /// activity's assembly resources rather than from an installed package database as on
        /// Android.
        /// </summary>
        public global::Android.Content.PM.PackageManager PackageManager => new global::Android.Content.PM.PackageManager(GetType().Assembly);

        public string PackageName => PackageManager.Manifest.Attribute("package")?.Value;
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024
    }

    public enum PackageInfoFlags
    {
        None = 0
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        private static readonly System.Xml.Linq.XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        private readonly System.Reflection.Assembly _app;

        internal PackageManager(System.Reflection.Assembly app)
        {
            _app = app;
        }

        internal System.Xml.Linq.XElement Manifest
        {
            get
            {
                using (var stream = _app.GetManifestResourceStream("AndroidManifest.xml")
                    ?? throw new InvalidOperationException("no AndroidManifest.xml in " + _app.GetName().Name))
                {
                    return System.Xml.Linq.XElement.Load(stream);
                }
            }
        }

        /// <summary>Only the app's own package is installed.</summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            // Any package name other than the manifest's own throws NameNotFoundException. The
            // flags are ignored, and an unparsable versionCode gives 0.
            var manifest = Manifest;
            if (manifest.Attribute("package")?.Value != packageName)
            {
                throw new NameNotFoundException(packageName);
            }

            return new PackageInfo
            {
                VersionName = manifest.Attribute(AndroidNs + "versionName")?.Value,
                VersionCode = int.TryParse(manifest.Attribute(AndroidNs + "versionCode")?.Value, out int code) ? code : 0
            };
        }

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }

    public enum Permission
    {
        Granted = 0
    }
}

namespace Android.Util
{
    /// <summary>A 1080 x 2160 px phone screen at 420 dpi.</summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Xdpi { get; set; } = 420f;
        public float Ydpi { get; set; } = 420f;
        /// <summary>
        /// In this stub Density is derived from Xdpi (420 / 160 = 2.625) and cannot be set, unlike
        /// Android, where density is its own field.
        /// </summary>
        public float Density => Xdpi / 160f;
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 2160;
    }

    public enum ComplexUnitType
    {
        Px = 0
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public static Resources System { get; } = new Resources();

        public global::Android.Util.DisplayMetrics DisplayMetrics { get; } = new global::Android.Util.DisplayMetrics();

        public class Theme : Java.Lang.Object
        {
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(int id) : base($"Resource ID #0x{id:x}")
            {
            }
        }
    }

    /// <summary>Reads the generated Resource classes of the loaded assemblies.</summary>
    internal static class ResourceTable
    {
        private static readonly Dictionary<int, (string Type, string Name)> Table = new Dictionary<int, (string, string)>();
        private static readonly HashSet<Assembly> Read = new HashSet<Assembly>();

        public static (string Type, string Name)? Find(int id)
        {
            lock (Table)
            {
                if (!Table.ContainsKey(id))
                {
                    foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && Read.Add(a)))
                    {
                        Type[] types;
                        try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                        foreach (Type resource in types.Where(t => t.Name == "Resource" && !t.IsNested))
                        {
                            foreach (Type kind in resource.GetNestedTypes())
                            {
                                foreach (FieldInfo field in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                                {
                                    Table[(int)field.GetValue(null)] = (kind.Name.ToLowerInvariant(), field.Name);
                                }
                            }
                        }
                    }
                }

                return Table.TryGetValue(id, out var entry) ? entry : ((string, string)?)null;
            }
        }

        public static string NameOf(int id) => Find(id)?.Name ?? throw new Resources.NotFoundException(id);
    }
}
