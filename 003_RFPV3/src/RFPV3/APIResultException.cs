/*
 * Holds a uint result code. Assigning a nonzero value stores it and then throws
 * InvalidOperationException, unless EnableException (true by default) has been cleared first.
 */
using System;

namespace RFPV3
{
    internal class APIResultException
    {
        uint _result;

        public uint Result
        {
            get { return _result; }
            set
            {
                this._result = value;
                if (this.EnableException && (this._result != 0))
                {
                    throw new InvalidOperationException();
                }
            }
        }

        public bool EnableException { get; set; } = true;
    }
}
