using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using FleetApi;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;
using Xunit;

// One app and one API stand-in at a time: the stand-in keeps its data in statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace App.Tests
{
    /// <summary>
    /// Starts the fleet API stand-in on a free loopback port over data the test makes, and the app
    /// through the device's launcher in this process, each start in a fresh load context so that a
    /// restart begins with no app state but the saved properties. Drives it with the commands a user
    /// types (see `help`); each returns the screen once the app is idle.
    /// </summary>
    public sealed class AppHarness : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "app-tests-" + Guid.NewGuid().ToString("N"));
        public string DataFile => Path.Combine(Folder, "data.json");
        public string PropertiesFolder => Path.Combine(Folder, "phone");
        public string ServerAddress { get; private set; }
        /// <summary>The screen the last command returned.</summary>
        public string Screen { get; private set; }

        WebApplication server;
        object phone;

        /// <param name="data">The API stand-in's data file contents (JSON).</param>
        public AppHarness(string data)
        {
            Directory.CreateDirectory(PropertiesFolder);
            File.WriteAllText(DataFile, data);
            server = FleetServer.Build(new[] { "--data", DataFile, "--port", "0" });
            server.Start();
            ServerAddress = FleetServer.BaseAddress(server);
        }

        /// <summary>Replaces the data the running API stand-in answers from.</summary>
        public void SetData(string data)
        {
            var temp = DataFile + ".new";
            File.WriteAllText(temp, data);
            File.Move(temp, DataFile, true);
        }

        /// <summary>Stops the API stand-in: the phone can no longer reach the server.</summary>
        public void StopServer() => server.StopAsync().Wait();

        /// <summary>Starts the app as the phone does and returns its first screen once idle.</summary>
        public string Start()
        {
            if (phone != null)
                throw new InvalidOperationException("the app is running; Restart it");
            var context = new AppLoadContext(Path.GetDirectoryName(typeof(AppHarness).Assembly.Location));
            using (context.EnterContextualReflection())
            {
                var type = context.LoadFromAssemblyName(new AssemblyName("Launcher")).GetType("Launcher.Phone", true);
                phone = Activator.CreateInstance(type, new object[] { new[] { "--server", ServerAddress, "--data", PropertiesFolder } });
                return Screen = Call("Start");
            }
        }

        /// <summary>Runs one command, e.g. "tap Sign in" or "type User name = demo", and returns the screen after it.</summary>
        public string Do(string command) => Screen = Call("Do", command);

        /// <summary>Waits until the screen shows the text (60 s at most) and returns it.</summary>
        public string WaitFor(string text)
        {
            Do("wait " + text);
            Assert.Contains(text, Screen, StringComparison.OrdinalIgnoreCase);
            return Screen;
        }

        /// <summary>Quits the app and starts it again, keeping its saved properties.</summary>
        public string Restart()
        {
            Quit();
            return Start();
        }

        public void Quit()
        {
            if (phone == null)
                return;
            phone.GetType().GetMethod("Quit").Invoke(phone, null);
            phone = null;
        }

        string Call(string method, params object[] args)
        {
            try
            {
                return (string)phone.GetType().GetMethod(method).Invoke(phone, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        public void Dispose()
        {
            try
            {
                Quit();
            }
            finally
            {
                server.StopAsync().Wait();
                ((IDisposable)server).Dispose();
                try { Directory.Delete(Folder, true); } catch (IOException) { }
            }
        }

        /// <summary>Loads the app's own assemblies anew from the test's folder; the framework and the test's own are shared.</summary>
        class AppLoadContext : AssemblyLoadContext
        {
            static readonly string[] Shared = { "System.", "Microsoft.AspNetCore", "Microsoft.Extensions", "Microsoft.OData", "Microsoft.Spatial", "Microsoft.TestPlatform", "Microsoft.VisualStudio", "Microsoft.CodeCoverage", "xunit", "testhost", "FleetApi", "App.Tests" };
            readonly string folder;

            public AppLoadContext(string folder) : base("app") => this.folder = folder;

            protected override Assembly Load(AssemblyName name)
            {
                var path = Path.Combine(folder, name.Name + ".dll");
                if (Shared.Any(s => name.Name.StartsWith(s, StringComparison.OrdinalIgnoreCase)) || !File.Exists(path))
                    return null;
                return LoadFromAssemblyPath(path);
            }
        }
    }
}
