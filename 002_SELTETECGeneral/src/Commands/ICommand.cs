using System.Collections.Generic;


namespace SELTETEC.General.Commands
{
    /// <summary>
    /// A command that CommandManager executes over the last state of the object and keeps for undo/redo.
    /// </summary>
    public interface ICommand<O>
    {
        O CurrentObject { get; }

        Dictionary<string, object> Parameters { get; }

        void Execute(O pLastObjectState);
    }
}
