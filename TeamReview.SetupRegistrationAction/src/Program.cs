#region Using Directives
using System;
using System.Reflection;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using Microsoft.VisualBasic.Devices;
#endregion

namespace TeamReview.SetupRegistrationAction
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
		private static void Main()
        {
			Computer computer = new Microsoft.VisualBasic.Devices.Computer();
			string CommandLine = Environment.CommandLine.Trim();
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			string addinFile = computer.FileSystem.SpecialDirectories.Desktop;
			FileInfo fi;
			DirectoryInfo di;
			XmlDocument xmlDoc = new XmlDocument();
			string sAddInFolder = "";
			// the add-in name is the last argument on the command line
			CommandLine = CommandLine.Substring(CommandLine.LastIndexOf(" ") + 1).Trim();
			// now determine where the destination of the add in installation is
			sAddInFolder = Path.Combine(computer.FileSystem.SpecialDirectories.MyDocuments,
                "Visual Studio 2008\\Addins");
			di = new DirectoryInfo(sAddInFolder);
			if (!di.Exists ){
				// Create also makes any missing parent folders.
				di.Create();
			}
            string dllfile = Path.Combine(Path.GetDirectoryName(executingAssembly.Location),
                CommandLine+".DLL");
			// The Desktop path read into addinFile earlier is discarded here.
			addinFile = Path.Combine( Path.GetDirectoryName(executingAssembly.Location), CommandLine + ".Addin");
			fi = new FileInfo(addinFile);
			// main file for the .addin:
			if (fi.Exists) {
				try {
					// first load the file into an XML Document:
					xmlDoc.Load(fi.FullName);
                    bool foundit = false;
					// If the manifest has no Extensibility or Addin element, the indexer yields
					// null and the loop throws, which the catch below reports as a processing
					// failure.
					foreach (XmlNode node in xmlDoc["Extensibility"]["Addin"]) {
                        // set the Assembly Path:
                        if (node.Name == "Assembly") {
                            // The manifest beside the installer is rewritten in place before the
                            // copy, so both copies end up pointing at the same DLL.
                            node.InnerText = dllfile;
                            foundit = true;
                            break;
                        }
					}
                    if (!foundit) {
                        throw new Exception("XML File is missing the Assembley Element, installation is not complete");
                    }
					// Save Update:
					xmlDoc.Save(fi.FullName);
                    // Now copy the updated file into the Addins folder:
                    string addinDestinationFile = Path.Combine(sAddInFolder, CommandLine + ".Addin");
                    // addinDestinationFile is already a rooted path, so combining it with the folder
                    // again yields it unchanged.
                    fi.CopyTo(Path.Combine(sAddInFolder,addinDestinationFile),true);
				} catch (Exception ex) {
					// This wraps every failure, including the missing Assembly element thrown
					// above, so that message appears nested inside this one.
					throw new Exception("Failure to process file '" + fi.FullName + 
                        "'. Error= " + ex.ToString()
						 + ". Installation will be aborted or not complete.");
				}
			} else {
				throw new Exception("File '" + addinFile + "' is not found. Installation will be aborted or not complete.");
			}
		}
    }
}
