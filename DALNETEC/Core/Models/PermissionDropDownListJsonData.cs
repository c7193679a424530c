/*
 * A serializable list of permission drop-down options whose three constructors only forward to the
 * matching List<T> constructors: empty, copied from a sequence, or with a preset capacity.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DALNETEC.Core.Models
{
    [Serializable]
    [DataContract]
    public class PermissionDropDownListJsonData : List<PermissionDropDownListOption>
    {
        public PermissionDropDownListJsonData()
        {
        }

        public PermissionDropDownListJsonData(IEnumerable<PermissionDropDownListOption> collection)
            : base(collection)
        {
        }

        public PermissionDropDownListJsonData(int capacity)
            : base(capacity)
        {
        }
    }
}
