 /*
  * An Android broadcast receiver that raises ConnectionStatusChanged for every intent it receives,
  * without inspecting the intent.
  */
 namespace MilaTro.Droid.TIMBroadcastReceiver
{
    using Android.Content;

    using System;

    [BroadcastReceiver(Enabled = true)]
    public class NetworkStatusBroadcastReceiver : BroadcastReceiver
    {
        public event EventHandler ConnectionStatusChanged;

        public override void OnReceive(Context context, Intent intent)
        {
            // With no subscribers the broadcast is ignored, because invoking a null delegate would
            // throw.
            if (this.ConnectionStatusChanged == null)
            {
                return;
            }

            this.ConnectionStatusChanged(this, EventArgs.Empty);
        }
    }
}
