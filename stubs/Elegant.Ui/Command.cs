// Stand-in for the Elegant.Ui commands (the library is not served; own code written from its callers):
// a Command is made with its name and kept by that name; a control carrying that CommandName raises
// the command's Executed event when it is clicked.
using System;
using System.Collections.Generic;

namespace Elegant.Ui
{
    public delegate void CommandExecutedEventHandler(object sender, CommandExecutedEventArgs e);

    public class CommandExecutedEventArgs : EventArgs
    {
    }

    public class Command
    {
        private static readonly Dictionary<string, Command> sCommands = new Dictionary<string, Command>();
        private readonly string mName;

        public event CommandExecutedEventHandler Executed;

        public Command(string name)
        {
            mName = name;
            sCommands[name] = this;
        }

        /// <summary>The command registered under this name, or null.</summary>
        internal static Command Find(string name)
        {
            Command c = null;
            if (name != null) sCommands.TryGetValue(name, out c);
            return c;
        }

        internal void Execute()
        {
            if (Executed != null) Executed(this, new CommandExecutedEventArgs());
        }
    }
}
