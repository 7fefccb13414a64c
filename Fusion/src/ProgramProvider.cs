/*
 * Keeps one shared registry that maps a program number to a single IProgram. Each number's
 * construction proxy is registered once, and the supported-number list is stored once through
 * CreateProgramModeList. GetIProgram builds a program on first request by calling its proxy with
 * that number, initialises it with the given chip and caches it for every later caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;


namespace Fusion
{
    static class ProgramProvider
    {

        #region delegates
        public delegate IProgram IProgramConstructorProxy(int programNumber);
        #endregion

        #region Internal data structures
        private static IDictionary<int, IProgramConstructorProxy> ms_IProgramConstructorDictionary =
            new Dictionary<int, IProgramConstructorProxy>();

        private static IDictionary<int, IProgram> ms_IProgramDictionary = new Dictionary<int, IProgram>();

        private static ICollection<int> ms_ProgramNumberList;

        #endregion

        #region static Structors
        /// <summary>
        /// Runs cProgram.Init once, before the first access to any member of this class.
        /// </summary>
        static ProgramProvider()
        {
            cProgram.Init();
        }
        #endregion
        
        #region public class functions
        public static IProgram GetIProgram(int ProgramNumber)
        {
            return GetIProgram(ProgramNumber, null);
        }

        /// <summary>
        /// Only the first call for a number uses chip: GetIProgram(2, a) followed by GetIProgram(2,
        /// b) returns the instance initialised with a, and a number with no registered proxy throws
        /// KeyNotFoundException.
        /// </summary>
        public static IProgram GetIProgram(int ProgramNumber, Chip chip)
        {
            if (ms_IProgramDictionary.ContainsKey(ProgramNumber))
            {
                return ms_IProgramDictionary[ProgramNumber];
            }
            else
            {
                cProgram program = ms_IProgramConstructorDictionary[ProgramNumber](ProgramNumber) as cProgram;
                program.Init(chip);
                ms_IProgramDictionary.Add(ProgramNumber, program);
                return program;
            }
        }
        #endregion

        #region registration stuff
        public static ICollection<int> ProgramNumberList
        {
            get
            {
                // Reading the list before CreateProgramModeList has run throws ArgumentException.
                if (ms_ProgramNumberList == null)
                {
                    throw new ArgumentException("ProgramProvider.ProgramNumberList: Program Not supported");
                }

                return ms_ProgramNumberList;
            }
        }
        internal static void CreateProgramModeList(ICollection<int> ProgramNumberList, cHIP.ePLATFORM platform)
        {
            // Only the first call takes effect; any later call throws ArgumentException, and
            // platform is not read.
            if (ms_ProgramNumberList != null)
            {
                throw new ArgumentException("ProgramProvider.CreateProgramModeList: Created too often");
            }

            ms_ProgramNumberList = ProgramNumberList;
        }

        internal static void RegisterIProgramConstructor(IProgramConstructorProxy programModeConstructor, int ProgramNumber)
        {
            // Registering the same program number twice throws ArgumentException, so the first
            // proxy stays in place.
            if (ms_IProgramConstructorDictionary.ContainsKey(ProgramNumber))
            {
                throw new ArgumentException("ProgramProvider::RegisterIProgramModeConstructor Environment environmentType found more than once");
            }
            ms_IProgramConstructorDictionary.Add(ProgramNumber, programModeConstructor);
        }
        #endregion
    }
}
