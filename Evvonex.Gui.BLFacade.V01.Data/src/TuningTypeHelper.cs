/*
 * Maps a TuningType to a fixed description of its tuning screen: a control-manager name, the names
 * of the MPO and response grid controls and views, the frequency bands of the grid, and the input
 * levels. Get is the only entry point; it hands back one of four shared singleton instances held
 * in static fields, so every caller for a given type sees the same object. Each nested class
 * implements Convert.ITuningTypeHelper with constant strings and static arrays. The only state
 * they share is the input-level array on the outer class.
 */
using System;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
    internal static class TuningTypeHelper
    {
        /// <summary>
        /// Resolves the helper with a direct switch. The enum member and the class names do not
        /// line up one to one: Post_500 yields the Tuning2 instance and Post_1000 yields the
        /// Tuning1 instance. For example, Get(TuningType.Post_1000).TuningControlManagerName is
        /// "Tuning1Control".
        /// </summary>
        internal static Convert.ITuningTypeHelper Get(TuningType tuningType)
        {
            switch (tuningType)
            {
                case TuningType.Post_500:
                    return _tuning2;
                case TuningType.Post_1000:
                    return _tuning1;
                case TuningType.Post_2000:
                    return _tuning3;
                case TuningType.EasyFit:
                    return _tuningEasyFit;
                default:
                    {
                        // Any TuningType without a case here gets null rather than an exception,
                        // so callers must check the result before using it.
                        return null;
                    }
            }
        }

        /// <summary>
        /// Serves Post_500. It is the only helper with its own grid and view names ("Tuning2…") and
        /// a three-band grid; the other three helpers all use ten bands.
        /// </summary>
        private class Tuning2 : Convert.ITuningTypeHelper
        {
            /// <summary>
            /// Bands are paired by index: band i runs from _frequencies_Min[i] to
            /// _frequencies_Max[i]. Each maximum equals the next minimum, so the bands tile 100 to
            /// 10000 without gaps: 100–875, 875–3500, 3500–10000. Both arrays must keep the same
            /// length.
            /// </summary>
            private static readonly int[] _frequencies_Min = {100, 875, 3500};
            private static readonly int[] _frequencies_Max = {875, 3500, 10000};

            public TuningType TuningType
            {
                get { return TuningType.Post_500; }
            }

            public string TuningControlManagerName
            {
                get { return "Tuning2Control"; }
            }

            public string MpoGridControlName
            {
                get { return "Tuning2MPO"; }
            }

            public string MpoViewName
            {
                get { return "Tuning2MPOView"; }
            }

            public string ResponseGridControlName
            {
                get { return "Tuning2Response"; }
            }

            public string ResponseViewName
            {
                get { return "Tuning2ResponseView"; }
            }

            /// <summary>
            /// Selects between the two grids by node name. Only "MpoGrid" and "ResponseGrid" are
            /// accepted. Any other string, including null, falls out of the switch and throws a
            /// plain Exception instead of returning a default.
            /// </summary>
            public string GridControlName(string node)
            {
                switch (node)
                {
                    case "MpoGrid":
                        return MpoGridControlName;
                    case "ResponseGrid":
                        return ResponseGridControlName;
                }
                throw new Exception("Invalid node name");
            }

            /// <summary>
            /// Uses the same node names and the same throw-on-unknown rule as GridControlName, but
            /// returns the view name in place of the control name.
            /// </summary>
            public string ViewName(string node)
            {
                switch (node)
                {
                    case "MpoGrid":
                        return MpoViewName;
                    case "ResponseGrid":
                        return ResponseViewName;
                }
                throw new Exception("Invalid node name");
            }

            /// <summary>
            /// Returns the static array itself, not a copy. Every caller shares one instance, so
            /// writing into it would change the bands for all later users of this tuning type.
            /// </summary>
            public int[] GridFrequenciesMin
            {
                get { return _frequencies_Min; }
            }

            public int[] GridFrequenciesMax
            {
                get { return _frequencies_Max; }
            }

            /// <summary>
            /// Reads the outer class's shared array, so all four helpers report the same three
            /// levels. A change there affects every tuning type at once.
            /// </summary>
            public int[] InputLevels
            {
                get { return _inputLevels; }
            }
        }

        /// <summary>
        /// Serves Post_1000. Only its control-manager name differs from the Tuning3 helper. Its
        /// grid and view names and its ten frequency bands are identical to those of Tuning3.
        /// </summary>
        private class Tuning1 : Convert.ITuningTypeHelper
        {
            /// <summary>
            /// Ten contiguous bands, paired by index as in Tuning2. For example, band 4 runs from
            /// 1250 to 1750, and the last band runs from 7000 to 10000.
            /// </summary>
            private static readonly int[] _frequencies_Min = {100, 375, 625, 875, 1250, 1750, 2500, 3500, 5000, 7000};
            private static readonly int[] _frequencies_Max = {375, 625, 875, 1250, 1750, 2500, 3500, 5000, 7000, 10000};

            public TuningType TuningType
            {
                get { return TuningType.Post_1000; }
            }

            public string TuningControlManagerName
            {
                get { return "Tuning1Control"; }
            }

            /// <summary>
            /// The "Tuning3" prefix is correct here. This helper reuses the Tuning3 grid and view
            /// names, so both tuning types resolve to the same MPO and response controls.
            /// </summary>
            public string MpoGridControlName
            {
                get { return "Tuning3MPO"; }
            }

            public string MpoViewName
            {
                get { return "Tuning3MPOView"; }
            }

            public string ResponseGridControlName
            {
                get { return "Tuning3Response"; }
            }

            public string ResponseViewName
            {
                get { return "Tuning3ResponseView"; }
            }

            public string GridControlName(string node)
            {
                switch (node)
                {
                    case "MpoGrid":
                        return MpoGridControlName;
                    case "ResponseGrid":
                        return ResponseGridControlName;
                }
                throw new Exception("Invalid node name");
            }

            public string ViewName(string node)
            {
                switch (node)
                {
                    case "MpoGrid":
                        return MpoViewName;
                    case "ResponseGrid":
                        return ResponseViewName;
                }
                throw new Exception("Invalid node name");
            }

            public int[] GridFrequenciesMin
            {
                get { return _frequencies_Min; }
            }

            public int[] GridFrequenciesMax
            {
                get { return _frequencies_Max; }
            }

            public int[] InputLevels
            {
                get { return _inputLevels; }
            }
        }

        /// <summary>
        /// Serves Post_2000. Its names all carry the "Tuning3" prefix, and its band arrays hold the
        /// same values as Tuning1 and TuningEasyFit.
        /// </summary>
        private class Tuning3 : Convert.ITuningTypeHelper
        {
            private static readonly int[] _frequencies_Min = {100, 375, 625, 875, 1250, 1750, 2500, 3500, 5000, 7000};
            private static readonly int[] _frequencies_Max = {375, 625, 875, 1250, 1750, 2500, 3500, 5000, 7000, 10000};

            public TuningType TuningType
            {
                get { return TuningType.Post_2000; }
            }

            public string TuningControlManagerName
            {
                get { return "Tuning3Control"; }
            }

            public string MpoGridControlName
            {
                get { return "Tuning3MPO"; }
            }

            public string MpoViewName
            {
                get { return "Tuning3MPOView"; }
            }

            public string ResponseGridControlName
            {
                get { return "Tuning3Response"; }
            }

            public string ResponseViewName
            {
                get { return "Tuning3ResponseView"; }
            }

            public string GridControlName(string node)
            {
                switch (node)
                {
                    case "MpoGrid":
                        return MpoGridControlName;
                    case "ResponseGrid":
                        return ResponseGridControlName;
                }
                throw new Exception("Invalid node name");
            }

            public string ViewName(string node)
            {
                switch (node)
                {
                    case "MpoGrid":
                        return MpoViewName;
                    case "ResponseGrid":
                        return ResponseViewName;
                }
                throw new Exception("Invalid node name");
            }

            public int[] GridFrequenciesMin
            {
                get { return _frequencies_Min; }
            }

            public int[] GridFrequenciesMax
            {
                get { return _frequencies_Max; }
            }

            public int[] InputLevels
            {
                get { return _inputLevels; }
            }
        }

        /// <summary>
        /// Serves EasyFit. It shares the Tuning3 grid and view names and the ten-band layout. Only
        /// its control-manager name and its TuningType value distinguish it.
        /// </summary>
        private class TuningEasyFit : Convert.ITuningTypeHelper
        {
            private static readonly int[] _frequencies_Min = { 100, 375, 625, 875, 1250, 1750, 2500, 3500, 5000, 7000 };
            private static readonly int[] _frequencies_Max = { 375, 625, 875, 1250, 1750, 2500, 3500, 5000, 7000, 10000 };

            public TuningType TuningType
            {
                get { return TuningType.EasyFit; }
            }

            public string TuningControlManagerName
            {
                get { return "EasyFitAmplificationControl"; }
            }

            public string MpoGridControlName
            {
                get { return "Tuning3MPO"; }
            }

            public string MpoViewName
            {
                get { return "Tuning3MPOView"; }
            }

            public string ResponseGridControlName
            {
                get { return "Tuning3Response"; }
            }

            public string ResponseViewName
            {
                get { return "Tuning3ResponseView"; }
            }

            /// <summary>
            /// Follows the same two-name switch as the other helpers. An unknown node throws rather
            /// than falling back to the Tuning3 names.
            /// </summary>
            public string GridControlName(string node)
            {
                switch (node)
                {
                    case "MpoGrid":
                        return MpoGridControlName;
                    case "ResponseGrid":
                        return ResponseGridControlName;
                }
                throw new Exception("Invalid node name");
            }

            public string ViewName(string node)
            {
                switch (node)
                {
                    case "MpoGrid":
                        return MpoViewName;
                    case "ResponseGrid":
                        return ResponseViewName;
                }
                throw new Exception("Invalid node name");
            }

            public int[] GridFrequenciesMin
            {
                get { return _frequencies_Min; }
            }

            public int[] GridFrequenciesMax
            {
                get { return _frequencies_Max; }
            }

            public int[] InputLevels
            {
                get { return _inputLevels; }
            }
        }

        /// <summary>
        /// Singletons created once, during static initialisation. Their constructors do not touch
        /// _inputLevels; the InputLevels getters read it only when called. As a result, the order
        /// of these declarations relative to _inputLevels does not matter.
        /// </summary>
        private static Convert.ITuningTypeHelper _tuning1 = new Tuning1();
        private static Convert.ITuningTypeHelper _tuning2 = new Tuning2();
        private static Convert.ITuningTypeHelper _tuning3 = new Tuning3();
        private static Convert.ITuningTypeHelper _tuningEasyFit = new TuningEasyFit();
        /// <summary>
        /// The three input levels, highest first, shared by every helper through its InputLevels
        /// property. As with the band arrays, this single instance is returned to all callers.
        /// </summary>
        private static readonly int[] _inputLevels = { 80, 65, 50 };
    }
}
