using System;
using System.IO;

namespace TeamReview.Tests
{
    internal static class TestFolder
    {
        /// <summary>A new empty folder under the system's temporary folder.</summary>
        public static string Create()
        {
            string folder = Path.Combine(Path.GetTempPath(), "TeamReviewTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
