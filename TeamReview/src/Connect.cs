namespace TeamReview
{
    using System;
    using EnvDTE;
    using EnvDTE80;
    using Extensibility;
    using TeamReview.Command;
    using TeamReview.Services;

    /// <summary>
    /// The add-in's start: Visual Studio creates it from the add-in manifest and connects it.
    /// </summary>
    public class Connect : IDTExtensibility2
    {
        /// <summary>
        /// The command that opens the Code Review Replay window.
        /// </summary>
        private ShowReplayWindowCommand replayWindowCommand;

        public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            var shell = (DTE2)application;
            TFSService.Initialize(shell);
            this.replayWindowCommand = new ShowReplayWindowCommand(shell, (AddIn)addInInst);
        }

        public void OnStartupComplete(ref Array custom)
        {
            this.replayWindowCommand.Execute();
        }

        public void OnDisconnection(ext_DisconnectMode removeMode, ref Array custom)
        {
            if (this.replayWindowCommand != null)
            {
                this.replayWindowCommand.Shutdown();
                this.replayWindowCommand = null;
            }
        }

        public void OnAddInsUpdate(ref Array custom)
        {
        }

        public void OnBeginShutdown(ref Array custom)
        {
        }
    }
}
