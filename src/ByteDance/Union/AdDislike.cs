/*
 * Wraps an Android Java ad object so that its dislike dialog can be shown and dislike events can
 * be routed to a C# listener.
 */
using UnityEngine;


namespace ByteDance.Union
{
    public sealed class AdDislike
    {
        private readonly AndroidJavaObject ad;

        internal AdDislike(AndroidJavaObject ad)
        {
            this.ad = ad;
        }

        public void ShowDislikeDialog()
        {
            ad.Call("showDislikeDialog");
        }

        public void SetDislikeInteractionCallback(IDislikeInteractionListener listener)
        {
            // The listener is wrapped in a DislikeInteractionCallback before being handed to the
            // Java object, which then calls back through it.
            DislikeInteractionCallback callback = new DislikeInteractionCallback(listener);
            ad.Call("setDislikeInteractionCallback", callback);
        }
    }
}
