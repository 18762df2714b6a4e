/*
 * Byte keys for web service request parameters, numbered from zero, Guid through IntNumber.
 */
using System;

namespace Services.Web.Photon
{
    public enum WebServicesParameterCode : byte
    {
        Guid,
        StaticData,
        Text,
        SessionId,
        MachineModel,
        FloatNumber,
        CreatorName,
        Flag,
        IntNumber
    }
}
