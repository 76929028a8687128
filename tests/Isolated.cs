using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Runs one play of the game in its own load context, so every static of the game and the stand-ins starts fresh,
    // with the save kept in the given folder (GAME_DATA_DIR), as a restart of the app on that folder would.
    public static class Isolated
    {
        public static string NewDataDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static void Run(string dataDir, Type type, string method)
        {
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
            Context context = new Context();
            Assembly tests = context.LoadFromAssemblyPath(typeof(Isolated).Assembly.Location);
            MethodInfo body = tests.GetType(type.FullName).GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                body.Invoke(null, null);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            finally
            {
                StopSaveThread(context);
            }
        }

        // The save thread runs until its exit flag is set, as UserFileData.DeleteFile does; a pending save is let
        // through first so that a later run on the same folder finds it.
        private static void StopSaveThread(Context context)
        {
            Type type = context.Game.GetType("GameFrameWork.UserFileData");
            object data = type.GetField("_Instance", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            if (data == null)
            {
                return;
            }
            FieldInfo pending = type.GetField("threadSaveFlag", BindingFlags.Instance | BindingFlags.NonPublic);
            for (int i = 0; i < 40 && (bool)pending.GetValue(data); i++)
            {
                Thread.Sleep(50);
            }
            type.GetField("threadExitFlag", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(data, true);
            Thread.Sleep(600);
        }

        private class Context : AssemblyLoadContext
        {
            private readonly string dir = AppContext.BaseDirectory;

            public Assembly Game => LoadFromAssemblyName(new AssemblyName("Game"));

            protected override Assembly Load(AssemblyName name)
            {
                string path = Path.Combine(dir, name.Name + ".dll");
                if (name.Name == "Game" || name.Name == "Stubs" || name.Name == "LitJson" || name.Name == "Tests")
                {
                    return LoadFromAssemblyPath(path);
                }
                return null;
            }
        }
    }
}
