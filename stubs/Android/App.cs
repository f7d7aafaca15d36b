// Stand-in for Android.App (Activity, ActivityAttribute, Application) and
// AndroidX.AppCompat.App.AppCompatActivity. The launcher calls the Perform* methods the way the
// Android system drives an activity's lifecycle.
using System;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Activity : global::Android.Content.Context
    {
        public Window Window { get; } = new Window();

        public int ThemeResId { get; private set; }

        public bool IsFinishing { get; private set; }

        public event EventHandler Finishing;

        public virtual void SetTheme(int resid)
        {
            ThemeResId = resid;
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
            // The activity becomes Application.Context here; on Android that is the Application
            // object, not an activity.
            Application.Context = this;
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        /// <summary>The default back closes the activity.</summary>
        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        public virtual void Finish()
        {
            if (IsFinishing)
            {
                return;
            }

            IsFinishing = true;
            // Pause and stop run at once here, with no destroy step; on Android, finish only asks
            // the system, which calls these later.
            OnPause();
            OnStop();
            Finishing?.Invoke(this, EventArgs.Empty);
        }

        public void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
            OnStart();
            OnResume();
        }

        public void PerformBackPressed() => OnBackPressed();

        public void PerformPause()
        {
            OnPause();
            OnStop();
        }

        public void PerformResume()
        {
            OnStart();
            OnResume();
        }
    }

    public static class Application
    {
        public static global::Android.Content.Context Context { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : global::Android.App.Activity
    {
    }
}
