/*
 * Loads assemblies from file paths and keeps each loaded one in a per-instance dictionary keyed by
 * the exact path string, so a repeated request for the same string reuses the first load; the
 * static Def instance is the one WindowFactory uses.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;


namespace LibSolteria.Windows
{
	public class AssemblyLoader
	{
		#region Private Member Variables

        private static AssemblyLoader _loader;
		private Dictionary<string, System.Reflection.Assembly> _assemblies;

		#endregion

		#region Public Member Functions

        static AssemblyLoader()
        {
            _loader = new AssemblyLoader();
        }

		public static AssemblyLoader Def
		{
			get
			{
                return _loader;
			}
		}

		public AssemblyLoader()
		{
            _assemblies = new Dictionary<string, Assembly>();
		}

        public System.Reflection.Assembly GetAssembly(string assemblyName)
        {
            Assembly a = null;

            if (_assemblies.ContainsKey(assemblyName))
            {
                a = _assemblies[assemblyName];
            }
            else
            {
                // A missing file returns null without adding a cache entry, so a later call checks
                // the disk again; two different spellings of one path are two separate keys.
                if (!File.Exists(assemblyName))
                    return null;

                a = System.Reflection.Assembly.LoadFrom(assemblyName);

                if (a != null)
                    _assemblies.Add(assemblyName, a);
            }

            return a;
        }

		#endregion
	}
}
