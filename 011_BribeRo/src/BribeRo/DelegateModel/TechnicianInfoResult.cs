/*
 * Pairs an unsigned technician number with a sex code that starts at 2.
 */
using System;

namespace BribeRo.DelegateModel
{
    public class TechnicianInfoResult
    {
        public UInt32 uintJiShiNumber;

        //性别1男2女3未知
        public int ISex = 2;
    }
}
