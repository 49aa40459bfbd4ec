using System;
using System.Collections.Generic;


namespace SELTETEC.General.Commands
{
    /// <summary>
    /// Holds every executed command together with the state it produced. _CurrentCommandIndex marks
    /// the current state, and -1 means the original object. Undo and redo only move that index; no
    /// command is executed again.
    /// </summary>
    public class CommandManager<O>
    {
        /// <summary>
        /// The maximun number of UNDOs.
        /// </summary>
        public const int MAXCOMMANDCOUNT = 20;

        private List<ICommand<O>> _Commands;
        private int _CurrentCommandIndex;
        private int _MaxCommandCount;

        private O _OriginalObject;


        /// <summary>
        /// The clone of the intial object.
        /// </summary>
        public O OriginalObject
        {
            get { return _OriginalObject; }
        }

        /// <summary>
        /// The clone of the intial object.
        /// </summary>
        public O ClonedOriginalObject
        {
            get { return ObjectHelper.Clone<O>(this.OriginalObject); }
        }

        /// <summary>
        /// Just Return the Current State of the object
        /// </summary>
        public O CurrentObject
        {
            get
            {
                // An empty list or index -1 means no command is in effect, so the untouched
                // original is the current state.
                if (_Commands.Count == 0 || _CurrentCommandIndex == -1)
                {
                    return _OriginalObject;
                }

                return _Commands[_CurrentCommandIndex].CurrentObject;
            }
        }

        /// <summary>
        /// The construction of the manager using 20 as the maximum number of UNDOs.
        /// This manager is suitable for client usage
        /// </summary>
        /// <param name="pOriginalObject">The instance of O to be let under control</param>
        public CommandManager(O pOriginalObject)
            : this(pOriginalObject, CommandManager<O>.MAXCOMMANDCOUNT)
        { }


        /// <summary>
        /// Construction of the manager.
        /// </summary>
        /// <param name="pOriginalObject">The instance of O to be let under control</param>
        /// <param name="pMaxCommandCount">The maximum number of UNDOs granted</param>
        public CommandManager(O pOriginalObject, int pMaxCommandCount)
        {
            _OriginalObject = pOriginalObject;
            _MaxCommandCount = pMaxCommandCount;

            _Commands = new List<ICommand<O>>();

            this.Reset();
            //el indice -1 indicara que no ha habido operaciones en la lista de comandos
            //y por lo tanto el objeto actual es el original.
        }



        /// <summary>
        /// Allows to get a given Command-Parameter.
        /// </summary>
        /// <typeparam name="T">The type of the parameter</typeparam>
        /// <param name="pName">The name of the parameter</param>
        /// <param name="pValue">The value of the parameter</param>
        /// <example>
        /// Lets say CopyCommand has a parameter which contains the strin to copy to the clipboard, 
        /// and this line was used in order to add the parameter during the creation of the command:
        /// _Parameters.Add("TextToCopy", pTextToCopy);
        /// namely the pair "TextToCopy" for the parameter name and myTextBox.Text for the parameter value.
        /// In order to access to it using the manager, we call this method like this:
        /// string strTextToCopy;
        /// _CmdManager.GetCurrentCommandParameter< string >("TextToCopy", strTextToCopy);
        /// </example>
        /// <returns>True if the correct search was done. False otherwise, i.e. parameter not found.</returns>
        public bool GetCurrentCommandParameter<T>(string pName, out T pValue)
        {
            pValue = default(T);

            // At index -1 there is no current command, so the method returns false and pValue is
            // left at its default.
            if (_CurrentCommandIndex == -1)
            {
                return false;
            }

            if (_Commands[_CurrentCommandIndex].Parameters.ContainsKey(pName))
            {
                // The stored value is cast to T, so a value of another type throws
                // InvalidCastException instead of returning false.
                pValue = (T)_Commands[_CurrentCommandIndex].Parameters[pName];
                return true;
            }

            return false;
        }



        /// <summary>
        /// Allows to satisfy a Command Undo standard operation.
        /// especially after Execution of legacy or third party command type
        /// which do not enforce the rollback paradigm.
        /// It will clear all Commands except the last one, whose index is currentIndex... 
        /// Therefore no commands are left, since "currentIndex" was the former lastIndex,
        /// now will be 0; a the end of this call, you will only have 1 command (the
        /// "currentIndex" one).
        /// </summary>
        public void ClearAllExceptTheLast()
        {
            // Needs a current command; at index -1 this lookup throws. Earlier commands and any
            // redo entries are both discarded.
            ICommand<O> lastCmd = this._Commands[_CurrentCommandIndex];

            this._Commands.Clear();

            _CurrentCommandIndex = 0;

            this._Commands.Add(lastCmd);
        }



        /// <summary>
        /// Resets the manager to the instantiation default settings.
        /// Everything is gone after this call.
        /// </summary>
        public void Reset()
        {
            this._Commands.Clear();

            _CurrentCommandIndex = -1;
        }




        /// <summary>
        /// MAIN METHOD,  Add a Command to the Command Pile
        /// </summary>
        /// <param name="pCommand">The perspective Command</param>
        public void Add(ICommand<O> pCommand)
        {

            //En primero, si hay algo en la pila de comandos
            if (_Commands.Count > 0)
            {
                //entonces vamos a hacer los calculos desde cero
                //supongamos que hicimos 5 operaciones, el indicador estara 
                //posicionado en la 5 (la ultima)

                //ahora hicimos 2 operaciones de undo, por ejemplo estamos
                //en el tercer paso del total de comandos realizados
                //el total sigue siendo 5, pero el indicador bajo tres y tengo 
                //resto disponible de 2

                //si no actualizo el contenido de la lista desde aqui, si vuelvo
                //hacer un redo pierdo digamos que el elemento de indice 3, en vez
                //de el que seguia despues de revertir 2 operaciones

                if (_CurrentCommandIndex != (_Commands.Count - 1)) //ok pero despues de la operacion de undo debo truncar la lista de comandos a partir de la posicion actual hasta el final. es decir, _CurrentIndex = 6 pero _commands.count = 15. comando shiftdel(6, cmdCount - curIndex - 1) en esta instancia shiftdel(6, 15 -6 -1)
                {
                    // After an undo, the commands past the index can no longer be redone once a
                    // new one is added. At index -1 all of them go.
                    if (_CurrentCommandIndex == -1)
                    {
                        _Commands.Clear();
                    }
                    else
                    {
                        // With 5 commands and index 2, this removes 2 entries starting at 3,
                        // leaving indexes 0 to 2.
                        _Commands.RemoveRange(_CurrentCommandIndex + 1, _Commands.Count - _CurrentCommandIndex - 1);
                    }
                }
            }

            //luego verificamos que el insert que se desea realizar
            //no supera el limite maximo de operaciones revertibles
            if (_Commands.Count + 1 > _MaxCommandCount)
            {
                // The oldest entries are dropped to leave room for the new one within _MaxCommandCount,
                // and the index moves down by the same amount so it still points at the same command.
                // With 20 commands, a limit of 20 and index 19, one entry goes and the index becomes 18.
                _CurrentCommandIndex = _CurrentCommandIndex - (_Commands.Count + 1 - _MaxCommandCount)
                 ;
                _Commands.RemoveRange(0, _Commands.Count + 1 - _MaxCommandCount)
                 ;
            }


            //y ejecutamos el nuevo comando en la posicion siguiente al indice actual
            pCommand.Execute(this.CurrentObject);

            //y lo metemos al final
            _Commands.Add(pCommand);


            //y actualizamos el indicador
            _CurrentCommandIndex = _Commands.Count - 1;
        }



        /// <summary>
        /// Allows client to Re-Execute the last command Undone
        /// </summary>
        public void RedoLast()
        {
            this.Redo(1);
        }

        /// <summary>
        /// Allows client to Re-Execute the n last commands Undone
        /// </summary>
        /// <param name="pIndexCount">The number of unde oberations to restore</param>
        public void Redo(int pIndexCount)
        {
            // Math.Abs makes the sign of the argument irrelevant, so Redo always moves forward.
            this.Do(Math.Abs(pIndexCount));
        }



        /// <summary>
        /// Allows client to Undo the last command performend
        /// </summary>
        public void UndoLast()
        {
            this.Undo(1);
        }

        /// <summary>
        /// Allows client to Undo the last several commands performend
        /// </summary>
        /// <param name="pIndexCount">Number of operations to revert.</param>
        public void Undo(int pIndexCount)
        {
            if (_CurrentCommandIndex == -1)
            {
                return;
            }


            // Undo always moves back, whatever the sign of pIndexCount.
            this.Do(-1 * Math.Abs(pIndexCount));
        }



        /// <summary>
        /// Allows the client itself to interact with the -
        /// perspective command.
        /// </summary>
        /// <param name="pIndexCount"></param>
        private void Do(int pIndexCount)
        {
            // A move that would leave the range -1 to Count-1 is ignored, not clamped. At index 3,
            // Undo(10) changes nothing.
            if (_CurrentCommandIndex + pIndexCount < _Commands.Count
                && ((_CurrentCommandIndex + pIndexCount) >= -1))
            {
                _CurrentCommandIndex += pIndexCount;
            }

            //en todo caso si se está hecho un proceso intermedio
            //y se ha desecho algún comando y se realizó una ejecucion
            //por parte del usuario.

            //cuando se haga un add habrá que desechar los elementos siguientes
            //hasta el contador de la lista de comandos.
        }




    }


}
