namespace TeamReview
{
    using System;
    using System.IO;

    /// <summary>
    /// Writes the add-in's log, TeamReview.log in the user's add-in folder.
    /// </summary>
    internal static class Instrumentation
    {
        public static void Log(Exception ex)
        {
            Write(ex.ToString());
        }

        public static void Trace(string message)
        {
            Write(message);
        }

        /// <summary>
        /// Appends a dated line; a log that can't be written is skipped.
        /// </summary>
        private static void Write(string text)
        {
            try
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Microsoft", "MSEnvShared", "Addins");
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, "TeamReview.log"), string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}{2}", DateTime.Now, text, Environment.NewLine));
            }
            catch (IOException)
            {
            }
        }
    }
}
