// Stand-in for Belmerex.Lego2mm2.ErrorTypeCode, part of the programming device library (errors, wireless addresses, physical layouts, images).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Belmerex.BaseTypes;
using Belmerex.Lego2mm2.MediumDescriptions;

namespace Belmerex.Lego2mm2
{
    public enum ErrorTypeCode
    {
        SYSTEM, MEDIUM, COMMUNICATION, CHIP, PHYSICAL, PLATFORM, MMA, SYNCERR, BAD_CHIP_STATUS, INVALID_CHIP_TYPE,
        READ_PROTOCOL_TIMEOUT, CRC_ERROR, CrcError = CRC_ERROR, WRONG_CRC = CRC_ERROR, CheckSumError = CRC_ERROR
    }
}
