// Stand-in for the few members of Windows PowerShell's System.Management.Automation that the
// project calls (its real packages do not load under Mono's net48). A runspace holds the
// snap-ins added to its configuration; a pipeline runs one command of those snap-ins, binding
// its parameters by name, and collects the command's output and errors.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.IdentityServer.PowerShell.Commands;

namespace System.Management.Automation
{
    public class PSObject
    {
        private readonly object baseObject;

        public PSObject(object obj)
        {
            baseObject = obj;
        }

        public object BaseObject
        {
            get { return baseObject; }
        }

        public override string ToString()
        {
            return baseObject == null ? string.Empty : baseObject.ToString();
        }
    }

    public class ErrorRecord
    {
        public ErrorRecord(Exception exception, string errorId)
        {
            Exception = exception;
            ErrorId = errorId;
        }

        public Exception Exception { get; private set; }

        public string ErrorId { get; private set; }

        public override string ToString()
        {
            return Exception.Message;
        }
    }

    public class ApplicationFailedException : Exception
    {
        public ApplicationFailedException(string message) : base(message)
        {
        }
    }

    public class PSArgumentException : ArgumentException
    {
        public PSArgumentException(string message) : base(message)
        {
        }
    }
}

namespace System.Management.Automation.Runspaces
{
    public class PSSnapInException : Exception
    {
    }

    public class RunspaceConfiguration
    {
        internal readonly List<AdfsSnapIn> SnapIns = new List<AdfsSnapIn>();

        public static RunspaceConfiguration Create()
        {
            return new RunspaceConfiguration();
        }

        /// <summary>
        /// Only the AD FS snap-in is installed here; any other name fails as an unknown snap-in.
        /// </summary>
        public void AddPSSnapIn(string name, out PSSnapInException warning)
        {
            warning = null;
            if (!string.Equals(name, AdfsSnapIn.Name, StringComparison.OrdinalIgnoreCase))
                throw new PSArgumentException("The Windows PowerShell snap-in '" + name + "' is not installed on this computer.");
            SnapIns.Add(new AdfsSnapIn());
        }
    }

    public static class RunspaceFactory
    {
        public static Runspace CreateRunspace(RunspaceConfiguration configuration)
        {
            return new Runspace(configuration);
        }
    }

    public class Runspace : IDisposable
    {
        private readonly RunspaceConfiguration configuration;
        private bool opened;

        internal Runspace(RunspaceConfiguration configuration)
        {
            this.configuration = configuration;
        }

        /// <summary>
        /// Open only sets the flag that CreatePipeline checks, and Dispose only clears it. Unlike a
        /// PowerShell runspace, no session is built or torn down.
        /// </summary>
        public void Open()
        {
            opened = true;
        }

        public Pipeline CreatePipeline()
        {
            if (!opened)
                throw new InvalidOperationException("The runspace is not open.");
            return new Pipeline(configuration);
        }

        public void Dispose()
        {
            opened = false;
        }
    }

    public class Command
    {
        public Command(string command)
        {
            CommandText = command;
            Parameters = new CommandParameterCollection();
        }

        public string CommandText { get; private set; }

        public CommandParameterCollection Parameters { get; private set; }
    }

    public class CommandParameter
    {
        public CommandParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }
    }

    public class CommandParameterCollection : Collection<CommandParameter>
    {
        public void Add(string name, object value)
        {
            Add(new CommandParameter(name, value));
        }
    }

    public class CommandCollection : Collection<Command>
    {
    }

    public class PipelineReader<T>
    {
        private readonly Queue<T> items = new Queue<T>();

        internal void Write(T item)
        {
            items.Enqueue(item);
        }

        public int Count
        {
            get { return items.Count; }
        }

        public Collection<T> ReadToEnd()
        {
            Collection<T> all = new Collection<T>(new List<T>(items));
            items.Clear();
            return all;
        }
    }

    public class Pipeline : IDisposable
    {
        private readonly RunspaceConfiguration configuration;

        internal Pipeline(RunspaceConfiguration configuration)
        {
            this.configuration = configuration;
            Commands = new CommandCollection();
            Error = new PipelineReader<object>();
        }

        public CommandCollection Commands { get; private set; }

        public PipelineReader<object> Error { get; private set; }

        /// <summary>
        /// Runs each command in turn through the snap-in that has it. What a command writes as an
        /// error goes to Error; an unknown command throws, as PowerShell does.
        /// </summary>
        public Collection<PSObject> Invoke()
        {
            Collection<PSObject> output = new Collection<PSObject>();
            // Each command runs on its own and its output is appended in order. In PowerShell the
            // commands of one pipeline are chained, and each command's output feeds the next.
            foreach (Command command in Commands)
            {
                AdfsSnapIn snapIn = configuration.SnapIns.Find(s => s.HasCommand(command.CommandText));
                // An unknown command throws InvalidOperationException here, where PowerShell
                // throws CommandNotFoundException.
                if (snapIn == null)
                    throw new InvalidOperationException("The term '" + command.CommandText + "' is not recognized as the name of a cmdlet.");
                try
                {
                    foreach (object result in snapIn.Invoke(command.CommandText, command.Parameters))
                        output.Add(new PSObject(result));
                }
                catch (AdfsCommandException ex)
                {
                    Error.Write(new PSObject(new ErrorRecord(ex, command.CommandText)));
                }
            }
            return output;
        }

        public void Dispose()
        {
        }
    }
}
