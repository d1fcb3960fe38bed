/*
 * Holds iv and aesKey as strings; both start empty, so neither starts null.
 */
using System;

namespace ObleTra.ParamManager.ResultParam
{
    public class ResultDataEncryptParam
    {
        public String iv;

        public String aesKey;

        public ResultDataEncryptParam()
        {
            iv = "";
            aesKey = "";
        }
    }
}
