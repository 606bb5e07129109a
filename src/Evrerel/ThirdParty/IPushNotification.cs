/*
 * Declares an event raised with a push payload, and the method that receives incoming payloads.
 */
using System;

namespace Evrerel.ThirdParty
{
    public interface IPushNotification
    {
        event Action<string> OnPushReceived;
        void onPushNotificationsReceived(string payload);
    }
}
