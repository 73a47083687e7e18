using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

namespace SYSATRO.Adfs2
{
    /// <summary>
    /// Runs PowerShell commands: a runspace with the given snap-ins, one command a pipeline, and
    /// the command's errors handed back as text.
    /// </summary>
    public static class PsHelper
    {
        public static Runspace CreateRunspace(string[] snapIns)
        {
            RunspaceConfiguration configuration = RunspaceConfiguration.Create();
            foreach (string snapIn in snapIns)
            {
                PSSnapInException warning;
                configuration.AddPSSnapIn(snapIn, out warning);
            }
            Runspace runspace = RunspaceFactory.CreateRunspace(configuration);
            runspace.Open();
            return runspace;
        }

        /// <summary>
        /// Pairs each name with the value at the same position.
        /// </summary>
        public static CommandParameterCollection CreateParameters(string[] names, object[] values)
        {
            if (names == null)
                throw new ArgumentNullException("names");
            if (values == null || values.Length != names.Length)
                throw new ArgumentException("One value is needed for each name", "values");
            CommandParameterCollection parameters = new CommandParameterCollection();
            for (int index = 0; index < names.Length; index++)
                parameters.Add(names[index], values[index]);
            return parameters;
        }

        /// <summary>
        /// Runs one command; errorDescription is null when the command wrote no error, otherwise
        /// its error messages, one a line.
        /// </summary>
        public static PSObject[] InvokeCommand(Runspace runspace, string command, CommandParameterCollection parameters, out string errorDescription)
        {
            using (Pipeline pipeline = runspace.CreatePipeline())
            {
                Command psCommand = new Command(command);
                if (parameters != null)
                {
                    foreach (CommandParameter parameter in parameters)
                        psCommand.Parameters.Add(parameter);
                }
                pipeline.Commands.Add(psCommand);
                Collection<PSObject> results = pipeline.Invoke();
                errorDescription = null;
                if (pipeline.Error.Count > 0)
                    errorDescription = string.Join(Environment.NewLine, pipeline.Error.ReadToEnd().Select(error => error.ToString()).ToArray());
                return results.ToArray();
            }
        }

        /// <summary>
        /// True when both values are null, equal, or hold equal entries: dictionaries by key,
        /// sequences in order, other objects property by property.
        /// </summary>
        public static bool ComparesTo(object first, object second)
        {
            if (first == null || second == null)
                return first == null && second == null;
            if (first.Equals(second))
                return true;
            if (first is IDictionary && second is IDictionary)
            {
                IDictionary a = (IDictionary)first, b = (IDictionary)second;
                return a.Count == b.Count && a.Keys.Cast<object>().All(key => b.Contains(key) && ComparesTo(a[key], b[key]));
            }
            if (first is IEnumerable && second is IEnumerable && !(first is string))
            {
                List<object> a = ((IEnumerable)first).Cast<object>().ToList(), b = ((IEnumerable)second).Cast<object>().ToList();
                return a.Count == b.Count && a.Select((item, index) => ComparesTo(item, b[index])).All(same => same);
            }
            if (first.GetType() != second.GetType() || first.GetType().IsPrimitive || first is string)
                return false;
            return first.GetType().GetProperties().All(property => ComparesTo(property.GetValue(first, null), property.GetValue(second, null)));
        }
    }
}
