/*
 * Parses command-line tokens of the form "-key value" into a dictionary once, in the constructor,
 * and then serves typed lookups from it. The bool and int getters turn their default into text and
 * pass it through GetArg, so a supplied value and a default go through the same Validate parsing.
 * GetArg also echoes every lookup to the console.
 */
using System;
using System.Collections.Generic;

namespace SELTETEC.General.Text
{
    public class ArgsReader
    {
        private Dictionary<string, string> _Args;

        private ArgsReader()
        {
        }

        public ArgsReader(string[] pArgs)
        {
            _Args = GetArgs(pArgs);
        }

        public bool IsHelp { get { return _Args.ContainsKey("?"); } }

        public bool ContainsAllKeys(params string[] pKeys)
        {
            if (pKeys == null || pKeys.Length == 0)
                return false;

            foreach (string vKey in pKeys)
            {
                if (!_Args.ContainsKey(vKey))
                    return false;
            }
            return true;
        }

        public bool? GetArgBool(bool pRequired, string pKey)
        {
            return GetArgBool(pRequired, pKey, false);
        }

        public bool? GetArgBool(bool pRequired, string pKey, bool pDefaultValue)
        {
            // A missing key that is not required falls back to the default's text, such as "False"
            // or "0", which is then parsed like a supplied value; a required one throws.
            return Validate.FilledBool(pRequired, pKey, GetArg(pRequired, pKey, pDefaultValue.ToString()));
        }

        public int? GetArgInt32(bool pRequired, string pKey)
        {
            return GetArgInt32(pRequired, pKey, 0);
        }

        public int? GetArgInt32(bool pRequired, string pKey, int pDefaultValue)
        {
            return Validate.FilledInt32(pRequired, pKey, GetArg(pRequired, pKey, pDefaultValue.ToString()));
        }

        public string GetArg(bool pRequired, string pKey)
        {
            return GetArg(pRequired, pKey, null);
        }

        public string GetArg(bool pRequired, string pKey, string pDefaultValue)
        {
            string vReturns;
            // A present key, or a missing one that is required (vReturns is then null), goes to
            // Validate.Filled; the default is used only when the key is absent and not required.
            if (_Args.TryGetValue(pKey, out vReturns) || pRequired)
                vReturns = Validate.Filled(pRequired, pKey, vReturns);
            else
                vReturns = pDefaultValue;
            Console.WriteLine("Arg \"{0}\" Value: {1}", pKey, vReturns);
            return vReturns;
        }

        public Dictionary<string, string> GetArgs(string[] pArgs)
        {
            Dictionary<string, string> vReturns = new Dictionary<string, string>();
            string vKey;
            for (int i = 0; i < pArgs.Length; i++)
            {
                // Each token starting with '-' becomes a key without the dash and takes the next
                // token as its value whatever it looks like: {"-a","1","-v","-b"} gives a="1" and
                // v="-b". Other tokens not consumed as values are ignored, and "-?" yields the "?"
                // key read by IsHelp.
                if (pArgs[i][0] == '-')
                {
                    vKey = pArgs[i].Substring(1);
                    if (vReturns.ContainsKey(vKey))
                        throw new Exception(string.Format("The argument {0} is already defined", vKey));
                    // A key with no following token keeps the empty string; a repeated key throws
                    // instead of overwriting the first.
                    vReturns.Add(vKey, string.Empty);

                    if (i + 1 < pArgs.Length)
                        vReturns[vKey] = pArgs[++i];
                }
            }
            return vReturns;
        }

        public void ShowArgs()
        {
            Console.Write("Parameters:");
            foreach (KeyValuePair<string, string> vArg in _Args)
                Console.WriteLine("{0}: {1}", vArg.Key, vArg.Value);
        }
    }
}
