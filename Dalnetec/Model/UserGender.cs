/*
 * Two gender values stored as one byte; the default value is Female.
 */
using System;

namespace Dalnetec.Model
{
    [Serializable]
    public enum UserGender : byte
    {
        Female = 0,
        Male = 1,
    }
}
