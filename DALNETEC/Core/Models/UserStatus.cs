/*
 * User status as a byte: Natural is 0, Disabled is 1.
 */
using System;

namespace DALNETEC.Core.Models
{
    [Serializable]
    public enum UserStatus : byte
    {
        Natural,

        Disabled
    }
}
