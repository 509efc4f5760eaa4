/*
 * Source document kinds. Unlike the other enums, StringValue holds lowercase hyphenated tokens
 * such as "order-customer" rather than labels, so editing a token changes any text taken from it.
 */
using EDefterLib.utils;
using System.Runtime.InteropServices;

namespace EDefterLib.Enums
{
    [ComVisible(false)]
    public enum DocTypeEnum
    {
        [StringValue("check")]
        Check = 0,
        [StringValue("invoice")]
        Invoice = 1,
        [StringValue("order-customer")]
        OrderCust = 2,
        [StringValue("order-vendor")]
        OrderVend = 3,
        [StringValue("voucher")]
        Voucher = 4,
        [StringValue("shipment")]
        Shipment = 5,
        [StringValue("receipt")]
        Receipt = 6,
        [StringValue("other")]
        Other = 7
    }
}
