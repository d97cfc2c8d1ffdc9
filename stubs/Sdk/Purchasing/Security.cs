// Stand-in for Unity IAP's local receipt validation (UnityEngine.Purchasing.Security). It checks a
// receipt's form and its bundle identifier and decodes nothing: no signature is checked and the store
// keys are not used. A receipt is Unity IAP's unified JSON {"Store":"...","TransactionID":"...",
// "Payload":"..."} whose Payload is a JSON string of the purchase data, either Google Play's form
// {"json":"<purchase data>","signature":"..."} or the purchase data itself:
// {"packageName":"<bundle id>","productId":"...","orderId":"...","purchaseTime":<ms since 1970>}.
using System;
using System.Text.Json;

namespace UnityEngine.Purchasing.Security
{
    public class CrossPlatformValidator
    {
        readonly string m_bundleId;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            m_bundleId = appBundleId;
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            try
            {
                using (JsonDocument receipt = JsonDocument.Parse(unityIAPReceipt ?? ""))
                {
                    JsonElement root = receipt.RootElement;
                    string store = root.GetProperty("Store").GetString();
                    string transaction = root.GetProperty("TransactionID").GetString();
                    if (string.IsNullOrEmpty(store) || string.IsNullOrEmpty(transaction)) throw new IAPSecurityException("Missing store or transaction");
                    using (JsonDocument payload = JsonDocument.Parse(root.GetProperty("Payload").GetString()))
                    {
                        JsonElement data = payload.RootElement;
                        JsonElement json;
                        if (data.TryGetProperty("json", out json))
                            return Read(JsonDocument.Parse(json.GetString()).RootElement, transaction);
                        return Read(data, transaction);
                    }
                }
            }
            catch (Exception e) when (!(e is IAPSecurityException))
            {
                throw new IAPSecurityException("Invalid receipt: " + e.Message);
            }
        }

        IPurchaseReceipt[] Read(JsonElement data, string transaction)
        {
            if (data.GetProperty("packageName").GetString() != m_bundleId) throw new IAPSecurityException("Invalid bundle id");
            JsonElement time;
            DateTime date = data.TryGetProperty("purchaseTime", out time) ? DateTimeOffset.FromUnixTimeMilliseconds(time.GetInt64()).UtcDateTime : DateTime.UtcNow;
            JsonElement order;
            string id = data.TryGetProperty("orderId", out order) ? order.GetString() : transaction;
            return new IPurchaseReceipt[] { new Receipt(data.GetProperty("productId").GetString(), id, date) };
        }

        sealed class Receipt : IPurchaseReceipt
        {
            public string productID { get; private set; }
            public string transactionID { get; private set; }
            public DateTime purchaseDate { get; private set; }

            public Receipt(string productID, string transactionID, DateTime purchaseDate)
            {
                this.productID = productID;
                this.transactionID = transactionID;
                this.purchaseDate = purchaseDate;
            }
        }
    }

    public interface IPurchaseReceipt
    {
        string transactionID { get; }
        string productID { get; }
        DateTime purchaseDate { get; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException() { }
        public IAPSecurityException(string message) : base(message) { }
    }
}
