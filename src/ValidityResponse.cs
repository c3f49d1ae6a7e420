/*
 * Pairs a validity flag with a message describing the result.
 */
using UnityEngine;

public struct ValidityResponse
{
    public bool Valid;
    public string Message;

    public ValidityResponse(bool valid, string message)
    {
        Valid = valid;
        Message = message;
    }
}
