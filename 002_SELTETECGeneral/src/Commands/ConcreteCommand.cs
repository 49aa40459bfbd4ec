/*
 * Holds one step of state change. Execute passes the result of ObjectHelper.Clone on the previous
 * state to an optional QuickExecute delegate, and the delegate's return value becomes
 * CurrentObject, which CommandManager then reads as the current state.
 */
using System.Collections.Generic;


namespace SELTETEC.General.Commands
{
    public class ConcreteCommand<O> : ICommand<O>
    {
        private O _CurrentObject;
        private Dictionary<string, object> _Parameters;


        public O CurrentObject { get { return _CurrentObject; } }


        public Dictionary<string, object> Parameters { get { return _Parameters; } }



        public ConcreteCommand()
        {
            _Parameters = new Dictionary<string, object>();
        }



        public ConcreteCommand(QuickExecute pQuickExecuteDefinition)
            : this()
        {
            _QuickExecuteDefinition = pQuickExecuteDefinition;
        }

        public delegate O QuickExecute(O pLastStateObject, ref Dictionary<string, object> pParameters);
        private QuickExecute _QuickExecuteDefinition;


        public void Execute(O pLastObjectState)
        {
            this.Execute(pLastObjectState, null);
        }


        public void Execute(O pLastObjectState, Dictionary<string, object> pParameters)
        {
            _CurrentObject = ObjectHelper.Clone<O>(pLastObjectState);

            // A null argument keeps the existing dictionary, so parameters added before execution
            // stay in place.
            if (pParameters != null)
            {
                _Parameters = pParameters;
            }

            this.Execute();
        }


        protected virtual void Execute()
        {
            // With no delegate, CurrentObject stays as the cloned previous state.
            if (_QuickExecuteDefinition != null)
            {
                // Passed by ref, so the delegate may replace the dictionary that Parameters later
                // returns.
                _CurrentObject = _QuickExecuteDefinition(_CurrentObject, ref _Parameters);
            }
        }

    }



}
