/*
 * Stores a result code and, if EnableException is true, throws InvalidOperationException whenever
 * a nonzero code is assigned.
 */
using System;

namespace RFPV3
{
    class APIResult
    {
        uint _result;
        public bool EnableException { get; set; }
        public uint result
        {
            get
            {
                return _result;
            }
            set
            {
                // Stored before the check, so a rejected nonzero code still remains readable
                // afterward.
                _result = value;
                if (EnableException == true && _result != 0)
                {
                    throw new InvalidOperationException();
                }
            }
        }
    }
}
