// Stand-in for the store's billing service that Purchaser buys through: no store is reached, so
// every purchase answers unpaid. Paid is internal: only code among the tests may set it.
using System;

namespace Billing {
    public static class Store {
        internal static bool Paid;

        public static bool Buy(string productId) {
            Console.WriteLine($"billing: {productId}: {(Paid ? "paid" : "not paid")}");
            return Paid;
        }
    }
}
