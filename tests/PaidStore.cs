// The paying store, installed by tests alone (Session.PayingStore): every purchase is paid, with a
// receipt in Unity IAP's unified form for this device's bundle identifier.
using System.Text.Json;
using UnityEngine;
using UnityEngine.Purchasing;

public sealed class PaidStore : IStoreBackend
{
    int _orders;

    public string Purchase(string productId)
    {
        string data = JsonSerializer.Serialize(new { packageName = Application.bundleIdentifier, productId, orderId = "order" + (++_orders), purchaseTime = 0 });
        return JsonSerializer.Serialize(new { Store = "GooglePlay", TransactionID = "order" + _orders, Payload = data });
    }
}
