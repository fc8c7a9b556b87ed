// Stand-in for the Soomla plug-in: its base namespace, which the scripts import; it holds the
// refusal that the store's billing answers with.
using System;

namespace Soomla
{
    public class BillingRefusedException : Exception
    {
        public BillingRefusedException(string message) : base(message)
        {
        }
    }
}
