/*
 * Two statuses stored as one byte; the default value is Natural.
 */
using System;

namespace Dalnetec.Model
{
    [Serializable]
    public enum UserStatus : byte
    {
        Natural = 0,
        Disabled =1,
    }
}
