/*
 * Registers an add-in during setup by copying its descriptor XML into a shared add-ins folder, and
 * removes it again on uninstall. Install finds the descriptor beside the running assembly and
 * points its Assembly element at the DLL in that same folder. It then writes the result under a
 * new name into a folder chosen by AddinFolderPath. Uninstall calls the same helper, so both steps
 * agree on the folder only if the ALLUSERS value is the same in both runs.
 */
namespace TeamReview.SetupRegistrationAction
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Configuration.Install;
    using System.IO;
    using System.Reflection;
    using System.Security.AccessControl;
    using System.Security.Cryptography;
    using System.Xml;
    using System.Xml.XPath;

    /// <summary>
    /// RunInstaller(true) lets installer tooling find this class and run it as a custom action.
    /// </summary>
    [RunInstaller(true)]
    public class InstallerTeamReview : Installer
    {
        /// <summary>
        /// Name of the source descriptor, expected in the same folder as this assembly.
        /// </summary>
        private const string AddinName = "TeamReview.VSNetAddIn.Addin";
        /// <summary>
        /// Name the copy is saved under in the add-in folder; Uninstall deletes this same name.
        /// </summary>
        private const string DestAddinName = "TeamReview2010.VSNetAddIn.Addin";

        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);

            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            string path = Path.Combine(Path.GetDirectoryName(executingAssembly.Location), AddinName);
            FileInfo configFile = new FileInfo(path);

            FileSecurity accessControl = configFile.GetAccessControl();
            // Grants the account running setup full control of the source descriptor.
            FileSystemAccessRule rule = new FileSystemAccessRule(Environment.UserName, FileSystemRights.FullControl, AccessControlType.Allow);
            accessControl.SetAccessRule(rule);

          
            File.SetAccessControl(configFile.FullName, accessControl);
           
            // A missing descriptor throws before any XML work, so nothing is written to the add-in
            // folder.
            if (!configFile.Exists)
            {
               
                throw new FileNotFoundException(string.Format("File '{0}' is not found. Installation will be aborted or not complete.", path));
                
              
               
            }

            try
            {
                XmlDocument xdoc = new XmlDocument();
                xdoc.Load(configFile.FullName);
                XPathNavigator navigationPath = xdoc.CreateNavigator();
                XmlNamespaceManager nsm = new XmlNamespaceManager(navigationPath.NameTable);
                // The descriptor's elements are in this namespace, so the XPath must use the bound
                // "ae" prefix; an unprefixed path would match nothing.
                nsm.AddNamespace("ae", @"http://schemas.microsoft.com/AutomationExtensibility");
           
                var root = xdoc.DocumentElement;
                
                if (root == null)
                {
                    throw new System.Security.XmlSyntaxException("Addin XML Root element definition");
                }
                var element = root.SelectSingleNode(@"/ae:Extensibility/ae:Addin/ae:Assembly", nsm);

                if (element == null)
                {
                    throw new System.Security.XmlSyntaxException("XML File is missing the Assembly Element, installation is not complete");
                }


                // For example, C:\App\TeamReview.VSNetAddIn.Addin becomes
                // C:\App\TeamReview.VSNetAddIn.dll, because only the last extension is replaced.
                element.InnerText = Path.ChangeExtension(path, "dll");

                string addinDirPath = AddinFolderPath();               
                var addinDir = new DirectoryInfo(addinDirPath);

                // A folder that doesn't exist yet has no access control to read; it starts from an empty one.
                DirectorySecurity dirSecurity = addinDir.Exists ? Directory.GetAccessControl(addinDirPath) : new DirectorySecurity();
                // With InheritOnly, the rule applies to files and subfolders created inside the
                // folder, not to the folder itself.
                FileSystemAccessRule dirRule = new FileSystemAccessRule("BUILTIN\\Users", FileSystemRights.FullControl,
                                                                        InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.InheritOnly,
                                                                        AccessControlType.Allow);
                Boolean result;
                // result is true only when the rule was added to dirSecurity, and the folder is
                // then created with that security.
                dirSecurity.ModifyAccessRule(AccessControlModification.Add, dirRule, out result);

                if (result)
                {
                    addinDir.Create(dirSecurity);
                }
                else
                {
                    addinDir.Create();
                }
            
                
                string addinDestinationFile = Path.Combine(addinDirPath, DestAddinName);
          
                // Only the edited copy is saved; the source descriptor on disk stays unchanged.
                xdoc.Save(addinDestinationFile);

                
            }
            catch (Exception ex)
            {
                // Any failure is rethrown with the file name and the full inner exception text,
                // which makes the installer abort the install.
                throw new Exception(string.Format("Failure to process file '{0}'. Error= {1}. Installation will be aborted or not complete.", configFile.FullName, ex), ex);
            }
            
        }

        /// <summary>
        /// ALLUSERS empty, missing or exactly "2" selects the per-user application data folder; any
        /// other value, such as "1", selects the common one. The result is that root plus
        /// Microsoft\MSEnvShared\Addins.
        /// </summary>
        private string AddinFolderPath()
        {
            string allUsersInfo = Context.Parameters["ALLUSERS"];
            string folderRoot = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            if (string.IsNullOrEmpty(allUsersInfo) || string.Compare(allUsersInfo, "2") == 0)
            {
                folderRoot = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            }

            
            DirectoryInfo folder = new DirectoryInfo(folderRoot);
            DirectorySecurity dirSecurity = Directory.GetAccessControl(folderRoot);
            FileSystemAccessRule dirRule = new FileSystemAccessRule("BUILTIN\\Users", FileSystemRights.FullControl,
                                                                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.InheritOnly,
                                                                    AccessControlType.Allow);
            Boolean result = false;
            dirSecurity.ModifyAccessRule(AccessControlModification.Add, dirRule, out result);

            return folderRoot + "\\Microsoft\\MSEnvShared\\Addins";
        }

        /// <summary>
        /// Deletes the saved descriptor plus a config and a log file from the add-in folder but
        /// leaves the folder itself. File.Delete does not throw for a file that is absent. The
        /// empty catch lets uninstall continue even when cleanup fails.
        /// </summary>
        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);

            try
            {
                string addinDirPath = AddinFolderPath();
         
                var addinDir = new DirectoryInfo(addinDirPath);
                if (addinDir.Exists)
                {
                    string addinDestinationFile = Path.Combine(addinDirPath, DestAddinName);
                    
                    File.Delete(addinDestinationFile);
                    File.Delete(Path.Combine(addinDirPath, "TeamReview.config"));
                    File.Delete(Path.Combine(addinDirPath, "TeamReview.log"));
                }
            }
            catch
            {
            }
        }
    }
}
