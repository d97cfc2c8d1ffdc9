// Stand-in for Unity IAP's local receipt validation (UnityEngine.Purchasing.Security). It checks a
// receipt's form and its bundle identifier and decodes nothing: no signature is checked and the store
// keys are not used. A receipt is Unity IAP's unified JSON {"Store":"...","TransactionID":"...",
// "Payload":"..."} whose Payload is a JSON string of the purchase data, either Google Play's form
// {"json":"<purchase data>","signature":"..."} or the purchase data itself; of the purchase data only
// "packageName" (the bundle id) is read. A valid receipt gives no receipts back (an empty array: the
// game does not look at them).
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
                            CheckBundle(JsonDocument.Parse(json.GetString()).RootElement);
                        else
                            CheckBundle(data);
                        return new IPurchaseReceipt[0];
                    }
                }
            }
            catch (Exception e) when (!(e is IAPSecurityException))
            {
                throw new IAPSecurityException("Invalid receipt: " + e.Message);
            }
        }

        void CheckBundle(JsonElement data)
        {
            if (data.GetProperty("packageName").GetString() != m_bundleId) throw new IAPSecurityException("Invalid bundle id");
        }
    }

    public interface IPurchaseReceipt { }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException() { }
        public IAPSecurityException(string message) : base(message) { }
    }
}
