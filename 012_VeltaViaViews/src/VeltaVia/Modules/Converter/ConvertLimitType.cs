/*
 * Limit kinds: discounted table fee (0), discounted item fee (1) and gifted items (2).
 */
using System;

namespace VeltaVia.Modules.Converter
{
    public enum ConvertLimitType {
        DiscountControl = 0,        //折扣控台费
        DiscountMoney = 1,          //折扣项目费
        GiveMoney = 2               //赠送项目
    }
}
