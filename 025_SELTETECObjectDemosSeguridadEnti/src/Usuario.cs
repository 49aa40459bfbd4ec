/*
 * Holds a user's ID, person and password, with null checks per field and Use flags that EnableUses
 * and DisableUses switch together; both flags start true.
 */
using SELTETEC.General.Util.General;

namespace SELTETEC.Object.Demos.Seguridad.Entities
{
    public class Usuario
    {
        public ulong ID;
        public General.Entities.Persona Persona;
        public string Contrasena;

        public ComparisonTypes ComparisonType_Contrasena;

        public bool IsNull_Persona { get { return (Persona == null); } }
        public bool IsNull_Contrasena { get { return (Contrasena == null); } }

        public void EnableUses()
        {
            SetUses(true);
        }

        public void DisableUses()
        {
            SetUses(false);
        }

        /// <summary>
        /// Gives both Use flags the same value, so one call keeps them in step.
        /// </summary>
        private void SetUses(bool pblnValue)
        {
            Use_Persona = pblnValue;
            Use_Contrasena = pblnValue;
        }

        public bool Use_Persona = true;
        public bool Use_Contrasena = true;
    }
}
