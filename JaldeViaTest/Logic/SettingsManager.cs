using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JaldeVia.Test.Logic
{
    /// <summary>
    /// Wraps Application.Current.Properties. Reads and writes share one lock, and saves to storage
    /// run one at a time.
    /// </summary>
    public static class SettingsManager
    {
        /// <summary>
        /// Guards the properties dictionary, which is not safe for concurrent access from several
        /// threads.
        /// </summary>
        private static object lockObject = new object();
        /// <summary>
        /// Lets only one SavePropertiesAsync run at a time. A lock cannot be held across an await.
        /// </summary>
        private static SemaphoreSlim writeSemaphore = new SemaphoreSlim(1);

        /// <summary>
        /// Get string property from settings.
        /// </summary>
        /// <param name="name">Name of the property.</param>
        /// <returns></returns>
        public static string GetStringSetting(string name)
        {
            lock (lockObject)
            {
                // A missing key gives null. Any other stored value is converted to its string
                // form.
                return Application.Current.Properties.ContainsKey(name) ? Convert.ToString(Application.Current.Properties[name]) : null;
            }
        }

        /// <summary>
        /// Get byte-array property from settings.
        /// </summary>
        /// <param name="name">Name of the property.</param>
        /// <returns></returns>
        public static byte[] GetByteArraySetting(string name)
        {
            // Yields null for a missing key and also for a value of any other type, such as a
            // string.
            return ThreadSafeGetSetting(name) as byte[];
        }

        /// <summary>
        /// Store a property in settings.
        /// </summary>
        /// <typeparam name="T">Type of the property.</typeparam>
        /// <param name="name">Name of the property.</param>
        /// <param name="value">Value of the property.</param>
        public static void SetSetting<T>(string name, T value)
        {
            // Changes only the in-memory dictionary; call SaveSettings to persist it.
            ThreadSafeSetSetting(name, value);
        }

        /// <summary>
        /// Save setting to currently running application.
        /// </summary>
        public static async Task SaveSettings()
        {
            await writeSemaphore.WaitAsync();
            try
            {
                await Application.Current.SavePropertiesAsync();
            }
            finally
            {
                writeSemaphore.Release();
            }
        }

        private static object ThreadSafeGetSetting(string name)
        {
            lock (lockObject)
            {
                if (Application.Current.Properties.ContainsKey(name))
                {
                    return Application.Current.Properties[name];
                }
            }
            return null;
        }

        private static void ThreadSafeSetSetting(string name, object value)
        {
            lock (lockObject)
            {
                if (Application.Current.Properties.ContainsKey(name))
                {
                    Application.Current.Properties[name] = value;
                }
                else
                {
                    // Add is used only when the key is absent, because Add would throw for a key
                    // that already exists.
                    Application.Current.Properties.Add(name, value);
                }
            }
        }

    }
}
