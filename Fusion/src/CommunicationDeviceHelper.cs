using System;
using System.Linq.Expressions;
using System.Reflection;
using Belmerex.BaseTypes;
using Belmerex.Lego2mm2;
using Belmerex.Lego2mm2.MediumDescriptions;
using Belmerex.Lego2mm2.MediumDescriptions.Description;
using Evvonex.Common;

namespace Fusion
{
    /// <summary>
    /// Helper to convert and extract values between EM (@Draco) and FiApps (@Loki/Hermione) related to communication devices
    /// NOTE: 
    ///      DO NOT USE INFORMATION FROM THE OBJECT TypePrgDevice in DummyCommunicationDeviceHelper
    //       The STREAMING_SERIAL_PORT_TYPE_DESCRIPTION only exist if the HiPro USB dongle is connected and powered on
    //       The STREAMING_FM_PORT_TYPE_DESCRIPTION only exist if a BTE is connected in FM mode
    ///      The reliable way to get information about the communication devices is:
    ///          The classes ProgrammingMediumDescription and HardwareMediumDescription
    /// </summary>
    internal class CommunicationDeviceHelper
    {
        /// <summary>
        /// Only HIPRO gets a per-ear medium description; every other medium returns without
        /// touching MediumService. loggedInSides must not be null, since its Left and Right are
        /// read without a check.
        /// </summary>
        public static void SetHiSpecificMediumDescription(ePRG_MEDIUM prgMedium, MediumDescription medDescr,
                                                    eSIDE newSide, Sideable<bool> loggedInSides)
        {
            if (prgMedium == ePRG_MEDIUM.HIPRO)
            {                
                // A failure on one side is logged as a warning and not rethrown, so if the left
                // call throws, the right side is skipped as well.
                try
                {
                    // BOTH falls into both branches, so each logged-in ear receives the same
                    // medDescr; an ear that is not logged in is left unchanged.
                    if (newSide == eSIDE.LEFT || newSide == eSIDE.BOTH)
                    {
                        if (loggedInSides.Left)
                        {
                            MediumService.Instance.SetMediumDescription(medDescr, StrictSide.Left);
                        }
                    }

                    if (newSide == eSIDE.RIGHT || newSide == eSIDE.BOTH)
                    {
                        if (loggedInSides.Right)
                        {
                            MediumService.Instance.SetMediumDescription(medDescr, StrictSide.Right);
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Warning("SetMediumDescription Exception: {0}", e.ToString());
                }               
            }
        }

        // Mapping between Aloha type (ePRG_MEDIUM) and Lego type (ProgrammingMedium)
        // NOTE: Check for ProgrammingMedium to cover updates
        public static ProgrammingMedium MapAlohaPrgTypeToLegoMediumType(ePRG_MEDIUM prgDeviceType)
        {
            // The mapping is one to one, and only these five mediums are supported. Adding a value
            // to ePRG_MEDIUM without a case here makes this throw rather than return a default.
            switch (prgDeviceType)
            {
                case ePRG_MEDIUM.CONNECTLINK:
                    {
                        return ProgrammingMedium.HiProCable;
                    }
                case ePRG_MEDIUM.EXPRESSLINK:
                    {
                        return ProgrammingMedium.HiProWireless;
                    }
                case ePRG_MEDIUM.HIPRO:
                    {
                        return ProgrammingMedium.HiProUsb;
                    }
                case ePRG_MEDIUM.NOAHLINK:
                    {
                        return ProgrammingMedium.HiProLink;
                    }
                case ePRG_MEDIUM.WAM:
                    {                                   //{C41297,5495.2011-01-21}
                        return ProgrammingMedium.HiProWam;
                    }
                default:
                    {
                        // Callers get a MiscChipException with VALUE_OUT_OF_RANGE, not an
                        // ArgumentException, for any unmapped medium.
                        throw new MiscChipException("unknown/unsupported ePRG_MEDIUM enum", eMISC_ERRORS.VALUE_OUT_OF_RANGE);
                    }
            }
        }

        #region DotNet reflection functions

        /// <summary>
        /// Throws NullReferenceException when obj is null, because GetType is called before any
        /// check.
        /// </summary>
        public object getFieldByRefelection<T>(Object obj, string propName)
        {
            Type objType = obj.GetType();
            FieldInfo pi;

            pi = null;
            // GetField with Instance flags does not return private fields declared on a base type,
            // so the loop walks up BaseType until it finds a match or reaches past object. The
            // most derived declaration wins when names are hidden.
            while ((pi == null) && (objType != null))
            {
                pi = objType.GetField(propName,
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);

                objType = objType.BaseType;
            }

            if (pi == null)
            {
                Log.Error("propName: Field {0} was not found in Type {1}", propName, obj.GetType().FullName);

                throw new ArgumentOutOfRangeException("propName",
                    string.Format("Field {0} was not found in Type {1}", propName, obj.GetType().FullName));
            }

            // The cast to T throws InvalidCastException when the field's type does not match, and
            // also when the field holds null and T is a value type.
            return (T)pi.GetValue(obj);
        }


        /// <summary>
        /// Uses the same base-type walk as the getter, so private fields declared on ancestors can
        /// be set as well.
        /// </summary>
        static public void SetFieldValueByReflection<T>(Object obj, string propName, T val)
        {
            if (obj == null) throw new ArgumentNullException("obj");
            Type objType = obj.GetType();
            FieldInfo pi;

            pi = null;
            while ((pi == null) && (objType != null))
            {
                pi = objType.GetField(propName,
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);

                objType = objType.BaseType;
            }

            if (pi == null)
            {
                Log.Error("propName: Field {0} was not found in Type {1}", propName, obj.GetType().FullName);

                throw new ArgumentOutOfRangeException("propName",
                    string.Format("Field {0} was not found in Type {1}", propName, obj.GetType().FullName));
            }

            // FieldInfo.SetValue throws ArgumentException when val cannot be assigned to the
            // field's type. A readonly field is still overwritten.
            pi.SetValue(obj, val);
        }
        #endregion


        /// <summary>
        /// Get the variable name as string.  Only call this with local variables and similar simple expressions, 
        /// as some more complicated expressions can cause exceptions.
        /// 
        /// Example: 
        /// var v = new {x = 1, y = 2, w = 3, z = 4};
        /// ExtensionMethods.Name(() => v.y) will result in "y"
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static string GetVarNameAsString<T>(Expression<Func<T>> expression)    {
            // Only a member access body works: anything else, such as a method call or a boxing
            // conversion of a value-type member, makes this cast throw InvalidCastException.
            var body = (MemberExpression)expression.Body;
            return body.Member.Name;        
        }
    }
}
