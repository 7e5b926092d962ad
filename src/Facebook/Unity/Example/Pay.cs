/*
 * Example menu with a text field for a product and a button that opens the mobile Open Graph
 * payment dialog for it, passing the response to LogResult with a prefix.
 */
using UnityEngine;

namespace Facebook.Unity.Example {
    class Pay : MenuBase
    {
        string payProduct;

        protected override void GetGui()
        {
            this.BeginColumn();

            this.payProduct = this.TextField(payProduct);

            if (this.Button("Open Product")) {
                this.CallFBPay();
            }

            this.EndColumn();
        }

        private void CallFBPay()
        {
            FB.Mobile.OpenOGPaymentDialog(
              new OpenGraphPaymentDialogInfo(this.payProduct),
              result => this.LogResult("OG Payment response: ", result)
            );
        }
    }
}
