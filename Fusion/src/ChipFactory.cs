/*
 * Builds the concrete chip object for an identification by parsing its TargetName as an
 * eMM_TARGET_ID and switching on the result. Each case constructs the matching chip class with the
 * identification and the program number list. A name that does not parse leaves the nullable ID
 * null, which falls to the default case and raises CHIP_UNKNOWN_TARGET. A construction error that
 * is already a ChipException passes through unchanged. Any other exception is wrapped in a
 * MiscChipException with CHIP_CREATE_ERROR, the target name and side in the message, and the
 * original as inner exception.
 */
using System;
using System.Collections.Generic;
using System.Collections;
#pragma warning disable 1584,1711,1572,1581,1580
using Fusion.Aloha01;
using Fusion.Aloha02;
using Fusion.Aloha04;
using Fusion.Aloha21;
using Fusion.Aloha22;
using Fusion.Aloha23;
#pragma warning restore 1584,1711,1572,1581,1580
using Fusion.DataBaseHandling;
using Evvonex.Common;

#region Fusion - The future technology
namespace Fusion
{
	/// <summary>
	/// Factory for creating chip objects.
	/// </summary>
    public class ChipFactory : IChipFactory
	{
        /// <summary>
        /// Constructor for ChipFactory.
        /// </summary>
		public ChipFactory()
		{            
		}


		/// <summary>
        /// Creates the actual chip.
        /// </summary>
        /// <param name="identification">Scalebased HearingAid based identification.</param>
        /// <param name="programNumberList">List of program numbers currently implemented.</param>
        public IChip CreateChip(HIIdentification identification, ICollection<int> programNumberList)
        {
            // Every case either assigns this or throws, so a returned chip is never null.
            FusionChip chip = null;
            eMM_TARGET_ID? identificationFitID = null;
            try
            {
                // Enum.Parse here is case-sensitive and also accepts numeric strings. A null,
                // empty or unknown name throws and is caught below, while a number that matches no
                // case member parses and reaches default.
                identificationFitID = (eMM_TARGET_ID)Enum.Parse(typeof(eMM_TARGET_ID), identification.TargetName);
            }
            catch
            {
                identificationFitID = null;
            }

            // A null nullable enum matches no case label and goes to default, as does any parsed
            // value without its own case.
            switch (identificationFitID)
            {
                case eMM_TARGET_ID.ALOHA01:
                    try
                    {
                        chip = new Aloha01Chip(identification, programNumberList);
                    }
                    catch (Exception e)
                    {
                        // A ChipException is rethrown with its stack intact. Anything else becomes
                        // a CHIP_CREATE_ERROR with a message shaped like "Error at creation of
                        // chip '<target>' '<side>'.Reason: <message>".
                        if (e is ChipException)
                        {
                            throw;
                        }
                        string errMsg = string.Format(
                                "Error at creation of chip '{0}' '{1}'."
                                + "Reason: {2}",
                                identification.TargetName,
                                identification.Side, e.Message
                                );

                        throw new MiscChipException(errMsg, eMISC_ERRORS.CHIP_CREATE_ERROR, e);
                    }
                    break;
                case eMM_TARGET_ID.ALOHA02:
                    try
                    {
                        chip = new Aloha02Chip(identification, programNumberList);
                    }
                    catch (Exception e)
                    {
                        if (e is ChipException)
                        {
                            throw;
                        }
                        string errMsg = string.Format(
                                "Error at creation of chip '{0}' '{1}'."
                                + "Reason: {2}",
                                identification.TargetName,
                                identification.Side, e.Message
                                );

                        throw new MiscChipException(errMsg, eMISC_ERRORS.CHIP_CREATE_ERROR, e);
                    }
                    break;
			    case eMM_TARGET_ID.ALOHA04:
				    try
				    {
                        chip = new Aloha04Chip(identification, programNumberList);
				    }
				    catch (Exception e)
				    {
					    if (e is ChipException)
					    {
						    throw;
					    }
					    string errMsg = string.Format(
							    "Error at creation of chip '{0}' '{1}'."
							    + "Reason: {2}",
							    identification.TargetName,
							    identification.Side, e.Message
							    );

					    throw new MiscChipException(errMsg, eMISC_ERRORS.CHIP_CREATE_ERROR, e);
				    }
				    break;
                case eMM_TARGET_ID.ALOHA21:
                    try
                    {
                        chip = new Aloha21Chip(identification, programNumberList);
                    }
                    catch (Exception e)
                    {
                        if (e is ChipException)
                        {
                            throw;
                        }
                        string errMsg = string.Format(
                                "Error at creation of chip '{0}' '{1}'."
                                + "Reason: {2}",
                                identification.TargetName,
                                identification.Side, e.Message
                                );

                        throw new MiscChipException(errMsg, eMISC_ERRORS.CHIP_CREATE_ERROR, e);
                    }
                    break;
			case eMM_TARGET_ID.ALOHA22:
					try
					{
                        chip = new Aloha22Chip(identification, programNumberList);
					}
					catch (Exception e)
					{
						if (e is ChipException)
						{
							throw;
						}
						string errMsg = string.Format(
								"Error at creation of chip '{0}' '{1}'."
								+ "Reason: {2}",
								identification.TargetName,
								identification.Side, e.Message
								);

						throw new MiscChipException(errMsg, eMISC_ERRORS.CHIP_CREATE_ERROR, e);
					}
					break;
			case eMM_TARGET_ID.ALOHA23:
					try
					{
                        chip = new Aloha23Chip(identification, programNumberList);
					}
					catch (Exception e)
					{
						if (e is ChipException)
						{
							throw;
						}
						string errMsg = string.Format(
								"Error at creation of chip '{0}' '{1}'."
								+ "Reason: {2}",
								identification.TargetName,
								identification.Side, e.Message
								);

						throw new MiscChipException(errMsg, eMISC_ERRORS.CHIP_CREATE_ERROR, e);
					}
					break;

                default:
					// Reached both for unparseable names and for parsed targets without a case; no
					// inner exception is attached.
					string errorMessage = string.Format("Unknown chip target \"{0}\"", identification.TargetName);
                    throw new MiscChipException(errorMessage, eMISC_ERRORS.CHIP_UNKNOWN_TARGET);
            }
           
            return chip;
        }


		/// <summary>
		/// Returns a new CommunicationDevice on every call; no instance is cached.
		/// </summary>
		public ICommunicationDevice CreateCommunicationDevice()
		{
            return new CommunicationDevice();
		}
    }
}
#endregion
