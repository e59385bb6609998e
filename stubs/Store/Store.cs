// Stand-in for the app store's billing (in-app purchases): every purchase answers unpaid; only tests set Paid.
using System;

public static class Store
{
    public static bool Paid { get; set; }

    public static void Purchase(string productId, Action<bool> done) { done(Paid); }
}
