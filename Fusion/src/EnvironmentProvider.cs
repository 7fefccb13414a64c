/*
 * Keeps one shared registry that turns an environment type into a single IEnvironment instance.
 * Construction proxies are registered per type, the supported-type list is set once, and
 * GetIEnvironment builds each instance lazily through its proxy, initialises it and caches it.
 * Every member is static, so all callers share the same cached instances.
 */
namespace Fusion
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    static class EnvironmentProvider
    {


        public static ICollection<eENVIRONMENT_TYPE> EnvironmentList
        {
            get
            {
                // The list stays null until CreateEnvironmentList runs, so reading it earlier
                // throws ArgumentException instead of returning null.
                if (ms_EnvironmentList == null)
                {
                    throw new ArgumentException("EnvironmentProvider.EnvironmentList: Environment Not supported");
                }
                return ms_EnvironmentList;
            }
        }
        #region delegates
        public delegate IEnvironment IEnvironmentConstructorProxy();


        #endregion
        

        #region internal data structures
        private static IDictionary<eENVIRONMENT_TYPE, IEnvironmentConstructorProxy> ms_IEnvironmentConstructorDictionary =
            new Dictionary<eENVIRONMENT_TYPE, IEnvironmentConstructorProxy>();

        private static IDictionary<eENVIRONMENT_TYPE, IEnvironment> ms_EnvironmentDictionary =
            new Dictionary<eENVIRONMENT_TYPE, IEnvironment>();

        private static ICollection<eENVIRONMENT_TYPE> ms_EnvironmentList;
        #endregion

        #region static Init
        /// <summary>
        /// Runs cEnvironment.Init once, before the first access to any member of this class.
        /// </summary>
        static EnvironmentProvider()
        {
            cEnvironment.Init();
        }
        #endregion

        #region public static functions
        public static IEnvironment GetIEnvironment(eENVIRONMENT_TYPE environmentID)
        {
            return GetIEnvironment(environmentID, null);
        }

        /// <summary>
        /// The first call for a type builds the instance and initialises it with chip, which the
        /// one-argument overload passes as null; later calls return the cached instance and ignore
        /// chip. A type without a registered proxy makes the dictionary indexer throw
        /// KeyNotFoundException.
        /// </summary>
        public static IEnvironment GetIEnvironment(eENVIRONMENT_TYPE environmentID, Chip chip)
        {
            if (ms_EnvironmentDictionary.ContainsKey(environmentID))
            {
                return ms_EnvironmentDictionary[environmentID];
            }
            else
            {
                // The proxy has to return a cEnvironment, because any other type becomes null
                // under the as cast before Init is called on it.
                cEnvironment environment = ms_IEnvironmentConstructorDictionary[environmentID]() as cEnvironment;
                environment.Init(chip);
                ms_EnvironmentDictionary.Add(environmentID, environment);
                return environment;
            }
        }
        #endregion
      
        #region registration stuff

        ///This function should only be called once per environment
        internal static void RegisterIEnvironmentConstructor(IEnvironmentConstructorProxy environmentConstructor, eENVIRONMENT_TYPE environmentType)
        {
            // A second registration for the same type throws ArgumentException instead of
            // replacing the first proxy.
            if (ms_IEnvironmentConstructorDictionary.ContainsKey(environmentType))
            {
                throw new ArgumentException("EnvironmentProvider::RegisterIEnvironmentConstructor Environment environmentType found more than once");
            }
            ms_IEnvironmentConstructorDictionary.Add(environmentType, environmentConstructor);
        }

        internal static void CreateEnvironmentList(ICollection<eENVIRONMENT_TYPE> environmentList, cHIP.ePLATFORM platform)
        {
            // Only the first call takes effect; any later call throws ArgumentException, and
            // platform is not read.
            if (ms_EnvironmentList != null)
            {
                throw new ArgumentException("EnvironmentProvider.CreateEnvironmentList: Created too often");
            }
            ms_EnvironmentList = environmentList;
        }

        #endregion
    }
}
