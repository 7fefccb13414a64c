/*
 * Declares string constants and named collection types that fix key and value types: programs
 * under an int key, effects under a string, environments under an environment type, and a plain
 * list of attributes.
 */
using System;
using System.Collections.Generic;
using Fusion.Effects;

namespace Fusion
{
    internal class FusionConst
    {
        public const string LEFT_TEXT = "Left";
        public const string RIGHT_TEXT = "Right";
        public const string DEFAULT_SETTINGS_GUID = "38132565370711dd957b0050c2490048";
    }

    public class ProgramDictionary : Dictionary<int,Programs>
    {

    }

    public class EffectDictionary : Dictionary<string, Effect>
    {

    }

    public class EnvironmentDictionary : Dictionary<eENVIRONMENT_TYPE, Environment>
    {

    }

    public class AttributeList : List<Belmerex.Lego2mm2.Attribute>
    {
    }
}
