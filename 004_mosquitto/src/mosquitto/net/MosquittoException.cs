/*
 * Exception that carries a ReturnCode; its message is that code's string form, and Rc is read-only
 * outside the class.
 */
using System;

namespace mosquitto.net
{
    public class MosquittoException : Exception
    {
        private ReturnCode rc;

        public MosquittoException(ReturnCode rc) : base(rc.ToString())
        {
            this.Rc = rc;
        }

        public ReturnCode Rc
        {
            get { return rc; }
            private set { rc = value; }
        }
    }
}
