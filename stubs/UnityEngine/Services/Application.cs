// Stand-in for UnityEngine.Application: paths (persistentDataPath is set by the host or tests) and settings data.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string persistent = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) is { Length: > 0 } d ? d : Path.GetTempPath(), "RunnerGame");
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(persistent); return persistent; }
            set { persistent = value; }
        }
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static int targetFrameRate { get; set; } = -1;
    }
}
